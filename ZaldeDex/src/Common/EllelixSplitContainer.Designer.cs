namespace ZaldeDex.Common
{
    partial class EllelixSplitContainer
    {
        private System.ComponentModel.IContainer components = null;
        private SplitterActivatePreventer splitterActivatePreventer1;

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
            this.components = new System.ComponentModel.Container();
            this.splitterActivatePreventer1 = new SplitterActivatePreventer(this.components);
            this.SuspendLayout();
            this.splitterActivatePreventer1.SplitContainer = this;
            this.ResumeLayout(false);
        }
    }
}
