using System;
using System.Collections.Generic;
using System.Data;

namespace Wrapper
{
    /// <summary>
    /// A parameter a view needs: a DataView (m_DataView) the binders show. The view loads it with
    /// Load: CacheData reads the data (asynchronously when online) and calls CacheDataDone, which
    /// builds the view through SetDataView and tells the view. While its events are set, row
    /// changes of the view's table are passed to the binders that use it, and changes of the
    /// tables added with AddTab go to TablesChanged.
    /// </summary>
    public abstract class DbNeededPar : DbAccessor
    {
        public enum ChangedEventType
        {
            Insert,
            Update,
            Delete,
            EnforcedClear
        }

        public class ChangedEvent
        {
            public DataRow Row;
            public ChangedEventType Type;

            public ChangedEvent(DataRow row, ChangedEventType type)
            {
                Row = row;
                Type = type;
            }
        }

        public DataView m_DataView;
        /// <summary>
        /// True while CacheDataDone rebuilds the data view.
        /// </summary>
        protected bool m_Update;
        internal DbCommonView m_Common;
        internal bool m_Loading;
        bool m_Inaccessible;
        bool m_EventsSet;
        DataTable m_EventTable;
        readonly Dictionary<string, string[]> m_Tabs = new Dictionary<string, string[]>();
        readonly List<DataTable> m_HookedTabs = new List<DataTable>();

        protected DbNeededPar(IDbCommonView view)
            : base(view)
        {
        }

        /// <summary>
        /// Builds m_DataView from the cached data; null means the parameter is not available.
        /// </summary>
        protected abstract void SetDataView();

        /// <summary>
        /// Reads the data the parameter needs (the base: the columns of the tables added with
        /// AddTab) and calls CacheDataDone when it is there.
        /// </summary>
        protected virtual void CacheData()
        {
            Begin(new WrapperVoidDel(CacheDataDone));
            foreach (KeyValuePair<string, string[]> tab in m_Tabs)
                ReadColumns(tab.Key, string.Join(",", tab.Value));
            End();
        }

        /// <summary>
        /// Marks the parameter as never available: SetDataView is not called and m_DataView stays null.
        /// </summary>
        protected void Inaccessible()
        {
            m_Inaccessible = true;
            m_DataView = null;
        }

        /// <summary>
        /// Watches a further table; its changes are passed to TablesChanged.
        /// </summary>
        protected void AddTab(string table, string[] columns)
        {
            m_Tabs[table] = columns;
        }

        internal void Load()
        {
            if (m_Inaccessible)
            {
                m_DataView = null;
                Loaded();
                return;
            }
            m_Loading = true;
            CacheData();
        }

        protected void CacheDataDone()
        {
            m_Update = true;
            try
            {
                DisposeEvents();
                SetDataView();
                SetEvents();
            }
            finally
            {
                m_Update = false;
            }
            Loaded();
        }

        void Loaded()
        {
            m_Loading = false;
            if (m_Common != null)
                m_Common.ParLoaded(this);
        }

        /// <summary>
        /// A change of a table added with AddTab. The base rebuilds the data view.
        /// </summary>
        public virtual void TablesChanged(ChangedEvent ch_event)
        {
            if (m_Common != null)
                m_Common.ReloadPar(this);
        }

        /// <summary>
        /// True if the parameter's data can depend on the provided parameter of that name.
        /// </summary>
        internal virtual bool DependsOn(string provided_par)
        {
            return true;
        }

        public virtual void SetEvents()
        {
            if (m_EventsSet)
                return;
            m_EventsSet = true;
            m_EventTable = m_DataView == null ? null : m_DataView.Table;
            if (m_EventTable != null)
            {
                m_EventTable.RowChanged += Table_RowChanged;
                m_EventTable.RowDeleted += Table_RowChanged;
                m_EventTable.TableCleared += Table_TableCleared;
            }
            foreach (string name in m_Tabs.Keys)
            {
                DataTable tab = GetTable(name);
                if (tab == null || tab == m_EventTable)
                    continue;
                tab.RowChanged += Tab_RowChanged;
                tab.RowDeleted += Tab_RowChanged;
                tab.TableCleared += Tab_TableCleared;
                m_HookedTabs.Add(tab);
            }
        }

        public virtual void DisposeEvents()
        {
            if (!m_EventsSet)
                return;
            m_EventsSet = false;
            if (m_EventTable != null)
            {
                m_EventTable.RowChanged -= Table_RowChanged;
                m_EventTable.RowDeleted -= Table_RowChanged;
                m_EventTable.TableCleared -= Table_TableCleared;
                m_EventTable = null;
            }
            foreach (DataTable tab in m_HookedTabs)
            {
                tab.RowChanged -= Tab_RowChanged;
                tab.RowDeleted -= Tab_RowChanged;
                tab.TableCleared -= Tab_TableCleared;
            }
            m_HookedTabs.Clear();
        }

        static SetDataEventType ToSetDataType(DataRowAction action)
        {
            switch (action)
            {
                case DataRowAction.Add:
                    return SetDataEventType.Insert;
                case DataRowAction.Delete:
                    return SetDataEventType.Delete;
                case DataRowAction.Rollback:
                    return SetDataEventType.Clear;
                default:
                    return SetDataEventType.Update;
            }
        }

        void Table_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            // Commit and rollback of pending changes do not change what the binders show.
            if (e.Action == DataRowAction.Commit || e.Action == DataRowAction.Nothing)
                return;
            if (m_Common != null)
                m_Common.ParDataChanged(this, new SetDataEvent(e.Row, ToSetDataType(e.Action)));
        }

        void Table_TableCleared(object sender, DataTableClearEventArgs e)
        {
            if (m_Common != null)
                m_Common.ParDataChanged(this, new SetDataEvent(e.Table.NewRow(), SetDataEventType.Clear));
        }

        void Tab_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            if (e.Action == DataRowAction.Commit || e.Action == DataRowAction.Nothing)
                return;
            ChangedEventType type;
            switch (e.Action)
            {
                case DataRowAction.Add:
                    type = ChangedEventType.Insert;
                    break;
                case DataRowAction.Delete:
                    type = ChangedEventType.Delete;
                    break;
                case DataRowAction.Rollback:
                    type = ChangedEventType.EnforcedClear;
                    break;
                default:
                    type = ChangedEventType.Update;
                    break;
            }
            TablesChanged(new ChangedEvent(e.Row, type));
        }

        void Tab_TableCleared(object sender, DataTableClearEventArgs e)
        {
            TablesChanged(new ChangedEvent(e.Table.NewRow(), ChangedEventType.EnforcedClear));
        }
    }

    /// <summary>
    /// The usual parameter: the rows of one table, limited to the primary key pk and the filter,
    /// both of which may name provided parameters as Par(Name). With a refresh time the data is
    /// read again every refresh_time milliseconds (volatile parameter).
    /// </summary>
    public class DbNeededParConst : DbNeededPar
    {
        public class SetDataViewEventArgs : EventArgs
        {
            public DataView DataView;

            public SetDataViewEventArgs(DataView view)
            {
                DataView = view;
            }
        }

        string m_TableName;
        string m_Pk;
        string m_Columns;
        string m_Filter;
        string m_Order;
        int m_RefreshTime;
        System.Windows.Forms.Timer m_Timer;
        EventHandler<SetDataViewEventArgs> m_SetDataViewHandler;

        public DbNeededParConst(IDbCommonView view, string table_name, string pk, string columns, string filter, string order, int refresh_time, EventHandler<SetDataViewEventArgs> setDataViewHandler)
            : base(view)
        {
            m_TableName = table_name;
            m_Pk = pk ?? "";
            m_Columns = columns ?? "";
            m_Filter = filter ?? "";
            m_Order = order ?? "";
            m_RefreshTime = refresh_time;
            m_SetDataViewHandler = setDataViewHandler;
        }

        internal override bool DependsOn(string provided_par)
        {
            string par = "Par(" + provided_par + ")";
            return m_Pk.Contains(par) || m_Filter.Contains(par) || m_Order.Contains(par);
        }

        /// <summary>
        /// The key with its Par(Name) values filled in, as ReadRows takes it; null when a provided
        /// parameter it names is not set.
        /// </summary>
        string ResolveKey()
        {
            string[] values = m_Pk.Split(',', ';');
            for (int i = 0; i < values.Length; i++)
            {
                string value = values[i].Trim();
                if (value.StartsWith("Par(") && value.EndsWith(")"))
                {
                    object par = m_View == null ? null : m_View.GetProvidedPar(value.Substring(4, value.Length - 5));
                    if (par == null || par is DBNull)
                        return null;
                    value = Convert.ToString(par, System.Globalization.CultureInfo.InvariantCulture);
                }
                values[i] = value;
            }
            return string.Join(",", values);
        }

        protected override void CacheData()
        {
            string key = ResolveKey();
            if (key == null)
            {
                CacheDataDone();
                return;
            }
            Begin(new WrapperVoidDel(CacheDataDone));
            if (key.Length != 0 || m_Columns.Length == 0)
                ReadRows(m_TableName, key);
            if (m_Columns.Length != 0)
                ReadColumns(m_TableName, m_Columns);
            End();
        }

        protected override void SetDataView()
        {
            m_DataView = null;
            DataTable table = GetTable(m_TableName);
            if (table != null)
            {
                string filter = MakeFilter(table);
                if (filter != null)
                {
                    try
                    {
                        m_DataView = new DataView(table, filter, m_Order, DataViewRowState.CurrentRows);
                    }
                    catch (Exception e)
                    {
                        // A key or filter the table cannot evaluate leaves the parameter unavailable.
                        WrapperMain.OutDebug(WrapperOutputType.Error, string.Format("Parameter of table '{0}': {1}", m_TableName, e.Message));
                    }
                }
            }
            if (m_SetDataViewHandler != null)
                m_SetDataViewHandler(this, new SetDataViewEventArgs(m_DataView));
        }

        /// <summary>
        /// Primary key column i of the table (the scheme's key columns, else DataTable.PrimaryKey).
        /// </summary>
        static DataColumn KeyColumn(DataTable table, int i)
        {
            DbDataTable dbTable = table as DbDataTable;
            if (dbTable != null && dbTable.m_PkStartIndex >= 0 && i < dbTable.m_PkCount)
                return table.Columns[dbTable.m_PkStartIndex + i];
            DataColumn[] pk = table.PrimaryKey;
            return i < pk.Length ? pk[i] : null;
        }

        /// <summary>
        /// Joins the key condition and the filter; null when a provided parameter they name is not
        /// set. The key values (comma separated, each a Par(Name) or a literal) go to the table's
        /// primary key columns in order.
        /// </summary>
        string MakeFilter(DataTable table)
        {
            List<string> parts = new List<string>();
            if (m_Pk.Length != 0)
            {
                string[] values = m_Pk.Split(',', ';');
                for (int i = 0; i < values.Length; i++)
                {
                    DataColumn col = KeyColumn(table, i);
                    if (col == null)
                        return null;
                    string value = values[i].Trim();
                    string literal;
                    if (value.Contains("Par("))
                        literal = FormatParam(value);
                    else
                        literal = col.DataType == typeof(string) ? FormatSelectString(value) : value;
                    if (literal == null)
                        return null;
                    parts.Add("[" + col.ColumnName + "]=" + literal);
                }
            }
            if (m_Filter.Length != 0)
            {
                string filter = FormatParam(m_Filter);
                if (filter == null)
                    return null;
                parts.Add("(" + filter + ")");
            }
            return string.Join(" AND ", parts.ToArray());
        }

        public override void SetEvents()
        {
            base.SetEvents();
            if (m_RefreshTime > 0 && m_Timer == null)
            {
                m_Timer = new System.Windows.Forms.Timer();
                m_Timer.Interval = m_RefreshTime;
                m_Timer.Tick += Timer_Tick;
                m_Timer.Start();
            }
        }

        public override void DisposeEvents()
        {
            if (m_Timer != null)
            {
                m_Timer.Stop();
                m_Timer.Dispose();
                m_Timer = null;
            }
            base.DisposeEvents();
        }

        void Timer_Tick(object sender, EventArgs e)
        {
            if (!m_Loading && m_Common != null)
                m_Common.ReloadPar(this);
        }
    }
}
