using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using AdminAPI.Misc.PbxDateTime;
using NetSpkDevice;
using DeviceStorage = global::Wrapper.DeviceStorage;
using Wrapper;
using Xunit;
using ZaldeDex.Sessions;

namespace Tests.Wrapper
{
    /// <summary>The device stand-in (stubs/Device) in the test process, on a loopback port, with an administrator login.</summary>
    static class TestDevice
    {
        public const string User = "admin", Password = "secret";
        /// <summary>A port that was free at the start (test runs of other slots may run at the same time).</summary>
        public static int Port;

        public static void Start()
        {
            if (Port != 0)
                return;
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            DeviceServer.DataFolder = Path.Combine(Path.GetTempPath(), "device_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DeviceServer.DataFolder);
            Assert.Null(DeviceDb.Open(DeviceServer.DataFolder, User, Password));
            DeviceCti.Init();
            DeviceActions.Init();
            NetSpkDevice.DeviceStorage.Init();
            new Thread(() => DeviceServer.Run(Port)) { IsBackground = true }.Start();
        }

        /// <summary>Logs in to the device online, as the login page does.</summary>
        public static void LogIn()
        {
            if (CtiWrapper.Trans == null)
                CtiWrapper.Init();
            TryLogIn(User, Password);
            Until(() => WrapperMain.Mode == DbMode.Online);
        }

        /// <summary>Tries a login to the device online with the user and password, as the login page does; gives the login's answer.</summary>
        public static LoginState? TryLogIn(string user, string password)
        {
            Start();
            WrapperTestLogin login = WrapperTestLogin.Use(true, Port);
            login.ChosenDeviceConnection.m_Username = user;
            login.ChosenDeviceConnection.m_Password = DeviceStorage.EncryptString(password);
            WrapperMain.SetMode(DbMode.Login);
            WrapperMain.Login();
            Until(() => login.m_Last != null);
            return login.m_Last;
        }

        /// <summary>Runs the event loop until the condition holds (at most 15 s).</summary>
        public static void Until(Func<bool> done)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!done() && sw.ElapsedMilliseconds < 15000)
            {
                Application.DoEvents();
                Events();
                Thread.Sleep(5);
            }
            Assert.True(done());
        }

        /// <summary>One pass of the event loop as the control panel runs it.</summary>
        static void Events()
        {
            WrapperMain.ProcessEvents();
            // The CTI step of the event loop (the control panel runs the wrapper with every component).
            CtiWrapper.GetResult(ExternalEntryPoints.PendingEvents());
        }

        /// <summary>The event loop on a timer, as the control panel runs it (also inside its dialogs); dispose it to end it.</summary>
        public static System.Windows.Forms.Timer EventLoop()
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = WrapperMain.EventInterval };
            timer.Tick += delegate { Events(); };
            timer.Start();
            return timer;
        }

        /// <summary>Logs in online and runs the job over a main form with the event loop, as in the control panel (a save's
        /// progress returns when the save has ended over a main form); logs out after it.</summary>
        public static void OverMainForm(Action job)
        {
            LogIn();
            global::CommonUtils.CommonForm previous = WrapperMain.MainForm;
            System.Windows.Forms.Form main = new System.Windows.Forms.Form();
            main.Show();
            WrapperMain.MainForm = new global::CommonUtils.CommonForm(main);
            System.Windows.Forms.Timer events = EventLoop();
            try
            {
                job();
            }
            finally
            {
                events.Dispose();
                WrapperMain.MainForm = previous;
                main.Close();
                WrapperMain.LogoutWithoutPrompts();
            }
        }

        /// <summary>Adds a session online, as the sessions screen does, and leaves it unsaved.</summary>
        public static void AddUnsavedSession(string name)
        {
            DbAccessor acc = new DbAccessor();
            acc.Begin(delegate { acc.Insert("ELLELIX_SEST_SESSIONS", "", new DbColFill("pName", name)); });
            acc.ReadRows("ELLELIX_SEST_SESSIONS", "");
            acc.End();
            Until(() => DbMain.HasChanges(false));
        }

        /// <summary>Sends a CTI request as the screens do; the answer's result.</summary>
        public static string Request(CtiMessage msg)
        {
            string result = null;
            new CtiRequestGeneric(msg, a => result = a.FindIE("CTI_IE_RESULT").GetAttribute("Result")).Send();
            Until(() => result != null);
            return result;
        }
    }

    [Collection("Wrapper")]
    public class DeviceCtiTests
    {
        [Fact]
        public void DateAndTimeShowsTheDeviceClockThatASetMoves()
        {
            TestDevice.LogIn();
            try
            {
                GetDateTime view = new GetDateTime();
                Label date = (Label)TestUI.AllControls(view).First(c => c.Name == "labelDateData");
                view.Init();
                TestDevice.Until(() => date.Text != "");
                Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), date.Text);

                CtiMessage set = new CtiMessage("CTI_SET_DATETIME_REQ");
                set.AppendIE("CTI_IE_TIME").SetAttribute("Time", "2001-02-03 04:05:06");
                set.AppendIE("CTI_IE_TZ_ID").SetAttribute("Id", "90");
                Assert.Equal("OK", TestDevice.Request(set));
                view.Init();
                TestDevice.Until(() => date.Text != "");
                Assert.Equal("2001-02-03", date.Text);
            }
            finally
            {
                WrapperMain.LogoutWithoutPrompts();
            }
        }

        [Fact]
        public void LicenceIsRefused()
        {
            TestDevice.LogIn();
            try
            {
                CtiMessage insert = new CtiMessage("CTI_INSERT_LICENCE_REQ");
                insert.AppendIE("CTI_IE_LICENCE").InnerText = "4B4559";
                Assert.Equal("REJECTED", TestDevice.Request(insert));
            }
            finally
            {
                WrapperMain.LogoutWithoutPrompts();
            }
        }

        [Fact]
        public void SessionCommandRowIsCarriedOutByTheDevice()
        {
            TestDevice.LogIn();
            try
            {
                NetSpkSharedResources.XmlFunctionsManager.Initialize();
                // The sessions screen reads the sessions; the login's Init (MainForm) reads the command rows.
                DbAccessor screen = new DbAccessor();
                screen.Begin();
                screen.ReadRows("ELLELIX_SEST_SESSIONS", "");
                screen.End();
                SessionsCmdsManager.Init(new DbAccessor(), false);
                // On an empty table Init writes a first (NONE) command; the device answers it.
                TestDevice.Until(() => DbMain.GetTable("ELLELIX_SEST_CMDS").Select("State='PENDING'").Length == 1);
                decimal id = (decimal)Scripts.Run("InsertSession", "Lobby", 1m, 0m, -1m, false, 500m).GetVar("InsertSessionRetID");
                bool saved = false;
                DbMain.CheckSaved(false, false, r => saved = r);
                TestDevice.Until(() => saved);
                // The master pot's activator: the device activates the session.
                SessionsCmdsManager.DoCommand(new SessionCommandRequest(SessionCmd.ACTIVATE_SESSION, id, -1, -1, -1), null);
                DataRow session = DbMain.GetTable("ELLELIX_SEST_SESSIONS").Select("SessionId=" + id)[0];
                TestDevice.Until(() => true.Equals(session["Flags_ACTIVE"]));
            }
            finally
            {
                WrapperMain.LogoutWithoutPrompts();
            }
        }
    }
}
