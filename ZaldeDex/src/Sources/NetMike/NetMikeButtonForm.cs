  /*
   * A WinForms modal form that hosts NetMikeButtonControl through an ElementHost inside a
   * DbBasicView. Init makes the control a child view and passes it the microphone and button key
   * ids, and the form closes when the control reports Saved or Cancelled.
   */
  namespace ZaldeDex.Sources.NetMike
  {
    class NetMikeButtonForm : Wrapper.DbModalForm
    {
      /// <summary>
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose(bool disposing)
      {
        // Disposes the designer container only on an explicit dispose, and then always lets the
        // base class release its own resources.
        if (disposing && (components != null))
        {
          components.Dispose();
        }
        base.Dispose(disposing);
      }

      #region Windows Form Designer generated code

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
        this.dbBasicView1 = new Wrapper.DbBasicView();
        this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
        this.netMikeButtonControl = new ZaldeDex.Sources.NetMike.NetMikeButtonControl();
        this.dbBasicView1.SuspendLayout();
        this.SuspendLayout();
        // 
        // dbBasicView1
        // 
        this.dbBasicView1.AlwaysReload = false;
        this.dbBasicView1.AutoScroll = true;
        this.dbBasicView1.Controls.Add(this.elementHost1);
        this.dbBasicView1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.dbBasicView1.Initializing = false;
        this.dbBasicView1.Location = new System.Drawing.Point(0, 0);
        this.dbBasicView1.m_GotoParameter = null;
        this.dbBasicView1.m_Parameter = null;
        this.dbBasicView1.Name = "dbBasicView1";
        this.dbBasicView1.Size = new System.Drawing.Size(937, 399);
        this.dbBasicView1.TabIndex = 1;
        // 
        // elementHost1
        // 
        this.elementHost1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.elementHost1.Location = new System.Drawing.Point(12, 12);
        this.elementHost1.Name = "elementHost1";
        this.elementHost1.Size = new System.Drawing.Size(913, 375);
        this.elementHost1.TabIndex = 0;
        this.elementHost1.Text = "elementHost1";
        this.elementHost1.Child = this.netMikeButtonControl;
        // 
        // NetMikeButtonForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(937, 399);
        this.Controls.Add(this.dbBasicView1);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
        this.Name = "NetMikeButtonForm";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Tag = "NET_MIC_BUTTON_TITLE";
        this.Text = "NetMikeButtonForm";
        this.dbBasicView1.ResumeLayout(false);
        this.ResumeLayout(false);

      }

      #endregion

      /// <summary>
      /// Has the same string as NetMikeButtonControl.NetMikeIdProvidedParameter, so the value set
      /// here reaches the control's Init.
      /// </summary>
      private const string MikeIdProvidedParameter = "MikeId";
      private Wrapper.DbBasicView dbBasicView1;
      private System.Windows.Forms.Integration.ElementHost elementHost1;
      private NetMikeButtonControl netMikeButtonControl;
      public NetMikeButtonForm()
      {
        InitializeComponent();

        netMikeButtonControl.Saved += netMikeButtonControl_Saved;
        netMikeButtonControl.Cancelled += netMikeButtonControl_Cancelled;
      }

      public void Init(decimal netMikeId, decimal buttonKeyId)
      {
        // The control is added as a child view before the parameters are set, so that it can pick
        // them up from this parent through AddProvidedParFromParent.
        dbBasicView1.AddChildView(netMikeButtonControl);
        dbBasicView1.SetProvidedPar(NetMikeButtonControl.ButtonKeyIdProvidedParameter, buttonKeyId);
        dbBasicView1.SetProvidedPar(MikeIdProvidedParameter, netMikeId);
      }

      /// <summary>
      /// Both outcomes close the form. Any saving is done by the control before it raises Saved.
      /// </summary>
      private void netMikeButtonControl_Cancelled(object sender, System.EventArgs e)
      {
        Close();
      }

      private void netMikeButtonControl_Saved(object sender, System.EventArgs e)
      {
        Close();
      }
    }
  }
