using System;
using System.Collections.Generic;
using System.Drawing;

namespace CommonUtils.ContextLinks
{
    /// <summary>The action of a context link.</summary>
    public delegate void LinkVoidDelegate();

    /// <summary>Tells whether a context link is enabled now.</summary>
    public delegate bool LinkBoolDelegate();

    /// <summary>
    /// One context link of a view: the text key, its icon, the action and the test that enables
    /// it (none = always enabled).
    /// </summary>
    public class LinkDef
    {
        public string m_Text;
        public Image m_Image;
        public LinkVoidDelegate m_Click;
        public LinkBoolDelegate m_Enabled;

        public LinkDef(string text, Image image, LinkVoidDelegate click)
            : this(text, image, click, null)
        {
        }

        public LinkDef(string text, Image image, LinkVoidDelegate click, LinkBoolDelegate enabled)
        {
            m_Text = text;
            m_Image = image;
            m_Click = click;
            m_Enabled = enabled;
        }

        public bool IsEnabled()
        {
            return m_Enabled == null || m_Enabled();
        }

        /// <summary>Runs the action if the link is enabled.</summary>
        public void Click()
        {
            if (m_Click != null && IsEnabled())
            {
                m_Click();
            }
        }
    }

    /// <summary>The links of one case, in display order.</summary>
    public class ContextLinksCollection : List<LinkDef>
    {
        /// <summary>Puts the link at index.</summary>
        public void Add(int index, LinkDef link)
        {
            Insert(index, link);
        }
    }

    /// <summary>
    /// A case of a view (an int, string or enum id, such as the kind of the selected node) with
    /// the links shown in it.
    /// </summary>
    public class CaseDef
    {
        public object m_Case;
        public ContextLinksCollection m_Links;

        public CaseDef(object caseId, ContextLinksCollection links)
        {
            m_Case = caseId;
            m_Links = links;
        }
    }
}
