using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Xml.Serialization;
using CommonUtils;
using Wrapper;

namespace AdminAPI.CC.Routers
{
	/// <summary>Stored width of one router grid column, by its key.</summary>
	public class RouterColumnWidth
	{
		public string m_Key;
		public int m_Width;
	}

	/// <summary>
	/// Custom (serialized) configuration of a router view: the widths of its grid columns, by
	/// key, so that columns built at run time keep the width the user gave them.
	/// </summary>
	public class RouterCfg : DbCustomItem
	{
		public List<RouterColumnWidth> m_Widths = new List<RouterColumnWidth>();

		[XmlIgnore]
		private Dictionary<FastDataGridItem, string> m_Keys = new Dictionary<FastDataGridItem, string>();

		public RouterCfg()
		{
		}

		/// <summary>Gives the column its stored width (or default_width) and remembers its key.</summary>
		public void ItemSetWidth(FastDataGridItem item, string key, int default_width)
		{
			RouterColumnWidth stored = m_Widths.Find(w => w.m_Key == key);
			item.Width = stored != null ? stored.m_Width : default_width;
			m_Keys[item] = key;
		}

		/// <summary>Stores the new width of the resized column when it is one set by ItemSetWidth.</summary>
		public void ColumnWidthChanged(FastDataGrid grid, ColumnWidthChangedEventArgs e)
		{
			if (e.ColumnIndex < 0 || e.ColumnIndex >= grid.Items.Count)
			{
				return;
			}
			FastDataGridItem item = grid.Items[e.ColumnIndex];
			string key;
			if (!m_Keys.TryGetValue(item, out key))
			{
				return;
			}
			RouterColumnWidth stored = m_Widths.Find(w => w.m_Key == key);
			if (stored == null)
			{
				stored = new RouterColumnWidth();
				stored.m_Key = key;
				m_Widths.Add(stored);
			}
			stored.m_Width = item.Width;
		}
	}

	/// <summary>A router kind whose routers are kept in groups of the given table.</summary>
	public class RouterBas
	{
		private string m_GroupTable;

		public RouterBas(string group_table)
		{
			m_GroupTable = group_table;
		}

		public string GetGroupTable()
		{
			return m_GroupTable;
		}
	}

	/// <summary>
	/// "Copy to" menu of a router's record grid: the sub-menu lists the other routers (routers
	/// table, name column, filter); choosing one appends copies of the selected record to that
	/// router, after its last record in the order column.
	/// </summary>
	public class CopyRouterRecs
	{
		private DbBasicView m_View;
		private DbAssignFastDataGrid m_Grid;
		private string m_Routers, m_Records, m_NameColumn, m_Filter, m_OrderColumn;
		private ToolStripMenuItem m_Menu;
		private string m_ParentColumn;

		public CopyRouterRecs(DbBasicView view, DbAssignFastDataGrid grid, string routers_table, string records_table,
			string name_column, string filter, string order_column, ToolStripMenuItem menu)
		{
			m_View = view;
			m_Grid = grid;
			m_Routers = routers_table;
			m_Records = records_table;
			m_NameColumn = name_column;
			m_Filter = filter;
			m_OrderColumn = order_column;
			m_Menu = menu;
			m_Menu.DropDownItems.Add("-");
			m_Menu.DropDownOpening += new EventHandler(m_Menu_DropDownOpening);
		}

		private void m_Menu_DropDownOpening(object sender, EventArgs e)
		{
			m_Menu.DropDownItems.Clear();
			DbDataTable routers = m_View.Accessor.GetTable(m_Routers);
			if (routers == null)
			{
				return;
			}
			foreach (DataRow router in routers.Select(m_View.Accessor.FormatParam(m_Filter).ToString(), m_NameColumn))
			{
				ToolStripMenuItem item = new ToolStripMenuItem(router[m_NameColumn].ToString());
				item.Tag = router["Id"];
				item.Click += new EventHandler(item_Click);
				m_Menu.DropDownItems.Add(item);
			}
		}

		/// <summary>The record's link to its router is the column holding the current router's Id.</summary>
		private void item_Click(object sender, EventArgs e)
		{
			DataRow source = m_Grid.m_Grid.GetSelectedRow();
			if (source == null)
			{
				return;
			}
			object target = ((ToolStripMenuItem)sender).Tag;
			if (m_ParentColumn == null)
			{
				m_ParentColumn = source.Table.Columns.Contains("ComplexRouterId") ? "ComplexRouterId" : "Routers_ParentTabId";
			}
			DbDataTable records = m_View.Accessor.GetTable(m_Records);
			decimal order = 0;
			if (records != null)
			{
				foreach (DataRow row in records.Select(m_ParentColumn + "=" + target))
				{
					order = Math.Max(order, Convert.ToDecimal(row[m_OrderColumn]) + 1);
				}
			}
			List<DbColFill> fills = new List<DbColFill>();
			foreach (DataColumn column in source.Table.Columns)
			{
				string name = column.ColumnName;
				if (name == "Id" || name == m_ParentColumn || name == m_OrderColumn || name.EndsWith("_KeyId"))
				{
					continue;
				}
				fills.Add(new DbColFill(name, source[column]));
			}
			fills.Add(new DbColFill(m_ParentColumn, target));
			fills.Add(new DbColFill(m_OrderColumn, order));
			m_View.Accessor.Begin();
			m_View.Accessor.Insert(m_Records, "", fills.ToArray());
			m_View.Accessor.End();
		}
	}
}
