/*
 * Checks that a save failing on a duplicate key ends and leaves the panel able to save again. A
 * session is inserted through the panel, and the same key is then committed straight to the test
 * device under another name, so the panel's save fails with the key-exists error. After Undo, the
 * next insert must take the following key, save successfully and appear on the device.
 */
using System.Collections.Generic;
using System.Data;
using NetSpkDevice;
using Wrapper;
using Xunit;

namespace Tests.Wrapper
{
    [Collection("Wrapper")]
    public class DeviceKeyTests
    {
        /// <summary>Inserts a session through the panel's table copy; its automatic key.</summary>
        static decimal InsertSession(string name)
        {
            DataRow row = null;
            DbAccessor acc = new DbAccessor();
            // The row is captured from m_LastInserted inside the Begin delegate, so it is set only
            // when that delegate has run.
            acc.Begin(delegate { acc.Insert("ELLELIX_SEST_SESSIONS", "", new DbColFill("pName", name)); row = acc.m_LastInserted; });
            acc.ReadRows("ELLELIX_SEST_SESSIONS", "");
            acc.End();
            // Until waits for the delegate, so the key is read only after the insert has run.
            TestDevice.Until(() => row != null);
            return (decimal)row["SessionId"];
        }

        [Fact]
        public void KeyAnotherPanelSavedFailsTheSaveThatThenEnds()
        {
            TestDevice.LogIn();
            try
            {
                decimal id = InsertSession("mine");
                // Another panel saves its new session under the same key first.
                Assert.Null(DeviceDb.Commit("ELLELIX_SEST_SESSIONS", DeviceDb.Op.Insert, new Dictionary<string, object> { { "SessionId", (int)id }, { "pName", "other" } }));
                // A null callback here, so the failure is watched through m_Save's error instead.
                DbMain.SaveWithoutDialogProgress(false, null);
                DbSave save = DbMain.m_Save;
                TestDevice.Until(() => save.m_Error != null);
                Assert.Equal("Command failed: " + DbExternal.ErrKeyExists, save.m_Error);

                // The failed save has ended: after Undo the next insert takes the next key and saves.
                DbMain.Undo(false);
                // For example, if the first insert took 5, this one must take 6.
                Assert.Equal(id + 1, InsertSession("mine"));
                bool? saved = null;
                DbMain.SaveWithoutDialogProgress(false, ok => saved = ok);
                TestDevice.Until(() => saved != null);
                Assert.True(saved);
                // The device side holds SessionId as int while the panel gives it as decimal,
                // hence the cast before comparing with id + 1.
                Assert.Contains(DeviceDb.Rows("ELLELIX_SEST_SESSIONS"), r => (int)r["SessionId"] == id + 1 && (string)r["pName"] == "mine");
            }
            finally
            {
                WrapperMain.LogoutWithoutPrompts();
            }
        }
    }
}
