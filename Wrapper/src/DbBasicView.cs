/*
 * Hosts a database-bound WinForms view that pairs with a DbCommonView and forwards its parameter,
 * provided-parameter, child-view and binding calls to it. Initialization starts at InitView, or at
 * a parent's InitControl, and walks the control tree. Along the way each nested DbBasicView gets
 * its stored config, BeforeInit and AfterInit fire around Init, and shared key and mouse handlers
 * are wired. Splitter positions and grid or list column widths are kept in the per-view m_Config,
 * keyed by a dotted name built from the parent chain, while custom config items live in one static
 * list shared by all views. Disposal saves those settings first, then tears down bindings and
 * nested views, and defers the framework dispose until the outermost call returns. Suspend and
 * Resume detach and reattach the data events of a view, its registered children and the views
 * nested in its controls.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms.Integration;
using System.Runtime.ExceptionServices;
using System.Data;
using System.Collections.Generic;
using CommonUtils.Navigator;
using CommonUtils;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Wrapper;

namespace Wrapper
{
    public partial class DbBasicView : UserControl, IDbCommonView, IDbCommonViewInternal
    {
        /// <summary>
        /// Created last in the constructor with this view as owner. It holds the assign items,
        /// needed and provided parameters and child list that most public methods below forward to
        /// or iterate.
        /// </summary>
        internal DbCommonView m_CommonView;        
        /// <summary>
        /// Shared by every view and set through InitHelpHandler. F1 does nothing while it is null.
        /// </summary>
        static EventHandler m_HelpHandler;
        /// <summary>
        /// Process-wide switch set by ShowBasicViewName. It gates both the Ctrl-click name dialog
        /// and the name text drawn in Paint.
        /// </summary>
        static bool m_ShowBasicViewName;
        static bool m_ShowVisiblePar;
        /// <summary>
        /// Assigned only in SetViewConfig, so it stays null when no config list was set before
        /// initialization.
        /// </summary>
        DbSerializableConfig m_Config;
        /// <summary>
        /// Set by AddCustomConfig. While it is null, SetViewConfig and SaveCustomConfigs raise no
        /// custom-config events.
        /// </summary>
        Type m_CustomConfigType;
        bool m_SerializeCustomConfig;
        /// <summary>
        /// Despite the name, this is set while the N key is down (KeyDown) and cleared on N key up
        /// or after the name dialog is shown.
        /// </summary>
        bool m_CtrlPressed;
        protected static CommonManipulator m_Manipulator;
        protected static CommonNavigator m_Navigator;
        /// <summary>
        /// Guards SuspendEvents and ResumeEvents, so events are detached or reattached at most once
        /// per suspend or resume cycle.
        /// </summary>
        bool m_Suspended;
        /// <summary>
        /// When true, InitConfigs registers no grid or list column-width handlers, and
        /// RefreshConfigs only calls SetRealWidthAsWidth on grids instead of syncing them with
        /// m_Config.
        /// </summary>
        public bool m_IgnoreFastDataGridsConfig;
        /// <summary>
        /// Passed to m_CommonView.Reload on every Reload that WantsReload allows.
        /// </summary>
        bool alwaysReload;
        /// <summary>
        /// Depth of nested Dispose calls across all views. Only the call that brings it back to
        /// zero performs the deferred framework disposal.
        /// </summary>
        static int m_DisposeNesting;
        /// <summary>
        /// Collects views whose Dispose ran while an outer Dispose was in progress. It exists only
        /// between the outermost call's start and end.
        /// </summary>
        static List<Control> m_DisposeList;
        /// <summary>
        /// Pairs DisposeDbEvents with SetDbEvents. A second begin or an end without a begin throws.
        /// </summary>
        bool m_Updating;
        /// <summary>
        /// One entry per custom item type, shared by all views. GetCustomConfig appends to it, and
        /// ClearCustomConfigItems empties it.
        /// </summary>
        public static List<DbCustomConfig> m_AllCustomConfigs = new List<DbCustomConfig>();
        /// <summary>
        /// Separator for the names built by MakeViewName and for splitting ToString() in Paint.
        /// </summary>
        static Char[] dots = { '.' };

        /// <summary>
        /// Explicit interface members map straight onto the Control properties of the same names.
        /// </summary>
        bool IDbCommonView.Enabled { get => this.Enabled; set => this.Enabled = value; }
        bool IDbCommonView.Visible { get => this.Visible; }
        string IDbCommonView.Name { get => this.Name; set => this.Name = value; }
        public DbAccessor Accessor { get { return m_CommonView.m_Accessor; } }

        /// <summary>
        /// The parent link lives in m_CommonView, and MakeViewName walks it. Changing it changes
        /// the key under which this view's settings are stored.
        /// </summary>
        IDbCommonView IDbCommonViewInternal.ParentView
        {
            get
            {
                return m_CommonView.m_Parent;
            }
            set
            {
                m_CommonView.m_Parent = value;
            }
        }
        /// <summary>
        /// Consumed in DbBasicView_VisibleChanged: a reload requested while hidden runs when the
        /// view becomes visible.
        /// </summary>
        bool IDbCommonViewInternal.NeedReload { get; set; }

        public object m_Parameter { get; set; }
        public object m_GotoParameter { get; set; }
        public bool Initializing { get; set; }

        /// <summary>
        /// Raised from SetViewConfig only when a custom config type was registered with
        /// AddCustomConfig beforehand, so that registration must happen before initialization.
        /// </summary>
        [Description("When custom config is loaded")]
        [DefaultValue(null)]
        public event DbCustomConfigEvent LoadCustomConfig;

        /// <summary>
        /// Raised from SaveCustomConfigs, which Dispose and SaveActCustomConfigs call. It receives
        /// the shared item returned by GetCustomConfig.
        /// </summary>
        [Description("When custom config is saved")]
        [DefaultValue(null)]
        public event DbCustomConfigEvent SaveCustomConfig;
        public delegate void DbCustomConfigEvent(DbCustomItem CustomItem);


        /// <summary>
        /// Fires right after Init, both in InitView and when a parent initializes this view through
        /// InitControl.
        /// </summary>
        [Description("Occurs after init function is called")]
        [DefaultValue(null)]
        public event WrapperVoidDel AfterInit;

        [Description("Occurs before init function is called")]
        [DefaultValue(null)]
        public event WrapperVoidDel BeforeInit;

        /// <summary>
        /// Fires at the very start of Dispose, before settings are saved and bindings are torn
        /// down.
        /// </summary>
        [Description("Occurs before dispose disposing view")]
        [DefaultValue(null)]
        public event WrapperVoidDel BeforeDispose;

        [Description("Occurs before resuming view")]
        [DefaultValue(null)]
        public event WrapperVoidDel BeforeResume;
        
        [Description("Occurs before suspending view")]
        [DefaultValue(null)]
        public event WrapperVoidDel BeforeSuspend;

        public static bool SaveImmediate { get; set; }

        public bool AlwaysReload
        {
            get
            {
                return alwaysReload;
            }
            set
            {
                alwaysReload = value;
            }
        }

        /// <summary>
        /// InitializeComponent runs first, so Width is already the designer size when ComputeGBrush
        /// builds the gradient brush. m_CommonView is created last.
        /// </summary>
        public DbBasicView()
        {
            InitializeComponent();
            // The view itself gets the same key and mouse handlers that InitKeyMouse later
            // attaches to its child controls.
            Paint += new System.Windows.Forms.PaintEventHandler(DbBasicView_Paint);
            KeyDown += new System.Windows.Forms.KeyEventHandler(DbBasicView_KeyDown);
            KeyUp += new System.Windows.Forms.KeyEventHandler(DbBasicView_KeyUp);
            MouseClick += new System.Windows.Forms.MouseEventHandler(DbBasicView_MouseClick);
            m_VisibleParName = null;
            m_CtrlPressed = false;
            m_SerializeCustomConfig = true;
            m_Suspended = false;
            m_ShowBgGradient = false;
            Initializing = false;
            m_Disposing = false;
            ComputeGBrush();
            m_CommonView = new DbCommonView(this);
        }

        /// <summary>
        /// Recurses through container controls to reach nested DbBasicViews, which get the same
        /// config, Init and event sequence as InitView except for parameters. Because
        /// TableLayoutPanel derives from Panel, the Panel branch takes it before the final check.
        /// </summary>
        public void InitControl(Control control)
        {
            if (control is SplitContainer)
            {
                SplitContainer cont = (SplitContainer)control;
                // Both panels are walked before the resize handler is attached, so nested views
                // are initialized first.
                InitControls(cont.Panel1.Controls);
                InitControls(cont.Panel2.Controls);
                cont.Resize += new System.EventHandler(this.split_Resize);
            }
            else
                if (control is TabControl)
                {
                    foreach (TabPage page in ((TabControl)control).TabPages)
                        InitControls(page.Controls);
                }
                else
                    if (control is GroupBox)
                    {
                        GroupBox gb = (GroupBox)control;
                        InitControls(gb.Controls);
                    }
                    else
                        if (control is Panel)
                        {
                            Panel p = (Panel)control;
                            InitControls(p.Controls);
                        }
                        else
                            if (control is ElementHost)
                            {
                                ElementHost host = control as ElementHost;
                                // A hosted WPF view is initialized through DbWpfView.InitView, and
                                // its content is not walked further here.
                                if (host.Child is DbWpfView) 
                                    DbWpfView.InitView((DbWpfView)host.Child);
                            }
                            else
                                if (control is DbBasicView)
                                {
                                    DbBasicView view = (DbBasicView)control;
                                    if (DbBasicViewConfigs.m_AllConfigs != null)
                                    {
                                        // Looks up an existing stored config for the child view or
                                        // creates and registers one under the child's dotted name.
                                        // The lookup runs only when a config list has been
                                        // supplied through SetViewConfigs.
                                        DbSerializableConfig config = DbBasicViewConfigs.FindViewConfig(view);
                                        if (config == null)
                                        {
                                            config = new DbSerializableConfig(MakeViewName(view));
                                            DbBasicViewConfigs.m_AllConfigs.Add(config);
                                        }
                                        view.SetViewConfig(config);
                                    }
                                    // Attaches this outer view's key and mouse handlers to the
                                    // child's controls before the child initializes itself.
                                    InitKeyMouse(view.Controls);
                                    if(view.BeforeInit != null)
                                        view.BeforeInit.Invoke();
                                    // The child's Init walks the child's own controls, so deeper
                                    // nesting is handled recursively.
                                    view.Init();
                                    if (view.AfterInit != null)
                                        view.AfterInit.Invoke();

                                    // Runs after Init so that controls set up during Init are
                                    // included.
                                    if (DbBasicViewConfigs.m_AllConfigs != null)
                                        InitConfigs(view.Controls);
                                }
                                else
                                    if (control is TableLayoutPanel)
                                    {
                                        TableLayoutPanel tpanel = (TableLayoutPanel)control;
                                        InitControls(tpanel.Controls);
                                    }
        }

        protected virtual void OnBeforeInit()
        {
            if (BeforeInit != null)
                BeforeInit.Invoke();
        }

        protected virtual void OnBeforeDispose()
        {
            if (BeforeDispose != null)
                BeforeDispose.Invoke();
        }

        /// <summary>
        /// Runs once per SplitContainer: the first resize passes the splitter to SetItemConfig. The
        /// handler then removes itself and subscribes SplitterMoved, so later moves go to
        /// GetItemConfig instead.
        /// </summary>
        private void split_Resize(object sender, EventArgs e)
        {
            SplitContainer cont = (SplitContainer)sender;
            DbSerializableConfigs.SetItemConfig(MakeViewName(this), m_Config, cont);
            // Removing a freshly created delegate works because delegate equality compares target
            // and method.
            cont.Resize -= new System.EventHandler(this.split_Resize);
            cont.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.SplitContainer_SplitterMoved);
        }

        public void InitControls(Control.ControlCollection controls)
        {
            foreach (Control control in controls)
                InitControl(control);
        }

        public virtual void Init()
        {
            InitControls(Controls);
        }

        public void ExitView()
        {
        }

        /// <summary>
        /// Drops any pending navigator validation for this view before the cleanup in Dispose.
        /// </summary>
        public void DisposeView()
        {
            CommonNavigator.DropPendingValidation(this);
            Dispose();
        }

        public void SetParameter(object par)
        {
            m_Parameter = par;
        }

        public void SetGotoParameter(object par)
        {
            m_GotoParameter = par;
        }

        public static void InitView(DbBasicView view, object par)
        {
            InitView(view, par, null);
        }

        /// <summary>
        /// The order matters. Config is assigned first so LoadCustomConfig can fire. Parameters are
        /// set before Init so Init can read m_Parameter and m_GotoParameter, and column configs are
        /// registered after Init so controls created there are covered.
        /// </summary>
        public static void InitView(DbBasicView view, object par, object jump_par)
        {
            if (DbBasicViewConfigs.m_AllConfigs != null)
            {
                DbSerializableConfig config = DbBasicViewConfigs.FindViewConfig(view);
                if (config == null)
                {
                    config = new DbSerializableConfig(MakeViewName(view));
                    DbBasicViewConfigs.m_AllConfigs.Add(config);
                }
                view.SetViewConfig(config);
            }

            view.SetParameter(par);
            view.SetGotoParameter(jump_par);
            if (view.BeforeInit != null)
                view.BeforeInit.Invoke();
            view.Init();
            if (view.AfterInit != null)
                view.AfterInit.Invoke();

            if (DbBasicViewConfigs.m_AllConfigs != null)
                view.InitConfigs(view.Controls);

            // Key and mouse hooks and localized texts are applied last, over the controls as Init
            // left them.
            view.InitKeyMouse(view.Controls);            
            National.SetTexts(view);
        }

        public static void SetNavigator(CommonNavigator navigator)
        {
            m_Navigator = navigator;
        }

        public static void SetManipulator(CommonManipulator manipulator)
        {
            m_Manipulator = manipulator;
        }

        /// <summary>
        /// Only stores the link. It should be set before the view's config is looked up, since the
        /// stored-settings name follows the parent chain.
        /// </summary>
        public void SetParentView(IDbCommonView parentView)
        {
            ((IDbCommonViewInternal)this).ParentView = parentView;
        }        

        /// <summary>
        /// Null is ignored silently. Only types whose base or grandparent base is exactly
        /// DbCustomItem are accepted, and deeper descendants throw SystemException.
        /// </summary>
        public void AddCustomConfig(Type ConfigType, bool Serialize)
        {
            if (ConfigType == null)
            {                
                return;
            }

            if (ConfigType.BaseType != typeof(DbCustomItem) && ConfigType.BaseType.BaseType != typeof(DbCustomItem))
            {        
                throw new SystemException(String.Format("Type '{0}' does not inherit from DbCustomItem", ConfigType.ToString()));
            }
     
            m_CustomConfigType = ConfigType;
            m_SerializeCustomConfig = Serialize;
        }

        /// <summary>
        /// Walks the tree but stops at nested DbBasicViews, which register their own grids. A
        /// ListView whose parent is a FastDataGrid is skipped.
        /// </summary>
        private void InitConfigs(Control.ControlCollection controls)
        {
            foreach (Control control in controls)
            {                
                if (control is FastDataGrid && !m_IgnoreFastDataGridsConfig)
                {
                    // Passes this view's dotted name and config along with a column-width handler
                    // that records later width changes.
                    DbSerializableConfigs.InitFastDataGrid(MakeViewName(this), m_Config, (FastDataGrid)control, this.FastDataGrid_ColumnWidthChanged);
                }
                else
                    if (control is System.Windows.Forms.ListView && !m_IgnoreFastDataGridsConfig)
                    {
                        if (control.Parent != null && !(control.Parent is FastDataGrid))
                            DbSerializableConfigs.InitListView(MakeViewName(this), m_Config, (System.Windows.Forms.ListView)control, this.ListView_ColumnWidthChanged);
                    }
                    else
                        if (!(control is DbBasicView))
                            InitConfigs(control.Controls);
            }
        }

        /// <summary>
        /// Stores the config. If a custom type is registered and LoadCustomConfig has subscribers,
        /// it hands them the shared custom item for that type, creating the item on first use.
        /// </summary>
        private void SetViewConfig(DbSerializableConfig config)
        {
            m_Config = config;
            if (m_CustomConfigType == null)
                return;

            if (LoadCustomConfig != null)
                LoadCustomConfig(GetCustomConfig(m_CustomConfigType, m_SerializeCustomConfig));
        }

        public static void SetViewConfigs(List<DbSerializableConfig> configs)
        {
            DbBasicViewConfigs.m_AllConfigs = configs;
        }

        public static void SetCustomConfigItems(List<DbCustomItem> items, bool erase, bool serializable)
        {
            DbCustomConfigs.SetAllCustomConfigs(m_AllCustomConfigs, items, erase, serializable);
        }

        public static List<DbCustomItem> GetCustomConfigItems(bool serializable)
        {
            return DbCustomConfigs.GetAllCustomItems(m_AllCustomConfigs, serializable);
        }

        public static void ClearCustomConfigItems()
        {
            m_AllCustomConfigs.Clear();
        }

        /// <summary>
        /// Recurses through every descendant, including the inside of nested views, so views nested
        /// at any depth save their custom items.
        /// </summary>
        public void SaveChildCustomConfigs(Control.ControlCollection controls)
        {
            foreach (Control control in controls)
            {
                {
                    if (control is DbBasicView)
                        ((DbBasicView)control).SaveCustomConfigs();
                    SaveChildCustomConfigs(control.Controls);
                }
            }
        }

        /// <summary>
        /// Works on the navigator's active control only, saving nested views before the active view
        /// itself.
        /// </summary>
        public static void SaveActCustomConfigs()
        {
            DbBasicView view = m_Navigator.ActUserControl as DbBasicView;
            if (view != null)
            {
                view.SaveChildCustomConfigs(view.Controls);
                view.SaveCustomConfigs();
            }
        }

        public void SaveCustomConfigs()
        {
            if (SaveCustomConfig != null && m_CustomConfigType != null)
                SaveCustomConfig(GetCustomConfig(m_CustomConfigType, m_SerializeCustomConfig));
        }

        /// <summary>
        /// Returns the existing item whose runtime type equals ItemType exactly. Otherwise it
        /// creates one through the public parameterless constructor and registers it. The Serialize
        /// flag matters only on that first creation, and later calls with a different flag get the
        /// existing item unchanged.
        /// </summary>
        internal static DbCustomItem GetCustomConfig(Type ItemType, bool Serialize)
        {
            foreach (DbCustomConfig config in m_AllCustomConfigs)
            {                
                if (config.m_Item.GetType() == ItemType)
                {
                    return config.m_Item;
                }
            }
            DbCustomItem CustomItem = (DbCustomItem)ItemType.GetConstructor(new Type[] { }).Invoke(new object[] { });
            DbCustomConfig NewConfig = new DbCustomConfig(CustomItem, Serialize);                        
            m_AllCustomConfigs.Add(NewConfig);
            return CustomItem;
        }

        /// <summary>
        /// Builds the key used for stored settings from the parent chain, outermost first. Example:
        /// a view "Grid" whose parent is "Detail", whose parent is "Main", collects [Grid, Detail,
        /// Main] and then produces "Main.Detail.Grid".
        /// </summary>
        public static string MakeViewName(IDbCommonView view)
        {
            List<string> nameParts = new List<string>();
            nameParts.Add(view.Name);
            while (((IDbCommonViewInternal)view).ParentView != null)
            {
                view = ((IDbCommonViewInternal)view).ParentView;
                nameParts.Add(view.Name);
            }
            
            string s = "";
            for (int i = nameParts.Count - 1; i > -1; --i)
                s += nameParts[i] + dots[0];
            // Each part was followed by a dot, so this strips the trailing one. The string is
            // never empty here, because at least one dot was appended.
            if (s.Length != 0)
                s = s.Substring(0, s.Length - 1);
            return s;        
        }

        /// <summary>
        /// Syncs splitters and grids with m_Config. It runs on each visible Reload and on Dispose,
        /// which is how final sizes reach the config before a view goes away. Plain Panels are not
        /// descended into here, unlike InitControl.
        /// </summary>
        private void RefreshConfigs(Control.ControlCollection controls)
        {
            foreach (Control control in controls)
            {                
                if (control is SplitContainer)
                {
                    SplitContainer splitCont = (SplitContainer)control;
                    RefreshConfigs(splitCont.Panel1.Controls);
                    RefreshConfigs(splitCont.Panel2.Controls);
                    // Panels are processed before the splitter's own setting, so nested grids are
                    // synced first.
                    DbSerializableConfigs.SetItemConfig(MakeViewName(this), m_Config, splitCont);
                }
                else
                    if (control is TabControl)
                    {
                        foreach (TabPage page in ((TabControl)control).TabPages)
                            RefreshConfigs(page.Controls);                            
                    }
                    else
                        if (control is GroupBox)
                        {
                            GroupBox gb = (GroupBox)control;
                            RefreshConfigs(gb.Controls);
                        }
                        else
                            if (control is FastDataGrid)
                            {
                                if (m_IgnoreFastDataGridsConfig)
                                    ((FastDataGrid)control).SetRealWidthAsWidth();
                                else
                                {
                                    // For grids, GetItemConfig runs first and SetItemConfig right
                                    // after, with the same name and config.
                                    DbSerializableConfigs.GetItemConfig(MakeViewName(this), m_Config, (FastDataGrid)control);                                    
                                    DbSerializableConfigs.SetItemConfig(MakeViewName(this), m_Config, (FastDataGrid)control);                                    
                                }
                            }
                            else
                                if (control is TableLayoutPanel)
                                {
                                    TableLayoutPanel tpanel = (TableLayoutPanel)control;
                                    RefreshConfigs(tpanel.Controls);
                                }                    
            }
        }

        /// <summary>
        /// These three handlers pass the changed control to GetItemConfig under this view's name,
        /// the same call made on every splitter move or column resize.
        /// </summary>
        private void FastDataGrid_ColumnWidthChanged(object sender, System.Windows.Forms.ColumnWidthChangedEventArgs e)
        {
            DbSerializableConfigs.GetItemConfig(MakeViewName(this), m_Config, (FastDataGrid)sender);
        }

        private void SplitContainer_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
        {
            DbSerializableConfigs.GetItemConfig(MakeViewName(this), m_Config, (SplitContainer)sender);
        }

        private void ListView_ColumnWidthChanged(object sender, System.Windows.Forms.ColumnWidthChangedEventArgs e)
        {
            DbSerializableConfigs.GetItemConfig(MakeViewName(this), m_Config, (System.Windows.Forms.ListView)sender);
        }

        public static void InitHelpHandler(EventHandler help_handler)
        {
            m_HelpHandler = help_handler;
        }

        public static void ShowBasicViewName(bool show)
        {
            m_ShowBasicViewName = show;
        }

        public static void ShowVisiblePar(bool show)
        {
            m_ShowVisiblePar = show;
        }

        /// <summary>
        /// Descends through plain containers, children before parents. Nested DbBasicViews and
        /// TabControls, with everything beneath them, are left out.
        /// </summary>
        private void InitKeyMouse(Control.ControlCollection controls)
        {
            foreach (Control control in controls)
            {
                if (!(control is DbBasicView) && !(control is TabControl))
                {
                    if (control.Controls.Count > 0) 
                        InitKeyMouse(control.Controls);
                    InitKeyMouse(control);
                }
            }
        }

        private void InitKeyMouse(Control control)
        {
            control.KeyDown += new System.Windows.Forms.KeyEventHandler(DbBasicView_KeyDown);
            control.KeyUp += new System.Windows.Forms.KeyEventHandler(DbBasicView_KeyUp);
            control.MouseClick += new System.Windows.Forms.MouseEventHandler(DbBasicView_MouseClick);        
        }

        /// <summary>
        /// Shows the full ToString() of the nearest enclosing DbBasicView in a read-only dialog,
        /// but only for a left click while N is held and only with view names enabled.
        /// </summary>
        private void DbBasicView_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left && m_CtrlPressed && m_ShowBasicViewName && (sender is Control))
            {
                Control control = (Control)sender;
                // Stops at the first DbBasicView or at the top-level control. Because the loop
                // checks Parent, control never becomes null.
                while (control.Parent != null)
                {
                    if (control is DbBasicView) 
                        break;
                    control = control.Parent;
                }
                if (control != null)
                    if (control is DbBasicView)
                    {
                        DbStdName std_name = new DbStdName();
                        std_name.textBox1.Text = control.ToString();
                        std_name.textBox1.ReadOnly = true;
                        std_name.ShowDialog();
                    }
                m_CtrlPressed = false;
            }
        }

        /// <summary>
        /// Carries out a reload that was deferred while the view was hidden, and clears the flag so
        /// it happens once.
        /// </summary>
        private void DbBasicView_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible && ((IDbCommonViewInternal)this).NeedReload)
            {
                Reload();
                ((IDbCommonViewInternal)this).NeedReload = false;
            }
        }

        /// <summary>
        /// Detaches the events of every assign item and needed parameter. EndUpdate reattaches them
        /// and then reloads, so changes made in between are picked up once.
        /// </summary>
        void IDbCommonViewInternal.BeginUpdate()
        {
            foreach (DbAssignItem assign in m_CommonView.m_Items)
                assign.DisposeEvents();

            foreach (DbNeededPar par in m_CommonView.m_NeededPars)
                par.DisposeEvents();
        }

        void IDbCommonViewInternal.EndUpdate()
        {
            foreach (DbAssignItem assign in m_CommonView.m_Items)
                assign.SetEvents();

            foreach (DbNeededPar par in m_CommonView.m_NeededPars)
                par.SetEvents();

            Reload();
        }

        public static void BeginUpdate()
        {
            DbCommonView.BeginUpdate();
        }

        public static void EndUpdate()
        {
            DbCommonView.EndUpdate();
        }

        public static void EndUpdate(DbXmlTask task)
        {
            EndUpdate();
        }

        /// <summary>
        /// F1 walks up from the control that had focus to the nearest DbBasicView and passes that
        /// view as sender to the shared help handler. Without a handler or a view ancestor, nothing
        /// happens.
        /// </summary>
        private void DbBasicView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case System.Windows.Forms.Keys.F1:
                    if (m_HelpHandler != null)
                        if (sender is Control)
                        {
                            Control control = (Control)sender;
                            do
                            {
                                if (control is DbBasicView)
                                    break;
                                control = control.Parent;
                            }
                            while (control != null);
                            if (control != null)
                                if (control is DbBasicView)
                                {                                    
                                    m_HelpHandler(control, null);
                                    return;
                                }
                        }
                    break;

                case System.Windows.Forms.Keys.N:
                    m_CtrlPressed = true;
                    break;
            }
        }

        private void DbBasicView_KeyUp(object sender, KeyEventArgs e)
        {
            switch(e.KeyCode)
            {
                case Keys.N:
                    m_CtrlPressed = false;
                    break;
            }
        }

        /// <summary>
        /// Set by SetVisiblePar. It names the parameter whose formatted value is shown on
        /// m_ParLabels and drawn in the corner by Paint.
        /// </summary>
        public string m_VisibleParName;
        public Label[] m_ParLabels;

        /// <summary>
        /// Formats the visible parameter through the accessor. A bare name is wrapped: "Id" becomes
        /// "Par(Id)", while a name already containing "Par(" is used as is. It returns null when
        /// the display is off, no name is set or formatting yields null.
        /// </summary>
        private string PrepapareVisiblePar()
        {
            if (m_ShowVisiblePar && m_VisibleParName != null)
            {
                string s = Accessor.FormatParam(m_VisibleParName.IndexOf("Par(") > -1 ? m_VisibleParName : "Par(" + m_VisibleParName + ")");
                if (s != null)
                    return s;
            }
            return null;
        }

        /// <summary>
        /// Every label in m_ParLabels gets the same formatted text. When the text is null, the
        /// labels keep their previous contents.
        /// </summary>
        private void ReloadParLabels()
        {
            string s = PrepapareVisiblePar();
            if (m_ParLabels != null && s != null)
            {
                if (!(m_ParLabels == null && s == null))
                    foreach (Label l in m_ParLabels)
                        l.Text = s;
            }
        }

        /// <summary>
        /// Draws the parameter text, the last dot-separated segment of ToString(), or both joined
        /// by a comma in the bottom-right corner. Example: with "42" and a ToString of "A.B.C", it
        /// draws "42,C".
        /// </summary>
        private void DbBasicView_Paint(object sender, PaintEventArgs e)
        {
            var s = PrepapareVisiblePar();
            var z = "";
            if (s != null)
                z = ",";

            if (m_ShowBasicViewName)
                {
                    string[] st = this.ToString().Split(dots);
                    // When s is null, z is empty and the null concatenates as an empty string, so
                    // only the name segment is drawn.
                    if (st.Length != 0)
                        s += z + st[st.Length - 1];
                }
            if (s!=null)
            {
                SizeF size = e.Graphics.MeasureString(s, SystemFonts.DefaultFont);
                // Right-aligns the text: x is the client width minus the measured text width, and
                // y is one default-font line above the bottom edge.
                Point point = new Point(this.ClientSize.Width - (int)size.Width, this.ClientSize.Height - SystemFonts.DefaultFont.Height);
                e.Graphics.DrawString(s, SystemFonts.DefaultFont, SystemBrushes.ControlDark, point);
            }
        }

        /// <summary>
        /// Runs the full DbBasicView Dispose on nested views and ExitView on hosted WPF views.
        /// Other controls are searched recursively, and hosted WPF content is not walked further.
        /// </summary>
        public void DisposeControls(Control.ControlCollection controls)
        {   
            foreach (Control control in controls)
            {
                if (control is DbBasicView)
                    ((DbBasicView)control).Dispose();
                else
                    if (control is ElementHost)
                    {
                        if (((ElementHost)control).Child is DbWpfView)
                            ((DbWpfView)((ElementHost)control).Child).ExitView();
                    }
                    else
                        DisposeControls(control.Controls);
            }
        }
        
        /// <summary>
        /// Saves settings and custom items, releases bindings and nested views, and unregisters
        /// from the global view list. Nested views disposed during DisposeControls see a nesting
        /// level above zero, so they only add themselves to m_DisposeList.
        /// </summary>
        public void Dispose()
        {
            m_Disposing = true;
            if (BeforeDispose != null)
                    BeforeDispose.Invoke();

            // Settings are captured before any item or control is torn down, while controls still
            // hold their current sizes.
            RefreshConfigs(Controls);
            SaveCustomConfigs();

            // Only the outermost call creates the shared list. Example: disposing A, which
            // contains B, which contains C, raises the count 1, 2, 3. C and B each add themselves
            // on the way back, and A at zero disposes C, then B, then itself.
            if (m_DisposeNesting == 0) m_DisposeList = new List<Control>();
            m_DisposeNesting++;

            foreach (DbAssignItem assign in m_CommonView.m_Items)
            {
                assign.DisposeEvents();
                // Events are detached before BeforeDispose on each item, and the lists are then
                // cleared so this view holds no bindings afterwards.
                assign.BeforeDispose();
            }
            m_CommonView.m_Items.Clear();

            foreach (DbNeededPar par in m_CommonView.m_NeededPars)
                par.DisposeEvents();
            m_CommonView.m_NeededPars.Clear();

            m_CommonView.m_ProvidedPars.Clear();
            m_CommonView.m_Childs.Clear();

            DisposeControls(Controls);            
            DbCommonView.m_AllViews.Remove(this);
            WrapperMain.ViewsCountChanged(DbCommonView.m_AllViews.Count);

            m_DisposeNesting--;
            if(m_DisposeNesting==0)
            {
                // The list is typed as Control, so these calls use the framework Dispose rather
                // than this class's Dispose, whose cleanup already ran for each entry.
                foreach (Control control in m_DisposeList)
                    control.Dispose();
                
                base.Dispose();

                m_DisposeList.Clear();
                m_DisposeList = null;
            }
            else
                m_DisposeList.Add(this);
        }

        /// <summary>
        /// Unlike BeginUpdate, this detaches only the needed-parameter events, and it must be
        /// paired with SetDbEvents. Calling it twice in a row throws.
        /// </summary>
        public void DisposeDbEvents()
        {
            if (m_Updating)
                throw new Exception("cannot call begin update more than once");
            m_Updating = true;

            if (m_CommonView.m_NeededPars != null)
            {
                foreach (DbNeededPar par in m_CommonView.m_NeededPars)
                    par.DisposeEvents();
            }
        }

        public void SetDbEvents()
        {
            if (!m_Updating)
                throw new Exception("cannot call end update without calling begin update");
            m_Updating = false;

            if (m_CommonView.m_NeededPars != null)
            {
                foreach (DbNeededPar par in m_CommonView.m_NeededPars)
                    par.SetEvents();
            }
        }

        /// <summary>
        /// Each of these overloads forwards to m_CommonView and returns its integer result
        /// unchanged.
        /// </summary>
        public int AddNeededPar(DbNeededPar par)
        {
            return m_CommonView.AddNeededPar(par);
        }

        public int AddNeededPar(string table_name, string pk, string columns)
        {
            return m_CommonView.AddNeededPar(table_name, pk, columns);
        }

        public int AddNeededPar(string table_name, string pk, string columns, string filter, string order)
        {
            return m_CommonView.AddNeededPar(table_name, pk, columns, filter, order);
        }

        public int AddNeededPar(string table_name, string pk, string columns, EventHandler<DbNeededParConst.SetDataViewEventArgs> setDataViewHandler)
        {
            return m_CommonView.AddNeededPar(table_name, pk, columns, setDataViewHandler);
        }

        public int AddNeededPar(string table_name, string pk, string columns, string filter, string order, EventHandler<DbNeededParConst.SetDataViewEventArgs> setDataViewHandler)
        {
            return m_CommonView.AddNeededPar(table_name, pk, columns, filter, order, setDataViewHandler);
        }

        public int AddVolatilePar(string table_name, string pk, string columns, int refresh_time)
        {
            return m_CommonView.AddVolatilePar(table_name, pk, columns, refresh_time);
        }

        public int AddVolatilePar(string table_name, string pk, string columns, string filter, string order, int refresh_time)
        {
            return m_CommonView.AddVolatilePar(table_name, pk, columns, filter, order, refresh_time);
        }

        public int AddXmlTablePar(string name)
        {
            return m_CommonView.AddXmlTablePar(name);
        }

        public int AddXmlTablePar(string name, string filter, string order)
        {
            return m_CommonView.AddXmlTablePar(name, filter, order);
        }

        public void ChangeNeededPar(int par_id, string table_name, string pk, string columns, string filter, string order)
        {
            m_CommonView.ChangeNeededPar(par_id, table_name, pk, columns, filter, order);
        }

        public void ChangeNeededPar(int par_id, string table_name, string pk, string columns)
        {
            m_CommonView.ChangeNeededPar(par_id, table_name, pk, columns);
        }

        public void ChangeVolatilePar(int par_id, string table_name, string pk, string columns, string filter, string order, int refresh_time)
        {
            m_CommonView.ChangeVolatilePar(par_id, table_name, pk, columns, filter, order, refresh_time);
        }

        public void ChangeVolatilePar(int par_id, string table_name, string pk, string columns, int refresh_time)
        {
            m_CommonView.ChangeVolatilePar(par_id, table_name, pk, columns, refresh_time);
        }

        public void ChangeNeededPar(int par_id, DbNeededPar par)
        {
            m_CommonView.ChangeNeededPar(par_id, par);
        }

        internal void Refill()
        {
            m_CommonView.Refill();
        }

        /// <summary>
        /// Configs, parameter labels and repainting are refreshed only while visible, but the data
        /// reload runs whenever WantsReload agrees, even for a hidden view.
        /// </summary>
        public void Reload(bool reloadAll = false)
        {
            if (Visible)
            {
                RefreshConfigs(Controls);
                ReloadParLabels();

                Invalidate();                
            }

            if (WantsReload(reloadAll))
                m_CommonView.Reload(alwaysReload);
        }

        public DataView GetNeededPar(DbAssignItem item, int par)
        {
            return m_CommonView.GetNeededPar(item, par);
        }

        void IDbCommonViewInternal.NeededParLoaded()
        {
            m_CommonView.NeededParLoaded();
        }

        public virtual void AddProvidedParFromParent(params string[] parent_par_names)
        {
            m_CommonView.AddProvidedParFromParent(parent_par_names);
        }

        public void AddProvidedParFromColumn(string name, int par, string column)
        {
            m_CommonView.AddProvidedParFromColumn(name, par, column);
        }

        public void ProvidedUpdateBegin()
        {
            m_CommonView.ProvidedUpdateBegin();
        }

        public void ProvidedUpdateEnd()
        {
            m_CommonView.ProvidedUpdateEnd();
        }

        public void SetProvidedPar(string name, object obj)
        {
            m_CommonView.SetProvidedPar(name, obj);
        }

        public Dictionary<string, object> GetProvidedPars()
        {
            return m_CommonView.GetProvidedPars();
        }

        public Dictionary<string, object> GetProvidedParsFromParent()
        {
            return m_CommonView.GetProvidedParsFromParent();
        }

        public object GetProvidedPar(string name)
        {
            return m_CommonView.GetProvidedPar(name);
        }

        public object GetProvidedParFromParent(string name)
        {
            return m_CommonView.GetProvidedParFromParent(name);
        }

        public void SetProvidedParAsSelf(string name)
        {
            m_CommonView.SetProvidedParAsSelf(name);
        }
    
        /// <summary>
        /// Takes effect on the next Reload, which updates the labels, and on the next repaint.
        /// </summary>
        public void SetVisiblePar(string par_name, params Label[] labels)
        {
            m_VisibleParName = par_name;
            m_ParLabels = labels;
        }

        /// <summary>
        /// Set at the start of Dispose and never reset.
        /// </summary>
        public bool m_Disposing;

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

        /// <summary>
        /// Does nothing until both navigator and manipulator have been set. A tree manipulator
        /// switches the view itself. Otherwise the active control is closed, the new one is opened,
        /// and the navigator's structure position is synced to the new view's type and parameter.
        /// </summary>
        public static void GotoView(Type view, object parameter, object goToParameter)
        {
            if (m_Manipulator == null || m_Navigator == null)
                return;

            if (m_Manipulator is DbBasicViewTreeManipulator)
            {
                ((DbBasicViewTreeManipulator)m_Manipulator).SetActControl(view, parameter, goToParameter, false);
                return;
            }

            DbBasicViewDef definition = new DbBasicViewDef(view, parameter, goToParameter);
            m_Navigator.CloseActControl();
            m_Navigator.SetActControl(definition);
            m_Navigator.SetActPosInStructure(DbBasicViewDef.GetStructure(m_Navigator.GetLogicStructure(), definition.m_Type, definition.m_Parameter, null));
        }

        /// <summary>
        /// Opens the view with this view as its parent, so its settings name nests under this one.
        /// It does nothing unless the navigator keeps history.
        /// </summary>
        public void GotoChildView(Type view, object parameter, object jumpParameter)
        {
            if (m_Manipulator == null || m_Navigator == null)
                return;
            if (m_Navigator.UseHistory)
            {
                DbBasicViewDef definition = new DbBasicViewDef(view, parameter, jumpParameter);
                definition.SetParentView(this);
                m_Navigator.CloseActControl();
                m_Navigator.SetActControl(definition);
                m_Navigator.SetActPosInStructure(DbBasicViewDef.GetStructure(m_Navigator.GetLogicStructure(), definition.m_Type, definition.m_Parameter, null));
            }
        }

        /// <summary>
        /// Moves back one history step, and only when the navigator keeps history.
        /// </summary>
        public void GotoParentView()
        {
            if (m_Navigator.UseHistory)
                m_Navigator.Prev();
        }

        delegate void ChangeEventHandler(DbBasicView view);

        /// <summary>
        /// Applies the handler to each DbBasicView found through splitters, tab pages, group boxes
        /// and panels, without descending into those views. The handler is responsible for any
        /// deeper recursion.
        /// </summary>
        private static void SearchViews(Control.ControlCollection controls, ChangeEventHandler handler)
        {
            foreach (Control control in controls)
                SearchViews(control, handler);
        }

        private static void SearchViews(Control control, ChangeEventHandler handler)
        {
            if (control is SplitContainer)
            {
                SplitContainer cont = (SplitContainer)control;
                SearchViews(cont.Panel1.Controls, handler);
                SearchViews(cont.Panel2.Controls, handler);
            }
            else
                if (control is TabControl)
                {
                    foreach (TabPage page in ((TabControl)control).TabPages)
                        SearchViews(page.Controls, handler);
                }
                else
                    if (control is GroupBox)
                        SearchViews(((GroupBox)control).Controls, handler);
                    else
                        if (control is Panel)
                            SearchViews(((Panel)control).Controls, handler);
                        else
                            if (control is DbBasicView)
                                handler((DbBasicView)control);
                            else
                                if (control is TableLayoutPanel)
                                    SearchViews(((TableLayoutPanel)control).Controls, handler);
        }

        /// <summary>
        /// Raises BeforeSuspend and detaches the events of the view's needed parameters and assign
        /// items once, then recurses into its registered children whether or not it was already
        /// suspended. Each child must be a DbBasicView, since the cast throws otherwise.
        /// </summary>
        private static void SuspendEvents(DbBasicView view)
        {
            if (!view.m_Suspended)
            {
                if (view.BeforeSuspend != null)
                    view.BeforeSuspend.Invoke();

                foreach (DbNeededPar par in view.m_CommonView.m_NeededPars)
                    par.DisposeEvents();

                foreach (DbAssignItem item in view.m_CommonView.m_Items)
                    item.DisposeEvents();
                view.m_Suspended = true;
            }

            foreach (var child in view.m_CommonView.m_Childs)
                SuspendEvents((DbBasicView)child);
        }

        /// <summary>
        /// Mirrors SuspendEvents. It reattaches only when the view is flagged as suspended, raising
        /// BeforeResume first, and still visits every registered child.
        /// </summary>
        private static void ResumeEvents(DbBasicView view)
        {
            if (view.m_Suspended)
            {
                if (view.BeforeResume != null)
                    view.BeforeResume.Invoke();

                foreach (DbNeededPar par in view.m_CommonView.m_NeededPars)
                    par.SetEvents();

                foreach (DbAssignItem item in view.m_CommonView.m_Items)
                    item.SetEvents();
                view.m_Suspended = false;
            }

            foreach (var child in view.m_CommonView.m_Childs)
                ResumeEvents((DbBasicView)child);
        }

        private static void Refresh(DbBasicView view)
        {
        }

        /// <summary>
        /// Order matters. ResumeEvents(this) reattaches this view's events only while the flag is
        /// still true, so the earlier value is kept for Refresh.
        /// </summary>
        public void Resume()
        {
            bool wasSuspended = m_Suspended;
            ResumeEvents(this);
            SearchViews(Controls, view => ResumeEvents(view));
            if (wasSuspended)
                Refresh(this);
            SearchViews(Controls, view => Refresh(view));
            m_Suspended = false;
        }

        /// <summary>
        /// SuspendEvents detaches a view only while its flag is false and then sets it, so calling
        /// Suspend twice detaches this view's own events once.
        /// </summary>
        public void Suspend()
        {
            SuspendEvents(this);
            SearchViews(Controls, view => SuspendEvents(view));
            m_Suspended = true;
        }

        /// <summary>
        /// Override point consulted by Reload. Returning false skips the data reload but not the
        /// visible refresh of configs and labels.
        /// </summary>
        public virtual bool WantsReload(bool reloadAll)
        {
            return true;
        }

        /// <summary>
        /// Registers the binding with m_CommonView. Dispose later detaches its events, calls
        /// BeforeDispose on it and clears it.
        /// </summary>
        public void AddAssign(DbAssignItem item)
        {
            m_CommonView.AddAssign(item);
        }        

        /// <summary>
        /// Each Assign overload builds the binding object for its control type with this view as
        /// owner, registers it through AddAssign and returns it for further setup.
        /// </summary>
        public DbAssignControl Assign(Control control, Control caption, int par, string column)
        {
            DbAssignControl assign = new DbAssignControl(this, control, caption, par, column);
            AddAssign(assign);
            return assign;
        }

        public DbAssignControl Assign(Control control, Control caption, int par, string column, Type type, bool readOnly, bool instantChangeValue)
        {
            DbAssignControl assign = new DbAssignControl(this, control, caption, par, column, type, readOnly, instantChangeValue);
            AddAssign(assign);
            return assign;
        }

        /// <summary>
        /// The enum filler is added with the given prefix before registration, so the binding is
        /// complete once it is in the list.
        /// </summary>
        public DbAssignEnumControl Assign(Control control, Control caption, int par, string column, string enum_prefix)
        {
            DbAssignEnumControl assign = new DbAssignEnumControl(this, control, caption, par, column);
            assign.AddEnumFiller(null, enum_prefix);
            AddAssign(assign);
            return assign;
        }

        public DbAssignCheckBox Assign(CheckBox checkbox, Control caption,int par, string column)
        {
            DbAssignCheckBox assign = new DbAssignCheckBox(this, checkbox, caption, par, column);
            AddAssign(assign);
            return assign;
        }        

        public DbAssignFastDataGrid Assign(FastDataGrid grid, Label caption, int par)
        {
            DbAssignFastDataGrid assign = new DbAssignFastDataGrid(this, grid, caption, par); 
            AddAssign(assign);
            return assign;
        }

        public DbAssignNumericUpDown Assign(NumericUpDown up_down, Label caption, int par, string column, decimal mult)
        {
            DbAssignNumericUpDown assign = new DbAssignNumericUpDown(this, up_down, caption, par, column, mult);
            AddAssign(assign);
            return assign;
        }

        public DbAssignComboBox Assign(ComboBox combo, Control caption, int par, string column, string enum_prefix)
        {
            DbAssignComboBox assign = new DbAssignComboBox(this, combo, caption, par, column);
            assign.AddEnumFiller(null, enum_prefix);
            AddAssign(assign);
            return assign;
        }

        public DbAssignBitEdit Assign(BitEdit bitedit, Control caption, int par, string column_name)
        {
            DbAssignBitEdit assign = new DbAssignBitEdit(this, bitedit, caption, par, column_name);
            AddAssign(assign);
            return assign;
        }

        /// <summary>
        /// The disappearing flag defaults to false and is passed straight to the binding.
        /// </summary>
        public DbAssignIpAddress Assign(IpAddress ipAddr, Label caption, int par, string column_name, bool disappearing = false)
        {
            DbAssignIpAddress assign = new DbAssignIpAddress(this, ipAddr, caption, par, column_name, disappearing);
            AddAssign(assign);
            return assign;
        }

        /// <summary>
        /// Starts false in the constructor. When false, OnPaintBackground falls back to the normal
        /// background.
        /// </summary>
        private bool m_ShowBgGradient;
        /// <summary>
        /// Built in the constructor and rebuilt whenever BackgroundGradient is set to true. Its
        /// span is the width at that moment, for example 0 to 604 right after InitializeComponent.
        /// </summary>
        LinearGradientBrush m_GBrush;

        /// <summary>
        /// Setting true rebuilds the brush for the current width, while setting false only stops it
        /// from being used.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(false)]
        public bool BackgroundGradient
        {
            set
            {
                m_ShowBgGradient = value;
                if (m_ShowBgGradient)
                    ComputeGBrush();
            }

            get
            {
                return m_ShowBgGradient;
            }
        }

        /// <summary>
        /// Fills the whole control with the gradient brush instead of the base background when the
        /// gradient is on.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (m_ShowBgGradient)
            {
                Rectangle rect = new Rectangle(0, 0, Width, Height);

                e.Graphics.FillRectangle(m_GBrush, rect);
            }
            else
                base.OnPaintBackground(e);
        }

        /// <summary>
        /// Horizontal gradient from the control color at x = 0 to the dark control color at the
        /// current Width.
        /// </summary>
        private void ComputeGBrush()
        {
            m_GBrush = new LinearGradientBrush(new Point(0, 0), new Point(Width, 0), SystemColors.Control, SystemColors.ControlDark);
        }

        private void DbBasicView_Resize_1(object sender, EventArgs e)
        {
        }
    }
}
