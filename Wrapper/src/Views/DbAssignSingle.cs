using System;
using System.Data;
using System.Windows.Forms;

namespace Wrapper
{
    /// <summary>
    /// Binder of one column of the first row of a needed parameter. FillControl shows Value,
    /// ClearControl empties the controls while there is no row; setting Value writes the column
    /// back into the row (which raises the table's change events).
    /// </summary>
    public abstract class DbAssignSingle : DbAssignCommon
    {
        protected string m_Column;
        protected Type m_Type;
        protected int m_ParIdx;
        bool m_Writing;

        protected DbAssignSingle(IDbCommonView view, Control caption, int par, string column, Type type)
            : base(view)
        {
            m_Column = column;
            m_Type = type ?? typeof(object);
            m_ParIdx = AddPar(par, true, column, m_Type);
        }

        protected DataRow GetRow()
        {
            DataView dv = GetPar(m_ParIdx);
            if (dv == null || dv.Count == 0)
                return null;
            return dv[0].Row;
        }

        /// <summary>
        /// The column of the row; null while there is no row.
        /// </summary>
        public object Value
        {
            get
            {
                DataRow row = GetRow();
                return row == null ? null : row[m_Column];
            }
            set
            {
                DataRow row = GetRow();
                if (row == null)
                    return;
                object val = value ?? DBNull.Value;
                if (val != DBNull.Value && row.Table.Columns[m_Column].DataType != val.GetType())
                    val = Convert.ChangeType(val, row.Table.Columns[m_Column].DataType);
                if (Equals(row[m_Column], val))
                    return;
                m_Writing = true;
                try
                {
                    row[m_Column] = val;
                    row.EndEdit();
                }
                finally
                {
                    m_Writing = false;
                }
            }
        }

        public override void SetData(SetDataEvent e)
        {
            if (m_Writing)
                return;
            if (GetRow() == null)
            {
                Accessible = false;
                ClearControl();
            }
            else
            {
                Accessible = true;
                FillControl();
            }
        }

        protected abstract void FillControl();

        protected abstract void ClearControl();
    }
}
