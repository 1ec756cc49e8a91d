/*
 * Builds one new row for a named Xml table from the col child elements, where each attribute name
 * is a column and its value an expression. Values are type-checked against the column, and unset
 * columns take the table's defaults. The finished row is appended and optionally stored in Var as
 * a DbXmlDataRow.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;

namespace Wrapper
{
    public class DbXmlCmdXmlInsert : DbXmlCmd
    {
        // <xml_insert table="tableName" var="">
        //      [<col nameOfColumn="expression"/>]*
        // </xml_insert>
        public override void Execute()
        {
            string tabName = (string)m_Task.GetAttrAsExp(m_Node, "Table", true, typeof (string));
            DbXmlTable tab = DbXmlExecutor.GetTable(tabName);

            if (tab == null)
            {
                DbXmlExc.Throw(m_Task, "Xml table '{0}' not found", tabName);
            }

            if (tab.m_ReadOnly)
            {
                DbXmlExc.Throw(m_Task, "Cannot insert into '{0}'. Xml table is read only", tabName);
            }

            // Var is optional here; when it is absent, no variable is set and the debug line omits
            // the assignment prefix.
            string varName = m_Task.GetAttr(m_Node, "Var", false);

            List<DbColFill> fills = new List<DbColFill>();

            if (m_Node.m_Nodes != null)
            {
                foreach (DbXmlNode n in m_Node.m_Nodes)
                {
                    if (n.m_Name != "col")
                        DbXmlExc.Throw(m_Task, "Unknown element name '{0}'. Only 'col' permitted", n.m_Name);

                    if (n.m_Attrs != null)
                    {
                        foreach (KeyValuePair<string, string> attr in n.m_Attrs)
                        {
                            // Unknown column names are skipped rather than rejected, with a
                            // warning only in debug mode.
                            int ord = tab.Columns.IndexOf(attr.Key);
                            if (ord < 0)
                            {
                                if (m_Task.m_Debug)
                                    m_Task.OutputText(WrapperOutputType.Warning, String.Format("Column '{0}' not found in table '{1}'",
                                        attr.Key, tabName));
                            }
                            else
                            {
                                object obj = m_Task.GetExpression(attr.Value);
                                // A DBNull value aimed at a string column is stored as an empty
                                // string instead.
                                if (obj.GetType() == typeof (DBNull) && tab.Columns[ord].DataType == typeof (string)) //kvoli
                                {  // blbotine v db "dlzka"=0 neakceptuje pri inserte ak je null
                                    DbColFill filloint = new DbColFill(attr.Key, "");
                                    fills.Add(filloint);
                                }
                                else if (obj.GetType() != tab.Columns[ord].DataType)
                                {
                                    if (m_Task.m_Debug)
                                        m_Task.OutputText(WrapperOutputType.Warning, String.Format("Differnt types in column '{0}'. Column is '{1}' and value is '{2}'",
                                            attr.Key, tab.Columns[ord].DataType, obj.GetType()));
                                    if (obj.GetType() != typeof (DBNull))
                                        DbXmlExc.Throw(m_Task, "Different types in field '{0}' definition. Field is '{1}' and value '{2}'",
                                            attr.Key, tab.Columns[ord].DataType, obj.GetType());
                                }
                                else
                                {
                                    // Only exact type matches reach here; for example, a decimal
                                    // value for an int column is rejected above, not converted.
                                    DbColFill fill = new DbColFill(attr.Key, m_Task.GetExpression(attr.Value));
                                    fills.Add(fill);
                                }
                            }
                        }
                    }
                }
            } // if (m_Node.m_Nodes != null)
            DataRow row = tab.NewRow();
            // More fills than columns can only come from the same column being named more than
            // once, since unknown names were dropped.
            if (fills.Count > tab.Columns.Count)
                DbXmlExc.Throw(m_Task, "Too many initializers provided");
            for (int i = 0; i < fills.Count; i++)
            {
                // m_Column holds the column name, used as the indexer on both Columns and the row.
                if (fills[i].m_Value.GetType() != tab.Columns[fills[i].m_Column].DataType)
                {
                    DbXmlExc.Throw(m_Task, "Different types in field '{0}' definition. Field is '{1}' and value '{2}'",
                        tab.Columns[fills[i].m_Column].ColumnName, tab.Columns[fills[i].m_Column].DataType,
                        fills[i].m_Value.GetType());
                }
                row[fills[i].m_Column] = fills[i].m_Value;
            }
            // Defaults apply only to columns still DBNull after the fills, and only to the first
            // m_Default.Length columns, matched by position.
            for (int i = 0; i < tab.m_Default.Length; i++)
            {
                if (row[i].GetType() == typeof (DBNull))
                    row[i] = tab.m_Default.Get(i);
            }

            tab.Rows.Add(row);

            if (m_Task.m_Debug)
            {
                StringBuilder str = new StringBuilder();
                if (varName != null)
                {
                    str.Append(varName);
                    str.Append('=');
                }
                str.Append("xml_insert '");
                str.Append(tab.TableName);
                str.Append('\'');

                // The debug line lists only the values from col elements, not the defaults applied
                // afterwards.
                for (int i = 0; i < fills.Count; i++)
                {
                    str.Append(' ');
                    str.Append(fills[i].m_Column);
                    str.Append('=');
                    str.Append(m_Task.FormatObject(fills[i].m_Value));
                }
                m_Task.OutputText(WrapperOutputType.Debug, str.ToString());
            }

            if (varName != null)
            {
                // The new row is taken as the table's last row because Rows.Add appends.
                m_Task.SetExpression(varName, new DbXmlDataRow(tab.Rows[tab.Rows.Count - 1]));
            }

            Done();
        }

    }
}
