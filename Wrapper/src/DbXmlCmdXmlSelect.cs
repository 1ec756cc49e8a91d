/*
 * Filters a named Xml table with an optional Where predicate and stores the matching rows in the
 * required Var as a DbXmlDataRow.
 */
using System;
using System.Text;
using System.Data;

namespace Wrapper
{
    public class DbXmlCmdXmlSelect : DbXmlCmd
    {
        // <xml_select table="tableName" where="predicate" var=""/>
        public override void Execute()
        {
            string tabName = (string)m_Task.GetAttrAsExp(m_Node, "Table", true, typeof (string));
            DbXmlTable dbTab = DbXmlExecutor.GetTable(tabName);

            if (dbTab == null)
            {
                DbXmlExc.Throw(m_Task, "Xml table '{0}' not found", tabName);
            }

            string predicat = m_Task.GetAttr(m_Node, "Where", false);
            // Embedded expressions in the predicate are expanded before it reaches
            // DataTable.Select, and the expanded text is what the debug line shows.
            if (predicat != null)
                predicat = m_Task.FormatExpressions(predicat);

            // Var is required here, unlike in xml_insert.
            string varName = m_Task.GetAttr(m_Node, "Var", true);
            DataRow[] rows;

            if (m_Task.m_Debug)
            {
                StringBuilder str = new StringBuilder();
                str.Append(varName);
                str.Append("=xml_select from '");
                str.Append(tabName);
                str.Append("' ");
                if (predicat != null)
                {
                    str.Append("where '");
                    str.Append(predicat);
                    str.Append("'");
                }
                m_Task.OutputText(WrapperOutputType.Debug, str.ToString());
            }
            try
            {
                // With a null predicate, Select returns all rows.
                rows = dbTab.Select(predicat);
            }
            catch (SystemException ex)
            {
                WrapperMain.OutDebug(WrapperOutputType.Error, String.Format("ADO.NET select(\"{0}\") {1}",
                    predicat, ex.Message));
                rows = null;
            }

            m_Task.SetExpression(varName, new DbXmlDataRow(dbTab, rows));
            Done();
        }

    }
}
