/*
 * Searches a ListBox, FastDataGrid or TreeView for text the user enters, applying the case,
 * whole-text and diacritic options chosen in the dialog. FindFirst shows the dialog, stores the
 * text and options, and finds the first match. FindNext continues from the state FindFirst left
 * behind: a list index, the last matched grid cell, or a position in the list of tree nodes
 * collected up front. An m_FindIndex of -1 means no search is active. A failed FindNext sets the
 * stored text to null, so later calls do nothing until FindFirst runs again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;

namespace AdminAPI.CC.Common
{
    public class FindString
    {
        private object m_Source;
        private int m_FindIndex;
        private String Caption;
        private String _FindString;

        /// <summary>
        /// FindFirst fills this list with every matching node in depth-first order. It is created
        /// only for TreeView sources.
        /// </summary>
        List<TreeNode> m_FoundNodes;
        
        /// <summary>
        /// These options are copied from the dialog by FindFirst and read by Find and SearchNodes.
        /// </summary>
        bool m_CaseSensitive = false;
        bool m_WholeWord = false;
        bool m_LocalChars = false;

        /// <summary>
        /// Position and text of the last match in the FastDataGrid.
        /// </summary>
        private static class Cell
        {
            /// <summary>
            /// These members are static, so every FindString instance shares a single grid position
            /// and search text.
            /// </summary>
            public static int m_Row = 0;
            public static int m_Col = 0;
            public static String m_Text = "";
        }

        public String m_FindString
        {
            get { return _FindString; }
        }
        
        public void FindFirst()
        {
            bool status = false;
            FindDialog dialog;
            dialog = new FindDialog();
            dialog.Text = CommonUtils.National.GetText(Caption);                                  
            _FindString = "";
            m_FindIndex = -1;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                m_CaseSensitive = dialog.m_CaseSensitive;
                m_WholeWord = dialog.m_WholeWord;
                m_LocalChars = dialog.m_LocalChars;

                _FindString = dialog.textBox1.Text;
                if (m_Source is ListBox)               
                {                    
                    // The list is searched from item 0 with Find rather than ListBox.FindString,
                    // so that the dialog options apply.
                    m_FindIndex = Find(dialog.textBox1.Text, 0);                    
                    if (m_FindIndex != -1)
                    {
                      if (m_Source is ListBox)
                        ((ListBox)m_Source).SelectedIndex = m_FindIndex;
                      status = true;
                    }                    
                }

                if (m_Source is FastDataGrid)
                {
                    Cell.m_Text = dialog.textBox1.Text;
                    Cell.m_Col = 0;
                    Cell.m_Row = 0;
                    // The grid search starts at row 0, column 0 and writes the found cell into
                    // Cell by ref. Setting m_FindIndex to 0 only marks the grid search as active.
                    if (((FastDataGrid)m_Source).Find(Cell.m_Text, 0, 0, 0, ref Cell.m_Row, ref Cell.m_Col, m_CaseSensitive, m_WholeWord, m_LocalChars) == true)
                    {
                        status = true;
                        m_FindIndex = 0;
                    }
                }

                if (m_Source is TreeView)
                {
                    TreeView FindTreeView = (TreeView)m_Source;
                    // The whole tree is searched once here, and FindNext then just steps through
                    // m_FoundNodes.
                    m_FoundNodes.Clear();

                    SearchNodes(FindTreeView.Nodes, dialog.textBox1.Text);

                    if (m_FoundNodes.Count > 0)
                    {
                        status = true;
                        FindTreeView.SelectedNode = m_FoundNodes[0];
                        m_FindIndex = 0;
                    }
                }

                if (status == false)
                {
                    DbMessageBox box = new DbMessageBox("COMMON_NOT_FOUND", Caption, true);
                    box.ShowDialog();
                }
            }
            
        }

        /// <summary>
        /// Returns the first index at or after start whose item matches under the current options,
        /// or -1 if none does. Unless local chars are wanted, both sides are stripped of diacritics
        /// first. Whole word means the entire item text equals the search text; otherwise a
        /// substring test is used, and both sides are upper-cased when case is ignored. For
        /// example, abc matches xABCy with both options off, but with whole word on it matches only
        /// ABC or abc.
        /// </summary>
        private int Find(String text, int start)
        {
            String strText = text;
            String strCtrlText;
            ListBox LB;
            for (int i = start; i < ((ListBox)m_Source).Items.Count; i++)
            {
                LB = ((ListBox)m_Source);
                strCtrlText = LB.Items[i].ToString();

                if (m_LocalChars == false)
                {
                    strCtrlText = CommonUtils.Utils.RemoveDiacritics(strCtrlText.ToString());
                    strText = CommonUtils.Utils.RemoveDiacritics(text);
                }

                if ((m_WholeWord == true && m_CaseSensitive == false
                    && strCtrlText.ToUpper() == strText.ToUpper())                    
                    || (m_WholeWord == true && m_CaseSensitive == true
                    && strCtrlText == strText) ||
                    (m_WholeWord == false && m_CaseSensitive == false
                    && strCtrlText.ToUpper().Contains(strText.ToUpper()) == true) ||
                    (m_WholeWord == false && m_CaseSensitive == true
                    && strCtrlText.Contains(strText) == true))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Applies the same test as Find to each node and recurses into the node's children right
        /// after it. As a result, m_FoundNodes ends up in depth-first pre-order.
        /// </summary>
        private void SearchNodes(TreeNodeCollection nodes, String text)
        {
            foreach (TreeNode item in nodes)
            {
                String strText = text;
                String strCtrlText;
                strCtrlText = item.Text;

                if (m_LocalChars == false)
                {
                    strCtrlText = CommonUtils.Utils.RemoveDiacritics(strCtrlText.ToString());
                    strText = CommonUtils.Utils.RemoveDiacritics(text);
                }

                if ((m_WholeWord == true && m_CaseSensitive == false
                    && strCtrlText.ToUpper() == strText.ToUpper())                    
                    || (m_WholeWord == true && m_CaseSensitive == true
                    && strCtrlText == strText) ||
                    (m_WholeWord == false && m_CaseSensitive == false
                    && strCtrlText.ToUpper().Contains(strText.ToUpper()) == true) ||
                    (m_WholeWord == false && m_CaseSensitive == true
                    && strCtrlText.Contains(strText) == true))
                {
                    m_FoundNodes.Add(item);
                }

                SearchNodes(item.Nodes, text);
            }
        }

        public void FindNext()
        {
           if (m_FindIndex != -1)
            {
                if (_FindString != null)
                {
                    bool status = false;
                    if (m_Source is ListBox)
                    {
                        // Starting at m_FindIndex + 1 skips the current item. Because Find does
                        // not wrap, any index it returns is past the current one.
                        int index = Find(_FindString, m_FindIndex + 1);
                        if (index != -1)
                        {
                            if (index > m_FindIndex)
                            {
                                status = true;
                                m_FindIndex = index;
                                ((ListBox)m_Source).SelectedIndex = m_FindIndex;                                                             
                            }
                        }
                    }

                    if (m_Source is FastDataGrid)                    
                    {
                        // The search resumes one column past the last match in the same row, and
                        // Cell is updated by ref on success. On failure, the shared grid text is
                        // cleared.
                        if (((FastDataGrid)m_Source).Find(Cell.m_Text, Cell.m_Row, Cell.m_Col + 1, 0, ref Cell.m_Row, ref Cell.m_Col, m_CaseSensitive, m_WholeWord, m_LocalChars) == true)
                        {
                            status = true;
                            m_FindIndex = 0;
                        }
                        else
                        {
                            Cell.m_Text = "";
                        }
                    }

                    if (m_Source is TreeView)
                    {
                        // Steps to the next collected node. Once the last node has been shown, the
                        // not-found message appears.
                        if (m_FoundNodes != null && m_FindIndex < (m_FoundNodes.Count - 1))
                        {
                            TreeView FindTreeView = (TreeView)m_Source;
                            FindTreeView.SelectedNode = m_FoundNodes[++m_FindIndex];
                            status = true;
                        }
                    }

                    if (status == false)
                    {
                        DbMessageBox box = new DbMessageBox("COMMON_ANOTHER_NOT_FOUND", Caption, true);
                        box.ShowDialog();
                        _FindString = null;
                    }
                }
            }
        }

        /// <summary>
        /// m_FoundNodes is created only for TreeView sources, because only the tree search uses it.
        /// </summary>
        public FindString(object source, String caption)
        {
            m_Source = source;
            _FindString = "";
            m_FindIndex = -1;
            Caption = caption;
            if (source is TreeView)
                m_FoundNodes = new List<TreeNode>();
        }
    }
}
