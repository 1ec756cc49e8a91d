/*
 * Deletes every row held in the expression named by Var, accepting only row sets whose text form
 * marks them as coming from an Xml table.
 */
using System;
using System.Data;

namespace Wrapper
{
    public class DbXmlCmdXmlDelete : DbXmlCmd
    {
        // <xml_delete var=""/>
        public override void Execute()
        {
            object a_obj = m_Task.GetExpression(m_Task.GetAttr(m_Node, "Var", true));

            DbXmlDataRow a = a_obj as DbXmlDataRow;

            if (a == null)
            {
                DbXmlExc.Throw(m_Task, "Var in delete must be of type 'DbXmlDataRow', but is '{0}'", a_obj.GetType());
            }

            if (a.ToString().IndexOf("XML(") < 0)
            {
                DbXmlExc.Throw(m_Task, "xml_delete can delete only from Xml table");
            }
            
            // Each row's table is checked for read-only just before that row is deleted, so rows
            // earlier in the set are already marked deleted when a later one fails the check.
            for (Int32 i = 0; i < a.Length; i++)
            {
                DataRow row = a.GetRow(i);
                DbXmlTable tab = row.Table as DbXmlTable;
                if (tab.m_ReadOnly)
                {
                    DbXmlExc.Throw(m_Task, "Cannot delete from '{0}'. Xml table is read only", tab);
                }
                row.Delete();
            }

            if (m_Task.m_Debug)
            {
                m_Task.OutputText(WrapperOutputType.Debug, a.Length + " row(s) deleted");
            }

            Done();
        }
    }
}
