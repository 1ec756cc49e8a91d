/*
 * Selects rows from a named table into a DbXmlDataRow variable in two stages. Execute validates
 * the attributes and asks the task to read data by primary key values, by a column list, or in
 * full. OnCacheDone then filters the table's rows by index values, by a where expression, or not
 * at all. The fields carry the table, filter and target variable from Execute to the callback.
 * Where, WhereAsExp and Index exclude one another, as do Columns, ColumnsAsExp and Pk.
 */
using System;
using System.Text;
using System.Data;

namespace Wrapper
{
	/// <summary>
	/// Select from DbTable, via ADO.NET
	/// </summary>
	public class DbXmlCmdSelect : DbXmlCmd
	{
		/// <summary>
		/// DB table to seelct from
		/// </summary>
		private DbDataTable m_Table;

		/// <summary>
		/// Where string
		/// </summary>
		private string m_Where;

		/// <summary>
		/// Var to setstore selected result
		/// </summary>
		private string m_Var;

		/// <summary>
		/// Index to select by
		/// </summary>
		private string m_Index;

		/// <summary>
		/// Index values
		/// </summary>
		private object[] m_Values;

		/// <summary>
		/// Do select
		/// </summary>
		public override void Execute()
		{
			// Get table
			string table = (string)m_Task.GetAttrAsExp(m_Node, "Table", true, typeof(String));
			m_Table = m_Task.GetTable(table);
			if (m_Table == null)
			{
				DbXmlExc.Throw(m_Task, "Table '{0}' not found", table);
			}

			// Get attributes
			m_Where = m_Task.GetAttr(m_Node, "Where", false);
			object whereExp = m_Task.GetAttrAsExp(m_Node, "WhereAsExp", false, typeof(String));
			string whereStrex = whereExp == null ? null : whereExp.ToString();
			if (m_Where != null && whereStrex != null)
			{
				DbXmlExc.Throw(m_Task, "Attributes 'Where' and 'WhereAsExp' cannot co-exist");
			}
			if (m_Where != null)
			{
				// Both where forms pass through FormatExpressions before reaching the ADO.NET
				// Select.
				m_Where = m_Task.FormatExpressions(m_Where, true);
			}
			if (whereStrex != null)
			{
				m_Where = m_Task.FormatExpressions(whereStrex, true);
			}
			m_Index = m_Task.GetAttr(m_Node, "Index", false);
			if (m_Index != null)
			{
				if (m_Where != null)
				{
					DbXmlExc.Throw(m_Task, "Attributes 'Where' and 'Index' cannot co-exist");
				}
				// The number of Par attributes follows the comma count in Index. For example,
				// Index "A,B" needs Par0 and Par1, and both are required.
				int attrCount = 1;
				for (int iChar = 0; iChar < m_Index.Length; iChar++)
				{
					if (m_Index[iChar] == ',')
					{
						attrCount++;
					}
				}
				m_Values = new object[attrCount];
				// The missing-index hint is checked only when DbXmlExecutor.m_OptimizeHints is
				// set.
				if (DbXmlExecutor.m_OptimizeHints != null && !(m_Table.HasIndex(m_Index)))
				{
					OptimizeHint("Index '{0}' not found in table '{1}'.", m_Index, m_Table.TableName);
				}
				for (int iAttr = 0; iAttr < attrCount; iAttr++)
				{
					string attrString = m_Task.GetAttr(m_Node, "Par" + iAttr.ToString(), true);
					object attrExp = m_Task.GetExpression(attrString);
					m_Values[iAttr] = attrExp;
				}
			}
			m_Var = m_Task.GetAttr(m_Node, "Var", true);
			string pk = m_Task.GetAttr(m_Node, "Pk", false);
			string columns = m_Task.GetAttr(m_Node, "Columns", false);
			// whereExp is reused here to hold the ColumnsAsExp value.
			whereExp = m_Task.GetAttrAsExp(m_Node, "ColumnsAsExp", false, typeof(String));
			string columnsStrex = whereExp == null ? null : whereExp.ToString();
			if (columns != null && columnsStrex != null)
			{
				DbXmlExc.Throw(m_Task, "Attributes 'Columns' and 'ColumnsAsExp' cannot co-exist");
			}
			if (columnsStrex != null)
			{
				columns = columnsStrex;
			}
			if (pk != null && columns != null)
			{
				DbXmlExc.Throw(m_Task, "Attributes 'Columns/ColumnsAsExp'  and 'Pk' cannot co-exist");
			}
			else if (pk != null)
			{
				// Create pk from string
				StringBuilder pkBuilder = new StringBuilder();
				// Pk values may be separated by commas or semicolons and fill key columns from the
				// first one. Fewer values than key columns are allowed, but more are rejected.
				// Each value must match its column type exactly, and the values are rejoined with
				// commas, so "a;b" evaluating to 3 and 4 becomes "3,4".
				string[] split = pk.Split(new char[] { ',', ';' });
				if (split.Length > m_Table.m_PkCount)
				{
					DbXmlExc.Throw(m_Task, "Too many primary keys in atribute 'Pk'");
				}
				for (int iCol = 0; iCol < split.Length; iCol++)
				{
					if (pkBuilder.Length != 0)
						pkBuilder.Append(',');
					object pkValue = m_Task.GetExpression(split[iCol]);
					if (pkValue.GetType() != m_Table.Columns[iCol + m_Table.m_PkStartIndex].DataType)
					{
						DbXmlExc.Throw(m_Task, "Differnt types in atribute 'Pk' for primary column '{0}'. Column is '{1}' and value is '{2}'", m_Table.Columns[iCol + m_Table.m_PkStartIndex].ColumnName, m_Table.Columns[iCol + m_Table.m_PkStartIndex].DataType, pkValue.GetType());
					}
					pkBuilder.Append(pkValue.ToString());
				}
				pk = pkBuilder.ToString();

				// Cache
				m_Task.Begin(new WrapperVoidDel(OnCacheDone));
				m_Task.ReadRows(table, pk);
				m_Task.End();
			}
			else if (columns != null)
			{
				if (m_Task.m_Debug)
				{
					// Unknown column names only warn, and only in debug mode; the list still goes
					// unchanged to ReadColumns.
					string[] split = columns.Split(new char[] { ',', ';' });
					for (int iCol = 0; iCol < split.Length; iCol++)
					{
						if (m_Table.Columns.IndexOf(split[iCol]) < 0)
						{
							m_Task.OutputText(WrapperOutputType.Warning, string.Format("Column '{0}' not defined in table '{1}'", split[iCol], table));
						}
					}
				}

				// Cache
				m_Task.Begin(new WrapperVoidDel(OnCacheDone));
				m_Task.ReadColumns(table, columns);
				m_Task.End();

			}
			else
			{
				// Cache
				m_Task.Begin(new WrapperVoidDel(OnCacheDone));
				// With neither Pk nor columns given, an empty key string is passed to ReadRows.
				m_Task.ReadRows(table, "");
				m_Task.End();
			}

			// Debug
			if (m_Task.m_Debug)
			{
				StringBuilder text = new StringBuilder();
				text.Append(m_Var);
				text.Append("=select from '");
				text.Append(m_Table.TableName);
				text.Append("' ");
				if (columns != null)
				{
					text.Append("columns '");
					text.Append(columns);
					text.Append("' ");
				}
				if (pk != null)
				{
					text.Append("pk '");
					text.Append(pk);
					text.Append("' ");
				}
				if (m_Where != null)
				{
					text.Append("where '");
					text.Append(m_Where);
					text.Append("'");
				}
				m_Task.OutputText(WrapperOutputType.Debug, text.ToString());
			}
		}

		/// <summary>
		/// Callback ger from CacheTable
		/// </summary>
		private void OnCacheDone()
		{
			DataRow[] rows = null;
			// An index lookup takes precedence over the other filters. A failed lookup is logged
			// and leaves rows null, which is still stored in Var.
			if (m_Index != null)
			{
				rows = m_Table.FindByIndex(m_Index, m_Values);
				if (rows == null)
				{
					WrapperMain.OutDebug(WrapperOutputType.Error, String.Format("{0}, line:{1}, FindByIndex failed (\"{2}\").", m_Node.m_Source, m_Node.m_Line, m_Index));
				}
			}
			else if (m_Where == null)
			{
				rows = m_Table.Select();
			}
			else
			{
				// The where branch emits the optimize hint before scanning. A SystemException from
				// the filter is logged and gives null rows instead of propagating.
				OptimizeHint("Selecting without index in table '{0}'.", m_Table.TableName);
				try
				{
					rows = m_Table.Select(m_Where);
				}
				catch (SystemException exc)
				{
					WrapperMain.OutDebug(WrapperOutputType.Error, string.Format("ADO.NET select(\"{0}\") {1}", m_Where, exc.Message));
					rows = null;
				}

			}
			// Var always receives a DbXmlDataRow tied to the table, even when rows is null.
			m_Task.SetExpression(m_Var, new DbXmlDataRow(m_Table, rows));
			Done();
		}
	}
}
