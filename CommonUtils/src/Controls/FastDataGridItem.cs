/*
 * Column descriptors for a grid control that draws and edits the rows of a DataView. Adding a
 * FastDataGridItem to FastDataGridItemCollection binds it to the owning grid, resolves its column
 * index through ViewChanged and reports the change to the grid. To show a cell, the code asks the
 * item for text through Get, or calls Paint when ItemDraw is set. To edit a cell, BeginEdit fills
 * one of the grid's editors, and EndEdit converts the editor's content, writes it into the
 * DataRow, commits it with row.EndEdit and raises UserValueChanged through EditDone. Subclasses
 * change how values are shown and entered: scaled numbers, check boxes, value/text lists and
 * date-times. Sections put captioned bands over ranges of header columns.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace CommonUtils
{
    /// <summary>
    /// Horizontal placement of cell text. GetTextFlags adds HorizontalCenter for Center and Right
    /// for Right; Left adds no flag.
    /// </summary>
    public enum FastDataGridAlignment
    {
        Left,
        Center,
        Right
    }

    /// <summary>Row: the whole selected row is marked; ExcelLike: the selected cell is marked too.</summary>
    public enum RowSelectType
    {
        Row,
        ExcelLike
    }

    public delegate void SelectedRowChangedEventHandler(DataRow row);

    /// <summary>
    /// One column of a FastDataGrid. It shows the DataView column ColumnName: Get gives the text of
    /// a row, BeginEdit opens an editor of the grid (SetTextBox / SetComboBox) and EndEdit writes the
    /// editor's value back into the row. Subclasses override these to show or edit other values.
    /// </summary>
    public class FastDataGridItem
    {
        /// <summary>
        /// Receives the value after conversion to the column's type, as it was stored in the row,
        /// not the raw text the user typed.
        /// </summary>
        public delegate void ValueChangedEventHandler(object value, DataRow row);

        /// <summary>Raised by EditDone after the user changed the value of a row.</summary>
        public event ValueChangedEventHandler UserValueChanged;

        /// <summary>
        /// Protected so subclasses can read the name. Setting it through ColumnName is what
        /// re-resolves ColumnPos.
        /// </summary>
        protected string _ColumnName;
        /// <summary>
        /// Cached index from ViewChanged. While it is -1, Get returns "" and BeginEdit and EndEdit
        /// do nothing.
        /// </summary>
        private int m_ColumnPos = -1;
        private string m_HeaderText = "";
        private int m_Width = 100;
        /// <summary>
        /// Width actually drawn. Setting Width overwrites it, and the RealWidth setter clamps it at
        /// zero.
        /// </summary>
        private int m_RealWidth = 100;
        private Color m_BackColor = Color.Empty;
        private bool m_ReadOnly;
        private bool m_AllowSort = true;
        private bool m_IsTextNational = true;
        private bool m_ItemDraw;
        private bool m_BoldLine;
        private FastDataGridAlignment m_Alignment = FastDataGridAlignment.Left;
        /// <summary>
        /// Internal so the collections can set it when binding and clear it when unbinding. While
        /// it is null, grid calls are skipped or fall back to system defaults.
        /// </summary>
        internal FastDataGrid m_Grid;

        public FastDataGrid Grid
        {
            get { return m_Grid; }
        }

        /// <summary>Index of ColumnName in the table of the grid's DataView, -1 if it is not there.</summary>
        public int ColumnPos
        {
            get { return m_ColumnPos; }
        }

        public string ColumnName
        {
            get { return _ColumnName; }
            set
            {
                // Changing the name re-resolves ColumnPos, so it is refused while the grid is in a
                // paint pass.
                if (m_Grid != null && m_Grid.Painting)
                    throw new SystemException("Cannot change ColumnName while painting");
                _ColumnName = value;
                // An unbound item passes a null view, which gives -1; the real index is resolved
                // later, when the collection binds the item.
                ViewChanged(m_Grid != null ? m_Grid.DataView : null);
                ItemChange(false);
            }
        }

        /// <summary>Header caption; a text key when IsTextNational.</summary>
        public string HeaderText
        {
            get { return m_HeaderText; }
            set { m_HeaderText = value; ItemChange(false); }
        }

        public bool IsTextNational
        {
            get { return m_IsTextNational; }
            set { m_IsTextNational = value; ItemChange(false); }
        }

        /// <summary>Set width; the shown width (RealWidth) follows it until the user drags the header.</summary>
        public int Width
        {
            get { return m_Width; }
            set
            {
                // Also resets RealWidth, which discards any width the user dragged. The layout
                // flag is true because the column widths changed.
                m_Width = value;
                m_RealWidth = value;
                ItemChange(true);
            }
        }

        internal int RealWidth
        {
            get { return m_RealWidth; }
            // Negative widths are clamped, so dragging to -15 stores 0.
            set { m_RealWidth = Math.Max(0, value); }
        }

        internal int ShownWidth
        {
            // Hidden items take no horizontal space. The base IsVisible always returns true, so
            // only an override can make this 0.
            get { return IsVisible() ? m_RealWidth : 0; }
        }

        /// <summary>Cell background; Color.Empty takes the grid's BackColor.</summary>
        public Color BackColor
        {
            get { return m_BackColor; }
            set { m_BackColor = value; ItemChange(false); }
        }

        public bool ReadOnly
        {
            get { return m_ReadOnly; }
            set { m_ReadOnly = value; }
        }

        public bool AllowSort
        {
            get { return m_AllowSort; }
            set { m_AllowSort = value; }
        }

        /// <summary>When set, the cells are drawn by Paint instead of by the grid.</summary>
        public bool ItemDraw
        {
            get { return m_ItemDraw; }
            set { m_ItemDraw = value; ItemChange(false); }
        }

        /// <summary>The column's right edge is drawn as a bold line (end of a group of columns).</summary>
        public bool BoldLine
        {
            get { return m_BoldLine; }
            set { m_BoldLine = value; ItemChange(false); }
        }

        public FastDataGridAlignment Alignment
        {
            get { return m_Alignment; }
            set { m_Alignment = value; ItemChange(false); }
        }

        internal string GetHeaderCaption()
        {
            // A null or empty header skips the National lookup and gives "".
            if (string.IsNullOrEmpty(m_HeaderText))
                return "";
            return m_IsTextNational ? National.GetText(m_HeaderText) : m_HeaderText;
        }

        public virtual bool IsVisible()
        {
            return true;
        }

        /// <summary>Called when the grid gets another DataView: finds the column in it.</summary>
        public virtual void ViewChanged(DataView data_view)
        {
            // IndexOf returns -1 for a name the table lacks, so a missing column disables the item
            // just as a null view does.
            if (data_view == null || data_view.Table == null || string.IsNullOrEmpty(_ColumnName))
                m_ColumnPos = -1;
            else
                m_ColumnPos = data_view.Table.Columns.IndexOf(_ColumnName);
        }

        /// <summary>Text of the cell; edit is true when the text is put in an editor.</summary>
        public virtual string Get(DataRow row, bool edit)
        {
            // Reading the current value of a Deleted row throws, so deleted and detached rows show
            // as empty.
            if (row == null || m_ColumnPos == -1 || row.RowState == DataRowState.Deleted || row.RowState == DataRowState.Detached)
                return "";
            // DBNull prints as "", so null cells appear blank.
            return row[m_ColumnPos].ToString();
        }

        /// <summary>Opens the grid's text box with the cell text; false when the cell can't be edited.</summary>
        public virtual bool BeginEdit(DataRow row)
        {
            // Returning false tells the caller that no editor was opened for this cell.
            if (m_Grid == null || m_ReadOnly || m_ColumnPos == -1 || row == null)
                return false;
            // The editor starts with the edit form of the text (edit = true), which a subclass may
            // make different from the displayed form.
            m_Grid.SetTextBox(Get(row, true));
            return true;
        }

        /// <summary>Writes the text box text into the row, converted to the column's type.</summary>
        public virtual void EndEdit(DataRow row)
        {
            if (m_Grid == null || m_ColumnPos == -1 || row == null)
                return;
            string text = m_Grid.GetTextBox().Text;
            // Unchanged text writes nothing and raises no event, so leaving a cell without typing
            // leaves the row's state as it was.
            if (text == Get(row, true))
                return;
            object value;
            // Text that cannot be converted is dropped without notice, and the row keeps its old
            // value.
            if (!ConvertText(text, row.Table.Columns[m_ColumnPos].DataType, out value))
                return;
            row[m_ColumnPos] = value;
            // The value is committed before UserValueChanged handlers run, so they see the new
            // value in the row.
            row.EndEdit();
            EditDone(value, row);
        }

        internal static bool ConvertText(string text, Type type, out object value)
        {
            value = null;
            // String columns take the text as it is, so an empty box stores "" rather than DBNull.
            if (type == typeof(string))
            {
                value = text;
                return true;
            }
            // For any other type, empty text means "no value" and is stored as DBNull.
            if (text.Length == 0)
            {
                value = DBNull.Value;
                return true;
            }
            try
            {
                // Parses with the current culture. For example, "1,5" becomes 1.5 for a double
                // column in a culture that uses a decimal comma.
                value = Convert.ChangeType(text, type, CultureInfo.CurrentCulture);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
            catch (OverflowException)
            {
                return false;
            }
            catch (InvalidCastException)
            {
                return false;
            }
        }

        /// <summary>Draws a cell when ItemDraw is set.</summary>
        public virtual void Paint(Graphics g, DataRow row, Rectangle rect, bool selected)
        {
            // Selected cells use the highlight text colour. An unbound item falls back to the
            // system text colour and the default control font.
            Color fore = selected ? SystemColors.HighlightText : (m_Grid != null ? m_Grid.ForeColor : SystemColors.WindowText);
            TextRenderer.DrawText(g, Get(row, false), m_Grid != null ? m_Grid.Font : Control.DefaultFont, rect, fore, GetTextFlags());
        }

        internal TextFormatFlags GetTextFlags()
        {
            // Text is drawn on one line, vertically centred and ending in an ellipsis when cut.
            // NoPrefix keeps '&' from being drawn as a mnemonic underline.
            TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine;
            if (m_Alignment == FastDataGridAlignment.Center)
                flags |= TextFormatFlags.HorizontalCenter;
            else if (m_Alignment == FastDataGridAlignment.Right)
                flags |= TextFormatFlags.Right;
            return flags;
        }

        /// <summary>Menu shown on a right click on the header when the grid shows the advanced header.</summary>
        public virtual ContextMenuStrip SetHeaderContextMenuStrip()
        {
            // Null means this item offers no header menu.
            return null;
        }

        /// <summary>Tells the grid that the item changed; layout when the width changed.</summary>
        protected void ItemChange(bool layout)
        {
            // Only the Width setter asks for layout; the other setters pass false.
            if (m_Grid != null)
                m_Grid.ItemChanged(this, layout);
        }

        /// <summary>Reports a value the user entered (UserValueChanged).</summary>
        protected void EditDone(object value, DataRow row)
        {
            // Handlers run synchronously, after the row has been written and committed.
            if (UserValueChanged != null)
                UserValueChanged(value, row);
        }
    }

    /// <summary>Items of a FastDataGrid; adding an item binds it to the grid and its DataView.</summary>
    public class FastDataGridItemCollection : Collection<FastDataGridItem>
    {
        private FastDataGrid m_Owner;

        internal FastDataGridItemCollection(FastDataGrid owner)
        {
            m_Owner = owner;
        }

        protected override void InsertItem(int index, FastDataGridItem item)
        {
            // The item is inserted before it is bound, so the grid already finds it in the
            // collection when ItemChanged is called.
            base.InsertItem(index, item);
            Bind(item);
        }

        protected override void SetItem(int index, FastDataGridItem item)
        {
            // The replaced item is unbound first, so its later property changes no longer reach
            // this grid.
            this[index].m_Grid = null;
            base.SetItem(index, item);
            Bind(item);
        }

        protected override void RemoveItem(int index)
        {
            // The item is unbound before removal. Null is then passed because no single item is
            // affected, and the remaining columns need a new layout.
            this[index].m_Grid = null;
            base.RemoveItem(index);
            m_Owner.ItemChanged(null, true);
        }

        protected override void ClearItems()
        {
            // Every item is unbound before the list is emptied, so none of them keep calling into
            // the grid.
            foreach (FastDataGridItem item in this)
                item.m_Grid = null;
            base.ClearItems();
            m_Owner.ItemChanged(null, true);
        }

        private void Bind(FastDataGridItem item)
        {
            item.m_Grid = m_Owner;
            // The item is attached to the grid before its column is resolved, so later changes to
            // ColumnName call the grid as well.
            item.ViewChanged(m_Owner.DataView);
            m_Owner.ItemChanged(item, true);
        }
    }

    /// <summary>A band over the headers of the items StartIndex..EndIndex-1, with its text and colour.</summary>
    public class FastDataGridSection
    {
        private string m_Text = "";
        private Color m_Color = SystemColors.Control;
        private int m_StartIndex;
        private int m_EndIndex;
        internal FastDataGrid m_Grid;

        public string Text
        {
            get { return m_Text; }
            set { m_Text = value; Changed(); }
        }

        public Color Color
        {
            get { return m_Color; }
            set { m_Color = value; Changed(); }
        }

        public int StartIndex
        {
            get { return m_StartIndex; }
            set { m_StartIndex = value; Changed(); }
        }

        /// <summary>First item after the section.</summary>
        public int EndIndex
        {
            get { return m_EndIndex; }
            set { m_EndIndex = value; Changed(); }
        }

        private void Changed()
        {
            // Section changes only repaint; they do not ask the grid for a new layout.
            if (m_Grid != null)
                m_Grid.Invalidate();
        }
    }

    public class FastDataGridSectionCollection : Collection<FastDataGridSection>
    {
        private FastDataGrid m_Owner;

        internal FastDataGridSectionCollection(FastDataGrid owner)
        {
            m_Owner = owner;
        }

        protected override void InsertItem(int index, FastDataGridSection item)
        {
            base.InsertItem(index, item);
            // The section is bound after insertion, and a full layout is requested because the
            // bands occupy header space.
            item.m_Grid = m_Owner;
            m_Owner.ItemChanged(null, true);
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            m_Owner.ItemChanged(null, true);
        }
    }

    /// <summary>
    /// Numeric column. The stored value is shown divided by Divider; DefaultNumber is shown as
    /// DefaultNumberText (a text key when IsDefaultNumberTextNational). An entered value is
    /// multiplied by Divider and kept only if it is at least MinNumber and, when OnlyDividableBy
    /// is not 0, a multiple of it. MaskInvalidValues shows an empty cell for values that are not
    /// numbers or break these rules.
    /// </summary>
    public class FastDataGridNumber : FastDataGridItem
    {
        /// <summary>
        /// Sentinel compared with stored values. It is replaced by DefaultNumberText only when that
        /// text is non-empty, and it always passes IsValid.
        /// </summary>
        private long m_DefaultNumber = long.MinValue;
        private string m_DefaultNumberText;
        private bool m_IsDefaultNumberTextNational;
        /// <summary>
        /// A value of 0 is treated as 1 in both Get and EndEdit, so the value is never divided by
        /// zero.
        /// </summary>
        private long m_Divider = 1;
        /// <summary>
        /// 0 disables the multiple check.
        /// </summary>
        private long m_OnlyDividableBy;
        /// <summary>
        /// long.MinValue is the lowest long value, so by default no number is below the minimum.
        /// </summary>
        private long m_MinNumber = long.MinValue;
        private bool m_MaskInvalidValues;

        public FastDataGridNumber()
        {
            Alignment = FastDataGridAlignment.Right;
        }

        public long DefaultNumber
        {
            get { return m_DefaultNumber; }
            set { m_DefaultNumber = value; }
        }

        public string DefaultNumberText
        {
            get { return m_DefaultNumberText; }
            set { m_DefaultNumberText = value; }
        }

        public bool IsDefaultNumberTextNational
        {
            get { return m_IsDefaultNumberTextNational; }
            set { m_IsDefaultNumberTextNational = value; }
        }

        public long Divider
        {
            get { return m_Divider; }
            set { m_Divider = value; }
        }

        public long OnlyDividableBy
        {
            get { return m_OnlyDividableBy; }
            set { m_OnlyDividableBy = value; }
        }

        public long MinNumber
        {
            get { return m_MinNumber; }
            set { m_MinNumber = value; }
        }

        public bool MaskInvalidValues
        {
            get { return m_MaskInvalidValues; }
            set { m_MaskInvalidValues = value; }
        }

        private bool IsValid(long value)
        {
            // DefaultNumber is exempt from the minimum. With MinNumber 0 and DefaultNumber -1, -1
            // is valid but -2 is not.
            if (value < m_MinNumber && value != m_DefaultNumber)
                return false;
            // Checked on the stored value. With Divider 100 and OnlyDividableBy 50, entering 1.25
            // stores 125, and 125 % 50 = 25 is rejected; 1.5 stores 150 and is accepted.
            return m_OnlyDividableBy == 0 || value % m_OnlyDividableBy == 0;
        }

        public override string Get(DataRow row, bool edit)
        {
            if (row == null || ColumnPos == -1)
                return "";
            object val = row[ColumnPos];
            long number;
            try
            {
                // DBNull and non-numeric text throw here and go to the catch. A double such as 2.5
                // is rounded to even, giving 2.
                number = Convert.ToInt64(val, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                // Unmasked values that cannot be converted show their raw text; DBNull shows as ""
                // either way.
                return m_MaskInvalidValues ? "" : val.ToString();
            }
            // The default text replaces the number before masking and dividing are applied.
            if (number == m_DefaultNumber && !string.IsNullOrEmpty(m_DefaultNumberText))
                return m_IsDefaultNumberTextNational ? National.GetText(m_DefaultNumberText) : m_DefaultNumberText;
            if (m_MaskInvalidValues && !IsValid(number))
                return "";
            // With Divider 100, a stored 300 gives exact division and shows "3"; a stored 250
            // leaves 50 and goes through decimal to show 2.5.
            long divider = m_Divider == 0 ? 1 : m_Divider;
            if (number % divider == 0)
                return (number / divider).ToString(CultureInfo.CurrentCulture);
            return ((decimal)number / divider).ToString(CultureInfo.CurrentCulture);
        }

        public override void EndEdit(DataRow row)
        {
            if (Grid == null || ColumnPos == -1 || row == null)
                return;
            // Unlike the base item, surrounding spaces are trimmed before the text is compared and
            // parsed.
            string text = Grid.GetTextBox().Text.Trim();
            if (text == Get(row, true))
                return;
            long number;
            // When a default text exists, clearing the box stores DefaultNumber. This path skips
            // IsValid.
            if (!string.IsNullOrEmpty(m_DefaultNumberText) && text.Length == 0)
                number = m_DefaultNumber;
            else
            {
                decimal entered;
                // NumberStyles.Number accepts a sign, a decimal point and thousands separators but
                // no exponent. Unparsable input is ignored.
                if (!decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out entered))
                    return;
                try
                {
                    // Scales back to the stored unit and rounds to even. With Divider 100,
                    // entering 2.345 gives 234.5, which rounds to 234. Results too large for
                    // decimal or long end in the catch.
                    number = (long)decimal.Round(entered * (m_Divider == 0 ? 1 : m_Divider));
                }
                catch (OverflowException)
                {
                    return;
                }
                if (!IsValid(number))
                    return;
            }
            // The long is converted to the column's own type, so an Int32 column receives an int.
            object value = Convert.ChangeType(number, row.Table.Columns[ColumnPos].DataType, CultureInfo.InvariantCulture);
            row[ColumnPos] = value;
            row.EndEdit();
            EditDone(value, row);
        }
    }

    /// <summary>Check box column over a bool or 0/1 number column; a click toggles it.</summary>
    public class FastDataGridCheck : FastDataGridItem
    {
        public FastDataGridCheck()
        {
            Alignment = FastDataGridAlignment.Center;
            // ItemDraw makes the grid call Paint for these cells instead of drawing Get's text.
            ItemDraw = true;
        }

        internal bool IsChecked(DataRow row)
        {
            if (row == null || ColumnPos == -1)
                return false;
            object val = row[ColumnPos];
            // Bool columns are read directly. Any other non-zero number counts as checked, so 2 is
            // checked; unconvertible values such as "abc" are unchecked.
            if (val is bool)
                return (bool)val;
            if (val == null || val is DBNull)
                return false;
            try
            {
                return Convert.ToDecimal(val, CultureInfo.InvariantCulture) != 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override string Get(DataRow row, bool edit)
        {
            // Text callers get "1" or "0" instead of the stored value.
            return IsChecked(row) ? "1" : "0";
        }

        /// <summary>Toggles the value; no editor is opened.</summary>
        public override bool BeginEdit(DataRow row)
        {
            if (Grid == null || ReadOnly || ColumnPos == -1 || row == null)
                return false;
            // Toggles at once. A numeric column receives 1 or 0 converted to its own type, for
            // example a byte.
            bool state = !IsChecked(row);
            Type type = row.Table.Columns[ColumnPos].DataType;
            object value = type == typeof(bool) ? (object)state : Convert.ChangeType(state ? 1 : 0, type, CultureInfo.InvariantCulture);
            row[ColumnPos] = value;
            row.EndEdit();
            EditDone(value, row);
            Grid.Invalidate();
            // Returns false even though the value changed, because no editor was opened;
            // Invalidate repaints the new state.
            return false;
        }

        /// <summary>
        /// There is no editor to read, so EndEdit has nothing to write.
        /// </summary>
        public override void EndEdit(DataRow row)
        {
        }

        public override void Paint(Graphics g, DataRow row, Rectangle rect, bool selected)
        {
            // The box is at most 13 px and 2 px shorter than the cell, and never negative. A cell
            // 10 px high gives an 8 px box.
            int size = Math.Min(13, Math.Max(0, rect.Height - 2));
            int x = rect.X + 2;
            if (Alignment == FastDataGridAlignment.Center)
                x = rect.X + (rect.Width - size) / 2;
            else if (Alignment == FastDataGridAlignment.Right)
                x = rect.Right - size - 2;
            ControlPaint.DrawCheckBox(g, x, rect.Y + (rect.Height - size) / 2, size, size,
                IsChecked(row) ? ButtonState.Checked | ButtonState.Flat : ButtonState.Normal | ButtonState.Flat);
        }
    }

    /// <summary>Column whose stored values are shown as texts of AddItem; edited with the grid's combo box.</summary>
    public class FastDataGridComboBox : FastDataGridItem
    {
        /// <summary>
        /// Item objects go straight into the ComboBox, so the list shows ToString and SelectedItem
        /// returns the Item itself.
        /// </summary>
        private class Item
        {
            public object m_Value;
            public string m_Text;
            public bool m_National;

            public override string ToString()
            {
                return m_National ? National.GetText(m_Text) : m_Text;
            }
        }

        /// <summary>
        /// Kept in AddItem order, with duplicates allowed; Find returns the first match.
        /// </summary>
        private System.Collections.Generic.List<Item> m_Items = new System.Collections.Generic.List<Item>();
        private bool m_Sorted;
        /// <summary>
        /// The row captured by BeginEdit. EndEdit writes to this row, not to its own argument, and
        /// then clears it.
        /// </summary>
        private DataRow m_Row;

        /// <param name="sorted">the combo box lists the texts sorted</param>
        public FastDataGridComboBox(bool sorted)
        {
            m_Sorted = sorted;
        }

        /// <summary>Adds a stored value and its text (a text key when national).</summary>
        public void AddItem(string value, string text, bool national)
        {
            Item it = new Item();
            it.m_Value = value;
            it.m_Text = text;
            it.m_National = national;
            m_Items.Add(it);
        }

        private Item Find(DataRow row)
        {
            if (row == null || ColumnPos == -1)
                return null;
            string val = row[ColumnPos].ToString();
            foreach (Item it in m_Items)
            {
                // Values are matched on their ordinal string forms. A stored int 3 matches "3",
                // but not "03".
                if (string.Equals(it.m_Value.ToString(), val, StringComparison.Ordinal))
                    return it;
            }
            return null;
        }

        public override string Get(DataRow row, bool edit)
        {
            Item it = Find(row);
            if (it != null)
                return it.ToString();
            // Stored values with no list entry show their raw text.
            return base.Get(row, edit);
        }

        public override bool BeginEdit(DataRow row)
        {
            if (Grid == null || ReadOnly || ColumnPos == -1 || row == null)
                return false;
            ComboBox cb = Grid.GetComboBox();
            // Sorted is set before the items are added, so the list is built in its final order.
            cb.Sorted = m_Sorted;
            cb.Items.Clear();
            foreach (Item it in m_Items)
                cb.Items.Add(it);
            Item sel = Find(row);
            if (sel != null)
                cb.SelectedItem = sel;
            else if (cb.Items.Count > 0)
                cb.SelectedIndex = 0;
            m_Row = row;
            Grid.SetComboBox();
            return true;
        }

        public override void EndEdit(DataRow row)
        {
            // Without a preceding BeginEdit there is no captured row, so nothing is written.
            if (m_Row == null || Grid == null || ColumnPos == -1)
                return;
            Item it = Grid.GetComboBox().SelectedItem as Item;
            // The value is written only when the selected value differs from the stored one,
            // compared as ordinal strings.
            if (it != null && !string.Equals(m_Row[ColumnPos].ToString(), it.m_Value.ToString(), StringComparison.Ordinal))
            {
                object value;
                if (ConvertText(it.m_Value.ToString(), m_Row.Table.Columns[ColumnPos].DataType, out value))
                {
                    m_Row[ColumnPos] = value;
                    m_Row.EndEdit();
                    EditDone(value, m_Row);
                }
            }
            // Cleared in every case, so a later EndEdit without a new BeginEdit does nothing.
            m_Row = null;
        }
    }

    /// <summary>Date and time column, shown and entered in the current culture's format.</summary>
    public class FastDataGridDateTime : FastDataGridItem
    {
        public override string Get(DataRow row, bool edit)
        {
            if (row == null || ColumnPos == -1)
                return "";
            object val = row[ColumnPos];
            if (val is DateTime)
                return ((DateTime)val).ToString("G", CultureInfo.CurrentCulture);
            // Other values are shown through ToString, so DBNull appears blank.
            return val.ToString();
        }

        public override void EndEdit(DataRow row)
        {
            if (Grid == null || ColumnPos == -1 || row == null)
                return;
            string text = Grid.GetTextBox().Text.Trim();
            if (text == Get(row, true))
                return;
            DateTime value;
            // Empty or unparsable text fails TryParse and leaves the old value, so this editor
            // cannot store DBNull.
            if (!DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out value))
                return;
            // The parsed DateTime is stored as it is, with no conversion to the column's type.
            row[ColumnPos] = value;
            row.EndEdit();
            EditDone(value, row);
        }
    }
}
