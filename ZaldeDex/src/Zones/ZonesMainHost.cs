using System.Windows.Forms;
using Wrapper;

namespace ZaldeDex.Zones
{
    /// <summary>
    /// WinForms view that hosts the WPF zones and destinations screen (ZonesMain) in an ElementHost filling
    /// mainPanel; the main menu opens it for TREE_ZONES_WPF.
    /// </summary>
    public class ZonesMainHost : NetSpkMainView
    {
        private System.Windows.Forms.Integration.ElementHost m_host;

        public ZonesMainHost()
        {
            Name = "ZonesMainHost";
            Tag = ZaldeDex.Constants.MainFormTree.TREE_ZONES_WPF;
            BackColor = System.Drawing.Color.White;
            // The zones and destinations commands are database scripts of the speaker screens.
            Speakers.SpeakersScripts.Register();
            InitializeWPFHost();
        }

        private void InitializeWPFHost()
        {
            m_host = new System.Windows.Forms.Integration.ElementHost();
            m_host.Dock = DockStyle.Fill;
            mainPanel.Controls.Add(m_host);
            // A WinForms process may have no WPF Application; the WPF views look their resources up through it.
            if (System.Windows.Application.Current == null)
            {
                System.Windows.Application application = new System.Windows.Application();
                application.ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown;
            }
            m_host.Child = new ZonesMain();
        }
    }
}
