using System;
using System.Collections.Generic;
using System.Data;
using CommonUtils;

namespace Wrapper
{
    /// <summary>Error in the database layer (scheme, codecs, data).</summary>
    public class DbExc : Exception
    {
        public DbExc(string message)
            : base(message)
        {
        }

        public static void Throw(string format, params object[] args)
        {
            throw new DbExc(args == null || args.Length == 0 ? format : String.Format(format, args));
        }
    }

    /// <summary>Value a relation writes into a referencing column (soft relations, custom relations).</summary>
    public class DbRelSet
    {
        public int Index;
        public object Value;
    }

    /// <summary>
    /// One column pair of a relation: column Index of the referenced table against column RefIndex
    /// of the referencing table; Index -1 compares RefIndex with the fixed Value.
    /// </summary>
    public class DbRelSelect
    {
        public int Index;
        public int RefIndex;
        public object Value;
    }

    /// <summary>Enum item shown in a list; the text is localized when asked for.</summary>
    public class DbListEnumItem
    {
        public DbEnumItem m_DbEnumItem;
        private bool m_Localizable;
        private string m_Prefix;

        public DbListEnumItem(DbEnumItem item, bool localizable, string prefix)
        {
            m_DbEnumItem = item;
            m_Localizable = localizable;
            m_Prefix = prefix;
        }

        public override string ToString()
        {
            if (m_Localizable)
                return National.GetText((m_Prefix ?? "") + m_DbEnumItem.Name);
            return m_DbEnumItem.Name;
        }
    }

    /// <summary>The data of one database: its tables by name.</summary>
    public class DbDataSet : DataSet
    {
        public DbDataSet()
        {
        }

        public DbDataTable FindTable(string name)
        {
            int i = Tables.IndexOf(name);
            if (i < 0)
                return null;
            return Tables[i] as DbDataTable;
        }
    }

    /// <summary>A DataTable column bound to the record field (DbBasicType) it shows; m_DbType is null for helper columns (__pp, __tc, ...).</summary>
    public class DbDataColumn : DataColumn
    {
        public DbBasicType m_DbType;
        public bool m_Pk;
        public bool m_AutoUpdate;

        public DbDataColumn()
        {
        }

        public DbDataColumn(DbBasicType type, Type dataType)
            : this(type, type.m_DbColumn.Name, dataType)
        {
        }

        public DbDataColumn(DbBasicType type, string name, Type dataType)
            : base(name, dataType)
        {
            m_DbType = type;
            m_Pk = type != null && type.m_DbColumn.PrimaryKey;
        }

        public bool PrimaryKey
        {
            get { return m_DbType != null && m_DbType.m_DbColumn.PrimaryKey; }
        }

        public bool TimeCond
        {
            get { return m_DbType != null && m_DbType.m_DbColumn.TimeCond; }
        }

        public int Order
        {
            get { return m_DbType != null ? m_DbType.m_DbColumn.Order : -1; }
        }

        /// <summary>Enum of an enum column, null for other columns.</summary>
        public DbEnum GetEnum()
        {
            DbTypeEnum en = m_DbType as DbTypeEnum;
            return en != null ? en.m_Enum : null;
        }
    }

    /// <summary>
    /// A table of the database: DataTable columns made by the field types of its scheme table,
    /// the primary-key layout, load state and pending commands of an online table, relations to
    /// the tables that refer to it, script indexes and reserved automatic keys.
    /// </summary>
    public class DbDataTable : DataTable
    {
        public List<DbBasicType> m_Types = new List<DbBasicType>();
        public DbTable m_DbTable;
        public DbScheme m_DbScheme;
        public bool m_LocalDb;

        public int m_PkStartIndex = -1;
        public int m_PkCount;
        public int m_PkOffset;
        public int m_PkSize;
        public bool m_PkAuto;
        public DbDataTable m_PkAutoRefTable;

        public int m_TcIndex = -1;
        public int m_TcOrigIndex = -1;

        public EDbLoadState m_LoadState;
        public DbCon m_Con;
        public List<DbCmd> m_Cmds = new List<DbCmd>();
        public Dictionary<string, int> m_EmptyKeys = new Dictionary<string, int>();

        /// <summary>Relations of the tables that refer to this one (DbDataRelation.Table is the referring table).</summary>
        public List<DbDataRelation> m_Relations = new List<DbDataRelation>();

        private Dictionary<string, DataView> m_Indexes;
        private Queue<decimal> m_ReservedPk = new Queue<decimal>();
        private bool m_InAutoUpdate;

        public DbDataTable()
        {
        }

        public DbDataTable(string name)
            : base(name)
        {
        }

        /// <summary>Position of the table in its data set (the reference of its native requests).</summary>
        public int GetIndex()
        {
            return DataSet == null ? -1 : DataSet.Tables.IndexOf(this);
        }

        public int GetDbId()
        {
            return m_DbTable.Id;
        }

        #region Indexes

        /// <summary>Creates an index over the comma separated columns for FindByIndex.</summary>
        public void CreateIndex(string columns)
        {
            if (m_Indexes == null)
                m_Indexes = new Dictionary<string, DataView>();
            if (m_Indexes.ContainsKey(columns))
                return;
            foreach (string c in columns.Split(','))
            {
                if (Columns.IndexOf(c.Trim()) < 0)
                    DbExc.Throw("Column '{0}' not found in table {1}", c.Trim(), TableName);
            }
            m_Indexes.Add(columns, new DataView(this, "", columns, DataViewRowState.CurrentRows));
        }

        public bool HasIndex(string columns)
        {
            return m_Indexes != null && m_Indexes.ContainsKey(columns);
        }

        /// <summary>Rows whose index columns equal values; without such an index the index is made first. Null when the values do not fit the columns.</summary>
        public DataRow[] FindByIndex(string columns, object[] values)
        {
            DataView view;
            try
            {
                CreateIndex(columns);
                view = m_Indexes[columns];
                DataRowView[] found = view.FindRows(values);
                DataRow[] rows = new DataRow[found.Length];
                for (int i = 0; i < found.Length; i++)
                    rows[i] = found[i].Row;
                return rows;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>Drops what scripts left on the table (their indexes and reserved keys).</summary>
        public void XMLCleanup()
        {
            if (m_Indexes != null)
            {
                foreach (DataView view in m_Indexes.Values)
                    view.Dispose();
                m_Indexes = null;
            }
            m_ReservedPk.Clear();
        }

        #endregion

        #region Automatic keys

        /// <summary>Reserves count automatic key values (beyond every value in use or reserved) for later inserts.</summary>
        public void AsignAutoPk(int count)
        {
            if (!m_PkAuto)
                DbExc.Throw("Table {0} has no automatic key", TableName);
            for (int i = 0; i < count; i++)
                m_ReservedPk.Enqueue(NextAutoPk());
        }

        public bool HasAutoPk()
        {
            return m_ReservedPk.Count > 0;
        }

        /// <summary>Automatic key value for a new row: a reserved one, or the next free one.</summary>
        public decimal TakeAutoPk()
        {
            if (m_ReservedPk.Count > 0)
                return m_ReservedPk.Dequeue();
            return NextAutoPk();
        }

        private decimal NextAutoPk()
        {
            int col = m_PkStartIndex + m_PkCount - 1;
            decimal max = 0;
            foreach (DataRow row in Rows)
            {
                object v = row.RowState == DataRowState.Deleted ? row[col, DataRowVersion.Original] : row[col];
                if (v is decimal && (decimal)v > max)
                    max = (decimal)v;
            }
            foreach (decimal v in m_ReservedPk)
                if (v > max)
                    max = v;
            return max + 1;
        }

        #endregion

        /// <summary>
        /// ColumnChanged handler (set by DbMain.SetAutoUpdateColumn): a change of any other column
        /// renews the automatic value of the auto-update columns of the row.
        /// </summary>
        public void tab_ColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            DbDataColumn changed = e.Column as DbDataColumn;
            if (m_InAutoUpdate || changed == null || changed.m_AutoUpdate)
                return;
            m_InAutoUpdate = true;
            try
            {
                foreach (DataColumn c in Columns)
                {
                    DbDataColumn col = c as DbDataColumn;
                    if (col != null && col.m_AutoUpdate && !col.m_Pk && col.m_DbType != null)
                        col.m_DbType.SetDefault(e.Row);
                }
            }
            finally
            {
                m_InAutoUpdate = false;
            }
        }

        /// <summary>Escapes a text for a literal of a DataTable.Select filter.</summary>
        public static string EscapeSpecialCharacters(string s)
        {
            return s.Replace("'", "''");
        }
    }

    /// <summary>
    /// Keeps a table of an online data set consistent when one of its rows goes away: rows that
    /// refer to it are deleted, or their reference is reset for soft relations, as the device does.
    /// </summary>
    public static class DbDelete
    {
        public static void PrepareDelete(DbDataTable table)
        {
            if (table.m_Relations.Count == 0)
                return;
            table.RowDeleting += OnRowDeleting;
        }

        private static void OnRowDeleting(object sender, DataRowChangeEventArgs e)
        {
            if (e.Action != DataRowAction.Delete)
                return;
            DbDataTable table = (DbDataTable)sender;
            foreach (DbDataRelation rel in table.m_Relations)
            {
                List<DataRow> refs = new List<DataRow>();
                foreach (DataRow r in rel.Table.Rows)
                {
                    if (r.RowState == DataRowState.Deleted || r.RowState == DataRowState.Detached)
                        continue;
                    bool match = true;
                    foreach (DbRelSelect s in rel.Select)
                    {
                        object v = s.Index >= 0 ? e.Row[s.Index] : s.Value;
                        if (!Object.Equals(r[s.RefIndex], v))
                        {
                            match = false;
                            break;
                        }
                    }
                    if (match)
                        refs.Add(r);
                }
                foreach (DataRow r in refs)
                {
                    if (rel.Set == null)
                        r.Delete();
                    else
                        foreach (DbRelSet s in rel.Set)
                            r[s.Index] = s.Value;
                }
            }
        }
    }
}
