/*
 * Two UI tests in the shared "Wrapper" collection, each run inside AdminScreensTests.WithAdmin.
 * The first writes a random 70000-byte file into the device's storage folder and adds a BRI port
 * under a "Trunks" port type. It then commits an FS_FILE row that gives the file to that port,
 * walks the Ports tree down to the port's own-files grid and plays the file. It checks that the
 * player's wave stream carries the file's bytes. The second adds a BRI and a SIP port, deletes the
 * BRI port and then the port type, and checks which configuration tables are emptied at each step.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AdminAPI.Cdri;
using AdminAPI.CC.Add;
using AdminAPI.CC.Common;
using AdminAPI.CC.Delete;
using CommonUtils;
using Tests.Wrapper;
using Wrapper;
using Xunit;

namespace Tests.AdminAPI
{
    /// <summary>A port's own files (Port › Own files, online against the device stand-in) and the delete of ports.</summary>
    [Collection("Wrapper")]
    public class AdminPortsFilesTests
    {
        [Fact]
        public void ListenPlaysTheFileOfTheDeviceStorage()
        {
            AdminScreensTests.WithAdmin(admin =>
            {
                // Seed 2 gives the same bytes on every run, and 70000 is the Size the FS_FILE row
                // below declares.
                byte[] samples = new byte[70000];
                new Random(2).NextBytes(samples);
                // The folder and file name line up with the Key_Service "VOICEMAIL" and
                // Key_FullName "rec.pcm" of the row committed below.
                string folder = Path.Combine(NetSpkDevice.DeviceServer.DataFolder, "Storage", "log_VOICEMAIL");
                Directory.CreateDirectory(folder);
                File.WriteAllBytes(Path.Combine(folder, "rec.pcm"), samples);
                // Creates the "Trunks" port type that InsertPort names; without it the port has no
                // type to go under.
                DbXmlExecutor.Execute("InsertCCPortTypeNoProp", null, "Trunks");
                decimal port = -1;
                // InsertPort hands the new id to the callback, which may run later, so the next
                // line waits until port leaves -1.
                new CCAddDbPort(new DbAccessor()).InsertPort("ISDN 1", "Trunks", StackType.Bri, null, id => port = id);
                TestDevice.Until(() => port != -1);
                // The device lists the file (FS_FILE) as the port's.
                Assert.Null(NetSpkDevice.DeviceDb.Commit("FS_FILE", NetSpkDevice.DeviceDb.Op.Insert, new System.Collections.Generic.Dictionary<string, object> {
                    { "Id", 1 }, { "Key_Service", "VOICEMAIL" }, { "Key_FullName", "rec.pcm" }, { "Key_Owner_Type", "PORT" }, { "Key_Owner_Id", port }, { "Size", 70000 } }));

                Control ports = admin.Open(typeof(global::AdminAPI.CC.Ports.PortsMain), null);
                TreeView tree = (TreeView)ports.Controls.Find("treeView1", true)[0];
                // One port-type node holding one port node means the new port has reached the
                // tree.
                TestDevice.Until(() => tree.Nodes.Count == 1 && tree.Nodes[0].Nodes.Count == 1);
                tree.SelectedNode = tree.Nodes[0];
                tree.SelectedNode = tree.Nodes[0].Nodes[0];
                OwnFiles files = null;
                FastDataGrid grid = null;
                // Waits until the OwnFiles panel exists, its grid is bound, and the grid lists
                // exactly the one file.
                TestDevice.Until(() => (files = TestUI.Find<OwnFiles>(ports)) != null && (grid = TestUI.Find<FastDataGrid>(files)).DataView != null && grid.DataView.Count == 1);
                grid.SelectedRow = 0;
                // Selects the only row, then clicks the context menu item whose Tag is
                // "PROP_MON_10".
                grid.ContextMenuStrip.Items.Cast<ToolStripItem>().First(i => (string)i.Tag == "PROP_MON_10").PerformClick();

                // The player is a private field, so it is read through reflection.
                CdriPlayer player = (CdriPlayer)typeof(OwnFiles).GetField("cdriPlayer1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(files);
                // Sound is set some time after the click, so the test waits for it.
                TestDevice.Until(() => player.Sound != null);
                // A .pcm file is played as it is: behind the wave's 44-byte header come the file's bytes.
                Assert.Equal(samples, ((MemoryStream)player.Sound.Stream).ToArray().Skip(44).ToArray());
            }, () => { TestDevice.LogIn(); return new Form(); });
        }

        [Fact]
        public void PortAndPortTypeDeleteTakeTheRowsTheAddMade()
        {
            AdminScreensTests.WithAdmin(admin =>
            {
                DbXmlExecutor.Execute("InsertCCPortTypeNoProp", null, "Trunks");
                decimal bri = -1;
                CCAddDbPort add = new CCAddDbPort(new DbAccessor());
                add.InsertPort("ISDN 1", "Trunks", StackType.Bri, null, id => bri = id);
                add.InsertPort("SIP 1", "Trunks", StackType.SipProxy, null, null);
                bool deleted = false;
                // DeletePort reports its outcome through the callback.
                CCDeleteDb.DeletePort(new DbAccessor(), bri, d => deleted = d);
                Assert.True(deleted);
                // The BRI port's DSS1T_CFG rows go with it, while the SIP port's single
                // SIP_USER_AGENTS row stays.
                Assert.Empty(DbMain.GetTable("DSS1T_CFG").Select());
                Assert.Single(DbMain.GetTable("SIP_USER_AGENTS").Select());

                // Deleting the "Trunks" type also removes the SIP port it still holds, together
                // with that port's user agent row.
                CCDeleteDb.DeletePortType(new DbAccessor(), DbMain.GetTable("CCT_PORT_TYPES").Select("Name='Trunks'")[0], null);
                Assert.Empty(DbMain.GetTable("SIP_USER_AGENTS").Select());
                Assert.Empty(DbMain.GetTable("CCT_PORTS").Select());
            });
        }
    }
}
