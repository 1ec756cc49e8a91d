/*
 * Runs a set of trace analyzer plug-ins over the records of a TraceMain. It builds their settings
 * tabs and check-list items and loads and saves XML preferences. On Start it picks the planned
 * analyzers through TraceAnalyzerDependencies, creates their display tabs, optionally reads
 * database columns, and then feeds records to them. Records reach AnalyzeOneRecord in one of three
 * ways: saved offline files read through the reader in FromFile mode, a single pass over all
 * current records in Once mode, or incremental ranges from ITraceChild.AddRecords in OnTheFly
 * mode, where a timer keeps refreshing the displays. Initialize must run before Start, because it
 * sets m_ITrace, the settings controls and m_Preferences, which most methods use without null
 * checks.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using System.Linq;
using System.Data.SqlClient;
using CommonUtils;
using Wrapper.TracePrint;
using Wrapper.Trace;

namespace Wrapper
{
	/// <summary>
	/// Implements ITraceChild, so TraceMain can push new records, clears, database mode changes and
	/// initialization into this manager, which then relays the work to its analyzers.
	/// </summary>
	public class TraceAnalyzerManager : ITraceChild
    {
        #region Members
        /// <summary>
        /// Bare file name that WrapperMain.m_AppStorage.GetConfigFilePath turns into the path of
        /// the XML preferences file.
        /// </summary>
        private string m_IniFileName;
        private ITraceAnalyzerSettings m_Settings;                  ///Trace analyzer settings control
        private ITraceAnalyzerSettings m_AdvancedSettings;          ///Trace advanced analyzer settings control
        private ProgressBar m_ProgressBar;                          ///Trace analyzer progress bar
        private Label m_StatusLabel;                                ///Trace analyzer status label
        private TabControl m_AnalyzerTab;                           ///Tab analyzer that contains trace results representation
        private TabControl m_AnalyzerSettingsTab;                   ///Analyzer settings tab, that contains information about analyzer.
        private ListView m_AnalyzerSettingsListView;                ///Analyzer settings tab, that contains information about analyzer.
        /// <summary>
        /// Every registered analyzer, in registration order; that order also sets the order of
        /// settings tabs and list items.
        /// </summary>
        private List<TraceAnalyzer> m_AllChilds;                    ///Child manage
        /// <summary>
        /// Subset of m_AllChilds rebuilt on each Start; record dispatch, display, start, stop,
        /// enable and refresh only touch these analyzers.
        /// </summary>
        private List<TraceAnalyzer> m_PlannedChilds;                ///Analyzers plan
        /// <summary>
        /// Holds the file being read only while LoadFromFiles loops and is null otherwise.
        /// </summary>
        private string m_ActFile;
        internal TraceAddressCollection m_AllAddress;               ///Connection with trace address draw
        /// <summary>
        /// Preferences of Trace analyzer
        /// </summary>
        internal TraceAnalyzerManagerPref m_Preferences;
        /// <summary>
        /// Trace analyzer modes permitted
        /// </summary>
        public int m_PermittedModes;
        /// <summary>
        /// DB accessor
        /// </summary>
        public DbAccessor m_Accessor;
        /// <summary>
        /// Timer that starts the analysis after DB data were read
        /// </summary>
        public Timer m_ReadDbTimer;
        /// <summary>
        /// Analyzer type to its item in the settings listview
        /// </summary>
        public Dictionary <Type, SettingsListItem> m_ActiveAnalyzers;

        /// <summary>
        /// Represnet count of trace records
        /// </summary>
        private int m_TraceRecCount;
        /// <summary>
        /// Determines, if analyzer is running
        /// </summary>
        private bool m_Running;
        /// <summary>
        /// Timer that anlyze trace data after certain time
        /// </summary>
        private Timer m_Timer;
        ///Analyzer settings tab, that contains information about analyzer.
        private Dictionary<string, TabPage> m_SettingsTabPages;
        /// <summary>
        /// Set by Initialize; until then, every member that delegates to TraceMain would
        /// dereference null.
        /// </summary>
        private TraceMain m_ITrace;
        /// <summary>
        /// Opaque reader object from TraceMain, chosen by mode in InitReader and handed back
        /// unchanged to ReadTraceFile.
        /// </summary>
        private object Reader;

        /// <summary>
        /// Trace analyzer settings file name
        /// </summary>
        public string IniFileName
        {
            get { return m_IniFileName; }
            set { m_IniFileName = value; }
        }
        /// <summary>
        /// Gets or sets the trace analyzer settings control
        /// </summary>
        internal ITraceAnalyzerSettings Settings
        {
            get { return m_Settings; }
            set { m_Settings = value; }
        }
        /// <summary>
        /// Gets or sets the trace advanced analyzer settings control
        /// </summary>
        internal ITraceAnalyzerSettings AdvancedSettings
        {
            get { return m_AdvancedSettings; }
            set { m_AdvancedSettings = value; }
        }

        /// <summary>
        /// Gets or sets the trace analyzer progress bar
        /// </summary>
        public ProgressBar ProgressBar
        {
            get { return m_ProgressBar; }
            set { m_ProgressBar = value; }
        }
        /// <summary>
        /// Gets or sets the trace analyzer status label
        /// </summary>
        public Label StatusLabel
        {
            get { return m_StatusLabel; }
            set { m_StatusLabel = value; }
        }
        /// <summary>
        /// Gets or sets the tab analyzer that contains trace results representations
        /// </summary>
        public TabControl DisplayTab
        {
            get { return m_AnalyzerTab; }
            set { m_AnalyzerTab = value; }
        }
        /// <summary>
        /// Gets or sets the tab analyzer settings
        /// </summary>
        public TabControl SettingsTab
        {
            get { return m_AnalyzerSettingsTab; }
            set { m_AnalyzerSettingsTab = value; }
        }

        /// <summary>
        /// Gets or sets the tab analyzer settings
        /// </summary>
        public ListView SettingsListView
        {
            get { return m_AnalyzerSettingsListView; }
            set
            {
                m_AnalyzerSettingsListView = value;
                if (m_AnalyzerSettingsListView != null)
                {
                    // Selecting an item switches the settings tab to that analyzer's page, and
                    // checking or unchecking an item saves the settings at once.
                    m_AnalyzerSettingsListView.SelectedIndexChanged += new EventHandler(m_AnalyzerSettingsListView_SelectedIndexChanged);
                    m_AnalyzerSettingsListView.ItemChecked += new ItemCheckedEventHandler(m_AnalyzerSettingsListView_ItemChecked);
                }
            }
        }

        /// <summary>
        /// Type of revieving change events
        /// </summary>
        /// <param name="settings">Trace analyzer settings</param>
        public delegate void SettingsChangedDel(TraceAnalyzerManagerPref settings);
        /// <summary>
        /// Event called when settings save occurs
        /// </summary>
        public event SettingsChangedDel SettingsChanged;

        /// <summary>
        /// Gets the ActFileName, when trace analyzer in analyze from files mode
        /// </summary>
        public string ActFile 
        { 
            get
            {
                // Outside FromFile mode this reports null even if m_ActFile still holds a value.
                if (m_Preferences.m_Mode != TraceAnalyzerMode.FromFile)
                    return null;
                return m_ActFile;
            } 
        }
        /// <summary>
        /// True, when acquisition is in accessing to db
        /// </summary>
        public bool IsDb
        {
            // Depends only on the static DbMain.m_ActDb, not on any state of this manager.
            get { return DbMain.m_ActDb != null; }
        }
        /// <summary>
        /// Returns current mode of state manager
        /// </summary>
        public TraceAnalyzerMode Mode
        {
            get { return m_Preferences.m_Mode; }
        }

        /// <summary>
        /// Type of raising mode changed events
        /// </summary>
        public delegate void OnModeChanged();
        /// <summary>
        /// Raises when mode changed
        /// </summary>
        public event OnModeChanged ModeChanged;

        /// <summary>
        /// Type of raising started events
        /// </summary>
        public delegate void OnStarted();
        /// <summary>
        /// Raises analysis is coming from start state
        /// </summary>
        public event OnStarted Started;

        /// <summary>
        /// List item whose caption is the translation of the key m_Text. That key also indexes
        /// m_SettingsTabPages and is what the selection handler uses to find the matching tab page.
        /// </summary>
        public class SettingsListItem: ListViewItem
        {
            public string m_Text;
            public SettingsListItem(string text)
            {
                // A null or empty key is rejected because it would leave nothing to translate or
                // to look up as a tab page.
                if(string.IsNullOrEmpty(text))
                    throw new ArgumentNullException("Parameter 'text' cannot be null or empty.");
                this.Text = National.GetText(text);
                this.m_Text = text;
                // Subscribes to the static language event so the caption is re-translated from
                // m_Text after every later language switch.
                National.OnLanguageChanged += new National.LanguageChanged(National_OnLanguageChanged);
                // Uses the first image of the owning list view's image list.
                this.ImageIndex = 0;
            }

            void National_OnLanguageChanged(string lang_id)
            {
                this.Text = National.GetText(this.m_Text);
            }
        }
        #endregion

        #region Init
        /// <summary>
        /// Method that initialize trace analyzer
        /// </summary>
        public TraceAnalyzerManager()
        {
            // m_Preferences is not created here; LoadSettings creates or loads it, so that must
            // run before any member that reads preferences.
            m_AllChilds = new List<TraceAnalyzer>();
            m_PlannedChilds = new List<TraceAnalyzer>();
            m_PermittedModes = 0;
            m_AllAddress = new TraceAddressCollection(this);
            m_Running = false;
            m_Timer = new Timer();
            // The tick interval is set later from m_Preferences.m_Interval in LoadSettings and
            // SaveSettings.
            m_Timer.Tick += new EventHandler(m_Timer_Tick);
            m_ActiveAnalyzers = new Dictionary<Type, SettingsListItem>();
            National.OnLanguageChanged += new National.LanguageChanged(National_OnLanguageChanged);

            m_ReadDbTimer = new Timer();
            m_ReadDbTimer.Tick += new EventHandler(m_ReadDbTimer_Tick);
            // Used as a one-shot delay: its tick handler stops it before calling ReadDone.
            m_ReadDbTimer.Interval = 200; //200ms after
            m_SettingsTabPages = new Dictionary<string, TabPage>();
        }

        /// <summary>
        /// Re-translates the tab captions and control texts of all analyzers, not only the planned
        /// ones. Start calls it with a null id right after the display controls are created.
        /// </summary>
        void National_OnLanguageChanged(string lang_id)
        {
            foreach (TraceAnalyzer analyzer in m_AllChilds)
            {
                if (analyzer.SettingsControl != null)
                {
                    this.SetParentControlText(analyzer.SettingsControl);
                    National.SetTexts(analyzer.SettingsControl);
                }
                if (analyzer.DisplayControl != null)
                {
                    this.SetParentControlText(analyzer.DisplayControl);
                    National.SetTexts(analyzer.DisplayControl);
                }
            }
        }

        /// <summary>
        /// Fires only in OnTheFly mode, after ReadDone starts the timer; each tick redraws the
        /// results of the planned analyzers.
        /// </summary>
        void m_Timer_Tick(object sender, EventArgs e)
        {
            AnalyzeDisplay();
        }

        void m_ReadDbTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the timer fire once, so ReadDone runs a single time per
            // database read.
            m_ReadDbTimer.Stop();
            ReadDone();
        }

        /// <summary>
        /// Save trace analyzer settings
        /// </summary>
        public void SaveSettings()
        {
            //Global Setting saving
            if (SettingsChanged != null)
                SettingsChanged.Invoke(this.m_Preferences);
            // Seconds are converted to milliseconds; for example, m_Interval 5 gives 5000.
            // WinForms timers reject intervals below 1, so m_Interval must be at least 1.
            m_Timer.Interval = m_Preferences.m_Interval * 1000;

            //Active checkboxes saving
            m_Preferences.m_Actives.Clear();
            // Rebuilds the saved active flags. An analyzer with no list item is stored as active,
            // and one whose item was never added to the list view (Index -1, as for analyzers
            // without a settings type) is left out. Every other analyzer stores its check box
            // state.
            foreach (TraceAnalyzer analyzer in m_AllChilds)
            {
                SettingsListItem item = null;
                m_ActiveAnalyzers.TryGetValue(analyzer.GetType(), out item);
                if (item == null || item.Index != -1)
                {
                    if (item == null) // nastavi defaultne
                        m_Preferences.m_Actives.Add(new ActiveDef(analyzer.GetType().ToString(), true));
                    else
                        m_Preferences.m_Actives.Add(new ActiveDef(analyzer.GetType().ToString(), item.Checked));

                }
            }

            //Save settings to xml file
            try
            {
                // FileMode.Create truncates an existing file. Any exception while writing is
                // swallowed, so the in-memory preferences stay current even if the file was not
                // written.
                string path = WrapperMain.m_AppStorage.GetConfigFilePath(m_IniFileName);
                System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(TraceAnalyzerManagerPref));
                System.IO.Stream xmlStream = new System.IO.FileStream(path, System.IO.FileMode.Create);
                xs.Serialize(xmlStream, this.m_Preferences);
                xmlStream.Close();
            }
            catch { }
            // The mode may have changed (SetAnalyzeMode calls this method), so the reader is
            // chosen again.
            InitReader();
        }
        /// <summary>
        /// Loads child settings
        /// </summary>
        public void LoadSettings()
        {
            //Loads settings and set it for trace state manager
            System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(TraceAnalyzerManagerPref));
            System.IO.Stream xmlStream = null;
            try
            {
                // Opened read-only. A missing or unreadable file is caught and leaves
                // m_Preferences as it was, which is null on the first load.
                xmlStream = new System.IO.FileStream(WrapperMain.m_AppStorage.GetConfigFilePath(m_IniFileName), System.IO.FileMode.Open, System.IO.FileAccess.Read);
                this.m_Preferences = (TraceAnalyzerManagerPref)xs.Deserialize(xmlStream);
            }
            catch { }  
            finally
            {
                if (xmlStream != null)
                    xmlStream.Close();
            }
            //If file not found or failed, set default settings
            if (m_Preferences == null)
            {
                // Defaults are created only when no preferences exist yet; on a later failed load,
                // the previous in-memory preferences are kept.
                m_Preferences = new TraceAnalyzerManagerPref();
            }
            m_Timer.Interval = m_Preferences.m_Interval * 1000;
            // A zero counter turns off the early cutoff in AnalyzeChilds.
            m_Preferences.m_LastCounter = 0;
            //Set settings controls
            m_Settings.Init();
            // Both settings controls must already be assigned, since they are called without null
            // checks here and in SetPermittedModes.
            m_AdvancedSettings.Init();
            //Raise events
            if (SettingsChanged != null)
                SettingsChanged.Invoke(m_Preferences);
            // InitReader uses m_ITrace, which Initialize sets before it calls this method.
            InitReader();
        }

        /// <summary>
        /// From files analyzing
        /// </summary>
        private void LoadFromFiles()
        {
            // Files are processed in the list's default sort order, and the stored list is left
            // sorted.
            m_Preferences.m_OfflineFiles.Sort();
            // The progress maximum is the file count, and each loop pass adds exactly one step.
            ShowProgressBar(m_Preferences.m_OfflineFiles.Count);
            bool refused = false;
            for (int i = 0; i < m_Preferences.m_OfflineFiles.Count; i++)
            {
                // Every analyzer, planned or not, is told the current file name before its records
                // are read.
                m_ActFile = m_Preferences.m_OfflineFiles[i];
                SetChildActFileName(m_ActFile);
                try
                {
                    // Records read from files go straight to AnalyzeOneRecord, so the time window
                    // and m_LastCounter cutoff in AnalyzeChilds do not apply here.
                    ReadTraceFromFile(m_ActFile);
                }
                catch (Exception ex)
                {
                    // Refused as Tools > Trace > Load refuses it, and taken off the saved list.
                    MessageBox.Show(ex.Message, National.GetText("COMMON_APP_NAME"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // The post-decrement keeps the loop on the same index after removal. For
                    // example, with files a, b, c where b fails at i=1, b is removed, i drops to
                    // 0, and the next pass handles c at index 1.
                    m_Preferences.m_OfflineFiles.RemoveAt(i--);
                    refused = true;
                }
                IncProgressBar ();
            }
            // Persists the shortened file list and reloads the settings control so it no longer
            // shows the refused files.
            if (refused)
            {
                SaveSettings();
                m_Settings.Init();
            }
            // Cleared so ActFile reports nothing once the file pass is over.
            m_ActFile = null;
        }
        #endregion

        #region ITraceChild Interface
        /// <summary>
        /// Analyzes only the records added since the last call, as the range from m_TraceRecCount
        /// up to the current count. For example, counts of 120 and then 150 give the ranges 0–120
        /// and 120–150. While stopped, the counter does not move, so after a restart the first call
        /// also covers records that arrived while analysis was stopped.
        /// </summary>
        void ITraceChild.AddRecords()
        {
            if (!m_Running) return;
            if (m_Preferences.m_Mode == TraceAnalyzerMode.OnTheFly)
            {
                int start = m_TraceRecCount;
                int end = this.Records.Count;
                AnalyzeChilds(this.Records, start, end);
                m_TraceRecCount = this.Records.Count;
            }
        }
        void ITraceChild.ClearRecords()
        {
            // In FromFile mode, records come from files rather than from TraceMain's list, so
            // clearing that list does not stop the analysis.
            if (!m_Running || m_Preferences.m_Mode == TraceAnalyzerMode.FromFile)
                return;
            Stop();
            SetStatus(National.GetText("WRAPPER_TRACE_ANALYZER_STOPPED"));
            this.StopAnalyze();
        }
        void ITraceChild.Init(TraceMain trace_main)
        {
            Initialize(trace_main);
        }
        /// <summary>
        /// The accessor is recreated on every database mode change. Analyzers receive it only in
        /// InitChilds during the next Start.
        /// </summary>
        void ITraceChild.ModeChanged(DbMode Mode)
        {
            if (this.IsDb)
                m_Accessor = new DbAccessor();
            else
                m_Accessor = null;
            switch (Mode)
            {
                case DbMode.Online:
                        // Online is the only database mode that also allows on-the-fly analysis.
                        SetPermittedModes( TraceAnalyzerMode.FromFile, TraceAnalyzerMode.Once, TraceAnalyzerMode.OnTheFly);
                    break;

                case DbMode.ConnectedToOnline:
                case DbMode.ConnectedToOffline:
                case DbMode.Offline:
                        SetPermittedModes( TraceAnalyzerMode.FromFile, TraceAnalyzerMode.Once);
                    break;

                // Any other mode leaves the previous permitted mask unchanged.
                default:
                    //not interested
                    break;
            }

            // A running analysis is stopped and ModeChanged is raised only when something was
            // running.
            if (m_Running)
            {
                this.Stop();
                if (ModeChanged != null)
                    ModeChanged.Invoke();
            }
        }
        /// <summary>
        /// Info events from TraceMain are ignored.
        /// </summary>
        void ITraceChild.InfoEvent(ITraceMainInfoEventType infoEventType, params object[] pars)
        {

        }
        #endregion

        #region Dependecies

        /// <summary>
        /// Adds trace analyzer to trace analyzers list collection
        /// </summary>
        /// <param name="child">Type of new trace analyzer</param>
        internal void AddAnalyzerChild(Type child)
        {
            // Only direct subclasses pass this check; a type that derives from a subclass of
            // TraceAnalyzer is rejected.
            if (child.BaseType != typeof(TraceAnalyzer))
                throw new SystemException(string.Format("Type '{0}' does not inherites from TraceAnalyzer class.", child.ToString()));
            // Needs a public parameterless constructor. GetConstructor returns null otherwise, and
            // the Invoke call then throws.
            TraceAnalyzer analyzer = (TraceAnalyzer)child.GetConstructor(new Type[] { }).Invoke(new object[] { });
            // Back-reference that lets the analyzer reach this manager's print, time and trace
            // helpers.
            analyzer.m_Tm = this;
            m_AllChilds.Add(analyzer);
        }
        #endregion

        #region Trace Analyze

        /// <summary>
        /// Current trace records to analyze
        /// </summary>
        /// <param name="rec">Target trace records collection</param>
        public void AnalyzeChilds(ITraceRecordsContainer records, int start_index, int end_index)
        {
            //Loops trough all trace records (from newest to latest)
            for (int i = start_index; i < end_index; i++)
            {
                //Progress bar visualisation
                if (m_Preferences.m_Mode == TraceAnalyzerMode.Once && (i % 10 == 0)) //each 10 records (speed optimalisation)
                    AddProgressBar(10);
                //Users time interval anlyze optimalisation
                if (m_Preferences.m_LastCounter != 0 && records[i].Time > m_Preferences.m_LastCounter)
                    break;
                // Before this, in Once mode, every tenth index adds 10 to the progress bar, capped
                // at the maximum. A nonzero m_LastCounter then ends the whole loop at the first
                // record newer than it. This window check then skips records outside the window; a
                // bound of 0 leaves that side open. For example, with From 100 and To 500, times
                // 50 and 600 are skipped.
                if (m_Preferences.m_TimeActive == true && ((m_Preferences.m_TimeFrom != 0 && records[i].Time < m_Preferences.m_TimeFrom) ||
                                                         (m_Preferences.m_TimeTo != 0 && records[i].Time > m_Preferences.m_TimeTo)))
                    continue;
                // Ranges are half-open: start_index is analyzed and end_index is not.
                AnalyzeOneRecord(records[i]);
            }
        }

        /// <summary>
        /// Control routine for all TraceAnalyzer (internal) child analyzers
        /// </summary>
        /// <param name="Rec"></param>
        private void AnalyzeOneRecord(TraceRecordBase Rec)
        {
            // Only planned analyzers take part, so analyzers that are inactive or dropped by the
            // dependency computation never see records.
            foreach (TraceAnalyzer analyzer in m_PlannedChilds)
            {
                // A null id filter means the analyzer takes no records, while an empty one means
                // it takes every record.
                if (analyzer.m_TraceIds == null) continue; //this analyzer doesn't want any record at all
                if (analyzer.m_TraceIds.Count == 0 || analyzer.m_TraceIds.Filter(Rec.Id)) //analyzer wants all trace records (no specific id)
                {
                    // A callback registered for this record id takes precedence over the
                    // analyzer's general Analyze method.
                    OnTraceRecord callback = analyzer.GetTraceIdCallback(Rec.Id);
                    if (callback != null)
                        callback(Rec);
                    else
                        analyzer.Analyze(Rec);
                }
            }
        }
        #endregion

        #region Analyzers display
        /// <summary>
        /// Display results from childrens analyzers
        /// </summary>
        private void AnalyzeDisplay()
        {
            // The analyzer first updates its own results, and then its display control, if any, is
            // redrawn.
            foreach (TraceAnalyzer analyzer in m_PlannedChilds)
            {
                analyzer.Display();
                if (analyzer.DisplayControl != null)
                    analyzer.DisplayControl.Display();
            }
        }
        #endregion
 
        #region Analyzers Events

        /// <summary>
        /// Runs for all childs Init method
        /// </summary>
        private void InitChilds()
        {
            // Runs on every Start, before planning, so all analyzers get the current accessor and
            // a new dependency object.
            foreach (TraceAnalyzer analyzer in m_AllChilds)
            {
                analyzer.m_Accessor = this.m_Accessor;
                analyzer.Dependencies = new TraceAnalyzerDependencies();
                analyzer.Init();
            }
        }

        private void LoadChildSettings()
        {
            // Detached so that setting item.Checked below does not trigger SaveSettings for each
            // item; it is re-attached at the end.
            m_AnalyzerSettingsListView.ItemChecked -= new ItemCheckedEventHandler(m_AnalyzerSettingsListView_ItemChecked);
            foreach (TraceAnalyzer analyzer in m_AllChilds)
            {
                if (analyzer.PreferencesType != null)
                {
                    //Determines, if in settings dir is setting file for actual child
                    object s = null;
                    // A null name ends the whole loop, so later analyzers keep their current
                    // settings.
                    string analyzerName = TraceAnalyzer.GetName(analyzer);
                    if (analyzerName == null)
                        break;
                    // Each analyzer's preferences live in their own file named after the analyzer
                    // with an .xml extension.
                    string path = WrapperMain.m_AppStorage.GetConfigFilePath(analyzerName + ".xml");

                    Serializer.Deserialize(analyzer.PreferencesType, path, ref s);
                    analyzer.LoadSettings(s);
                    // Assumes every analyzer with a preferences type also has a settings control.
                    // The flag is true only while the control loads its settings.
                    analyzer.SettingsControl.m_LoadingSettings = true;
                    analyzer.SettingsControl.LoadSettings();
                    analyzer.SettingsControl.m_LoadingSettings = false;
                    bool active = ActiveDef.GetState(m_Preferences.m_Actives, analyzer.GetType().ToString());
                    SettingsListItem item = null;
                    //The settings have no active definition -> set default
                    m_ActiveAnalyzers.TryGetValue(analyzer.GetType(), out item);
                    // Only analyzers registered in SetSettingsControls have an item whose check
                    // state can be restored.
                    if (item != null)
                        item.Checked = active;
                }
            }
            m_AnalyzerSettingsListView.ItemChecked += new ItemCheckedEventHandler(m_AnalyzerSettingsListView_ItemChecked);
        }
        private void SetChildActFileName(string file_name)
        {
            // Sets the name on all analyzers, not only the planned ones; ReadDone passes null to
            // clear it.
            foreach (TraceAnalyzer analyzer in m_AllChilds)
            {
                analyzer.m_ActFileName = file_name;
            }
        }
        /// <summary>
        /// Runs for all childs Stop method
        /// </summary>
        private void StopAnalyze()
        {
            // Only planned analyzers are stopped; Stop itself does not call this, and ClearRecords
            // calls both.
            foreach (TraceAnalyzer analyzer in m_PlannedChilds)
            {
                analyzer.Stop();
            }
        }
        /// <summary>
        /// Runs for all childs Start method
        /// </summary>
        private void StartAnalyze()
        {
            foreach (TraceAnalyzer analyzer in m_PlannedChilds)
            {
                analyzer.Start();
            }
        }
        /// <summary>
        /// Enables or disables display controls of planned analyzers
        /// </summary>
        private void SetChildEnabled(bool Enabled)
        {
            // Used to disable the displays while a Once pass runs synchronously and to re-enable
            // them afterwards.
            foreach (TraceAnalyzer analyzer in m_PlannedChilds)
            {
                if (analyzer.DisplayControl != null)
                    analyzer.DisplayControl.Enabled = Enabled;
            }
        }
        /// <summary>
        /// In display mode, call for Refresh method in trace analyzers (clears a display)
        /// </summary>
        private void RefreshChild()
        {
            // Clears the planned displays before a Once pass so results from an earlier run are
            // not mixed in.
            foreach (TraceAnalyzer analyzer in m_PlannedChilds)
            {
                if (analyzer.DisplayControl != null)
                    analyzer.DisplayControl.Refresh();
            }
        }
        #endregion

        #region Db actions
        /// <summary>
        /// Read all columns in db for READ_DB items
        /// </summary>
        internal void ReadDbColumns(List<TraceAnalyzer.DbTableDef> defs, List<string> tables, List<string> columns)
        {
            // Merges table definitions into two parallel lists, one entry per distinct table. For
            // example, T:"a,b", U:"x" and T:"b,c" give tables [T, U] and columns ["a,b,c", "x"].
            // Column names are compared exactly, with no trimming.
            foreach (TraceAnalyzer.DbTableDef def in defs)
            {
                int index = -1;
                if ((index = tables.IndexOf(def.m_Table)) < 0)
                {
                    tables.Add(def.m_Table);
                    columns.Add(def.m_Columns);
                }
                else
                {
                    string build_columns = columns[index];
                    foreach (string column in def.m_Columns.Split(new char[] { ',' }))
                    {
                        if (!build_columns.Split(new char[] { ',' }).Contains(column))
                            build_columns = build_columns + "," + column;
                    }
                    columns[index] = build_columns;
                }

            }
        }

        /// <summary>
        /// Read from db all columns in collecitons
        /// </summary>
        internal void ReadFromDb(List<string> tables, List<string> columns, WrapperVoidDel readDone)
        {
            // The callback is given to Begin, then one read per table index is queued, and End
            // closes the batch. m_Accessor must be non-null.
            m_Accessor.Begin(readDone);
            for (int i = 0; i < tables.Count; i++)
            {
                m_Accessor.ReadColumns(tables[i], columns[i]);
            }
            m_Accessor.End();
        }

        /// <summary>
        /// Reads all required DB datas for all (planed) analyzers display
        /// </summary>
        private void ReadChildDbColumns()
        {
            // Without an accessor, or with database use turned off, analysis goes straight to
            // ReadDone synchronously.
            if (m_Accessor == null || !m_Preferences.m_UseDb)
            {
                ReadDone();
                return;
            }
            List<string> tables = new List<string>();
            List<string> columns = new List<string>();
            foreach (TraceAnalyzer analyzer in m_PlannedChilds)
            {
                if (analyzer.m_DbTables != null)
                    ReadDbColumns(analyzer.m_DbTables, tables, columns);
            }
            // No analyzer asked for database data, so there is nothing to wait for.
            if (tables.Count == 0)
            {
                ReadDone();
                return;
            }
            // The completion goes through TimerReadDone, so ReadDone runs on the next tick of the
            // 200 ms timer.
            ReadFromDb(tables, columns, TimerReadDone);
        }
        /// <summary>
        /// Reads all requotid DB datas for display analyzers collection
        /// </summary>
        private void ReadSettingsDbColumns()
        {
            // Unlike ReadChildDbColumns, this gathers the settings controls of all analyzers and
            // does nothing when there is no accessor or no table.
            if (m_Accessor == null || !m_Preferences.m_UseDb)
                return;
            List<string> tables = new List<string>();
            List<string> columns = new List<string>();
            foreach (TraceAnalyzer analyzer in m_AllChilds)
            {
                if (analyzer.SettingsControl != null && analyzer.SettingsControl.m_DbTables != null)
                    ReadDbColumns(analyzer.SettingsControl.m_DbTables, tables, columns);
            }
            if (tables.Count == 0)
                return;
            ReadFromDb(tables, columns, ReadSettingsDbColumnsDone);
        }

        /// <summary>
        /// If reading db done, starts Analyzer reading colection timer
        /// </summary>
        private void TimerReadDone()
        {
            // Runs ReadDone only through the timer, not directly from the accessor's callback.
            m_ReadDbTimer.Start();
        }

        /// <summary>
        /// Runs after connection to db and setting of all controls
        /// </summary>
        private void ReadSettingsDbColumnsDone()
        {
            //Set data to all containers...
            foreach (TraceAnalyzer analyzer in m_AllChilds)
            {
                // Only controls that asked for tables are given the accessor with the read data.
                if (analyzer.SettingsControl != null && analyzer.SettingsControl.m_DbTables != null)
                {
                    analyzer.SettingsControl.OnDbDataReaded(m_Accessor);
                }
            }
        }
        #endregion

        #region Start, stop, analyze and ...

        /// <summary>
        /// Used when the analyzer runs from a form: after normal initialization, only FromFile is
        /// permitted and the mode is forced to it.
        /// </summary>
        public void InitFromForm(TraceMain trace_main)
        {
            Initialize(trace_main);
            //Analyze from files mode force
            this.SetPermittedModes(TraceAnalyzerMode.FromFile);
            // Set after Initialize because LoadSettings may have loaded another mode. The forced
            // mode is not saved here.
            m_Preferences.m_Mode = TraceAnalyzerMode.FromFile;
            // The reader must be chosen again, since LoadSettings picked one for the loaded mode.
            InitReader();
        }

        private void Initialize(TraceMain trace_main)
        {
            // m_ITrace must be set first, because LoadSettings calls InitReader, which uses it.
            // SetSettingsControls must come before LoadChildSettings, which uses the list items
            // and settings controls it creates.
            m_ITrace = trace_main;
            m_TraceRecCount = 0;
            SetSettingsControls();
            this.LoadSettings();
            this.LoadChildSettings();
        }

        /// <summary>
        /// Starts analysis of trace result
        /// </summary>
        public void Start()
        {
            //Init childs
            InitChilds();
            // Planning uses the check boxes in m_ActiveAnalyzers and whether a database is active.
            m_PlannedChilds.Clear();
            TraceAnalyzerDependencies.Compute(m_AllChilds, m_PlannedChilds, m_ActiveAnalyzers, this.IsDb);
            // With nothing planned, Start returns without changing m_Running, the status or the
            // displays.
            if (m_PlannedChilds.Count == 0) // all children disabled
                return;

            // The address collection is flushed at the start of each run.
            m_AllAddress.Flush();
            // Display controls must exist before the language pass below, so their tab captions
            // are translated.
            this.SetDisplayControls();
            //Set all controls
            National_OnLanguageChanged(null);

            // Ends in ReadDone, either at once or after the database read and the one-shot timer.
            ReadChildDbColumns();
        }
        /// <summary>
        /// Raises after ReadChildDbColumns method, runs trace analyzer engine.
        /// </summary>
        private void ReadDone()
        {
            // m_AnalyzerTab and its parent must be non-null here.
            m_AnalyzerTab.Refresh();
            m_AnalyzerTab.Parent.Refresh();
            // Set before StartAnalyze, so records that arrive through AddRecords from now on are
            // accepted.
            m_Running = true;
            SetChildActFileName(null);
            SetStatus (National.GetText("WRAPPER_TRACE_ANALYZER_RUNNING"));
            if (Started != null)
                Started.Invoke();
            StartAnalyze();
            // The FromFile and Once modes run to completion synchronously, then clear m_Running
            // and draw the final results.
            if (m_Preferences.m_Mode == TraceAnalyzerMode.FromFile)
            {
                LoadFromFiles();
                m_Running = false;
                AnalyzeDisplay();
                SetStatus (National.GetText("WRAPPER_TRACE_ANALYZER_FINISHED"));
            }
            else
                if (m_Preferences.m_Mode == TraceAnalyzerMode.Once)
                {
                    RefreshChild();
                    this.SetChildEnabled(false);
                    // The progress maximum is the record count, which AnalyzeChilds advances in
                    // steps of ten.
                    this.ShowProgressBar(Records.Count);
                    AnalyzeChilds(Records, 0, Records.Count);
                    this.SetChildEnabled(true);
                    m_Running = false;
                    AnalyzeDisplay();
                    SetStatus(National.GetText("WRAPPER_TRACE_ANALYZER_FINISHED"));
                }
                else
                {
                    // OnTheFly mode has no fixed amount of work, so the bar is hidden. Records
                    // arrive through AddRecords and the timer redraws the results periodically.
                    this.HideProgressBar();
                    m_Timer.Start();
                }
            
        }
        /// <summary>
        /// Stops trace analyze
        /// </summary>
        public void Stop()
        {
            //Stop event engine
            m_Running = false;
            // Only stops record intake and periodic display; the analyzers' own Stop methods are
            // not called here.
            m_Timer.Stop();
        }

        public void SetAnalyzeMode(TraceAnalyzerMode Mode)
        {
            // SaveSettings persists the mode and re-selects the reader; the mode is not checked
            // against m_PermittedModes.
            m_Preferences.m_Mode = Mode;
            SaveSettings();
        }
        public void LoadDbSettings()
        {
            // Starts the settings-control database read, which finishes in
            // ReadSettingsDbColumnsDone.
            ReadSettingsDbColumns();
        }
        #endregion

        #region Utils

        private void SetParentControlText(TraceAnalyzerControl ctrl)
        {
            // The control's Tag is used as the translation key for the caption of its tab page.
            if (ctrl != null && ctrl.Tag != null && ctrl.Tag is string && ctrl.m_Parent != null)
                ctrl.m_Parent.Text = National.GetText((string)ctrl.Tag);
        }


        /// <summary>
        /// Set status label to props value
        /// </summary>
        /// <param name="status">Text</param>
        private void SetStatus(string status)
        {
            if (m_StatusLabel != null)
            {
                m_StatusLabel.Text = status;
                // Refresh repaints at once, so the text appears even while a synchronous pass
                // keeps the UI thread busy.
                m_StatusLabel.Refresh();
            }
        }

        /// <summary>
        /// /Determines the active analyzers to settings dictionary
        /// </summary>
        /// <param name="analyzer">determining analyzer</param>
        /// <param name="item">listview item</param>
        private void CreateActiveCheckBox(TraceAnalyzer analyzer, SettingsListItem item)
        {
            // Dictionary.Add throws on a duplicate key, so each analyzer type can be registered
            // only once.
            m_ActiveAnalyzers.Add(analyzer.GetType(), item);
        }

        /// <summary>
        /// Sets settings contols to tab of forms
        /// </summary>
        private void SetSettingsControls()
        {
            // All per-run lookups and list items are rebuilt from scratch, and the check handler
            // is detached while items are added.
            m_ActiveAnalyzers.Clear();
            m_AnalyzerSettingsListView.Items.Clear();
            m_SettingsTabPages.Clear();
            m_AnalyzerSettingsListView.ItemChecked -= new ItemCheckedEventHandler(m_AnalyzerSettingsListView_ItemChecked);
            foreach (TraceAnalyzer analyzer in m_AllChilds)
            {
                // When no settings tab control is assigned, no pages, items or check states are
                // created for any analyzer.
                if (m_AnalyzerSettingsTab != null)
                {
                    //Crate new item
                    SettingsListItem item = new SettingsListItem(analyzer.m_Text);
                    //Create new settings tab page
                    if (analyzer.m_SettingsType != null)
                    {
                        // A page is added with a placeholder name and then fetched as the last
                        // page.
                        m_AnalyzerSettingsTab.TabPages.Add("" + m_AnalyzerSettingsTab.TabPages.Count);
                        TabPage page = m_AnalyzerSettingsTab.TabPages[m_AnalyzerSettingsTab.TabPages.Count - 1];
                        // The settings type needs a public constructor that takes this manager.
                        TraceAnalyzerControl settings_type = (TraceAnalyzerControl)analyzer.m_SettingsType.GetConstructor(new Type[] { typeof(TraceAnalyzerManager) }).Invoke(new object[] { this });
                        settings_type.Init();
                        analyzer.SettingsControl = settings_type;
                        settings_type.m_TraceAnalyzer = analyzer;
                        settings_type.SetAnalyzer();
                        // The caption is the translated Tag, or "Analyzer N" where N is the page
                        // count after the add; for example, the third page becomes "Analyzer 3".
                        m_AnalyzerSettingsTab.TabPages[m_AnalyzerSettingsTab.TabPages.Count - 1].Text = analyzer.SettingsControl.Tag == null ? ("Analyzer " + m_AnalyzerSettingsTab.TabPages.Count) : National.GetText(analyzer.SettingsControl.Tag.ToString());
                        analyzer.SettingsControl.Dock = System.Windows.Forms.DockStyle.Fill;
                        analyzer.SettingsControl.m_Parent = m_AnalyzerSettingsTab.TabPages[m_AnalyzerSettingsTab.TabPages.Count - 1];
                        analyzer.SettingsControl.Parent = page;
                        analyzer.SettingsControl.Dock = DockStyle.Fill;
                        National.SetTexts(analyzer.SettingsControl);
                        // Only analyzers with a settings type get a visible list item and an entry
                        // in m_SettingsTabPages.
                        this.CreateActiveCheckBox(analyzer, item);
                        m_AnalyzerSettingsListView.Items.Add(item);
                        // Duplicate texts throw, but only after the page and the list item have
                        // already been added.
                        if (m_SettingsTabPages.ContainsKey(analyzer.m_Text))
                            throw new SystemException(string.Format("Text of analyser '{0}' cannot be set to '{1}', because another analyser Text is set to same value. ", analyzer.ToString(), analyzer.m_Text));
                        m_SettingsTabPages.Add(analyzer.m_Text, page);
                    }
                    else
                    {
                        // An analyzer without a settings type still gets an empty page and a
                        // registered item that never enters the list view, so SaveSettings skips
                        // its active flag.
                        m_AnalyzerSettingsTab.TabPages.Add("" + m_AnalyzerSettingsTab.TabPages.Count);
                        this.CreateActiveCheckBox(analyzer, item);
                        continue;
                    }
                    
                }
            }
            // Opens the first page and selects the first list item, which, through the selection
            // handler, shows the matching page.
            if (m_AnalyzerSettingsTab.TabPages.Count > 0)
            {
                m_AnalyzerSettingsTab.SelectedTab = m_AnalyzerSettingsTab.TabPages[0];
                if (m_AnalyzerSettingsListView.Items.Count > 0)
                    m_AnalyzerSettingsListView.Items[0].Selected = true;
            }
            m_AnalyzerSettingsListView.ItemChecked += new ItemCheckedEventHandler(m_AnalyzerSettingsListView_ItemChecked);
        }
        /// <summary>
        /// Sets display control to tabs of form
        /// </summary>
        private void SetDisplayControls()
        {
            // Pages from an earlier run are removed before the planned analyzers' displays are
            // created.
            m_AnalyzerTab.TabPages.Clear();
            foreach (TraceAnalyzer analyzer in m_PlannedChilds)
            {
                if (analyzer.m_DisplayType != null)
                {
                    // The display type needs a public constructor that takes this manager.
                    TraceAnalyzerControl display_type = (TraceAnalyzerControl)analyzer.m_DisplayType.GetConstructor(new Type[] { typeof(TraceAnalyzerManager) }).Invoke(new object[] { this });
                    analyzer.DisplayControl = display_type;
                    if (display_type != null && m_AnalyzerTab != null)
                    {
                        m_AnalyzerTab.TabPages.Add("" + m_AnalyzerTab.TabPages.Count);
                        // Uses the same caption rule as the settings tabs: the translated Tag, or
                        // "Analyzer N".
                        m_AnalyzerTab.TabPages[m_AnalyzerTab.TabPages.Count - 1].Text = display_type.Tag == null ? ("Analyzer " + m_AnalyzerTab.TabPages.Count) : National.GetText(display_type.Tag.ToString());
                        display_type.Parent = m_AnalyzerTab.TabPages[m_AnalyzerTab.TabPages.Count - 1];
                        display_type.Dock = System.Windows.Forms.DockStyle.Fill;
                        display_type.m_TraceAnalyzer = analyzer;
                        analyzer.DisplayControl.m_Parent = m_AnalyzerTab.TabPages[m_AnalyzerTab.TabPages.Count - 1];
                    }
                }
            }
        }

        /// <summary>
        /// Sets progress bar maximum
        /// </summary>
        /// <param name="max">Max value</param>
        private void ShowProgressBar(int max)
        {
            if (m_ProgressBar == null)
                return;
            // The maximum is set before the value is reset to 0, and the bar is shown.
            m_ProgressBar.Maximum = max;
            m_ProgressBar.Value = 0;
            m_ProgressBar.Visible = true;
        }

        /// <summary>
        /// Increment 1x actual progress bar value
        /// </summary>
        private void IncProgressBar()
        {
            if (m_ProgressBar != null)
            {
                // One step per call; callers keep the number of calls within the maximum.
                m_ProgressBar.Value++;
                m_ProgressBar.Parent.Refresh();
            }
        }
        /// <summary>
        /// Increments progress bar adding speciefied value
        /// </summary>
        /// <param name="add">Value to add</param>
        private void AddProgressBar(int add)
        {
            if (m_ProgressBar != null)
                m_ProgressBar.Value += (m_ProgressBar.Value + add) > m_ProgressBar.Maximum ? m_ProgressBar.Maximum - m_ProgressBar.Value : add;
        }

        /// <summary>
        /// Hides progress bar line
        /// </summary>
        private void HideProgressBar()
        {
            // Called when OnTheFly mode starts, since that mode has no fixed amount of work.
            if (m_ProgressBar != null)
                m_ProgressBar.Hide();
        }

        /// <summary>
        /// Sets trace analyzer modes permitted (must be called)
        /// </summary>
        /// <param name="modes">TraceAnalyzerModes</param>
        private void SetPermittedModes(params TraceAnalyzerMode[] modes)
        {
            // Each permitted mode's integer value is ORed into the mask; for example, FromFile and
            // Once give FromFile|Once.
            m_PermittedModes = 0;
            foreach (TraceAnalyzerMode mode in modes)
                m_PermittedModes |= (int)mode;
            //Let settings controls to indicate permitted
            m_Settings.SetTraceAnalyzerMode();
            // Both settings controls are told to update their mode choices, so they must be
            // assigned.
            m_AdvancedSettings.SetTraceAnalyzerMode();
        }

        private void m_AnalyzerSettingsListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.m_AnalyzerSettingsListView.SelectedItems != null && this.m_AnalyzerSettingsListView.SelectedItems.Count > 0)
            {
                // The item's key text finds the matching page. Every item in the list view was
                // added together with a dictionary entry, so the lookup succeeds.
                TabPage page = m_SettingsTabPages[((SettingsListItem)m_AnalyzerSettingsListView.SelectedItems[0]).m_Text];
                m_AnalyzerSettingsTab.SelectedTab = page;
            }
        }

        private void m_AnalyzerSettingsListView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Every check change saves all settings at once; the handler is detached while code
            // sets check states itself.
            this.SaveSettings();
        }
        #endregion

        #region ----- Print methods -----
        public string PrintNum(int Num)
        {
            // By default, hex output is lowercase with no prefix.
            return PrintNum(Num, "{0:x}");
        }

        public string PrintNum(int Num, string HexFormat)
        {
            string Bfr;
            // -1 stands for no value and prints as an empty string.
            if (Num == -1)
                return "";
            // The number format comes from TraceMain. For example, 255 prints as "ff" under
            // ForceHex and as "255" otherwise.
            if (NumFormat == TraceNumFormat.ForceHex)
                Bfr = HexFormat;
            else
                Bfr = "{0}";
            return String.Format(Bfr, Num);
        }

        public int GetNum(string Num)
        {
            // Inverse of PrintNum: null or empty text gives -1, the same value used for no number.
            if (Num == null || Num == "")
                return -1;

            try
            {
                // AllowHexSpecifier accepts bare hex digits only, so "ff" gives 255, while "0xff",
                // invalid text and overflowing values fall into the catch and return -1.
                if (NumFormat == TraceNumFormat.ForceHex)
                    return Int32.Parse(Num, System.Globalization.NumberStyles.AllowHexSpecifier);
                else
                    return Int32.Parse(Num);
            }
            catch
            {
                return -1;
            }
        }

        private void InitReader()
        {
            // Once and OnTheFly share the online reader, and FromFile gets a new reader. Any other
            // mode keeps the previous reader.
            switch (m_Preferences.m_Mode)
            {
                case TraceAnalyzerMode.Once:
                case TraceAnalyzerMode.OnTheFly:
                    Reader = m_ITrace.GetOnlineReader();
                    return;

                case TraceAnalyzerMode.FromFile:
                    Reader = m_ITrace.GetNewReader();
                    return;

                default:
                    break;
            }
        }
        public string FormatTraceTime(uint Time, TracePrintTimeFormat Type)
        {
            // Times are formatted relative to the trace start time reported by TraceMain.
            return TraceTimePrint.FormatTraceTime(Time, m_ITrace.GetStartTime(), Type);
        }

        public uint ParseTraceTime(string Time, TracePrintTimeFormat Type)
        {
            // Parses relative to the same start time that FormatTraceTime uses.
            return TraceTimePrint.ParseTraceTime(Time, m_ITrace.GetStartTime(), Type);
        }

        public int GetTraceIdFromString(string id)
        {
            return m_ITrace.GetTraceIdFromString(id);
        }
        private void ReadTraceFromFile(string FileName)
        {
            // Each record read from the file is passed to AnalyzeOneRecord as a callback,
            // bypassing the range and time checks of AnalyzeChilds.
            m_ITrace.ReadTraceFile(FileName, Reader, AnalyzeOneRecord );
        }

        public void Print(TraceRecordBase Rec, bool print, bool addr)
        {
            // Printing is delegated to TraceMain, with both flags passed through unchanged.
            m_ITrace.PrintRecord(Rec, print, addr);
        }

        public string []Lines
        {
            get
            {
                // Returns TraceMain's current lines; m_ITrace must be set.
                return m_ITrace.Lines;
            }
        }

        public int LinesCount
        {
            get
            {
                return m_ITrace.LinesCount;
            }
        }

        private ITraceRecordsContainer Records
        {
            get
            {
                // The live record list of TraceMain; the AddRecords ranges and the Once pass index
                // into it.
                return m_ITrace.Records;
            }
        }
        #endregion

        #region ----- Properties -----
        public TraceNumFormat NumFormat
        {
            get
            {
                // Read on every call, so a change to TraceMain's format affects PrintNum and
                // GetNum at once.
                return m_ITrace.NumFormat;
            }
        }
        #endregion
    }
}
