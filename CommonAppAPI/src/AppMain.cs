/*
 * Holds the application's process-wide state in static members and runs its startup and shutdown.
 * Init creates the configuration folder and loads the language table. It then starts WrapperMain
 * and reads the AppPref settings, upgrading the older format or falling back to defaults. Next it
 * switches to the stored language and reads HelpPref from the program folder; InitWinForms and
 * InitWPF both wrap Init. SetMainForm must follow Init because it places the window from
 * m_AppPref, and SaveAll writes the window geometry and the settings back to the configuration
 * folder.
 */
using System;
using System.IO;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

using Wrapper;
using Wrapper.DialogBoxes;
using Wrapper.Parameters;
using Wrapper.Result;
using Wrapper.TracePrint;

using CommonUtils;
using CommonUtils.Proxies;
using CommonUtils.HelpFileReader;
using CommonUtils.WinFormsUtilsCS;

namespace CommonAppAPI
{
    // A free functions namespace
    public static class AppMain
    {
    // Public interface

        public static string m_IniFileName = "App.xml";
        /// <summary>
        /// The file names are public so AppMainWindow can replace them before Init runs. The Lang
        /// and Hix files are read from the program folder, the App file from the configuration
        /// folder.
        /// </summary>
        public static string m_LangFileName = "Lang.ini";
        public static string m_HixFileName = "Hix.ml";
        public static string m_ViewsFileName = "Views.xml";
        public static string m_CustomConfigsFileName = "CustomConfigs.xml";

        public static string  m_HelpFileName  = "index.html";

        /// <summary>
        /// Null until LoadSettings runs; after Init it always has a value, and SetMainForm,
        /// SaveMainForm, ShowHelp and HelpPref.ShowHelp read it without a null check.
        /// </summary>
        public static AppPref m_AppPref;
        /// <summary>
        /// Null until LoadHelpSettings runs, which Init does as its last step.
        /// </summary>
        public static HelpPref m_HelpPref;
        public static CommonForm m_MainForm;  

        /// <summary>
        /// When false, SetMainForm leaves the window's size and position alone;
        /// AppMainWindow.SolveWindowSize sets it, and it must be set before SetMainForm runs.
        /// </summary>
        static internal bool m_SolveSize = true;

        /// <summary>
        /// Raised from National_OnLanguageChanged, so listeners need no reference to National.
        /// </summary>
        public static event National.LanguageChanged LanguageChanged;

        private static WrapperComponent m_WrapperComponents;
        /// <summary>
        /// Must be assigned before Init, which hands it to WrapperMain.Init.
        /// </summary>
        public static WrapperComponent WrapperComponents
        {
            get { return m_WrapperComponents; }
            set { m_WrapperComponents = value; }
        }

        // Functions

        static private AppStorage m_AppStorage;

        /// <summary>
        /// Order matters: LoadSettings must come before SwitchLanguage because the language is read
        /// from m_AppPref. The handler is attached before the switch so that a change raised by the
        /// switch can reach LanguageChanged.
        /// </summary>
        static internal void Init(AppStorage appStorage, TraceMain TraceMain, string startParam)
        {
            m_AppStorage = appStorage;

            if (!Directory.Exists(m_AppStorage.GetConfigPath()))
            {
                Directory.CreateDirectory(m_AppStorage.GetConfigPath());
            }

            // Without an entry assembly (a test host) the folder of this library is used.
            string path = System.IO.Path.GetDirectoryName((Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location);
            // The path is joined with a backslash, so the language file must sit in the same
            // folder as the executable.
            National.LoadLanguages(path + "\\" + m_LangFileName);

            if (TraceMain != null)
            {
                // TraceMain is optional; when it is given, its settings file name is fixed here
                // before WrapperMain.Init receives it.
                TraceMain.IniFileName = "TraceMain.xml";
            }

            WrapperMain.Init(appStorage, m_WrapperComponents, TraceMain, startParam);

            LoadSettings(m_AppStorage.GetConfigFilePath(m_IniFileName));

            string post_language;
            // A language chosen during installation overrides the stored one and is applied by the
            // switch below.
            if (National.GetPostInstallationLanguage(m_AppStorage, out post_language))
            {
                m_AppPref.m_Language = post_language;
            }

            National.OnLanguageChanged += new National.LanguageChanged(National_OnLanguageChanged);
            National.SwitchLanguage(m_AppPref.m_Language);

            LoadHelpSettings( path + "\\" + m_HixFileName );
        }

        static public void InitWinForms(AppStorage appStorage, TraceMain TraceMain, string startParam)
        {
            Init(appStorage, TraceMain, startParam);

            // Needs m_HelpPref, which Init has just loaded; the handler shows help for the current
            // language.
            DbBasicView.InitHelpHandler(new EventHandler(m_HelpPref.HelpHandler));

            // tells to Wrapper if basic view names will be shown
            DbBasicView.ShowBasicViewName(m_AppPref.m_ShowBasicViewName);
            DbBasicView.ShowVisiblePar(m_AppPref.m_ShowVisiblePar);
        }

        static public void InitWPF(AppStorage appStorage, TraceMain TraceMain, string startParam)
        {
            Init(appStorage, TraceMain, startParam);
        }

        private static void National_OnLanguageChanged(string lang_id)
        {
            if (LanguageChanged != null)
            {
                LanguageChanged(lang_id);
            }
        }

        /// <summary>
        /// Works in three stages: plain deserialization, then UpgradeSettings for an existing file
        /// in the older format, then fresh defaults marked firstRun. If deserialization fails and
        /// the file is missing, m_AppPref keeps whatever value it already held, so only a null
        /// value is replaced by defaults.
        /// </summary>
        public static void LoadSettings(String fileName)
        {
            XmlSerializer deSerializer = new XmlSerializer(typeof(AppPref));
            try
            {
                //To read the file, create a FileStream. It is closed also when the file is in the
                //older format, so that the upgrade can read it and SaveSettings can write it.
                using (FileStream myFileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    //Call the Deserialize method and cast to the object type.
                    m_AppPref = (AppPref)deSerializer.Deserialize(myFileStream);
                }
            }
            catch
            {
                if (File.Exists(fileName))
                {
                    // Upgrade settings stored in the older format
                    m_AppPref = UpgradeSettings(fileName);
                }
            }

            // firstRun is XmlIgnore, so it is true only here, when no usable file was found; a
            // deserialized or upgraded AppPref keeps it false.
            if (m_AppPref == null)
            {
                m_AppPref = new AppPref();
                m_AppPref.firstRun = true;
            }

            ResolveDepricatedValues(m_AppPref);
        }

        /// <summary>
        /// Maps retired start view ids to WPF ones: TREE_ZONES (exact case) and TREE_SPEAKERS (any
        /// case) become TREE_ZONES_WPF, and TREE_SESSIONS becomes TREE_SESSIONS_WPF. Expects a
        /// non-null m_StartView.
        /// </summary>
        static void ResolveDepricatedValues(AppPref appPref)
        {
            if (appPref.m_StartView == "TREE_ZONES" || appPref.m_StartView.ToLower() == "TREE_SPEAKERS".ToLower())
            {
                appPref.m_StartView = "TREE_ZONES_WPF";
            }
            if (appPref.m_StartView == "TREE_SESSIONS")
            {
                appPref.m_StartView = "TREE_SESSIONS_WPF";
            }
        }

        /// <summary>
        /// Any read or parse error is ignored and an empty HelpPref is used, in which case
        /// HelpPref.ShowHelp finds no entries and shows nothing.
        /// </summary>
        public static void LoadHelpSettings(String fileName)
        {
            XmlSerializer deSerializer = new XmlSerializer(typeof(HelpPref));
            try
            {
                //To read the file, create a FileStream.
                FileStream myFileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);

                //Call the Deserialize method and cast to the object type.
                m_HelpPref = (HelpPref)deSerializer.Deserialize(myFileStream);

                myFileStream.Close();

            }
            catch
            {
            }

            if (m_HelpPref == null)
            {
                m_HelpPref = new HelpPref();
            }
        }

        /// <summary>
        /// A single pixel of overlap with any working area counts as visible, so a window that is
        /// mostly off-screen is still restored where it was.
        /// </summary>
        private static bool IsVisibleOnAnyScreen(Rectangle rect)
        {
            foreach (Screen screen in Screen.AllScreens)
            {
                if (screen.WorkingArea.IntersectsWith(rect))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Example: a 1920x1080 screen whose bounds start at X 1920, Y 0 gives the center (2880,
        /// 540). Returns (0, 0) when no screen contains the mouse.
        /// </summary>
        private static System.Drawing.Point GetScreenCenter()
        {
            System.Drawing.Point center = new System.Drawing.Point();
            Screen current = null;

            // Get screen where mouse is
            // If couldn't get it, return an empty point
            foreach (Screen screen in Screen.AllScreens)
            {
                if (screen.Bounds.Contains(Control.MousePosition))
                {
                    current = screen;
                    break;
                }
            }

            if (current != null)
            {
                center = new System.Drawing.Point(current.Bounds.Width / 2 + current.Bounds.X, current.Bounds.Height / 2 + current.Bounds.Y);
            }

            return center;
        }

        /// <summary>
        /// Must run after Init. A saved width of zero skips all placement, and so does m_SolveSize
        /// being false.
        /// </summary>
        public static void SetMainForm(CommonForm form)
        {
            m_MainForm = form;
            WrapperMain.MainForm = form;

            if ( m_SolveSize && m_AppPref.m_MainSizeX != 0 ) 
            { 
                // maximize, if window was maximized
                CommonForm.WindowStateEnum state = m_AppPref.m_IsMaximized ? CommonForm.WindowStateEnum.Maximized : CommonForm.WindowStateEnum.Normal; 

                Point LoadLocation = new Point( m_AppPref.m_MainX, m_AppPref.m_MainY );
                Size SavedSize = new Size( m_AppPref.m_MainSizeX, m_AppPref.m_MainSizeY );
                Rectangle LoadRect = new Rectangle( LoadLocation, SavedSize );

                if ( !m_AppPref.firstRun ) // if application is NOT running first time after installation
                {
                    // If the saved rectangle touches no screen, the saved size is not applied and
                    // Windows picks the location.
                    if ( !IsVisibleOnAnyScreen( LoadRect ) )
                    {
                        form.StartPosition = FormStartPosition.WindowsDefaultLocation;
                    }
                    else
                    {
                        form.Location = LoadLocation;
                        form.Size = SavedSize;
                    }
                }
                else // if application IS running first time after installation
                {
                    // firstRun settings hold the constructor defaults, so the 648x488 window is
                    // centered on the mouse's screen; a center of (960, 540) gives a top-left
                    // corner of (636, 296).
                    System.Drawing.Point center = GetScreenCenter();

                    Point pos = new Point(center.X - SavedSize.Width / 2, center.Y - SavedSize.Height / 2);
                    form.Location = pos;
                    form.Size = SavedSize;
                }

                // The state is set last, after the normal bounds above are in place.
                m_MainForm.WindowState = state;
            }
        }
        
        /// <summary>
        /// The maximized flag is read before the state is reset, because resetting would make it
        /// false. The normal state is restored so that Location and Size give the normal bounds;
        /// this visibly restores the window. A minimized window is saved as not maximized.
        /// </summary>
        static private void SaveMainForm()
        {
            // Save is maximized
            m_AppPref.m_IsMaximized = m_MainForm.WindowState == CommonForm.WindowStateEnum.Maximized;

            // restore normal state if window is not normal, cause current window size must be saved
            if( m_MainForm.WindowState != CommonForm.WindowStateEnum.Normal ) 
                m_MainForm.WindowState = CommonForm.WindowStateEnum.Normal;

            m_AppPref.SetLocation( m_MainForm.Location.X, m_MainForm.Location.Y);
            m_AppPref.SetSize( m_MainForm.Size.Width, m_MainForm.Size.Height );
        }

        /// <summary>
        /// Needs Init (for m_AppStorage) and, when saveMainForm is true, a prior SetMainForm.
        /// </summary>
        static public void SaveAll(bool saveMainForm = true)
        {
            if (saveMainForm)
            {
                SaveMainForm();
            }

            SaveSettings(m_AppStorage.GetConfigFilePath(m_IniFileName));
        }

        /// <summary>
        /// FileMode.Create replaces any existing file. firstRun is not written, so the next
        /// LoadSettings sees it as false.
        /// </summary>
        static public void SaveSettings(String fileName)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(AppPref));
            Stream writer = new FileStream(fileName, FileMode.Create);
            serializer.Serialize(writer, m_AppPref);
            writer.Close();
        }

        public static void ShowHelp(string helpFile)
        {
            // Fi falls back to the En folder. For example, language De and index.html give the
            // relative path Help\De\index.html.
            string path = Path.Combine("Help", (m_AppPref.m_Language == "Fi") ? "En" : m_AppPref.m_Language, helpFile);
            HelpService.ShowHelp(path);
        }

        public static void ShowHelp()
        {
            // Uses m_HelpFileName, which AppMainWindow.Init replaces with its own HelpFileName.
            AppMain.ShowHelp(m_HelpFileName);
        }

    // Private ones

        private static AppPref UpgradeSettings(string file)
        {
            // Reads the older layout, copying each known child of UserPref into a default AppPref;
            // children that are absent keep their defaults, and m_IsMaximized, m_XmlDebugOptimize
            // and m_showPassword are never read. Any XML or conversion error turns the whole
            // result into null.
            AppPref appPref = new AppPref();

            FileStream fsReader = null;
            XmlReader reader = null;
            try
            {
                fsReader = new FileStream(file, FileMode.Open, FileAccess.Read);
                reader = XmlReader.Create(fsReader);

                System.Xml.XPath.XPathDocument doc = new System.Xml.XPath.XPathDocument(reader);
                System.Xml.XPath.XPathNavigator nav = doc.CreateNavigator();

                // The navigator starts at the document root, so UserPref must be the document
                // element; any other root yields plain defaults rather than null.
                if (nav.MoveToChild("UserPref", ""))
                {


                    if (nav.MoveToChild("m_ShowBasicViewName", ""))
                    {
                        appPref.m_ShowBasicViewName = Convert.ToBoolean(nav.Value);
                        // Each read moves back to UserPref so the next MoveToChild looks among its
                        // children.
                        nav.MoveToParent();
                    }

                    if (nav.MoveToChild("m_ShowVisiblePar", ""))
                    {
                        appPref.m_ShowVisiblePar = Convert.ToBoolean(nav.Value);
                        nav.MoveToParent();
                    }

                    if (nav.MoveToChild("m_Language", ""))
                    {
                        appPref.m_Language = nav.Value;
                        nav.MoveToParent();
                    }

                    if (nav.MoveToChild("m_MainX", ""))
                    {
                        appPref.m_MainX = Convert.ToInt32(nav.Value);
                        nav.MoveToParent();
                    }

                    if (nav.MoveToChild("m_MainY", ""))
                    {
                        appPref.m_MainY = Convert.ToInt32(nav.Value);
                        nav.MoveToParent();
                    }

                    if (nav.MoveToChild("m_MainSizeX", ""))
                    {
                        appPref.m_MainSizeX = Convert.ToInt32(nav.Value);
                        nav.MoveToParent();
                    }

                    if (nav.MoveToChild("m_MainSizeY", ""))
                    {
                        appPref.m_MainSizeY = Convert.ToInt32(nav.Value);
                        nav.MoveToParent();
                    }

                    if (nav.MoveToChild("m_StartView", ""))
                    {
                        appPref.m_StartView = nav.Value;
                        nav.MoveToParent();
                    }

                    if (nav.MoveToChild("m_ShowDebugTexts", ""))
                    {
                        appPref.m_ShowDebugTexts = Convert.ToBoolean(nav.Value);
                        nav.MoveToParent();
                    }

                    if (nav.MoveToChild("m_XmlDebugType", ""))
                    {
                        appPref.m_XmlDebugType = Convert.ToInt32(nav.Value);
                        nav.MoveToParent();
                    }

                    if (nav.MoveToChild("m_XmlDebugTab", ""))
                    {
                        appPref.m_XmlDebugTab = Convert.ToInt32(nav.Value);
                        nav.MoveToParent();
                    }

                    if (nav.MoveToChild("m_MainTabControlPosition", ""))
                    {
                        appPref.m_MainTabControlPosition = Convert.ToInt32(nav.Value);
                        nav.MoveToParent();
                    }
                }
            }
            catch
            {
                appPref = null;
            }
            finally
            {
                // The reader is closed before the stream beneath it.
                if (reader != null)
                    reader.Close();
                if (fsReader != null)
                    fsReader.Close();
            }

            return appPref;
        }
    }
} // namespace CommonAppAPI
