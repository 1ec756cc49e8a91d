/*
 * Binds a drop-down list to one column of the first row of a data view, and offers choices built
 * from constant fillers and from rows of other data views. Fill checks the target view and column.
 * CheckItems then checks each view-backed filler and subscribes to its ListChanged, FillItems
 * rebuilds the list, and SetValue selects the stored value. A user pick writes the chosen value
 * back into the row and raises UserValueChanged, while a selection made by code raises
 * ValueChanged. The shared m_Change flag stops write-back while code moves the selection itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.ComponentModel;


using CommonUtils;



namespace AdminAPI
{
public class AssignDestIdComboBox : Wrapper.DbAssignItem
{
	protected ComboBox m_ComboBox;
	protected Label m_Caption;

	protected int m_Par;
	protected string m_ColumnName;

	/// <summary>
	/// True while code changes the selection, so SelectedIndexChanged returns early instead of
	/// writing into the row.
	/// </summary>
	protected bool m_Change;




	/// <summary>
	/// Filler definitions: m_Par of -1 marks a constant item, and any other value is passed to
	/// GetNeededPar to get the view that supplies rows.
	/// </summary>
	protected List<BasItem> m_BasItems;
	/// <summary>
	/// Target view, subscribed at the end of Fill so that later edits to it re-run SetValue;
	/// DisposeEvents releases it.
	/// </summary>
	protected DataView m_DataViewEvents;






	public  	delegate void 		ValueChangedHandler(object val);
	public event ValueChangedHandler ValueChanged;
	/// <summary>
	/// ValueChanged fires whenever code sets the selection from the row, UserValueChanged only
	/// after a user pick changed the stored value.
	/// </summary>
	public event ValueChangedHandler UserValueChanged;








	public AssignDestIdComboBox(Wrapper.DbBasicView view, ComboBox combo_box, Label caption, int par, string column_name): base(view)
	{
		m_ComboBox = combo_box;
		// Allows only listed entries to be chosen, so a selection is always one of the items added
		// below.
		m_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
		m_ColumnName = column_name;
		m_Caption = caption;
		m_Par = par;

		m_Change = false;
		m_ComboBox.SelectedIndexChanged += new EventHandler(SelectedIndexChanged);

		// Stays inaccessible until Fill has found the view, the column and every filler source.
		Accessible = false;




		m_BasItems    = new List<BasItem>();
	}






	//---------------------------------------------------------------
	// Get/Set
	//---------------------------------------------------------------
	public object GetSelectedValue()
	{
		if (m_ComboBox.SelectedItem != null && m_ComboBox.SelectedItem is Item)
			return ((Item)m_ComboBox.SelectedItem).m_Value;
		return null;
	}


	public string GetSelectedText()
	{
		return m_ComboBox.Text;
	}


	/// <summary>
	/// Matches each item's value with Equals. When nothing matches, the first item is selected
	/// instead, and ValueChanged is raised in both cases. Example: a stored 5 with item values 1
	/// and 2 selects the item with value 1.
	/// </summary>
	protected void SetSelectedValue(object obj)
	{
		foreach (Item item in m_ComboBox.Items)
		{
			if (item.m_Value.Equals(obj))
			{
				m_Change = true;
				m_ComboBox.SelectedItem = item;
				m_Change = false;
				if (ValueChanged != null)
					ValueChanged(GetSelectedValue());
				return;
			}
		}
		if (m_ComboBox.Items.Count > 0)
		{
			m_Change = true;
			m_ComboBox.SelectedIndex = 0;
			m_Change = false;
		}
		if (ValueChanged != null)
			ValueChanged(GetSelectedValue());
	}






	//---------------------------------------------------------------
	// Обработчик смены выбора
	//---------------------------------------------------------------
	protected void SelectedIndexChanged(object sender, EventArgs e)
	{
		// Ignores selection moves made by code under m_Change.
		if (m_Change)
			return;
		if (m_ComboBox.SelectedItem != null && m_ComboBox.SelectedItem is Item)
		{
			DataView rod = GetNeededPar(m_Par);
			if (rod == null || rod.Count <= 0)
				return;

			int m_IndCol1 = GetIndex(rod, m_ColumnName);
			if (m_IndCol1 < 0)
				return;

			// Writes only when the value differs, so picking the current value again neither edits
			// the row nor raises UserValueChanged.
			if (!rod[0].Row[m_IndCol1].Equals(((Item)m_ComboBox.SelectedItem).m_Value))
			{
				rod[0].Row[m_IndCol1] = ((Item)m_ComboBox.SelectedItem).m_Value;
				rod[0].Row.EndEdit();
				
				if (UserValueChanged != null)
					UserValueChanged(GetSelectedValue());
			}
		}
	}




	public void AddConstFiller(object value, string text)
	{
		AddConstFiller(value, text, true, true);
	}

	/// <summary>
	/// localize routes the text through National.GetText when shown; a disabled filler stays in the
	/// list but FillItems skips it.
	/// </summary>
	public void AddConstFiller(object value, string text, bool localize, bool enabled)
	{
		BasItem it     = new BasItem();
		it.m_Text      = text;
		it.m_Value     = value;
		it.m_Localize  = localize;

		it.m_Par      = -1;
		it.m_Enabled  = enabled;

		m_BasItems.Add(it);
	}

	/// <summary>
	/// column_text names the display column and column_value the column whose cell becomes each
	/// item's value; FillItems adds one item per row of view par.
	/// </summary>
	public void AddParFiller(int par, string column_text, string column_value)
	{
		BasItem it     = new BasItem();
		it.m_Text      = column_text;
		it.m_Column    = column_value;

		it.m_Value     = null;
		it.m_Par       = par;

		it.m_Enabled  = true;

		m_BasItems.Add(it);
	}

	/// <summary>
	/// columns_text is a comma-separated list of columns whose cell texts fill the placeholders of
	/// format in order; for example, format "{0} ({1})" with columns "Name,Code" turns a row
	/// holding Lift and 7 into "Lift (7)".
	/// </summary>
	public void AddParCombinedFiller(int par, string column_value, string format, string columns_text)
	{
		BasCombinedItem it = new BasCombinedItem();
		it.m_Text      = columns_text;
		it.m_Column    = column_value;

		it.m_Value     = null;
		it.m_Par       = par;

		it.m_Enabled   = true;
		it.m_Format    = format;

		m_BasItems.Add(it);
	}





	/// <summary>
	/// Hook for subclasses to drop a constant item; the base keeps all of them.
	/// </summary>
	protected virtual bool CheckConstItem(BasItem bas_item)
	{
		return true;
	}

	/// <summary>
	/// Hook for subclasses to drop a source row; the base keeps every row.
	/// </summary>
	protected virtual bool CheckParItem(DataRow row)
	{
		return true;
	}


	/// <summary>
	/// Runs after all fillers and before EndUpdate, so subclasses can append items at the end.
	/// </summary>
	protected virtual void AddExtraItems()
	{}


	/// <summary>
	/// Rebuilds the whole list from m_BasItems and tries to keep the previous selection, matched by
	/// value.
	/// </summary>
	protected void FillItems()
	{
		//---------------------
		// Предварительная работа
		//---------------------
		object sel_obj = m_ComboBox.SelectedItem;
		// Keeps the value rather than the item, because every item is recreated below.
		if (sel_obj != null && sel_obj is Item)
			sel_obj = ((Item)sel_obj).m_Value;

		m_ComboBox.Items.Clear();



		//---------------------
		// Сортируем
		//---------------------
		IComparer<BasItem> comp = new BasItemComparer<BasItem>();
		// Orders fillers case-insensitively by display text, with value -100m first; view fillers
		// are ordered by their column-name text, and their rows keep view order.
		m_BasItems.Sort(comp);


		//---------------------
		// Обновляем
		//---------------------
		m_ComboBox.BeginUpdate();

		foreach (BasItem item in m_BasItems)
		{
			if (!item.m_Enabled)
				continue;


			if (item.m_Par == -1)
			{
				if (false == CheckConstItem(item))
					continue;
				Item new_item    = new Item();
				new_item.m_Text  = item.m_Text;
				new_item.m_Value = item.m_Value;
				new_item.m_Localize = item.m_Localize;

				m_ComboBox.Items.Add(new_item);
				
				continue;
			}



			//---------------------
			// Проверяем наличие полей и берем их индексы
			//---------------------
			DataView rod = GetNeededPar(item.m_Par);
			if (rod == null)
				continue;


			int m_IndCol2 = GetIndex(rod, item.m_Column);
			if (m_IndCol2 < 0)
				continue;



			//---------------------
			// Добавляем элемент в список
			//---------------------
			if (item is BasCombinedItem)	// Объединенные поля
			{
				string[] m_columns = item.m_Text.Split(',');
				if (m_columns.Length < 1)
					continue;

				int[] m_IndCols = new int[m_columns.Length];

				// error stays true only when every listed column exists; one missing column skips
				// this whole filler.
				bool error = true;

				for (int i = 0; i < m_IndCols.Length; ++i)
				{
					int tmp_indcol = GetIndex(rod, m_columns[i]);
					if (tmp_indcol < 0)
					{
						error = false;
						break;
					}
					m_IndCols[i] = tmp_indcol;
				}


				if (error)
				{
					error = true;
				
					foreach (DataRowView row in rod)
					{
						//--------------------
						// Проверяем строку
						//--------------------
						if (false == CheckParItem(row.Row))
							continue;


						//--------------------
						// Создаем объединяющую строку
						//--------------------
						Item new_item   = new Item();
						string[] vals   = new string[m_IndCols.Length];
					
						
						for (int i = 0; i < vals.Length; ++i)
						{
							if (row.Row[m_IndCols[i]] != System.DBNull.Value)
								vals[i] = row.Row[m_IndCols[i]].ToString();
							else
								vals[i] = "";
						}


						// A format with more placeholders than columns throws; the catch stops
						// this filler's rows but keeps the items already added.
						try
						{
							new_item.m_Text = String.Format(((BasCombinedItem)item).m_Format, vals);
						}
						catch
						{
							error = false;
							break;
						}



						//--------------------
						// Добавляем объединенный элемент
						//--------------------
						new_item.m_Value     = row.Row[m_IndCol2];
						// Texts taken from rows are shown as stored, never localized.
						new_item.m_Localize  = false;

						m_ComboBox.Items.Add(new_item);	
					}
				}
			}
			else
			//---------------------
			// Колонка
			//---------------------
			{
				if (item != null)
				{
					int m_IndCol1 = GetIndex(rod, item.m_Text);
					if (m_IndCol1 >= 0)
					{
						foreach (DataRowView row in rod)
						{
							//--------------------
							// Проверяем строку
							//--------------------
							if (false == CheckParItem(row.Row))
								continue;


							Item new_item        = new Item();
							if (row.Row[m_IndCol1] != System.DBNull.Value)
								new_item.m_Text = row.Row[m_IndCol1].ToString();
							else
								new_item.m_Text = "";

							new_item.m_Value     = row.Row[m_IndCol2];
							new_item.m_Localize  = false;

							m_ComboBox.Items.Add(new_item);	
						}
						
					}
				}
			}
		}



		AddExtraItems();
		m_ComboBox.EndUpdate();



		//---------------------
		// Выбираем значение
		//---------------------
		if (sel_obj != null)
		{
			// Restores the earlier selection under m_Change, so rebuilding the list does not write
			// into the row.
			foreach (Item item in m_ComboBox.Items)
			{
				if (sel_obj.Equals(item.m_Value))
				{
					m_Change = true;
					m_ComboBox.SelectedItem = item;
					m_Change = false;
					return;
				}
			}
		}
		
		if (m_ComboBox.Items.Count > 0)
			m_ComboBox.SelectedItem = 0;
	}


	/// <summary>
	/// Removes every handler this class added; a new delegate over the same method removes the
	/// earlier one because delegates compare by target and method.
	/// </summary>
	public override void DisposeEvents()
	{
		foreach (BasItem item in m_BasItems)
		{
			if (item.m_DataViewEvents != null)
			{
				item.m_DataViewEvents.ListChanged -= new ListChangedEventHandler(Item_ListChanged); 
				item.m_DataViewEvents = null;
			}
		}

		if (m_DataViewEvents != null)
		{
			m_DataViewEvents.ListChanged -= new ListChangedEventHandler(ListChanged);
			m_DataViewEvents = null;
		}
	}



	/// <summary>
	/// Returns false at the first view filler whose view or columns are missing, without rebuilding
	/// the list; fillers handled before it stay subscribed. On success each view filler listens to
	/// its view, and the list is rebuilt.
	/// </summary>
	protected bool CheckItems()
	{
		foreach (BasItem item in m_BasItems)
		{
			if (item.m_Par != -1)
			{
				// Drops any older subscription first, so repeated calls never attach the handler
				// twice.
				if (item.m_DataViewEvents != null)
				{
					item.m_DataViewEvents.ListChanged -= new ListChangedEventHandler(Item_ListChanged); 
					item.m_DataViewEvents = null;
				}


				DataView rod = GetNeededPar(item.m_Par);
				if (rod == null)
					return false;

				if (item is BasCombinedItem)
				{
					string[] m_columns = item.m_Text.Split(',');
					if (m_columns.Length == 0)
						return false;
					foreach (string s in m_columns)
					{
						if (GetIndex(rod, s) < 0)
							return false;
					}
				}
				else
				{
					if (GetIndex(rod, item.m_Text) < 0)
						return false;
				}


				if (GetIndex(rod, item.m_Column) < 0)
					return false;

				item.m_DataViewEvents     = rod;
				rod.ListChanged += new ListChangedEventHandler(Item_ListChanged); 
			}
		}

		FillItems();
		return true;
	}

	/// <summary>
	/// Any change in a source view rebuilds the whole list.
	/// </summary>
	void Item_ListChanged(object sender, ListChangedEventArgs e)
	{
		FillItems();
	}



	/// <summary>
	/// An edit of the target view reselects to match the stored value.
	/// </summary>
	void ListChanged(object sender, ListChangedEventArgs e)
	{
		SetValue();
	}



	protected void SetValue()
	{
		DataView rod = GetNeededPar(m_Par);
		if (rod == null || rod.Count <= 0)
			return;

		int m_IndCol1 = GetIndex(rod, m_ColumnName);
		if (m_IndCol1 < 0)
			return;


		SetSelectedValue(rod[0].Row[m_IndCol1]);
	}


	/// <summary>
	/// Removes fillers and their subscriptions but leaves the shown items until the next FillItems.
	/// </summary>
	public void ItemsClear()
	{
		m_Change = true;
		
		foreach (BasItem it in m_BasItems)
		{
			if (it.m_DataViewEvents != null)
			{
				it.m_DataViewEvents.ListChanged -= new ListChangedEventHandler(Item_ListChanged); 
				it.m_DataViewEvents = null;
			}
		}
		
		m_BasItems.Clear();
		
		m_Change = false;
	}


	/// <summary>
	/// Checks the fillers again after they were changed, rebuilds the list, then reselects the
	/// stored value.
	/// </summary>
	public void ItemsReset()
	{
		if (!CheckItems())
			return;

		SetValue();
	}


	public override void SetEnabled(bool value)
	{
		m_ComboBox.Enabled = value;
		if (m_Caption != null)
			m_Caption.Enabled = value;
	}


	/// <summary>
	/// Starts from a clean state: handlers are removed and the selection is cleared under m_Change,
	/// so clearing writes nothing back.
	/// </summary>
	public override void Fill()
	{
		DisposeEvents();
		DataView rod   = GetNeededPar(m_Par);


		m_Change = true;
		m_ComboBox.SelectedIndex = -1;
		m_Change = false;


		if (rod == null || rod.Count <= 0)
		{
			Accessible = false;
			return;
		}



		if (GetIndex(rod, m_ColumnName) < 0)
		{
			Accessible = false;
			return;
		}

		if (false == CheckItems())
		{
			Accessible = false;
			return;
		}



		// Subscribed only after every check passed, so a failed Fill leaves no handler on the
		// target view.
		m_DataViewEvents = rod;
		m_DataViewEvents.ListChanged += new ListChangedEventHandler(ListChanged); 

		Accessible = true;



		SetValue();
	}




	/// <summary>
	/// m_DataViewEvents remembers the view this filler is subscribed to, so the handler can be
	/// removed later.
	/// </summary>
	protected class BasItem : Item
	{
		public string m_Column;
		public int m_Par;
		public bool m_Enabled;
		public DataView m_DataViewEvents;
	}


	protected class BasCombinedItem : BasItem
	{
		public string m_Format;
	}



	protected class Item : ListItem
	{
		public bool m_Localize;
		public override string ToString()
		{
			if (m_Localize)
				return National.GetText(m_Text);
			return m_Text;
		}
	}


	protected class BasItemComparer<T> : IComparer<T> where T : BasItem
	{
		int IComparer<T>.Compare(T x, T y)
		{
			BasItem t_x = (BasItem)x;
			BasItem t_y = (BasItem)y;



			// Value -100m sorts ahead of everything; when both are -100m, x still comes first.
			if (t_x.m_Value is decimal && (decimal)t_x.m_Value == -100m)
				return -1;
			else
				if (t_y.m_Value is decimal && (decimal)t_y.m_Value == -100m)
					return 1;

			return (new CaseInsensitiveComparer()).Compare(x.ToString(), y.ToString());
		}
	}
}
}
