namespace Wrapper
{
    partial class DbBasicView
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
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Name = "DbBasicView";
            this.Size = new System.Drawing.Size(604, 474);
            this.VisibleChanged += new System.EventHandler(this.DbBasicView_VisibleChanged);
            this.Resize += new System.EventHandler(this.DbBasicView_Resize_1);
            this.ResumeLayout(false);
        }
    }
}
