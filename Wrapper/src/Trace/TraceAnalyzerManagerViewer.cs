/*
 * A user control that builds the trace analyzer's option controls, creates and owns a
 * TraceAnalyzerManager, and wires that manager to its progress bar, status label, tab controls and
 * analyzer list, with itself and a nested time range panel as settings objects. Preferences flow
 * into the controls through Init and back through SaveShown, which runs when the mode radio
 * changes and before every start. The m_Showing flag marks the stretches where code, not the user,
 * sets the radio buttons, so their change handler does nothing then. Many steps first check that
 * the manager's preferences exist and do nothing without them.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace Wrapper.Trace
{
    /// <summary>
    /// The trace analyzer page: mode, files and options of the TraceAnalyzerManager it owns, the
    /// analyzers with their settings pages, and the result pages. It is the manager's settings
    /// control; the time range panel is its advanced settings control.
    /// </summary>
    public class TraceAnalyzerManagerViewer : UserControl, ITraceAnalyzerSettings
    {
        /// <summary>
        /// Time range of the analyzed records (in the manager's time format).
        /// </summary>
        private class TimeRangePanel : FlowLayoutPanel, ITraceAnalyzerSettings
        {
            private TraceAnalyzerManagerViewer m_Owner;
            public CheckBox m_Active;
            public TextBox m_From, m_To;

            public TimeRangePanel(TraceAnalyzerManagerViewer Owner)
            {
                m_Owner = Owner;
                AutoSize = true;
                m_Active = new CheckBox();
                m_Active.Text = "Time from";
                m_Active.AutoSize = true;
                m_From = new TextBox();
                m_To = new TextBox();
                Label L = new Label();
                L.Text = "to";
                L.AutoSize = true;
                Controls.AddRange(new Control[] { m_Active, m_From, L, m_To });
            }

            /// <summary>
            /// A stored bound of 0 is shown as an empty box; any other bound is cast to uint and
            /// formatted in the preferences' time type.
            /// </summary>
            public void Init()
            {
                TraceAnalyzerManagerPref P = m_Owner.m_Manager.m_Preferences;
                m_Active.Checked = P.m_TimeActive;
                m_From.Text = P.m_TimeFrom == 0 ? "" : m_Owner.m_Manager.FormatTraceTime((uint)P.m_TimeFrom, P.m_TimeType);
                m_To.Text = P.m_TimeTo == 0 ? "" : m_Owner.m_Manager.FormatTraceTime((uint)P.m_TimeTo, P.m_TimeType);
            }

            /// <summary>
            /// Example: permitted modes holding only the FromFile bit give 0 after masking, so the
            /// panel is disabled; any Once or OnTheFly bit enables it.
            /// </summary>
            public void SetTraceAnalyzerMode()
            {
                // The range applies to the shown records only, not to files.
                Enabled = (m_Owner.m_Manager.m_PermittedModes & ~(int)TraceAnalyzerMode.FromFile) != 0;
            }

            /// <summary>
            /// Both bounds are parsed in P.m_TimeType, so the caller must store the time type in P
            /// before this runs, as SaveShown does.
            /// </summary>
            public void Save(TraceAnalyzerManagerPref P)
            {
                P.m_TimeActive = m_Active.Checked;
                P.m_TimeFrom = (int)m_Owner.m_Manager.ParseTraceTime(m_From.Text, P.m_TimeType);
                P.m_TimeTo = (int)m_Owner.m_Manager.ParseTraceTime(m_To.Text, P.m_TimeType);
            }
        }

        private TraceAnalyzerManager m_Manager;
        private RadioButton m_Once, m_OnTheFly, m_FromFile;
        private ListBox m_Files;
        private Button m_AddFile, m_RemoveFile, m_Start, m_Stop;
        private CheckBox m_UseDb, m_ShowTimes;
        private ComboBox m_TimeType;
        private NumericUpDown m_Interval;
        private TimeRangePanel m_TimeRange;
        private ListView m_Analyzers;
        private TabControl m_SettingsTab, m_DisplayTab;
        private ProgressBar m_Progress;
        private Label m_Status;
        /// <summary>
        /// True while Init or SetTraceAnalyzerMode set the radio buttons from code, so
        /// Mode_CheckedChanged neither saves nor switches the mode in response.
        /// </summary>
        private bool m_Showing;

        /// <summary>
        /// BuildControls has to run first: the manager is handed m_TimeRange, m_Progress, m_Status
        /// and the tab and list controls right after, and these would still be null otherwise.
        /// </summary>
        public TraceAnalyzerManagerViewer()
        {
            BuildControls();
            m_Manager = new TraceAnalyzerManager();
            m_Manager.IniFileName = "TraceAnalyzer.xml";
            m_Manager.Settings = this;
            m_Manager.AdvancedSettings = m_TimeRange;
            m_Manager.ProgressBar = m_Progress;
            m_Manager.StatusLabel = m_Status;
            m_Manager.DisplayTab = m_DisplayTab;
            m_Manager.SettingsTab = m_SettingsTab;
            m_Manager.SettingsListView = m_Analyzers;
            m_Manager.AddAnalyzerChild(typeof(RoutingAnalyzer));
            // Both events refresh the Stop button, since whether it is enabled depends on the
            // current mode.
            m_Manager.Started += new TraceAnalyzerManager.OnStarted(ShowRunning);
            m_Manager.ModeChanged += new TraceAnalyzerManager.OnModeChanged(ShowRunning);
        }

        public TraceAnalyzerManager TraceAnalyzerManager
        {
            get { return m_Manager; }
        }

        private void BuildControls()
        {
            FlowLayoutPanel Modes = new FlowLayoutPanel();
            Modes.Dock = DockStyle.Top;
            Modes.AutoSize = true;
            m_Once = NewRadio("Once", Modes);
            m_OnTheFly = NewRadio("On the fly", Modes);
            m_FromFile = NewRadio("From files", Modes);
            m_Start = new Button();
            m_Start.Text = "Start";
            m_Start.Click += new EventHandler(m_Start_Click);
            m_Stop = new Button();
            m_Stop.Text = "Stop";
            m_Stop.Click += new EventHandler(m_Stop_Click);
            Modes.Controls.Add(m_Start);
            Modes.Controls.Add(m_Stop);

            FlowLayoutPanel Options = new FlowLayoutPanel();
            Options.Dock = DockStyle.Top;
            Options.AutoSize = true;
            m_UseDb = new CheckBox();
            m_UseDb.Text = "Use database";
            m_UseDb.AutoSize = true;
            m_ShowTimes = new CheckBox();
            m_ShowTimes.Text = "Show times";
            m_ShowTimes.AutoSize = true;
            m_TimeType = new ComboBox();
            m_TimeType.DropDownStyle = ComboBoxStyle.DropDownList;
            // The items are the boxed enum values themselves, so SaveShown can cast SelectedItem
            // straight back to TracePrintTimeFormat.
            foreach (TracePrintTimeFormat F in Enum.GetValues(typeof(TracePrintTimeFormat)))
            {
                m_TimeType.Items.Add(F);
            }
            Label IntervalLabel = new Label();
            IntervalLabel.Text = "Refresh (s)";
            IntervalLabel.AutoSize = true;
            m_Interval = new NumericUpDown();
            // The refresh interval in seconds is limited to 1..3600; Init clamps the stored value
            // into this range.
            m_Interval.Minimum = 1;
            m_Interval.Maximum = 3600;
            m_Interval.Width = 60;
            // The panel takes this viewer as owner so it can later read the manager's preferences
            // and time formatting.
            m_TimeRange = new TimeRangePanel(this);
            Options.Controls.AddRange(new Control[] { m_UseDb, m_ShowTimes, m_TimeType, IntervalLabel, m_Interval, m_TimeRange });

            FlowLayoutPanel FileButtons = new FlowLayoutPanel();
            FileButtons.Dock = DockStyle.Top;
            FileButtons.AutoSize = true;
            m_AddFile = new Button();
            m_AddFile.Text = "Add files...";
            m_AddFile.AutoSize = true;
            m_AddFile.Click += new EventHandler(m_AddFile_Click);
            m_RemoveFile = new Button();
            m_RemoveFile.Text = "Remove";
            m_RemoveFile.Click += new EventHandler(m_RemoveFile_Click);
            FileButtons.Controls.Add(m_AddFile);
            FileButtons.Controls.Add(m_RemoveFile);
            m_Files = new ListBox();
            m_Files.Dock = DockStyle.Top;
            m_Files.Height = 60;

            m_Analyzers = new ListView();
            m_Analyzers.View = View.List;
            m_Analyzers.CheckBoxes = true;
            m_Analyzers.HideSelection = false;
            m_Analyzers.MultiSelect = false;
            m_Analyzers.Dock = DockStyle.Left;
            m_Analyzers.Width = 150;
            m_SettingsTab = new TabControl();
            m_SettingsTab.Dock = DockStyle.Fill;
            Panel SettingsPanel = new Panel();
            SettingsPanel.Dock = DockStyle.Top;
            SettingsPanel.Height = 150;
            // The list view is added after the tab control so it docks to the left first and the
            // settings tabs fill the remaining space.
            SettingsPanel.Controls.Add(m_SettingsTab);
            SettingsPanel.Controls.Add(m_Analyzers);

            m_DisplayTab = new TabControl();
            m_DisplayTab.Dock = DockStyle.Fill;
            m_Progress = new ProgressBar();
            m_Progress.Dock = DockStyle.Bottom;
            m_Progress.Visible = false;
            m_Status = new Label();
            m_Status.Dock = DockStyle.Bottom;
            m_Status.Height = 18;

            // Docking is laid out from the last added control backwards: the status label and then
            // the progress bar take the bottom, Modes, Options, the file buttons, the file list
            // and the settings panel stack down from the top, and the display tabs, added first,
            // fill what remains.
            Controls.Add(m_DisplayTab);
            Controls.Add(SettingsPanel);
            Controls.Add(m_Files);
            Controls.Add(FileButtons);
            Controls.Add(Options);
            Controls.Add(Modes);
            Controls.Add(m_Progress);
            Controls.Add(m_Status);
        }

        private RadioButton NewRadio(string Text, Control Parent)
        {
            RadioButton R = new RadioButton();
            R.Text = Text;
            R.AutoSize = true;
            R.CheckedChanged += new EventHandler(Mode_CheckedChanged);
            Parent.Controls.Add(R);
            return R;
        }

        /// <summary>
        /// FromFile wins over OnTheFly, and Once is returned whenever neither of them is checked,
        /// even if no radio is checked at all.
        /// </summary>
        private TraceAnalyzerMode SelectedMode
        {
            get
            {
                if (m_FromFile.Checked)
                {
                    return TraceAnalyzerMode.FromFile;
                }
                return m_OnTheFly.Checked ? TraceAnalyzerMode.OnTheFly : TraceAnalyzerMode.Once;
            }
        }

        /// <summary>
        /// Shows the manager's preferences.
        /// </summary>
        public void Init()
        {
            TraceAnalyzerManagerPref P = m_Manager.m_Preferences;
            // m_Showing stays set while the radios are checked, so their handler neither saves
            // these half-filled controls back nor switches the manager's mode.
            m_Showing = true;
            m_Once.Checked = P.m_Mode == TraceAnalyzerMode.Once;
            m_OnTheFly.Checked = P.m_Mode == TraceAnalyzerMode.OnTheFly;
            m_FromFile.Checked = P.m_Mode == TraceAnalyzerMode.FromFile;
            m_Files.Items.Clear();
            foreach (string F in P.m_OfflineFiles)
            {
                m_Files.Items.Add(F);
            }
            m_UseDb.Checked = P.m_UseDb;
            m_ShowTimes.Checked = P.m_ShowTimesForObjects;
            m_TimeType.SelectedItem = P.m_TimeType;
            // Clamped because NumericUpDown.Value throws for a value outside its range; for
            // example a stored 0 is shown as 1 and 5000 as 3600.
            m_Interval.Value = Math.Max(m_Interval.Minimum, Math.Min(m_Interval.Maximum, P.m_Interval));
            m_Showing = false;
            // Called here because the radio handler, which would otherwise update the file
            // controls and the Stop button, was suppressed while m_Showing was set.
            ShowFiles();
            ShowRunning();
        }

        /// <summary>
        /// Only the permitted modes can be chosen.
        /// </summary>
        public void SetTraceAnalyzerMode()
        {
            // Each radio is enabled only when its mode's bit is set in the m_PermittedModes mask.
            m_Once.Enabled = (m_Manager.m_PermittedModes & (int)TraceAnalyzerMode.Once) != 0;
            m_OnTheFly.Enabled = (m_Manager.m_PermittedModes & (int)TraceAnalyzerMode.OnTheFly) != 0;
            m_FromFile.Enabled = (m_Manager.m_PermittedModes & (int)TraceAnalyzerMode.FromFile) != 0;
            if (m_Manager.m_Preferences != null)
            {
                // A mode that is not permitted is shown as the first permitted one.
                TraceAnalyzerMode Mode = m_Manager.Mode;
                // Worked case: the manager's mode is Once but only FromFile and OnTheFly are
                // permitted, so Once fails the mask and FromFile, the first match, is checked; if
                // no candidate is permitted the manager's own mode stays checked. Only the radios
                // change; the manager's mode is not switched here.
                foreach (TraceAnalyzerMode M in new TraceAnalyzerMode[] { Mode, TraceAnalyzerMode.FromFile, TraceAnalyzerMode.Once, TraceAnalyzerMode.OnTheFly })
                {
                    if ((m_Manager.m_PermittedModes & (int)M) != 0)
                    {
                        Mode = M;
                        break;
                    }
                }
                m_Showing = true;
                m_Once.Checked = Mode == TraceAnalyzerMode.Once;
                m_OnTheFly.Checked = Mode == TraceAnalyzerMode.OnTheFly;
                m_FromFile.Checked = Mode == TraceAnalyzerMode.FromFile;
                m_Showing = false;
            }
            ShowFiles();
            ShowRunning();
        }

        /// <summary>
        /// The file list and its buttons are usable only in the From files mode.
        /// </summary>
        private void ShowFiles()
        {
            bool Files = m_FromFile.Checked;
            m_Files.Enabled = Files;
            m_AddFile.Enabled = Files;
            m_RemoveFile.Enabled = Files;
        }

        /// <summary>
        /// Puts the shown options into the preferences.
        /// </summary>
        private void SaveShown()
        {
            // The file list in the preferences is rebuilt from the list box, so files removed from
            // the box are dropped from the preferences too.
            TraceAnalyzerManagerPref P = m_Manager.m_Preferences;
            P.m_Mode = SelectedMode;
            P.m_OfflineFiles.Clear();
            foreach (object F in m_Files.Items)
            {
                P.m_OfflineFiles.Add((string)F);
            }
            P.m_UseDb = m_UseDb.Checked;
            P.m_ShowTimesForObjects = m_ShowTimes.Checked;
            if (m_TimeType.SelectedItem != null)
            {
                P.m_TimeType = (TracePrintTimeFormat)m_TimeType.SelectedItem;
            }
            P.m_Interval = (int)m_Interval.Value;
            // Runs after the time type is stored, so the range is parsed in the newly chosen
            // format.
            m_TimeRange.Save(P);
        }

        /// <summary>
        /// Switching radios fires this for the one being unchecked and the one being checked; only
        /// the checked one gets past the guard, so each switch saves once. The options are saved
        /// before SetAnalyzeMode so the manager switches with the current preferences.
        /// </summary>
        void Mode_CheckedChanged(object sender, EventArgs e)
        {
            if (m_Showing || !((RadioButton)sender).Checked || m_Manager.m_Preferences == null)
            {
                return;
            }
            ShowFiles();
            SaveShown();
            m_Manager.SetAnalyzeMode(SelectedMode);
        }

        void m_AddFile_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog D = new OpenFileDialog())
            {
                D.Filter = TraceViewer.FileFilter;
                D.Multiselect = true;
                if (D.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                foreach (string F in D.FileNames)
                {
                    // A file already in the list is not added twice; the preferences only see the
                    // list when SaveShown next runs.
                    if (!m_Files.Items.Contains(F))
                    {
                        m_Files.Items.Add(F);
                    }
                }
            }
        }

        void m_RemoveFile_Click(object sender, EventArgs e)
        {
            if (m_Files.SelectedIndex >= 0)
            {
                m_Files.Items.RemoveAt(m_Files.SelectedIndex);
            }
        }

        void m_Start_Click(object sender, EventArgs e)
        {
            StartAnalysis();
        }

        /// <summary>
        /// Saves the shown options and runs the analysis.
        /// </summary>
        public void StartAnalysis()
        {
            if (m_Manager.m_Preferences == null)
            {
                return;
            }
            SaveShown();
            m_Manager.SaveSettings();
            try
            {
                m_Manager.Start();
            }
            catch (Exception ex)
            {
                // An exception from Start is shown in a message box rather than passed on, and the
                // Stop button is refreshed whether the start failed or not.
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            ShowRunning();
        }

        void m_Stop_Click(object sender, EventArgs e)
        {
            m_Manager.Stop();
            ShowRunning();
        }

        private void ShowRunning()
        {
            // Stop is enabled only for an on-the-fly analysis with preferences loaded; in the Once
            // and From files modes it stays disabled.
            m_Stop.Enabled = m_Manager.m_Preferences != null && m_Manager.Mode == TraceAnalyzerMode.OnTheFly;
        }
    }
}
