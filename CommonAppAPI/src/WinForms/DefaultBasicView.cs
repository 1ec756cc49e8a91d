using System.Windows.Forms;

namespace CommonAppAPI.WinForms
{
    /// <summary>
    /// Page the navigator shows when no database view is open (AppMainForm.DefaultUserControl).
    /// </summary>
    public class DefaultBasicView : UserControl
    {
        public AppMainForm m_AppMainForm = null;
    }
}
