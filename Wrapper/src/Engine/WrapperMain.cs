using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CommonUtils;

namespace Wrapper
{
    /// <summary>
    /// The wrapper as a whole: its mode, the active device and connection, login and logout,
    /// connecting to the device, progress and status output, debug output, and the event loop that
    /// hands the replies of the native layer to DbMain, CtiWrapper and AudioExternal.
    /// </summary>
    public static partial class WrapperMain
    {
        /// <summary>Interval of the event loop in ms.</summary>
        public const int EventInterval = 10;
        /// <summary>Event mask bits of CtiWrapper.GetResult and AudioExternal.GetResult.</summary>
        public const int EventCti = 32;
        public const int EventAudio = 64;

        private static DbMode m_Mode = DbMode.Uninitialized;
        private static WrapperComponent m_Components;
        private static Timer m_Timer;
        /// <summary>WrapperInitialized is reported by the event loop: the callers of Init hook InfoEventDelegate after it.</summary>
        private static bool m_InitReportPending;
        private static string m_ActDbVersion;
        private static int m_ViewsCount;
        /// <summary>Depth of the event loop (ProcessEvents; a dialog it shows may run it again).</summary>
        private static int m_EventDepth;

        public static AppStorage m_AppStorage;
        public static DevicePref m_ActDevice;
        public static DeviceConnection m_ActCon;
        /// <summary>True when the active device is worked with online (connected), false for its offline database.</summary>
        public static bool m_ActOnline;
        public static bool m_IsConnecting;
        public static WrapperConnecting m_Connecting = new WrapperConnecting();
        public static WrapperProgress m_Progress = new WrapperProgress();
        /// <summary>Set when the device asks the user to authenticate.</summary>
        public static bool m_AuthRequested;

        public static WrapperInfoEventDel InfoEventDelegate;
        public static ILogin ILogin;
        public static CommonForm MainForm;
        public static bool ShowAuthenticationDialog;

        public static ToolStripItem PbxInfoControl;
        public static ToolStripItem ModeInfoControl;
        public static ToolStripItem ViewsCountInfoControl;

        public static DbMode Mode
        {
            get { return m_Mode; }
        }

        public static bool IsConnected
        {
            get { return m_Mode == DbMode.Online || m_Mode == DbMode.OfflineConnected; }
        }

        /// <summary>Name of the logged-in user, null when nobody is logged in.</summary>
        public static string ActualUser
        {
            get
            {
                if (m_ActCon == null || m_Mode == DbMode.Uninitialized || m_Mode == DbMode.WrapperDisabled)
                    return null;
                return m_ActCon.m_Username;
            }
        }

        #region Init, exit

        private static void InitCore(AppStorage appStorage, WrapperComponent components)
        {
            m_AppStorage = appStorage;
            m_Components = components;
            WrapperExternal.m_Exited = false;

            if ((components & WrapperComponent.Db) != 0)
            {
                DbMain.Init();
                DbMain.InitLocalDb();
            }
            if ((components & WrapperComponent.Cti) != 0)
                CtiWrapper.Init();
            if ((components & WrapperComponent.Audio) != 0)
                AudioExternal.Init();

            if (m_Timer == null)
            {
                m_Timer = new Timer();
                m_Timer.Interval = EventInterval;
                m_Timer.Tick += delegate { ProcessEvents(); };
            }
            m_Timer.Enabled = true;

            SetMode(components == WrapperComponent.None ? DbMode.WrapperDisabled : DbMode.Uninitialized);
            m_InitReportPending = true;
        }

        public static void Exit()
        {
            if (ILogin != null)
                ILogin.Exit();
            StopCommunication();
            if (m_Timer != null)
                m_Timer.Enabled = false;
            if ((m_Components & WrapperComponent.Audio) != 0 && AudioExternal.Sounds != null)
                AudioExternal.Exit();
            WrapperExternal.m_Exited = true;
        }

        #endregion

        #region Mode

        public static void SetMode(DbMode mode)
        {
            m_Mode = mode;
            // A preview of the device database is read-only; every other mode may save.
            DbMain.m_SaveEnabled = mode != DbMode.OnlinePreview;
            if (ModeInfoControl != null)
                ModeInfoControl.Text = National.GetText("WRAPPER_MODE_" + ModeName(mode));
            if (PbxInfoControl != null)
                PbxInfoControl.Text = PbxInfo();
            OnModeChanged(mode);
            InfoEvent(WrapperInfoEvent.ModeInfo);
            InfoEvent(WrapperInfoEvent.TabsToShow, TabsToShow(mode));
        }

        static partial void OnModeChanged(DbMode mode);

        /// <summary>Name of a mode in text keys (the names scripts get from get_mode).</summary>
        private static string ModeName(DbMode mode)
        {
            switch (mode)
            {
                case DbMode.Login: return "LOGIN";
                case DbMode.Online: return "ONLINE";
                case DbMode.Offline: return "OFFLINE";
                case DbMode.OfflineConnected: return "OFFLINE_CONNECTED";
                case DbMode.OfflineTrace: return "OFFLINE_TRACE";
                case DbMode.WrapperDisabled: return "WRAPPER_DISABLED";
                case DbMode.OnlinePreview: return "ONLINE_PREVIEW";
                default: return ((int)mode).ToString();
            }
        }

        /// <summary>
        /// Tabs for a mode: 1 database, 8 save button, 16 trace (when the connection traces or a
        /// trace file is loaded), 32 statistics.
        /// </summary>
        private static int TabsToShow(DbMode mode)
        {
            bool trace = m_ActCon != null && m_ActCon.m_Trace != DeviceTrace.Disabled;
            switch (mode)
            {
                case DbMode.Online:
                case DbMode.OfflineConnected:
                    return 1 | 8 | 32 | (trace || HasTraceRecords ? 16 : 0);
                case DbMode.Offline:
                    return 1 | 8 | (HasTraceRecords ? 16 : 0);
                case DbMode.OfflineTrace:
                case DbMode.WrapperDisabled:
                    return 16;
                default:
                    return 0;
            }
        }

        private static string PbxInfo()
        {
            if (m_ActDevice == null || m_Mode == DbMode.Uninitialized)
                return "";
            string info = m_ActDevice.m_Name ?? "";
            if (m_ActOnline && m_ActCon != null)
                info += " (" + m_ActCon.m_Address + ":" + m_ActCon.m_Port + ")";
            if (m_ActDbVersion != null)
                info += " " + m_ActDbVersion;
            return info;
        }

        public static void InfoEvent(WrapperInfoEvent ev, params object[] pars)
        {
            if (InfoEventDelegate != null)
                InfoEventDelegate(ev, pars);
        }

        /// <summary>Version of the program that writes the databases.</summary>
        public static string GetStringVersion()
        {
            return typeof(WrapperMain).Assembly.GetName().Version.ToString();
        }

        /// <summary>Version of the database being worked with (shown with the device).</summary>
        public static void SetActDbVersion(string version)
        {
            m_ActDbVersion = version;
            if (PbxInfoControl != null)
                PbxInfoControl.Text = PbxInfo();
        }

        public static void ViewsCountChanged(int count)
        {
            m_ViewsCount = count;
            if (ViewsCountInfoControl != null)
                ViewsCountInfoControl.Text = count.ToString();
        }

        #endregion

        #region Login, connection

        /// <summary>
        /// Logs in to the device chosen on the login page: offline opens (or creates) its local
        /// database; online starts connecting, and the event loop finishes the login.
        /// </summary>
        public static void Login()
        {
            if (ILogin == null)
                throw new InvalidOperationException("WrapperMain.ILogin is not set");
            m_ActDevice = ILogin.ChosenDevice;
            m_ActCon = ILogin.ChosenDeviceConnection;
            m_ActOnline = ILogin.ChosenIsOnline;
            if (m_ActDevice == null || m_ActCon == null)
            {
                LoginInfoEvent(LoginState.UnsuccesfullTryToLog, null);
                return;
            }
            InfoEvent(m_ActCon.m_Trace != DeviceTrace.Disabled ? WrapperInfoEvent.ShowTraceDisplay : WrapperInfoEvent.HideTraceDisplay);

            // Start drops the database of an earlier login; offline it opens the device's database.
            DbMain.Start();
            if (!m_ActOnline)
            {
                if (m_Mode == DbMode.Offline)
                {
                    LoginInfoEvent(LoginState.Logged, null);
                    ILogin.Logged();
                }
                else
                {
                    LoginInfoEvent(LoginState.UnsuccesfullTryToLog, null);
                }
                return;
            }
            Connect();
        }

        /// <summary>Connects the active device: to work online, or to synchronize the offline database with it.</summary>
        public static void Connect()
        {
            if (m_ActCon == null || m_IsConnecting)
                return;
            m_IsConnecting = true;
            m_AuthRequested = false;
            m_Connecting.ShowDialog();
            WrapperExternal.Connect(m_ActCon.m_Address, m_ActCon.m_Port);
        }

        public static void Disconnect()
        {
            DbMain.Disconnect();
            StopCommunication();
        }

        /// <summary>Back to the login page; with unsaved changes the user is asked to save them first, as at Exit
        /// (Cancel, or a failed save, stays logged in).</summary>
        public static void Logout()
        {
            if (!DbMain.CheckSaved(true))
                return;
            LogoutWithoutPrompts();
        }

        public static void LogoutWithoutPrompts()
        {
            StopCommunication();
            DbMain.Stop();
            m_ActDbVersion = null;
            SetMode(DbMode.Login);
            if (ILogin != null)
                ILogin.Init();
        }

        /// <summary>Logout that the device or the application forces (no questions).</summary>
        public static void LogoutForced()
        {
            LogoutWithoutPrompts();
        }

        /// <summary>The connection is up and the database ready.</summary>
        public static void ConnectionDone()
        {
            m_IsConnecting = false;
            if (ILogin != null)
                ILogin.Logged();
        }

        /// <summary>Connecting was given up.</summary>
        public static void CancelConnection()
        {
            m_IsConnecting = false;
            WrapperExternal.Disconnect();
            DbExternal.ClearEvents();
        }

        /// <summary>The talk with the device is broken off; the offline database stays open.</summary>
        public static void CancelCommunication()
        {
            StopCommunication();
            if (m_Mode == DbMode.OfflineConnected)
                SetMode(DbMode.Offline);
        }

        public static void StopCommunication()
        {
            if (m_IsConnecting)
                m_Connecting.CancelDialog();
            m_IsConnecting = false;
            WrapperExternal.Disconnect();
            DbExternal.ClearEvents();
        }

        public static void LoginInfoEvent(LoginState state, object value)
        {
            if (ILogin != null)
                ILogin.LoginInfoEvent(state, value);
            if (state == LoginState.Logged)
                InfoEvent(WrapperInfoEvent.LOGIN_SUCCEQDED);
        }

        /// <summary>An error that ends the work with the device database.</summary>
        public static void FatalDbError(string error)
        {
            OutDebug(WrapperOutputType.Error, error);
            bool connecting = m_IsConnecting;
            StopCommunication();
            if (connecting)
                LoginInfoEvent(LoginState.UnsuccesfullTryToLog, error);
            if (MainForm != null)
                ShowMessage(error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            if (m_ActOnline || connecting)
                SetMode(DbMode.Login);
        }

        /// <summary>The link to the device could not be opened or broke: login fails as for an unreachable device; with the offline database open (no login page shown) the reason is shown in a message.</summary>
        private static void LinkFailed(string error)
        {
            OutDebug(WrapperOutputType.Error, error);
            bool offlineDb = !m_ActOnline && DbMain.m_ActDb != null;
            DbMain.Disconnect();
            m_Connecting.CancelDialog();
            CancelConnection();
            LoginInfoEvent(LoginState.UnsuccesfullTryToLog, error);
            if (!offlineDb)
                SetMode(DbMode.Login);
            else if (MainForm != null)
                ShowMessage(error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        #endregion

        #region Event loop

        /// <summary>
        /// One pass of the event loop (run by a timer every EventInterval ms): the state of the
        /// link, then every reply of the database layer, then CTI and audio events.
        /// </summary>
        public static void ProcessEvents()
        {
            if (WrapperExternal.m_Exited)
                return;
            m_EventDepth++;
            try
            {
                ProcessEventsCore();
            }
            finally
            {
                m_EventDepth--;
            }
        }

        private static void ProcessEventsCore()
        {
            if (m_InitReportPending)
            {
                m_InitReportPending = false;
                InfoEvent(WrapperInfoEvent.WrapperInitialized);
            }
            if (m_IsConnecting)
            {
                if (m_Progress.Result == DialogResult.Cancel)
                {
                    m_Connecting.CancelDialog();
                    CancelConnection();
                    LoginInfoEvent(LoginState.UnsuccesfullTryToLog, null);
                }
                else
                {
                    switch (WrapperExternal.LinkState)
                    {
                        case WrapperLinkState.Connecting:
                            // The device asks for the login: the user and password of the login page.
                            if (WrapperExternal.AuthRequested)
                            {
                                m_AuthRequested = true;
                                WrapperExternal.Authenticate(m_ActCon.m_Username, DeviceStorage.DecryptString(m_ActCon.m_Password));
                            }
                            break;
                        case WrapperLinkState.Failed:
                            if (WrapperExternal.AuthRefused && ILogin != null)
                                ILogin.AuthenticationFailed();
                            LinkFailed(WrapperExternal.LinkError);
                            break;
                        case WrapperLinkState.Connected:
                            DbMain.Connect();
                            break;
                    }
                }
            }
            else if (IsConnected && WrapperExternal.LinkState == WrapperLinkState.Failed)
                LinkFailed(WrapperExternal.LinkError);
            while (DbExternal.NextEvent())
                DbMain.ProcessEvent();
            CdriExternal.ProcessEvents();

            int ev = ExternalEntryPoints.PendingEvents();
            if ((m_Components & WrapperComponent.Cti) != 0)
                CtiWrapper.GetResult(ev);
            if ((m_Components & WrapperComponent.Audio) != 0 && AudioExternal.Sounds != null)
                AudioExternal.GetResult(ev);
        }

        #endregion

        #region Progress, status, debug output

        public static void ShowProgress(string text, string button, int maximum)
        {
            ShowProgress(text, button, maximum, false);
        }

        /// <summary>
        /// Shows the progress window: text and button are text keys, busy shows a running bar. A
        /// progress with a button that is not shown yet is a dialog: the call returns when the
        /// progress ends (Result OK or HideProgress), as DbMain.Save expects. In the event loop and
        /// while the offline save log runs, the work goes on after the call, so it returns at once.
        /// </summary>
        public static void ShowProgress(string text, string button, int maximum, bool busy)
        {
            ShowProgress(text, button, maximum, busy, button != null && m_EventDepth == 0 && (s_DbSaveForm == null || !s_DbSaveForm.Visible));
        }

        private static void ShowProgress(string text, string button, int maximum, bool busy, bool dialog)
        {
            m_Progress.Start(National.GetText(text), button == null ? null : National.GetText(button), maximum, busy);
            if (MainForm != null)
                ShowProgressWindow(dialog);
        }

        // The members of MainForm are used only in methods of their own that run when a main form
        // exists (its class needs the UI libraries loaded).
        private static void ShowProgressWindow(bool dialog = false)
        {
            m_Progress.Show(MainForm, dialog);
        }

        private static void EnableMainForm(bool enabled, bool focus)
        {
            MainForm.Enabled = enabled;
            if (focus)
                MainForm.Focus();
        }

        private static DialogResult ShowMessage(string text, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(MainForm, text, National.GetText("COMMON_APP_NAME"), buttons, icon);
        }

        /// <summary>Connecting goes on after the call (Connect opens the link after it).</summary>
        internal static void ShowConnectingProgress()
        {
            ShowProgress("WRAPPER_CONNECTING", "COMMON_CANCEL", 0, true, false);
        }

        public static void HideProgress()
        {
            m_Progress.Hide();
        }

        /// <summary>Starts counting steps of the shown progress (shown now if it was not).</summary>
        public static void InitProgress(int maximum)
        {
            m_Progress.SetProgressBarMaximum(maximum);
            m_Progress.SetProgressBarValue(0);
            m_Progress.SetBusyIndicatorVisible(false);
            if (MainForm != null && !m_Progress.Visible)
                ShowProgressWindow();
        }

        public static void AddProgress(int steps)
        {
            m_Progress.SetProgressBarValue(m_Progress.GetProgressBarValue() + steps);
        }

        public static void SetProgressValue(int value)
        {
            m_Progress.SetProgressBarValue(value);
        }

        /// <summary>A status line: shown with the device information and written to the debug output.</summary>
        public static void AddStatus(string text)
        {
            if (PbxInfoControl != null)
                PbxInfoControl.Text = text;
            OutDebug(WrapperOutputType.Text, text);
        }

        /// <summary>Shows (true) or hides (false) the progress of a long job such as an import or a script.</summary>
        public static void Activate(bool active)
        {
            if (active)
                ShowProgress("COMMON_PLEASE_WAIT", null, 0, true);
            else
                HideProgress();
        }

        public static void SetMainFormEnabled()
        {
            if (MainForm != null)
                EnableMainForm(true, true);
        }

        private class DebugLine
        {
            public WrapperOutputType m_Type;
            public string m_Text;
        }

        private static List<DebugLine> m_DebugLines = new List<DebugLine>();

        /// <summary>Lines written so far (type and text), for the debug output window.</summary>
        public static int DebugLineCount
        {
            get { return m_DebugLines.Count; }
        }

        public static string GetDebugLine(int pos, out WrapperOutputType type)
        {
            type = m_DebugLines[pos].m_Type;
            return m_DebugLines[pos].m_Text;
        }

        public static void OutDebug(WrapperOutputType type, string text)
        {
            OutDebug(-1, type, text);
        }

        /// <summary>Writes a debug line, or rewrites line pos (from an earlier call); returns the line's position.</summary>
        public static int OutDebug(int pos, WrapperOutputType type, string text)
        {
            DebugLine line = new DebugLine { m_Type = type, m_Text = text };
            if (pos >= 0 && pos < m_DebugLines.Count)
                m_DebugLines[pos] = line;
            else
            {
                m_DebugLines.Add(line);
                pos = m_DebugLines.Count - 1;
            }
            OnDebugOutput(pos, type, text);
            if (type == WrapperOutputType.Error)
                InfoEvent(WrapperInfoEvent.SHOW_DEBUG_OUTPUT);
            return pos;
        }

        static partial void OnDebugOutput(int pos, WrapperOutputType type, string text);

        #endregion
    }

    /// <summary>The "connecting" progress shown while WrapperMain connects to a device.</summary>
    public class WrapperConnecting
    {
        private bool m_Shown;

        public void ShowDialog()
        {
            m_Shown = true;
            WrapperMain.ShowConnectingProgress();
        }

        public void CancelDialog()
        {
            if (!m_Shown)
                return;
            m_Shown = false;
            WrapperMain.HideProgress();
        }
    }
}
