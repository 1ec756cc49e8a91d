using System.Windows.Forms;
using CommonUtils.ContextLinks;

namespace ZaldeDex.ContextLinks
{
    /// <summary>
    /// The context-link calls of a view (see ContextLinksControler).
    /// </summary>
    public static class ContextLinksViewExtension
    {
        /// <summary>
        /// Gives the view its controller. SetContextLinks is raised when a WinForms view's control
        /// is created or a WPF view is loaded (or at the first switch/update before that).
        /// </summary>
        public static void InitContextLinks(this IContexLinksView view)
        {
            ContextLinksControler controler = new ContextLinksControler();
            view.ContextLinks = controler;
            Control control = view as Control;
            if (control != null)
            {
                if (control.IsHandleCreated)
                    controler.EnsureSet();
                else
                    control.HandleCreated += delegate { controler.EnsureSet(); };
            }
            else
            {
                HookWpfLoaded(view, controler);
            }
        }

        // Kept apart: it names WPF types, which must not be touched on the WinForms path.
        private static void HookWpfLoaded(object view, ContextLinksControler controler)
        {
            System.Windows.FrameworkElement element = view as System.Windows.FrameworkElement;
            if (element != null)
                element.Loaded += delegate { controler.EnsureSet(); };
        }

        /// <summary>
        /// Adds a case (its id and links) to the view's links.
        /// </summary>
        public static void AddLinksSwitch(this IContexLinksView view, CaseDef caseDef)
        {
            ContextLinksControler c = view.ContextLinks;
            for (int i = 0; i < c.m_Cases.Count; i++)
            {
                if (object.Equals(c.m_Cases[i].m_Case, caseDef.m_Case))
                {
                    c.m_Cases[i] = caseDef;
                    return;
                }
            }
            c.m_Cases.Add(caseDef);
        }

        /// <summary>
        /// Binds a context menu to the cases: SwitchLinks shows the chosen case's links in it.
        /// </summary>
        public static void AddLinksSwitch(this IContexLinksView view, ToolStripItemCollection items, CaseDef[] cases)
        {
            view.ContextLinks.GetMenu(items).m_Cases = cases;
            view.ContextLinks.FillMenus();
        }

        /// <summary>
        /// The links the menu shows while no case (or an unknown one) is chosen.
        /// </summary>
        public static void AddLinksDefault(this IContexLinksView view, ToolStripItemCollection items, ContextLinksCollection links)
        {
            view.ContextLinks.GetMenu(items).m_Default = links;
            view.ContextLinks.FillMenus();
        }

        /// <summary>
        /// Chooses the case whose links are shown (null = none: the default links).
        /// </summary>
        public static void SwitchLinks(this IContexLinksView view, object caseId)
        {
            ContextLinksControler c = view.ContextLinks;
            c.EnsureSet();
            c.m_ActCase = caseId;
            c.FillMenus();
        }

        /// <summary>
        /// Re-evaluates which shown links are enabled.
        /// </summary>
        public static void UpdateLinks(this IContexLinksView view)
        {
            view.ContextLinks.EnsureSet();
            view.ContextLinks.UpdateEnabled();
        }

        /// <summary>
        /// Re-reads the shown links' texts in the current language.
        /// </summary>
        public static void UpdateLinkTexts(this IContexLinksView view)
        {
            view.ContextLinks.EnsureSet();
            view.ContextLinks.UpdateTexts();
        }
    }
}
