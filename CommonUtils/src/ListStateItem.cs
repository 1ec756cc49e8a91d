using System;
using System.Windows.Forms;

namespace CommonUtils
{
    /// <summary>A list view sub-item whose text is the translation of the key in m_Text.</summary>
    public class ListStateItem : ListViewItem.ListViewSubItem, INational
    {
        public string m_Text;

        public void ChangeLanguage()
        {
            if (m_Text != null)
            {
                Text = National.GetText(m_Text);
            }
        }
    }
}
