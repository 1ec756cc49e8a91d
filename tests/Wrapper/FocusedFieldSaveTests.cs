using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Tests.ZaldeDex;
using Wrapper;
using Xunit;
using static Tests.TestUI;
using ZaldeDex.Sources;

namespace Tests.Wrapper
{
    [Collection("Wrapper")]
    public class FocusedFieldSaveTests
    {
        [Fact]
        public void SaveTakesTheValueTypedInTheFocusedField()
        {
            // The sources screen of SourcesTests, on an empty offline database.
            SourcesTests.WithSourcesScreen((main, sources) =>
            {
                sources.CreateCommon();
                Pump();
                Pump();
                DataRow row = DbMain.GetTable("ELLELIX_SRVT_COMMON_SRCS").Select().Single();
                // The multicast address typed into the properties view; the cursor stays in the field.
                TextBox address = Find<SourcePropView>(main).Controls.Find("m_Table", true)[0].Controls.OfType<TextBox>().ElementAt(1);
                address.Focus();
                address.Text = "239.1.2.3";
                Assert.True(address.Focused);
                // File › Save offline.
                DbMain.Save(false, true, null);
                Assert.Equal("239.1.2.3", row["pMulticastAddress"]);
                Assert.False(DbMain.HasChanges(false));
            });
        }

        [Fact]
        public void CheckSavedTakesTheValueTypedInTheFocusedField()
        {
            SourcesTests.WithSourcesScreen((main, sources) =>
            {
                sources.CreateCommon();
                Pump();
                Pump();
                DbMain.Save(false, true, null);
                DataRow row = DbMain.GetTable("ELLELIX_SRVT_COMMON_SRCS").Select().Single();
                // A new name typed into the properties view, the only change; the cursor stays in the field.
                TextBox name = Find<TextBox>(Find<SourcePropView>(main));
                name.Focus();
                name.Text = "Typed name";
                // A command's "save first?" (Restart device, Database backup), answered Yes.
                Assert.True(DbMain.CheckSaved(false, false, null));
                Assert.Equal("Typed name", row["pName"]);
                Assert.False(DbMain.HasChanges(false));
            });
        }

        [Fact]
        public void EachSaveInAnAdminScreenTakesTheFieldTypedLast()
        {
            Tests.AdminAPI.AdminScreensTests.WithAdmin(admin =>
            {
                // As in the control panel: the admin form inside the main window, whose tool strip
                // takes the focus when Save is clicked, and a main menu button.
                Form window = new Form();
                ToolStrip bar = new ToolStrip();
                Button users = new Button();
                admin.TopLevel = false;
                window.Controls.Add(admin);
                window.Controls.Add(bar);
                window.Controls.Add(users);
                window.Show();
                admin.Visible = true;
                new DbAccessor().Insert("NET_SNMP", "1");
                foreach (string address in new[] { "127.0.0.5", "127.0.0.6" })
                {
                    // The SNMP tab opened again (after another screen), the trap address typed last.
                    TextBox trap = admin.Open(typeof(global::AdminAPI.Net.Snmp.NetSnmpTab), null).Controls.OfType<TextBox>().Last();
                    Pump();
                    trap.Focus();
                    trap.Text = address;
                    bar.Focus();
                    DbMain.Save(false, true, null);
                    Assert.Equal(address, DbMain.GetTable("NET_SNMP").Select().Single()["TrapAddr"]);
                    admin.Open(typeof(global::AdminAPI.Net.NetSvcMsgb), null);
                }
                // The main menu button clicked after the saves.
                users.Select();
                Assert.Same(users, window.ActiveControl);
                window.Controls.Remove(admin);
                window.Dispose();
            });
        }
    }
}
