using System.Drawing;
using System.Windows.Forms;
using ZaldeDex.ContextLinks;

namespace Wrapper
{
    /// <summary>
    /// Base of the control panel's WinForms views: a DbBasicView with the context links (the
    /// commands offered for the view) of the control panel. It lives in the ZaldeDex assembly
    /// because the context links are the control panel's.
    /// </summary>
    public class NetSpkBasicView : DbBasicView, IContexLinksView
    {
        public ContextLinksControler ContextLinks { get; set; }

        public NetSpkBasicView()
        {
            this.InitContextLinks();
        }
    }

    /// <summary>
    /// Base of the control panel's main screens: the view's content is placed in mainPanel.
    /// </summary>
    public class NetSpkMainView : NetSpkBasicView
    {
        /// <summary>
        /// Refresh period, in milliseconds, of the volatile parameters of the main screens.
        /// </summary>
        public const int VolatileRefreshTime = 100;

        protected Panel mainPanel;

        public NetSpkMainView()
        {
            mainPanel = new Panel();
            mainPanel.Dock = DockStyle.Fill;
            mainPanel.Name = "mainPanel";
            Controls.Add(mainPanel);
        }

        public int AddNeededPar(string table_name)
        {
            return AddNeededPar(table_name, "", "");
        }

        public int AddVolatilePar(string table_name)
        {
            return AddVolatilePar(table_name, "", "", VolatileRefreshTime);
        }

        /// <summary>
        /// The visible control of type T among controls under the screen point, if any.
        /// </summary>
        protected bool CheckControlsClick<T>(Point screen_point, Control.ControlCollection controls, out T control) where T : Control
        {
            foreach (Control c in controls)
            {
                T found = c as T;
                if (found != null && found.Visible && found.RectangleToScreen(found.ClientRectangle).Contains(screen_point))
                {
                    control = found;
                    return true;
                }
            }
            control = null;
            return false;
        }
    }
}
