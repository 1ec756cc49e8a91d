/*
 * Adapts a WPF UserControl to the view framework. The parameter, binder and child-view methods
 * forward to a DbCommonView made in the constructor, and the interface members map Enabled,
 * Visible and Name onto the WPF properties. InitView and ExitView each run once per cycle, guarded
 * by m_Inited and m_Exited. Both walk the logical tree with NestedViews, so nested WPF views and
 * WinForms DbBasicViews inside a WindowsFormsHost are initialized or torn down together with their
 * parent. A reload flagged with NeedReload runs when the view becomes visible, and EndUpdate turns
 * events back on and then reloads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Forms.Integration;

namespace Wrapper
{
    /// <summary>
    /// WPF twin of DbBasicView: a user control with needed and provided parameters, binders
    /// (here mostly DbWpfCommonSource data sources, added with AddSource) and child views, all kept
    /// by a DbCommonView. InitView initializes a view and the views nested in it; ExitView tears
    /// them down again.
    /// </summary>
    public class DbWpfView : System.Windows.Controls.UserControl, IDbCommonView, IDbCommonViewInternal
    {
        /// <summary>
        /// Holds this view's parameters, binders, parent and children; it is created in the
        /// constructor with this view.
        /// </summary>
        internal DbCommonView m_CommonView;
        /// <summary>
        /// Each flag is cleared when the other is set, so a view that has exited can be initialized
        /// again and an initialized view can be exited again.
        /// </summary>
        bool m_Inited;
        bool m_Exited;

        public event WrapperVoidDel BeforeDispose;

        public object m_Parameter { get; set; }

        public DbWpfView()
        {
            m_CommonView = new DbCommonView(this);
            // Subscribed here so a reload that was deferred while the view was hidden runs as soon
            // as the view is shown.
            IsVisibleChanged += DbWpfView_IsVisibleChanged;
        }

        bool IDbCommonView.Enabled { get { return IsEnabled; } set { IsEnabled = value; } }
        bool IDbCommonView.Visible { get { return IsVisible; } }
        string IDbCommonView.Name { get { return Name; } set { Name = value; } }
        IDbCommonView IDbCommonViewInternal.ParentView
        {
            get { return m_CommonView.m_Parent; }
            set { m_CommonView.m_Parent = value; }
        }
        /// <summary>
        /// A plain stored flag; only the visibility handler below reads and clears it.
        /// </summary>
        bool IDbCommonViewInternal.NeedReload { get; set; }

        public DbAccessor Accessor
        {
            get { return m_CommonView.m_Accessor; }
        }

        // ---------------------------------------------------------------- life cycle

        public static void InitView(DbWpfView view)
        {
            // Repeated calls before an ExitView do nothing, so a view that is reached along
            // several paths is initialized only once.
            if (view.m_Inited)
                return;
            view.m_Inited = true;
            view.m_Exited = false;
            // A view exited before is shown again.
            if (!DbCommonView.m_AllViews.Contains(view))
                DbCommonView.m_AllViews.Add(view);
            view.Init();
        }

        /// <summary>
        /// Initializes the views nested in this one (WPF views and WinForms views in hosts); derived
        /// views add their parameters and sources after calling it.
        /// </summary>
        public virtual void Init()
        {
            // NestedViews stops at each view it finds, so this loop initializes only the nearest
            // nested views. Deeper ones are reached through those views' own Init.
            foreach (object child in NestedViews(this))
            {
                if (child is DbWpfView)
                    InitView((DbWpfView)child);
                else if (child is DbBasicView)
                    DbBasicView.InitView((DbBasicView)child, null);
            }
        }

        /// <summary>
        /// Undoes what Init set up (handlers of derived views).
        /// </summary>
        public virtual void Clear()
        {
        }

        public void ExitView()
        {
            if (m_Exited)
                return;
            // Both flags change before any teardown starts, so an ExitView called again from a
            // BeforeDispose handler or from Clear returns at once.
            m_Exited = true;
            m_Inited = false;
            // The teardown runs in this order: BeforeDispose handlers, the derived Clear, the
            // common view's teardown, then the nested views. The handlers therefore still see the
            // view fully set up.
            if (BeforeDispose != null)
                BeforeDispose();
            Clear();
            m_CommonView.Teardown();
            // Nested WPF views exit in turn, while hosted WinForms views are disposed.
            foreach (object child in NestedViews(this))
            {
                if (child is DbWpfView)
                    ((DbWpfView)child).ExitView();
                else if (child is DbBasicView)
                    ((DbBasicView)child).Dispose();
            }
        }

        void IDbCommonViewInternal.DisposeView()
        {
            ExitView();
        }

        /// <summary>
        /// The views in the logical tree below parent, not looking inside views found.
        /// </summary>
        static List<object> NestedViews(DependencyObject parent)
        {
            List<object> views = new List<object>();
            // Logical children may be plain objects such as strings; these match no branch and are
            // skipped.
            foreach (object child in LogicalTreeHelper.GetChildren(parent))
            {
                if (child is DbWpfView)
                    views.Add(child);
                else if (child is WindowsFormsHost)
                {
                    // A host whose child isn't a DbBasicView is neither added nor searched any
                    // further.
                    if (((WindowsFormsHost)child).Child is DbBasicView)
                        views.Add(((WindowsFormsHost)child).Child);
                }
                else if (child is DependencyObject)
                    views.AddRange(NestedViews((DependencyObject)child));
            }
            // Example: a Grid holding a DbWpfView A, which holds B, yields only A; B is found
            // later by A's own Init or ExitView.
            return views;
        }

        void DbWpfView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The handler also runs when the view is hidden, but then IsVisible is false and
            // nothing happens. The flag is cleared before Reload, so a flag set during the reload
            // stays set.
            if (IsVisible && ((IDbCommonViewInternal)this).NeedReload)
            {
                ((IDbCommonViewInternal)this).NeedReload = false;
                Reload(false);
            }
        }

        /// <summary>
        /// Override this to decline reloads. Reload, the only caller here, always passes false.
        /// </summary>
        public virtual bool WantsReload(bool reloadAll)
        {
            return true;
        }

        void Reload(bool reloadAll)
        {
            // The common view is always asked for a non-full reload (false), whatever reloadAll
            // says.
            if (WantsReload(reloadAll))
                m_CommonView.Reload(false);
        }

        void IDbCommonViewInternal.BeginUpdate()
        {
            // While events are off, changes don't reach the view. EndUpdate switches the events
            // back on and reloads once to catch up.
            m_CommonView.SetEvents(false);
        }

        void IDbCommonViewInternal.EndUpdate()
        {
            m_CommonView.SetEvents(true);
            Reload(false);
        }

        void IDbCommonViewInternal.NeededParLoaded()
        {
            m_CommonView.NeededParLoaded();
        }

        // ---------------------------------------------------------------- parameters and binders

        public int AddNeededPar(string table_name, string pk, string columns)
        {
            return m_CommonView.AddNeededPar(table_name, pk, columns);
        }

        /// <summary>
        /// With the default arguments, a call with only a table name is enough. A call with exactly
        /// three strings binds to the overload above, because C# prefers the candidate that needs
        /// no default values.
        /// </summary>
        public int AddNeededPar(string table_name, string pk = "", string columns = "", string filterPattern = null, string order = null)
        {
            return m_CommonView.AddNeededPar(table_name, pk, columns, filterPattern, order);
        }

        public int AddVolatilePar(string table_name, string pk, string columns, int refresh_time)
        {
            return m_CommonView.AddVolatilePar(table_name, pk, columns, refresh_time);
        }

        public DataView GetNeededPar(DbAssignItem item, int par)
        {
            return m_CommonView.GetNeededPar(item, par);
        }

        public void AddAssign(DbAssignItem item)
        {
            m_CommonView.AddAssign(item);
        }

        /// <summary>
        /// A data source is registered through the same AddAssign as any other binder.
        /// </summary>
        public void AddSource(DbWpfCommonSource source)
        {
            m_CommonView.AddAssign(source);
        }

        public void AddChildView(IDbCommonView view)
        {
            m_CommonView.AddChildView(view);
        }

        public void AddChildView(IDbCommonView view, object par)
        {
            m_CommonView.AddChildView(view, par);
        }

        public void RemoveChildView(IDbCommonView view)
        {
            m_CommonView.RemoveChildView(view);
        }

        public IDbCommonView GetParentView()
        {
            return m_CommonView.GetParentView();
        }

        public virtual void AddProvidedParFromParent(params string[] parent_par_names)
        {
            m_CommonView.AddProvidedParFromParent(parent_par_names);
        }

        public object GetProvidedPar(string name)
        {
            return m_CommonView.GetProvidedPar(name);
        }

        public object GetProvidedParFromParent(string name)
        {
            return m_CommonView.GetProvidedParFromParent(name);
        }

        public void SetProvidedPar(string name, object obj)
        {
            m_CommonView.SetProvidedPar(name, obj);
        }

        public void ProvidedUpdateBegin()
        {
            m_CommonView.ProvidedUpdateBegin();
        }

        public void ProvidedUpdateEnd()
        {
            m_CommonView.ProvidedUpdateEnd();
        }
    }
}
