using System;
using System.Data;

namespace Wrapper
{
    /// <summary>
    /// Holds the current row of one table for a control: SetData takes a changed row and raises
    /// DataChanged (with IsChangingFromDb set, so the control does not write the values it shows
    /// back), SafeRowSet writes a column of the row when it can be written and differs.
    /// </summary>
    public class DbRowHolder
    {
        DataRow m_Row;
        bool m_ChangingFromDb;

        public event EventHandler DataChanged;

        public DataRow Row
        {
            get { return m_Row; }
        }

        public bool IsChangingFromDb
        {
            get { return m_ChangingFromDb; }
        }

        public void SetData(DataRow row)
        {
            m_Row = row;
            if (row == null || DataChanged == null)
                return;
            m_ChangingFromDb = true;
            try
            {
                DataChanged(this, EventArgs.Empty);
            }
            finally
            {
                m_ChangingFromDb = false;
            }
        }

        /// <summary>
        /// Writes value to column index of the row; nothing while the row is being shown, or is
        /// missing, deleted or detached, or already holds the value.
        /// </summary>
        public void SafeRowSet(int index, object value)
        {
            if (m_ChangingFromDb || m_Row == null)
                return;
            if (m_Row.RowState == DataRowState.Deleted || m_Row.RowState == DataRowState.Detached)
                return;
            if (index < 0 || index >= m_Row.Table.Columns.Count)
                return;
            object val = value ?? DBNull.Value;
            Type type = m_Row.Table.Columns[index].DataType;
            if (val != DBNull.Value && val.GetType() != type)
                val = Convert.ChangeType(val, type);
            if (Equals(m_Row[index], val))
                return;
            m_Row[index] = val;
            m_Row.EndEdit();
        }
    }
}
