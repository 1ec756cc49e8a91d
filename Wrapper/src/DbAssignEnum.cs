/*
 * Binds a list of selectable items, built by a chain of fillers, to an optional column in the
 * first row of parameter 0 and to named provided parameters of the view. SetData rebuilds the
 * items from the fillers when needed. It then picks the item to select from the bound column, a
 * pending value or the previous selection, and applies it through SelectItemInt while m_Change is
 * set, so selection and SetData do not re-enter each other. A selection writes its value back into
 * the column, lets the item's filler set the provided parameters or clears them, and raises
 * ValueChanged. Insert and Delete go through the view's accessor, while Rename edits the row in
 * place; new and renamed names come from a dialog that rejects duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using CommonUtils;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Windows.Controls.Primitives;
using Microsoft.Win32;
using System.Windows;
using System.Timers;

namespace Wrapper
{
    /// <summary>
    /// Derived classes must supply the item list through SetCollection before SetData or any
    /// selection or lookup method runs, since all of them iterate m_Collection.
    /// </summary>
    public class DbAssignEnum : DbAssignCommon
    {
        /// <summary>
        /// Pending value to select: the next SetData consumes it once when no column is bound, then
        /// clears it whether or not an item matched.
        /// </summary>
        protected object m_SelectedValue;
        DbAssignEnumItem m_SelectedItem;
        bool m_Disabled;
        protected List<DbAssignEnumFiller> m_Fillers;
        protected List<string> m_ProvidedPars;
        /// <summary>
        /// Re-entrancy guard: while it is true, SetData and the SelectedItem setter return at once,
        /// so writes to the column and provided parameters made during a selection do not trigger
        /// another selection.
        /// </summary>
        protected bool m_Change;
        protected System.Collections.IList m_Collection;
        protected DbAssignEnumItem SelectedItem
        {
            get
            {
                return m_SelectedItem;
            }
            set
            {
                // The setter raises UserValueChanged before ValueChanged, then writes the value
                // back under the guard; unlike SelectItemInt it does not call the SelectItem hook.
                if (m_Change)
                    return;
                m_SelectedItem = value;
                object val = m_SelectedItem == null ? null : m_SelectedItem.m_Value;
                if (UserValueChanged != null)
                    UserValueChanged(val);
                if (ValueChanged != null)
                    ValueChanged(val);

                m_Change = true;                
                UpdateSelected();
                UpdateProvided();
                m_Change = false;
            }
        }
        public event WrapperObjectDel ValueChanged;
        public event WrapperObjectDel UserValueChanged;
        int m_Par;
        protected string m_Column;
        public bool Disabled
        {
            get
            {
                return m_Disabled;
            }
            set
            {
                m_Disabled = value;
            }
        }

        public DbAssignEnum(DbBasicView view, Control caption)
            : base(view)
        {
            AddControl(caption);
            m_Fillers = new List<DbAssignEnumFiller>();
        }

        public DbAssignEnum(DbBasicView view, Control caption, object selected_value)
            : base(view)
        {
            m_SelectedValue = selected_value;
            AddControl(caption);
            m_Fillers = new List<DbAssignEnumFiller>();
        }

        public DbAssignEnum(DbBasicView view, Control caption, int par, string column)
            : base(view)
        {
            m_Column = column;
            m_Par = par;
            // Registers par for this binding; with m_Column set, SetData reads this column and
            // UpdateSelected writes it, both in the first row of parameter 0.
            AddPar(par, false, column, typeof(object));
            AddControl(caption);
            m_Fillers = new List<DbAssignEnumFiller>();
        }

        protected void SetCollection(System.Collections.IList collection)
        {
            m_Collection = collection;
        }

        public string GetColumn()
        {
            return m_Column;
        }

        public void SetAccessible(bool val)
        {
            Accessible = val;
        }

        /// <summary>
        /// These names can be declared only once, must be non-empty, and can only be added before
        /// any filler exists; CheckProvidedParsCount compares a count of values against this
        /// declaration.
        /// </summary>
        public void AddProvidedPars(params string[] pars)
        {
            if (m_ProvidedPars != null)
                throw new SystemException("Already added provided parameters");
            if (pars.Length == 0)
                throw new SystemException("At least one provided parameter must be provided");
            if (m_Fillers.Count != 0)
                throw new SystemException("Provided parameters must be added before adding any filler");

            m_ProvidedPars = new List<string>();
            foreach (string par in pars)
                m_ProvidedPars.Add(par);
        }

        /// <summary>
        /// Passes when the count equals the number of declared names, or is zero when none were
        /// declared; for example, two declared names and three values throws.
        /// </summary>
        public void CheckProvidedParsCount(int count)
        {
            if (m_ProvidedPars == null)
            {
                if (count != 0)
                    throw new SystemException("Provided pars values must match provided pars declaration");
            }
            else if (m_ProvidedPars.Count != count)
                throw new SystemException("Provided pars values must match provided pars declaration");
        }

        public void AddFiller(DbAssignEnumFiller filler)
        {
            m_Fillers.Add(filler);
	    }

        public DbAssignEnumFillerConst AddConstFiller(object value, string text, bool localized, params object[] provided)
        {
            DbAssignEnumFillerConst filler = new DbAssignEnumFillerConst(this, value, text, localized, provided);
            AddFiller(filler);
            return filler;
        }

        public DbAssignEnumFillerPar AddParFiller(int par, string column_value, string column_text, params string[] provided)
        {
            DbAssignEnumFillerPar filler = new DbAssignEnumFillerPar(this, par, column_value, column_text, provided);
            AddFiller(filler);
            return filler;
        }

        public DbAssignEnumFillerPar AddParFiller(int par, string column_value, string column_text, bool check_type, params string[] provided)
        {
            DbAssignEnumFillerPar filler = new DbAssignEnumFillerPar(this, par, column_value, column_text, check_type, provided);
            AddFiller(filler);
            return filler;
        }

        public DbAssignEnumCombinedFillerPar AddParCombinedFiller(int par, string column_value, string columns_text, string text_format, bool check_type, params string[] provided)
        {
            DbAssignEnumCombinedFillerPar filler = new DbAssignEnumCombinedFillerPar(this, par, column_value, columns_text, text_format, check_type, provided);
            AddFiller(filler);
            return filler;
        }

        public DbAssignEnumFillerEnum AddEnumFiller(string enum_name, string localized_prefix, params DbAssignEnumFillerEnum.ProvType[] provided)
        {
            DbAssignEnumFillerEnum filler = new DbAssignEnumFillerEnum(this, enum_name, localized_prefix,provided);
            AddFiller(filler);
            return filler;
        }

        /// <summary>
        /// A missing enum adds nothing. Each value is cast to decimal, so later lookups by Equals
        /// match only decimals: SelectValue(3m) finds the item, but SelectValue(3) with an int does
        /// not.
        /// </summary>
        public void AddConstFillersFromEnumValue(string EnumName, bool localize, string prefix)
        {
            DbEnum Enum = DbMain.GetEnumByName(EnumName);
            if (Enum == null)
                return;
            foreach (DbEnumItem i in Enum.Items)
                AddConstFiller((decimal)i.Value, prefix + i.Name, localize);
        }

        protected virtual void SelectItem()
        {}
        
        /// <summary>
        /// Looks up the item by Equals. With a bound column and a match, the value goes into the
        /// column and ValueChanged is not raised here; otherwise ValueChanged reports the value or
        /// null. This path does not update provided parameters.
        /// </summary>
        public void SetSelectedValue(object value)
        {
            if (value == null)
                m_SelectedItem = null;
            else
            {
                m_SelectedItem = null;
                foreach (DbAssignEnumItem item in m_Collection)
                    if (value.Equals(item.m_Value))
                    {
                        m_SelectedItem = item;
                        break;
                    }
            }
            if ((m_Column == null || m_SelectedItem == null) && ValueChanged != null)
                ValueChanged(m_SelectedItem == null ? null : m_SelectedItem.m_Value);
            else
                UpdateSelected();
        }

        public object GetSelectedValue()
        {
            if (m_SelectedItem != null)
                return m_SelectedItem.m_Value;
            else
                return null;
        }

        /// <summary>
        /// Texts are translated only when the item is marked localized and a localized text is
        /// requested.
        /// </summary>
        public string GetSelectedText(bool localized)
        {
            if (m_SelectedItem != null)
            {
                if (m_SelectedItem.m_Localized)
                {
                    if (localized)
                        return National.GetText(m_SelectedItem.m_Text);
                    else
                        return m_SelectedItem.m_Text;
                }
                else
                    return m_SelectedItem.m_Text;
            }
            else
                return null;
        }
        
        /// <summary>
        /// Stored for the next SetData, which selects it only when no column is bound.
        /// </summary>
        public void SetSelectedNewValue(object value)
        {
            m_SelectedValue = value;
        }

        public DataRow GetSelectedRow()
        {
            if (m_SelectedItem != null)
                return m_SelectedItem.GetRow();
            else
                return null;
        }

        /// <summary>
        /// Returns null for an out-of-range index, a non-item entry, an item without a row, or a
        /// deleted or detached row, so callers get only live rows.
        /// </summary>
        public DataRow GetRow(int index)
        {
            if (index < 0 || index >= m_Collection.Count)
                return null;
            DbAssignEnumItem item = m_Collection[index] as DbAssignEnumItem;
            if (item != null && item.GetRow() != null && item.GetRow().RowState != DataRowState.Deleted && item.GetRow().RowState != DataRowState.Detached)
                return item.GetRow();
            return null;
        }

        public int GetItemsCount()
        {
            return m_Collection.Count;
        }
        
        /// <summary>
        /// Matches by reference; with no match the selection is cleared and ValueChanged(null) is
        /// raised without writing the column.
        /// </summary>
        public void SelectRow(DataRow row)
        {
            foreach (DbAssignEnumItem item in m_Collection)
                if (item.GetRow() == row)
                {
                    SelectItemInt(item);
                    UpdateSelected();
                    return;
                }
            SelectItemInt(null);
        }

        /// <summary>
        /// Items with null values are skipped, so a null argument clears the selection.
        /// </summary>
        public void SelectValue(object value)
        {
            foreach (DbAssignEnumItem item in m_Collection)
                if (item.m_Value != null && item.m_Value.Equals(value))
                {
                    SelectItemInt(item);
                    UpdateSelected();
                    return;
                }
            SelectItemInt(null);
        }

        /// <summary>
        /// Returns the par of the first filler, cast to the par filler type; returns null when
        /// there are no fillers.
        /// </summary>
        public DataView GetFirstParItemPar()
        {
            foreach (DbAssignEnumFiller f in m_Fillers)
                return ((DbAssignEnumFillerPar)f).GetPar();
            return null;            
        }

        /// <summary>
        /// Runs when the insert batch from _Insert finishes. If the table has the insert column, it
        /// stores the chosen name in the new row, lets the caller's delegate adjust the row, and
        /// ends the edit. It then selects the item whose filler data is that row, if one exists.
        /// </summary>
        void InsertDone()
        {
            if (m_View.Accessor.m_LastInserted == null)
                return;
            if (m_View.Accessor.m_LastInserted.Table.Columns.IndexOf(m_InsertColumn) != -1)
                m_View.Accessor.m_LastInserted[m_InsertColumn] = m_InsertName;
            if (m_InsertDone != null)
                m_InsertDone(m_View.Accessor.m_LastInserted);
            m_View.Accessor.m_LastInserted.EndEdit();
            DataRow filler_data = m_View.Accessor.m_LastInserted;
            foreach (DbAssignEnumItem item in m_Collection)
                if (item.m_FillerData != null && item.m_FillerData.Equals(filler_data))
                {
                    SelectItemInt(item);
                    UpdateSelected();
                    return;
                }
        }

        /// <summary>
        /// Shows the name dialog again until the entered text matches no row of the first filler's
        /// table in that column, and returns null on cancel. The text passes through
        /// FormatSelectString before being joined into the column=value filter.
        /// </summary>
        public string GetUnicateName(string column, string text)
        {
            DataView par = GetFirstParItemPar();
            if (par == null)
                return null;
            DbStdName stdname = new DbStdName();
            stdname.Text = National.GetText(text);
            bool bad_name = false;
            string last_name = "";
            string rows;
            do
            {
                if (stdname.ShowDialog(bad_name, last_name) != DialogResult.OK)
                    return null;
                rows = DbAccessor.FormatSelectString(stdname.textBox1.Text);
            } while (par.Table.Select(column + "=" + rows).Length != 0);            
            return stdname.textBox1.Text;
        }

        /// <summary>
        /// Works like GetUnicateName, but after a taken name it reopens the dialog flagged with the
        /// rejected text; cancel returns null.
        /// </summary>
        public string GetName(string column, string text)
        {
            DataView par = GetFirstParItemPar();
            if (par == null)
                return null;
            DbStdName stdname = new DbStdName();
            stdname.Text = National.GetText(text);
            bool bad_name = false;
            string last_name = "";
            while (true)
            {
                if (stdname.ShowDialog(bad_name, last_name) != DialogResult.OK)
                    break;
                string s = DbAccessor.FormatSelectString(stdname.textBox1.Text);
                if (par.Table.Select(column + "=" + s).Length == 0)
                    return stdname.textBox1.Text;
                bad_name = true;
                last_name = stdname.textBox1.Text;
            }
            return null;
        }

        string m_InsertName = null;
        string m_InsertColumn = null;
        protected WrapperDataRowDel m_InsertDone = null;

        /// <summary>
        /// Does nothing when no filler par exists or the user cancels. Otherwise the insert runs
        /// between Begin and End, so InsertDone fires with the new row.
        /// </summary>
        void _Insert(string column, string key, string text, WrapperDataRowDel insertDone, params DbColFill[] def)
        {
            DataView par = GetFirstParItemPar();
            if (par == null)
                return;

            m_InsertName = GetName(column, text);
            if (m_InsertName != null)
            {
                m_InsertColumn = column;
                m_InsertDone = insertDone;
                m_View.Accessor.Begin(InsertDone);
                m_View.Accessor.Insert(par.Table.TableName, key, def);
                m_View.Accessor.End();
            }
        }

        public void Insert(string column, string key, string text, params DbColFill[] def)
        {
            _Insert(column, key, text, null, def);
        }

        public void Insert(string column, string key, string text, WrapperDataRowDel insertDone, params DbColFill[] def)
        {
            _Insert(column, key, text, insertDone, def);
        }

        /// <summary>
        /// Only string or DBNull values in the column are renamed. Uniqueness is checked against
        /// the rows of parameter m_Par other than the row itself, comparing ToString text exactly,
        /// so "a" and "A" count as different.
        /// </summary>
        public void Rename(string column, string text)
        {
            DataRow row = GetSelectedRow();
            if (row == null)
                return;
            int col = row.Table.Columns.IndexOf(column);
            if (col < 0)
                return;
            if (!(row[col] is string) && row[col].GetType() != typeof(System.DBNull))
                return; 
            
            DbStdName stdname = new DbStdName();
            stdname.Text = National.GetText(text);
            bool bad_name = false;
            string last_name = row[col].GetType() != typeof(System.DBNull) ? (string)row[col] : "";
            while (true)
            {
                if (stdname.ShowDialog(bad_name, last_name) != DialogResult.OK)
                    return;
                // Reset so that the dialog flags only a clash found on this pass.
                bad_name = false;
                DataView par = GetPar(m_Par);
                if (par == null)
                    return;
                foreach (DataRowView r in par)
                    if (r[column].ToString() == stdname.textBox1.Text  && row != r.Row)
                    {
                        bad_name = true;
                        break;
                    }
                if (!bad_name)
                {
                    row[col] = stdname.textBox1.Text;
                    row.EndEdit();
                    return;
                }
            }
        }

        /// <summary>
        /// The optional callback is handed to Begin, so it runs when the accessor finishes the
        /// delete batch.
        /// </summary>
        public void Delete(Action done = null)
        {
            DataRow row = GetSelectedRow();
            if (row == null)
                return;
            m_View.Accessor.Begin(() => { if (done != null) done(); });
            m_View.Accessor.Delete(row);            
            m_View.Accessor.End();
        }

        /// <summary>
        /// All deletions share one Begin/End batch; items whose filler data is not a DataRow are
        /// skipped.
        /// </summary>
        public void DeleteAll()
        {
            m_View.Accessor.Begin();
            foreach (DbAssignEnumItem item in m_Collection)
            {
                DataRow row = item.m_FillerData as DataRow;
                if (row != null)
                    m_View.Accessor.Delete(row);
            }
            m_View.Accessor.End();
        }

        /// <summary>
        /// Sets the field directly, bypassing the setter's guard and UserValueChanged. It then
        /// updates provided parameters, runs the SelectItem hook and raises ValueChanged with the
        /// item's value or null.
        /// </summary>
        protected void SelectItemInt(DbAssignEnumItem item)
        {
            m_SelectedItem = item;
            UpdateProvided();
            SelectItem();
            if (ValueChanged != null)
                if (item != null)
                    ValueChanged(item.m_Value);
                else
                    ValueChanged(null);
        }

        /// <summary>
        /// Writes the selected value into the bound column of the first row of parameter 0 and ends
        /// the edit; skipped when there is no column, no selection, a null value or no rows.
        /// </summary>
        private void UpdateSelected()
        {
            if (m_Column != null && m_SelectedItem != null)
            {
                DataView par = GetPar(0);
                if (par != null && par.Count > 0 && m_SelectedItem.m_Value != null)
                {
                    par[0][m_Column] = m_SelectedItem.m_Value;
                    par[0].EndEdit();
                }
            }
        }

        /// <summary>
        /// The pending value is cleared even when nothing matches, so a value missing from the
        /// refilled list is dropped, not retried.
        /// </summary>
        DbAssignEnumItem SelectValueInt()
        {
            foreach (DbAssignEnumItem item in m_Collection)
                if (item.m_Value.Equals(m_SelectedValue))
                {                    
                    m_SelectedValue = null;
                    return item;
                }
            m_SelectedValue = null;
            return null;
        }

        /// <summary>
        /// The selected item's filler gets the first chance to set the provided parameters. With no
        /// selection, no filler, or a false result, each provided parameter is set to null inside
        /// one ProvidedUpdateBegin/End block.
        /// </summary>
        private void UpdateProvided()
        {
            if (m_ProvidedPars == null)
                return;
            bool updated = false;
            if (m_SelectedItem != null && m_SelectedItem.m_Filler != null)
                updated = m_SelectedItem.m_Filler.SetProvidedPars(m_ProvidedPars, m_SelectedItem);
            if (!updated)
            {
                m_View.ProvidedUpdateBegin();
                foreach (string p in m_ProvidedPars)
                    m_View.SetProvidedPar(p, null);
                m_View.ProvidedUpdateEnd();
            }
        }

        public override sealed void SetData(SetDataEvent e)
        {
            if (m_Change)
                return;

            // A disabled binding only marks the control inaccessible and keeps its old items and
            // selection.
            if (Disabled)
            {
                Accessible = false;
                return;
            }

            DbAssignEnumItem item = null;
            // The items are rebuilt when no column is bound or GetParFromEvent returns nonzero;
            // otherwise the existing items are kept and only the selection is recomputed.
            if (m_Column == null || GetParFromEvent(e) != 0)
            {
                m_Collection.Clear();

                foreach (DbAssignEnumFiller f in m_Fillers)
                    f.Fill(m_Collection);
            }
            if (m_Column != null)
            {                
                DataView par = GetPar(0);
                if (par == null || par.Count == 0)
                    return;

                object column_value = par[0][m_Column];
                // A missing column value is an error, not an empty selection; for example, DBNull
                // in the column throws.
                if (column_value == null || column_value.GetType() == typeof(System.DBNull))
                    throw new SystemException("Parameter not loaded");

                // If no item equals the column value, item stays null and the selection is
                // cleared.
                foreach (DbAssignEnumItem i in m_Collection)
                    if (column_value.Equals(i.m_Value))
                    {
                        item = i;
                        break;
                    }
            }
            else if (m_SelectedValue != null)
                item = SelectValueInt();
            else if (m_SelectedItem != null)
            {
                foreach (DbAssignEnumItem i in m_Collection)
                {
                    // After a refill the old item object is gone, so the previous selection is
                    // found again by equal filler data, for example the same DataRow.
                    if (m_SelectedItem == i || (m_SelectedItem.m_FillerData != null && m_SelectedItem.m_FillerData.Equals(i.m_FillerData)))
                    {
                        item = i;
                        break;
                    }
                }
            }
            // Guarded so that the column write and the ValueChanged handlers cannot re-enter
            // SetData.
            m_Change = true;
            SelectItemInt(item);
            m_Change = false;
        }
    }
}
