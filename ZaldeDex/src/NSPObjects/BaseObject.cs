using System;
using System.Data;
using System.Reflection;
using ZaldeDex.Common;

namespace ZaldeDex.NSPObjects
{
    /// <summary>
    /// A row object whose columns are read through the static int fields of T (column positions
    /// set by IndicesFiller). The id is the column of the T field marked IndicesIdAttribute.
    /// </summary>
    public class BaseObject<T> : IBaseObject
    {
        private static readonly FieldInfo s_idField = FindIdField();

        public BaseObject()
        {
        }

        public BaseObject(DataRow row)
        {
            Data = row;
        }

        public DataRow Data { get; set; }

        /// <summary>
        /// Reads the id column, from the Original version for a deleted row. Positions still at -1
        /// are filled from the row's table first. A T without a marked field, or a null row, gives
        /// -1.
        /// </summary>
        public virtual decimal _Id
        {
            get
            {
                if (Data == null || s_idField == null)
                    return -1;
                int index = (int)s_idField.GetValue(null);
                if (index < 0)
                    index = IndicesFiller.Fill(Data.Table, typeof(T));
                if (index < 0)
                    return -1;
                return Data.GetDecimal(index);
            }
        }

        /// <summary>
        /// True while the object has a row that is still part of its table.
        /// </summary>
        public virtual bool IsValid
        {
            get { return Data != null && Data.RowState != DataRowState.Detached && Data.RowState != DataRowState.Deleted; }
        }

        private static FieldInfo FindIdField()
        {
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Static | BindingFlags.Public))
            {
                if (field.FieldType == typeof(int) && field.GetCustomAttributes(typeof(IndicesIdAttribute), true).Length == 1)
                    return field;
            }
            return null;
        }
    }
}
