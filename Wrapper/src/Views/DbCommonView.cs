/*
 * Keeps the shared state of one view: indexed needed parameters that load data, binders that are
 * filled from them, named provided parameters, and links to parent and child views. Adding or
 * changing a needed parameter starts its load. Each finished load lowers a pending count, and once
 * no load is pending, only the binders that depend on freshly loaded parameters are refilled. A
 * changed provided parameter is collected and flushed at the end of an update batch. The flush
 * reloads the needed parameters whose DependsOn names it, refills binders that use no parameter,
 * and passes the names down to each child view. A static registry of all views lets BeginUpdate
 * and EndUpdate detach and reattach every view's events together.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;

namespace Wrapper
{
    /// <summary>
    /// The logic DbBasicView (WinForms) and DbWpfView (WPF) share: needed parameters and their
    /// loading, binders, provided parameters and the parent/child tree of views. A provided
    /// parameter a view sets (SetProvidedPar) reloads the needed parameters of the view and of its
    /// child views whose key or filter names it as Par(Name); child views that take it with
    /// AddProvidedParFromParent get a copy.
    /// </summary>
    public class DbCommonView
    {
        /// <summary>
        /// Every registered view, added by the constructor and removed by Teardown; BeginUpdate and
        /// EndUpdate walk a copy of it.
        /// </summary>
        public static List<IDbCommonView> m_AllViews = new List<IDbCommonView>();
        /// <summary>
        /// Maps each view to its DbCommonView for Find; keys are held weakly, so the table alone
        /// does not keep a view alive.
        /// </summary>
        static ConditionalWeakTable<IDbCommonView, DbCommonView> s_Commons = new ConditionalWeakTable<IDbCommonView, DbCommonView>();
        /// <summary>
        /// Depth of nested BeginUpdate calls; only the outermost Begin and End reach the views.
        /// </summary>
        static int s_UpdateNesting;

        /// <summary>
        /// Fills a provided parameter (m_Name) from column m_Column in the first row of needed
        /// parameter number m_Par.
        /// </summary>
        class FromColumn
        {
            public string m_Name;
            public int m_Par;
            public string m_Column;
        }

        IDbCommonView m_View;
        public DbAccessor m_Accessor;
        public IDbCommonView m_Parent;
        public List<IDbCommonView> m_Childs = new List<IDbCommonView>();
        public List<DbAssignItem> m_Items = new List<DbAssignItem>();
        public List<DbNeededPar> m_NeededPars = new List<DbNeededPar>();
        public Dictionary<string, object> m_ProvidedPars = new Dictionary<string, object>();

        /// <summary>
        /// The needed parameter indexes each binder has asked for through GetNeededPar, used by
        /// Depends to decide which binders a load affects.
        /// </summary>
        readonly Dictionary<DbAssignItem, HashSet<int>> m_ItemPars = new Dictionary<DbAssignItem, HashSet<int>>();
        readonly List<string> m_FromParent = new List<string>();
        readonly List<FromColumn> m_FromColumns = new List<FromColumn>();
        /// <summary>
        /// Indexes loaded since the binders were last filled; NeededParLoaded takes and clears
        /// them.
        /// </summary>
        readonly HashSet<int> m_Dirty = new HashSet<int>();
        readonly List<string> m_ChangedPars = new List<string>();
        /// <summary>
        /// Number of started loads that have not reported ParLoaded yet; binders are filled only
        /// when it is zero.
        /// </summary>
        int m_Pending;
        /// <summary>
        /// Nesting depth of ProvidedUpdateBegin; changes are flushed only when it returns to zero.
        /// </summary>
        int m_ProvidedUpdating;

        public DbCommonView(IDbCommonView view)
        {
            m_View = view;
            m_Accessor = new DbAccessor(view);
            m_AllViews.Add(view);
            // ConditionalWeakTable.Add throws if the view is already a key, so a second
            // DbCommonView for the same view fails here.
            s_Commons.Add(view, this);
            WrapperMain.ViewsCountChanged(m_AllViews.Count);
        }

        internal static DbCommonView Find(IDbCommonView view)
        {
            DbCommonView common;
            if (view != null && s_Commons.TryGetValue(view, out common))
                return common;
            return null;
        }

        // ---------------------------------------------------------------- needed parameters

        public int AddNeededPar(DbNeededPar par)
        {
            // The parameter reports back to this object when it is loaded or its data changes. The
            // returned index is its id, for example 0 for the first one added.
            par.m_Common = this;
            m_NeededPars.Add(par);
            int idx = m_NeededPars.Count - 1;
            LoadPars(new int[] { idx });
            return idx;
        }

        public int AddNeededPar(string table_name, string pk, string columns)
        {
            return AddNeededPar(table_name, pk, columns, null, null, null);
        }

        public int AddNeededPar(string table_name, string pk, string columns, string filter, string order)
        {
            return AddNeededPar(table_name, pk, columns, filter, order, null);
        }

        public int AddNeededPar(string table_name, string pk, string columns, EventHandler<DbNeededParConst.SetDataViewEventArgs> setDataViewHandler)
        {
            return AddNeededPar(table_name, pk, columns, null, null, setDataViewHandler);
        }

        public int AddNeededPar(string table_name, string pk, string columns, string filter, string order, EventHandler<DbNeededParConst.SetDataViewEventArgs> setDataViewHandler)
        {
            // A refresh time of 0 makes this a plain needed parameter; AddVolatilePar passes its
            // own refresh time to the same constructor.
            return AddNeededPar(new DbNeededParConst(m_View, table_name, pk, columns, filter, order, 0, setDataViewHandler));
        }

        public int AddVolatilePar(string table_name, string pk, string columns, int refresh_time)
        {
            return AddVolatilePar(table_name, pk, columns, null, null, refresh_time);
        }

        public int AddVolatilePar(string table_name, string pk, string columns, string filter, string order, int refresh_time)
        {
            return AddNeededPar(new DbNeededParConst(m_View, table_name, pk, columns, filter, order, refresh_time, null));
        }

        public int AddXmlTablePar(string name)
        {
            return AddXmlTablePar(name, null, null);
        }

        public int AddXmlTablePar(string name, string filter, string order)
        {
            return AddNeededPar(new DbXmlTablePar(m_View, name, filter, order));
        }

        public void ChangeNeededPar(int par_id, DbNeededPar par)
        {
            if (par_id < 0 || par_id >= m_NeededPars.Count)
                throw new ArgumentOutOfRangeException("par_id");
            // The old parameter's events are detached and its owner is cleared, so it no longer
            // reports. The index stays the same, so binders and column mappings that use par_id
            // now read the new parameter.
            m_NeededPars[par_id].DisposeEvents();
            m_NeededPars[par_id].m_Common = null;
            par.m_Common = this;
            m_NeededPars[par_id] = par;
            LoadPars(new int[] { par_id });
        }

        public void ChangeNeededPar(int par_id, string table_name, string pk, string columns, string filter, string order)
        {
            ChangeNeededPar(par_id, new DbNeededParConst(m_View, table_name, pk, columns, filter, order, 0, null));
        }

        public void ChangeNeededPar(int par_id, string table_name, string pk, string columns)
        {
            ChangeNeededPar(par_id, table_name, pk, columns, null, null);
        }

        public void ChangeVolatilePar(int par_id, string table_name, string pk, string columns, string filter, string order, int refresh_time)
        {
            ChangeNeededPar(par_id, new DbNeededParConst(m_View, table_name, pk, columns, filter, order, refresh_time, null));
        }

        public void ChangeVolatilePar(int par_id, string table_name, string pk, string columns, int refresh_time)
        {
            ChangeVolatilePar(par_id, table_name, pk, columns, null, null, refresh_time);
        }

        public DataView GetNeededPar(DbAssignItem item, int par)
        {
            // The dependency is recorded before the range check, so an index asked for now still
            // counts when a later load marks it dirty.
            if (item != null)
            {
                HashSet<int> pars;
                if (!m_ItemPars.TryGetValue(item, out pars))
                    m_ItemPars[item] = pars = new HashSet<int>();
                pars.Add(par);
            }
            if (par < 0 || par >= m_NeededPars.Count)
                return null;
            return m_NeededPars[par].m_DataView;
        }

        void LoadPars(IEnumerable<int> pars)
        {
            List<DbNeededPar> load = new List<DbNeededPar>();
            foreach (int idx in pars)
            {
                m_Dirty.Add(idx);
                load.Add(m_NeededPars[idx]);
                // A parameter still loading is counted once: its new load replaces the pending one.
                if (!m_NeededPars[idx].m_Loading)
                    m_Pending++;
            }
            // Loads start only after all of them are counted. If a load finishes at once and calls
            // ParLoaded, the pending count still covers the others, so the binders are not filled
            // too early.
            foreach (DbNeededPar par in load)
                par.Load();
            // With nothing to load, the view still gets its loaded notification.
            if (load.Count == 0)
                ((IDbCommonViewInternal)m_View).NeededParLoaded();
        }

        internal void ReloadPar(DbNeededPar par)
        {
            // A parameter that ChangeNeededPar has replaced is no longer in the list, so its
            // reload request is ignored.
            int idx = m_NeededPars.IndexOf(par);
            if (idx >= 0)
                LoadPars(new int[] { idx });
        }

        internal void ParLoaded(DbNeededPar par)
        {
            // The count never drops below zero, even when a load reports without LoadPars having
            // counted it.
            if (m_Pending > 0)
                m_Pending--;
            // Column-based provided parameters are updated before the view is notified; a
            // parameter not in the list gives -1, and UpdateFromColumns ignores that.
            UpdateFromColumns(m_NeededPars.IndexOf(par));
            ((IDbCommonViewInternal)m_View).NeededParLoaded();
        }

        /// <summary>
        /// Once no parameter is loading any more, fills the binders of the parameters loaded since.
        /// </summary>
        public void NeededParLoaded()
        {
            if (m_Pending > 0)
                return;
            // The dirty set is copied and cleared before any binder fills, so loads started by a
            // Fill are tracked for the next round.
            HashSet<int> dirty = new HashSet<int>(m_Dirty);
            m_Dirty.Clear();
            // The binders are iterated over a copy because a Fill may add or remove binders.
            foreach (DbAssignItem item in m_Items.ToArray())
                if (Depends(item, dirty))
                    item.Fill();
        }

        bool UsesAnyPar(DbAssignItem item)
        {
            for (int i = 0; i < m_NeededPars.Count; i++)
                if (item.UsesPar(i))
                    return true;
            return false;
        }

        bool Depends(DbAssignItem item, HashSet<int> pars)
        {
            HashSet<int> used;
            // A binder that has never called GetNeededPar counts as depending on everything.
            // Otherwise, with recorded {1}, dirty {0, 1} matches; dirty {2} matches only if
            // UsesPar(2) says so.
            if (!m_ItemPars.TryGetValue(item, out used))
                return true;
            foreach (int par in pars)
                if (used.Contains(par) || item.UsesPar(par))
                    return true;
            return false;
        }

        internal void ParDataChanged(DbNeededPar par, SetDataEvent e)
        {
            int idx = m_NeededPars.IndexOf(par);
            if (idx < 0)
                return;
            UpdateFromColumns(idx);
            HashSet<int> pars = new HashSet<int>();
            pars.Add(idx);
            // The m_Items.Contains check skips a binder that an earlier DataChanged in this loop
            // has removed.
            foreach (DbAssignItem item in m_Items.ToArray())
                if (item.m_EventsSet && m_Items.Contains(item) && Depends(item, pars))
                    item.DataChanged(par, e);
        }

        // ---------------------------------------------------------------- binders

        public void AddAssign(DbAssignItem item)
        {
            m_Items.Add(item);
            // A new binder is filled at once from whatever data is already loaded.
            item.Fill();
        }

        public void Refill()
        {
            foreach (DbAssignItem item in m_Items.ToArray())
                item.Fill();
        }

        /// <summary>
        /// Reads all needed parameters again and refills the binders. A hidden view only marks
        /// itself for a reload when it is shown, unless always is set.
        /// </summary>
        public void Reload(bool always)
        {
            // Hidden views are only flagged, so their data is read when they are shown, not while
            // out of sight.
            if (!always && !m_View.Visible)
            {
                ((IDbCommonViewInternal)m_View).NeedReload = true;
                return;
            }
            List<int> all = new List<int>();
            for (int i = 0; i < m_NeededPars.Count; i++)
                all.Add(i);
            // With no needed parameters there is nothing to load, so the binders are refilled
            // directly.
            if (all.Count == 0)
                Refill();
            else
                LoadPars(all);
        }

        // ---------------------------------------------------------------- provided parameters

        public void ProvidedUpdateBegin()
        {
            m_ProvidedUpdating++;
        }

        public void ProvidedUpdateEnd()
        {
            // An unmatched End is ignored, and reaching zero always flushes.
            if (m_ProvidedUpdating > 0)
                m_ProvidedUpdating--;
            if (m_ProvidedUpdating == 0)
                FlushProvided();
        }

        public void SetProvidedPar(string name, object obj)
        {
            object old;
            // The value is stored even when unchanged. A key set for the first time counts as a
            // change even if the value is null.
            bool had = m_ProvidedPars.TryGetValue(name, out old);
            m_ProvidedPars[name] = obj;
            if (had && Equals(old, obj))
                return;
            if (!m_ChangedPars.Contains(name))
                m_ChangedPars.Add(name);
            // Inside a batch the name is only collected; ProvidedUpdateEnd flushes all collected
            // names once.
            if (m_ProvidedUpdating == 0)
                FlushProvided();
        }

        public void SetProvidedParAsSelf(string name)
        {
            SetProvidedPar(name, m_View.m_Parameter);
        }

        public object GetProvidedPar(string name)
        {
            object obj;
            // A value stored here wins, even a stored null. Otherwise the lookup walks up through
            // the parents and gives null at the top.
            if (m_ProvidedPars.TryGetValue(name, out obj))
                return obj;
            return GetProvidedParFromParent(name);
        }

        public object GetProvidedParFromParent(string name)
        {
            return m_Parent == null ? null : m_Parent.GetProvidedPar(name);
        }

        public Dictionary<string, object> GetProvidedPars()
        {
            // A copy, so callers cannot change this view's parameters through it.
            return new Dictionary<string, object>(m_ProvidedPars);
        }

        public Dictionary<string, object> GetProvidedParsFromParent()
        {
            // Only the direct parent's own values are returned, not those it would inherit; a
            // missing or unregistered parent gives an empty dictionary.
            DbCommonView parent = Find(m_Parent);
            return parent == null ? new Dictionary<string, object>() : parent.GetProvidedPars();
        }

        public void AddProvidedParFromParent(params string[] parent_par_names)
        {
            // One string may name several parameters, comma-separated ("ActionId,Action,SessionId").
            parent_par_names = string.Join(",", parent_par_names).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string name in parent_par_names)
                if (!m_FromParent.Contains(name))
                    m_FromParent.Add(name);
            // The values are copied from the parent at once, if the view already has one.
            UpdateFromParent(parent_par_names);
        }

        public void AddProvidedParFromColumn(string name, int par, string column)
        {
            FromColumn def = new FromColumn();
            def.m_Name = name;
            def.m_Par = par;
            def.m_Column = column;
            m_FromColumns.Add(def);
            // The value is taken right away if the parameter is already loaded.
            UpdateFromColumns(par);
        }

        void UpdateFromColumns(int par)
        {
            if (par < 0 || par >= m_NeededPars.Count)
                return;
            // The batch makes all column values of this parameter be set before one flush.
            ProvidedUpdateBegin();
            foreach (FromColumn def in m_FromColumns)
            {
                if (def.m_Par != par)
                    continue;
                DataView dv = m_NeededPars[par].m_DataView;
                object val = null;
                // With no data view, no rows or no such column, the provided parameter is set to
                // null.
                if (dv != null && dv.Count > 0 && dv.Table.Columns.Contains(def.m_Column))
                    val = dv[0][def.m_Column];
                SetProvidedPar(def.m_Name, val);
            }
            ProvidedUpdateEnd();
        }

        void UpdateFromParent(IEnumerable<string> names)
        {
            if (m_Parent == null)
                return;
            ProvidedUpdateBegin();
            foreach (string name in names)
            {
                // A copied value goes through SetProvidedPar, so an unchanged one stops here, and
                // a changed one flushes and moves further down.
                if (m_FromParent.Contains(name))
                    SetProvidedPar(name, m_Parent.GetProvidedPar(name));
                // Also when this view holds its own copy (a variable view's transferred
                // parameters): its binders read the parent's value and renew the copy.
                else if (!m_ChangedPars.Contains(name))
                    m_ChangedPars.Add(name);
            }
            ProvidedUpdateEnd();
        }

        /// <summary>
        /// Passes the changed provided parameters on: own needed parameters naming them are read
        /// again, and the child views take them over.
        /// </summary>
        void FlushProvided()
        {
            if (m_ChangedPars.Count == 0)
                return;
            // The names are taken and cleared before reloading, so changes made during the reload
            // are collected for a later flush.
            string[] names = m_ChangedPars.ToArray();
            m_ChangedPars.Clear();

            List<int> reload = new List<int>();
            for (int i = 0; i < m_NeededPars.Count; i++)
                foreach (string name in names)
                    if (m_NeededPars[i].DependsOn(name))
                    {
                        reload.Add(i);
                        // A parameter is reloaded once, even if it depends on several changed
                        // names.
                        break;
                    }
            if (reload.Count != 0)
                LoadPars(reload);
            // Binders without a parameter show provided parameters only (e.g. the variable view's
            // selector).
            foreach (DbAssignItem item in m_Items.ToArray())
                if (item.m_EventsSet && !m_ItemPars.ContainsKey(item) && !UsesAnyPar(item))
                    item.Fill();

            // Each child gets the same names; it copies the ones it takes and marks the others, so
            // the change reaches grandchildren through each child's own flush.
            foreach (IDbCommonView child in m_Childs.ToArray())
            {
                DbCommonView common = Find(child);
                if (common != null)
                    common.UpdateFromParent(names);
            }
        }

        // ---------------------------------------------------------------- view tree

        public void AddChildView(IDbCommonView view)
        {
            AddChildView(view, null);
        }

        public void AddChildView(IDbCommonView view, object par)
        {
            // A null par keeps the child's current parameter.
            if (par != null)
                view.m_Parameter = par;
            if (!m_Childs.Contains(view))
                m_Childs.Add(view);
            ((IDbCommonViewInternal)view).ParentView = m_View;
            DbCommonView common = Find(view);
            // The child takes the current values of the parameters it copies from its new parent.
            if (common != null)
                common.UpdateFromParent(common.m_FromParent.ToArray());
        }

        public void RemoveChildView(IDbCommonView view)
        {
            m_Childs.Remove(view);
            // The child's parent is cleared only if it still points here, so a view already moved
            // to another parent keeps that parent.
            if (((IDbCommonViewInternal)view).ParentView == m_View)
                ((IDbCommonViewInternal)view).ParentView = null;
        }

        public IDbCommonView GetParentView()
        {
            return m_Parent;
        }

        // ---------------------------------------------------------------- events and teardown

        /// <summary>
        /// Detaches (false) or reattaches (true) the events of the binders and needed parameters.
        /// </summary>
        internal void SetEvents(bool set)
        {
            foreach (DbAssignItem item in m_Items)
                if (set)
                    item.SetEvents();
                else
                    item.DisposeEvents();
            foreach (DbNeededPar par in m_NeededPars)
                if (set)
                    par.SetEvents();
                else
                    par.DisposeEvents();
        }

        /// <summary>
        /// Releases the binders and parameters of a view that goes away and forgets the view.
        /// </summary>
        internal void Teardown()
        {
            // Events are detached first, so no load or data change reaches the binders while they
            // are released.
            SetEvents(false);
            foreach (DbAssignItem item in m_Items)
                item.BeforeDispose();
            m_Items.Clear();
            m_NeededPars.Clear();
            m_ProvidedPars.Clear();
            m_Childs.Clear();
            // The view leaves the registry, and the new count is reported as the constructor does.
            m_AllViews.Remove(m_View);
            WrapperMain.ViewsCountChanged(m_AllViews.Count);
        }

        // ---------------------------------------------------------------- batch updates

        /// <summary>
        /// Detaches the events of all views for a batch of changes; EndUpdate reattaches them
        /// and reloads. Calls nest.
        /// </summary>
        public static void BeginUpdate()
        {
            // Only the first of nested calls reaches the views. For example, Begin, Begin, End,
            // End calls BeginUpdate on each view once at the start and EndUpdate once at the end.
            if (s_UpdateNesting++ == 0)
                foreach (IDbCommonView view in m_AllViews.ToArray())
                    ((IDbCommonViewInternal)view).BeginUpdate();
        }

        public static void EndUpdate()
        {
            // Extra EndUpdate calls without a matching BeginUpdate are ignored.
            if (s_UpdateNesting == 0)
                return;
            if (--s_UpdateNesting == 0)
                foreach (IDbCommonView view in m_AllViews.ToArray())
                    ((IDbCommonViewInternal)view).EndUpdate();
        }
    }
}
