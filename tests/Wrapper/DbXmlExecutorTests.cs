/*
 * Runs XML scripts through DbXmlExecutor over an offline login. One script loops over inserts and
 * sums ids to exercise variables and control flow. The other exports two tables to an XML file,
 * which AddFile reads back. Each test registers its script as a resource and deletes it by the
 * returned id before logging out.
 */
using System;
using System.Data;
using Wrapper;
using Xunit;

namespace Tests.Wrapper
{
    [Collection("Wrapper")]
    public class DbXmlExecutorTests
    {
        /// <summary>
        /// TestAddSessions inserts count rows named name, then adds the SessionId of every row with
        /// that name into total; rows with other names are skipped.
        /// </summary>
        const string Script = @"<Scripts>
  <function Name=""TestAddSessions"" In=""count,name"" Out=""total"">
    <set Var=""i"" Exp=""0""/>
    <set Var=""total"" Exp=""0""/>
    <while Exp=""i &lt; count"">
      <inc Var=""i""/>
      <insert Table=""'ELLELIX_SEST_SESSIONS'"" Var=""row"">
        <col pName=""name""/>
      </insert>
    </while>
    <select Table=""'ELLELIX_SEST_SESSIONS'"" Var=""rows""/>
    <for_each Var=""r"" In=""rows"">
      <if Exp=""r.pName = name"">
        <add Var=""total"" Exp=""r.SessionId""/>
      </if>
    </for_each>
  </function>
</Scripts>";

        [Fact]
        public void ScriptRunsDataFlowAndVariableCommands()
        {
            WrapperTestLogin.Use(false, 6992);
            WrapperMain.Login();
            int id = DbXmlExecutor.AddResource("Test.xml", Script);
            DbXmlTask result = null;
            bool done = false;
            // Arguments after the callback fill the In list in order, here count=3 and
            // name="Script". done is checked right after the call, so the callback must run before
            // Execute returns.
            DbXmlExecutor.Execute("TestAddSessions", task => { done = true; result = task; }, 3m, "Script");

            Assert.True(done);
            Assert.NotNull(result);
            // The asserted 6 is the sum of the SessionIds of the three new rows.
            Assert.Equal(6m, result.GetVar("total", true));
            DataTable t = DbMain.GetTable("ELLELIX_SEST_SESSIONS");
            // Three rows named Script show that the while loop ran count times.
            Assert.Equal(3, t.Select("pName='Script'").Length);

            // A missing parameter fails the run: done gets null.
            done = false;
            DbXmlExecutor.Execute("TestAddSessions", task => { done = true; result = task; }, 3m);
            Assert.True(done);
            Assert.Null(result);
            DbXmlExecutor.DeleteItems(id);
            // Once the resource's items are deleted by its id, its function can no longer be
            // found.
            Assert.Null(DbXmlExecutor.GetFunc("TestAddSessions"));
            WrapperMain.LogoutWithoutPrompts();
        }

        /// <summary>
        /// Writes one row each to DHCP_OPTIONS and FS_FILE and exports them as Options and Files.
        /// The literals cover a string with an escaped quote and a comma, a #b hex byte literal and
        /// a #d date literal. The test expects them back as the text It's 1,5, the bytes 0x0A and
        /// 0xFF, and a date whose first number is the day.
        /// </summary>
        const string ExportScript = @"<Scripts>
  <function Name=""TestExportOptions"" In=""file"">
    <insert Table=""'DHCP_OPTIONS'"" Var=""row"">
      <col Subnet=""1"" ValueStr=""'It\'s 1,5'"" ValueBin=""#b0AFF#""/>
    </insert>
    <insert Table=""'FS_FILE'"" Var=""f"">
      <col Key_CreateTime=""#d3/2/2001 4:05:06#""/>
    </insert>
    <select Table=""'DHCP_OPTIONS'"" Var=""rows""/>
    <select Table=""'FS_FILE'"" Var=""files""/>
    <export_tables_to_xml File=""file"" OverWrite=""true"">
      <table Name=""'Options'"" Rows=""rows"" Columns=""Subnet,ValueStr,ValueBin""/>
      <table Name=""'Files'"" Rows=""files"" Columns=""Key_CreateTime""/>
    </export_tables_to_xml>
  </function>
</Scripts>";

        [Fact]
        public void ExportedTableIsReadBackWithItsTextsAndBytes()
        {
            // GetTempFileName creates the file, so it already exists when the script exports to it
            // with OverWrite set.
            string file = System.IO.Path.GetTempFileName();
            WrapperTestLogin.Use(false, 6992);
            WrapperMain.Login();
            int id = DbXmlExecutor.AddResource("Export.xml", ExportScript);
            Scripts.Run("TestExportOptions", file);
            // AddFile loads each exported table under the file's name plus an underscore and the
            // table's Name, which is how the GetTable lookups below build it.
            int loaded = DbXmlExecutor.AddFile(file);
            DataRow row = DbXmlExecutor.GetTable(System.IO.Path.GetFileName(file) + "_Options").Rows[0];
            Assert.Equal("It's 1,5", row["ValueStr"]);
            Assert.Equal(new byte[] { 0x0A, 0xFF }, row["ValueBin"]);
            Assert.Equal(new DateTime(2001, 2, 3, 4, 5, 6), DbXmlExecutor.GetTable(System.IO.Path.GetFileName(file) + "_Files").Rows[0]["Key_CreateTime"]);
            // The loaded file's items and the script resource are each deleted by the id their add
            // returned.
            DbXmlExecutor.DeleteItems(loaded);
            DbXmlExecutor.DeleteItems(id);
            WrapperMain.LogoutWithoutPrompts();
            System.IO.File.Delete(file);
        }
    }
}
