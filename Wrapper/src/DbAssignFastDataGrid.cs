/*
 * Connects a FastDataGrid to one parameter of a DbBasicView. Fill hands the grid that parameter's
 * DataView, selection changes push a column of the selected row into a provided view parameter,
 * and mouse handlers implement drag-and-drop reordering. Row insertion and removal go through the
 * view's Accessor as Begin, then one or more requests, then End, with a delegate passed to Begin
 * that continues the work (ReadDone, AddReadDone, InsertDone, RemoveReadDone, InsertRowDone).
 * Arguments travel from the public method to its continuation in instance fields, so each such
 * operation must finish before another overwrites them. When Order names a decimal column, its
 * values define row order, and the reordering methods swap, shift or renumber them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using CommonUtils;
using Wrapper.Properties;

namespace Wrapper
{
    public class DbAssignFastDataGrid : DbAssignItem
    {
        /// <summary>
        /// Public so DbAssignFastDataGridRefill can invalidate the control.
        /// </summary>
        public FastDataGrid m_Grid;
        private Label m_Caption;
        /// <summary>
        /// Index of the view parameter whose DataView the grid shows; each method fetches it again
        /// through GetNeededPar rather than caching it.
        /// </summary>
        private int m_Par;
        /// <summary>
        /// Name of the view parameter that selection changes update from m_ProvidedColumn of the
        /// selected row; while null, grid_SelectedRowChanged does nothing.
        /// </summary>
        private string m_ProvidedPar;
        private string m_ProvidedColumn;
        private string m_ValCol;
        /// <summary>
        /// Selected row captured by Insert and read by ReadDone, so the position used is the one
        /// selected when Insert was called.
        /// </summary>
        private DataRow m_SelRow;
        /// <summary>
        /// Position value that InsertDone writes into the new row; in Add, -1 asks AddReadDone to
        /// compute it.
        /// </summary>
        private decimal m_Val;
        private string m_Table;
        private int m_SortIdx;
        private string m_Key;
        private string m_InsertKey;
        private string m_KeyCol;
        /// <summary>
        /// Column defaults that InsertDone writes into the inserted row; Add resets them to null so
        /// defaults from an earlier Insert are not applied to an Add.
        /// </summary>
        private DbColFill[] m_Defs;
        private bool m_AddBegin;

        /// <summary>
        /// Only Add assigns this; InsertDone and AddChild use whatever delegate the latest Add
        /// stored, or null if Add never ran.
        /// </summary>
        private WrapperVoidDel m_Done;
        /// <summary>
        /// Name of a decimal column holding each row's order value; while null, the reordering
        /// methods and the mouse drag handlers do nothing.
        /// </summary>
        private string m_Order;
        /// <summary>
        /// Row under the pointer at MouseDown, which MouseUp moves to the drop row; it is cleared
        /// after a completed drop or when a combo box is populated.
        /// </summary>
        private DataRow m_MoveRow;
        /// <summary>
        /// Set only after a left-button move while m_MoveRow is set, so a plain click never
        /// renumbers rows.
        /// </summary>
        private bool m_Moving;
        private Cursor m_DragCursor;

        /// <summary>
        /// The caption may be null; SetEnabled then toggles only the grid.
        /// </summary>
        public DbAssignFastDataGrid(DbBasicView view, FastDataGrid grid, Label caption, int par)
            : base(view)
        {
            m_Grid = grid;
            m_Caption = caption;
            m_Par = par;
            m_Grid.SelectedRowChanged += new SelectedRowChangedEventHandler(grid_SelectedRowChanged);
            m_Grid.MouseDown += new MouseEventHandler(m_Grid_MouseDown);
            m_Grid.MouseUp += new MouseEventHandler(m_Grid_MouseUp);
            m_Grid.MouseMove += new MouseEventHandler(m_Grid_MouseMove);
            m_Grid.ComboBoxPopulated += new EventHandler(m_Grid_ComboBoxPopulated);
        }

        public override void SetEnabled(bool value)
        {
            m_Grid.Enabled = value;
            if (m_Caption != null)
                m_Caption.Enabled = value;
        }

        public override void Fill()
        {
            // A null DataView marks the assignment inaccessible and is still assigned to the grid,
            // replacing any earlier view.
            DataView nPar = GetNeededPar(m_Par);

            // unaccesible?
            if (nPar == null)
                Accessible = false;
            else
                Accessible = true;

            m_Grid.DataView = nPar;
        }
        /// <summary>
        /// Only one pair is kept, so a second call replaces the first; null or empty arguments
        /// throw before anything is stored.
        /// </summary>
        public void AddProvidedPar(string par_name, string column)
        {
            if (par_name == null || par_name == "")
                throw new SystemException("Parameter name cannot be null or not specified");
            if (column == null || column == "")
                throw new SystemException("Column name cannot be null or not specified");
            m_ProvidedPar = par_name;
            m_ProvidedColumn = column;
        }
        private void grid_SelectedRowChanged(DataRow row)
        {
            if (m_ProvidedPar == null)
                return;

            // A cleared selection sends an empty string instead of a column value.
            m_View.ProvidedUpdateBegin();

            if (row == null)
                m_View.SetProvidedPar(m_ProvidedPar, "");
            else
                m_View.SetProvidedPar(m_ProvidedPar, row[m_ProvidedColumn]);

            m_View.ProvidedUpdateEnd();
        }

        /// <summary>
        /// Inserts a row at the selected row's position in val_col; without a selection it returns
        /// before storing any state. The accessor reads val_col of table, and ReadDone continues.
        /// </summary>
        public void Insert(string table, string key, string val_col, int sort_idx, params DbColFill[] defs)
        {
            m_SelRow = m_Grid.GetSelectedRow();
            if (m_SelRow == null)
                return;

            m_SortIdx = sort_idx;
            m_Table = table;
            m_Key = key;
            m_ValCol = val_col;
            m_Defs = defs;

            m_View.Accessor.Begin(new WrapperVoidDel(ReadDone));
            m_View.Accessor.ReadColumns(m_Table, m_ValCol);
            m_View.Accessor.End();
        }

        private void ReadDone()
        {
            // A null or empty val_col gives m_Val -1. A selected value that is not a decimal, such
            // as DBNull, ends the operation without inserting.
            if (!string.IsNullOrEmpty(m_ValCol))
            {
                if (!(m_SelRow[m_ValCol] is Decimal))
                {
                    return;
                }

                m_Val = (Decimal)m_SelRow[m_ValCol];
            }
            else
                m_Val = -1;

            // Rows are taken from the grid parameter's table, not from m_Table.
            DataRow[] i_rows = GetNeededPar(m_Par).Table.Select();

            // An empty val_col inserts with no continuation, so defaults, the value and sorting
            // are all skipped; a null val_col still reaches InsertDone.
            if (m_ValCol == "") // don't calculate Val
                m_View.Accessor.Begin(null);
            else
            {
                // Every row at or after the selected value moves on by one, the selected row
                // included, which frees its value for the new row. Example: values 0,1,2,3 with 2
                // selected become 0,1,3,4, and the new row later gets 2.
                foreach (DataRow row in i_rows)
                {
                    if (m_ValCol != null && (Decimal)row[m_ValCol] >= m_Val)
                    {
                        row[m_ValCol] = (Decimal)row[m_ValCol] + (Decimal)1;
                        row.EndEdit();
                    }
                }
                m_View.Accessor.Begin(new WrapperVoidDel(InsertDone));
            }
            m_View.Accessor.Insert(m_Table, m_Key);
            m_View.Accessor.End();
        }

        private void InsertDone()
        {
            // When the accessor reports no inserted row, nothing is written and m_Done is not
            // called.
            if (m_View.Accessor.m_LastInserted != null)
            {
                if (m_Defs != null)
                {
                    foreach (var v in m_Defs)
                    {
                        m_View.Accessor.m_LastInserted[v.m_Column] = v.m_Value;
                    }
                }
                if (!string.IsNullOrEmpty(m_ValCol))
                    m_View.Accessor.m_LastInserted[m_ValCol] = m_Val;
                m_View.Accessor.m_LastInserted.EndEdit();

                // Re-sorts by the column index stored by the latest Insert, so after Add alone
                // m_SortIdx holds 0 or an earlier value.
                m_Grid.SortBy(m_SortIdx, true);

                if (m_Done != null)
                {
                    m_Done();
                }
            }
        }

        /// <summary>
        /// A val of -1 lets AddReadDone pick the position; any other value is used as given. The
        /// accessor first reads the rows of table for key, then AddReadDone inserts with
        /// insert_key.
        /// </summary>
        public void Add(string table, string key, string insert_key, string key_col, string val_col, decimal val, bool add_to_begin, WrapperVoidDel done)
        {
            m_ValCol = val_col;
            m_AddBegin = add_to_begin;
            m_Table = table;
            m_Key = key;
            m_Val = val;
            m_InsertKey = insert_key;
            m_KeyCol = key_col;
            m_Done = done;
            m_Defs = null;

            m_View.Accessor.Begin(new WrapperVoidDel(AddReadDone));
            m_View.Accessor.ReadRows(table, key);
            m_View.Accessor.End();
        }

        /// <summary>
        /// The shorter overloads pass add_to_begin as false; the last one also passes no completion
        /// delegate.
        /// </summary>
        public void Add(string table, string key, string insert_key, string key_col, string val_col, decimal val, WrapperVoidDel done)
        {
            Add(table, key, insert_key, key_col, val_col, val, false, done);
        }

        public void Add(string table, string key, string insert_key, string key_col, string val_col, decimal val)
        {
            Add(table, key, insert_key, key_col, val_col, val, false, null);
        }

        private void AddReadDone()
        {
            DbDataTable table = m_View.Accessor.GetTable(m_Table);
            if (table == null)
                return;
            // Only a requested position (-1) with a non-empty val_col is computed; the rows
            // considered are those whose key column equals the formatted m_Key.
            if (m_Val == -1 && m_ValCol != "")
            {
                if (!m_AddBegin)
                {
                    // Append: the position is the largest value plus one, so values 0,1,4 give 5.
                    // With no matching rows max stays -1 and the new row gets 0. A non-decimal
                    // value aborts the add.
                    decimal max = -1;
                    foreach (DataRow row in table.Select(m_KeyCol + "=" + m_View.Accessor.FormatParam(m_Key)))
                    {
                        if (!(row[m_ValCol] is decimal))
                        {
                            return;
                        }
                        if ((decimal)row[m_ValCol] > max)
                            max = (decimal)row[m_ValCol];
                    }
                    m_Val = max + 1;
                }
                else
                {
                    // Prepend: every matching row is shifted up by one and the new row takes 0, so
                    // 0,1,2 become 1,2,3.
                    foreach (DataRow row in table.Select(m_KeyCol + "=" + m_View.Accessor.FormatParam(m_Key)))
                    {
                        row[m_ValCol] = (decimal)row[m_ValCol] + (decimal)1;
                        row.EndEdit();
                    }
                    m_Val = 0;
                }
            }

            // InsertDone then writes m_Val into the new row and calls m_Done.
            m_View.Accessor.Begin(new WrapperVoidDel(InsertDone));
            m_View.Accessor.Insert(m_Table, m_InsertKey);
            m_View.Accessor.End();
                
        }

        /// <summary>
        /// Unlike Add, this works on the table already loaded in the accessor without a read first.
        /// It passes the column values straight to Insert rather than through InsertDone, and
        /// completion goes to m_Done.
        /// </summary>
        public void AddChild(string table_name, string key, string parent_col, string parent_val, string prior_col, decimal prior_val)
        {
            DbDataTable table = m_View.Accessor.GetTable(table_name);
            if (table == null)
                return;

            DbColFill[] defs;
            // A prior_val of -1 with a non-empty prior_col appends after the largest prior_col
            // value among rows of the same parent, as AddReadDone does: values 0,2 give 3, and no
            // rows give 0. The result also overwrites m_Val, and a non-decimal value aborts
            // without inserting.
            if (prior_val == -1 && prior_col != "")
            {
                decimal max = -1;
                foreach (DataRow row in table.Select(parent_col + "=" + m_View.Accessor.FormatParam(parent_val)))
                {
                    if (!(row[prior_col] is decimal))
                    {
                        return;
                    }
                    if ((decimal)row[prior_col] > max)
                        max = (decimal)row[prior_col];
                }
                m_Val = max + 1;
                // parent_col receives the FormatParam output of parent_val, the same form used in
                // the filter above.
                defs = new DbColFill[] 
                    {
                        new DbColFill(parent_col, m_View.Accessor.FormatParam(parent_val)),
                        new DbColFill(prior_col, m_Val)
                    };
            }
            else
            {
                defs = new DbColFill[] 
                    {
                        new DbColFill(parent_col, m_View.Accessor.FormatParam(parent_val))
                    };
            }

            m_View.Accessor.Begin(m_Done);
            m_View.Accessor.Insert(table_name, key, defs);
            m_View.Accessor.End();
        }

        /// <summary>
        /// Deletes the selected grid row after closing the gap it leaves in val_col among rows of
        /// table with the same key. The accessor reads those rows first, and RemoveReadDone
        /// finishes the work.
        /// </summary>
        public void Remove(string table, string key, string insert_key, string key_col, string val_col)
        {
            m_ValCol = val_col;
            m_Table = table;
            m_Key = key;
            m_InsertKey = insert_key;
            m_KeyCol = key_col;

            m_View.Accessor.Begin(new WrapperVoidDel(RemoveReadDone));
            m_View.Accessor.ReadRows(table, key);
            m_View.Accessor.End();
        }

        private void RemoveReadDone()
        {
            DbDataTable table = m_View.Accessor.GetTable(m_Table);
            if (table == null)
                return;

            // The row deleted is the grid selection when the continuation runs, not when Remove
            // was called.
            DataRow row = m_Grid.GetSelectedRow();
            if (row == null)
                return;
            // Rows with the same key and a larger value move back by one, so removing 1 from
            // 0,1,2,3 leaves 0,1,2. An empty val_col skips renumbering. A non-decimal value stops
            // before the delete, and rows already decremented keep their new values.
            if (m_ValCol != "")
            {
                foreach (DataRow t_row in table.Select(
                    m_KeyCol + "=" + m_View.Accessor.FormatParam(m_Key)
                    + string.Format("AND {0}>{1}", m_ValCol, (decimal)row[m_ValCol])))
                {
                    if (!(t_row[m_ValCol] is decimal))
                    {
                        return;
                    }
                    t_row[m_ValCol] = (decimal)t_row[m_ValCol] - (decimal)1;
                    t_row.EndEdit();
                }
            }

            // The delete runs in its own batch with no continuation.
            m_View.Accessor.Begin(null);
            m_View.Accessor.Delete(row);
            m_View.Accessor.End();
        }


        public string Order
        {
            get
            {
                return m_Order;
            }
            set
            {
                m_Order = value;
            }
        }

        public void ChangeSelectedRowOrderUp()
        {
            // A SelectedRow of 0 (top) or -1 (none) cannot move up.
            int rowIndex = m_Grid.SelectedRow;
            if (rowIndex <= 0)
                return; // nothing changed

            ChangeSelectedRowOrder(rowIndex, rowIndex - 1);
        }
        public void ChangeSelectedRowOrderDown()
        {
            int rowIndex = m_Grid.SelectedRow;
            // ChangeSelectedRowOrder also stops when GetRow returns null for the neighbouring
            // index.
            int rowsCount = m_Grid.GetRowsCount();
            if (rowIndex >= rowsCount)
                return; // nothing changed

            ChangeSelectedRowOrder(rowIndex, rowIndex + 1);
        }

        // insert in the end and move the new row ahead of the selected row
        public void InsertAheadSelectedRow(string key)
        {
            InsertInTheEnd(key, InsertAheadSelectedRowDone, null);
        }

        // insert in the end and move the new row behind the selected row
        public void InsertBehindSelectedRow(string key)
        {
            InsertInTheEnd(key, InsertBehindSelectedRowDone, null);
        }

        /// <summary>
        /// Swaps the order values of the selected row and the row at rowToMoveIndex, so 5 and 4
        /// become 4 and 5. It then selects rowToMoveIndex so the selection follows the moved row. A
        /// missing parameter, Order column or row makes it a no-op.
        /// </summary>
        private void ChangeSelectedRowOrder(int rowIndex, int rowToMoveIndex)
        {
            DataView nPar = GetNeededPar(m_Par);
            if (nPar == null)
                return;

            if (m_Order == null)
                return;
            int columnIdx = nPar.Table.Columns.IndexOf(m_Order);
            if (columnIdx == -1)
                return;

            DataRow selectedRow = m_Grid.GetSelectedRow();
            if (selectedRow == null)
                return;

            DataRow rowToMove = m_Grid.GetRow(rowToMoveIndex);
            if (rowToMove == null)
                return;

            decimal tmp = (decimal) rowToMove[columnIdx];
            rowToMove[columnIdx] = selectedRow[columnIdx];
            selectedRow[columnIdx] = tmp;

            selectedRow.EndEdit();
            rowToMove.EndEdit();

            m_Grid.SetSelectedRow(rowToMoveIndex);
        }
        /// <summary>
        /// The new row's order value is the grid's last row value plus one, so a last value of 7
        /// gives 8. It is 0 when Order is unset or unknown, or when the grid is empty. done and
        /// on_insert go to Accessor.Begin unchanged.
        /// </summary>
        public void InsertInTheEnd(string key, WrapperVoidDel done, WrapperDataRowDel on_insert)
        {
            DataView nPar = GetNeededPar(m_Par);
            if (nPar == null)
                return;

            // Get the position
            decimal position = 0;
            if (m_Order != null)
            {
                int columnIdx = nPar.Table.Columns.IndexOf(m_Order);
                if (columnIdx != -1)
                {
                    int rowsCount = m_Grid.GetRowsCount();
                    if (rowsCount > 0)
                    {
                        DataRow lastRow = m_Grid.GetRow(rowsCount - 1);
                        if (lastRow != null)
                        {
                            position = (decimal)lastRow[columnIdx] + 1;
                        }
                    }
                }
            }

            m_View.Accessor.Begin(done, on_insert);
            if (m_Order != null)
                m_View.Accessor.Insert(nPar.Table.TableName, key, new DbColFill(m_Order, position));
            else
                m_View.Accessor.Insert(nPar.Table.TableName, key);
            m_View.Accessor.End();
        }

        // called in done
        private void InsertAheadSelectedRowDone()
        {
            // Runs after InsertInTheEnd placed the new row last. It walks upward from the last
            // index, swapping each row's order value with the row above, until it reaches the
            // selected index. Example: with 5 rows and selection 2 it swaps pairs (4,3) and (3,2),
            // then selects 2, so the new row sits ahead of the previously selected row.
            DataView nPar = GetNeededPar(m_Par);
            if (nPar == null)
                return;

            if (m_Order == null)
                return;
            int columnIdx = nPar.Table.Columns.IndexOf(m_Order);
            if (columnIdx == -1)
                return;

            // With one row or none the loop is skipped, and index i+1 is selected.
            int i = nPar.Count - 1;
            if (i > 0)
            {
                while (true)
                {
                    // Last row
                    DataRow row = m_Grid.GetRow(i--);
                    if (row == null || i < m_Grid.SelectedRow)
                        break; 

                    DataRow rowPrev = m_Grid.GetRow(i);
                    if (rowPrev == null)
                        break;

                    decimal tmp = (decimal)rowPrev[columnIdx];
                    rowPrev[columnIdx] = row[columnIdx];
                    row[columnIdx] = tmp;

                    row.EndEdit();
                    rowPrev.EndEdit();
                }                
            }
            m_Grid.SetSelectedRow(i + 1);
        }
        // called in done
        private void InsertBehindSelectedRowDone()
        {
            // Same walk as InsertAheadSelectedRowDone, but it stops one step earlier because the
            // test is i <= SelectedRow. With 5 rows and selection 2 only (4,3) is swapped and
            // index 3 is selected, just behind the selected row.
            DataView nPar = GetNeededPar(m_Par);
            if (nPar == null)
                return;

            if (m_Order == null)
                return;
            int columnIdx = nPar.Table.Columns.IndexOf(m_Order);
            if (columnIdx == -1)
                return;

            int i = nPar.Count - 1;
            if (i > 0)
            {
                while (true)
                {
                    // Last row
                    DataRow row = m_Grid.GetRow(i--);
                    if (row == null || i <= m_Grid.SelectedRow)
                        break;

                    DataRow rowPrev = m_Grid.GetRow(i);
                    if (rowPrev == null)
                        break;

                    decimal tmp = (decimal)rowPrev[columnIdx];
                    rowPrev[columnIdx] = row[columnIdx];
                    row[columnIdx] = tmp;

                    row.EndEdit();
                    rowPrev.EndEdit();
                }
            }
            m_Grid.SetSelectedRow(i + 1);
        }

        public void InsertRow(string key)
        {
            // Inserts into the parameter's table; InsertRowDone then selects the last row of the
            // grid's view.
            DataView nPar = GetNeededPar(m_Par);
            if (nPar == null)
                return;
            m_View.Accessor.Begin(new WrapperVoidDel(InsertRowDone));
            m_View.Accessor.Insert(nPar.Table.TableName, key);
            m_View.Accessor.End();
        }
        public void InsertRow(string key, params DbColFill[] def)
        {
            DataView nPar = GetNeededPar(m_Par);
            if (nPar == null)
                return;
            m_View.Accessor.Begin(new WrapperVoidDel(InsertRowDone));
            m_View.Accessor.Insert(nPar.Table.TableName, key, def);
            m_View.Accessor.End();
        }

        public String GetUnicateColumnName(string column)
        {
            // Asks for a name in a DbStdName dialog and returns it only if no row of the parameter
            // table already has it in column. Cancel returns null, and a duplicate returns null
            // after an error box.
            DataView nPar = GetNeededPar(m_Par);
            if (nPar == null)
                return null;

            DbStdName frm = new DbStdName();
            frm.Text = National.GetText("COMMON_TITLE");
            if (frm.ShowDialog() != DialogResult.OK)
                return null;

            // Single quotes are doubled so the text stays one literal in the DataTable.Select
            // filter; matching follows the table's CaseSensitive setting.
            if (nPar.Table.Select(column + "='" + frm.textBox1.Text.Replace("'", "''") + "'").Length >= 1)
            {
                DbMessageBox error = new DbMessageBox("COMMON_TITLE_EXIST", "COMMON_ERROR", true);
                error.ShowDialog();
                return null;
            }
            return frm.textBox1.Text;
        }
        public void InsertUnicateNameRow(string key, string column)
        {
            DataView nPar = GetNeededPar(m_Par);
            if (nPar == null)
                return;
            string text = GetUnicateColumnName(column);
            if (text == null)
                return;
            m_View.Accessor.Begin(new WrapperVoidDel(InsertRowDone));
            m_View.Accessor.Insert(nPar.Table.TableName, key, new DbColFill(column, text));
            m_View.Accessor.End();
        }

        public void InsertRowDone()
        {
            // An empty view leaves the selection unchanged.
            if (m_Grid.DataView.Count > 0)
                m_Grid.SelectedRow = m_Grid.DataView.Count - 1;
        }

        public void RenameSelectedRow(string column)
        {
            // Writes the new name straight into the row without going through the accessor.
            // Keeping the current name is rejected as a duplicate, because the row itself matches.
            DataRow row = m_Grid.GetSelectedRow();
            if (row == null)
                return;

            int idx = row.Table.Columns.IndexOf(column);
            if (idx < 0)
                return;

            string name = GetUnicateColumnName(column);
            if (name != null)
                row[idx] = name;
        }

        public void RemoveSelectedRow()
        {
            RemoveSelectedRow(null);
        }

        public void RemoveSelectedRow(WrapperVoidDel Done)
        {
            DataRow row = m_Grid.GetSelectedRow();
            if (row == null)
                return;
            // Before deleting, each following row takes the order value of the row before it,
            // which closes the gap: values 0,1,2,3 with index 1 selected become 0, 1 and 2 for the
            // rows that remain. Shifting stops at the first index for which GetRow returns null.
            DataView nPar = GetNeededPar(m_Par);

            if (nPar != null && m_Order != null)
            {
                int colIdx = nPar.Table.Columns.IndexOf(m_Order);
                if (colIdx != -1)
                {            
                    int rowIndex = m_Grid.SelectedRow;
                    if (rowIndex != -1)
                    {
                        decimal carry = (decimal) row[colIdx];
                        while (true)
                        {
                            DataRow nextRow = m_Grid.GetRow(++rowIndex);
                            if (nextRow == null)
                                break;
                            decimal tmp = (decimal) nextRow[colIdx];
                            nextRow[colIdx] = carry;
                            carry = tmp;
                        }
                    }
                }
            }

            m_View.Accessor.Begin(Done);
            m_View.Accessor.Delete(row);
            m_View.Accessor.End();
        }

        public void RemoveAll()
        {
            // Deletes every row of the parameter table, not only those in the filtered view, in a
            // single accessor batch with no continuation.
            m_View.Accessor.Begin(null);
            DataView DbPar = GetNeededPar(m_Par);
            if (DbPar != null)
            {
                foreach (DataRow row in DbPar.Table.Rows)
                {
                    m_View.Accessor.Delete(row);
                }
            }
            m_View.Accessor.End();
        }


        private void m_Grid_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_Order == null)
                return;
            if (!m_Grid.IsInDataArea(e.Location)) // don't move padding
                return;
            // Dragging starts only on a left-button move after a MouseDown that captured a row;
            // the cursor is switched and m_Moving is set.
            if (e.Button == System.Windows.Forms.MouseButtons.Left
                && m_MoveRow != null)
            {
                // The drag cursor is built once and reused while dragging.
                if (m_DragCursor == null)
                    using (var bmp = Resources.drag.ToBitmap())
                        m_DragCursor = new System.Windows.Forms.Cursor(bmp.GetHicon());
                Cursor cur = m_DragCursor;
                m_Grid.Cursor = cur;
                m_Moving = true;
            }
        }

        private void m_Grid_MouseUp(object sender, MouseEventArgs e)
        {
            if (m_Order == null)        
                return;
            // A release outside the data area returns before the cursor is restored. A release on
            // no row, on the same row or without a move leaves m_MoveRow set.
            if (!m_Grid.IsInDataArea(e.Location)) // don't move padding
                return;

            m_Grid.Cursor = System.Windows.Forms.Cursors.Default;

            DataRow row = m_Grid.GetRowMouseAt(e.Y);
            if (row == null || m_MoveRow == null || row == m_MoveRow
                || !m_Moving)
            {
                return; // no rows were changed
            }
            m_Moving = false;

            decimal target = (decimal)row[m_Order];
            List<DataRow> changedRows = new List<DataRow>();
            DataRow[] rows = m_Grid.GetRows();

            // Dragging up: rows from the target value to the dragged value move one place later
            // (+1), and the dragged row takes the target value. Example: with values 0..4,
            // dragging 3 onto 1 turns 1,2 into 2,3 and 3 into 1.
            if ((decimal)m_MoveRow[m_Order] > target)
            {
                foreach (DataRow dataRow in rows)
                {
                    if ((decimal)dataRow[m_Order] >= target
                        && (decimal)dataRow[m_Order] <= (decimal)m_MoveRow[m_Order])
                    {
                        changedRows.Add(dataRow);
                    }
                }
                if (changedRows.Count < 1)
                    return;
                foreach (DataRow dataRow in changedRows)
                {
                    if (dataRow == m_MoveRow)
                        dataRow[m_Order] = target;
                    else
                        dataRow[m_Order] = (decimal)dataRow[m_Order] + (decimal)1;
                }
            }
            else
            {
                // Dragging down mirrors this: values from the dragged one up to the target drop by
                // one. Example: dragging 1 onto 3 turns 2,3 into 1,2 and 1 into 3.
                foreach (DataRow dataRow in rows)
                {
                    if ((decimal)dataRow[m_Order] >= (decimal)m_MoveRow[m_Order]
                        && (decimal)dataRow[m_Order] <= target)
                    {
                        changedRows.Add(dataRow);
                    }
                }
                if (changedRows.Count < 1)
                    return;
                foreach (DataRow dataRow in changedRows)
                {
                    if (dataRow == m_MoveRow)
                        dataRow[m_Order] = target;
                    else
                        dataRow[m_Order] = (decimal)dataRow[m_Order] - (decimal)1;
                }
            }
            // EndEdit runs only after all the values are set.
            foreach (DataRow dataRow in changedRows)
            {
                dataRow.EndEdit();
            }
            m_MoveRow = null;
        }

        private void m_Grid_MouseDown(object sender, MouseEventArgs e)
        {
            if (m_Order == null)
                return;
            // No drag starts while the grid's combo box is visible; otherwise the pressed row is
            // remembered and m_Moving is reset.
            if (m_Grid.GetComboBox().Visible)
                return;
            if (!m_Grid.IsInDataArea(e.Location)) // don't move padding
                return;

            m_MoveRow = m_Grid.GetRowMouseDown();
            m_Moving = false;
        }

        private void m_Grid_ComboBoxPopulated(object sender, EventArgs e)
        {
            // Clearing the pending drag row keeps a combo box being populated from leading into a
            // row move.
            m_MoveRow = null;
        }

        public void AddRefillPar(int Par, params DbAssignColumn[] Columns)
        {
            // Registers with the view a DbAssignFastDataGridRefill that repaints this grid when
            // the given parameter's data is set.
            GetView().AddAssign(new DbAssignFastDataGridRefill(this, Par, Columns));
        }
        public void AddRefillPar(int Par, string Column, Type type)
        {
            AddRefillPar(Par, new DbAssignColumn(Column, type));
        }
    }
}
