using System;
using System.Windows.Forms;
using CommonUtils;
using CommonUtils.Misc;
using NetSpkSharedResources;
using NetSpkUtils;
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
            bool localConfig = false;
            AppStorage storage = new AppStorage("NetSpk", AppName);
            Init(storage);
            if (NetSpkProgram.CheckRunLocal(AppName, ref splash, typeof(AdminAPI.AdminMainForm), ref localConfig))
            {
                return;
            }

            TraceMain traceMain = new TraceMain();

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
