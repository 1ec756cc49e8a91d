namespace AdminAPI.Net {
   partial class NetSipPbMain {
      /// <summary> 
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;

      /// <summary> 
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose(bool disposing) {
         if(disposing && (components != null)) {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      #region Component Designer generated code

      /// <summary> 
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent() {
         this.gbPbSrc = new System.Windows.Forms.GroupBox();
         this.cbPbSrcId = new System.Windows.Forms.ComboBox();
         this.cbPbSrcType = new System.Windows.Forms.ComboBox();
         this.lbPbSrcType = new System.Windows.Forms.Label();
         this.lbPbSrcId = new System.Windows.Forms.Label();
         this.button1 = new System.Windows.Forms.Button();
         this.label1 = new System.Windows.Forms.Label();
         this.gbPbSrc.SuspendLayout();
         this.SuspendLayout();
         // 
         // gbPbSrc
         // 
         this.gbPbSrc.Controls.Add(this.cbPbSrcId);
         this.gbPbSrc.Controls.Add(this.cbPbSrcType);
         this.gbPbSrc.Controls.Add(this.lbPbSrcType);
         this.gbPbSrc.Controls.Add(this.lbPbSrcId);
         this.gbPbSrc.Location = new System.Drawing.Point(13, 16);
         this.gbPbSrc.Name = "gbPbSrc";
         this.gbPbSrc.Size = new System.Drawing.Size(211, 80);
         this.gbPbSrc.TabIndex = 0;
         this.gbPbSrc.TabStop = false;
         this.gbPbSrc.Tag = "SIPPB_SRC";
         this.gbPbSrc.Text = "Zdroj telefonního seznamu";
         // 
         // cbPbSrcId
         // 
         this.cbPbSrcId.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.cbPbSrcId.FormattingEnabled = true;
         this.cbPbSrcId.Location = new System.Drawing.Point(79, 46);
         this.cbPbSrcId.Name = "cbPbSrcId";
         this.cbPbSrcId.Size = new System.Drawing.Size(121, 21);
         this.cbPbSrcId.TabIndex = 3;
         // 
         // cbPbSrcType
         // 
         this.cbPbSrcType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.cbPbSrcType.FormattingEnabled = true;
         this.cbPbSrcType.Location = new System.Drawing.Point(79, 19);
         this.cbPbSrcType.Name = "cbPbSrcType";
         this.cbPbSrcType.Size = new System.Drawing.Size(121, 21);
         this.cbPbSrcType.TabIndex = 1;
         // 
         // lbPbSrcType
         // 
         this.lbPbSrcType.AutoSize = true;
         this.lbPbSrcType.Location = new System.Drawing.Point(6, 22);
         this.lbPbSrcType.Name = "lbPbSrcType";
         this.lbPbSrcType.Size = new System.Drawing.Size(28, 13);
         this.lbPbSrcType.TabIndex = 0;
         this.lbPbSrcType.Tag = "SIPPB_SRC_TYPE";
         this.lbPbSrcType.Text = "Typ:";
         // 
         // lbPbSrcId
         // 
         this.lbPbSrcId.AutoSize = true;
         this.lbPbSrcId.Location = new System.Drawing.Point(6, 49);
         this.lbPbSrcId.Name = "lbPbSrcId";
         this.lbPbSrcId.Size = new System.Drawing.Size(41, 13);
         this.lbPbSrcId.TabIndex = 2;
         this.lbPbSrcId.Tag = "SIPPB_SRC_ID";
         this.lbPbSrcId.Text = "Objekt:";
         // 
         // button1
         // 
         this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
         this.button1.Location = new System.Drawing.Point(13, 408);
         this.button1.Name = "button1";
         this.button1.Size = new System.Drawing.Size(111, 23);
         this.button1.TabIndex = 47;
         this.button1.Tag = "GLOBAL_LOCALIZATION_REPAIR";
         this.button1.Text = "Napravit chybu";
         this.button1.UseVisualStyleBackColor = true;
         this.button1.Visible = false;
         // 
         // label1
         // 
         this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
         this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
         this.label1.ForeColor = System.Drawing.Color.Red;
         this.label1.Location = new System.Drawing.Point(10, 366);
         this.label1.Name = "label1";
         this.label1.Size = new System.Drawing.Size(518, 39);
         this.label1.TabIndex = 46;
         this.label1.Text = "Pozor!! ";
         this.label1.Visible = false;
         // 
         // NetSipPbMain
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this.button1);
         this.Controls.Add(this.label1);
         this.Controls.Add(this.gbPbSrc);
         this.Name = "NetSipPbMain";
         this.Size = new System.Drawing.Size(655, 439);
         this.gbPbSrc.ResumeLayout(false);
         this.gbPbSrc.PerformLayout();
         this.ResumeLayout(false);

      }

        #endregion

        private System.Windows.Forms.GroupBox gbPbSrc;
        private System.Windows.Forms.ComboBox cbPbSrcId;
        private System.Windows.Forms.ComboBox cbPbSrcType;
        private System.Windows.Forms.Label lbPbSrcType;
        private System.Windows.Forms.Label lbPbSrcId;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label label1;
    }
}
