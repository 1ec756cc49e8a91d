namespace ZaldeDex.Sessions.Pots
{
    /// <summary>
    /// Windows Forms pot for a hardware (microphone / line) input source: a SessionPot over the
    /// source's ELLELIX_SEST_HW_SOURCES record.
    /// </summary>
    public class HWPot : SessionPot
    {
        public HWPot()
        {
            InitializeComponent();
        }

        public override void Init()
        {
            // Assigned before base.Init runs, so anything it reads from these fields sees the
            // hardware-source table and filter.
            m_sourceTable = "ELLELIX_SEST_HW_SOURCES";
            m_sourceFilter = "HwSourceId=";
            base.Init();
        }

        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panelOne.SuspendLayout();
            this.SuspendLayout();
            //
            // label1
            //
            this.label1.Size = new System.Drawing.Size(115, 13);
            this.label1.Tag = "";
            this.label1.Text = "SESS_HW_POT";
            //
            // HWPot
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "HWPot";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panelOne.ResumeLayout(false);
            this.panelOne.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
