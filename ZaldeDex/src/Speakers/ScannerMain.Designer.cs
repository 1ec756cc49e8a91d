namespace ZaldeDex.Speakers {
    partial class ScannerMain {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.scannerList1 = new ZaldeDex.Speakers.ScannerList();
            this.scannerProp1 = new ZaldeDex.Speakers.ScannerProp();
            this.mainPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainPanel
            // 
            this.mainPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.mainPanel.Controls.Add(this.splitContainer1);
            this.mainPanel.Dock = System.Windows.Forms.DockStyle.None;
            this.mainPanel.Size = new System.Drawing.Size(1386, 552);
            this.mainPanel.TabIndex = 0;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Location = new System.Drawing.Point(3, 3);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.scannerList1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.scannerProp1);
            this.splitContainer1.Panel2MinSize = 100;
            this.splitContainer1.Size = new System.Drawing.Size(1380, 549);
            this.splitContainer1.SplitterDistance = 1000;
            this.splitContainer1.TabIndex = 0;
            this.splitContainer1.TabStop = false;
            // 
            // scannerList1
            // 
            this.scannerList1.AlwaysReload = false;
            this.scannerList1.AutoScroll = true;
            this.scannerList1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.scannerList1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scannerList1.Initializing = false;
            this.scannerList1.Location = new System.Drawing.Point(0, 0);
            this.scannerList1.m_GotoParameter = null;
            this.scannerList1.m_Parameter = null;
            this.scannerList1.Name = "scannerList1";
            this.scannerList1.Size = new System.Drawing.Size(1000, 549);
            this.scannerList1.TabIndex = 0;
            // 
            // scannerProp1
            // 
            this.scannerProp1.AlwaysReload = false;
            this.scannerProp1.AutoScroll = true;
            this.scannerProp1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(250)))), ((int)(((byte)(251)))));
            this.scannerProp1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scannerProp1.Initializing = false;
            this.scannerProp1.Location = new System.Drawing.Point(0, 0);
            this.scannerProp1.m_GotoParameter = null;
            this.scannerProp1.m_Parameter = null;
            this.scannerProp1.Name = "scannerProp1";
            this.scannerProp1.Size = new System.Drawing.Size(376, 549);
            this.scannerProp1.TabIndex = 1;
            // 
            // ScannerMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(250)))), ((int)(((byte)(251)))));
            this.Name = "ScannerMain";
            this.Size = new System.Drawing.Size(1386, 552);
            this.mainPanel.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.SplitContainer splitContainer1;
        private ScannerProp scannerProp1;
        private ScannerList scannerList1;
    }
}
