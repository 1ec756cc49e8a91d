namespace ZaldeDex.Sessions
{
  partial class AddPotControl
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
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZaldeDex.Sessions.AddPotControl));
      this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
      this.panel1 = new System.Windows.Forms.Panel();
      this.panel2 = new System.Windows.Forms.Panel();
      this.button1 = new System.Windows.Forms.Button();
      this.label1 = new System.Windows.Forms.Label();
      this.imageList2 = new System.Windows.Forms.ImageList(this.components);
      this.imageList1 = new System.Windows.Forms.ImageList(this.components);
      this.sourcesList1 = new ZaldeDex.Sources.SourcesList();
      this.flowLayoutPanel1.SuspendLayout();
      this.panel2.SuspendLayout();
      this.SuspendLayout();
      // 
      // flowLayoutPanel1
      // 
      this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.flowLayoutPanel1.AutoSize = true;
      this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.flowLayoutPanel1.Controls.Add(this.panel1);
      this.flowLayoutPanel1.Controls.Add(this.panel2);
      this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
      this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
      this.flowLayoutPanel1.Name = "flowLayoutPanel1";
      this.flowLayoutPanel1.Size = new System.Drawing.Size(302, 210);
      this.flowLayoutPanel1.TabIndex = 0;
      this.flowLayoutPanel1.WrapContents = false;
      // 
      // panel1
      // 
      this.panel1.BackColor = System.Drawing.Color.Transparent;
      this.panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
      this.panel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
      this.panel1.Location = new System.Drawing.Point(3, 3);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(34, 54);
      this.panel1.TabIndex = 0;
      this.panel1.MouseLeave += new System.EventHandler(this.panel1_MouseLeave);
      this.panel1.Click += new System.EventHandler(this.panel1_Click);
      this.panel1.MouseEnter += new System.EventHandler(this.panel1_MouseEnter);
      // 
      // panel2
      // 
      this.panel2.BackColor = System.Drawing.Color.Transparent;
      this.panel2.Controls.Add(this.button1);
      this.panel2.Controls.Add(this.label1);
      this.panel2.Controls.Add(this.sourcesList1);
      this.panel2.Location = new System.Drawing.Point(43, 0);
      this.panel2.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
      this.panel2.Name = "panel2";
      this.panel2.Size = new System.Drawing.Size(256, 207);
      this.panel2.TabIndex = 1;
      this.panel2.Click += new System.EventHandler(this.panel2_Click);
      // 
      // button1
      // 
      this.button1.BackColor = System.Drawing.SystemColors.Control;
      this.button1.FlatAppearance.BorderSize = 0;
      this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.button1.Location = new System.Drawing.Point(209, 3);
      this.button1.Name = "button1";
      this.button1.Size = new System.Drawing.Size(44, 19);
      this.button1.TabIndex = 2;
      this.button1.Tag = "SESS_CLOSE_ADD_CTRL";
      this.button1.Text = "closr";
      this.button1.UseVisualStyleBackColor = false;
      this.button1.Click += new System.EventHandler(this.button1_Click);
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(3, 6);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(35, 13);
      this.label1.TabIndex = 1;
      this.label1.Tag = "SRCS_INS_SEL_SRC_INTO_SEST";
      this.label1.Text = "label1";
      // 
      // imageList2
      // 
      this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
      this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
      this.imageList2.Images.SetKeyName(0, "hw_input.png");
      this.imageList2.Images.SetKeyName(1, "play_list.png");
      this.imageList2.Images.SetKeyName(2, "virtual_input.png");
      this.imageList2.Images.SetKeyName(3, "virtual_input_user.png");
      // 
      // imageList1
      // 
      this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
      this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
      this.imageList1.Images.SetKeyName(0, "hw_input_small.png");
      this.imageList1.Images.SetKeyName(1, "play_list_small.png");
      this.imageList1.Images.SetKeyName(2, "virtual_input_small.png");
      this.imageList1.Images.SetKeyName(3, "virtual_input_user_small.png");
      // 
      // sourcesList1
      // 
      this.sourcesList1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.sourcesList1.AutoScroll = true;
      this.sourcesList1.BackColor = System.Drawing.Color.White;
      this.sourcesList1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("sourcesList1.BackgroundImage")));
      this.sourcesList1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
      this.sourcesList1.LargeImageList = this.imageList2;
      this.sourcesList1.Location = new System.Drawing.Point(3, 25);
      this.sourcesList1.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
      this.sourcesList1.Name = "sourcesList1";
      this.sourcesList1.ShowContextMenu = false;
      this.sourcesList1.Size = new System.Drawing.Size(250, 179);
      this.sourcesList1.SmallImageList = this.imageList1;
      this.sourcesList1.TabIndex = 0;
      // 
      // AddPotControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoSize = true;
      this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.BackColor = System.Drawing.Color.Gray;
      this.Controls.Add(this.flowLayoutPanel1);
      this.Name = "AddPotControl";
      this.Size = new System.Drawing.Size(302, 210);
      this.flowLayoutPanel1.ResumeLayout(false);
      this.panel2.ResumeLayout(false);
      this.panel2.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.Panel panel2;
    private ZaldeDex.Sources.SourcesList sourcesList1;
    private System.Windows.Forms.ImageList imageList2;
    private System.Windows.Forms.ImageList imageList1;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Button button1;

  }
}
