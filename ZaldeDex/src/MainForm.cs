/*
 * Builds the main window from the menu, tool bar and status bar, the MainAppControl page and an
 * AppMainForm that is given all of them and then initialized with the storage, trace and start
 * parameter. The s_MainMenu table supplies both the main-menu button tags and the logic structure
 * AppMainForm navigates, with the administration screens inserted under TREE_ADMIN. The menu
 * manipulator is created after Init, and the mode-changed handler builds no events view while it
 * is still null. When a database opens, mode changes create the events view and read the user's
 * role; a connect reads the role again, and a return to the login page tears the view down.
 * Closing asks to save first, then exits AppMainForm and saves the settings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using CommonAppAPI;
using CommonAppAPI.WinForms;
using CommonUtils;
using CommonUtils.Navigator;
using Wrapper;
using Wrapper.Trace;
using Wrapper.TracePrint;
using ZaldeDex.Constants;

namespace ZaldeDex
{
    /// <summary>
    /// Main window of the control panel: menu, tool bar and status bar around AppMainForm, whose
    /// application page (MainAppControl) holds the main-menu buttons, the logic-structure path
    /// and the container of the views.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// Main-menu tags (MainFormTree) with the view each opens.
        /// </summary>
        private static readonly object[][] s_MainMenu = new object[][]
        {
            new object[] { MainFormTree.TREE_SESSIONS_WPF, typeof(Sessions.Manager.SessionsManagerWPFHost) },
            new object[] { MainFormTree.TREE_ZONES_WPF, typeof(Zones.ZonesMainHost) },
            new object[] { MainFormTree.TREE_SOURCES, typeof(Sources.SourcesMain) },
            new object[] { MainFormTree.TREE_SHEDULER, typeof(Scheduler.SchedulerMain) },
            new object[] { MainFormTree.TREE_OFFLINE_WPF, typeof(Offline.OfflineMainWPFHost) },
            new object[] { MainFormTree.TREE_SITES, typeof(Sites.SitesHost) },
            new object[] { MainFormTree.TREE_USERS, typeof(Users.SummaryTree) },
            new object[] { MainFormTree.TREE_ADMIN, typeof(NetSpkAppSettings) },
        };

        private AppStorage m_Storage;
        private AppMainForm m_AppMainForm;
        private MainAppControl m_AppControl;
        private MainMenuButtonsManager m_ButtonsManager;
        /// <summary>
        /// Assigned only at the end of the constructor; the Back and Forward buttons read the field
        /// when clicked, so they can be wired before it exists.
        /// </summary>
        private MainMenuManipulator m_Manipulator;
        /// <summary>
        /// Null until a Database mode creates it and again after Login; AppMainForm_AppModeChanged
        /// picks its branch by this.
        /// </summary>
        private MainEventsView m_EventsView;
        /// <summary>
        /// The view of the last role read; each ReadUserRole disposes it and makes a new one.
        /// </summary>
        private DbBasicView m_RoleView;
        /// <summary>
        /// One tool tip, shared with each events view that is created.
        /// </summary>
        private ToolTip m_ToolTip = new ToolTip();

        public MainForm(AppStorage storage, TraceMain traceMain, string startParam)
        {
            m_Storage = storage;
            Tag = "COMMON_APP_NAME";
            Size = new Size(1024, 720);

            // Added before the strips, so under WinForms docking order it is docked last and fills
            // the space they leave; AppMainForm gets it as its parent in Init.
            Panel host = new Panel();
            host.Dock = DockStyle.Fill;
            Controls.Add(host);

            AppToolStrip toolStrip = new AppToolStrip();
            AppMenuStrip menuStrip = new AppMenuStrip();
            AppStatusStrip statusStrip = new AppStatusStrip();
            Controls.Add(toolStrip);
            Controls.Add(menuStrip);
            Controls.Add(statusStrip);
            MainMenuStrip = menuStrip;

            // The same definitions are used twice: their level-0 entries become the buttons, and
            // the whole array is given to AppMainForm as its logic structure.
            CommonControlDef[] logicStructure = GetLogicStructure();
            List<string> tags = new List<string>();
            foreach (CommonControlDef def in logicStructure)
            {
                // Only level-0 entries become buttons, one per s_MainMenu row and in that table's
                // order.
                if (def.m_Level == 0)
                {
                    tags.Add(def.m_Text);
                }
            }
            m_AppControl = new MainAppControl(tags.ToArray());
            m_AppMainForm = new AppMainForm();

            // Menus and commands get their text key as both Text and Tag; National.SetTexts(this)
            // after Init and on each LanguageChanged replaces the texts.
            ToolStripMenuItem file = AddMenu(menuStrip.Items, "MENU_FILE");
            // The mode arguments are bit flags matched against the current AppMode, so each
            // command is enabled only in the modes named.
            AddCommand(file, "MENU_SAVE", AppMode.Database, Save, Keys.Control | Keys.S);
            AddCommand(file, "MENU_UNDO", AppMode.Database, delegate { m_AppMainForm.Undo(true, AppSaveDataType.Network); });
            file.DropDownItems.Add(new ToolStripSeparator());
            AddCommand(file, "MENU_CONNECT", AppMode.Offline, delegate { m_AppMainForm.Connect(); });
            AddCommand(file, "MENU_DISCONNECT", AppMode.OfflineConnected, delegate { m_AppMainForm.Disconnect(); });
            AddCommand(file, "MENU_LOGOUT", AppMode.Database, delegate { m_AppMainForm.Logout(); });
            AddCommand(file, "MENU_EXIT", AppMode.All, delegate { m_AppMainForm.Close(); });
            ToolStripMenuItem tools = AddMenu(menuStrip.Items, "MENU_TOOLS");
            AddCommand(tools, "MENU_SETTINGS", AppMode.All, delegate { m_AppMainForm.ShowSettings(); });
            ToolStripMenuItem language = AddMenu(tools.DropDownItems, "MENU_LANGUAGE");
            ToolStripMenuItem trace = AddMenu(tools.DropDownItems, "MENU_TRACE");
            m_AppMainForm.FillStdTraceMenu(trace);
            ToolStripMenuItem admin = AddMenu(menuStrip.Items, "MENU_ADMIN");
            AddCommand(admin, "MAIN_MENU_CC_WIZARD", AppMode.Database, AdminAPI.AdminMain.ShowCcWizard);
            AddCommand(admin, "MAIN_MENU_ONVIF_WIZARD", AppMode.Database, AdminAPI.AdminMain.ShowOnvifWizard);
            AddCommand(admin, "MAIN_MENU_VOICEMAIL_ROUTERS", AppMode.Database, AdminAPI.AdminMain.ShowVoicemailRoutersRecords);
            AddCommand(admin, "MAIN_MENU_COMPANY_PROFILE", AppMode.Database, AdminAPI.AdminMain.ImpExpCompanyStructure);
            AddCommand(admin, "MAIN_MENU_IMPORT_LOGS", AppMode.Connected, AdminAPI.AdminMain.ImportAllLogs);
            AddCommand(admin, "MENU_IMPORT_SELECTIVE_LOGS", AppMode.Connected, AdminAPI.AdminMain.ImportSelectiveLogs);
            AddCommand(admin, "MENU_IMPORT_DB", AppMode.Database, AdminAPI.AdminMain.ImportDb);
            // Combining flags enables the command in either mode; for example, export is allowed
            // offline both with and without a connection.
            AddCommand(admin, "MENU_EXPORT_DB", AppMode.Offline | AppMode.OfflineConnected, delegate { AdminAPI.AdminMain.ExportDb(new SaveFileDialog()); });
            // Restart and factory reset receive the administrator flag that ReadUserRole sets.
            AddCommand(admin, "MENU_RESTART_PBX", AppMode.Connected, delegate { AdminAPI.AdminMain.RestartPbx(AdminMain.m_UserIsAdmin); });
            AddCommand(admin, "MENU_FACTORY_RESET", AppMode.Connected, delegate { AdminAPI.AdminMain.FactoryResetPbx(AdminMain.m_UserIsAdmin); });
            ToolStripMenuItem help = AddMenu(menuStrip.Items, "MENU_HELP");
            AddCommand(help, "MENU_HELP_CONTENTS", AppMode.All, delegate { m_AppMainForm.ShowHelp(); }, Keys.F1);

            // The save button is kept so it can be handed to AppMainForm as SaveDataButton.
            AppToolStrip.CmdStripButton saveButton = AddButton(toolStrip, "MENU_SAVE", AppMode.Database, Save);
            AddButton(toolStrip, "MENU_UNDO", AppMode.Database, delegate { m_AppMainForm.Undo(true, AppSaveDataType.Network); });
            AddButton(toolStrip, "MENU_BACK", AppMode.Database, delegate { m_Manipulator.Prev(); });
            AddButton(toolStrip, "MENU_FORWARD", AppMode.Database, delegate { m_Manipulator.Next(); });

            m_AppMainForm.WrapperComponents = WrapperComponent.All;
            m_AppMainForm.AppMenuStrip = menuStrip;
            m_AppMainForm.AppToolStrip = toolStrip;
            m_AppMainForm.AppStatusStrip = statusStrip;
            m_AppMainForm.SaveDataButton = saveButton;
            m_AppMainForm.LanguageToolStripMenuItem = language;
            m_AppMainForm.AppControl = m_AppControl;
            m_AppMainForm.AppContainer = m_AppControl.ViewContainer;
            m_AppMainForm.AppLogicStructure = logicStructure;
            m_AppMainForm.AppText = "COMMON_APP_NAME";
            m_AppMainForm.HelpFileName = "index.html";
            m_AppMainForm.UseHistory = true;
            m_AppMainForm.ShowSavePrompt = true;
            m_AppMainForm.AppSettings = new AppSettings();
            m_AppMainForm.DefaultUserControl = new DefaultBasicView();
            // Each creator is given the matching component AppMainForm already exposes.
            m_AppMainForm.AddCreator(typeof(DbViewer), new DbViewerCreator(m_AppMainForm.DbViewer));
            m_AppMainForm.AddCreator(typeof(StatViewer), new StatViewerCreator(m_AppMainForm.StatViewer));
            m_AppMainForm.AddCreator(typeof(TraceTab), new TraceTabCreator(m_AppMainForm.TraceTab));
            // Closing the application closes this window, which goes through OnFormClosing.
            m_AppMainForm.AppClosed += Close;
            m_AppMainForm.AppModeChanged += AppMainForm_AppModeChanged;
            // AppMainForm translates itself; the window's caption and strips are outside it.
            m_AppMainForm.LanguageChanged += delegate { National.SetTexts(this); };

            AppMainFormInitParams initParams = new AppMainFormInitParams();
            initParams.appStorage = storage;
            initParams.mainForm = this;
            initParams.TraceMain = traceMain;
            initParams.startParam = startParam;
            initParams.parent = host;
            m_AppMainForm.Init(initParams);
            // Runs after Init, so the items and strips added above are translated together with
            // the window.
            National.SetTexts(this);

            m_ButtonsManager = new MainMenuButtonsManager(m_AppControl.Buttons);
            // The manipulator saves through this window's Save, while its undo calls Undo with
            // false, unlike the menu and tool-bar Undo, which pass true.
            m_Manipulator = new MainMenuManipulator(m_AppMainForm.Navigator, Save,
                delegate { m_AppMainForm.Undo(false, AppSaveDataType.Network); },
                storage, m_ButtonsManager, m_AppControl.LogicStructure);
            m_AppMainForm.AppManipulator = m_Manipulator;
            // The administration screens open under TREE_ADMIN here, so this window owns their dialogs.
            AdminAPI.AdminMainForm.m_MainForm = this;
            // Lets the administration code save with or without a prompt through the same
            // AppMainForm save as the menu.
            AdminAPI.AdminMain.SaveRequest = delegate(bool prompt) { m_AppMainForm.Save(AppSaveDataType.Network, prompt); };
        }

        public AppMainForm AppMainForm
        {
            get { return m_AppMainForm; }
        }

        /// <summary>
        /// Level-0 entry per main-menu tag; the administration screens of
        /// AdminAPI below TREE_ADMIN.
        /// </summary>
        private static CommonControlDef[] GetLogicStructure()
        {
            // Worked through: the 8 s_MainMenu rows give 8 level-0 definitions. After the
            // TREE_ADMIN row comes each definition from AdminMainForm.LogicStructure(1), except
            // any whose type is AdminAPI.MainSettings.
            List<CommonControlDef> defs = new List<CommonControlDef>();
            foreach (object[] item in s_MainMenu)
            {
                string tag = (string)item[0];
                defs.Add(NewDef(tag, 0, (Type)item[1]));
                if (tag == MainFormTree.TREE_ADMIN)
                {
                    // Its general settings (AdminAPI.MainSettings) are on the TREE_ADMIN page itself.
                    foreach (CommonControlDef def in AdminAPI.AdminMainForm.LogicStructure(1))
                    {
                        // Definitions without a type are kept.
                        if (def.m_Type == null || def.m_Type.FullName != "AdminAPI.MainSettings")
                        {
                            defs.Add(def);
                        }
                    }
                }
            }
            return defs.ToArray();
        }

        private static DbBasicViewDef NewDef(string text, int level, Type view)
        {
            // The view type is the only constructor argument set; text and level are filled in
            // afterwards.
            DbBasicViewDef def = new DbBasicViewDef(view, null, null);
            def.m_Text = text;
            def.m_Level = level;
            return def;
        }

        /// <summary>
        /// Opens the events list and reads the user's role when a database is opened; reads the role
        /// again when the mode changes to a connected one (File › Connect of an offline database);
        /// closes the list when the application returns to the login page.
        /// </summary>
        private void AppMainForm_AppModeChanged(int mode)
        {
            // The modes are bit flags. A database opening creates the view once only, because the
            // null check on m_EventsView skips this branch while a view exists.
            if ((mode & AppMode.Database) != 0 && m_EventsView == null && m_Manipulator != null)
            {
                m_EventsView = new MainEventsView(m_Manipulator, m_ToolTip);
                m_EventsView.Dock = DockStyle.Fill;
                // AssignEvents decides whether there is anything to show, and the panel below the
                // buttons follows it.
                m_EventsView.Events.ShowEvents += delegate(bool show) { m_AppControl.EventsPanel.Visible = show; };
                m_AppControl.EventsPanel.Controls.Add(m_EventsView);
                // The view is initialized before the role is read, so the Fill that runs after the
                // read finds it ready.
                DbBasicView.InitView(m_EventsView, null);
                ReadUserRole();
                Sessions.SessionsCmdsManager.Init(new DbAccessor(), false);
            }
            else if ((mode & AppMode.Connected) != 0 && m_EventsView != null)
            {
                ReadUserRole();
            }
            else if (mode == AppMode.Login && m_EventsView != null)
            {
                m_AppControl.EventsPanel.Visible = false;
                m_EventsView.DisposeView();
                m_EventsView = null;
                AdminMain.m_UserIsAdmin = false;
            }
        }

        /// <summary>
        /// The logged-in user is an administrator when his one login row has the role ADMIN.
        /// </summary>
        private void ReadUserRole()
        {
            // Cleared first, so no user, no table or no matching row leaves the user as
            // non-administrator.
            AdminMain.m_UserIsAdmin = false;
            if (WrapperMain.ActualUser == null)
            {
                return;
            }
            if (m_RoleView != null)
            {
                m_RoleView.Dispose();
            }
            m_RoleView = new DbBasicView();
            // The callback is set up before ReadColumns and End request the two columns it reads.
            m_RoleView.Accessor.Begin(delegate
            {
                DbDataTable logins = m_RoleView.Accessor.GetTable("SEC_LOGINS");
                if (logins == null)
                {
                    return;
                }
                // The user is compared as text, using the ToString of ActualUser.
                string user = string.Format("{0}", WrapperMain.ActualUser);
                List<DataRow> rows = new List<DataRow>();
                foreach (DataRow row in logins.Rows)
                {
                    // The as-cast makes a null or non-text cell never match.
                    if (row["UserName_Login"] as string == user)
                    {
                        rows.Add(row);
                    }
                }
                // Only exactly one matching row counts; zero or two rows give false, and the role
                // compare is case-sensitive, so "admin" also gives false.
                AdminMain.m_UserIsAdmin = rows.Count == 1 && (rows[0]["Role"] as string) == "ADMIN";
                // The warnings are checked again now that the role is known (the read may end after a logout).
                if (m_EventsView != null)
                    m_EventsView.Events.Fill();
            });
            m_RoleView.Accessor.ReadColumns("SEC_LOGINS", "UserName_Login,Role");
            m_RoleView.Accessor.End();
        }

        private void Save()
        {
            m_AppMainForm.Save(AppSaveDataType.Network);
        }

        /// <summary>
        /// The key stays in Tag, so a later translation can find it after Text has changed.
        /// </summary>
        private static ToolStripMenuItem AddMenu(ToolStripItemCollection items, string textKey)
        {
            ToolStripMenuItem menu = new ToolStripMenuItem(textKey);
            menu.Tag = textKey;
            items.Add(menu);
            return menu;
        }

        /// <summary>
        /// Commands are always visible and only enabled by mode, while tool-bar buttons (AddButton)
        /// are hidden outside their modes.
        /// </summary>
        private static AppMenuStrip.CmdStripMenuItem AddCommand(ToolStripMenuItem menu, string textKey, int modes, WrapperVoidDel click, Keys keys = Keys.None)
        {
            AppMenuStrip.CmdStripMenuItem item = new AppMenuStrip.CmdStripMenuItem();
            // Mono registers a shortcut only when it is set before the item is added to its menu.
            item.ShortcutKeys = keys;
            item.Tag = textKey;
            item.Text = textKey;
            item.VisibleModes = AppMode.All;
            item.EnabledModes = modes;
            item.Click += delegate { click(); };
            menu.DropDownItems.Add(item);
            return item;
        }

        private static AppToolStrip.CmdStripButton AddButton(AppToolStrip strip, string textKey, int modes, WrapperVoidDel click)
        {
            AppToolStrip.CmdStripButton button = new AppToolStrip.CmdStripButton();
            button.Tag = textKey;
            button.Text = textKey;
            button.VisibleModes = modes;
            button.Click += delegate { click(); };
            strip.Items.Add(button);
            return button;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // The short-circuit skips the save check when a handler already cancelled; otherwise a
            // refused or failed check keeps the window open.
            e.Cancel = e.Cancel || !DbMain.CheckSaved(true);
            if (e.Cancel)
            {
                return;
            }
            // Runs only when closing goes ahead: AppMainForm exits first, then the manipulator's
            // and both administration settings are saved.
            m_AppMainForm.Exit();
            m_Manipulator.SaveSettings();
            AdminAPI.AdminMain.SaveSettings();
            AdminMain.SaveSettings();
        }
    }
}
