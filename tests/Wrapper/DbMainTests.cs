/*
 * Checks the wrapper's database layer. An offline login creates a stored database that survives a
 * logout and a new login, and whose edits Undo reverts. CheckSaved, over an online login, clears
 * both the device's unsaved session and a change to the local database.
 */
using System;
using System.Data;
using System.Reflection;
using System.IO;
using Wrapper;
using Xunit;

namespace Tests.Wrapper
{
    [Collection("Wrapper")]
    public class DbMainTests
    {
        [Fact]
        public void OfflineDatabaseIsCreatedSavedLoadedAndUndone()
        {
            WrapperTestLogin.Use(false, 6992);
            WrapperMain.Login();
            Assert.Equal(DbMode.Offline, WrapperMain.Mode);
            // The offline mode is what lets the later logout and login read the rows back from
            // DbMain.m_StoredFilename.
            Assert.True(File.Exists(DbMain.m_StoredFilename));

            DbAccessor acc = new DbAccessor();
            acc.Insert("ELLELIX_SEST_SESSIONS", "", new DbColFill("pName", "Morning"));
            acc.Insert("ELLELIX_SEST_SESSIONS", "", new DbColFill("pName", "Evening"));
            Assert.Null(acc.m_LastError);
            // SessionId is set by the database: the second insert gets 2, which the SessionId=1
            // and SessionId=2 selects below rely on.
            Assert.Equal(2m, acc.m_LastInserted["SessionId"]);
            Assert.True(DbMain.HasChanges(false));
            // DbMain.Save(false) ends in StoreAndSave when offline; Mono cannot compile Save itself
            // (its connected branch uses the save form, whose base class holds WPF windows).
            Assert.True((bool)typeof(DbMain).GetMethod("StoreAndSave", BindingFlags.NonPublic | BindingFlags.Static, null, new Type[] { typeof(bool) }, null)
                .Invoke(null, new object[] { false }));
            Assert.False(DbMain.HasChanges(false));

            WrapperMain.LogoutWithoutPrompts();
            // Logging in again reloads from the stored file, so the two rows show that the save
            // was written there.
            WrapperMain.Login();
            DataTable t = DbMain.GetTable("ELLELIX_SEST_SESSIONS");
            Assert.Equal(2, t.Rows.Count);
            DataRow row = t.Select("SessionId=1")[0];
            Assert.Equal("Morning", row["pName"]);

            row["pName"] = "Noon";
            t.Select("SessionId=2")[0].Delete();
            // Undo(false) reverts both the edit and the delete, so the same row object reads
            // Morning again and both rows are back.
            DbMain.Undo(false);
            Assert.Equal("Morning", row["pName"]);
            Assert.Equal(2, t.Select().Length);
            WrapperMain.LogoutWithoutPrompts();
        }

        [Fact]
        public void CheckSavedSavesBothTheDeviceAndTheLocalChanges()
        {
            // The local database, as the control panel's start makes it.
            DbMain.InitLocalDb();
            TestDevice.OverMainForm(delegate
            {
                TestDevice.AddUnsavedSession("Both");
                DbAccessor acc = new DbAccessor();
                acc.Begin(delegate { acc.Insert("loc_ELLELIX_SEST_CMDS", "", new DbColFill("Cmd", "NONE")); });
                acc.End();
                // Waits until the local database reports its change before the save is asked for.
                TestDevice.Until(() => DbMain.m_LocalDb.HasChanges());
                // Exit's "Save the changes?" answered Yes, with the save's progress.
                Assert.True(DbMain.CheckSaved(false, true, null));
                // HasChanges(true) is the check the test uses to confirm that both kinds of change
                // are gone.
                Assert.False(DbMain.HasChanges(true));
            });
        }
    }
}
