using System;
using System.Windows.Forms;
using CommonAppAPI;
using CommonAppAPI.WinForms;
using CommonUtils;
using CommonUtils.Misc;
using NetSpkSharedResources;
using NetSpkUtils;
using Wrapper;
using Wrapper.TracePrint;

namespace ZaldeDex
{
    public static class Program
    {
        public const string AppName = "ZaldeDex";

        /// <summary>
        /// Starts the control panel; with -localConfig only the administration window
        /// (AdminAPI.AdminMainForm) runs.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            SplashScreen splash = null;
            bool localConfig = Array.IndexOf(args, "-localConfig") >= 0;
            AppStorage storage = new AppStorage("NetSpk", AppName);
            Init(storage);
            TraceMain traceMain = new TraceMain();
            if (localConfig)
            {
                // As the panel's offline mode: the saved language, and the database of the device
                // that "Work offline" opens.
                AppMain.WrapperComponents = WrapperComponent.All;
                AppMain.InitWinForms(storage, traceMain, null);
                SerializablePref views = null;
                AppMainForm.LoadSerializableSettings(ref views, storage.GetConfigFilePath(AppMain.m_ViewsFileName));
                DbBasicView.SetViewConfigs(views.m_Configs);
                Login login = new Login();
                WrapperMain.ILogin = login;
                login.Init();
                WrapperMain.Login();
            }
            if (NetSpkProgram.CheckRunLocal(AppName, ref splash, typeof(AdminAPI.AdminMainForm), ref localConfig))
            {
                WrapperMain.Exit();
                return;
            }

            MainForm form = new MainForm(storage, traceMain, args.Length > 0 ? args[0] : null);
            form.Shown += delegate { splash.Close(); };
            Application.Run(form);
        }

        /// <summary>
        /// Registers the scripts and settings before any window is made: the administration
        /// window of -localConfig needs them too.
        /// </summary>
        public static void Init(AppStorage storage)
        {
            NetSpkUtils.Main.Init();
            XmlFunctionsManager.Initialize();
            AdminAPI.AdminMain.Init(storage, null);
            AdminAPI.AdminMain.SetAdminApiResources();
            Sources.SourcesScripts.Register();
            Users.UsersScripts.Register();
            Scheduler.SchedulerScripts.Register();
            AdminMain.Init(storage);
        }
    }
}
