/*
 * Edits a three-state flag stored as two boolean columns, one for validity and one for value, of
 * the first row of a view. SetData takes the row and checks that both columns exist and are
 * Boolean. SetValue then maps them to the three combo entries: default, yes, no. A user choice
 * writes both columns back and raises ValueChanged with the row, and m_Change keeps the code's own
 * selection changes from writing.
 */
using System;
using System.Windows.Forms;
using System.Data;
using CommonUtils;


namespace AdminAPI
{
	public class CCAssignFlags : Wrapper.DbAssignCommon
	{
		protected	ComboBox 	m_Combo;
		protected	Label		m_Caption;
		protected int 			m_Par;
		protected string 		m_ColumnValue;
		protected string 		m_ColumnValid;

		protected DataRow		m_DataRow;
		protected bool			m_Change;


		public event Wrapper.WrapperDataRowDel ValueChanged;


		public CCAssignFlags(Wrapper.DbBasicView view, ComboBox combo, Label caption, int par, string column_valid, string column_value): base(view)
		{
			m_Combo		= combo;
			m_Caption	= caption;
			m_ColumnValue	= column_value;
			m_ColumnValid	= column_valid;


			m_Combo.SelectedIndexChanged	+= new EventHandler(SelectedIndexChanged);
			m_Combo.Sorted				= false;


			m_Combo.DropDownStyle = ComboBoxStyle.DropDownList;
			m_Combo.Items.Clear();
			m_Combo.Items.Add(new Item("COMMON_DEFAULT"));
			m_Combo.Items.Add(new Item("COMMON_YES"));
			m_Combo.Items.Add(new Item("COMMON_NO"));


			// Declares both columns as bool; m_Par keeps the number AddPar returns, which SetData
			// passes to GetPar.
			m_Par = AddPar(par, true, new Wrapper.DbAssignColumn[] {new Wrapper.DbAssignColumn(m_ColumnValue, typeof(bool)), new Wrapper.DbAssignColumn(m_ColumnValid, typeof(bool))});
		}



		private void SelectedIndexChanged(object sender, EventArgs e)
		{
			if (m_Change || m_DataRow == null)
				return;


			int m_IndCol_Value = m_DataRow.Table.Columns.IndexOf(m_ColumnValue);
			int m_IndCol_Valid = m_DataRow.Table.Columns.IndexOf(m_ColumnValid);
			if (m_IndCol_Value == -1 || m_IndCol_Valid == -1)
				return;



			// Index 0 clears both columns, 1 sets both, and 2 keeps the flag valid but false; any
			// other index leaves the row as it is.
			switch (m_Combo.SelectedIndex)
			{
				case 0:
				{
					m_DataRow[m_IndCol_Valid]	= 	false;
					m_DataRow[m_IndCol_Value]	= 	false;
					break;
				}

				case 1:
				{
					m_DataRow[m_IndCol_Valid]	= 	true;
					m_DataRow[m_IndCol_Value]	= 	true;
					break;
				}

				case 2:
				{
					m_DataRow[m_IndCol_Valid]	= 	true;
					m_DataRow[m_IndCol_Value]	= 	false;
					break;
				}
			}

			if (ValueChanged != null)
				ValueChanged(m_DataRow);
		}






		private void SetValue()
		{
			if (m_DataRow == null)
			{
				Accessible = false;
				return;
			}


			int m_IndCol_Value = m_DataRow.Table.Columns.IndexOf(m_ColumnValue);
			int m_IndCol_Valid = m_DataRow.Table.Columns.IndexOf(m_ColumnValid);
			if (m_IndCol_Value == -1 || m_IndCol_Valid == -1)
			{
				Accessible = false;
				return;
			}


			// A DBNull in either column makes the control inaccessible rather than showing a
			// guessed state.
			if (m_DataRow[m_IndCol_Value].GetType() == typeof(System.DBNull))
				{ Accessible = false; return;}

			if (m_DataRow[m_IndCol_Valid].GetType() == typeof(System.DBNull))
				{ Accessible = false; return;}

			Accessible = true;

			//---------------------
			// Выставляем флаг
			//---------------------
			m_Change = true;

			// Validity false means default whatever the value holds; for example, valid true with
			// value false selects index 2.
			if (!(bool)m_DataRow[m_IndCol_Valid])
				m_Combo.SelectedIndex = 0;
			else if ((bool)m_DataRow[m_IndCol_Value])
				m_Combo.SelectedIndex = 1;
			else
				m_Combo.SelectedIndex = 2;

			m_Change = false;



			if (ValueChanged != null)
				ValueChanged(m_DataRow);
		}





		public override void SetEnabled(bool value)
		{
			m_Combo.Enabled = value;
			if (m_Caption != null)
				m_Caption.Enabled = value;
		}



		public override void SetData(Wrapper.SetDataEvent e)
		{
			// Resets to default under m_Change so that the previous row, still held here, is not
			// written.
			m_Change = true;
			m_Combo.SelectedIndex = 0;
			m_Change = false;


			m_DataRow = null;


			DataView rod  = GetPar(m_Par);
			if (rod == null || rod.Count <= 0)
			{
				Accessible = false;
				return;
			}


			m_DataRow = rod[0].Row;
			int m_IndCol_Value = m_DataRow.Table.Columns.IndexOf(m_ColumnValue);
			int m_IndCol_Valid = m_DataRow.Table.Columns.IndexOf(m_ColumnValid);
			if (m_IndCol_Value == -1 || m_IndCol_Valid == -1)
			{
				Accessible = false;
				return;
			}

			if (rod.Table.Columns[m_IndCol_Value].DataType != typeof(System.Boolean) || rod.Table.Columns[m_IndCol_Valid].DataType != typeof(System.Boolean))
			{
				Accessible = false;
				return;
			}

			SetValue();
		}







		/// <summary>
		/// Its text is a key that National.GetText resolves each time the entry is displayed.
		/// </summary>
		private class Item
		{
			private string Text;

			public Item(string item)
			{
				Text = item;
			}

			public override string ToString()
			{
				return National.GetText(Text);
			}
		}
	}
}
