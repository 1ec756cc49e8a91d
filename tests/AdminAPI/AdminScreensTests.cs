using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using AdminAPI;
using AdminAPI.CC.Add;
using AdminAPI.CC.Common;
using CommonUtils;
using Tests.Wrapper;
using Wrapper;
using Xunit;

namespace Tests.AdminAPI
{
    /// <summary>The admin screens' work on an offline database.</summary>
    [Collection("Wrapper")]
    public class AdminScreensTests
    {
        static Form Login()
        {
            WrapperTestLogin.Use(false, 6994);
            WrapperMain.Login();
            Form form = new Form();
            form.Show();
            return form;
        }

        static void Logout(Form form)
        {
            form.Close();
            WrapperMain.LogoutWithoutPrompts();
        }

        [Fact]
        public void BrokerChannelsAreAddedOnTheNextPortAndRemoved()
        {
            Form host = Login();
            try
            {
                // The control panel's start registers the AdminAPI scripts the screens run.
                AdminMain.SetAdminApiResources();
                DbXmlTask result = null;
                DbXmlExecutor.Execute("NewMsgbtChan", t => result = t);
                DbXmlExecutor.Execute("NewMsgbtChan", t => result = t);
                Assert.NotNull(result);
                DataRow[] channels = DbMain.GetTable("MSGBT_CHANNELS").Select("", "Port");
                Assert.Equal(new[] { 6992m, 6993m }, new[] { (decimal)channels[0]["Port"], (decimal)channels[1]["Port"] });

                result = null;
                DbXmlExecutor.Execute("RemoveMsgbtChan", t => result = t, (decimal)channels[0]["Id"]);
                Assert.NotNull(result);
                Assert.Equal(6993m, (decimal)DbMain.GetTable("MSGBT_CHANNELS").Select().Single()["Port"]);
            }
            finally
            {
                Logout(host);
            }
        }
        [Fact]
        public void PortIsAddedWithItsStackAndProtocolRow()
        {
            Form host = Login();
            try
            {
                AdminMain.SetAdminApiResources();
                DbXmlExecutor.Execute("InsertCCPortTypeNoProp", null, "Trunks");
                decimal bri = -1, sip = -1;
                CCAddDbPort add = new CCAddDbPort(new DbAccessor());
                add.InsertPort("ISDN 1", "Trunks", StackType.Bri, null, id => bri = id);
                add.InsertPort("SIP 1", "Trunks", StackType.SipProxy, null, id => sip = id);

                DataRow port = DbMain.GetTable("CCT_PORTS").Select("Id=" + bri)[0];
                Assert.Equal("DSS1", port["StackId"]);
                Assert.Equal(DbMain.GetTable("CCT_PORT_TYPES").Select("Name='Trunks'")[0]["Id"], port["PortTypeId"]);
                Assert.Equal("S0", DbMain.GetTable("DSS1T_CFG").Select("Port=" + bri)[0]["DlCfg_ConfigFlags_Itf"]);
                Assert.Equal("PROXY", DbMain.GetTable("SIP_USER_AGENTS").Select("VirtAddr=" + sip)[0]["Type"]);
            }
            finally
            {
                Logout(host);
            }
        }

        [Fact]
        public void DefaultTimeConditionsAreAddedOnce()
        {
            Form host = Login();
            try
            {
                AdminMain.SetAdminApiResources();
                DbXmlExecutor.Execute("TCInsertDefault", null, false);
                DbXmlExecutor.Execute("TCInsertDefault", null, false);
                DataTable conditions = DbMain.GetTable("DB_TIME_CONDITIONS");
                Assert.Equal(2, conditions.Select().Length);
                DataRow work = DbMain.GetTable("DB_TIME_INTERVALS").Select("CondId=" + conditions.Select("Name='Working hours'")[0]["Id"])[0];
                Assert.True((bool)work["Time_Validity_ON_MONDAY"]);
                Assert.False((bool)work["Time_Validity_ON_SUNDAY"]);
                Assert.Equal(8m, work["Time_Range_HourFrom"]);
            }
            finally
            {
                Logout(host);
            }
        }
    }
}
