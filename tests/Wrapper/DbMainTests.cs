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
            // Use(false, ...) makes Login go offline, and it creates the stored file.
            WrapperTestLogin.Use(false, 6992);
            WrapperMain.Login();
            Assert.Equal(DbMode.Offline, WrapperMain.Mode);
            Assert.True(File.Exists(DbMain.m_StoredFilename));

            DbAccessor acc = new DbAccessor();
            acc.Insert("ELLELIX_SEST_SESSIONS", "", new DbColFill("pName", "Morning"));
            acc.Insert("ELLELIX_SEST_SESSIONS", "", new DbColFill("pName", "Evening"));
            Assert.Null(acc.m_LastError);
            // A fresh database numbers sessions from 1, so the second insert gets 2.
            Assert.Equal(2m, acc.m_LastInserted["SessionId"]);
            Assert.True(DbMain.HasChanges(false));
            // DbMain.Save(false) ends in StoreAndSave when offline; Mono cannot compile Save itself
            // (its connected branch uses the save form, whose base class holds WPF windows).
            Assert.True((bool)typeof(DbMain).GetMethod("StoreAndSave", BindingFlags.NonPublic | BindingFlags.Static, null, new Type[] { typeof(bool) }, null)
                .Invoke(null, new object[] { false }));
            // Storing clears the change flag.
            Assert.False(DbMain.HasChanges(false));

            WrapperMain.LogoutWithoutPrompts();
            // Logging in again reloads the stored file, so both sessions come back.
            WrapperMain.Login();
            DataTable t = DbMain.GetTable("ELLELIX_SEST_SESSIONS");
            Assert.Equal(2, t.Rows.Count);
            DataRow row = t.Select("SessionId=1")[0];
            Assert.Equal("Morning", row["pName"]);

            row["pName"] = "Noon";
            t.Select("SessionId=2")[0].Delete();
            // Undo reverts both the edit and the deletion to the stored state.
            DbMain.Undo(false);
            Assert.Equal("Morning", row["pName"]);
            Assert.Equal(2, t.Select().Length);
            WrapperMain.LogoutWithoutPrompts();
        }
    }
}
