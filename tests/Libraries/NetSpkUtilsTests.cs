using System.Data;
using NetSpkDevice;
using NetSpkSharedResources;
using NetSpkUtils;
using Tests.Wrapper;
using Wrapper;
using Xunit;

namespace Tests.Libraries
{
    /// <summary>
    /// NetSpkUtils' public calls as a program that has only this library calls them (Main.Init), online against the device
    /// stand-in: the user of a login (none for an unknown login), the user's playlist of a session (made once; none
    /// for a session that does not exist), its deletion.
    /// </summary>
    [Collection("Wrapper")]
    public class NetSpkUtilsTests
    {
        [Fact]
        public void UserAndUsersPlaylistOfASession()
        {
            TestDevice.LogIn();
            try
            {
                Main.Init();
                SharedResourcesTests.Read("ELLELIX_SEST_SESSIONS", "ELLELIX_SEST_PLAY_LISTS", "ELLELIX_SEST_SESSIONS_SOURCES",
                    "ELLELIX_SEST_SESSIONS_SOURCES_INFO", "ELLELIX_SEST_PLAY_LISTS_FILES", "ELLELIX_SRVT_USERS", "SEC_LOGINS");
                XmlFunctionsManager.AddSession("Stage");
                decimal session = DbMain.GetTable("ELLELIX_SEST_SESSIONS").Select("pName='Stage'")[0]["SessionId"] as decimal? ?? -1;
                // A user with a login, as the users screen makes it.
                DbAccessor acc = new DbAccessor();
                acc.Begin();
                acc.Insert("ELLELIX_SRVT_USERS", new DbColFill("pName", "Alice"));
                // The UserId of the row just inserted links the login to this user through
                // ParentSid_Id.
                decimal alice = (decimal)acc.m_LastInserted["UserId"];
                acc.Insert("SEC_LOGINS", new DbColFill("UserName_Login", "alice"), new DbColFill("ParentSid_Type", "SPK_USER"),
                    new DbColFill("ParentSid_Id", alice), new DbColFill("Role", "USER"));
                acc.End();

                string name = null;
                decimal id = -2;
                Main.GetActualAuthorizedUser("alice", (n, i) => { name = n; id = i; });
                TestDevice.Until(() => id != -2);
                Assert.Equal("Alice", name);
                Assert.Equal(alice, id);
                id = -2;
                Main.GetActualAuthorizedUser("nobody", (n, i) => { name = n; id = i; });
                TestDevice.Until(() => id != -2);
                Assert.Equal(-1m, id);

                decimal first = -2, again = -2, none = -2;
                SessionUtils.InitPlaylist(i => first = i, session, alice, "Mine");
                TestDevice.Until(() => first != -2);
                // The same session, user and name must give the same playlist id again rather than
                // a new one. The third call names a session id 100 above the real one, which does
                // not exist, and must give -1.
                SessionUtils.InitPlaylist(i => again = i, session, alice, "Mine");
                SessionUtils.InitPlaylist(i => none = i, session + 100, alice, "Mine");
                TestDevice.Until(() => again != -2 && none != -2);
                Assert.NotEqual(-1m, first);
                Assert.Equal(first, again);
                Assert.Equal(-1m, none);
                // Saving makes the changes visible in DeviceDb. The playlist is named by the user
                // id followed by the given name, so user 5 with Mine gives 5Mine. The session has
                // exactly one source, and its Id is the playlist.
                SharedResourcesTests.Save();
                Assert.Equal(alice + "Mine", DeviceDb.Rows("ELLELIX_SEST_PLAY_LISTS").Find(r => (int)r["PlayListId"] == first)["pName"]);
                Assert.Equal(first, (int)Assert.Single(DeviceDb.Rows("ELLELIX_SEST_SESSIONS_SOURCES").FindAll(r => (int)r["SessionId"] == session))["Id"]);

                PlaylistUtils.DeletePlaylist(first, session);
                DataTable sources = DbMain.GetTable("ELLELIX_SEST_SESSIONS_SOURCES");
                TestDevice.Until(() => sources.Select("SessionId=" + session).Length == 0);
                Assert.Empty(DbMain.GetTable("ELLELIX_SEST_PLAY_LISTS").Select("PlayListId=" + first));
            }
            finally
            {
                WrapperMain.LogoutWithoutPrompts();
            }
        }
    }
}
