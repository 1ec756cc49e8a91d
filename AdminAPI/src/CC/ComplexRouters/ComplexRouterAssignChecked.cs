using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;

namespace AdminAPI.CC.ComplexRouters
{
	/// <summary>
	/// Which compare (or change) columns a complex router shows, and in which order: a checked
	/// list with up/down/all buttons and an "extended information" box, kept in the router row
	/// (CmpOrder/ChangeOrder = the checked names in order, Flags_CMP_INFO/Flags_CHANGE_INFO).
	/// Every change rebuilds the router's grid (ComplexRouterProp.AssignTable) once it is bound.
	/// </summary>
	public class ComplexRouterAssignChecked : DbAssignCommon
	{
		public static readonly string[] CmpColumns = { "PORT", "GROUP", "STATION", "PORT_TYPE", "STATION_TYPE", "USER",
			"CALLED_PREFIX", "CALLING_PREFIX", "FACILITY_PREFIX", "REDIRECT_PREFIX", "CALLED_SCHEME", "CALLING_SCHEME",
			"FACILITY_SCHEME", "REDIRECT_SCHEME", "CALL_TYPE", "TEXT" };
		public static readonly string[] ChangeColumns = { "CALLED_FORMAT", "CALLING_FORMAT", "TEXT", "NAME", "FACILITY_FORMAT",
			"REDIRECT_FORMAT", "FACILITY", "REDIRECTING", "NEXT_NUMBERS", "QUEUE_FIRST", "MARK_MONITOR", "PROGRESS_END",
			"CALLED_SCHEME", "CALLING_SCHEME", "FACILITY_SCHEME", "REDIRECT_SCHEME", "CALLING_ATTRS", "CALL_TYPE", "CALLED_TONE" };

		private ComplexRouterProp m_Router;
		private CheckedListBox m_List;
		private CheckBox m_Info;
		private bool m_Cmp;
		private int m_Par;
		private DataRow m_Row;
		private bool m_Filling;
		private string m_OrderColumn, m_InfoColumn;

		public ComplexRouterAssignChecked(ComplexRouterProp view, CheckedListBox list, Button up, Button down,
			CheckBox info, Button all, int par, bool cmp)
			: base(view)
		{
			m_Router = view;
			m_List = list;
			m_Info = info;
			m_Cmp = cmp;
			m_OrderColumn = cmp ? "CmpOrder" : "ChangeOrder";
			m_InfoColumn = cmp ? "Flags_CMP_INFO" : "Flags_CHANGE_INFO";
			m_Par = AddPar(par, true, new DbAssignColumn(m_OrderColumn, typeof(string)), new DbAssignColumn(m_InfoColumn, typeof(bool)),
				new DbAssignColumn("Flags_SHOW_COMMENTS", typeof(bool)));
			up.Click += delegate { Move(-1); };
			down.Click += delegate { Move(1); };
			all.Click += delegate
			{
				m_Filling = true;
				for (int i = 0; i < m_List.Items.Count; i++)
				{
					m_List.SetItemChecked(i, true);
				}
				m_Filling = false;
				Store();
			};
			m_List.ItemCheck += delegate { if (!m_Filling) { m_List.BeginInvoke(new MethodInvoker(Store)); } };
			m_Info.CheckedChanged += delegate { if (!m_Filling) { Store(); } };
			AddControl(list);
			AddControl(up);
			AddControl(down);
			AddControl(info);
			AddControl(all);
			// The view binds its grid after both sections, so a fill during its Init leaves the
			// grid to be built when the Init is over.
			view.AfterInit += delegate { m_Router.AssignTable(); };
		}

		/// <summary>The list item: the column name with its text.</summary>
		private class Item
		{
			public string m_Name;
			public string m_Text;

			public Item(string name, string text)
			{
				m_Name = name;
				m_Text = text;
			}

			public override string ToString()
			{
				return National.GetText(m_Text);
			}
		}

		public override void SetData(SetDataEvent e)
		{
			DataView rows = GetPar(m_Par);
			m_Row = rows == null || rows.Count == 0 ? null : rows[0].Row;
			List<string> order = new List<string>();
			if (m_Row != null && m_Row[m_OrderColumn] != DBNull.Value)
			{
				order.AddRange(m_Row[m_OrderColumn].ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
			}
			m_Filling = true;
			m_List.Items.Clear();
			foreach (string name in order)
			{
				if (Array.IndexOf(Columns, name) >= 0)
				{
					m_List.Items.Add(new Item(name, Prefix + name), true);
				}
			}
			foreach (string name in Columns)
			{
				if (!order.Contains(name))
				{
					m_List.Items.Add(new Item(name, Prefix + name), false);
				}
			}
			m_Info.Checked = m_Row != null && m_Row[m_InfoColumn] is bool && (bool)m_Row[m_InfoColumn];
			m_Filling = false;
			if (m_Row != null)
			{
				m_Router.SetShowComments(m_Row["Flags_SHOW_COMMENTS"] is bool && (bool)m_Row["Flags_SHOW_COMMENTS"]);
			}
			if (m_Router.m_Grid != null)
			{
				m_Router.AssignTable();
			}
		}

		private string[] Columns
		{
			get { return m_Cmp ? CmpColumns : ChangeColumns; }
		}

		private string Prefix
		{
			get { return m_Cmp ? "COMPLEX_ROUTERS_CMP_" : "COMPLEX_ROUTERS_CHANGE_"; }
		}

		private void Move(int by)
		{
			int index = m_List.SelectedIndex;
			int to = index + by;
			if (index < 0 || to < 0 || to >= m_List.Items.Count)
			{
				return;
			}
			m_Filling = true;
			object item = m_List.Items[index];
			bool check = m_List.GetItemChecked(index);
			m_List.Items.RemoveAt(index);
			m_List.Items.Insert(to, item);
			m_List.SetItemChecked(to, check);
			m_List.SelectedIndex = to;
			m_Filling = false;
			Store();
		}

		/// <summary>Writes the checked names in list order and the info flag to the router row.</summary>
		private void Store()
		{
			if (m_Row == null)
			{
				return;
			}
			List<string> names = new List<string>();
			foreach (Item item in m_List.CheckedItems)
			{
				names.Add(item.m_Name);
			}
			string order = string.Join(",", names.ToArray());
			if (m_Row[m_OrderColumn].ToString() != order || !(m_Row[m_InfoColumn] is bool) || (bool)m_Row[m_InfoColumn] != m_Info.Checked)
			{
				m_Row.BeginEdit();
				m_Row[m_OrderColumn] = order;
				m_Row[m_InfoColumn] = m_Info.Checked;
				m_Row.EndEdit();
			}
		}

		/// <summary>How the section's summary column is shown: text (extended information) or a button.</summary>
		public ComplexRouterInfoType GetInfoType()
		{
			if (m_Row == null)
			{
				return ComplexRouterInfoType.None;
			}
			if (m_Cmp)
			{
				return m_Info.Checked ? ComplexRouterInfoType.CmpInfo : ComplexRouterInfoType.CmpButton;
			}
			return m_Info.Checked ? ComplexRouterInfoType.ChangeInfo : ComplexRouterInfoType.ChangeButton;
		}

		public int GetColumnCount()
		{
			return m_List.CheckedItems.Count;
		}

		/// <summary>The name of the i-th checked column, or null past the end.</summary>
		public string GetColumn(int i)
		{
			return i >= 0 && i < m_List.CheckedItems.Count ? ((Item)m_List.CheckedItems[i]).m_Name : null;
		}

		/// <summary>Whether the section is the compare one.</summary>
		public bool IsCmp
		{
			get { return m_Cmp; }
		}
	}

	/// <summary>
	/// A narrow column next to a compare/change column (or a whole section): shows "..." (or the
	/// section's summary with extended information); editing it asks the router view to open the
	/// editor of that info type.
	/// </summary>
	public class ComplexRouterInfo : FastDataGridItem
	{
		private ComplexRouterProp m_View;
		private ComplexRouterInfoType m_Type;
		private ComplexRouterAssignChecked m_Section;

		public ComplexRouterInfo(ComplexRouterProp view, ComplexRouterInfoType type, ComplexRouterAssignChecked section)
		{
			m_View = view;
			m_Type = type;
			m_Section = section;
			Width = (type == ComplexRouterInfoType.CmpInfo || type == ComplexRouterInfoType.ChangeInfo) ? 150 : 22;
			HeaderText = "";
			AllowSort = false;
		}

		public override string Get(DataRow row, bool edit)
		{
			if (m_Section == null || (m_Type != ComplexRouterInfoType.CmpInfo && m_Type != ComplexRouterInfoType.ChangeInfo))
			{
				return "...";
			}
			List<string> parts = new List<string>();
			string prefix = m_Section.IsCmp ? "Cmp" : "Change";
			foreach (DataColumn column in row.Table.Columns)
			{
				string name = column.ColumnName;
				if ((name.StartsWith(prefix) || name.StartsWith("p" + prefix)) && row[column] != DBNull.Value && row[column].ToString() != "")
				{
					parts.Add(row[column].ToString());
				}
			}
			return string.Join(", ", parts.ToArray());
		}

		public override bool BeginEdit(DataRow row)
		{
			m_View.m_ModalAction = m_Type;
			return false;
		}
	}
}
