using System.Collections.Generic;
using System.Windows.Forms;
using CommonUtils;
using CommonUtils.ContextLinks;
using Wrapper;

namespace ZaldeDex.ContextLinks
{
    /// <summary>
    /// The context links (commands) of one view. The view fills them in its SetContextLinks
    /// handler, raised once before the links are first needed (the view's control is created, or
    /// a link is switched or updated): AddLinksSwitch adds a case, AddLinksSwitch(items, cases)
    /// binds a context menu to the cases, AddLinksDefault gives the menu's links while no case is
    /// chosen. SwitchLinks(case) then shows the case's links in the bound menus.
    /// </summary>
    public class ContextLinksControler
    {
        /// <summary>
        /// Raised once, when the view is to define its links.
        /// </summary>
        public event WrapperVoidDel SetContextLinks;

        /// <summary>
        /// When true, the default links are shown after the links of the chosen case too, not only
        /// while no case is chosen.
        /// </summary>
        public bool ShowDefaultLinks { get; set; }

        internal readonly List<CaseDef> m_Cases = new List<CaseDef>();
        internal readonly List<MenuBinding> m_Menus = new List<MenuBinding>();
        internal object m_ActCase;
        private bool m_Set;

        internal class MenuBinding
        {
            public ToolStripItemCollection m_Items;
            public CaseDef[] m_Cases;
            public ContextLinksCollection m_Default;
            public readonly List<ToolStripItem> m_Added = new List<ToolStripItem>();
        }

        /// <summary>
        /// Raises SetContextLinks the first time it is called.
        /// </summary>
        internal void EnsureSet()
        {
            if (m_Set)
                return;
            m_Set = true;
            if (SetContextLinks != null)
                SetContextLinks();
        }

        internal MenuBinding GetMenu(ToolStripItemCollection items)
        {
            foreach (MenuBinding m in m_Menus)
            {
                if (m.m_Items == items)
                    return m;
            }
            MenuBinding binding = new MenuBinding();
            binding.m_Items = items;
            m_Menus.Add(binding);
            return binding;
        }

        internal static ContextLinksCollection FindCase(IEnumerable<CaseDef> cases, object caseId)
        {
            if (cases == null || caseId == null)
                return null;
            foreach (CaseDef c in cases)
            {
                if (c != null && object.Equals(c.m_Case, caseId))
                    return c.m_Links;
            }
            return null;
        }

        /// <summary>
        /// Puts the links of the chosen case (and the defaults, see ShowDefaultLinks) into each
        /// bound menu, replacing the items added before; the menu's own items stay.
        /// </summary>
        internal void FillMenus()
        {
            foreach (MenuBinding m in m_Menus)
            {
                foreach (ToolStripItem item in m.m_Added)
                {
                    m.m_Items.Remove(item);
                    item.Dispose();
                }
                m.m_Added.Clear();

                List<LinkDef> links = new List<LinkDef>();
                ContextLinksCollection act = FindCase(m.m_Cases, m_ActCase);
                if (act != null)
                    links.AddRange(act);
                if (m.m_Default != null && (act == null || ShowDefaultLinks))
                {
                    foreach (LinkDef def in m.m_Default)
                    {
                        if (!ContainsText(links, def.m_Text))
                            links.Add(def);
                    }
                }
                foreach (LinkDef link in links)
                {
                    ToolStripMenuItem item = new ToolStripMenuItem();
                    LinkDef l = link;
                    item.Tag = l;
                    item.Image = l.m_Image;
                    item.Text = National.GetText(l.m_Text);
                    item.Enabled = l.IsEnabled();
                    item.Click += delegate { l.Click(); };
                    m.m_Items.Add(item);
                    m.m_Added.Add(item);
                }
            }
        }

        private static bool ContainsText(List<LinkDef> links, string text)
        {
            foreach (LinkDef l in links)
            {
                if (l.m_Text == text)
                    return true;
            }
            return false;
        }

        internal void UpdateEnabled()
        {
            foreach (MenuBinding m in m_Menus)
            {
                foreach (ToolStripItem item in m.m_Added)
                    item.Enabled = ((LinkDef)item.Tag).IsEnabled();
            }
        }

        internal void UpdateTexts()
        {
            foreach (MenuBinding m in m_Menus)
            {
                foreach (ToolStripItem item in m.m_Added)
                    item.Text = National.GetText(((LinkDef)item.Tag).m_Text);
            }
        }
    }
}
