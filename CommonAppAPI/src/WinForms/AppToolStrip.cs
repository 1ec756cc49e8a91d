using System.Windows.Forms;

namespace CommonAppAPI.WinForms
{
    /// <summary>
    /// Tool bar of the application. Its command buttons (CmdStripButton) are shown by the
    /// application mode (AppMode bits) AppMainForm passes on every mode change.
    /// </summary>
    public class AppToolStrip : ToolStrip
    {
        /// <summary>
        /// A tool bar button that knows its AppMainForm and the modes (AppMode bits) in which it
        /// is visible.
        /// </summary>
        public class CmdStripButton : ToolStripButton
        {
            private AppMainForm m_AppMainForm = null;
            private int m_VisibleModes = AppMode.All;

            public AppMainForm AppMainForm
            {
                get { return m_AppMainForm; }
                set { m_AppMainForm = value; }
            }

            public int VisibleModes
            {
                get { return m_VisibleModes; }
                set { m_VisibleModes = value; }
            }
        }

        public void SetAppMainForm(AppMainForm appMainForm, ToolStripItemCollection items)
        {
            foreach (ToolStripItem item in items)
            {
                if (item is CmdStripButton)
                {
                    ((CmdStripButton)item).AppMainForm = appMainForm;
                }
            }
        }

        public void SetItemsVisibility(int mode)
        {
            foreach (ToolStripItem item in Items)
            {
                if (item is CmdStripButton)
                {
                    item.Visible = (((CmdStripButton)item).VisibleModes & mode) != 0;
                }
            }
        }
    }
}
