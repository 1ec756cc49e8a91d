using System.Collections.Generic;
using System.Data;
using NetSpkDevice;
using NetSpkSharedResources;
using Tests.Libraries;
using Wrapper;
using Xunit;

namespace Tests.Wrapper
{
    [Collection("Wrapper")]
    public class TableLoadTests
    {
        [Fact]
        public void TableReadAfterItsRowsWereSavedHoldsThemOnce()
        {
            // Sessions of other tests go: the insert below takes the key after those of the panel's empty table.
            TestDevice.Start();
            foreach (string table in new[] { "ELLELIX_SEST_SESSIONS", "ELLELIX_SEST_SESSIONS_INFO" })
                foreach (Dictionary<string, object> row in DeviceDb.Rows(table))
                    DeviceDb.Commit(table, DeviceDb.Op.Delete, row);
            TestDevice.LogIn();
            decimal id = 0;
            XmlFunctionsManager.DbXmlTaskDoneDelegate added = e => id = (decimal)e.Task.GetVar("InsertSessionRetID");
            bool deleted = false;
            XmlFunctionsManager.DbXmlTaskDoneDelegate gone = e => deleted = true;
            XmlFunctionsManager.SessionAdded += added;
            XmlFunctionsManager.SessionDeleted += gone;
            try
            {
                XmlFunctionsManager.Initialize();
                // The session tables are not read before the insert.
                XmlFunctionsManager.AddSession("Once");
                TestDevice.Until(() => id != 0);
                SharedResourcesTests.Save();
                // The script's select reads the table from the device: the saved row is there once.
                XmlFunctionsManager.DeleteSession(id);
                TestDevice.Until(() => deleted);
                Assert.Single(DbMain.GetTable("ELLELIX_SEST_SESSIONS").Select("SessionId=" + id, "", DataViewRowState.Deleted));
                SharedResourcesTests.Save();
                Assert.DoesNotContain(DeviceDb.Rows("ELLELIX_SEST_SESSIONS"), r => (int)r["SessionId"] == id);
            }
            finally
            {
                XmlFunctionsManager.SessionAdded -= added;
                XmlFunctionsManager.SessionDeleted -= gone;
                WrapperMain.LogoutWithoutPrompts();
            }
        }
    }
}
