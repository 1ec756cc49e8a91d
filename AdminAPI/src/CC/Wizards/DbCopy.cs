using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;

namespace AdminAPI.CC.Wizards
{
	/// <summary>
	/// Chooses a stored database file and the groups of tables (the DB_COPY_RULES table of the
	/// DbCopyRules script: Name, Tables = comma-separated table names) to take from it.
	/// </summary>
	public class DbCopyDialog : Form
	{
		private TextBox m_File;
		private CheckedListBox m_Rules;
		private List<string[]> m_Tables = new List<string[]>();

		public DbCopyDialog()
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = false;
			ClientSize = new Size(420, 300);
			Text = National.GetText("DB_COPY_IMPORT");
			m_File = new TextBox();
			m_File.SetBounds(12, 12, 310, 20);
			Button browse = new Button();
			browse.Text = "...";
			browse.SetBounds(330, 10, 78, 24);
			browse.Click += delegate
			{
				OpenFileDialog open = new OpenFileDialog();
				open.Filter = "XML (*.xml)|*.xml|*.*|*.*";
				if (open.ShowDialog() == DialogResult.OK)
				{
					m_File.Text = open.FileName;
				}
			};
			m_Rules = new CheckedListBox();
			m_Rules.CheckOnClick = true;
			m_Rules.SetBounds(12, 44, 396, 210);
			DataTable rules = DbXmlExecutor.GetTable("DB_COPY_RULES");
			if (rules != null)
			{
				foreach (DataRow rule in rules.Rows)
				{
					m_Rules.Items.Add(National.GetText(rule["Name"].ToString()), true);
					m_Tables.Add(rule["Tables"].ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
				}
			}
			Button ok = new Button();
			ok.Text = National.GetText("COMMON_OK");
			ok.SetBounds(252, 266, 75, 24);
			ok.Click += delegate
			{
				if (m_File.Text != "" && m_Rules.CheckedIndices.Count != 0)
				{
					DialogResult = DialogResult.OK;
				}
			};
			Button cancel = new Button();
			cancel.Text = National.GetText("COMMON_CANCEL");
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(333, 266, 75, 24);
			Controls.AddRange(new Control[] { m_File, browse, m_Rules, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
		}

		public string FileName
		{
			get { return m_File.Text; }
		}

		/// <summary>The tables of the checked groups.</summary>
		public string[] Rules
		{
			get
			{
				List<string> tables = new List<string>();
				foreach (int index in m_Rules.CheckedIndices)
				{
					foreach (string table in m_Tables[index])
					{
						if (!tables.Contains(table.Trim()))
						{
							tables.Add(table.Trim());
						}
					}
				}
				return tables.ToArray();
			}
		}
	}

	/// <summary>Copies tables of a stored database file into the active database.</summary>
	public static class DbCopy
	{
		/// <summary>
		/// Makes the rows of each listed table of db those the file holds; only the
		/// columns both schemes have are copied, and tables either side lacks are skipped.
		/// Returns the number of tables copied, -1 when the file cannot be read (message: why).
		/// </summary>
		public static int CopyDb(string file, DbDataSet db, DbScheme scheme, string[] tables, out string message)
		{
			DbScheme source_scheme = null;
			DbDataSet source = null;
			message = "";
			if (db == null || !DbMain.LoadDataSet(file, ref source_scheme, ref source, out message) || source == null)
			{
				return -1;
			}
			int copied = 0;
			foreach (string name in tables)
			{
				DataTable from = source.Tables[name];
				DataTable to = db.Tables[name];
				if (from == null || to == null)
				{
					continue;
				}
				// A row whose key both hold is updated, not deleted and inserted again: the device
				// refuses an insert of a key that the same transaction deletes.
				foreach (DataRow row in to.Select())
				{
					if (DbPrimaryKey.FindRow((DbDataTable)from, row, false) == null)
					{
						row.Delete();
					}
				}
				foreach (DataRow row in from.Select())
				{
					DataRow copy = DbPrimaryKey.FindRow((DbDataTable)to, row, false) ?? to.NewRow();
					foreach (DataColumn column in from.Columns)
					{
						if (to.Columns.Contains(column.ColumnName) && !copy[column.ColumnName].Equals(row[column]))
						{
							copy[column.ColumnName] = row[column];
						}
					}
					if (copy.RowState == DataRowState.Detached)
					{
						to.Rows.Add(copy);
					}
				}
				copied++;
			}
			return copied;
		}
	}
}
