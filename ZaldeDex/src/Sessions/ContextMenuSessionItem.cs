/*
 * Wraps one DataRow so it can be shown as a menu or list item. Its display text is the row's
 * "pName" column, returned by ToString.
 */
using System.Data;
using System.Windows;

namespace ZaldeDex.Sessions
{
    public class ContextMenuSessionItem
    {
        public ContextMenuSessionItem(DataRow dr)
        {
            m_dr = dr;
        }

        private DataRow m_dr;


        public DataRow Dr
        {
            get
            {
                return m_dr;
            }
            set
            {
                m_dr = value;
            }
        }

        public override string ToString()
        {
            return m_dr["pName"].ToString();
        }
    }
}
