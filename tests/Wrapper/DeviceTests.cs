/*
 * Runs logins and saves against the test device. The first test checks that a wrong password is
 * refused. It then adds a session with a random name, saves it without a progress dialog, logs out
 * and back in, and finds the name exactly once. The second test logs out over a main form with an
 * unsaved session and answers Yes to the save dialog. It then checks that the device's own table
 * holds the row.
 */
using System.Data;
using System.Windows.Forms;
using Wrapper;
using Xunit;

namespace Tests.Wrapper
{
    [Collection("Wrapper")]
    public class DeviceTests
    {
        [Fact]
        public void OnlineLoginAndSaveReachTheDevice()
        {
            Assert.Equal(LoginState.UnsuccesfullTryToLog, TestDevice.TryLogIn(TestDevice.User, "wrong"));

            TestDevice.LogIn();
            try
            {
                // The random 8-character suffix keeps the name apart from rows that other tests
                // leave on the same device.
                string name = "S" + System.Guid.NewGuid().ToString("N").Substring(0, 8);
                DbAccessor acc = new DbAccessor();
                acc.Begin(delegate { acc.Insert("ELLELIX_SEST_SESSIONS", "", new DbColFill("pName", name)); });
                acc.ReadRows("ELLELIX_SEST_SESSIONS", "");
                acc.End();
                // The insert reaches the table through the event loop, and waiting on HasChanges
                // makes sure the save has something to send.
                TestDevice.Until(() => DbMain.HasChanges(false));
                bool? saved = null;
                DbMain.SaveWithoutDialogProgress(false, ok => saved = ok);
                TestDevice.Until(() => saved != null);
                Assert.True(saved);

                // A new login reads it from the device.
                WrapperMain.LogoutWithoutPrompts();
                TestDevice.LogIn();
                DataTable sessions = null;
                acc = new DbAccessor();
                acc.Begin(delegate { sessions = acc.GetTable("ELLELIX_SEST_SESSIONS"); });
                acc.ReadRows("ELLELIX_SEST_SESSIONS", "");
                acc.End();
                TestDevice.Until(() => sessions != null);
                Assert.Single(sessions.Select("pName='" + name + "'"));
            }
            finally
            {
                WrapperMain.LogoutWithoutPrompts();
            }
        }

        [Fact]
        public void LogOutOnlineSavesWhenAnsweredYes()
        {
            TestDevice.OverMainForm(delegate
            {
                // File › Log out with an unsaved session: "Save the changes to the database?" Yes.
                Timer yes = TestUI.Answer(typeof(DbSaveChanges), DialogResult.Yes);
                string name = "S" + System.Guid.NewGuid().ToString("N").Substring(0, 8);
                TestDevice.AddUnsavedSession(name);
                // Logout raises the save dialog, and the timer from TestUI.Answer answers it Yes.
                WrapperMain.Logout();
                yes.Dispose();
                Assert.Equal(DbMode.Login, WrapperMain.Mode);
                // Reads the device's rows rather than the wrapper's table, so the save must have
                // reached the device.
                Assert.Contains(NetSpkDevice.DeviceDb.Rows("ELLELIX_SEST_SESSIONS"), r => (string)r["pName"] == name);
            });
        }
    }
}
