using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using CommonAppAPI;
using CommonAppAPI.WinForms;
using CommonUtils;
using Wrapper;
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
                File.WriteAllText(m_Storage.GetConfigFilePath("CustomConfigs.xml"), "<unreadable");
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
                TestUI.Find(m_Form.AppMainForm.Login, "LOGIN_OFFLINE").PerformClick();
                Pump(delegate { return m_Form.AppMainForm.Navigator.ActUserControl != null; });
                UserControl view = m_Form.AppMainForm.Navigator.ActUserControl;
                return view == null ? null : view.GetType().FullName;
            }

            /// <summary>
            /// Administration › Voicemail routers run to its "Save and finish" over an unsaved user;
            /// whether db.xml then holds the user.
            /// </summary>
            public bool WizardSaveAndFinishWritesDb()
            {
                new DbAccessor().Insert("CCT_USERS", "", new DbColFill("Name", "Wizard user"));
                TestUI.Answer(typeof(global::AdminAPI.CC.Wizards.WizardForm), "COMMON_NEXT");
                Item(m_Form.MainMenuStrip.Items, "MAIN_MENU_VOICEMAIL_ROUTERS").PerformClick();
                return File.ReadAllText(DbMain.m_StoredFilename).Contains("Wizard user");
            }

            /// <summary>Exit with an unsaved change, answered Cancel: whether window and change stay.</summary>
            public bool ExitCancelKeepsWindowAndChange()
            {
                new DbAccessor().Insert("CCT_USERS", "", new DbColFill("Name", "Kept user"));
                TestUI.Answer(typeof(DbSaveChanges), DialogResult.Cancel);
                Item(m_Form.MainMenuStrip.Items, "MENU_EXIT").PerformClick();
                return !m_Form.IsDisposed && m_Form.Visible && DbMain.HasChanges(false);
            }

            /// <summary>Exit answered No: whether the custom configs file it could not read is left as it was.</summary>
            public bool ExitKeepsUnreadableCustomConfigs()
            {
                TestUI.Answer(typeof(DbSaveChanges), DialogResult.No);
                Item(m_Form.MainMenuStrip.Items, "MENU_EXIT").PerformClick();
                return File.ReadAllText(m_Storage.GetConfigFilePath("CustomConfigs.xml")) == "<unreadable";
            }

            public void Close()
            {
                if (m_Form != null && !m_Form.IsDisposed)
                {
                    WrapperMain.LogoutWithoutPrompts();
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

            static ToolStripItem Item(ToolStripItemCollection items, string tag)
            {
                foreach (ToolStripItem item in items)
                {
                    ToolStripItem found = (item.Tag as string) == tag ? item : item is ToolStripMenuItem ? Item(((ToolStripMenuItem)item).DropDownItems, tag) : null;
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
        /// One test for the panel's jobs (start, work offline, a wizard's save, the save question of
        /// Exit, the settings Exit writes): Mono shares a class's load state between AppDomains, and once the first start has
        /// gone offline, the WPF host named by the main menu has failed to load.
        /// </summary>
        [Fact]
        public void StartWorkOfflineWizardSaveAndExitQuestion()
        {
            Run(delegate(Panel panel)
            {
                panel.Start("TREE_USERS");
                Assert.True(panel.LoginPageShown);
                Assert.Equal("ZaldeDex.Users.SummaryTree", panel.WorkOffline());
                Assert.True(panel.WizardSaveAndFinishWritesDb());
                Assert.True(panel.ExitCancelKeepsWindowAndChange());
                Assert.True(panel.ExitKeepsUnreadableCustomConfigs());
            });
        }
    }
}
