/*
 * Builds one dialog of label and text-box pairs for a single CCT_COMPLEX_ROUTERS_RECORDS row. Only
 * columns whose names start with the prefix, or with "p" plus the prefix, get a pair; the two
 * subclasses below pass "Change" or "Cmp". SetParameter must run before the form is shown, since
 * it finds the row, adds the controls and sizes the form. ok_Click then writes each box back into
 * the row, converting the text to the column's type within one BeginEdit/EndEdit.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;
using AdminAPI.CC.ComplexRouters;

namespace AdminAPI.CC.Destination
{
	/// <summary>
	/// Edits the compare (Cmp*) or change (Change*) columns of the record chosen in a complex
	/// router (ComplexRouterProp.GetActRowSelect: "router,record" keys) in one dialog.
	/// </summary>
	public class ComplexRoutersSection : Form
	{
		private string m_Prefix;
		private DataRow m_Row;
		/// <summary>
		/// Pairs each column name with its box, in table column order; SetParameter fills it and
		/// ok_Click reads it back.
		/// </summary>
		private List<KeyValuePair<string, TextBox>> m_Boxes = new List<KeyValuePair<string, TextBox>>();

		protected ComplexRoutersSection(string prefix, string caption)
		{
			m_Prefix = prefix;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = false;
			AutoScroll = true;
			Text = National.GetText(caption);
		}

		public void SetParameter(ComplexRouterProp view)
		{
			// A null selection becomes "", which splits into one element, so the check below
			// returns before any control, buttons included, is added.
			string[] keys = (view.GetActRowSelect() ?? "").Split(',');
			DataTable records = view.Accessor.GetTable("CCT_COMPLEX_ROUTERS_RECORDS");
			if (records == null || keys.Length != 2)
			{
				return;
			}
			// The two keys go into the filter as written, e.g. "5,12" gives "Routers_ParentTabId=5
			// AND Routers_KeyId=12"; only the first match is used.
			DataRow[] rows = records.Select("Routers_ParentTabId=" + keys[0] + " AND Routers_KeyId=" + keys[1]);
			m_Row = rows.Length == 0 ? null : rows[0];
			// Top of the next row; each added column moves it down 26 pixels.
			int y = 12;
			if (m_Row != null)
			{
				foreach (DataColumn column in records.Columns)
				{
					string name = column.ColumnName;
					if (!name.StartsWith(m_Prefix) && !name.StartsWith("p" + m_Prefix))
					{
						continue;
					}
					Label label = new Label();
					label.Text = name;
					label.SetBounds(12, y + 3, 180, 18);
					TextBox box = new TextBox();
					// DBNull is shown as an empty box, and ok_Click turns an empty box back into
					// DBNull for non-string columns.
					box.Text = m_Row[column] == DBNull.Value ? "" : m_Row[column].ToString();
					box.SetBounds(195, y, 220, 20);
					Controls.Add(label);
					Controls.Add(box);
					m_Boxes.Add(new KeyValuePair<string, TextBox>(name, box));
					y += 26;
				}
			}
			Button ok = new Button();
			ok.Text = National.GetText("COMMON_OK");
			ok.SetBounds(259, y + 8, 75, 24);
			// OK has no DialogResult of its own, so the form stays open unless ok_Click sets one.
			ok.Click += new EventHandler(ok_Click);
			Button cancel = new Button();
			cancel.Text = National.GetText("COMMON_CANCEL");
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(340, y + 8, 75, 24);
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
			// Room for the buttons at y + 8, 24 high, plus a margin, capped at 600 with AutoScroll
			// for the rest; e.g. three columns give y = 90 and a height of 134.
			ClientSize = new Size(427, Math.Min(y + 44, 600));
		}

		/// <summary>Values that do not fit their column (e.g. text in a number) keep the dialog open.</summary>
		private void ok_Click(object sender, EventArgs e)
		{
			// With no row found, OK closes the dialog as a cancel.
			if (m_Row == null)
			{
				DialogResult = DialogResult.Cancel;
				return;
			}
			try
			{
				m_Row.BeginEdit();
				foreach (KeyValuePair<string, TextBox> box in m_Boxes)
				{
					Type type = m_Row.Table.Columns[box.Key].DataType;
					// An empty box stores DBNull in a non-string column and "" in a string column;
					// otherwise Convert.ChangeType parses the text, and "abc" in a decimal column
					// throws.
					m_Row[box.Key] = box.Value.Text == "" && type != typeof(string) ? (object)DBNull.Value : Convert.ChangeType(box.Value.Text, type);
				}
				m_Row.EndEdit();
				DialogResult = DialogResult.OK;
			}
			catch (Exception ex)
			{
				// Undoes values already assigned earlier in the loop, so a failure in the third
				// box also leaves the first two columns unchanged.
				m_Row.CancelEdit();
				MessageBox.Show(ex.Message, National.GetText("COMMON_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}

	/// <summary>The change columns of the chosen record.</summary>
	public class ComplexRoutersChange : ComplexRoutersSection
	{
		public ComplexRoutersChange()
			: base("Change", "COMPLEX_ROUTERS_CHANGE")
		{
		}
	}

	/// <summary>The compare columns of the chosen record.</summary>
	public class ComplexRoutersCmp : ComplexRoutersSection
	{
		public ComplexRoutersCmp()
			: base("Cmp", "COMPLEX_ROUTERS_CMP")
		{
		}
	}
}
