using System;

namespace Wrapper
{
    /// <summary>
    /// A column a binder needs in a parameter's table; m_Type typeof(object) accepts any type.
    /// </summary>
    public class DbAssignColumn
    {
        public string m_Column;
        public Type m_Type;

        public DbAssignColumn(string column, Type type)
        {
            m_Column = column;
            m_Type = type;
        }
    }

    /// <summary>
    /// A value written into a column of a newly inserted row.
    /// </summary>
    public class DbColFill
    {
        public string m_Column;
        public object m_Value;

        public DbColFill(string column, object value)
        {
            m_Column = column;
            m_Value = value;
        }
    }
}
