/*
 * Checks that ports saved on the device are listed after a fresh login. A first WithAdmin session
 * adds a BRI port under a new "Saved ports" type and saves. A second session opens the Ports
 * screen, finds that port, adds one more and waits for the tree to grow. LogIn logs in to the test
 * device and hands WithAdmin a new Form, and Type finds the port-type node by its text.
 */
using System.Linq;
using System.Windows.Forms;
using AdminAPI.CC.Add;
using AdminAPI.CC.Common;
using AdminAPI.CC.Ports;
using Tests.Wrapper;
using Wrapper;
using Xunit;

namespace Tests.AdminAPI
{
    /// <summary>Administrator › call control › Ports online, against the device stand-in.</summary>
    [Collection("Wrapper")]
    public class PortsOnlineTests
    {
        static Form LogIn()
        {
            TestDevice.LogIn();
            return new Form();
        }

        static TreeNode Type(TreeView tree)
        {
            return tree.Nodes.Cast<TreeNode>().FirstOrDefault(n => n.Text == "Saved ports");
        }

        [Fact]
        public void PortsSavedOnTheDeviceAreListedAfterTheNextLogin()
        {
            decimal saved = -1;
            AdminScreensTests.WithAdmin(admin =>
            {
                DbXmlExecutor.Execute("InsertCCPortTypeNoProp", null, "Saved ports");
                new CCAddDbPort(new DbAccessor()).InsertPort("Saved 1", "Saved ports", StackType.Bri, null, id => saved = id);
                TestDevice.Until(() => saved != -1);
                bool ok = false;
                // The save reports success through the callback, and the next line waits for it.
                DbMain.SaveWithoutDialogProgress(false, o => ok = o);
                TestDevice.Until(() => ok);
            }, LogIn);

            AdminScreensTests.WithAdmin(admin =>
            {
                Control ports = admin.Open(typeof(PortsMain), null);
                TreeView tree = (TreeView)ports.Controls.Find("treeView1", true)[0];
                TestDevice.Until(() => Type(tree) != null && Type(tree).Nodes.Count == 1);
                // The listed node must carry the id the first session's insert returned.
                Assert.Equal(saved, ((PortTreeItem)Type(tree).Nodes[0]).m_Id);

                decimal added = -1;
                new CCAddDbPort(new DbAccessor()).InsertPort("Saved 2", "Saved ports", StackType.Bri, null, id => added = id);
                // The tree is built again with the new port.
                TestDevice.Until(() => added != -1 && Type(tree).Nodes.Count == 2);
                // The second port gets an id of its own.
                Assert.NotEqual(saved, added);
            }, LogIn);
        }
    }
}
