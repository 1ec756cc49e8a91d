/*
 * Gives a WPF main window one object for starting, running and closing the shared AppMain and
 * WrapperMain state. Its properties are set before Init: the file names are copied into AppMain,
 * and WrapperComponents, SolveWindowSize and ILogin are read during Init. Init then starts
 * AppMain, wraps the window as the main form, and routes Wrapper info events into the ModeChanged,
 * RightsChanged, ShowDebugOutput and LanguageChanged events. Exit saves the settings and window
 * geometry before shutting the Wrapper down.
 */
using System;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows;

using CommonUtils;
using Wrapper;
using CommonUtils.Proxies;
using Wrapper.Parameters;
using Wrapper.TracePrint;
using CommonUtils.VotingDocuments;

namespace CommonAppAPI.WPF
{
    public class AppMainWindow
    {
        // Constant declarations
        public string m_HelpFileName = "Help{0}.chm";
        /// <summary>
        /// At Init these values replace AppMain's own file names, so the matching properties must
        /// be set beforehand to change them.
        /// </summary>
        private string m_HixFileName = "Hix.xml";
        public string m_IniFileName = "App.xml";
        private string m_LangFileName = "Lang.ini";

        // Properties (and fields)
        private System.Windows.Window m_MainWindow;

        /// <summary>
        /// Stored in static AppMain state, so every instance shares it; it must be set before Init.
        /// </summary>
        public WrapperComponent WrapperComponents
        {
            get { return AppMain.WrapperComponents; }
            set { AppMain.WrapperComponents = value; }
        }

        private Control m_AppContainer;
        public Control AppContainer
        {
            get { return m_AppContainer; }
            set { m_AppContainer = value; }
        }

        private Frame m_AppParentFrame;
        public Frame AppParentFrame
        {
            get { return m_AppParentFrame; }
            set { m_AppParentFrame = value; }
        }

        public string HelpFileName
        {
            get { return m_HelpFileName; }
            set { m_HelpFileName = value; }
        }

    
        public string HixFileName
        {
            get { return m_HixFileName; }
            set { m_HixFileName = value; }
        }
 
        public string IniFileName
        {
            get { return m_IniFileName; }
            set { m_IniFileName = value; }
        }
  
        public string LangFileName
        {
            get { return m_LangFileName; }
            set { m_LangFileName = value; }
        }

    
        /// <summary>
        /// Copied into WrapperMain at the end of Init; a later assignment here does not reach
        /// WrapperMain.
        /// </summary>
        public ILogin ILogin { get; set; }

        /// <summary>
        /// Forwards to static WrapperMain state, shared by every instance.
        /// </summary>
        public static DbViewer DbViewer
        {
            get { return WrapperMain.DbViewer; }
            set { WrapperMain.DbViewer = value; }
        }

        public static DebugOutput DebugOutput
        {
            get { return WrapperMain.DebugOutput; }
            set { WrapperMain.DebugOutput = value; }
        }

        public bool ShowAuthenticationDialog
        {
            get { return WrapperMain.ShowAuthenticationDialog; }
            set { WrapperMain.ShowAuthenticationDialog = value; }
        }

        private bool m_ShowSavePrompt;
        /// <summary>
        /// Selects between WrapperMain.Logout and LogoutWithoutPrompts in Logout.
        /// </summary>
        public bool ShowSavePrompt
        {
            get { return m_ShowSavePrompt; }
            set { m_ShowSavePrompt = value; }
        }

        public delegate void ModeChangedDel(DbMode mode);
        public event ModeChangedDel ModeChanged;

        private DbMode m_Mode;
        /// <summary>
        /// Updated only by MODE_CHANGED Wrapper events; it holds default(DbMode) until the first
        /// such event.
        /// </summary>
        public DbMode Mode
        {
            get { return m_Mode; }
        }

        public delegate void RightsChangedDel(int rights);
        public event RightsChangedDel RightsChanged;
        
        public event WrapperVoidDel ShowDebugOutput;
    
        /// <summary>
        /// Must be set before Init, because SetMainForm reads it during Init.
        /// </summary>
        public bool SolveWindowSize
        {
            get { return AppMain.m_SolveSize; }
            set { AppMain.m_SolveSize = value; }
        }

        [Browsable(true)]
        [Description("Occurs when application language is changed.")]
        public event National.LanguageChanged LanguageChanged;

        /// <summary>
        /// Subscribes to AppMain.LanguageChanged before InitWPF so that the language switch during
        /// startup can reach this window's subscribers, who must attach before calling Init.
        /// SetMainForm comes after InitWPF because it reads the loaded preferences. The Wrapper
        /// info delegate is set last, so events raised during startup do not reach OnWrapperInfo.
        /// </summary>
        public void Init(AppStorage appStorage, Control parent, Window mainWindow, TraceMain TraceMain, string startParam)
        {
            m_MainWindow = mainWindow;

            SetAppMainFileNames();

            AppMain.LanguageChanged += new National.LanguageChanged(AppMain_LanguageChanged);

            AppMain.InitWPF(appStorage, TraceMain, startParam);
            AppMain.SetMainForm(new CommonForm(mainWindow));

            WrapperMain.InfoEventDelegate = new WrapperInfoEventDel(OnWrapperInfo);
            WrapperMain.ILogin = this.ILogin;
        }

        private void AppMain_LanguageChanged(string lang_id)
        {
            if (LanguageChanged != null)
                LanguageChanged(lang_id);
        }

        public void Exit()
        {
            // Saves with the window geometry, which first returns a maximized or minimized window
            // to the normal state.
            AppMain.SaveAll(true);
            WrapperMain.Exit();
        }

        private void SetAppMainFileNames()
        {
            AppMain.m_HelpFileName = m_HelpFileName;
            AppMain.m_HixFileName = m_HixFileName;
            AppMain.m_IniFileName = m_IniFileName;
            AppMain.m_LangFileName = m_LangFileName;

        }

        public void Logout()
        {
            if (!m_ShowSavePrompt)
                WrapperMain.LogoutWithoutPrompts();
            else
                WrapperMain.Logout();
        }

        // Console event handling
        private void OnWrapperInfo(WrapperInfoEvent ev, params object[] pars)
        {
            // Arrives through WrapperMain.InfoEventDelegate, which Init sets.
            switch (ev)
            {
                case (WrapperInfoEvent.LOGIN_SUCCEQDED):
                    // When user has been logged in to database
                    m_MainWindow.IsEnabled = true;
                    break;
                case (WrapperInfoEvent.MODE_CHANGED):
                    // The new mode is read from WrapperMain, not from pars.
                    SetMode(WrapperMain.Mode);
                    break;
                case (WrapperInfoEvent.SHOW_DEBUG_OUTPUT):
                    if ( ShowDebugOutput != null)
                        ShowDebugOutput();
                    break;
                case (WrapperInfoEvent.NEW_RECEIVER_CONNECTED):
                    break;
                case (WrapperInfoEvent.USER_RIGHTS_CHANGED):
                    {
                        // Expects the rights as a boxed int in pars[0]; a value of another type
                        // throws InvalidCastException.
                        int rights = (int)pars[0];
                        OnRightsChanged(rights);
                    }
                    break;

                default:
                    break;
            }
        }

        private void OnModeChanged(DbMode mode)
        {
            m_Mode = mode;
            if (ModeChanged != null)
                ModeChanged(mode);
        }

        private void SetMode(DbMode dbMode)
        {
            OnModeChanged(dbMode);
        }

        private void OnRightsChanged(int rights)
        {
            if (RightsChanged != null)
                RightsChanged(rights);
        }
    }
}
