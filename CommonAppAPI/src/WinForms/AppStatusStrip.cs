using System.Windows.Forms;

namespace CommonAppAPI.WinForms
{
    /// <summary>
    /// Status strip with the three labels AppMainForm hands to the wrapper: mode, status and the
    /// count of loaded views.
    /// </summary>
    public class AppStatusStrip : StatusStrip
    {
        private ToolStripStatusLabel m_ModeLabel = new ToolStripStatusLabel();
        private ToolStripStatusLabel m_StatusLabel = new ToolStripStatusLabel();
        private ToolStripStatusLabel m_LoadLabel = new ToolStripStatusLabel();

        public AppStatusStrip()
        {
            m_StatusLabel.Spring = true;
            m_StatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            Items.AddRange(new ToolStripItem[] { m_ModeLabel, m_StatusLabel, m_LoadLabel });
        }

        public ToolStripItem ModeLabel
        {
            get { return m_ModeLabel; }
        }

        public ToolStripItem StatusLabel
        {
            get { return m_StatusLabel; }
        }

        public ToolStripItem LoadLabel
        {
            get { return m_LoadLabel; }
        }
    }
}
