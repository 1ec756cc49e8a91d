/*
 * Shows a cell's stored value as text and edits it through a drop-down whose entries come from
 * fixed values and lookup-view rows. Get maps the stored value back to display text by scanning
 * the fillers in order. BeginEdit refills the grid's shared combo box with Item objects that carry
 * both text and value, and preselects the entry matching the cell. EndEdit writes the chosen value
 * into the row remembered by BeginEdit, so the two must be called as a pair. Lookup views come
 * from the owning DbAssignFastDataGrid by parameter number, or from one fixed DataView when no
 * grid was given.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using CommonUtils;

namespace Wrapper
{
    /// <summary>
    /// Drop-down cell editor whose choices come from fixed values or lookup views. Each entry in
    /// m_BasItems adds either one fixed item (m_Par -1) or one item per row of a lookup view.
    /// </summary>
    public class DbFastDataGridComboBox : FastDataGridItem
    {
        /// <summary>
        /// One combo entry. The combo displays ToString, so localized text is looked up when the
        /// entry is drawn, not when it is created.
        /// </summary>
        protected class Item
        {
            public string m_Text;
            public object m_Value;
            public bool m_Localize;
            public Item(string text, object value, bool localize)
            {
                m_Text = text;
                m_Value = value;
                m_Localize = localize;
            }
            public override string ToString()
            {
                if (m_Localize)
                    return National.GetText(m_Text);
                else
                    return m_Text;
            }
        }

        /// <summary>
        /// One filler definition. m_Texts holds either the single fixed text or the names of lookup
        /// text columns, m_Column names the lookup value column, m_Format joins several text
        /// columns, and m_Value is used only by fixed entries.
        /// </summary>
        protected class BasItem
        {
            public string[] m_Texts;
            public bool m_Localize;
            public object m_Value;
            public string m_Column;
            public string m_Format;
            public int m_Par;
        }

        protected bool m_Sorted;
        protected List<BasItem> m_BasItems;
        /// <summary>
        /// Only one of m_Grid and m_View is set, depending on the constructor.
        /// </summary>
        protected DbAssignFastDataGrid m_Grid;
        protected DataView m_View;
        /// <summary>
        /// Row being edited; set by BeginEdit, read and cleared by EndEdit.
        /// </summary>
        protected DataRow m_Row;
        public bool Sorted
        {
            get
            {
                return m_Sorted;
            }
            set
            {
                m_Sorted = value;
            }
        }
        public DbFastDataGridComboBox(DbAssignFastDataGrid grid)
        {
            m_BasItems = new List<BasItem>();
            m_Grid = grid;
            // Items are shown alphabetically unless Sorted is cleared.
            m_Sorted = true;//default
        }

        /// <summary>
        /// With this constructor every lookup filler reads this same view, whatever parameter
        /// number it was given.
        /// </summary>
        public DbFastDataGridComboBox(DataView view)
        {
            m_BasItems = new List<BasItem>();
            m_View = view;
            m_Sorted = true;
        }

        public void AddConstFiller(object value, string text)
        {
            // Fixed entries are localized unless the caller says otherwise.
            AddConstFiller(value, text, true);
        }

        public void AddConstFiller(object value, string text, bool localize)
        {
            BasItem it = new BasItem();
            it.m_Texts = new string[] { text };
            it.m_Value = value;
            it.m_Localize = localize;
            // m_Par -1 marks a fixed entry and is checked in Get and BeginEdit.
            it.m_Par = -1;
            it.m_Format = null;
            m_BasItems.Add(it);

        }

        /// <summary>
        /// The stored value is the enum item's name and the text is prefix plus name. For example,
        /// prefix "COLOR_" and name "Red" give value "Red" and text "COLOR_Red", which is then
        /// localized if requested.
        /// </summary>
        public void AddConstFillersFromEnum(string EnumName, bool localize, string prefix)
        {
            DbEnum en = DbMain.GetEnumByName(EnumName);
            if (en == null)
                return;
            foreach (DbEnumItem ev in en.GetItems())
            {
                string name = ev.Name;

                AddConstFiller(name, prefix + name, localize);
            }

        }

        public void AddConstFillersFromEnumValue(string EnumName, bool localize, string prefix)
        {
            DbEnum en = DbMain.GetEnumByName(EnumName);
            if (en == null)
                return;
            foreach (DbEnumItem ev in en.Items)
            {
                // The enum value is stored as a decimal so it compares equal to decimal cell
                // values.
                AddConstFiller((decimal)ev.Value, prefix + ev.Name, localize);
            }

        }

        /// <summary>
        /// Each row of the lookup view becomes one entry, with text from column_text and value from
        /// column_value.
        /// </summary>
        public void AddParFiller(int par, string column_text, string column_value)
        {
            BasItem it = new BasItem();
            it.m_Texts = new string[] { column_text };
            it.m_Column = column_value;
            it.m_Value = null;
            it.m_Par = par;
            it.m_Format = null;
            m_BasItems.Add(it);
        }

        public void AddParCombinedFiller(int par, string column_value, string format, string columns_text)
        {
            BasItem it = new BasItem();
            if (String.IsNullOrEmpty(columns_text))
                throw new SystemException("Text columns cannot be null or empty");
            // The columns are split on commas without trimming, so spaces after commas become part
            // of the column names.
            it.m_Texts = columns_text.Split(new char[]{','});
            if (it.m_Texts.Length == 0)
                throw new SystemException("Count of columns cannot be zero");
            if (String.IsNullOrEmpty(format))
                throw new SystemException("Formatting expression cannot be empty");
            // The format must match the number of columns. For example, "{0} {1}" with
            // "First,Last".
            if (!Utils.CheckFormattingExpression(format, it.m_Texts.Length))
                throw new SystemException(string.Format("Wrong formatting expression {0}", format));

            it.m_Format = format;
            it.m_Column = column_value;
            it.m_Value = null;
            it.m_Par = par;
            m_BasItems.Add(it);

        }

        /// <summary>
        /// Returns empty text when the column is unbound, a lookup view or column is missing, or no
        /// filler matches the stored value.
        /// </summary>
        public override string Get(DataRow row, bool edit)
        {
            if (ColumnPos != -1)
            {
                // The cell holds the stored value, and the shown text is looked up from it.
                object val = row[ColumnPos];

                bool valid = true;
                // Check if all views are accessible
                foreach (BasItem it in m_BasItems)
                {
                    // If any lookup view is unavailable, the cell shows empty text.
                    if (it.m_Par != -1)
                    {
                        // Availability is checked only through the grid; with a fixed view a null
                        // view is caught later, when the filler is read.
                        if (m_Grid != null) 
                        {
                            if (m_Grid.GetNeededPar(it.m_Par) == null)
                                valid = false;
                        }
                        else if (m_View != null)
                        {
                            valid = true;
                        }
                    }
                }
                if (!valid)
                    return "";

                // One or more columns
                foreach (BasItem it in m_BasItems)
                {
                    if (it.m_Par != -1)
                    {
                        // The grid's view for the filler's parameter is used when a grid was
                        // given, otherwise the single fixed view.
                        DataView dv = m_Grid != null ? m_Grid.GetNeededPar(it.m_Par) : m_View;

                        if (dv == null)
                            return "";
                        // Column indexes are resolved once per filler before the rows are scanned.
                        // A missing text or value column makes the whole cell empty, even if a
                        // later filler could have matched.
                        int[] textsIdx = new int[it.m_Texts.Length];
                        string[] texts = new string[it.m_Texts.Length];
                        for (int i = 0; i < it.m_Texts.Length; i++)
                        {
                            textsIdx[i] = dv.Table.Columns.IndexOf(it.m_Texts[i]);
                            if (textsIdx[i] == -1)
                                return "";
                        }
                        int valIdx = dv.Table.Columns.IndexOf(it.m_Column);
                        if (valIdx == -1)
                            return "";

                        foreach (DataRowView rv in dv)
                        {
                            // Equals compares type as well as value, so a boxed int does not match
                            // a decimal.
                            if (rv.Row[valIdx].Equals(val))
                            {
                                if (it.m_Texts.Length > 1)
                                {
                                    for (int i = 0; i < it.m_Texts.Length; i++)
                                    {
                                        texts[i] = rv.Row[textsIdx[i]].ToString();
                                    }
                                    // The first matching entry wins, in the order the fillers were
                                    // added.
                                    return String.Format(it.m_Format, texts);
                                }
                                else
                                    return rv.Row[textsIdx[0]].ToString();
                            }
                        }
                    }
                    else
                    {
                        // The static Equals also matches when both sides are null, so a null cell
                        // can show a fixed entry whose value is null.
                        if (Equals(it.m_Value, val))
                        {
                            if (it.m_Localize)
                                return National.GetText(it.m_Texts[0]);
                            else
                                return it.m_Texts[0];
                        }
                    }
                }
            }
            // A stored value found in no filler shows as blank text.
            return "";
        }

        /// <summary>
        /// Returns false, and the combo is not handed to the grid, if no grid is attached, the
        /// column is unbound, or a lookup view or column is missing.
        /// </summary>
        public override bool BeginEdit(DataRow row)
        {
            if (Grid == null || ColumnPos == -1)
                return false;

            ComboBox cb = Grid.GetComboBox();
            object val = row[ColumnPos];
            Item selItem = null;
            // The shared grid combo is cleared and refilled on every edit.
            cb.Sorted = m_Sorted;
            cb.Items.Clear();
            Item it;
            foreach (BasItem bit in m_BasItems)
            {
                if (bit.m_Par != -1)
                {
                    DataView dv = m_Grid != null ? m_Grid.GetNeededPar(bit.m_Par) : m_View;
                    // Returning here leaves the combo holding only the entries added by earlier
                    // fillers, and SetComboBox is not reached.
                    if (dv == null)
                        return false;
                    int[] textsIdx = new int[bit.m_Texts.Length];
                    string[] texts = new string[bit.m_Texts.Length];
                    for (int i = 0; i < bit.m_Texts.Length; i++)
                    {
                        textsIdx[i] = dv.Table.Columns.IndexOf(bit.m_Texts[i]);
                        if (textsIdx[i] == -1)
                            return false;
                    }
                    int valIdx = dv.Table.Columns.IndexOf(bit.m_Column);
                    if (valIdx == -1)
                        return false;
                    foreach (DataRowView rv in dv)
                    {
                        string preparedText;
                        if (bit.m_Texts.Length > 1)
                        {
                            for (int i = 0; i < bit.m_Texts.Length; i++)
                            {
                                texts[i] = rv.Row[textsIdx[i]].ToString();
                            }
                            // Each row's text columns are formatted with the filler's format. For
                            // example, format "{0} {1}" with values "Ann" and "Lee" gives "Ann
                            // Lee".
                            preparedText = String.Format(bit.m_Format, texts);
                        }
                        else
                            preparedText = rv.Row[textsIdx[0]].ToString();

                        // Lookup entries are never localized, since their text comes straight from
                        // the data.
                        it = new Item(preparedText, rv.Row[valIdx],false);
                        cb.Items.Add(it);
                        if (rv.Row[valIdx].Equals(val))
                            selItem = it;
                    }
                }
                else
                {
                    it = new Item(bit.m_Texts[0],bit.m_Value, bit.m_Localize);
                    cb.Items.Add(it);
                    if (Equals(bit.m_Value, val))
                        selItem = it;
                }
            }

            // When nothing matches the cell value, the first entry is preselected, so ending the
            // edit without a choice writes that entry's value. With Sorted set, this is the
            // alphabetically first entry.
            if (selItem != null)
                cb.SelectedItem = selItem;
            else if (cb.Items.Count > 0)
                cb.SelectedIndex = 0;

            // The row is kept so EndEdit writes to the row being edited.
            m_Row = row;
            // The combo is handed to the grid only after it is filled and a selection is made.
            Grid.SetComboBox();

            return true;
        }

        public override void EndEdit(DataRow row)
        {
            // The row remembered by BeginEdit is written, not the row argument; without a prior
            // BeginEdit nothing happens.
            if (m_Row == null || Grid == null || ColumnPos == -1)
                return;

            ComboBox cb = Grid.GetComboBox();
            // Items that are not Item objects are ignored and leave the cell unchanged.
            if (cb.SelectedItem != null 
               && (cb.SelectedItem is Item))
            {
                Item it = (Item)cb.SelectedItem;
                // The BeginEdit and EndEdit pair commits the new value to the row before EditDone
                // receives the stored value and its row.
                m_Row.BeginEdit();
                m_Row[ColumnPos] = it.m_Value;
                m_Row.EndEdit();

                EditDone(m_Row[ColumnPos], m_Row);
            }
            // Clearing the row makes a repeated EndEdit without a new BeginEdit do nothing.
            m_Row = null;
        }
    }

}
