using System.Windows.Forms;
using Wrapper;

namespace ZaldeDex.Sites
{
    /// <summary>
    /// WinForms view that hosts the WPF sites screen in an ElementHost filling mainPanel: the sites tree
    /// (SitesTreeWPF) on the left, the properties of the selected site or device (SitesVariablePropWPF) on the
    /// right. The main menu opens it for TREE_SITES.
    /// </summary>
    public class SitesHost : NetSpkMainView
    {
        private System.Windows.Forms.Integration.ElementHost m_host;
        private SitesTreeWPF m_tree;
        private SitesVariablePropWPF m_prop;

        public SitesHost()
        {
            Name = "SitesHost";
            Tag = ZaldeDex.Constants.MainFormTree.TREE_SITES;
            BackColor = System.Drawing.Color.White;
            SitesScripts.Register();
            InitializeWPFHost();
        }

        private void InitializeWPFHost()
        {
            m_host = new System.Windows.Forms.Integration.ElementHost();
            m_host.Dock = DockStyle.Fill;
            mainPanel.Controls.Add(m_host);
            if (System.Windows.Application.Current == null)
            {
                System.Windows.Application application = new System.Windows.Application();
                application.ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown;
            }
            m_tree = new SitesTreeWPF();
            m_prop = new SitesVariablePropWPF();
            // The tree provides SelectedNodeType, SiteId, DeviceId and DestId; the properties pane switches on them.
            m_tree.AddChildView(m_prop);
            m_host.Child = CreateLayout(m_tree, m_prop);
        }

        private static System.Windows.UIElement CreateLayout(System.Windows.UIElement left, System.Windows.UIElement right)
        {
            System.Windows.Controls.Grid grid = new System.Windows.Controls.Grid();
            grid.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition { Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition { Width = System.Windows.GridLength.Auto });
            grid.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition { Width = new System.Windows.GridLength(2, System.Windows.GridUnitType.Star) });
            System.Windows.Controls.GridSplitter splitter = new System.Windows.Controls.GridSplitter { Width = 4, HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch };
            System.Windows.Controls.Grid.SetColumn(left, 0);
            System.Windows.Controls.Grid.SetColumn(splitter, 1);
            System.Windows.Controls.Grid.SetColumn(right, 2);
            grid.Children.Add(left);
            grid.Children.Add(splitter);
            grid.Children.Add(right);
            return grid;
        }
    }
}
