/*
 * Draws the rows of a DataView as a grid whose columns are described by FastDataGridItem objects,
 * and handles selection, sorting, column resizing, text search and cell editing. Every layout size
 * comes from the font: a row is Font.Height + 4 pixels, the header is 2 more, and an optional
 * sections band sits above the header. AutoScrollMinSize is set from the shown widths and the row
 * count, so the control's own scrolling offsets all drawing and hit tests. View changes arrive
 * through ListChanged and go to RowsUpdated, which clamps the selection, resizes the scroll area
 * and raises RowsChanged and SelectedRowChanged. BeginEditCell opens the editing state and
 * EndEditing alone closes it; presses, scrolling, sorting and moves of the selected row call
 * EndEditing first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

[assembly: InternalsVisibleTo("Tests")]

namespace CommonUtils
{
    /// <summary>
    /// Owner-drawn grid over a DataView. Each column is a FastDataGridItem (Items); rows are the
    /// rows of the view in its order. A click on the selected cell, F2 or Enter starts editing the
    /// cell through its item (BeginEdit opens the grid's text box or combo box, EndEdit writes the
    /// value back when the editor is closed with Enter or loses focus; Escape cancels). The header
    /// sorts the view on a click and resizes a column when its edge is dragged; Sections draw a
    /// captioned band over ranges of columns.
    /// </summary>
    public class FastDataGrid : UserControl
    {
        /// <summary>
        /// Raised with the newly selected DataRow, or null for none, only when it differs from the
        /// row last reported (see ReportSelection).
        /// </summary>
        public event SelectedRowChangedEventHandler SelectedRowChanged;
        /// <summary>Rows of the view were added, removed or changed, or another view was set.</summary>
        public event EventHandler RowsChanged;
        /// <summary>The combo box editor was filled and shown (SetComboBox).</summary>
        public event EventHandler ComboBoxPopulated;
        /// <summary>The user dragged a column to another width.</summary>
        public event ColumnWidthChangedEventHandler ColumnWidthChanged;

        /// <summary>
        /// Pixels on either side of a column's right header edge that act as a resize grip; twice
        /// this (6) is the smallest width a drag can give.
        /// </summary>
        private const int ResizeMargin = 3;

        private FastDataGridItemCollection m_Items;
        private FastDataGridSectionCollection m_Sections;
        private DataView m_DataView;
        private int m_SelectedRow = -1;
        private int m_SelectedColumn = -1;
        /// <summary>
        /// Row last passed to SelectedRowChanged; it is compared by reference, so a sort that moves
        /// the selected row to another index raises nothing.
        /// </summary>
        private DataRow m_ReportedRow;
        /// <summary>
        /// Set only inside SortBy, so that RowsUpdated, run from the ListChanged the sort raises,
        /// moves m_SelectedRow to this row's new index.
        /// </summary>
        private DataRow m_KeepRow;
        private Color m_SelectedRowColor = SystemColors.Highlight;
        private bool m_ReadOnly;
        private bool m_AllowSort = true;
        private bool m_SectionsVisible = true;
        private bool m_ShowAdvancedHeader;
        private RowSelectType m_RowSelectType = RowSelectType.Row;
        private bool m_Painting;
        /// <summary>
        /// Back and fore colour per cell, keyed by CellKey with view row indices; the colours stay
        /// with the position when rows move, and are cleared only when another view is set.
        /// </summary>
        private Dictionary<long, Color[]> m_CellColors = new Dictionary<long, Color[]>();

        private TextBox m_TextBox;
        private ComboBox m_ComboBox;
        /// <summary>
        /// A non-null m_EditItem means an edit is open; m_EditRow keeps the row itself, while
        /// m_EditRowIndex and m_EditColumn place the editor.
        /// </summary>
        private FastDataGridItem m_EditItem;
        private DataRow m_EditRow;
        private int m_EditRowIndex = -1;
        private int m_EditColumn = -1;
        /// <summary>
        /// Guards EndEditing against re-entry: hiding or unfocusing an editor can raise Leave or
        /// DropDownClosed, which call EndEditing again.
        /// </summary>
        private bool m_EndingEdit;

        private DataRow m_MouseDownRow;
        /// <summary>
        /// Column whose edge is being dragged, -1 when no resize is running; the start X and width
        /// let OnMouseMove compute the width from the total mouse travel.
        /// </summary>
        private int m_ResizeColumn = -1;
        private int m_ResizeStartX;
        private int m_ResizeStartWidth;
        private bool m_ResizeCursor;
        /// <summary>
        /// Header column pressed with the left button; a sort happens only if the button is
        /// released over the same header column.
        /// </summary>
        private int m_HeaderDownColumn = -1;
        /// <summary>
        /// Item index that shows the sort arrow, -1 for none; reset when another view is set.
        /// </summary>
        private int m_SortColumn = -1;
        private bool m_SortAscending = true;

        public FastDataGrid()
        {
            m_Items = new FastDataGridItemCollection(this);
            m_Sections = new FastDataGridSectionCollection(this);
            // UserPaint with AllPaintingInWmPaint and OptimizedDoubleBuffer draws each frame
            // off-screen in OnPaint alone; ResizeRedraw repaints on every size change, and
            // Selectable lets the grid take focus for keys.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.Selectable, true);
            BackColor = SystemColors.Window;
            // AutoScroll together with AutoScrollMinSize from UpdateLayout provides the scroll
            // bars; AutoScrollPosition is then added into every coordinate.
            AutoScroll = true;

            // Both editors are child controls created once and reused; each is shown over a cell
            // only while an edit is open.
            m_TextBox = new TextBox();
            m_TextBox.Visible = false;
            m_TextBox.BorderStyle = BorderStyle.FixedSingle;
            m_TextBox.KeyDown += new KeyEventHandler(Editor_KeyDown);
            m_TextBox.Leave += new EventHandler(Editor_Leave);
            Controls.Add(m_TextBox);

            m_ComboBox = new ComboBox();
            m_ComboBox.Visible = false;
            m_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            m_ComboBox.KeyDown += new KeyEventHandler(Editor_KeyDown);
            m_ComboBox.Leave += new EventHandler(Editor_Leave);
            // Closing the drop-down list commits, so a single pick ends the edit.
            m_ComboBox.DropDownClosed += new EventHandler(ComboBox_DropDownClosed);
            Controls.Add(m_ComboBox);
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public FastDataGridItemCollection Items
        {
            get { return m_Items; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public FastDataGridSectionCollection Sections
        {
            get { return m_Sections; }
        }

        [Browsable(false), DefaultValue(null)]
        public DataView DataView
        {
            get { return m_DataView; }
            set
            {
                // Any open edit is cancelled, even when the same view is set again.
                EndEditing(false);
                if (value != m_DataView)
                {
                    if (m_DataView != null)
                        m_DataView.ListChanged -= new ListChangedEventHandler(DataView_ListChanged);
                    m_DataView = value;
                    if (m_DataView != null)
                        m_DataView.ListChanged += new ListChangedEventHandler(DataView_ListChanged);
                    m_CellColors.Clear();
                    m_SortColumn = -1;
                }
                // Items get ViewChanged on every set, including a repeat of the current view.
                foreach (FastDataGridItem item in m_Items)
                    item.ViewChanged(m_DataView);
                RowsUpdated();
            }
        }

        /// <summary>True while the grid draws its cells.</summary>
        [Browsable(false)]
        public bool Painting
        {
            get { return m_Painting; }
        }

        /// <summary>Index of the selected row in the DataView, -1 for none.</summary>
        [Browsable(false), DefaultValue(-1)]
        public int SelectedRow
        {
            get { return m_SelectedRow; }
            set { SetSelectedRow(value); }
        }

        [DefaultValue(-1)]
        public int SelectedColumn
        {
            get { return m_SelectedColumn; }
            set
            {
                // Values outside -1..Count-1 become -1 (no column); e.g. with 3 items, 3 or -5
                // both give -1.
                m_SelectedColumn = (value < -1 || value >= m_Items.Count) ? -1 : value;
                Invalidate();
            }
        }

        public Color SelectedRowColor
        {
            get { return m_SelectedRowColor; }
            set { m_SelectedRowColor = value; Invalidate(); }
        }

        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return m_ReadOnly; }
            set
            {
                m_ReadOnly = value;
                // Switching read-only on cancels an open edit without writing it.
                if (value)
                    EndEditing(false);
            }
        }

        [DefaultValue(true)]
        public bool AllowSort
        {
            get { return m_AllowSort; }
            set { m_AllowSort = value; }
        }

        [DefaultValue(true)]
        public bool SectionsVisible
        {
            get { return m_SectionsVisible; }
            // Showing or hiding sections changes DataTop, so the scroll size is recomputed.
            set { m_SectionsVisible = value; UpdateLayout(); }
        }

        /// <summary>A right click on a column header shows the item's SetHeaderContextMenuStrip menu.</summary>
        [DefaultValue(false)]
        public bool ShowAdvancedHeader
        {
            get { return m_ShowAdvancedHeader; }
            set { m_ShowAdvancedHeader = value; }
        }

        public RowSelectType RowSelectType
        {
            get { return m_RowSelectType; }
            set { m_RowSelectType = value; Invalidate(); }
        }

        #region rows

        public int GetRowsCount()
        {
            return m_DataView == null ? 0 : m_DataView.Count;
        }

        /// <summary>Row at an index of the view; null outside it.</summary>
        public DataRow GetRow(int index)
        {
            if (m_DataView == null || index < 0 || index >= m_DataView.Count)
                return null;
            return m_DataView[index].Row;
        }

        public DataRow[] GetRows()
        {
            // Copies the rows, in the view's current order, into a new array.
            DataRow[] rows = new DataRow[GetRowsCount()];
            for (int i = 0; i < rows.Length; i++)
                rows[i] = m_DataView[i].Row;
            return rows;
        }

        public DataRow GetSelectedRow()
        {
            return GetRow(m_SelectedRow);
        }

        public int GetSelectedRowIndex()
        {
            return m_SelectedRow;
        }

        public void SetSelectedRow(int index)
        {
            int count = GetRowsCount();
            // An index past the end selects the last row, so Down on the last row stays put; with
            // no rows count-1 is -1, meaning no selection.
            if (index >= count)
                index = count - 1;
            if (index < -1)
                index = -1;
            // The edit is committed only when the selection really moves; selecting the same row
            // again keeps it open.
            if (index != m_SelectedRow)
                EndEditing(true);
            m_SelectedRow = index;
            EnsureVisible(index);
            Invalidate();
            ReportSelection();
        }

        /// <summary>Texts of one column (as its item shows them) for every row.</summary>
        public List<string> GetRowsInColumn(int column)
        {
            List<string> texts = new List<string>();
            if (column < 0 || column >= m_Items.Count)
                return texts;
            foreach (DataRow row in GetRows())
                texts.Add(SafeGet(m_Items[column], row));
            return texts;
        }

        /// <summary>Colours of one cell, kept until another view is set.</summary>
        public void SetCellColor(Color back_color, Color fore_color, int column, int row)
        {
            // Replaces any earlier colours of that cell; row is a view index and column an item
            // index.
            m_CellColors[CellKey(column, row)] = new Color[] { back_color, fore_color };
            Invalidate();
        }

        /// <summary>Text of a cell; a row the item can't show (e.g. one being deleted) gives "".</summary>
        private static string SafeGet(FastDataGridItem item, DataRow row)
        {
            try
            {
                return item.Get(row, false) ?? "";
            }
            catch (Exception)
            {
                return "";
            }
        }

        private static long CellKey(int column, int row)
        {
            // Row goes in the high 32 bits and column in the low; the uint cast stops a negative
            // column from sign-extending over the row bits. Example: column 2, row 5 gives
            // 0x0000000500000002.
            return ((long)row << 32) | (uint)column;
        }

        /// <summary>Sorts the view by the column of an item.</summary>
        public void SortBy(int column, bool ascending)
        {
            if (m_DataView == null || column < 0 || column >= m_Items.Count)
                return;
            // ColumnPos indexes the view table's columns; -1 means the item has no column and
            // nothing is sorted.
            int pos = m_Items[column].ColumnPos;
            if (pos == -1)
                return;
            EndEditing(true);
            m_SortColumn = column;
            m_SortAscending = ascending;
            // the selection stays on the same row (RowsUpdated finds its new index)
            m_KeepRow = GetSelectedRow();
            try
            {
                // Setting Sort reorders the view and raises ListChanged, which runs RowsUpdated
                // while m_KeepRow is set; the brackets let column names with spaces or symbols
                // work.
                m_DataView.Sort = "[" + m_DataView.Table.Columns[pos].ColumnName + "]" + (ascending ? " ASC" : " DESC");
            }
            finally
            {
                // finally clears m_KeepRow even if the sort expression throws, so later view
                // changes don't pull the selection back to this row.
                m_KeepRow = null;
            }
            // RowsUpdated may have moved the selection; scroll to its new index.
            EnsureVisible(m_SelectedRow);
            Invalidate();
        }

        private int IndexOf(DataRow row)
        {
            // Linear search by reference over the view; -1 when the row is no longer in it.
            for (int i = 0; i < GetRowsCount(); i++)
            {
                if (m_DataView[i].Row == row)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Finds text in the cells, row by row, from (start_row, start_column): forward when
        /// direction is 0, else backward. Whole word means the whole cell text; without local
        /// chars, letters match regardless of their accents. The found cell is selected.
        /// </summary>
        public bool Find(string text, int start_row, int start_column, int direction, ref int row, ref int column,
            bool case_sensitive, bool whole_word, bool local_chars)
        {
            int rows = GetRowsCount();
            int cols = m_Items.Count;
            if (string.IsNullOrEmpty(text) || rows == 0 || cols == 0)
                return false;
            string pattern = PrepareFindText(text, case_sensitive, local_chars);
            int step = direction == 0 ? 1 : -1;
            int r = start_row;
            int c = start_column;
            // A start column past either end first wraps to the next or previous row, so a caller
            // can pass the last hit's column plus or minus one. Example: 4 columns, start (2,4)
            // begins at (3,0).
            if (c >= cols)
            {
                r++;
                c = 0;
            }
            else if (c < 0)
            {
                r--;
                c = cols - 1;
            }
            // Scans cell by cell, each row left to right going forward and right to left going
            // back, and stops at the first or last row without wrapping around to the other end.
            while (r >= 0 && r < rows)
            {
                FastDataGridItem item = m_Items[c];
                if (item.IsVisible())
                {
                    // The cell text gets the same accent and case folding as the pattern, so an
                    // ordinal comparison suffices.
                    string cell = PrepareFindText(SafeGet(item, GetRow(r)), case_sensitive, local_chars);
                    if (whole_word ? cell == pattern : cell.IndexOf(pattern, StringComparison.Ordinal) >= 0)
                    {
                        row = r;
                        column = c;
                        SetSelectedRow(r);
                        SelectedColumn = c;
                        return true;
                    }
                }
                c += step;
                if (c >= cols)
                {
                    c = 0;
                    r++;
                }
                else if (c < 0)
                {
                    c = cols - 1;
                    r--;
                }
            }
            return false;
        }

        private static string PrepareFindText(string text, bool case_sensitive, bool local_chars)
        {
            // Utils.RemoveDiacritics is applied unless local_chars is set; the text is then
            // lowercased in the current culture unless the search is case-sensitive.
            if (!local_chars)
                text = Utils.RemoveDiacritics(text);
            return case_sensitive ? text : text.ToLower(CultureInfo.CurrentCulture);
        }

        private void DataView_ListChanged(object sender, ListChangedEventArgs e)
        {
            // A change to the view's columns reaches every item through ViewChanged, just as a new
            // view would.
            if (e.ListChangedType == ListChangedType.PropertyDescriptorAdded
                || e.ListChangedType == ListChangedType.PropertyDescriptorDeleted
                || e.ListChangedType == ListChangedType.PropertyDescriptorChanged)
            {
                foreach (FastDataGridItem item in m_Items)
                    item.ViewChanged(m_DataView);
            }
            // An edit on a row that was deleted or removed from its table is cancelled, since the
            // row can't take the value.
            if (m_EditRow != null && m_EditRow.RowState == DataRowState.Detached || m_EditRow != null && m_EditRow.RowState == DataRowState.Deleted)
                EndEditing(false);
            RowsUpdated();
        }

        private void RowsUpdated()
        {
            // Only during SortBy: the selection follows the kept row to its new index, or becomes
            // -1 if the row is gone.
            if (m_KeepRow != null)
                m_SelectedRow = IndexOf(m_KeepRow);
            int count = GetRowsCount();
            // A shrunken view clamps the selection to its last row, or -1 when it is empty.
            if (m_SelectedRow >= count)
                m_SelectedRow = count - 1;
            UpdateLayout();
            if (RowsChanged != null)
                RowsChanged(this, EventArgs.Empty);
            ReportSelection();
        }

        private void ReportSelection()
        {
            DataRow row = GetSelectedRow();
            if (row == m_ReportedRow)
                return;
            m_ReportedRow = row;
            if (SelectedRowChanged != null)
                SelectedRowChanged(row);
        }

        #endregion

        #region layout

        private int RowHeight
        {
            // Example: Font.Height 15 gives rows of 19 pixels and a header of 21.
            get { return Font.Height + 4; }
        }

        private int SectionsHeight
        {
            // The sections band is one row high and appears only when enabled and at least one
            // section exists.
            get { return (m_SectionsVisible && m_Sections.Count > 0) ? RowHeight : 0; }
        }

        private int HeaderHeight
        {
            get { return RowHeight + 2; }
        }

        private int DataTop
        {
            get { return SectionsHeight + HeaderHeight; }
        }

        private int ColumnsWidth
        {
            get
            {
                int width = 0;
                foreach (FastDataGridItem item in m_Items)
                    width += item.ShownWidth;
                return width;
            }
        }

        /// <summary>Left edge of a column in client coordinates.</summary>
        private int ColumnLeft(int column)
        {
            // Starts at the horizontal scroll offset (zero or negative) and adds the widths of the
            // earlier items; an index at or past Count gives the right edge of the last item.
            int x = AutoScrollPosition.X;
            for (int i = 0; i < column && i < m_Items.Count; i++)
                x += m_Items[i].ShownWidth;
            return x;
        }

        private int ColumnAt(int x)
        {
            int left = AutoScrollPosition.X;
            for (int i = 0; i < m_Items.Count; i++)
            {
                int width = m_Items[i].ShownWidth;
                if (width > 0 && x >= left && x < left + width)
                    return i;
                left += width;
            }
            return -1;
        }

        private int RowIndexAt(int y)
        {
            if (y < DataTop)
                return -1;
            // AutoScrollPosition.Y is negative when scrolled, so subtracting it adds the offset.
            // Example: DataTop 40, RowHeight 19, scrolled 38 down, y 50: (50-40+38)/19 = 2.
            int index = (y - DataTop - AutoScrollPosition.Y) / RowHeight;
            return index < GetRowsCount() ? index : -1;
        }

        private Rectangle CellBounds(int row, int column)
        {
            return new Rectangle(ColumnLeft(column), DataTop + AutoScrollPosition.Y + row * RowHeight,
                m_Items[column].ShownWidth, RowHeight);
        }

        /// <summary>Column whose right header edge is at x, -1 if none.</summary>
        private int ResizeColumnAt(int x)
        {
            int right = AutoScrollPosition.X;
            for (int i = 0; i < m_Items.Count; i++)
            {
                // Zero-width items are skipped so their edge doesn't duplicate the previous
                // visible one.
                if (m_Items[i].ShownWidth == 0)
                    continue;
                right += m_Items[i].ShownWidth;
                // The first edge in range wins. Example: edges at 100 and 180: x from 97 to 103
                // gives the first column.
                if (Math.Abs(x - right) <= ResizeMargin)
                    return i;
            }
            return -1;
        }

        /// <summary>Point lies on a row (not on the header or the empty space after the rows).</summary>
        public bool IsInDataArea(Point point)
        {
            // The bottom limit is the scrolled end of the last row and the right limit the
            // scrolled end of the last column.
            return point.Y >= DataTop && point.Y < DataTop + AutoScrollPosition.Y + GetRowsCount() * RowHeight
                && point.X >= 0 && point.X < AutoScrollPosition.X + ColumnsWidth;
        }

        public DataRow GetRowMouseAt(int y)
        {
            return GetRow(RowIndexAt(y));
        }

        /// <summary>Row under the mouse when a button was last pressed.</summary>
        public DataRow GetRowMouseDown()
        {
            return m_MouseDownRow;
        }

        /// <summary>Width the column is shown with (changed by dragging its header edge).</summary>
        public int GetColumnWidth(int column)
        {
            if (column < 0 || column >= m_Items.Count)
                return 0;
            return m_Items[column].RealWidth;
        }

        /// <summary>Shows every column with its set Width again.</summary>
        public void SetRealWidthAsWidth()
        {
            foreach (FastDataGridItem item in m_Items)
                item.RealWidth = item.Width;
            UpdateLayout();
        }

        /// <summary>
        /// Called for an item change: layout recomputes the scroll size and editor position,
        /// otherwise only a repaint happens.
        /// </summary>
        internal void ItemChanged(FastDataGridItem item, bool layout)
        {
            if (layout)
                UpdateLayout();
            else
                Invalidate();
        }

        private void UpdateLayout()
        {
            AutoScrollMinSize = new Size(ColumnsWidth, DataTop + GetRowsCount() * RowHeight);
            if (m_EditItem != null)
                PlaceEditor(m_TextBox.Visible ? (Control)m_TextBox : m_ComboBox);
            Invalidate();
        }

        /// <summary>
        /// Scrolls vertically only as far as needed: a row above the view goes to the top, one
        /// below is aligned to the bottom. Example: RowHeight 19, 100 pixels under the header,
        /// scroll 0, row 6 (top 114) sets scroll to 114+19-100 = 33.
        /// </summary>
        private void EnsureVisible(int row)
        {
            if (row < 0)
                return;
            int top = row * RowHeight;
            int visible = ClientSize.Height - DataTop;
            int scroll = -AutoScrollPosition.Y;
            if (top < scroll)
                scroll = top;
            else if (top + RowHeight > scroll + visible)
                scroll = top + RowHeight - visible;
            else
                return;
            // AutoScrollPosition is set with positive values but read back as negative ones, hence
            // the negated X.
            AutoScrollPosition = new Point(-AutoScrollPosition.X, Math.Max(0, scroll));
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            UpdateLayout();
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            // An open edit is committed before scrolling, so the editor never stays over a cell
            // that has moved.
            EndEditing(true);
            base.OnScroll(se);
            Invalidate();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            EndEditing(true);
            base.OnMouseWheel(e);
            Invalidate();
        }

        #endregion

        #region editing

        public TextBox GetTextBox()
        {
            return m_TextBox;
        }

        public ComboBox GetComboBox()
        {
            return m_ComboBox;
        }

        /// <summary>Shows the text box editor over the edited cell with the given text.</summary>
        public void SetTextBox(string text)
        {
            m_ComboBox.Visible = false;
            // A null text shows as empty; SelectAll below lets typing replace the whole value.
            m_TextBox.Text = text ?? "";
            PlaceEditor(m_TextBox);
            m_TextBox.Visible = true;
            m_TextBox.Focus();
            m_TextBox.SelectAll();
        }

        /// <summary>Shows the combo box editor (filled by the item) over the edited cell.</summary>
        public void SetComboBox()
        {
            m_TextBox.Visible = false;
            PlaceEditor(m_ComboBox);
            m_ComboBox.Visible = true;
            m_ComboBox.Focus();
            if (ComboBoxPopulated != null)
                ComboBoxPopulated(this, EventArgs.Empty);
        }

        private void PlaceEditor(Control editor)
        {
            // Uses the edited cell while an edit is open, else the selected cell; without a valid
            // cell the editor is left where it is.
            int row = m_EditItem != null ? m_EditRowIndex : m_SelectedRow;
            int column = m_EditItem != null ? m_EditColumn : m_SelectedColumn;
            if (row < 0 || column < 0 || column >= m_Items.Count)
                return;
            Rectangle rect = CellBounds(row, column);
            editor.Font = Font;
            // At least 20 pixels wide and as tall as the editor needs, so a narrow column or short
            // row still shows a usable editor.
            editor.Bounds = new Rectangle(rect.X, rect.Y, Math.Max(rect.Width, 20), Math.Max(rect.Height, editor.PreferredSize.Height));
        }

        /// <summary>Starts editing a cell through its item; false when the item opened no editor.</summary>
        internal bool BeginEditCell(int row, int column)
        {
            // An edit that is already open is committed first.
            EndEditing(true);
            if (m_ReadOnly || column < 0 || column >= m_Items.Count || GetRow(row) == null)
                return false;
            FastDataGridItem item = m_Items[column];
            if (item.ReadOnly || !item.IsVisible())
                return false;
            // The row is selected before the edit state is set, because SetSelectedRow calls
            // EndEditing when the row changes and would close the new edit.
            SetSelectedRow(row);
            m_SelectedColumn = column;
            m_EditItem = item;
            m_EditRow = GetRow(row);
            m_EditRowIndex = row;
            m_EditColumn = column;
            // Clears any masking set on the shared text box through GetTextBox for an earlier
            // edit.
            m_TextBox.PasswordChar = '\0';
            // The item's BeginEdit decides whether an edit opens; on false the edit state is
            // undone and both editors are hidden.
            if (item.BeginEdit(m_EditRow))
                return true;
            m_EditItem = null;
            m_EditRow = null;
            m_TextBox.Visible = false;
            m_ComboBox.Visible = false;
            Invalidate();
            return false;
        }

        /// <summary>Closes the editor; with commit the item writes the value into the row.</summary>
        internal void EndEditing(bool commit)
        {
            if (m_EditItem == null || m_EndingEdit)
                return;
            m_EndingEdit = true;
            try
            {
                FastDataGridItem item = m_EditItem;
                DataRow row = m_EditRow;
                // Focus is read before the editors are hidden, and the grid takes focus back only
                // if an editor had it.
                bool focused = m_TextBox.Focused || m_ComboBox.Focused;
                // Committing skips rows that were deleted or detached meanwhile; the item's
                // EndEdit writes the value.
                if (commit && row.RowState != DataRowState.Deleted && row.RowState != DataRowState.Detached)
                    item.EndEdit(row);
                m_EditItem = null;
                m_EditRow = null;
                m_TextBox.Visible = false;
                m_ComboBox.Visible = false;
                if (focused)
                    Focus();
                Invalidate();
            }
            finally
            {
                m_EndingEdit = false;
            }
        }

        private void Editor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                EndEditing(true);
                // Handled keeps Enter and Escape from being processed further by the editor.
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Escape)
            {
                EndEditing(false);
                e.Handled = true;
            }
        }

        private void Editor_Leave(object sender, EventArgs e)
        {
            EndEditing(true);
        }

        private void ComboBox_DropDownClosed(object sender, EventArgs e)
        {
            // Ignored once the combo box is hidden, when no edit through it is open.
            if (m_ComboBox.Visible)
                EndEditing(true);
        }

        #endregion

        #region input

        protected override bool IsInputKey(Keys keyData)
        {
            // Arrows, paging keys, Home, End and Enter are claimed as input so they reach
            // OnKeyDown instead of moving focus or pressing a default button.
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                case Keys.PageUp:
                case Keys.PageDown:
                case Keys.Home:
                case Keys.End:
                case Keys.Enter:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Rows that fit under the header, at least 1; e.g. 200 pixels, DataTop 40, RowHeight
            // 19 gives 8.
            int page = Math.Max(1, (ClientSize.Height - DataTop) / RowHeight);
            switch (e.KeyCode)
            {
                case Keys.Up:
                    // Up at row 0 or with no selection does nothing, while Down from -1 selects
                    // row 0.
                    if (m_SelectedRow > 0)
                        SetSelectedRow(m_SelectedRow - 1);
                    break;
                case Keys.Down:
                    SetSelectedRow(m_SelectedRow + 1);
                    break;
                case Keys.PageUp:
                    SetSelectedRow(Math.Max(0, m_SelectedRow - page));
                    break;
                case Keys.PageDown:
                    // PageDown past the end is clamped to the last row by SetSelectedRow.
                    SetSelectedRow(m_SelectedRow + page);
                    break;
                case Keys.Home:
                    SetSelectedRow(0);
                    break;
                case Keys.End:
                    SetSelectedRow(GetRowsCount() - 1);
                    break;
                case Keys.Left:
                    if (m_SelectedColumn > 0)
                        SelectedColumn = m_SelectedColumn - 1;
                    break;
                case Keys.Right:
                    if (m_SelectedColumn < m_Items.Count - 1)
                        SelectedColumn = m_SelectedColumn + 1;
                    break;
                case Keys.F2:
                case Keys.Enter:
                    BeginEditCell(m_SelectedRow, m_SelectedColumn);
                    break;
                case Keys.Space:
                    // Space opens an edit only on check columns.
                    if (IsCheck(m_SelectedColumn))
                        BeginEditCell(m_SelectedRow, m_SelectedColumn);
                    break;
            }
            base.OnKeyDown(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Focus is read before this click takes it, so the first click into an unfocused grid
            // only selects.
            bool had_focus = Focused;
            EndEditing(true);
            Focus();
            m_MouseDownRow = null;
            m_HeaderDownColumn = -1;
            if (e.Y < DataTop)
            {
                // Only left presses on the column header row, below the sections band, can resize
                // or sort.
                if (e.Button == MouseButtons.Left && e.Y >= SectionsHeight)
                {
                    m_ResizeColumn = ResizeColumnAt(e.X);
                    if (m_ResizeColumn != -1)
                    {
                        m_ResizeStartX = e.X;
                        m_ResizeStartWidth = m_Items[m_ResizeColumn].RealWidth;
                    }
                    else
                        m_HeaderDownColumn = ColumnAt(e.X);
                }
            }
            else
            {
                int row = RowIndexAt(e.Y);
                int column = ColumnAt(e.X);
                if (row != -1)
                {
                    m_MouseDownRow = GetRow(row);
                    bool same_cell = had_focus && row == m_SelectedRow && column == m_SelectedColumn;
                    SetSelectedRow(row);
                    if (column != -1)
                        SelectedColumn = column;
                    // A check box toggles at the first click; other cells edit at a click on the selected cell.
                    if ((same_cell || IsCheck(column)) && e.Button == MouseButtons.Left && e.Clicks == 1)
                        BeginEditCell(row, column);
                }
            }
            base.OnMouseDown(e);
        }

        private bool IsCheck(int column)
        {
            return column >= 0 && column < m_Items.Count && m_Items[column] is FastDataGridCheck;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (m_ResizeColumn != -1)
            {
                // The width follows the total travel since the press and never drops below 6
                // pixels; e.g. start width 80, pressed at 200, now at 170 gives 50.
                m_Items[m_ResizeColumn].RealWidth = Math.Max(ResizeMargin * 2, m_ResizeStartWidth + e.X - m_ResizeStartX);
                UpdateLayout();
            }
            else if (e.Button == MouseButtons.None)
            {
                // With no button held, the cursor becomes a splitter over header edges; it is set
                // only when that state flips, so other cursor changes aren't overwritten on every
                // move.
                bool edge = e.Y >= SectionsHeight && e.Y < DataTop && ResizeColumnAt(e.X) != -1;
                if (edge != m_ResizeCursor)
                {
                    m_ResizeCursor = edge;
                    Cursor = edge ? Cursors.VSplit : Cursors.Default;
                }
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (m_ResizeColumn != -1)
            {
                int column = m_ResizeColumn;
                m_ResizeColumn = -1;
                if (ColumnWidthChanged != null)
                    ColumnWidthChanged(this, new ColumnWidthChangedEventArgs(column));
            }
            else if (m_HeaderDownColumn != -1 && e.Y < DataTop && ColumnAt(e.X) == m_HeaderDownColumn)
            {
                FastDataGridItem item = m_Items[m_HeaderDownColumn];
                if (m_AllowSort && item.AllowSort)
                    SortBy(m_HeaderDownColumn, m_SortColumn == m_HeaderDownColumn ? !m_SortAscending : true);
            }
            m_HeaderDownColumn = -1;
            base.OnMouseUp(e);
        }

        protected override void WndProc(ref Message m)
        {
            const int WM_CONTEXTMENU = 0x007B;
            // A context menu over a header that has a menu is shown here; every other case goes to
            // the default handling.
            if (m.Msg == WM_CONTEXTMENU && m_ShowAdvancedHeader && ShowHeaderMenu(m.LParam))
                return;
            base.WndProc(ref m);
        }

        private bool ShowHeaderMenu(IntPtr lparam)
        {
            long value = lparam.ToInt64();
            // An LParam of -1 means the menu was requested from the keyboard, with no mouse
            // position.
            if (value == -1)
                return false;
            // The screen point is packed as a signed 16-bit x in the low word and y in the high
            // word; the short casts keep negative coordinates negative.
            Point point = PointToClient(new Point((short)(value & 0xFFFF), (short)((value >> 16) & 0xFFFF)));
            // Only the column header row counts, not the sections band or the rows.
            if (point.Y < SectionsHeight || point.Y >= DataTop)
                return false;
            int column = ColumnAt(point.X);
            if (column == -1)
                return false;
            ContextMenuStrip menu = m_Items[column].SetHeaderContextMenuStrip();
            if (menu == null)
                return false;
            foreach (ToolStripItem entry in menu.Items)
            {
                // An entry with no text but a string Tag gets its text from National.GetText with
                // that tag.
                if (string.IsNullOrEmpty(entry.Text) && entry.Tag is string)
                    entry.Text = National.GetText((string)entry.Tag);
            }
            menu.Show(this, point);
            return true;
        }

        #endregion

        #region painting

        protected override void OnPaint(PaintEventArgs e)
        {
            // Painting is true only while rows and header draw; finally resets it even if drawing
            // throws.
            m_Painting = true;
            try
            {
                Graphics g = e.Graphics;
                g.Clear(BackColor);
                PaintRows(g);
                // The header is drawn after the rows so it covers rows scrolled beneath it.
                PaintHeader(g);
            }
            finally
            {
                m_Painting = false;
            }
            base.OnPaint(e);
        }

        private void PaintRows(Graphics g)
        {
            int rows = GetRowsCount();
            int height = RowHeight;
            // First row whose top is at or past the scroll offset; e.g. scrolled 57 with height 19
            // gives 3.
            int first = Math.Max(0, -AutoScrollPosition.Y / height);
            using (Pen grid_pen = new Pen(SystemColors.ControlLight))
            {
                for (int r = first; r < rows; r++)
                {
                    int y = DataTop + AutoScrollPosition.Y + r * height;
                    // Drawing stops at the first row below the client area.
                    if (y > ClientSize.Height)
                        break;
                    DataRow row = m_DataView[r].Row;
                    int x = AutoScrollPosition.X;
                    for (int c = 0; c < m_Items.Count; c++)
                    {
                        FastDataGridItem item = m_Items[c];
                        int width = item.ShownWidth;
                        if (width == 0)
                            continue;
                        Rectangle rect = new Rectangle(x, y, width, height);
                        x += width;
                        // Cells wholly outside the client width are skipped, but x has already
                        // advanced past them.
                        if (rect.Right < 0 || rect.Left > ClientSize.Width)
                            continue;
                        PaintCell(g, item, row, r, c, rect);
                        // The border is drawn one pixel inside, so it stays within the cell's own
                        // rectangle.
                        g.DrawRectangle(grid_pen, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
                        if (item.BoldLine)
                            g.FillRectangle(SystemBrushes.ControlDarkDark, rect.Right - 2, rect.Y, 2, rect.Height);
                    }
                }
            }
        }

        private void PaintCell(Graphics g, FastDataGridItem item, DataRow row, int r, int c, Rectangle rect)
        {
            // In Row mode the whole selected row is highlighted, otherwise only the selected cell,
            // or the whole row when no column is selected; the rest of the selected row gets a
            // lighter tint.
            bool selected = r == m_SelectedRow
                && (m_RowSelectType == RowSelectType.Row || m_SelectedColumn == -1 || m_SelectedColumn == c);
            Color back = item.BackColor.IsEmpty ? BackColor : item.BackColor;
            Color fore = ForeColor;
            Color[] colors;
            // Custom cell colours override the item's colour, and the selection overrides both.
            if (m_CellColors.TryGetValue(CellKey(c, r), out colors))
            {
                back = colors[0];
                fore = colors[1];
            }
            if (selected)
            {
                back = m_SelectedRowColor;
                fore = SystemColors.HighlightText;
            }
            else if (r == m_SelectedRow)
                back = ControlPaint.Light(m_SelectedRowColor, 1.5f);
            using (SolidBrush brush = new SolidBrush(back))
                g.FillRectangle(brush, rect);
            Rectangle text_rect = new Rectangle(rect.X + 2, rect.Y, Math.Max(0, rect.Width - 4), rect.Height);
            try
            {
                // ItemDraw items paint themselves; the others draw the text from Get with their
                // own format flags.
                if (item.ItemDraw)
                    item.Paint(g, row, text_rect, selected);
                else
                    TextRenderer.DrawText(g, item.Get(row, false), Font, text_rect, fore, item.GetTextFlags());
            }
            catch (Exception)
            {
                // a row that does not fit the item (e.g. being deleted) stays empty
            }
        }

        private void PaintHeader(Graphics g)
        {
            int sections = SectionsHeight;
            Rectangle band = new Rectangle(0, 0, ClientSize.Width, DataTop);
            // The whole band of sections and header is filled with the control colour, covering
            // rows drawn under it.
            g.FillRectangle(SystemBrushes.Control, band);
            int x = AutoScrollPosition.X;
            for (int c = 0; c < m_Items.Count; c++)
            {
                FastDataGridItem item = m_Items[c];
                int width = item.ShownWidth;
                if (width == 0)
                    continue;
                Rectangle rect = new Rectangle(x, sections, width, HeaderHeight);
                x += width;
                ControlPaint.DrawBorder3D(g, rect, Border3DStyle.RaisedInner);
                if (item.BoldLine)
                    g.FillRectangle(SystemBrushes.ControlDarkDark, rect.Right - 2, rect.Y, 2, rect.Height);
                Rectangle text_rect = new Rectangle(rect.X + 3, rect.Y, Math.Max(0, rect.Width - 6), rect.Height);
                if (c == m_SortColumn)
                {
                    // The sorted column's caption gives up 10 pixels to the arrow drawn 11 pixels
                    // from the right edge; it points up for ascending and down for descending.
                    text_rect.Width = Math.Max(0, text_rect.Width - 10);
                    int ax = rect.Right - 11;
                    int ay = rect.Y + rect.Height / 2;
                    Point[] arrow = m_SortAscending
                        ? new Point[] { new Point(ax, ay + 2), new Point(ax + 8, ay + 2), new Point(ax + 4, ay - 2) }
                        : new Point[] { new Point(ax, ay - 2), new Point(ax + 8, ay - 2), new Point(ax + 4, ay + 2) };
                    g.FillPolygon(SystemBrushes.ControlDark, arrow);
                }
                TextRenderer.DrawText(g, item.GetHeaderCaption(), Font, text_rect, SystemColors.ControlText,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine);
            }
            if (sections == 0)
                return;
            foreach (FastDataGridSection section in m_Sections)
            {
                // A section spans items StartIndex up to but not including EndIndex, clamped to
                // the items; e.g. 1 to 3 covers items 1 and 2. Its width comes from ColumnLeft, so
                // hidden items add nothing.
                int start = Math.Max(0, section.StartIndex);
                int end = Math.Min(m_Items.Count, section.EndIndex);
                if (end <= start)
                    continue;
                int left = ColumnLeft(start);
                Rectangle rect = new Rectangle(left, 0, ColumnLeft(end) - left, sections);
                if (rect.Width <= 0)
                    continue;
                using (SolidBrush brush = new SolidBrush(section.Color.IsEmpty ? SystemColors.Control : section.Color))
                    g.FillRectangle(brush, rect);
                ControlPaint.DrawBorder3D(g, rect, Border3DStyle.RaisedInner);
                // Section text goes through National.GetText; an empty text draws nothing.
                TextRenderer.DrawText(g, string.IsNullOrEmpty(section.Text) ? "" : National.GetText(section.Text), Font, rect,
                    SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter
                    | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine);
            }
        }

        #endregion
    }
}
