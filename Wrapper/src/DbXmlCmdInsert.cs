/*
 * Inserts one row into a named table from the attributes of its col child elements. Attributes
 * naming a primary key column or the table's tc column are type-checked and joined into a
 * comma-separated key string. Other attributes become column fills when their type matches. The
 * insert runs through the task between Begin and End, with OnInsertDone as the callback. That
 * callback either stores the inserted row in the optional Var or turns the task's last error into
 * the command's Error. When m_Safe is true, a "Key already exists" error is only logged.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Wrapper
{
	/// <summary>
	/// Insert into DbTable
	/// </summary>
	public class DbXmlCmdInsert : DbXmlCmd
	{
		/// <summary>
		/// Read in Execute and used later by OnInsertDone, so it is kept as a field rather than a
		/// local.
		/// </summary>
		private string m_Var;

		/// <summary>
		/// Ignore "key already exists" errors
		/// </summary>
		protected bool m_Safe;

		/// <summary>
		/// Return 1
		/// </summary>
		public override int MaxDebugLevel
		{
			get
			{
				return 1;
			}
		}

		/// <summary>
		/// Execute insert
		/// </summary>
		public override void Execute()
		{
			// Get attributes
			string table = (string)m_Task.GetAttrAsExp(m_Node, "Table", true, typeof(String));

			// Get table
			DbDataTable dbTable = m_Task.GetTable(table);
			if (dbTable == null)
			{
				DbXmlExc.Throw(m_Task, "Table '{0}' not found", table);
			}

			// Init
			PrimaryKeyColumn[] pk = new PrimaryKeyColumn[dbTable.m_PkCount + (dbTable.m_TcIndex != -1 ? 1 : 0)];
			List<DbColFill> colsList = new List<DbColFill>();

			for (int iCol = 0; iCol < dbTable.m_PkCount; iCol++)
			{
				pk[iCol].Name = dbTable.Columns[iCol + dbTable.m_PkStartIndex].ColumnName;
				pk[iCol].Type = dbTable.Columns[iCol + dbTable.m_PkStartIndex].DataType;
				pk[iCol].Needed = true;
				pk[iCol].Value = null;
			}
			if (dbTable.m_PkAuto)
			{
				// With an automatic key, the last key column may be left out, and it is then
				// skipped when the key string is built.
				pk[dbTable.m_PkCount - 1].Needed = false;
			}

			if (dbTable.m_TcIndex != -1)
			{
				pk[dbTable.m_PkCount].Name = dbTable.Columns[dbTable.m_TcIndex].ColumnName;
				pk[dbTable.m_PkCount].Type = dbTable.Columns[dbTable.m_TcIndex].DataType;
				pk[dbTable.m_PkCount].Needed = true;
				pk[dbTable.m_PkCount].Value = null;
			}

			// Go throught COL elements
			if (m_Node.m_Nodes != null)
			{
				foreach (DbXmlNode node in m_Node.m_Nodes)
				{
					if (node.m_Name != "col")
					{
						DbXmlExc.Throw(m_Task, "Unknown element name '{0}'. Only 'col' permitted", node.m_Name);
					}
					if (node.m_Attrs != null)
					{
						foreach (KeyValuePair<string, string> attr in node.m_Attrs)
						{
							// PK?
							int iCol = 0;
							// Key attributes are matched first, and the value must have exactly
							// the column's type, with no conversion. After a match, iCol stays
							// below pk.Length, so the ordinary-column branch is skipped.
							for (; iCol < pk.Length; iCol++)
							{
								if (pk[iCol].Name == attr.Key)
								{
									pk[iCol].Value = m_Task.GetExpression(attr.Value);
									if (pk[iCol].Value.GetType() != pk[iCol].Type)
									{
										DbXmlExc.Throw(m_Task, "Differnt types in primary/tc key '{0}'. Column is '{1}' and value is '{2}'", attr.Key, pk[iCol].Type, pk[iCol].Value.GetType());
									}
									break;
								}
							}

							if (iCol == pk.Length)
							{
								// Column
								int iCol2 = dbTable.Columns.IndexOf(attr.Key);
								if (iCol2 < 0)
								{
									if (m_Task.m_Debug)
									{
										m_Task.OutputText(WrapperOutputType.Warning, String.Format("Column '{0}' not found in table '{1}'", attr.Key, table));
									}
								}
								else
								{
									object value = m_Task.GetExpression(attr.Value);
									// For an ordinary column, an unknown name or a type mismatch
									// only warns in debug mode and the attribute is dropped. Key
									// columns, by contrast, are rejected on a type mismatch.
									if (value.GetType() != dbTable.Columns[iCol2].DataType)
									{
										if (m_Task.m_Debug)
										{
											m_Task.OutputText(WrapperOutputType.Warning, String.Format("Differnt types in column '{0}'. Column is '{1}' and value is '{2}'", attr.Key, dbTable.Columns[iCol2].DataType, value.GetType()));
										}
									}
									else
									{
										DbColFill fill = new DbColFill(attr.Key, m_Task.GetExpression(attr.Value));

										colsList.Add(fill);
									}
								}
							}
						}
					}
				}		
			}

			// Convert to array
			DbColFill[] cols = new DbColFill[colsList.Count];
			for (int iCol = 0; iCol < colsList.Count; iCol++)
			{
				cols[iCol] = colsList[iCol];
			}

			// Var
			m_Var = m_Task.GetAttr(m_Node, "Var", false);

			// Insert expresion
			StringBuilder exp = new StringBuilder();
			for (int iCol = 0; iCol < pk.Length; iCol++)
			{
				// Key values are joined in slot order with commas, so key values 5 and 7 with a tc
				// value 2 give "5,7,2". An unset slot is rejected when Needed; otherwise it is
				// skipped.
				if (pk[iCol].Value == null)
				{
					if (pk[iCol].Needed)
					{
						DbXmlExc.Throw(m_Task, "Primary/tc key column '{0}' was not specified", pk[iCol].Name);
					}
					else
					{
						// A missing reserved auto key produces only an optimize hint here, and the
						// slot is then skipped.
						if (!dbTable.HasAutoPk())
						{
							OptimizeHint("Table '{0}' has no primary auto key reserved.", dbTable.TableName);
						}
						continue;
					}
				}
				if (exp.Length != 0)
					exp.Append(',');
				exp.Append(pk[iCol].Value.ToString());
			}

			// Debug
			if (m_Task.m_Debug)
			{
				StringBuilder text = new StringBuilder();
				if (m_Var != null)
				{
					text.Append(m_Var);
					text.Append('=');
				}
				text.Append("insert into '");
				text.Append(dbTable.TableName);
				text.Append('\'');
				for (int iCol = 0; iCol < pk.Length; iCol++)
				{
					// An unset key slot is printed as AUTO in the debug line.
					if (pk[iCol].Value == null)
					{
						text.Append(' ');
						text.Append(pk[iCol].Name);
						text.Append('=');
						text.Append("AUTO");
					}
					else
					{
						text.Append(' ');
						text.Append(pk[iCol].Name);
						text.Append('=');
						text.Append(m_Task.FormatObject(pk[iCol].Value));
					}
				}
				for (int iCol = 0; iCol < cols.Length; iCol++)
				{
					text.Append(' ');
					text.Append(cols[iCol].m_Column);
					text.Append('=');
					text.Append(m_Task.FormatObject(cols[iCol].m_Value));
				}
				m_Task.OutputText(WrapperOutputType.Debug, text.ToString());
			}

			// Do
			m_Task.Begin(new WrapperVoidDel(OnInsertDone));
			m_Task.InsertNoOutput(dbTable.TableName, exp.ToString(), cols);
			m_Task.End();
		}

		/// <summary>
		/// Insert callback
		/// </summary>
		private void OnInsertDone()
		{
			if (m_Task.m_LastError != null)
			{
				// In safe mode, only errors whose text starts with "Key already exists" are
				// forgiven. Every other error becomes the command's Error.
				if (m_Safe && m_Task.m_LastError.StartsWith("Key already exists"))
				{
					if (m_Task.m_Debug)
					{
						m_Task.OutputText(WrapperOutputType.Debug, "Key already in DB, insert aborted");
					}
				}
				else
				{
					Error = m_Task.m_LastError;
				}
			}
			else if (m_Task.m_LastInserted != null)
			{
				if (m_Var != null)
				{
					m_Task.SetExpression(m_Var, new DbXmlDataRow(m_Task.m_LastInserted));
				}
			}
			else
			{
				// Getting neither an error nor an inserted row from the task is reported as an
				// internal error.
				Error = "Internal error in insert";
			}

			Done();
		}

		struct PrimaryKeyColumn
		{
			/// <summary>
			/// Name
			/// </summary>
			public string Name;

			/// <summary>
			/// Data type
			/// </summary>
			public Type Type;

			/// <summary>
			/// Column value
			/// </summary>
			public object Value;

			/// <summary>
			/// Is indispensible for insert
			/// </summary>
			public bool Needed;
		}
	}
}
