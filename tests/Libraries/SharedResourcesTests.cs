using System.Collections.Generic;
using System.Data;
using NetSpkDevice;
using NetSpkSharedResources;
using Tests.Wrapper;
using Wrapper;
using Xunit;

namespace Tests.Libraries
{
    /// <summary>
    /// NetSpkSharedResources' public calls as a program that has only this library calls them, online against the device stand-in:
    /// a session, a playlist with files (one for a playlist that does not exist is not added), a file removed, the
    /// session activated through the device (an unknown session is refused by it).
    /// </summary>
    [Collection("Wrapper")]
    public class SharedResourcesTests
    {
        /// <summary>Reads the tables as the screens do before they run scripts.</summary>
        internal static void Read(params string[] tables)
        {
            bool read = false;
            DbAccessor acc = new DbAccessor();
            acc.Begin(delegate { read = true; });
            foreach (string table in tables)
                acc.ReadRows(table);
            acc.End();
            TestDevice.Until(() => read);
        }

        internal static void Save()
        {
            bool? saved = null;
            DbMain.SaveWithoutDialogProgress(false, ok => saved = ok);
            TestDevice.Until(() => saved == true);
        }

        [Fact]
        public void PlaylistFilesAndActivationReachTheDevice()
        {
            TestDevice.LogIn();
            DbXmlTask last = null;
            int done = 0;
            XmlFunctionsManager.DbXmlTaskDoneDelegate got = e => { last = e.Task; done++; };
            XmlFunctionsManager.SessionAdded += got;
            XmlFunctionsManager.PlaylistSourceAdded += got;
            XmlFunctionsManager.Mp3FileAdded += got;
            XmlFunctionsManager.Mp3FileDeleted += got;
            try
            {
                XmlFunctionsManager.Initialize();
                Read("ELLELIX_SEST_SESSIONS", "ELLELIX_SEST_PLAY_LISTS", "ELLELIX_SEST_PLAY_LISTS_FILES", "ELLELIX_SEST_CMDS");
                XmlFunctionsManager.AddSession("Hall");
                TestDevice.Until(() => done == 1);
                decimal session = (decimal)last.GetVar("InsertSessionRetID");
                XmlFunctionsManager.AddPlaylistSource("Jingles");
                TestDevice.Until(() => done == 2);
                decimal playlist = (decimal)last.GetVar("InsertPlayListRet_Id");
                XmlFunctionsManager.AddMp3File(playlist, "a.mp3", 1);
                XmlFunctionsManager.AddMp3File(playlist, "b.mp3", 2);
                XmlFunctionsManager.AddMp3File(playlist + 100, "lost.mp3", 1);
                TestDevice.Until(() => done == 5);
                Save();
                decimal fileA = (decimal)DbMain.GetTable("ELLELIX_SEST_PLAY_LISTS_FILES").Select("pFileName='a.mp3'")[0]["FileId"];
                XmlFunctionsManager.DeleteMp3File(playlist, fileA);
                XmlFunctionsManager.ActivateSession(session);
                XmlFunctionsManager.ActivateSession(session + 100);
                TestDevice.Until(() => done == 6);
                Save();

                List<Dictionary<string, object>> files = DeviceDb.Rows("ELLELIX_SEST_PLAY_LISTS_FILES").FindAll(r => (int)r["PlayListId"] == playlist);
                Assert.Equal("b.mp3", Assert.Single(files)["pFileName"]);
                // The device carries the commands out: the session is active; the unknown one is not found.
                TestDevice.Until(() => ((int)DeviceDb.Rows("ELLELIX_SEST_SESSIONS").Find(r => (int)r["SessionId"] == session)["Flags"] & 1) == 1);
                TestDevice.Until(() => DeviceDb.Rows("ELLELIX_SEST_CMDS").Exists(r => (int)r["CmdPar1"] == session + 100 && (string)r["State"] == "SESSION_NOT_FOUND"));

                // The command table is left empty, as the session command tests of the device expect it.
                foreach (DataRow cmd in DbMain.GetTable("ELLELIX_SEST_CMDS").Select())
                    cmd.Delete();
                Save();
            }
            finally
            {
                XmlFunctionsManager.SessionAdded -= got;
                XmlFunctionsManager.PlaylistSourceAdded -= got;
                XmlFunctionsManager.Mp3FileAdded -= got;
                XmlFunctionsManager.Mp3FileDeleted -= got;
                WrapperMain.LogoutWithoutPrompts();
            }
        }
    }
}
