using System;
using System.Data;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;

namespace AdminAPI.Global.Localisation
{
	/// <summary>
	/// A one-column DataGridView whose rows are columns of the parameter's first row (e.g. the
	/// three national prefixes): row i shows and edits columns[i].
	/// </summary>
	public class AssignDataGrid : DbAssignCommon
	{
		private DataGridView m_Grid;
		private int m_Par;
		private string[] m_Columns;
		private DataRow m_Row;
		private bool m_Filling;

		public AssignDataGrid(DbBasicView view, DataGridView grid, Control caption, int par, params DbAssignColumn[] columns)
			: base(view)
		{
			m_Grid = grid;
			m_Par = AddPar(par, true, columns);
			m_Columns = new string[columns.Length];
			for (int i = 0; i < columns.Length; i++)
			{
				m_Columns[i] = columns[i].m_Column;
			}
			if (m_Grid.Columns.Count == 0)
			{
				DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
				column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
				m_Grid.Columns.Add(column);
			}
			while (m_Grid.Rows.Count < m_Columns.Length)
			{
				m_Grid.Rows.Add();
			}
			m_Grid.CellValueChanged += new DataGridViewCellEventHandler(m_Grid_CellValueChanged);
			AddControl(grid);
			if (caption != null)
			{
				AddControl(caption);
			}
		}

		public override void SetData(SetDataEvent e)
		{
			DataView rows = GetPar(m_Par);
			m_Row = (rows == null || rows.Count == 0) ? null : rows[0].Row;
			m_Filling = true;
			for (int i = 0; i < m_Columns.Length; i++)
			{
				m_Grid.Rows[i].Cells[0].Value = m_Row == null || m_Row[m_Columns[i]] == DBNull.Value ? "" : m_Row[m_Columns[i]].ToString();
			}
			m_Filling = false;
		}

		/// <summary>Edits by the user and by the form (a chosen destination) go to the row.</summary>
		private void m_Grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (m_Filling || m_Row == null || e.RowIndex < 0 || e.RowIndex >= m_Columns.Length)
			{
				return;
			}
			object value = m_Grid.Rows[e.RowIndex].Cells[0].Value;
			string text = value == null ? "" : value.ToString();
			if (m_Row[m_Columns[e.RowIndex]].ToString() != text)
			{
				m_Row[m_Columns[e.RowIndex]] = text;
			}
		}
	}

	/// <summary>A destination (country) of the LOCATIONS table: its language id, short and long name.</summary>
	public class CmbDestinaceItem
	{
		public decimal Lang;
		public string Short;
		public string Name;

		public CmbDestinaceItem(decimal lang, string short_name, string name)
		{
			Lang = lang;
			Short = short_name;
			Name = name;
		}

		public override string ToString()
		{
			return Name + " (" + Short + ")";
		}
	}

	/// <summary>Combo of CmbDestinaceItem bound to a language-id column.</summary>
	public class AssignDestinationComboBox : DbAssignCommon
	{
		private ComboBox m_Combo;
		private int m_Par;
		private string m_Column;
		private DataRow m_Row;
		private bool m_Filling;

		public AssignDestinationComboBox(DbBasicView view, ComboBox combo, Control caption, int par, string column)
			: base(view)
		{
			m_Combo = combo;
			m_Column = column;
			m_Par = AddPar(par, true, new DbAssignColumn(column, typeof(object)));
			m_Combo.SelectedIndexChanged += new EventHandler(m_Combo_SelectedIndexChanged);
			AddControl(combo);
			if (caption != null)
			{
				AddControl(caption);
			}
		}

		public override void SetData(SetDataEvent e)
		{
			DataView rows = GetPar(m_Par);
			m_Row = (rows == null || rows.Count == 0) ? null : rows[0].Row;
			// The view's own change handler needs a chosen item once one was chosen, so the
			// selection only ever moves to the item of the stored language.
			m_Filling = true;
			if (m_Row != null && m_Row[m_Column] != DBNull.Value)
			{
				decimal lang = Convert.ToDecimal(m_Row[m_Column]);
				for (int i = 0; i < m_Combo.Items.Count; i++)
				{
					if (((CmbDestinaceItem)m_Combo.Items[i]).Lang == lang)
					{
						if (m_Combo.SelectedIndex != i)
						{
							m_Combo.SelectedIndex = i;
						}
						break;
					}
				}
			}
			m_Filling = false;
		}

		private void m_Combo_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (m_Filling || m_Row == null || m_Combo.SelectedItem == null)
			{
				return;
			}
			decimal lang = ((CmbDestinaceItem)m_Combo.SelectedItem).Lang;
			if (m_Row[m_Column] == DBNull.Value || Convert.ToDecimal(m_Row[m_Column]) != lang)
			{
				m_Row[m_Column] = lang;
			}
		}
	}
}
