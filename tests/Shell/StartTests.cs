using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using CommonAppAPI;
using CommonAppAPI.WinForms;
using CommonUtils;
using Wrapper.TracePrint;
using Xunit;
using ZaldeDex;

namespace Tests.Shell
{
    /// <summary>
    /// The control panel's start as Program.Main makes it. Each test runs it in its own AppDomain,
    /// unloaded at the end, so none of the static state the start sets (wrapper timer and
    /// handlers, AppMain, National, DbMain, ...) reaches the later tests.
    /// </summary>
    [Collection("Start")]
    public class StartTests
    {
        /// <summary>Runs inside the test's AppDomain; settings and data in a folder of its own.</summary>
        public class Panel : MarshalByRefObject
        {
            MainForm m_Form;
            AppStorage m_Storage;

            public void Start(string startView)
            {
                m_Storage = new AppStorage("NetSpkTests", "Shell" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(m_Storage.GetConfigPath());
                File.WriteAllText(m_Storage.GetConfigFilePath("App.xml"),
                    "<AppPref><m_StartView>" + startView + "</m_StartView></AppPref>");
                Program.Init(m_Storage);
                m_Form = new MainForm(m_Storage, new TraceMain(), null);
                m_Form.Show();
                Pump(delegate { return m_Form.AppMainForm.Enabled; });
            }

            public bool LoginPageShown
            {
                get
                {
                    AppMainForm app = m_Form.AppMainForm;
                    return app.Enabled && app.Mode == AppMode.Login && app.Login.Visible;
                }
            }

            /// <summary>Clicks "Work offline"; the name of the view the navigator then shows.</summary>
            public string WorkOffline()
            {
                Find(m_Form.AppMainForm.Login, "LOGIN_OFFLINE").PerformClick();
                Pump(delegate { return m_Form.AppMainForm.Navigator.ActUserControl != null; });
                UserControl view = m_Form.AppMainForm.Navigator.ActUserControl;
                return view == null ? null : view.GetType().FullName;
            }

            public void Close()
            {
                if (m_Form != null)
                {
                    m_Form.Close();
                    m_Form.Dispose();
                }
                foreach (string dir in new string[] { m_Storage.GetConfigPath(), m_Storage.GetDataPath() })
                {
                    Directory.Delete(dir, true);
                }
            }

            static void Pump(Func<bool> done)
            {
                for (DateTime end = DateTime.Now.AddSeconds(20); !done() && DateTime.Now < end; )
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
            }

            static Button Find(Control parent, string tag)
            {
                foreach (Control c in parent.Controls)
                {
                    Button found = (c is Button && (c.Tag as string) == tag) ? (Button)c : Find(c, tag);
                    if (found != null)
                        return found;
                }
                return null;
            }
        }

        static void Run(Action<Panel> test)
        {
            AppDomain domain = AppDomain.CreateDomain("Shell", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                Panel panel = (Panel)domain.CreateInstanceAndUnwrap(typeof(Panel).Assembly.FullName, typeof(Panel).FullName);
                try
                {
                    test(panel);
                }
                finally
                {
                    panel.Close();
                }
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        /// <summary>
        /// One test for both jobs: Mono shares a class's load state between AppDomains, and once the
        /// first start has gone offline, the WPF host named by the main menu has failed to load.
        /// </summary>
        [Fact]
        public void StartShowsLoginPageAndWorkOfflineOpensStartView()
        {
            Run(delegate(Panel panel)
            {
                panel.Start("TREE_USERS");
                Assert.True(panel.LoginPageShown);
                Assert.Equal("ZaldeDex.Users.SummaryTree", panel.WorkOffline());
            });
        }
    }
}
