using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;

namespace AdminAPI.Common
{
	/// <summary>
	/// A list of the rows of one table (by Name) on the left and detail views of the chosen row on
	/// the right; the chosen row's Id is provided to the detail views under m_ProvidedName. The
	/// list's menu adds a named row (with the fixed column values of m_Fill) and deletes the
	/// chosen one after a question.
	/// </summary>
	public class ListDetailView : DbBasicView
	{
		protected ListBox m_List;
		protected Panel m_Detail;
		protected string m_Table;
		protected string m_Filter = "";
		protected string m_ProvidedName;
		protected DbColFill[] m_Fill = new DbColFill[0];
		private int m_Par;

		public ListDetailView()
		{
			SplitContainer split = new SplitContainer();
			split.Dock = DockStyle.Fill;
			split.SplitterDistance = 200;
			m_List = new ListBox();
			m_List.Dock = DockStyle.Fill;
			m_List.IntegralHeight = false;
			split.Panel1.Controls.Add(m_List);
			m_Detail = split.Panel2;
			ContextMenuStrip menu = new ContextMenuStrip();
			ToolStripMenuItem add = new ToolStripMenuItem(National.GetText("COMMON_ADD"), null, new EventHandler(Add_Click));
			add.Tag = "COMMON_ADD";
			ToolStripMenuItem delete = new ToolStripMenuItem(National.GetText("COMMON_DELETE"), null, new EventHandler(Delete_Click));
			delete.Tag = "COMMON_DELETE";
			menu.Items.Add(add);
			menu.Items.Add(delete);
			menu.Opening += delegate { delete.Enabled = m_List.SelectedItem != null; };
			m_List.ContextMenuStrip = menu;
			Controls.Add(split);
			Size = new Size(640, 420);
		}

		/// <summary>Puts a detail view on the right (docked, above the ones added before).</summary>
		protected void AddDetail(DbBasicView view, DockStyle dock)
		{
			view.Dock = dock;
			m_Detail.Controls.Add(view);
			view.BringToFront();
			AddChildView(view);
		}

		/// <summary>Derived views set the table, filter and provided name, add their details and call this.</summary>
		public override void Init()
		{
			m_Par = AddNeededPar(m_Table, "", "Name", m_Filter, "Name");
			AddAssign(new AssignRowsList(this, m_List, m_Par, m_ProvidedName));
			foreach (Control control in m_Detail.Controls)
			{
				if (control is DbBasicView)
				{
					DbBasicView.InitView((DbBasicView)control, m_Parameter);
				}
			}
		}

		private void Add_Click(object sender, EventArgs e)
		{
			DbStdName dlg = new DbStdName();
			bool bad = false;
			string name = "";
			while (dlg.ShowDialog(bad, name) == DialogResult.OK)
			{
				name = dlg.textBox1.Text.Trim();
				DbDataTable table = Accessor.GetTable(m_Table);
				bad = name == "" || (table != null && table.Select("Name='" + name.Replace("'", "''") + "'").Length != 0);
				if (bad)
				{
					continue;
				}
				DbColFill[] fill = new DbColFill[m_Fill.Length + 1];
				fill[0] = new DbColFill("Name", name);
				Array.Copy(m_Fill, 0, fill, 1, m_Fill.Length);
				Accessor.Begin();
				Accessor.Insert(m_Table, "", fill);
				Accessor.End();
				break;
			}
		}

		private void Delete_Click(object sender, EventArgs e)
		{
			AssignRowsList.RowItem item = m_List.SelectedItem as AssignRowsList.RowItem;
			if (item == null || !DbYesNoForm.Question("COMMON_APP_NAME", "COMMON_DELETE_CURRENT"))
			{
				return;
			}
			Accessor.Begin();
			Accessor.Delete(item.m_Row);
			Accessor.End();
		}
	}

	/// <summary>
	/// Fills a list box with the Name of each row of the parameter and provides the chosen row's
	/// Id (null when none) under the given name.
	/// </summary>
	public class AssignRowsList : DbAssignCommon
	{
		public class RowItem
		{
			public DataRow m_Row;

			public RowItem(DataRow row)
			{
				m_Row = row;
			}

			public override string ToString()
			{
				return m_Row["Name"].ToString();
			}
		}

		private ListBox m_List;
		private int m_Par;
		private string m_Provided;

		public AssignRowsList(DbBasicView view, ListBox list, int par, string provided)
			: base(view)
		{
			m_List = list;
			m_Provided = provided;
			m_Par = AddPar(par, true, new DbAssignColumn("Id", typeof(decimal)), new DbAssignColumn("Name", typeof(string)));
			m_List.SelectedIndexChanged += new EventHandler(m_List_SelectedIndexChanged);
			AddControl(list);
		}

		public override void SetData(SetDataEvent e)
		{
			object selected = m_List.SelectedItem == null ? null : ((RowItem)m_List.SelectedItem).m_Row["Id"];
			m_List.BeginUpdate();
			m_List.Items.Clear();
			DataView rows = GetPar(m_Par);
			int index = -1;
			if (rows != null)
			{
				foreach (DataRowView row in rows)
				{
					int i = m_List.Items.Add(new RowItem(row.Row));
					if (selected != null && selected.Equals(row["Id"]))
					{
						index = i;
					}
				}
			}
			m_List.EndUpdate();
			m_List.SelectedIndex = index < 0 && m_List.Items.Count != 0 ? 0 : index;
			if (m_List.Items.Count == 0)
			{
				Provide(null);
			}
		}

		private void m_List_SelectedIndexChanged(object sender, EventArgs e)
		{
			RowItem item = m_List.SelectedItem as RowItem;
			Provide(item == null ? null : item.m_Row["Id"]);
		}

		private void Provide(object id)
		{
			m_View.ProvidedUpdateBegin();
			m_View.SetProvidedPar(m_Provided, id);
			m_View.ProvidedUpdateEnd();
		}
	}
}
