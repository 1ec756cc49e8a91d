/*
 * Tests the administration screens, and the AdminAPI scripts they run, on an offline database.
 * Login gives a shown host form and Logout closes it and logs out; each test pairs them in
 * try/finally, so the next test in the Wrapper collection starts logged out. WithAdmin runs a job
 * inside a real AdminMainForm, started the way the control panel starts AdminAPI, and restores the
 * view settings afterwards. OpenEntry opens a navigator entry by its text. Scripts run by name
 * through DbXmlExecutor.Execute once SetAdminApiResources has registered them.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using AdminAPI;
using AdminAPI.CC.Add;
using AdminAPI.CC.Common;
using CommonUtils;
using Tests.Wrapper;
using Wrapper;
using Xunit;

namespace Tests.AdminAPI
{
    /// <summary>The admin screens' work on an offline database.</summary>
    [Collection("Wrapper")]
    public class AdminScreensTests
    {
        /// <summary>
        /// The returned form must be passed to Logout in a finally block.
        /// </summary>
        static Form Login()
        {
            WrapperTestLogin.Use(false, 6994);
            WrapperMain.Login();
            Form form = new Form();
            form.Show();
            return form;
        }

        static void Logout(Form form)
        {
            form.Close();
            WrapperMain.LogoutWithoutPrompts();
        }

        [Fact]
        public void BrokerChannelsAreAddedOnTheNextPortAndRemoved()
        {
            Form host = Login();
            try
            {
                // The control panel's start registers the AdminAPI scripts the screens run.
                AdminMain.SetAdminApiResources();
                // Execute passes the finished task to the callback; only the second run's task is
                // kept, so a non-null result shows the second run finished.
                DbXmlTask result = null;
                DbXmlExecutor.Execute("NewMsgbtChan", t => result = t);
                DbXmlExecutor.Execute("NewMsgbtChan", t => result = t);
                Assert.NotNull(result);
                // Sorted by ascending Port: each new channel takes the next port, so the first run
                // gets 6992 and the second 6993.
                DataRow[] channels = DbMain.GetTable("MSGBT_CHANNELS").Select("", "Port");
                Assert.Equal(new[] { 6992m, 6993m }, new[] { (decimal)channels[0]["Port"], (decimal)channels[1]["Port"] });

                result = null;
                // Removing the 6992 channel by its Id leaves the other channel on 6993, so removal
                // does not renumber the remaining channels.
                DbXmlExecutor.Execute("RemoveMsgbtChan", t => result = t, (decimal)channels[0]["Id"]);
                Assert.NotNull(result);
                Assert.Equal(6993m, (decimal)DbMain.GetTable("MSGBT_CHANNELS").Select().Single()["Port"]);
            }
            finally
            {
                Logout(host);
            }
        }
        [Fact]
        public void PortIsAddedWithItsStackAndProtocolRow()
        {
            Form host = Login();
            try
            {
                AdminMain.SetAdminApiResources();
                // The port type must exist before InsertPort, which refers to it by the name
                // Trunks.
                DbXmlExecutor.Execute("InsertCCPortTypeNoProp", null, "Trunks");
                // The values stay -1 if a callback never runs, and the Select calls below then
                // find no row and fail.
                decimal bri = -1, sip = -1;
                CCAddDbPort add = new CCAddDbPort(new DbAccessor());
                add.InsertPort("ISDN 1", "Trunks", StackType.Bri, null, id => bri = id);
                add.InsertPort("SIP 1", "Trunks", StackType.SipProxy, null, id => sip = id);

                DataRow port = DbMain.GetTable("CCT_PORTS").Select("Id=" + bri)[0];
                // A Bri port gets the DSS1 stack, the Trunks type's Id and a DSS1T_CFG row with
                // interface S0; the SipProxy port gets a PROXY row in SIP_USER_AGENTS keyed by its
                // Id.
                Assert.Equal("DSS1", port["StackId"]);
                Assert.Equal(DbMain.GetTable("CCT_PORT_TYPES").Select("Name='Trunks'")[0]["Id"], port["PortTypeId"]);
                Assert.Equal("S0", DbMain.GetTable("DSS1T_CFG").Select("Port=" + bri)[0]["DlCfg_ConfigFlags_Itf"]);
                Assert.Equal("PROXY", DbMain.GetTable("SIP_USER_AGENTS").Select("VirtAddr=" + sip)[0]["Type"]);
            }
            finally
            {
                Logout(host);
            }
        }

        [Fact]
        public void DefaultTimeConditionsAreAddedOnce()
        {
            Form host = Login();
            try
            {
                AdminMain.SetAdminApiResources();
                // The script runs twice on purpose: having only two conditions afterwards shows
                // that the second run adds nothing.
                DbXmlExecutor.Execute("TCInsertDefault", null, false);
                DbXmlExecutor.Execute("TCInsertDefault", null, false);
                DataTable conditions = DbMain.GetTable("DB_TIME_CONDITIONS");
                Assert.Equal(2, conditions.Select().Length);
                DataRow work = DbMain.GetTable("DB_TIME_INTERVALS").Select("CondId=" + conditions.Select("Name='Working hours'")[0]["Id"])[0];
                Assert.True((bool)work["Time_Validity_ON_MONDAY"]);
                Assert.False((bool)work["Time_Validity_ON_SUNDAY"]);
                Assert.Equal(8m, work["Time_Range_HourFrom"]);
            }
            finally
            {
                Logout(host);
            }
        }

        [Fact]
        public void DhcpSubnetIsAddedWithTheOptionsOfItsDialog()
        {
            Form host = Login();
            try
            {
                AdminMain.SetAdminApiResources();
                // The dialog is never shown; its fields are found by control name through nested
                // containers and filled in as a user would.
                using (global::AdminAPI.Net.NetDhcpSubnet dialog = new global::AdminAPI.Net.NetDhcpSubnet())
                {
                    string[,] fields = { { "ipAddrMin", "192.168.1.10" }, { "ipAddrMax", "192.168.1.100" },
                        { "ipSubnetMask", "255.255.255.0" }, { "ipAddrRouter", "192.168.1.1" }, { "ipAddrDns1", "192.168.1.2" } };
                    for (int i = 0; i < fields.GetLength(0); i++)
                        dialog.Controls.Find(fields[i, 0], true)[0].Text = fields[i, 1];
                    bool done = false;
                    new global::AdminAPI.Net.NetDhcpSubnetCreateTran(new DbAccessor(), dialog, () => done = true).Execute();
                    Assert.True(done);
                }
                DataRow subnet = DbMain.GetTable("DHCP_SUBNETS").Select().Single();
                Assert.Equal(new[] { 3232235786m, 3232235876m }, new[] { (decimal)subnet["RangeMin"], (decimal)subnet["RangeMax"] });
                DataRow[] options = DbMain.GetTable("DHCP_OPTIONS").Select("Subnet=" + subnet["Id"], "Id");
                Assert.Equal(new object[] { "SUBNET_MASK", "ROUTER", "DNS_SERVER" }, options.Select(o => o["Tag"]).ToArray());
                Assert.Equal(new[] { 4294967040m, 3232235777m }, new[] { (decimal)options[0]["ValueInt"], (decimal)options[1]["ValueInt"] });
                Assert.Equal(new byte[] { 192, 168, 1, 2 }, (byte[])options[2]["ValueBin"]);
            }
            finally
            {
                Logout(host);
            }
        }

        /// <summary>
        /// Runs job on the admin host form over an offline database (or the one login opens and
        /// gives a form for the end to close), started as the control panel starts AdminAPI
        /// (preferences, view settings, scripts); restores the view settings.
        /// </summary>
        internal static void WithAdmin(Action<AdminMainForm> job, Func<Form> login = null)
        {
            Form host = (login ?? Login)();
            AdminMainForm admin = null;
            // The current view settings are kept by reference and put back in finally, while the
            // job runs with an empty list.
            System.Collections.Generic.List<DbSerializableConfig> configs = DbBasicViewConfigs.m_AllConfigs;
            try
            {
                // Same order as the control panel's start: Init with the app storage, then the
                // view settings, then the scripts, and only then AdminMainForm.
                AdminMain.Init(WrapperMain.m_AppStorage, null);
                DbBasicView.SetViewConfigs(new System.Collections.Generic.List<DbSerializableConfig>());
                AdminMain.SetAdminApiResources();
                admin = new AdminMainForm();
                admin.Show();
                job(admin);
            }
            finally
            {
                // admin is null when a step before it threw, and then there is no form to close.
                if (admin != null)
                {
                    // Closing asks about unsaved changes: the test's changes are not kept.
                    Timer no = TestUI.Answer(typeof(DbSaveChanges), DialogResult.No);
                    // The No answer is armed before Close, which asks about unsaved changes, and
                    // disposed after it so it cannot act later.
                    admin.Close();
                    no.Dispose();
                }
                DbBasicView.SetViewConfigs(configs);
                Logout(host);
            }
        }

        [Fact]
        public void ChosenPortShowsItsTabs()
        {
            WithAdmin(admin =>
            {
                DbXmlExecutor.Execute("InsertCCPortTypeNoProp", null, "Trunks");
                new CCAddDbPort(new DbAccessor()).InsertPort("ISDN 1", "Trunks", StackType.Bri, null, null);
                // The port node is the first child of the first root node; once it is selected,
                // portsProp1 must hold exactly one PortsTab.
                Control ports = admin.Open(typeof(global::AdminAPI.CC.Ports.PortsMain), null);
                TreeView tree = (TreeView)ports.Controls.Find("treeView1", true)[0];
                tree.SelectedNode = tree.Nodes[0];
                tree.SelectedNode = tree.Nodes[0].Nodes[0];
                Assert.Single(ports.Controls.Find("portsProp1", true)[0].Controls.OfType<global::AdminAPI.CC.Ports.PortsTab>());
            });
        }

        internal static Control OpenEntry(AdminMainForm admin, string text)
        {
            // Entries are matched by m_Text, a text key such as ADMIN_HOLIDAYS; First throws if no
            // entry has that key, and the cast throws if the entry is not a DbBasicViewDef.
            DbBasicViewDef def = (DbBasicViewDef)AdminMainForm.LogicStructure(0).First(d => d.m_Text == text);
            Control screen = admin.Open(def.m_Type, def.m_Parameter);
            TestUI.Pump();
            return screen;
        }

        [Fact]
        public void TimeConditionEntryShowsTheIntervalsOfTheChosenCondition()
        {
            WithAdmin(admin =>
            {
                DbXmlExecutor.Execute("TCInsertDefault", null, false);
                Control screen = OpenEntry(admin, "ADMIN_TIME_CONDITIONS");
                ListBox conditions = TestUI.Find<ListBox>(TestUI.Find<global::AdminAPI.Misc.TimeConditions.TcList>(screen));
                // Index 1 picks the second default condition; the intervals list must show as many
                // items as DB_TIME_INTERVALS holds for the id in the item's m_Value.
                conditions.SelectedIndex = 1;
                TestUI.Pump();
                object id = ((DbAssignEnumItem)conditions.SelectedItem).m_Value;
                Assert.Equal(DbMain.GetTable("DB_TIME_INTERVALS").Select("CondId=" + id).Length,
                    TestUI.Find<ListBox>(TestUI.Find<global::AdminAPI.Misc.TimeConditions.TcIntervals>(screen)).Items.Count);
            });
        }

        [Fact]
        public void HolidayListShowsTheHolidays()
        {
            WithAdmin(admin =>
            {
                DbXmlExecutor.Execute("AddHoliday", null, "New Year", 0m, 1m, 1m);
                DbXmlExecutor.Execute("AddHoliday", null, "Christmas Day", 0m, 12m, 25m);
                Control screen = OpenEntry(admin, "ADMIN_HOLIDAYS");
                Assert.Equal(2, TestUI.Find<ListBox>(TestUI.Find<global::AdminAPI.Misc.TimeConditions.HolidayList>(screen)).Items.Count);
            });
        }

        [Fact]
        public void BrokerChannelIsAddedOnItsScreen()
        {
            WithAdmin(admin =>
            {
                // The screen is already open when the script adds the channel, and the new row
                // must have PollTout 0.
                admin.Open(typeof(global::AdminAPI.Net.NetSvcMsgb), null);
                TestUI.Pump();
                DbXmlExecutor.Execute("NewMsgbtChan", null);
                TestUI.Pump();
                Assert.Equal(0m, DbMain.GetTable("MSGBT_CHANNELS").Select().Single()["PollTout"]);
            });
        }

        [Fact]
        public void NtpServerIsKeptAndTheStatusShowsNothingWithoutOne()
        {
            WithAdmin(admin =>
            {
                Control ntp = admin.Open(typeof(global::AdminAPI.Net.NetSvcNtp), null);
                TestUI.Pump();
                Assert.All(TestUI.Find<GroupBox>(ntp).Controls.Cast<Control>(), label => Assert.Equal("", label.Text));
                TestUI.Find<CheckBox>(ntp).Checked = true;
                TestUI.Find<TextBox>(ntp).Text = "ntp82.campus.example";
                // Switching to another screen and back reopens NTP; the check box and server name
                // must survive, and the source row is stored with status NOT_USED_YET.
                admin.Open(typeof(global::AdminAPI.Net.NetSvcMsgb), null);
                ntp = admin.Open(typeof(global::AdminAPI.Net.NetSvcNtp), null);
                TestUI.Pump();
                Assert.True(TestUI.Find<CheckBox>(ntp).Checked);
                Assert.Equal("ntp82.campus.example", TestUI.Find<TextBox>(ntp).Text);
                Assert.Equal("NOT_USED_YET", DbMain.GetTable("NET_NTP_SOURCES").Select().Single()["Status"]);
            });
        }

        [Fact]
        public void SwSequencePriorityThatItsListDoesNotShowIsKeptWhenItsCellIsOpenedAndClosed()
        {
            WithAdmin(admin =>
            {
                // A software PBX's database has no DSS1 configuration: the priority list shows two entries.
                DbMain.m_ActDb.Tables.Remove("DSS1T_CFG");
                // Both rows are inserted between one Begin and End; m_LastInserted gives the
                // progress Id for the command and then the command row itself.
                DbAccessor accessor = new DbAccessor();
                accessor.Begin(null);
                accessor.Insert("SW_PROGRESS", "", new DbColFill("Name", "Busy"));
                decimal progress = (decimal)accessor.m_LastInserted["Id"];
                // File, then aux, then tone: FILE 0 | AUX 3 << 3 | TONE 2 << 6 = 152.
                accessor.Insert("SW_PROGRESS_COMMAND", "", new DbColFill("ProgressId", progress), new DbColFill("Order", 1m),
                    new DbColFill("Action", "PLAY_SOUND"), new DbColFill("Priority", 152m));
                DataRow command = accessor.m_LastInserted;
                accessor.End();
                Control screen = admin.Open(typeof(global::AdminAPI.Sw.SwProgressMain), null);
                TestUI.Pump();
                TestUI.Find<ListBox>(TestUI.Find<global::AdminAPI.Sw.SwProgressSeqMain>(screen)).SelectedIndex = 0;
                TestUI.Pump();
                FastDataGrid grid = TestUI.Find<FastDataGrid>(TestUI.Find<global::AdminAPI.Sw.SwProgressSeqProp>(screen));
                // Opens and closes the command's cell without a change; the stored 152 must stay,
                // even though the two-entry list cannot show it.
                Assert.True(grid.BeginEditCell(0, 1));
                grid.EndEditing(true);
                Assert.Equal(152m, command["Priority"]);
            });
        }

        [Fact]
        public void EveryRootScreenOpensOnAnOfflineDatabase()
        {
            WithAdmin(admin =>
            {
                // A set-up PBX: with CCT_GLOBAL empty the localisation screen offers the set-up wizard.
                DbAccessor accessor = new DbAccessor();
                accessor.Begin(null);
                accessor.Insert("CCT_GLOBAL", "0");
                accessor.End();
                System.Collections.Generic.List<string> failed = new System.Collections.Generic.List<string>();
                // Each Open has its own try, so one failing screen does not stop the rest; all
                // failures are joined into the assertion's message.
                foreach (global::CommonUtils.Navigator.CommonControlDef def in AdminMainForm.LogicStructure(0))
                {
                    if (def.m_Type == null)
                        continue;
                    try
                    {
                        admin.Open(def.m_Type, def is DbBasicViewDef ? ((DbBasicViewDef)def).m_Parameter : null);
                        // Runs the messages posted while this screen opened, before the next entry
                        // is opened.
                        Application.DoEvents();
                    }
                    catch (Exception e)
                    {
                        failed.Add(def.m_Text + ": " + e);
                    }
                }
                Assert.True(failed.Count == 0, string.Join("\n\n", failed));
            });
        }

        [Fact]
        public void StationProfilesListFollowsTheProfilesWhileNoneIsSelected()
        {
            Form host = Login();
            try
            {
                // No WithAdmin and no script registration here: the views are built by hand, with
                // a parent that provides StationId 2 and UserId 1 and the profiles list added as
                // its child before that list is initialised.
                DbAccessor acc = new DbAccessor();
                acc.Insert("CCT_USER_PROFILES", "", new DbColFill("UserId", 1m), new DbColFill("Name", "Night"));
                acc.Insert("CCT_STATION_PROFILES", "", new DbColFill("StationId", 2m), new DbColFill("PropertiesId", -1m));
                DbBasicView station = new DbBasicView();
                DbBasicView.InitView(station, null);
                station.SetProvidedPar("StationId", 2m);
                station.SetProvidedPar("UserId", 1m);
                global::AdminAPI.CC.Stations.StationProfilesList list = new global::AdminAPI.CC.Stations.StationProfilesList();
                station.AddChildView(list);
                DbBasicView.InitView(list, null);
                Assert.Equal(new[] { "Night" }, list.listBox1.Items.Cast<object>().Select(i => i.ToString()));

                // The list, with no profile selected, still shows a profile added or removed.
                acc.Insert("CCT_USER_PROFILES", "", new DbColFill("UserId", 1m), new DbColFill("Name", "Day"));
                acc.Insert("CCT_STATION_PROFILES", "", new DbColFill("StationId", 2m), new DbColFill("PropertiesId", -1m));
                // After Day is added with a second station profile and the station profile with Id
                // 1 is deleted, the list must show only Day.
                acc.Delete(DbMain.GetTable("CCT_STATION_PROFILES").Select("Id=1")[0]);
                Assert.Equal(new[] { "Day" }, list.listBox1.Items.Cast<object>().Select(i => i.ToString()));
            }
            finally
            {
                Logout(host);
            }
        }
    }
}
