namespace ZaldeDex.Sessions {
    partial class AddSessionControl {
        private System.ComponentModel.IContainer components;
        private CommonUtils.SkinnedBackground skinnedBackground1;
        private System.Windows.Forms.Label label1;

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddSessionControl));
            this.skinnedBackground1 = new CommonUtils.SkinnedBackground(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // skinnedBackground1
            // 
            this.skinnedBackground1.Bottom = 16;
            this.skinnedBackground1.DoomedControl = this;
            this.skinnedBackground1.FillLayout = CommonUtils.SkinnedBackground.FillType.Stretch;
            this.skinnedBackground1.Left = 16;
            this.skinnedBackground1.Right = 16;
            this.skinnedBackground1.SourceImage = ZaldeDex.Properties.Resources.groupbox1_void;
            this.skinnedBackground1.Top = 16;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(150, 150);
            this.label1.TabIndex = 0;
            this.label1.Text = "Click to create new empty session";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.label1.Click += new System.EventHandler(this.label1_Click);
            // 
            // AddSessionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.Controls.Add(this.label1);
            this.Name = "AddSessionControl";
            this.ResumeLayout(false);
        }
    }
}
