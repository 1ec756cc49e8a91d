/*
 * Extends DataTable so script code can use it both as a structure, reading the columns of its
 * first row by name, and as an array of rows by index. Writes through either view are refused.
 * Array reads hand out DbXmlDataRow wrappers cached per row index.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Wrapper
{
    public class DbXmlTable : DataTable, IDbXmlArray, IDbXmlStruct
    {
        public string m_Source;
        public int m_Line;
        public DbXmlDataRow[] m_Cache;
        public int m_LoadId;
        public DbXmlArray m_Default;
        public List<int> m_ExtLoadIds;
        public bool m_ReadOnly;

        #region IDbXmlStruct Members

        public object Get(string member)
        {
            // Struct access needs at least one row, since member reads always come from row 0.
            if (Rows.Count<=0) { DbXmlExc.Throw("Index out of bounds"); }

            int ord = this.Columns.IndexOf(member);
            if (ord < 0) { DbXmlExc.Throw("Column '{0}' not defined in table '{1}'", member, this.TableName); }

            return this.Rows[0][ord];
        }

        public void Set(string member, object value)
        {
            DbXmlExc.Throw("Could not set DbXmlTable");
        }

        public bool Has(string member)
        {
            return this.Columns.IndexOf(member)>=0;
        }

        #endregion

        #region IDbXmlArray Members

        public object Get(decimal index)
        {
            if (index<0 || index>=Rows.Count)
            {
                DbXmlExc.Throw("Index out of bounds");
            }

            if (m_Cache==null || m_Cache.Length!=Rows.Count)
            {
                // The cache is sized from the current row count and is rebuilt whenever row
                // additions or deletions change that count.
                m_Cache = new DbXmlDataRow[Rows.Count];
            }

            // A fractional index is truncated: with three rows, 2.7 passes the bounds check and
            // returns row 2.
            int idx = (int)index;
            // Wrappers are created lazily, so the same index returns the same object until the row
            // count changes.
            if (m_Cache[idx]==null)
            {
                m_Cache[idx] = new DbXmlDataRow(Rows[idx]);
            }

            return m_Cache[idx];
        }

        public void Set(decimal index, object value)
        {
            DbXmlExc.Throw("Could not set DbXmlTable");
        }

        public decimal Length
        {
            get
            {
                return Rows.Count;
            }
        }

        #endregion
    }
}
