/*
 * Supplies a DataView over a named Xml table, narrowed by an optional filter and sorted by an
 * optional order string; any failure leaves the view null.
 */
using System.Data;

namespace Wrapper
{
    public class DbXmlTablePar : DbNeededPar
    {
        private DbXmlTable m_Table;
        private string m_Filter;
        private string m_Order;

        public DbXmlTablePar(IDbCommonView view, string table, string filter, string order)
            : base(view)
        {
            m_Table = DbXmlExecutor.GetTable(table);
            m_Filter = filter;
            m_Order = order;
        }

        protected override void SetDataView()
        {
            if (m_Table == null)
            {
                m_DataView = null;
                return;
            }

            try
            {
                string filter;
                if (m_Filter != null && m_Filter.Length > 0)
                {
                    // An empty filter means no filter, but a filter that FormatParam returns as
                    // null yields no view at all rather than an unfiltered one.
                    filter = FormatParam(m_Filter);
                    if (filter == null)
                    {
                        m_DataView = null;
                        return;
                    }
                }
                else
                {
                    filter = null;
                }
                // CurrentRows leaves out rows marked deleted, such as those removed by xml_delete.
                m_DataView = new DataView(m_Table, filter, m_Order, DataViewRowState.CurrentRows);
            }
            catch
            {
                m_DataView = null;
            }
        }  
    }
}
