/*
 * Holds several independent script commands, each reading node attributes through the task and
 * finishing with Done or a task callback. They are a table existence test, copying editable
 * non-key values between rows of one table, cloning a row through the task, creating a table
 * index, reserving auto keys, and exporting rows to an XML file of rec elements holding
 * comma-separated literals. Copy and clone act only on the first row of their DbXmlDataRow
 * arguments.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Windows.Forms.Integration;
using System.Windows;
using System.Dynamic;
using System.Linq.Expressions;

namespace Wrapper
{
	/// <summary>
	/// Is table exists
	/// </summary>
	public class DbXmlCmdTableExists : DbXmlCmd
	{
		/// <summary>
		/// Execute
		/// </summary>
		public override void Execute()
		{
			// The table name is evaluated as a string expression, not taken literally.
			string tableName = (string)m_Task.GetAttrAsExp(m_Node, "Table", true, typeof(String));

			string var = m_Task.GetAttr(m_Node, "Var", true);

			// The table is looked up through DbMain rather than the task, and a plain bool is
			// stored in Var.
			bool exists = (DbMain.GetTable(tableName) != null);

			m_Task.SetExpression(var, exists);

			if (m_Task.m_Debug)
			{
				string text = string.Format("table_exists Var={0}", exists.ToString());
				m_Task.OutputText(WrapperOutputType.Debug, text);
			}

			//Callback
			Done();

		}
	}

	/// <summary>
	/// Copy row into another rows
	/// </summary>
	public class DbXmlCmdCopyRow : DbXmlCmd
	{
		/// <summary>
		/// Execute
		/// </summary>
		public override void Execute()
		{
			// Get source
			DbXmlDataRow source = (DbXmlDataRow)m_Task.GetAttrAsExp(m_Node, "Src", true, typeof(DbXmlDataRow));

			// Get destination
			DbXmlDataRow dest = (DbXmlDataRow)m_Task.GetAttrAsExp(m_Node, "Dest", true, typeof(DbXmlDataRow));

			// Columns to skip
			string skipCollumns = m_Task.GetAttr(m_Node, "Skip", false);
			string[] scArr = null;
			if (skipCollumns != null)
			{
				// Skip names are compared exactly with column names, so a space after a comma
				// makes that name fail to match.
				scArr = skipCollumns.Split(new char[] { ',' });
			}

			// Get (frist) source row
			DataRow sourceRow = source.GetRow(0);
			if (sourceRow == null)
			{
				DbXmlExc.Throw(m_Task, "Source row '{0}' is null", source.ToString());
			}

			// Get (first) dest row
			DataRow destRow = dest.GetRow(0);
			if (destRow == null)
			{
				DbXmlExc.Throw(m_Task, "Destination row '{0}' is null", dest.ToString());
			}

			// Check tables
			if (destRow.Table != sourceRow.Table)
			{
				DbXmlExc.Throw(m_Task, "Type of destination row '{0}' differs from type of source row '{1}'", destRow.Table, sourceRow.Table);
			}

			// Perform a copy for the table
			DbDataTable table = (DbDataTable)sourceRow.Table;
			// Copying by index relies on both rows sharing one table. Key columns from
			// m_PkStartIndex to m_PkStartIndex+m_PkCount-1 and read-only columns are never copied.
			// For example, with m_PkStartIndex 1 and m_PkCount 2, columns 1 and 2 keep the
			// destination's values.
			for (int itemIndex = 0; itemIndex < sourceRow.ItemArray.Length; itemIndex++)
			{
				if (itemIndex < table.m_PkStartIndex || itemIndex >= (table.m_PkStartIndex + table.m_PkCount))
				{
					if (!(table.Columns[itemIndex].ReadOnly))
					{
						bool skipped = false;
						if (scArr != null)
						{
							foreach (string s in scArr)
							{
								if (table.Columns[itemIndex].ColumnName == s)
								{
									skipped = true;
									break;
								}
							}
						}
						if (!skipped)
						{
							destRow[itemIndex] = sourceRow[itemIndex];
						}
					}
				}
			}

			// Ends the edit on the destination row, committing the column assignments made above.
			destRow.EndEdit();

			// Debug
			if (m_Task.m_Debug)
			{
				string text = string.Format("copy_row one row '{0}' copied ", sourceRow.Table.ToString());
				m_Task.OutputText(WrapperOutputType.Debug, text);
			}

			//Callback
			Done();

		}
	}

	/// <summary>
	/// Clone row 
	/// </summary>
	public class DbXmlCmdCloneRow : DbXmlCmd
	{
		/// <summary>
		/// Variable with clone, could be null
		/// </summary>
		private string m_Var;
		
		/// <summary>
		/// Execute
		/// </summary>
		public override void Execute()
		{
			// Get source
			DbXmlDataRow source = (DbXmlDataRow)m_Task.GetAttrAsExp(m_Node, "Src", true, typeof(DbXmlDataRow));
			// OmitCollumns is required and is passed as it stands to the task's CloneRow.
			string omit = m_Task.GetAttr(m_Node, "OmitCollumns", true);
			m_Var = m_Task.GetAttr(m_Node, "Var", false);

			// Get (frist) source row
			DataRow sourceRow = source.GetRow(0);
			if (sourceRow == null)
			{
				DbXmlExc.Throw(m_Task, "Source row '{0}' is null", source.ToString());
			}


			// Debug
			if (m_Task.m_Debug)
			{
				string text = string.Format("clone_row one row '{0}' copied ", sourceRow.Table.ToString());
				m_Task.OutputText(WrapperOutputType.Debug, text);
			}

			// Do
			m_Task.Begin(OnCloneDone);
			// The task makes the clone. OnCloneDone then reads m_LastError and m_LastInserted, and
			// stores the new row in Var when one is given.
			m_Task.CloneRow(sourceRow, omit);
			m_Task.End();
		}

		/// <summary>
		/// CloneRow Callback
		/// </summary>
		private void OnCloneDone()
		{
			if (m_Task.m_LastError != null)
			{
				Error = m_Task.m_LastError;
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
				// With neither an error nor a new row, the clone is reported as an internal error.
				Error = "Internal error in insert";
			}

			Done();
		}
	}

	/// <summary>
	/// Creates (compound) index
	/// </summary>
	public class DbXmlCmdCreateIndex : DbXmlCmd
	{
		/// <summary>
		/// Execute
		/// </summary>
		public override void Execute()
		{
			// Get attributes
			string table = (string)m_Task.GetAttrAsExp(m_Node, "Table", true, typeof(String));

			// Get table
			DbDataTable dbTable = m_Task.GetTable(table);
			// An unknown table is rejected before the Index attribute is read. The column list is
			// passed unchanged to CreateIndex.
			if (dbTable == null)
			{
				DbXmlExc.Throw(m_Task, "Table '{0}' not found", table);
			}

			// Column(s)
			string columns = m_Task.GetAttr(m_Node, "Index", true);

			// Create index
			dbTable.CreateIndex(columns);

			// Done
			Done();
		}
	}

	/// <summary>
	/// Reserve auto primary key for future use without exception
	/// </summary>
	public class DbXmlCmdReservePk : DbXmlCmd
	{
		/// <summary>
		/// Execute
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

			// Count
			decimal count = (decimal)m_Task.GetAttrAsExp(m_Node, "Count", true, typeof(decimal));

			// Do
			dbTable.AsignAutoPk((int)count);

			// Done
			Done();
		}
	}

	/// <summary>
	/// Export a table to xml, writing specified columns 
	/// </summary>
	public class DbXmlCmdExportTablesToXml : DbXmlCmd
	{
		/// <summary>
		/// Execute
		/// </summary>
		public override void Execute()
		{
			// Get attributes
			string filename = (string)m_Task.GetAttrAsExp(m_Node, "File", true, typeof(String));
			// OverWrite is required, and an existing file is refused unless it is true. No file is
			// written at all when there are no child nodes.
			bool overwrite = (bool)m_Task.GetAttrAsExp(m_Node, "OverWrite", true, typeof(Boolean));
			if (m_Node.m_Nodes != null)
			{
				XmlTextWriter writer = null;
				if (File.Exists(filename) && !overwrite)
				{
					DbXmlExc.Throw("File '{0}' already exists", filename);
				}

				try
				{
					// The stream writer is opened with append set to false, so an allowed existing
					// file is replaced. The finally block closes the writer even if a later check
					// rejects the export.
					writer = new XmlTextWriter(new StreamWriter(filename, false));
					writer.WriteStartElement("root");
					writer.WriteWhitespace("\r\n\t");

					foreach (DbXmlNode node in m_Node.m_Nodes)
					{
						DbXmlDataRow rows = (DbXmlDataRow)m_Task.GetAttrAsExp(node, "Rows", true, typeof(DbXmlDataRow));
						// Empty row sets are skipped because row 0 supplies the table used to
						// check column names and types.
						if (rows.Length == 0)
						{
							continue;
						}
						string tableName = (string)m_Task.GetAttrAsExp(node, "Name", true, typeof(String));
						// Column names are split on commas without trimming, and each must exist
						// in the first row's table.
						string[] columns= m_Task.GetAttr(node, "Columns", true).Split(new char[] { ',' });
						foreach (string column in columns)
						{
							if (!rows.GetRow(0).Table.Columns.Contains(column))
							{
								DbXmlExc.Throw("Column '{0}' does not exist in '{1}'", column, rows.GetRow(0).Table.TableName);
							}
						}

						writer.WriteStartElement("table");
						writer.WriteAttributeString("Name", tableName);

						DataRow tableRow = rows.GetRow(0);

						string strColumns = "";
						string strDefaults = "";
						foreach (string s in columns)
						{
							// Columns named "__pp" are left out of Fields, Default and every
							// rec. Any type not listed above writes an empty
							// default and no value.
							if (s == "__pp")
							{
								continue;
							}
							// The defaults per type are decimal 0, string '', boolean false,
							// DateTime a fixed date literal and byte[] #b#. For example, a decimal
							// Id and a string Name give Fields "Id,Name" and Default "0,''".
							string strDefault = "";
							if (tableRow.Table.Columns[s].DataType == typeof(Decimal))
							{
								strDefault = "0";
							}
							else if (tableRow.Table.Columns[s].DataType == typeof(String))
							{
								strDefault = "''";
							}
							else if (tableRow.Table.Columns[s].DataType == typeof(Boolean))
							{
								strDefault = "false";
							}
							else if (tableRow.Table.Columns[s].DataType == typeof(DateTime))
							{
								strDefault = "#d1/1/1601 0:00:00#";
							}
							else if (tableRow.Table.Columns[s].DataType == typeof(byte[]))
							{
								strDefault = "#b#";
							}
							strColumns = strColumns + "," + s;
							strDefaults = strDefaults + "," + strDefault;
						}

						if (strDefaults.Length > 0)
						{
							// Each piece was written with a leading comma, so the first character
							// is dropped; for example, ",0,''" becomes "0,''".
							strDefaults = strDefaults.Substring(1, strDefaults.Length - 1);
						}
						if (strColumns.Length > 0)
						{
							strColumns = strColumns.Substring(1, strColumns.Length - 1);
						}

						writer.WriteAttributeString("Fields", strColumns);
						writer.WriteAttributeString("Default", strDefaults);
						writer.WriteWhitespace("\r\n\t");

						for (int row = 0; row < rows.Length; row++)
						{
							string value = "";
							DataRow dataRow = rows.GetRow(row);
							// Deleted and detached rows are not written, since reading a deleted
							// row's current values would throw.
							if (dataRow.RowState != DataRowState.Deleted && dataRow.RowState != DataRowState.Detached)
							{
								foreach (string s in columns)
								{
									if (s == "__pp")
									{
										continue;
									}
									if (dataRow.Table.Columns[s].DataType == typeof(Decimal))
									{
										// Decimals are formatted with the current culture, while
										// dates below are fixed to French formatting.
										value = value + "," + Convert.ToString(dataRow[s]);
									}
									else if (dataRow.Table.Columns[s].DataType == typeof(String))
									{
										// A quote or backslash is written after a backslash, as the string literals read.
										value = value + ",'" + Convert.ToString(dataRow[s]).Replace("\\", "\\\\").Replace("'", "\\'") + "'";
									}
									else if (dataRow.Table.Columns[s].DataType == typeof(Boolean))
									{
										// Boolean values print as True or False and are lowercased
										// to true or false, matching the default literal.
										value = value + "," + Convert.ToString(dataRow[s]).ToLower();
									}
									else if (dataRow.Table.Columns[s].DataType == typeof(DateTime))
									{
										// "#d...#" in the French form, as date literals read.
										value = value + ",#d" + Convert.ToString(dataRow[s], new System.Globalization.CultureInfo("fr-FR")) + "#";
									}
									else if (dataRow.Table.Columns[s].DataType == typeof(byte[]))
									{
										// Two hex digits a byte, as "#b...#" reads them.
										value = value + ",#b" + (dataRow[s] is byte[] ? BitConverter.ToString((byte[])dataRow[s]).Replace("-", "") : "") + "#";
									}
								}

								if (value.Length > 0)
								{
									value = value.Substring(1, value.Length - 1);
								}

								writer.WriteStartElement("rec");
								writer.WriteAttributeString("Rec", value);
								writer.WriteEndElement();
								writer.WriteWhitespace("\r\n\t");

								m_Task.OutputText(WrapperOutputType.Debug, String.Format("<rec Rec='{0}'/>", value));
							}
						}
						// Closes the table element, so the next child node starts a new table.
						writer.WriteEndElement();
						writer.WriteWhitespace("\r\n");
					}
				}
				finally
				{
					if (writer != null)
						writer.Close();
				}
			}
			// Done
			Done();
		}
	}
}
