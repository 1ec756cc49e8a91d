using System.Data;
using Wrapper;
using Xunit;

namespace Tests.Wrapper
{
    [Collection("Wrapper")]
    public class DbXmlExecutorTests
    {
        /// <summary>
        /// Inserts count sessions called name, then sums the SessionId of those rows into total.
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
            // The asserts follow at once, so the callback has run before Execute returns.
            DbXmlExecutor.Execute("TestAddSessions", task => { done = true; result = task; }, 3m, "Script");

            Assert.True(done);
            Assert.NotNull(result);
            // The fresh temporary database gives the three sessions ids 1, 2 and 3, so total = 1 +
            // 2 + 3 = 6.
            Assert.Equal(6m, result.GetVar("total", true));
            DataTable t = DbMain.GetTable("ELLELIX_SEST_SESSIONS");
            Assert.Equal(3, t.Select("pName='Script'").Length);

            // A missing parameter fails the run: done gets null.
            done = false;
            DbXmlExecutor.Execute("TestAddSessions", task => { done = true; result = task; }, 3m);
            Assert.True(done);
            Assert.Null(result);
            // Deleting the resource also removes its function.
            DbXmlExecutor.DeleteItems(id);
            Assert.Null(DbXmlExecutor.GetFunc("TestAddSessions"));
            WrapperMain.LogoutWithoutPrompts();
        }
    }
}
