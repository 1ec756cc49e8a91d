/*
 * Searches a ListBox for an item that begins with text the user types, selects it, and then moves
 * on to later matches when asked. CCFindFirst shows the input dialog and stores the match index
 * and the text, and CCFindNext reads both, so CCFindFirst has to run first. A failed next search
 * sets the stored text to null, which stops further next searches until a new first search is
 * made.
 */
using System;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;

namespace AdminAPI.CC.Common
{
    public class CCFindString
    {
        private ListBox Box;
        private int m_FindIndex;
        private String Caption;
        private String _FindString;
        
        public String FindString
        {
            get { return _FindString; }
        }

        public CCFindString(ListBox box, String caption)
        {
            Box = box;            
            _FindString = "";
            m_FindIndex = -1;            
            Caption = caption;
        }
        
        public void CCFindFirst()
        {
            DbStdName dialog;
            dialog = new DbStdName();
            dialog.Text = CommonUtils.National.GetText(Caption);                                  
            _FindString = "";
            m_FindIndex = -1;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // ListBox.FindString matches the first item that begins with the text, ignoring
                // case, and returns -1 when no item does.
                m_FindIndex = Box.FindString(dialog.textBox1.Text);
                if (m_FindIndex != -1)
                {
                    _FindString = dialog.textBox1.Text;
                    if (Box != null)
                    {
                        Box.SelectedIndex = m_FindIndex;
                    }
                }
                else
                {
                    DbMessageBox box = new DbMessageBox("COMMON_NOT_FOUND", Caption, true);
                    box.ShowDialog();
                }
            }
            
        }

        public void CCFindNext()
        {  
            if (m_FindIndex != -1)
            {
                if (_FindString != null)
                {
                    // This overload starts just after m_FindIndex and wraps around to the top, so
                    // a result that is not greater than m_FindIndex means the search went all the
                    // way round. For example, with matches at 2 and 7 and m_FindIndex at 7, the
                    // call returns 2, which counts as no further match.
                    int index = Box.FindString(_FindString, m_FindIndex);
                    if (index != -1)
                    {
                        if (index > m_FindIndex)
                        {
                            m_FindIndex = index;
                            Box.SelectedIndex = m_FindIndex;
                            return;
                        }
                    }

                    DbMessageBox box = new DbMessageBox("COMMON_ANOTHER_NOT_FOUND", Caption, true);
                    box.ShowDialog();
                    _FindString = null;
                }
            }
        }
    }
}
