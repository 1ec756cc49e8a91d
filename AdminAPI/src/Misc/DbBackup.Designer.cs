namespace AdminAPI.Misc
{
    partial class DbBackup
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.horizontalBar = new System.Windows.Forms.Label();
            this.lbError = new System.Windows.Forms.Label();
            this.btDoNow = new System.Windows.Forms.Button();
            this.schedInfo = new AdminAPI.Misc.Scheduler.SchedInfo();
            this.sched = new AdminAPI.Misc.Scheduler.Sched();
            this.SuspendLayout();
            // 
            // horizontalBar
            // 
            this.horizontalBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.horizontalBar.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.horizontalBar.Location = new System.Drawing.Point(3, 53);
            this.horizontalBar.Name = "horizontalBar";
            this.horizontalBar.Size = new System.Drawing.Size(600, 2);
            this.horizontalBar.TabIndex = 5;
            // 
            // lbError
            // 
            this.lbError.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbError.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lbError.ForeColor = System.Drawing.Color.Red;
            this.lbError.Location = new System.Drawing.Point(3, 379);
            this.lbError.Name = "lbError";
            this.lbError.Size = new System.Drawing.Size(600, 39);
            this.lbError.TabIndex = 11;
            this.lbError.Text = "Pozor!";
            this.lbError.Visible = false;
            // 
            // btDoNow
            // 
            this.btDoNow.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btDoNow.Location = new System.Drawing.Point(3, 421);
            this.btDoNow.Name = "btDoNow";
            this.btDoNow.Size = new System.Drawing.Size(150, 23);
            this.btDoNow.TabIndex = 10;
            this.btDoNow.Tag = "SCHED_TASK_DO_NOW";
            this.btDoNow.Text = "Provést akci ihned";
            this.btDoNow.UseVisualStyleBackColor = true;
            this.btDoNow.Visible = false;
            // 
            // schedInfo
            // 
            this.schedInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.schedInfo.Location = new System.Drawing.Point(0, 0);
            this.schedInfo.Name = "schedInfo";
            this.schedInfo.Size = new System.Drawing.Size(606, 48);
            this.schedInfo.TabIndex = 1;
            // 
            // sched
            // 
            this.sched.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sched.Location = new System.Drawing.Point(0, 67);
            this.sched.Name = "sched";
            this.sched.Size = new System.Drawing.Size(606, 392);
            this.sched.TabIndex = 0;
            // 
            // DbBackup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lbError);
            this.Controls.Add(this.btDoNow);
            this.Controls.Add(this.horizontalBar);
            this.Controls.Add(this.schedInfo);
            this.Controls.Add(this.sched);
            this.Name = "DbBackup";
            this.Size = new System.Drawing.Size(606, 459);
            this.ResumeLayout(false);

        }

        private AdminAPI.Misc.Scheduler.Sched sched;
        private AdminAPI.Misc.Scheduler.SchedInfo schedInfo;
        private System.Windows.Forms.Label horizontalBar;
        private System.Windows.Forms.Label lbError;
        private System.Windows.Forms.Button btDoNow;
    }
}
