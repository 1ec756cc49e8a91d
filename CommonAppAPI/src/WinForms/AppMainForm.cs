/*
 * Hosts the application shell: a login control, an optional custom application control, and tab
 * pages for the database viewer, trace viewer and analyzer, and statistics. Its properties must be
 * set first, then Init loads the stored view and custom-config settings, hooks the login and the
 * wrapper's info callback into WrapperMain, lays out the pages, and builds the navigator and
 * separate forms when an application control exists. The wrapper then drives the control through
 * OnWrapperInfo, whose mode reports go to SetMode. SetMode shows and hides parts, manages the
 * global accessor and separate forms, runs the wizard checks and raises the mode events. Exit
 * writes the settings back and shuts the wrapper down.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using CommonUtils;
using CommonUtils.Misc;
using CommonUtils.Navigator;
using CommonUtils.Proxies;
using CommonUtils.SeparateForms;
using Wrapper;
using Wrapper.Trace;
using System.Reflection;
using System.Xml.Serialization;

namespace CommonAppAPI.WinForms
{
    /// <summary>
    /// Main form of application.
    /// </summary>
    public class AppMainForm : UserControl
    {
        /// <summary>
        /// A handler receives the integer code that SetMode obtained from AppMode.GetMode; the same
        /// code is exposed through Mode.
        /// </summary>
        public delegate void OnAppModeChanged(int mode);
        /// <summary>
        /// A handler returning false stops SetMode after m_AppMode already holds the new code, so
        /// Mode reports the new code while visibility, accessor and strip updates are skipped.
        /// </summary>
        public delegate bool OnAppModeChanging(int mode);
        public delegate void WizardCheck();
        /// <summary>
        /// Raised by OnActAppComponentChanged each time the selected page or trace sub-tab is
        /// re-evaluated.
        /// </summary>
        public delegate void ActAppComponentChangedDel(AppVisibleComponent actComponent);

        /// <summary>
        /// Pairs a two-letter language code with its tool strip button; AddLanguage stores one per
        /// code in m_Languages, and SetLanguageButtons hands each pair to National.
        /// </summary>
        public class AppLanguageDef
        {
            public AppLanguageDef(string twoLetterIsoLanguageName, ToolStripButton toolStrip)
            {
                m_TwoLetterISOLanguageName = twoLetterIsoLanguageName;
                m_ToolStrip = toolStrip;
            }
            public string m_TwoLetterISOLanguageName;
            public ToolStripButton m_ToolStrip;
        }

        /// <summary>
        /// Delegate for checking registration every time wrapper is switching to online mode (if this checking isn't set or is CheckRegistrationDelegate is called)
        /// </summary>
        private WizardCheck m_WizardCheckDelegate = null;

        /// <summary>
        /// Delegate for checking registration every time wrapper is switching to offline mode.
        /// </summary>
        private WizardCheck m_OfflineWizardCheckDelegate = null;

        /// <summary>
        /// When false, SetMode calls CheckWizardDone on every active mode; when true, it is called
        /// only on Offline, after the offline delegate. Set through SetCheckWizards(check, wait).
        /// </summary>
        private bool m_WizardWaitWhileDone = false;

        private DbBasicView m_ActView = null;
        /// <summary>
        /// While true, tabControl1_SelectedIndexChanged does not store the selected page in the
        /// preferences, so pages added, removed or selected by code do not overwrite the tab the
        /// user last chose.
        /// </summary>
        private bool m_TabPagesLock = false;
        /// <summary>
        /// One-shot gate for m_WizardCheckDelegate: armed in Init, on Uninitialized and after
        /// Offline, and cleared once the delegate runs. Example: Online runs the delegate, a
        /// following OnlinePreview does not, and Offline re-arms it.
        /// </summary>
        private bool m_WizardCheckerEnabled = false;

        /// <summary>
        /// Filled by AddCreator and read once in Init, where these creators are registered after
        /// the built-in UserControl and DbBasicView creators, in the order they were added.
        /// </summary>
        private List<CommonCreator.Def> m_CreatorDefs = null;
        /// <summary>
        /// Set by SetMode for active modes and consumed by timer1_Tick, which focuses the trace
        /// viewer once while the Trace tab is selected.
        /// </summary>
        private bool m_FocusTraceViewer = false;
        /// <summary>
        /// Created in Init only when AppControl is set; SetMode, Exit and Logout check it for null
        /// before use.
        /// </summary>
        private AppSeparateForms m_SeparateForms = null;

        public AppSeparateForms SeparateForms
        {
            get { return m_SeparateForms; }
        }

        [Browsable(true)]
        [Description("Occurs when mode changing is started.")]
        public event OnAppModeChanging AppModeChanging = null;

        [Browsable(true)]
        [Description("Occurs when application mode is changed.")]
        public event OnAppModeChanged AppModeChanged = null;

        [Browsable(true)]
        [Description("Occurs when application language is changed.")]
        public event National.LanguageChanged LanguageChanged = null;

        [Browsable(true)]
        [Description("Occurs when application is closed.")]
        public event WrapperVoidDel AppClosed = null;

        [Browsable(true)]
        [Description("Occurs when actual window is changed.")]
        public event CommonNavigator.ActUserControlChangedDel ActUserControlChanged = null;

        [Browsable(true)]
        [Description("Occurs when visibility of actual app component is changed.")]
        public event ActAppComponentChangedDel ActAppComponentChanged = null;

        [Browsable(true)]
        [Description("Occurs when move to form control enabled have to be changed.")]
        public event WrapperBoolDel MoveToFormEnabledChanged = null;

        #region AppMainForm properties
        /// <summary>
        /// Used as given only when LoginType is not Advance; for Advance, GetLogin replaces it with
        /// a new Login during Init.
        /// </summary>
        [Browsable(false)]
        [Description("Set only if property 'LoginType' is set to custom.")]
        public UserControl Login
        {
            get { return m_Login; }
            set { m_Login = value; }
        }

        /// <summary>
        /// Container where are database views is displayed, it have to be set to valid value.
        /// </summary>
        [Category("Main application controls")]
        [Description("Container where are database views displayed.")]
        [DefaultValue(null)]
        [Browsable(false)]
        public Control AppContainer
        {
            // Must be non-null when AppControl is set, or Init throws after it has already
            // rearranged the pages; it becomes the navigator's container.
            get { return m_AppContainer; }
            set { m_AppContainer = value; }
        }

        [Browsable(false)]
        [DefaultValue(null)]
        public CommonControlDef[] AppLogicStructure
        {
            // Passed to the navigator once, in Init; later changes are not forwarded.
            get { return m_AppLogicStructure; }
            set { m_AppLogicStructure = value; }
        }

        [Browsable(false)]
        [DefaultValue(AppComponent.All)]
        [Description("Visible application components.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AppComponent AppComponents
        {
            // Flags tested with a bitwise AND: Trace decides whether Init wires the trace viewers,
            // while Database and Statistics gate SetViewers and the pages that TabsToShow may add
            // back.
            get { return m_AppComponents; }
            set { m_AppComponents = value; }
        }

        [Browsable(false)]
        [DefaultValue(WrapperComponent.All)]
        [Description("Available wrapper components.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WrapperComponent WrapperComponents
        {
            // Stored in AppMain rather than in this control, so every reader of
            // AppMain.WrapperComponents sees the value.
            get { return AppMain.WrapperComponents; }
            set { AppMain.WrapperComponents = value; }
        }

        /// <summary>
        /// Sets application setting page.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(null)]
        public AppSettings AppSettings
        {
            get { return m_AppSettings; }
            set 
            { 
                // The back-reference lets the settings dialog reach this form; ShowSettings does
                // nothing while this is null.
                m_AppSettings = value;
                if (m_AppSettings != null)
                {
                    m_AppSettings.m_AppMainForm = this;
                }
            }
        }

        [Browsable(false)]
        [DefaultValue(null)]
        public CommonNavigator Navigator
        {
            // Null until Init runs with AppControl set; CheckWizardDone skips filling while it is
            // null.
            get { return m_Navigator; }
        }

        [Browsable(false)]
        [DefaultValue(null)]
        public CommonManipulator AppManipulator
        {
            get { return m_AppManipulator; }
            set 
                { 
                    // Also pushed to DbBasicView's static setter. CheckWizardDone needs both this
                    // and the navigator before it fills the tree.
                    m_AppManipulator = value;
                    DbBasicView.SetManipulator(value);
                }
        }

        [Browsable(false)]
        public DbViewer DbViewer
        {
            get { return dbViewer1; }
        }

        [Browsable(false)]
        public StatViewer StatViewer
        {
            get { return statViewer1; }
        }

        [Browsable(false)]
        public TraceTab TraceTab
        {
            get { return traceTab;}
        }

        [Browsable(false)]
        public TraceViewer TraceViewer
        {
            // The viewer lives inside traceTab, so it follows traceTab whenever Init or SetVisible
            // reparents it.
            get { return traceTab.traceViewer1; }
        }

        [Browsable(false)]
        public TraceAnalyzerManagerViewer TraceAnalyzerViewer
        {
            get { return traceTab.traceAnalyzerManagerViewer1; }
        }

        [Browsable(false)]
        public ProgressBarProxy SaveDataProgressBar
        {
            get { return m_SaveDataProgressBar; }
            set
            {
                // Forwarded to DbMain so that database saves report progress through this proxy.
                m_SaveDataProgressBar = value;
                DbMain.SetCusomProgressBar((ProgressBarProxy)value);
            }
        }
 
        /// <summary>
        /// Actual operation mode.
        /// </summary>
        public int Mode
        {
            // Holds 8 until the first SetMode, then the value AppMode.GetMode returned for the
            // last reported DbMode.
            get { return m_AppMode; }
        }

        /// <summary>
        /// Global wrapper accessor. Is valid only in cases Online, OnlinePreview or Offline.
        /// </summary>
        public DbAccessor GlobalAccessor
        {
            // Non-null only after SetMode has reported Online, OnlinePreview or Offline; any other
            // mode sets it back to null.
            get { return m_GlobalAccessor; }
        }

        /// <summary>
        /// Sets user control for separation if database views are not available.
        /// </summary>
        public DefaultBasicView DefaultUserControl
        {
            get { return m_DefaultUserControl; }
            set 
            { 
                // Can be set before or after Init: the setter forwards to an existing navigator,
                // and Init copies the value into a new one. IsSeparateEnabled never allows moving
                // this control to a separate form.
                m_DefaultUserControl = value; 
                if (m_DefaultUserControl != null)
                {
                    m_DefaultUserControl.m_AppMainForm = this;
                }
                if (m_Navigator != null)
                {
                    m_Navigator.DefaultUserControl = value;
                }
            }
        }

        [Browsable(false)]
        [DefaultValue(AppVisibleComponent.None)]
        [Description(" ")]
        public AppVisibleComponent ActAppVisibleComponent
        {
            // Recomputed by OnActAppComponentChanged from the selected page, and from the trace
            // sub-tab on the Trace page.
            get { return m_ActAppVisibleComponent; }
        }

        [Browsable(false)]
        [DefaultValue(AppVisibleComponent.None)]
        [Description(" ")]
        public UserControl ActAppUserControl
        {
            // Updated from the navigator's ActUserControlChanged event; it stays null when no
            // navigator exists.
            get { return m_ActAppUserControl; }
        }

        [Category("Main application settings")]
        [Description("Determines if navigator history is used.")]
        [DefaultValue(false)]
        [Browsable(true)]
        /// <summary>
        /// Determines if navigator history is used.
        /// </summary>
        public bool UseHistory
        {
            // Read once in Init when the navigator is created.
            get { return m_UseHistory; }
            set { m_UseHistory = value; }
        }

        [Category("Main application controls")]
        [Description("Custom application window.")]
        [DefaultValue(null)]
        [Browsable(true)]
        public UserControl AppControl
        {
            // Its presence decides whether Init keeps the App page, creates the navigator and
            // separate forms, and requires AppContainer.
            get { return m_AppControl; }
            set { m_AppControl = value; }
        }

        [Category("Main application controls")]
        [Description("Sets login type.")]
        [DefaultValue(AppLoginType.Advance)]
        [Browsable(true)]
        public AppLoginType LoginType
        {
            // Only Advance makes GetLogin create the built-in Login; with any other value the
            // Login property must already be set, or Init throws.
            get { return m_LoginType; }
            set { m_LoginType = value; }
        }

        [Category("Main application controls")]
        [Description("Concrete instance of ToolStripMenuItem for displaying list of available languages.")]
        [DefaultValue(null)]
        public ToolStripMenuItem LanguageToolStripMenuItem
        {
            get { return m_LanguageToolStripMenuItem; }
            set 
            { 
                // The sub-menu is filled right away, and Init fills it again from the same field.
                m_LanguageToolStripMenuItem = value;
                if (m_LanguageToolStripMenuItem != null)
                {
                    National.FeedSubMenu(m_LanguageToolStripMenuItem.DropDownItems);
                }
            }
        }

        [Category("Main application controls")]
        [Description("Custom application tool strip.")]
        [DefaultValue(null)]
        public AppToolStrip AppToolStrip
        {
            get { return m_AppToolStrip; }
            set 
            { 
                m_AppToolStrip = value;
                if (m_AppToolStrip != null)
                {
                    // Each click gives focus to the tool strip through toolStrip1_ItemClicked.
                    m_AppToolStrip.ItemClicked += new ToolStripItemClickedEventHandler(toolStrip1_ItemClicked);
                }
            }
        }

        [Category("Main application controls")]
        [Description("Main application menu.")]
        [DefaultValue(null)]
        public AppMenuStrip AppMenuStrip
        {
            get { return m_AppMenuStrip; }
            set 
            { 
                m_AppMenuStrip = value;
                if (m_AppMenuStrip != null)
                {
                    m_AppMenuStrip.ItemClicked += new ToolStripItemClickedEventHandler(menuStrip1_ItemClicked);
                }
            }
        }

        [Category("Main application controls")]
        [Description("Main application status strip.")]
        [DefaultValue(null)]
        public AppStatusStrip AppStatusStrip
        {
            get { return m_AppStatusStrip; }
            set 
            { 
                m_AppStatusStrip = value;

                if (m_AppStatusStrip != null)
                {
                    // Copies the strip's three labels over any labels set through ModeLabel,
                    // StatusLabel or ViewsCountLabel. Init hands these fields to WrapperMain, so
                    // the strip must be assigned before Init.
                    m_ModeLabel = m_AppStatusStrip.ModeLabel;
                    m_StatusLabel = m_AppStatusStrip.StatusLabel;
                    m_ViewsCountLabel = m_AppStatusStrip.LoadLabel;
                }
            }
        }

        [Category("Main application controls")]
        [Description("Label for display wrapper mode. Do not set if property 'AppStatusStrip' is set.")]
        [DefaultValue(null)]
        [Browsable(true)]
        public ToolStripItem ModeLabel
        {
            get { return m_ModeLabel; }
            set { m_ModeLabel = value; }
        }

        [Category("Main application controls")]
        [Description("Label for display wrapper status. Do not set if property 'AppStatusStrip' is set.")]
        [DefaultValue(null)]
        [Browsable(true)]
        public ToolStripItem StatusLabel
        {
            get { return m_StatusLabel; }
            set { m_StatusLabel = value; }
        }

        [Category("Main application controls")]
        [Description("Label for display count of database views. Do not set if property 'AppStatusStrip' is set.")]
        [DefaultValue(null)]
        public ToolStripItem ViewsCountLabel
        {
            get { return m_ViewsCountLabel; }
            set { m_ViewsCountLabel = value; }
        }

        [Category("Main application controls")]
        [Description("Button for saving database data.")]
        [DefaultValue(null)]
        public ToolStripItem SaveDataButton
        {
            // TabsToShow enables this item when bit 8 of its mask is set and disables it
            // otherwise.
            get { return m_SaveDataButton; }
            set { m_SaveDataButton = value; }
        }
        [Category("Main application controls")]
        [Description("Application caption on application tab")]
        [DefaultValue(null)]
        public string AppText
        {
            get { return m_AppText; }
            // Init stores this caption in the Tag of the App page.
            set { m_AppText = value; }
        }
        [Category("Main application settings")]
        [Description("Determines database data are saved after reloading each DbBasicView.")]
        [DefaultValue(false)]
        [Browsable(true)]
        public bool SaveDataImmediate
        {
            // Passed to the DbBasicViewCreator in Init, so a change after Init has no effect.
            get { return m_SaveDataImmediate; }
            set { m_SaveDataImmediate = value; }
        }

        [Category("Main application settings")]
        [Description("Determines if save prompt will be shown before logout.")]
        [DefaultValue(false)]
        [Browsable(true)]
        public bool ShowSavePrompt
        {
            // When false, Logout goes straight to WrapperMain.LogoutWithoutPrompts and skips
            // closing the separate forms.
            get { return m_ShowSavePrompt; }
            set { m_ShowSavePrompt = value; }
        }

        [Browsable(true)]
        [DefaultValue(false)]
        [Description("Determines if list of custom configs will be cleared after logout.")]
        public bool ClearCustomConfigsAfterLogout
        {
            // Consulted at the end of SetMode on the transition into Uninitialized.
            get { return m_ClearCustomConfigsAfterLogout; }
            set { m_ClearCustomConfigsAfterLogout = value; }
        }

        public bool ShowAuthenticationDialog
        {
            // Forwards to the static WrapperMain setting, so every user of WrapperMain shares it.
            get { return WrapperMain.ShowAuthenticationDialog; }
            set { WrapperMain.ShowAuthenticationDialog = value; }
        }

        /// <summary>
        /// Starting code. SetMode copies it into oldMode, so the first SetMode(Uninitialized) in
        /// Init sees bit 8 set and neither closes separate forms nor clears custom configs. Exit
        /// also finds 8 &amp; 7 equal to 0 and does not exit the separate forms.
        /// </summary>
        internal int m_AppMode = 8;

        /// <summary>
        /// True puts the application, database, trace and statistics controls on tabControl1 pages.
        /// False hides tabControl1 and parents them directly in splitContainer3.Panel1.
        /// </summary>
        private bool m_ShowMainTabControl = true;
        /// <summary>
        /// Determines app tab control will be significs.
        /// Set true for space cramp. Default true.
        /// </summary>
        [Category("Main application controls")]
        [Description("Application caption on application tab")]
        [DefaultValue(true)]
        public bool ShowMainTabControl
        {
            get { return m_ShowMainTabControl; }
            set { m_ShowMainTabControl = value; }
        }

        /// <summary>
        /// Copied into AppMain by SetAppMainFileNames at the start of Init, as are the other file
        /// names below, so changes made after Init do not reach AppMain.
        /// </summary>
        public string m_HelpFileName = "Help{0}.chm";
        [Category("Application file names")]
        [Description("Name of file with help.")]
        [Browsable(true)]
        [DefaultValue("Help{0}.chm")]
        public string HelpFileName
        {
            get { return m_HelpFileName; }
            set { m_HelpFileName = value; }
        }

        private string m_HixFileName = "Hix.xml";
        [Category("Application file names")]
        [Description("Name of file with bookmarks to help.")]
        [Browsable(true)]
        [DefaultValue("Hix.xml")]
        public string HixFileName
        {
            get { return m_HixFileName; }
            set { m_HixFileName = value; }
        }

        public string m_IniFileName = "App.xml";
        [Category("Application file names")]
        [Description("Name of file for serializing application settings.")]
        [Browsable(true)]
        [DefaultValue("App.xml")]
        public string IniFileName
        {
            get { return m_IniFileName; }
            set { m_IniFileName = value; }
        }

        private string m_LangFileName = "Lang.ini";
        [Category("Application file names")]
        [Description("Name of file with language settings.")]
        [Browsable(true)]
        [DefaultValue("Lang.ini")]
        public string LangFileName
        {
            get { return m_LangFileName; }
            set { m_LangFileName = value; }
        }

        /// <summary>
        /// Init loads custom configs from this file; Exit saves them only when the name is
        /// non-empty and the load did not fail on an existing file.
        /// </summary>
        private string m_CustomConfigsFileName = "CustomConfigs.xml";
        [Category("Application file names")]
        [Description("Name of file for serializing custom views settings.")]
        [Browsable(true)]
        [DefaultValue("CustomConfigs.xml")]
        public string CustomConfigsFileName
        {
            get { return m_CustomConfigsFileName; }
            set { m_CustomConfigsFileName = value; }
        }

        /// <summary>
        /// Init loads the view settings from this file under the storage config path; Exit writes
        /// them back unless the name is null or empty.
        /// </summary>
        private string m_ViewsFileName = "Views.xml";
        [Category("Application file names")]
        [Description("Name of file for serializing standart views settings.")]
        [Browsable(true)]
        [DefaultValue("Views.xml")]
        public string ViewsFileName
        {
            get { return m_ViewsFileName; }
            set { m_ViewsFileName = value; }
        }

        #endregion
        #region AppMainForm private Instance variables
        private bool m_ClearCustomConfigsAfterLogout = false;
        /// <summary>
        /// Shared by all instances. Built during load only when extra custom item types exist, then
        /// reused by SaveCustomConfigsSettings; otherwise it stays null.
        /// </summary>
        private static XmlSerializer s_customConfigSerializer = null;
        /// <summary>
        /// Set when an existing custom configs file could not be read, so Exit does not overwrite it.
        /// </summary>
        private static bool s_customConfigsLoadFailed = false;
        #endregion

        /// <summary>
        /// Set by Logout and read by SetMode on Uninitialized, where CloseAll receives false after
        /// a user logout and true otherwise; SetMode then resets it.
        /// </summary>
        [Browsable(false)]
        public bool m_UserLogout = false;

        /// <summary>
        /// Supplies the config file paths for the views and custom-config files in Init and Exit.
        /// </summary>
        private AppStorage m_AppStorage = null;
        private CommonForm m_MainForm = null;

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.SplitContainer splitContainer3;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private DebugOutput debugOutput1;
        private System.Windows.Forms.TabPage tabPageApp;
        private System.Windows.Forms.TabPage tabPageTrace;
        private System.Windows.Forms.Timer timer1;
        internal System.Windows.Forms.TabControl tabControl1;
        private DbViewer dbViewer1;
        private TraceTab traceTab;
        private StatViewer statViewer1;
        internal System.Windows.Forms.TabPage tabPageDb;
        internal System.Windows.Forms.TabPage tabPageStat;

        /// <summary>
        /// The control stays disabled until the wrapper reports WrapperInitialized through
        /// OnWrapperInfo. The timer, with its 1 ms interval, starts polling for the trace-viewer
        /// focus request at once.
        /// </summary>
        public AppMainForm()
        {
            InitializeComponent();

            this.Enabled = false;
            this.timer1.Enabled = true;
            m_WizardWaitWhileDone = false;

            m_Languages = new Dictionary<string, AppLanguageDef>();
            m_CreatorDefs = new List<CommonCreator.Def>();
        }

        #region AppMainForm public methods
        /// <summary>
        /// Must run once, after the properties are set. It throws SystemException when no login
        /// control results, or when AppControl is set without AppContainer.
        /// </summary>
        public void Init(AppMainFormInitParams initParams)
        {
            m_AppStorage = initParams.appStorage;
            m_MainForm = new CommonForm(initParams.mainForm);
            // The file names are copied before AppMain.InitWinForms, so AppMain already holds the
            // configured names when it initialises.
            SetAppMainFileNames();
            AppMain.InitWinForms(m_AppStorage, initParams.TraceMain, initParams.startParam);
            AppMain.SetMainForm(m_MainForm);

            AppMain.LanguageChanged += new National.LanguageChanged(AppMain_LanguageChanged);

            // After this call m_ViewsPref is never null, because a missing or unreadable file
            // yields a fresh SerializablePref.
            LoadSerializableSettings(ref m_ViewsPref, m_AppStorage.GetConfigFilePath(m_ViewsFileName));
            DbBasicView.SetViewConfigs(m_ViewsPref.m_Configs);
            DbSerializableCustomItems serializableCustomItems = new DbSerializableCustomItems();
            // When loading throws, the fresh instance created above is passed on unchanged. The
            // null check covers a null result from the serializer.
            LoadCustomConfigsSettings(ref serializableCustomItems, m_AppStorage.GetConfigFilePath(m_CustomConfigsFileName));
            if (serializableCustomItems != null)
            {
                DbBasicView.SetCustomConfigItems(serializableCustomItems.m_DbCustomItems, true, true);
            }

            if (m_StatusLabel != null)
            {
                m_StatusLabel.Text = National.GetText("MAIN_INITIALIZING");
            } 

            // All wrapper notifications, including mode changes, arrive through OnWrapperInfo from
            // here on.
            WrapperMain.InfoEventDelegate = new WrapperInfoEventDel(OnWrapperInfo);
            // GetLogin runs before the null check below, and its result must implement ILogin or
            // the cast throws.
            WrapperMain.ILogin = (ILogin)this.GetLogin();
            if (m_Login == null)
            {
                throw new SystemException("Login property cannot be set to null.");
            }

            Parent = initParams.parent;
            Dock = DockStyle.Fill;
            // The application control goes on the App page, or directly into the split panel when
            // the tab control is not shown.
            if (m_AppControl != null)
            {
                m_AppControl.Visible = true;
                if(m_ShowMainTabControl)
                    m_AppControl.Parent = tabPageApp;
                else
                    m_AppControl.Parent = splitContainer3.Panel1;
                m_AppControl.Dock = DockStyle.Fill;
            }

            if (m_AppMenuStrip != null)
            {
                m_AppMenuStrip.SetAppMainForm(this, m_AppMenuStrip.Items);
            }
            if (m_AppToolStrip != null)
            {
                m_AppToolStrip.SetAppMainForm(this, m_AppToolStrip.Items);
            }

            // Shows the login and hides the rest before any wrapper event arrives; this is also
            // the first point where m_AppMode changes from its starting value.
            SetMode(DbMode.Uninitialized);
            // The trace viewer and analyzer manager join the trace output only when the Trace flag
            // is set; otherwise traceTab stays where the designer placed it.
            if ((AppComponents & AppComponent.Trace) > 0)
            {
                WrapperMain.TraceMain.AddTraceChild(traceTab.traceViewer1);
                WrapperMain.TraceMain.AddTraceChild(traceTab.traceAnalyzerManagerViewer1.TraceAnalyzerManager);
                if (m_ShowMainTabControl)
                    traceTab.Parent = tabPageTrace;
                else
                    traceTab.Parent = splitContainer3.Panel1;
                traceTab.tabTrace.SelectedIndexChanged += new EventHandler(tabTrace_SelectedIndexChanged);
            }

            SetViewers(AppComponents);
            WrapperMain.DebugOutput = debugOutput1;
            WrapperMain.PbxInfoControl = m_StatusLabel;
            WrapperMain.ModeInfoControl = m_ModeLabel;
            WrapperMain.ViewsCountInfoControl = m_ViewsCountLabel;

            if (m_LanguageToolStripMenuItem != null)
            {
                National.FeedSubMenu(m_LanguageToolStripMenuItem.DropDownItems);
            }

            tabPageApp.Tag = m_AppText;

            National.SetToolTip(toolTip1);
            National.SetTexts(this.Controls);

            // The debug output panel stays collapsed until the wrapper sends ShowTraceDisplay.
            splitContainer3.Panel2Collapsed = true;
            m_Login.Parent = splitContainer3.Panel1;
            m_Login.Dock = DockStyle.Fill;

            SetExecutorDebug();

            // With the lock held, every page except App is removed, and App too when there is no
            // application control; TabsToShow adds pages back later as the wrapper allows.
            if (m_ShowMainTabControl)
            {
                m_TabPagesLock = true;
                if (m_AppControl == null)
                {
                    tabControl1.Controls.Remove(tabPageApp);
                }

                if (tabControl1.Controls.Contains(tabPageDb))
                {
                    tabControl1.Controls.Remove(tabPageDb);
                }

                if (tabControl1.Controls.Contains(tabPageTrace))
                {
                    tabControl1.Controls.Remove(tabPageTrace);
                }

                if (tabControl1.Controls.Contains(tabPageStat))
                {
                    tabControl1.Controls.Remove(tabPageStat);
                }
                m_TabPagesLock = false;
            }
            else
            {
                tabControl1.Visible = false;
                dbViewer1.Parent = splitContainer3.Panel1;
                statViewer1.Parent = splitContainer3.Panel1;
            }
            m_WizardCheckerEnabled = true;

            // Built-in creators for UserControl and DbBasicView are registered first, then those
            // from AddCreator, and the logic structure is set before the container.
            if (m_AppControl != null)
            {
                m_Navigator = new CommonNavigator();
                m_Navigator.UseHistory = m_UseHistory;
                m_Navigator.AddCreator(typeof(UserControl), new CommonCreator());
                m_Navigator.AddCreator(typeof(DbBasicView), new DbBasicViewCreator(m_SaveDataImmediate));
                foreach (CommonCreator.Def def in m_CreatorDefs)
                {
                    m_Navigator.AddCreator(def.m_Type, def.m_Creator);
                }
                m_Navigator.SetLogicStructure(m_AppLogicStructure);
                if (m_AppContainer == null)
                {
                    throw new SystemException("MainAppContainer property cannot be set to null.");
                }

                m_SeparateForms = new AppSeparateForms(this, initParams.mainForm, m_AppStorage, m_Navigator);
                m_SeparateForms.m_FormClosed += new CommonUtils.SeparateForms.SeparateForms.FormClosed(m_SeparateForms_m_FormClosed);
                m_Navigator.CheckActUserControlEnabled = new CommonNavigator.CheckActUserControlEnabledDel(CheckActUserControlDef);

                m_Navigator.SetContainer(m_AppContainer);
                DbBasicView.SetNavigator(m_Navigator);
                m_Navigator.DefaultUserControl = m_DefaultUserControl;
                m_Navigator.ActUserControlChanged += new CommonNavigator.ActUserControlChangedDel(m_Navigator_ActUserControlChanged);
            }

            // Applies the stored language, so handlers subscribed to LanguageChanged before Init
            // see the initial language.
            AppMain_LanguageChanged(AppMain.m_AppPref.m_Language);
        }

        /// <summary>
        /// Saves AppMain state, then the view settings, then custom configs. Custom configs are
        /// skipped when an existing file failed to load, so it is not overwritten. Separate forms
        /// are exited only when one of the low three bits of the mode is set; with the starting 8,
        /// 8 &amp; 7 is 0, so they are skipped.
        /// </summary>
        public void Exit()
        {
            AppMain.SaveAll(true);
            if (!string.IsNullOrEmpty(ViewsFileName))
            {
                SaveSerializableSettings(m_AppStorage.GetConfigFilePath(m_ViewsFileName));
            }
            if (!string.IsNullOrEmpty(CustomConfigsFileName) && !s_customConfigsLoadFailed)
            {
                SaveCustomConfigsSettings(m_AppStorage.GetConfigFilePath(CustomConfigsFileName));
            }
            if (m_SeparateForms != null && (m_AppMode & 7) > 0)
            {
                m_SeparateForms.Exit(true);
            }
            WrapperMain.Exit();
        }

        /// <summary>
        /// A cleared Database flag sets the viewer to null, while a cleared Statistics flag leaves
        /// any earlier StatViewer assignment in place.
        /// </summary>
        private void SetViewers(AppComponent app)
        {
            if ((app & AppComponent.Database) > 0)
            {
                WrapperMain.DbViewer = dbViewer1;
            }
            else
            {
                WrapperMain.DbViewer = null;
            }
            if ((app & AppComponent.Statistics) > 0)
            {
                WrapperMain.StatViewer = statViewer1;
            }
        }

        /// <summary>
        /// The flag is set first so that, once the wrapper reports Uninitialized, SetMode calls
        /// CloseAll(false). With prompts off, separate forms are not exited here.
        /// </summary>
        public void Logout()
        {
            m_UserLogout = true;
            if (!m_ShowSavePrompt)
            {
                WrapperMain.LogoutWithoutPrompts();
                return;                
            }
            if (m_SeparateForms != null)
            {
                m_SeparateForms.Exit(false);
            }
            WrapperMain.Logout();
        }

        public void Disconnect()
        {
            WrapperMain.Disconnect();
        }

        public void Connect()
        {
            WrapperMain.Connect();
        }

        /// <summary>
        /// Save data with prompt
        /// </summary>
        /// <param name="saveDataType">Database level sainds in method DbMain.Save() for saving</param>
        public void Save(AppSaveDataType saveDataType)
        {
            Save(saveDataType, true);
        }

        /// <summary>
        /// Save data
        /// </summary>
        /// <param name="saveDataType">Database level sainds in method DbMain.Save() for saving</param>
        /// <param name="showPrompt">If prompt 'save' should be shown</param>
        public void Save(AppSaveDataType saveDataType, bool showPrompt)
        {
            if ((saveDataType & AppSaveDataType.Local) > 0)
            {
                DbMain.Save(true, showPrompt, null);
            }
            if ((saveDataType & AppSaveDataType.Network) > 0)
            {
                DbMain.Save(false, showPrompt, null);
            }
        }

        /// <summary>
        /// Undo data
        /// </summary>
        /// <param name="useDialog">Determines if confirmation dialog have to be shown before 'undo data'</param>
        /// <param name="undoDataType">Database level sainds in method DbMain.Undo() for undoing</param>
        public void Undo(bool useDialog, AppSaveDataType undoDataType)
        {
            if (useDialog)
            {
                if (!DbYesNoForm.Question("COMMON_APP_NAME", "WRAPPER_DB_UNDO_QUESTION"))
                {
                    return;
                }
            }
            if ((undoDataType & AppSaveDataType.Local) > 0)
            {
                DbMain.Undo(true);
            }
            if ((undoDataType & AppSaveDataType.Network) > 0)
            {
                DbMain.Undo(false);
            }
        }

        /// <summary>
        /// A subscribed AppClosed handler replaces the default Application.Exit rather than running
        /// before it.
        /// </summary>
        public void Close()
        {
            if (AppClosed != null)
            {
                AppClosed();
            }
            else
            {
                Application.Exit();
            }
        }

        public void ShowHelp()
        {
            AppMain.ShowHelp();
        }

        public void LoadTraceFromFile()
        {
            traceTab.traceViewer1.OfflineLogFromFileClick();
        }
        public void SaveTraceToFile()
        {
            traceTab.traceViewer1.SaveLogToFileClick();
        }
        public void AppendTraceFromFile()
        {
            traceTab.traceViewer1.AppendLogfromFileClick();
        }
        public void ShowTraceAnalyzer()
        {
            TraceAnalyzerManagerForm pok = new TraceAnalyzerManagerForm();
            pok.ShowDialog();
        }
        /// <summary>
        /// Executor debug settings are reapplied only when the dialog closes with OK.
        /// </summary>
        public void ShowSettings()
        {
            if (m_AppSettings != null)
            {
                DialogResult res = m_AppSettings.ShowDialog();
                if (res == DialogResult.OK)
                {
                    SetExecutorDebug();
                }
            }
        }

        /// <summary>
        /// Maps the stored debug type to two flags: 0 gives (false, false), 1 gives (true, true),
        /// and any other value gives (true, false). The tab and optimize preferences pass through
        /// unchanged.
        /// </summary>
        private void SetExecutorDebug()
        {
            switch (AppMain.m_AppPref.m_XmlDebugType)
            {
                case 0:
                    DbXmlExecutor.SetDebug(false, false, AppMain.m_AppPref.m_XmlDebugTab, AppMain.m_AppPref.m_XmlDebugOptimize);
                    break;
                case 1:
                    DbXmlExecutor.SetDebug(true, true, AppMain.m_AppPref.m_XmlDebugTab, AppMain.m_AppPref.m_XmlDebugOptimize);
                    break;
                default:
                    DbXmlExecutor.SetDebug(true, false, AppMain.m_AppPref.m_XmlDebugTab, AppMain.m_AppPref.m_XmlDebugOptimize);
                    break;
            }
        }

        #endregion

        #region AppMainForm private methods

        /// <summary>
        /// For Advance a new Login replaces whatever Login held; for any other type the preset
        /// control is returned, which may be null.
        /// </summary>
        private UserControl GetLogin()
        {
            switch (m_LoginType)
            {
                case AppLoginType.Advance:
                    m_Login = new Login();
                    break;
            }
            return m_Login;
        }

        private void SetAppMainFileNames()
        {
            AppMain.m_HelpFileName = m_HelpFileName;
            AppMain.m_HixFileName  = m_HixFileName;
            AppMain.m_IniFileName  = m_IniFileName;
            AppMain.m_LangFileName = m_LangFileName;
            AppMain.m_ViewsFileName = m_ViewsFileName;
            AppMain.m_CustomConfigsFileName = m_CustomConfigsFileName;
        }

        /// <summary>
        /// Keys use the dictionary's default comparer, so "en" and "EN" count as different
        /// languages. Adding the same code twice throws SystemException.
        /// </summary>
        public void AddLanguage(string twoLetterISOLanguageName, ToolStripButton button)
        {
            if (twoLetterISOLanguageName == null)
            {
                throw new ArgumentNullException("Parameter cannot be null", "twoLetterISOLanguageName");
            }
            if (button == null)
            {
                throw new ArgumentNullException("Parameter cannot be null", "button");
            }
            if (m_Languages.ContainsKey(twoLetterISOLanguageName))
            {
                throw new SystemException("This language has already been set");
            }
            m_Languages.Add(twoLetterISOLanguageName, new AppLanguageDef(twoLetterISOLanguageName, button));
        }

        /// <summary>
        /// Hands each stored button and its code to National, in dictionary order.
        /// </summary>
        private void SetLanguageButtons()
        {
            foreach (string key in m_Languages.Keys)
            {
                National.AssignStripButton(m_Languages[key].m_ToolStrip, key);
            }
        }

        /// <summary>
        /// Subscribers are notified before the preference is stored and the texts are refreshed, so
        /// they still see the old texts on screen.
        /// </summary>
        private void AppMain_LanguageChanged(string lang_id)
        {
            if (LanguageChanged != null)
            {
                LanguageChanged(lang_id);
            }

            AppMain.m_AppPref.m_Language = lang_id;

            National.SetText(this);
            if (m_Login != null)
            {
                National.SetText(m_Login);
            }
        }

        /// <summary>
        /// Must be called before Init, which reads m_CreatorDefs only once.
        /// </summary>
        public void AddCreator(Type type, CommonCreator creator)
        {
            m_CreatorDefs.Add(new CommonCreator.Def(type, creator));
        }

        /// <summary>
        /// Each call builds new instances of the types in m_StdTraceMenuDefs through their
        /// parameterless constructors. Command items get this form as owner, and a string Tag is
        /// used as the text key. Example: the six types give four commands and two separators.
        /// </summary>
        public void FillStdTraceMenu(ToolStripItemCollection items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("Parameter 'items' cannot be set to null");
            }
            foreach (Type type in m_StdTraceMenuDefs)
            {
                ToolStripItem item = null;
                ConstructorInfo info = type.GetConstructor(new Type[] { });
                if (type.IsSubclassOf(typeof(AppMenuStrip.CmdStripMenuItem)))
                {
                    item = (AppMenuStrip.CmdStripMenuItem)info.Invoke(new object[] { });
                    ((AppMenuStrip.CmdStripMenuItem)item).AppMainForm = this;
                }
                else
                {
                    item = (ToolStripItem)info.Invoke(new object[] { });
                }
                if (item.Tag != null && item.Tag is string)
                {
                    item.Text = National.GetText((string)item.Tag);
                }
                items.Add(item);
            }
        }

        /// <summary>
        /// Fills the item's drop-down list by delegating to the collection overload.
        /// </summary>
        public void FillStdTraceMenu(ToolStripMenuItem menuItem)
        {
            if (menuItem == null)
            {
                throw new ArgumentNullException("Parameter 'menuItem' cannot be set to null");
            }
            FillStdTraceMenu(menuItem.DropDownItems);
        }

        /// <summary>
        /// Wrapper notifications reach this handler on the path set in Init; event kinds not listed
        /// here are ignored.
        /// </summary>
        private void OnWrapperInfo(WrapperInfoEvent ev, params object[] pars)
        {
            switch (ev)
            {
                case WrapperInfoEvent.WrapperInitialized:
                    Enabled = true;
                    break;
                case WrapperInfoEvent.ModeInfo:
                    SetMode(WrapperMain.Mode);
                    
                    break;
                case WrapperInfoEvent.ShowTraceDisplay:
                    splitContainer3.Panel2Collapsed = false;
                    break;
                case WrapperInfoEvent.HideTraceDisplay:
                    splitContainer3.Panel2Collapsed = true;
                    break;
                // pars[0] must be a boxed int mask: bit 1 database page, 16 trace page, 32
                // statistics page, 8 save button. Pages are added only when AppComponents allows
                // them. Example: 17 shows Database and Trace, removes Statistics and disables the
                // save button.
                case WrapperInfoEvent.TabsToShow:
                    m_TabPagesLock = true;
                    int vis = (int)pars[0];
                    if ((vis & 1) == 0)
                    {
                        if (tabControl1.Controls.Contains(tabPageDb))
                        {
                            tabControl1.Controls.Remove(tabPageDb);
                        }
                    }
                    else
                    {
                        if (!tabControl1.Controls.Contains(tabPageDb) && ((m_AppComponents & AppComponent.Database) > 0))
                        {
                            tabControl1.Controls.Add(tabPageDb);
                        }
                    }

                    if ((vis & 16) == 0)
                    {
                        if (tabControl1.Controls.Contains(tabPageTrace))
                        {
                            tabControl1.Controls.Remove(tabPageTrace);
                        }
                    }
                    else
                    {
                        if (!tabControl1.Controls.Contains(tabPageTrace) && ((m_AppComponents & AppComponent.Trace) > 0))
                        {
                            tabControl1.Controls.Add(tabPageTrace);
                        }
                    }

                    if ((vis & 32) == 0)
                    {
                        if (tabControl1.Controls.Contains(tabPageStat))
                        {
                            tabControl1.Controls.Remove(tabPageStat);
                        }
                    }
                    else
                    {
                        if (!tabControl1.Controls.Contains(tabPageStat) && ((m_AppComponents & AppComponent.Statistics) > 0))
                        {
                            tabControl1.Controls.Add(tabPageStat);
                        }
                    }

                    if (m_SaveDataButton != null)
                    {
                        m_SaveDataButton.Enabled = (vis & 8) != 0;
                    }

                    m_TabPagesLock = false;
                    // After the pages change, the remembered tab is selected again if it is still
                    // present.
                    SelectTab();
                    break;
            }
        }

        /// <summary>
        /// The login is visible only in Uninitialized; the main area is hidden in Uninitialized and
        /// WrapperDisabled.
        /// </summary>
        public void SetVisible(DbMode mode)
        {
            m_Login.Visible = (mode == DbMode.Uninitialized);

            SetAppCompsVisible(mode != DbMode.Uninitialized);

            if (m_ShowMainTabControl)
                tabControl1.Visible = (mode != DbMode.Uninitialized && mode != DbMode.WrapperDisabled);
            else
                m_AppControl.Visible = (mode != DbMode.Uninitialized && mode != DbMode.WrapperDisabled);

            if (mode == DbMode.WrapperDisabled)
            {
                traceTab.Visible = true;
                if (m_ShowMainTabControl)
                {
                    // With no active database, the tab control is hidden and the trace tab takes
                    // the panel itself; otherwise the trace tab sits on its page inside a visible
                    // tab control.
                    if (DbMain.m_ActDb == null)
                    {
                        tabControl1.Visible = false;
                        traceTab.Parent = splitContainer3.Panel1;
                    }
                    else
                    {
                        traceTab.Parent = tabPageTrace;
                        tabControl1.Visible = true;
                    }
                }
                else 
                {
                    traceTab.Parent = splitContainer3.Panel1;
                }
            }
            else
            {
                if (mode != DbMode.WrapperDisabled)
                {
                    if (m_ShowMainTabControl)
                    {
                        traceTab.Visible = true;
                        traceTab.Parent = tabPageTrace;
                    }
                    else
                        traceTab.Visible = (mode != DbMode.Uninitialized);
                }
            }
        }

        /// <summary>
        /// Order matters: the code is stored and offered for veto, visibility and accessor are set,
        /// mode-specific work runs, then strips are updated and AppModeChanged is raised.
        /// </summary>
        public void SetMode(DbMode mode)
        {
            int oldMode = m_AppMode;
            m_AppMode = AppMode.GetMode(mode);
            if (AppModeChanging != null)
            {
                if (!AppModeChanging(m_AppMode))
                {
                    return;
                }
            }

            SetVisible(mode);

            SetGlobalAccessor(mode);

            switch (mode)
            {
                case DbMode.Uninitialized:
                    // Separate forms are closed only when the previous code lacks bit 8, so the
                    // call from Init, where the old code is 8, closes nothing.
                    if (m_SeparateForms != null && ((oldMode & 8) == 0))
                    {
                        m_SeparateForms.CloseAll(!m_UserLogout);
                    }
                    // The database is stopped and its views are hidden: under Mono, a field of theirs left
                    // pending validation would be validated when the login page takes the focus.
                    CommonNavigator.DropPendingValidation(this);
                    CloseView();
                    m_WizardCheckerEnabled = true;
                    m_UserLogout = false;
                    break;
                case DbMode.WrapperDisabled:
                    break;
                // Every mode other than Uninitialized and WrapperDisabled lands here: separate
                // forms are loaded and the wizard checks run.
                default:
                    if (m_SeparateForms != null)
                    {
                        m_SeparateForms.Load();
                    }

                    if (!m_WizardWaitWhileDone)
                    {
                        CheckWizardDone();
                    }

                    // Online-type modes run the registration delegate at most once until re-armed;
                    // Offline runs the offline delegate every time and re-arms the online one.
                    if (mode != DbMode.Offline)
                    {
                        if (m_WizardCheckDelegate != null && m_WizardCheckerEnabled)
                        {
                            m_WizardCheckDelegate();      //for autologin
                            m_WizardCheckerEnabled = false;
                        }
                    }
                    else
                    {
                        if (m_OfflineWizardCheckDelegate != null)
                        {
                            m_OfflineWizardCheckDelegate();      //for AutoUnload
                        }
                        if (m_WizardWaitWhileDone)
                        {
                            CheckWizardDone();
                        }
                        m_WizardCheckerEnabled = true;

                    }

                    m_FocusTraceViewer = true;
                    break;
            }
            // Viewers are reassigned for every mode except Uninitialized, so flag changes take
            // effect at the next mode report.
            if (mode != DbMode.Uninitialized)
            {

                SetViewers(m_AppComponents);
            }

            if (m_AppToolStrip != null)
            {
                m_AppToolStrip.SetItemsVisibility(m_AppMode);
            }
            if (m_AppMenuStrip != null)
            {
                m_AppMenuStrip.SetItemsVisibility(m_AppMode);
                m_AppMenuStrip.SetItemsEnabled(m_AppMode);
            }
            if (AppModeChanged != null)
            {
                AppModeChanged(m_AppMode);
            }
            // Clears only on entering Uninitialized from a code without bit 8. Example: after
            // Online, logging out clears them, while the first call from Init, with old code 8,
            // does not.
            if (m_ClearCustomConfigsAfterLogout)
            {
                if (mode == DbMode.Uninitialized && ((oldMode & 8) == 0))
                {
                    DbBasicView.ClearCustomConfigItems();
                }
            }
        }

        /// <summary>
        /// Does nothing until both the navigator, which needs AppControl, and the manipulator
        /// exist.
        /// </summary>
        public void CheckWizardDone()
        {
            if (m_Navigator != null && m_AppManipulator != null)
            {
                FillNavigator();
            }
        }

        public void SetCheckWizards(WizardCheck check)
        {
            SetCheckWizards(check, false);
        }

        /// <summary>
        /// The single-argument overload passes false, so CheckWizardDone runs on every active mode.
        /// </summary>
        public void SetCheckWizards(WizardCheck check, bool wait)
        {
            m_WizardCheckDelegate = check;
            m_WizardWaitWhileDone = wait;
        }

        public void SetOfflineCheckWizard(WizardCheck check)
        {
            m_OfflineWizardCheckDelegate = check;
        }		

        /// <summary>
        /// Switching between Online, OnlinePreview and Offline keeps the same accessor; passing
        /// through any other mode drops it, and the next active mode creates a new one.
        /// </summary>
        public void SetGlobalAccessor(DbMode mode)
        {
            switch (mode)
            {
                case DbMode.Online:
                case DbMode.OnlinePreview:
                case DbMode.Offline:
                    m_GlobalAccessor = (m_GlobalAccessor == null) ? new DbAccessor() : m_GlobalAccessor;
                    break;
                default:
                    m_GlobalAccessor = null;
                    break;
            }
        }

        public void SetAppCompsVisible(bool value)
        {
            dbViewer1.Visible = value;
            statViewer1.Visible = value;
        }

        /// <summary>
        /// The start view comes from preferences; a definition that is not a DbBasicViewDef reaches
        /// the node constructor as null.
        /// </summary>
        public void FillNavigator()
        {
            National.SetToolTip(toolTip1);
            m_AppManipulator.Fill(AppMain.m_AppPref.m_StartView, (CommonControlDef def) => 
                                                                    {
                                                                        return new DbBasicViewTreeNode(def as DbBasicViewDef);
                                                                    }
                                );
        }

        /// <summary>
        /// The view is disposed before it is detached and the field is cleared, so a second call
        /// does nothing.
        /// </summary>
        private void CloseView()
        {
            if (m_ActView != null)
            {
                m_ActView.Dispose();
                m_ActView.Parent = null;
                m_ActView = null;
            }
        }

        private DbBasicView GetActView()
        {
            return m_ActView;
        }

        private void pokusToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        #endregion

        /// <summary>
        /// The component event fires even while the lock is held; only storing the tab position in
        /// the preferences is suppressed.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            OnActAppComponentChanged();
            if (m_TabPagesLock) return;
            if (tabControl1.SelectedTab == tabPageApp)
                AppMain.m_AppPref.m_MainTabControlPosition = (int)eTabPages.TabApp;
            if (tabControl1.SelectedTab == tabPageDb)
                AppMain.m_AppPref.m_MainTabControlPosition = (int)eTabPages.TabDb;
            if (tabControl1.SelectedTab == tabPageTrace)
                AppMain.m_AppPref.m_MainTabControlPosition = (int)eTabPages.TabTrace;
            if (tabControl1.SelectedTab == tabPageStat)
                AppMain.m_AppPref.m_MainTabControlPosition = (int)eTabPages.TabStat;
        }

        /// <summary>
        /// If the remembered page is not currently in the tab control, the selection is left as it
        /// is. The component event is raised once, after the lock is released.
        /// </summary>
        private void SelectTab()
        {
            m_TabPagesLock = true;
            switch (AppMain.m_AppPref.m_MainTabControlPosition)
            {
                case (int)eTabPages.TabApp:
                    if (tabControl1.Controls.Contains(tabPageApp))
                    {
                        tabControl1.SelectedTab = tabPageApp;
                    }
                    break;

                case (int)eTabPages.TabDb:      //Db sekce
                    if (tabControl1.Controls.Contains(tabPageDb))
                    {
                        tabControl1.SelectedTab = tabPageDb;
                    }
                    break;

                case (int)eTabPages.TabTrace:      //Traceout sekce
                    if (tabControl1.Controls.Contains(tabPageTrace))
                    {
                        tabControl1.SelectedTab = tabPageTrace;
                    }
                    break;

                case (int)eTabPages.TabStat:      //Stat sekce
                    if (tabControl1.Controls.Contains(tabPageStat))
                    {
                        tabControl1.SelectedTab = tabPageStat;
                    }
                    break;
            }
            m_TabPagesLock = false;
            OnActAppComponentChanged();
        }

        #region AppMainForm Handlers
        /// <summary>
        /// Gives focus to the tool strip when one of its items is clicked.
        /// </summary>
        private void toolStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (m_AppToolStrip != null)
            {
                m_AppToolStrip.Focus();
            }
        }

        private void menuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (m_AppMenuStrip != null)
            {
                m_AppMenuStrip.Focus();
            }
        }
        /// <summary>
        /// Runs every tick and compares the selected index with the numeric value of TabTrace; the
        /// request flag is cleared after the first focus, so focus is taken once per request.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (tabControl1.Visible)
            {
                int index = tabControl1.SelectedIndex;
                if (index == (int)eTabPages.TabTrace)
                {
                    if (m_FocusTraceViewer)
                    {
                        traceTab.traceViewer1.Focus();
                        m_FocusTraceViewer = false;
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Any failure, such as a missing file or bad XML, is swallowed and pref keeps its earlier
        /// value; a null result is then replaced by a new SerializablePref.
        /// </summary>
        public static void LoadSerializableSettings(ref SerializablePref pref, string file_name)
        {
            XmlSerializer mySerializer = new XmlSerializer(typeof(SerializablePref));
            try
            {
                Stream sr = new FileStream(file_name, FileMode.Open, FileAccess.Read);

                pref = (SerializablePref)mySerializer.Deserialize(sr);
                sr.Close();
            }
            catch
            {
            }
            if (pref == null)
            {
                pref = new SerializablePref();
            }
        }

        /// <summary>
        /// A failure counts only when the file exists, so a first run without a file still saves on
        /// Exit, while an unreadable file blocks that save.
        /// </summary>
        public static void LoadCustomConfigsSettings(
            ref DbSerializableCustomItems pref, 
            string file_name)
        {
            try
            {
                if (DbSerializableCustomItems.m_CustomItemTypes != null &&
                    DbSerializableCustomItems.m_CustomItemTypes.Length != 0)
                {
                    s_customConfigSerializer = 
                        new XmlSerializer(
                            typeof(DbSerializableCustomItems), 
                            DbSerializableCustomItems.m_CustomItemTypes);
                }
                pref = (DbSerializableCustomItems)
                    GenericSerializer.Open<DbSerializableCustomItems>(
                        file_name,
                        DbSerializableCustomItems.m_CustomItemTypes);
            }
            catch
            {
                if (File.Exists(file_name))
                {
                    s_customConfigsLoadFailed = true;
                }
            }
        }

        /// <summary>
        /// FileMode.Create truncates an existing file; exceptions are not caught here and reach the
        /// caller, Exit.
        /// </summary>
        public static void SaveSerializableSettings(string fileName)
        {
            XmlSerializer mySerializer = new XmlSerializer(typeof(SerializablePref));
            Stream sw = new FileStream(fileName, FileMode.Create);
            mySerializer.Serialize(sw, m_ViewsPref);
            sw.Close();
        }

        /// <summary>
        /// The active view's configs are stored before they are collected. On failure the user is
        /// asked; a yes retries recursively, asking again on each failure, and a no gives up.
        /// </summary>
        public static void SaveCustomConfigsSettings(string fileName)
        {
            try
            {
                DbSerializableCustomItems serializableCustomItems = new DbSerializableCustomItems();
                DbBasicView.SaveActCustomConfigs();
                serializableCustomItems.m_DbCustomItems =
                    DbBasicView.GetCustomConfigItems(true);
                GenericSerializer.SaveAs<DbSerializableCustomItems>(
                    serializableCustomItems,
                    fileName,
                    Encoding.UTF8,
                    DbSerializableCustomItems.m_CustomItemTypes,
                    s_customConfigSerializer);
            }
            catch
            {
                if (DbYesNoForm.Question("CUSTOM_CONFIGS_SAVE_ERROR_TITLE", "CUSTOM_CONFIGS_SAVE_ERROR", true, DbYesNoFormImage.Error))
                {
                    SaveCustomConfigsSettings(fileName);
                }
            }
        }

        /// <summary>
        /// A change of trace sub-tab switches between TraceViewer and TraceAnalyzer, so the active
        /// component is recomputed.
        /// </summary>
        private void tabTrace_SelectedIndexChanged(object sender, EventArgs e)
        {
            OnActAppComponentChanged();
        }

        /// <summary>
        /// A closed separate form may allow its content to be moved out again, so enablement is
        /// re-evaluated.
        /// </summary>
        private void m_SeparateForms_m_FormClosed(CommonUtils.SeparateForms.SeparateForms.FormItem item, FormClosedEventArgs e)
        {
            OnMoveToFormEnabledChanged();
        }

        /// <summary>
        /// Sends the current IsSeparateEnabled result to any subscriber.
        /// </summary>
        private void OnMoveToFormEnabledChanged()
        {
            if (MoveToFormEnabledChanged != null)
            {
                MoveToFormEnabledChanged(IsSeparateEnabled());
            }
        }
        /// <summary>
        /// None stays when no known page is selected. On the Trace page, sub-tab 0 means
        /// TraceViewer and any other index means TraceAnalyzer. The move-to-form event is raised
        /// before ActAppComponentChanged.
        /// </summary>
        internal void OnActAppComponentChanged()
        {
            m_ActAppVisibleComponent = AppVisibleComponent.None;
            if (tabControl1.SelectedTab == tabPageApp)
            {
                m_ActAppVisibleComponent = AppVisibleComponent.App;
            }
            else if (tabControl1.SelectedTab == tabPageDb)
            {
                m_ActAppVisibleComponent = AppVisibleComponent.Database;
            }
            else if (tabControl1.SelectedTab == tabPageStat)
            {
                m_ActAppVisibleComponent = AppVisibleComponent.Statistics;
            }
            else if (tabControl1.SelectedTab == tabPageTrace)
            {
                if (traceTab.tabTrace.SelectedIndex == 0)
                {
                    m_ActAppVisibleComponent = AppVisibleComponent.TraceViewer;
                }
                else
                {
                    m_ActAppVisibleComponent = AppVisibleComponent.TraceAnalyzer;
                }
            }
            OnMoveToFormEnabledChanged();
            if (ActAppComponentChanged != null)
            {
                ActAppComponentChanged(m_ActAppVisibleComponent);
            }
        }

        /// <summary>
        /// Lets the navigator show a definition: null or multi-separable definitions are always
        /// allowed, other definitions only while they are not already in a separate form.
        /// </summary>
        private bool CheckActUserControlDef(CommonControlDef def)
        {
            if (def == null)
            {
                return true;
            }
            if (def != null)
            {
                if (def.m_MultiSeparable)
                {
                    return true;
                }
                return !m_SeparateForms.IsSeparated(def);
            }
            return true;
        }

        /// <summary>
        /// The control is stored before the events fire, so handlers reading ActAppUserControl or
        /// IsSeparateEnabled see the new value.
        /// </summary>
        private void m_Navigator_ActUserControlChanged(UserControl actUserControl)
        {
            m_ActAppUserControl = actUserControl;
            OnMoveToFormEnabledChanged();
            if (ActUserControlChanged != null)
            {
                ActUserControlChanged(actUserControl);
            }
        }

        public bool IsViewSeparted(string key)
        {
            return m_SeparateForms.IsSeparated(key);
        }

        /// <summary>
        /// Keys such as "TREE_DATABASE" are the same ones IsSeparateEnabled checks; with None as
        /// the active component, nothing is moved.
        /// </summary>
        public void MoveActToSeparateForm()
        {
            if (m_ActAppVisibleComponent == AppVisibleComponent.App)
            {
                SeparateForms.MoveToForm();
                return;
            }

            if (m_ActAppVisibleComponent == AppVisibleComponent.Database)
            {
                SeparateForms.MoveToForm("TREE_DATABASE", dbViewer1);
                return;
            }
            if (m_ActAppVisibleComponent == AppVisibleComponent.Statistics)
            {
                SeparateForms.MoveToForm("TREE_STATISTICS", statViewer1);
                return;
            }
            if (m_ActAppVisibleComponent == AppVisibleComponent.TraceAnalyzer)
            {
                SeparateForms.MoveToForm("TREE_TRACE_ANALYZER", traceTab.traceAnalyzerManagerViewer1);
                return;
            }
            if (m_ActAppVisibleComponent == AppVisibleComponent.TraceViewer)
            {
                SeparateForms.MoveToForm("TREE_TRACE", traceTab.traceViewer1);
                return;
            }
        }

        /// <summary>
        /// Mirrors MoveActToSeparateForm: App needs an active control other than the default one,
        /// and each fixed viewer is allowed only while its key is not separated. None gives false.
        /// </summary>
        public bool IsSeparateEnabled()
        {
            if (m_ActAppVisibleComponent == AppVisibleComponent.App)
            {
                return m_ActAppUserControl != null && m_ActAppUserControl != m_DefaultUserControl;
            }
            if (m_ActAppVisibleComponent == AppVisibleComponent.Database)
            {
                return !SeparateForms.IsSeparated("TREE_DATABASE");
            }
            if (m_ActAppVisibleComponent == AppVisibleComponent.Statistics)
            {
                return !SeparateForms.IsSeparated("TREE_STATISTICS");
            }
            if (m_ActAppVisibleComponent == AppVisibleComponent.TraceAnalyzer)
            {
                return !SeparateForms.IsSeparated("TREE_TRACE_ANALYZER");
            }
            if (m_ActAppVisibleComponent == AppVisibleComponent.TraceViewer)
            {
                return !SeparateForms.IsSeparated("TREE_TRACE");
            }
            return false;
        }

        /// <summary>
        /// Only the designer's components container is disposed here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: tabControl1 starts hidden, traceTab starts on the App page and is moved
        /// later by Init and SetVisible, and the timer uses a 1 ms interval.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AppMainForm));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.splitContainer3 = new System.Windows.Forms.SplitContainer();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageApp = new System.Windows.Forms.TabPage();
            this.tabPageDb = new System.Windows.Forms.TabPage();
            this.dbViewer1 = new Wrapper.DbViewer();
            this.tabPageTrace = new System.Windows.Forms.TabPage();
            this.traceTab = new Wrapper.Trace.TraceTab();
            this.tabPageStat = new System.Windows.Forms.TabPage();
            this.statViewer1 = new Wrapper.StatViewer();
            this.debugOutput1 = new Wrapper.DebugOutput();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).BeginInit();
            this.splitContainer3.Panel1.SuspendLayout();
            this.splitContainer3.Panel2.SuspendLayout();
            this.splitContainer3.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPageApp.SuspendLayout();
            this.tabPageDb.SuspendLayout();
            this.tabPageStat.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Fuchsia;
            this.imageList1.Images.SetKeyName(0, "GroupOpened.png");
            this.imageList1.Images.SetKeyName(1, "Group.png");
            this.imageList1.Images.SetKeyName(2, "Item.png");
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 305000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.IsBalloon = true;
            this.toolTip1.ReshowDelay = 100;
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.DefaultExt = "xml";
            // 
            // timer1
            // 
            this.timer1.Interval = 1;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // splitContainer3
            // 
            this.splitContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer3.Location = new System.Drawing.Point(0, 0);
            this.splitContainer3.Margin = new System.Windows.Forms.Padding(0);
            this.splitContainer3.Name = "splitContainer3";
            this.splitContainer3.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer3.Panel1
            // 
            this.splitContainer3.Panel1.Controls.Add(this.tabControl1);
            // 
            // splitContainer3.Panel2
            // 
            this.splitContainer3.Panel2.Controls.Add(this.debugOutput1);
            this.splitContainer3.Size = new System.Drawing.Size(826, 678);
            this.splitContainer3.SplitterDistance = 498;
            this.splitContainer3.SplitterWidth = 1;
            this.splitContainer3.TabIndex = 7;
            // 
            // tabControl1
            // 
            this.tabControl1.Alignment = System.Windows.Forms.TabAlignment.Bottom;
            this.tabControl1.Controls.Add(this.tabPageApp);
            this.tabControl1.Controls.Add(this.tabPageDb);
            this.tabControl1.Controls.Add(this.tabPageTrace);
            this.tabControl1.Controls.Add(this.tabPageStat);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Margin = new System.Windows.Forms.Padding(0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(826, 498);
            this.tabControl1.TabIndex = 7;
            this.tabControl1.Visible = false;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabPageApp
            // 
            this.tabPageApp.Controls.Add(this.traceTab);
            this.tabPageApp.Location = new System.Drawing.Point(4, 4);
            this.tabPageApp.Margin = new System.Windows.Forms.Padding(0);
            this.tabPageApp.Name = "tabPageApp";
            this.tabPageApp.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageApp.Size = new System.Drawing.Size(818, 472);
            this.tabPageApp.TabIndex = 0;
            this.tabPageApp.Text = "App";
            this.tabPageApp.UseVisualStyleBackColor = true;
            // 
            // traceTab
            // 
            this.traceTab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.traceTab.Location = new System.Drawing.Point(3, 3);
            this.traceTab.Name = "traceTab";
            this.traceTab.Size = new System.Drawing.Size(812, 466);
            this.traceTab.TabIndex = 0;
            // 
            // tabPageDb
            // 
            this.tabPageDb.Controls.Add(this.dbViewer1);
            this.tabPageDb.Location = new System.Drawing.Point(4, 4);
            this.tabPageDb.Name = "tabPageDb";
            this.tabPageDb.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDb.Size = new System.Drawing.Size(818, 472);
            this.tabPageDb.TabIndex = 1;
            this.tabPageDb.Text = "Database";
            this.tabPageDb.UseVisualStyleBackColor = true;
            // 
            // dbViewer1
            // 
            this.dbViewer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dbViewer1.IniFileName = "AdminDbViewer.xml";
            this.dbViewer1.Location = new System.Drawing.Point(3, 3);
            this.dbViewer1.Name = "dbViewer1";
            this.dbViewer1.Size = new System.Drawing.Size(812, 466);
            this.dbViewer1.TabIndex = 0;
            // 
            // tabPageTrace
            // 
            this.tabPageTrace.Location = new System.Drawing.Point(4, 4);
            this.tabPageTrace.Name = "tabPageTrace";
            this.tabPageTrace.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageTrace.Size = new System.Drawing.Size(818, 472);
            this.tabPageTrace.TabIndex = 2;
            this.tabPageTrace.Text = "Trace";
            this.tabPageTrace.UseVisualStyleBackColor = true;
            // 
            // tabPageStat
            // 
            this.tabPageStat.Controls.Add(this.statViewer1);
            this.tabPageStat.Location = new System.Drawing.Point(4, 4);
            this.tabPageStat.Name = "tabPageStat";
            this.tabPageStat.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageStat.Size = new System.Drawing.Size(818, 472);
            this.tabPageStat.TabIndex = 3;
            this.tabPageStat.Text = "Statistic";
            this.tabPageStat.UseVisualStyleBackColor = true;
            // 
            // statViewer1
            // 
            this.statViewer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.statViewer1.Location = new System.Drawing.Point(3, 3);
            this.statViewer1.Name = "statViewer1";
            this.statViewer1.Size = new System.Drawing.Size(812, 466);
            this.statViewer1.TabIndex = 0;
            // 
            // debugOutput1
            // 
            this.debugOutput1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.debugOutput1.Location = new System.Drawing.Point(0, 0);
            this.debugOutput1.Name = "debugOutput1";
            this.debugOutput1.Size = new System.Drawing.Size(826, 179);
            this.debugOutput1.TabIndex = 0;
            // 
            // AppMainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer3);
            this.Name = "AppMainForm";
            this.Size = new System.Drawing.Size(826, 678);
            this.splitContainer3.Panel1.ResumeLayout(false);
            this.splitContainer3.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).EndInit();
            this.splitContainer3.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPageApp.ResumeLayout(false);
            this.tabPageDb.ResumeLayout(false);
            this.tabPageStat.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #region AppMainForm private field

        /// <summary>
        /// Login and registration control.
        /// </summary>
        private UserControl m_Login = null;
        /// <summary>
        /// Set through AppContainer and handed to the navigator in Init.
        /// </summary>
        private Control m_AppContainer = null;
        private CommonControlDef[] m_AppLogicStructure = null;        
        private AppComponent m_AppComponents = AppComponent.All;

        /// <summary>
        /// Graphical user settings.
        /// </summary>
        private AppSettings m_AppSettings = null;
        private CommonNavigator m_Navigator = null;
        private CommonManipulator m_AppManipulator = null;

        private ProgressBarProxy m_SaveDataProgressBar = null;

        /// <summary>
        /// Serializable data.
        /// </summary>
        public static SerializablePref m_ViewsPref;

        /// <summary>
        /// Global database accessor.
        /// </summary>
        private DbAccessor m_GlobalAccessor = null;

        private DefaultBasicView m_DefaultUserControl = null;

        private AppVisibleComponent m_ActAppVisibleComponent = AppVisibleComponent.None;

        private UserControl m_ActAppUserControl = null;

        #endregion
        private bool m_UseHistory = false;

        private UserControl m_AppControl = null;

        private AppLoginType m_LoginType = AppLoginType.Advance;
        private System.Windows.Forms.ToolStripMenuItem m_LanguageToolStripMenuItem = null;
        private AppToolStrip m_AppToolStrip = null;
        private AppMenuStrip m_AppMenuStrip = null;
        private AppStatusStrip m_AppStatusStrip = null;

        private ToolStripItem m_ModeLabel = null;

        /// <summary>
        /// Label for displaying basic status.
        /// </summary>
        private ToolStripItem m_StatusLabel = null;

        /// <summary>
        /// Label for displaying number of database views.
        /// </summary>
        private ToolStripItem m_ViewsCountLabel = null;

        /// <summary>
        /// Button for saving database data.
        /// </summary>
        private ToolStripItem m_SaveDataButton = null;

        private string m_AppText = "";

        /// <summary>
        /// Determines if database data are saved after reloading each DbBasicView.
        /// </summary>
        private bool m_SaveDataImmediate = false;

        private bool m_ShowSavePrompt = false;

        /// <summary>
        /// Asociation of two letter ISO language names and appropriates tool strips.
        /// </summary>
        private Dictionary<string, AppLanguageDef> m_Languages;

        /// <summary>
        /// Order sets the menu order built by FillStdTraceMenu, and each type needs a public
        /// parameterless constructor, because GetConstructor returns null for a type without one.
        /// </summary>
        static private Type[] m_StdTraceMenuDefs =
        {
            typeof(AppMenuStrip.TraceLoadFromFile),
            typeof(AppMenuStrip.TraceAppendFromFile),
            typeof(ToolStripSeparator),
            typeof(AppMenuStrip.TraceSaveToFile),
            typeof(ToolStripSeparator),
            typeof(AppMenuStrip.TraceAnalyzer),
        };
    }

}
