/*
 * Tests that run AdminAPI script functions by name and then check the tables they change. Each
 * test logs in through Login, which shows a host form, registers the scripts and records the
 * current debug-output position in s_Start. Errors then reports only the lines written after that
 * point, so an empty string means the test's own steps wrote no output. Tests add rows with
 * DbAccessor's Begin/Insert/End, run scripts through DbXmlExecutor.Execute, read tables back with
 * Rows, and call Logout in a finally block so the next test in the "Wrapper" collection starts
 * logged out.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AdminAPI;
using AdminAPI.CC.Add;
using AdminAPI.CC.Common;
using AdminAPI.CC.Wizards;
using AdminAPI.CC.Xml;
using AdminAPI.Misc.Security;
using AdminAPI.Misc.TimeConditions;
using CommonUtils;
using Tests.Wrapper;
using Wrapper;
using Xunit;

namespace Tests.AdminAPI
{
    /// <summary>The AdminAPI script functions, run by their callers' code on an offline database.</summary>
    [Collection("Wrapper")]
    public class AdminScriptsTests
    {
        /// <summary>
        /// Logs in and shows an empty form for the test's run. s_Start is taken after the scripts
        /// are registered, so any output from registering does not count against the test.
        /// </summary>
        static Form Login()
        {
            WrapperTestLogin.Use(false, 6994);
            WrapperMain.Login();
            Form form = new Form();
            form.Show();
            // The control panel's start registers the AdminAPI scripts.
            AdminMain.SetAdminApiResources();
            // If this were taken before SetAdminApiResources, Errors would also return the
            // registration's lines and the Errors() == "" checks could fail for reasons unrelated
            // to the test.
            s_Start = WrapperMain.DebugLineCount;
            return form;
        }

        /// <summary>
        /// Closes the host form before logging out, so the form does not outlive the session it was
        /// shown for.
        /// </summary>
        static void Logout(Form form)
        {
            form.Close();
            WrapperMain.LogoutWithoutPrompts();
        }

        /// <summary>
        /// The filter uses DataTable expression syntax: an empty filter returns every row, and
        /// string literals use single quotes with an apostrophe doubled, as in the company profile
        /// test.
        /// </summary>
        static DataRow[] Rows(string table, string filter = "")
        {
            return DbMain.GetTable(table).Select(filter);
        }

        /// <summary>
        /// Each call runs its own Begin/End pair and returns the new row's Id, read from the
        /// accessor's last inserted row; the cast expects Id to be a decimal.
        /// </summary>
        static decimal Insert(string table, params DbColFill[] fills)
        {
            DbAccessor accessor = new DbAccessor();
            accessor.Begin();
            accessor.Insert(table, "", fills);
            accessor.End();
            return (decimal)accessor.m_LastInserted["Id"];
        }

        /// <summary>
        /// Static and shared by every test in the class; each Login resets it.
        /// </summary>
        static int s_Start;
        /// <summary>
        /// Returns every debug line since s_Start as "type: text", not only errors. The tests pass
        /// the same string as the assertion message, so a failure shows the lines that were
        /// written.
        /// </summary>
        static string Errors()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = s_Start; i < WrapperMain.DebugLineCount; i++)
            {
                WrapperOutputType type;
                string text = WrapperMain.GetDebugLine(i, out type);
                sb.AppendLine(type + ": " + text);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Gives the test access to the wizard's Finish, so the setup runs without showing the
        /// wizard.
        /// </summary>
        class Wizard : TWizard
        {
            public bool RunFinish() { return Finish(); }
        }

        [Fact]
        public void SetupWizardWritesTheDestinationTheNumberLengthAndTheDefaults()
        {
            Form host = Login();
            try
            {
                // The PBX's CCT_GLOBAL row, as the wizard finds it on a database made by the PBX.
                DbAccessor accessor = new DbAccessor();
                accessor.Begin();
                accessor.Insert("CCT_GLOBAL", "0");
                accessor.End();
                Wizard wizard = new Wizard();
                Assert.True(wizard.RunFinish());
                Assert.True(Errors() == "", Errors());
                // Single requires exactly one CCT_GLOBAL row, so the wizard must fill the row
                // inserted above rather than add a second one.
                DataRow global = Rows("CCT_GLOBAL").Single();
                // The first destination of LOCATIONS.
                Assert.Equal(5m, global["DefaultLanguageId"]);
                Assert.Equal("420", global["InternationalNumber"]);
                Assert.Equal("+", global["InternationalPrefix_1_"]);
                Assert.Equal(3m, global["InternalLength"]);
                // Apart from the global row, the wizard also leaves two time conditions.
                Assert.Equal(2, Rows("DB_TIME_CONDITIONS").Length);

                // The import's longest internal number sets the length; none (0) keeps it.
                DbXmlExecutor.Execute("CCSetInternalLength", null, 4m);
                DbXmlExecutor.Execute("CCSetInternalLength", null, 0m);
                Assert.Equal(4m, global["InternalLength"]);
            }
            finally
            {
                Logout(host);
            }
        }

        [Fact]
        public void MissingLoginsAreMadeFromTheUsersNames()
        {
            Form host = Login();
            try
            {
                // The three users share no group (GroupId -1). Anna and the third user have names
                // that differ only by a space and diacritics.
                decimal anna = Insert("CCT_USERS", new DbColFill("Name", "Anna M. Nováková"), new DbColFill("GroupId", -1m));
                decimal bob = Insert("CCT_USERS", new DbColFill("Name", "Bob"), new DbColFill("GroupId", -1m));
                decimal other = Insert("CCT_USERS", new DbColFill("Name", "Anna M.Novakova"), new DbColFill("GroupId", -1m));
                // Bob already has a login before the script runs, so the script must leave it
                // alone.
                DbXmlExecutor.Execute("InsertLogin", null, "bobby", "MANAGER", bob, "USER", false);

                DbXmlTask done = null;
                UserRightsList.UserLogin users = new UserRightsList.UserLogin();
                // The callback sets done. The NotNull check runs without pumping messages, so the
                // script must finish before Execute returns.
                DbXmlExecutor.Execute("GetMissingLogins", t => done = t, users);
                Assert.True(Errors() == "", Errors());
                Assert.NotNull(done);
                Assert.Equal(2m, users.Length);
                // Anna's login is her name in lower case, with the space, the dot and the
                // diacritics removed: "Anna M. Nováková" becomes "annamnovakova". The third user's
                // name gives the same string.
                DataRow login = Rows("SEC_LOGINS", "ParentSid_Id=" + anna).Single();
                Assert.Equal("annamnovakova", login["UserName_Login"]);
                Assert.Equal("USER", login["Role"]);
                // Bob keeps his login; the second Anna would get a login already in use and gets none.
                Assert.Equal("bobby", Rows("SEC_LOGINS", "ParentSid_Id=" + bob).Single()["UserName_Login"]);
                Assert.Empty(Rows("SEC_LOGINS", "ParentSid_Id=" + other));
            }
            finally
            {
                Logout(host);
            }
        }

        [Fact]
        public void RightsOfAUserWithOnlyTheReadEntryGetTheWriteEntry()
        {
            Form host = Login();
            try
            {
                // The first call makes entries for AccessKey 0 and 1. Single then requires exactly
                // one row for key 1, and deleting it leaves only the key 0 entry with mask 3.
                DbXmlExecutor.Execute("InsertRights", null, 5m, 3m, 3m, 0m, 0m);
                DbAccessor accessor = new DbAccessor();
                accessor.Begin();
                accessor.Delete(Rows("SEC_RIGHTS", "AccessKey_Oid_Id=1").Single());
                accessor.End();

                // Although this call passes 0 where the first call passed 3, the existing key 0
                // row keeps mask 3, and the missing key 1 row is added with mask 2.
                DbXmlExecutor.Execute("InsertRights", null, 5m, 0m, 2m, 0m, 0m);
                Assert.True(Errors() == "", Errors());
                // The read entry that exists is kept, the missing write entry is made.
                Assert.Equal(3m, Rows("SEC_RIGHTS", "AccessKey_Oid_Id=0").Single()["AccessMask_Allowed"]);
                Assert.Equal(2m, Rows("SEC_RIGHTS", "AccessKey_Oid_Id=1").Single()["AccessMask_Allowed"]);
            }
            finally
            {
                Logout(host);
            }
        }

        [Fact]
        public void LoginWithPasswordIsDeletedWithItsPassword()
        {
            Form host = Login();
            try
            {
                decimal user = Insert("CCT_USERS", new DbColFill("Name", "Eva"), new DbColFill("GroupId", -1m));
                DbXmlExecutor.Execute("InsertLoginAndPasswd", null, "eva", "USER", user, "secret", "USER", false);
                DataRow login = Rows("SEC_LOGINS").Single();
                // The login points to its password row through PasswId, and the password is stored
                // as the text that was given.
                DataRow password = Rows("SEC_PASSWORDS", "Id=" + login["PasswId"]).Single();
                Assert.Equal("secret", password["Text"].ToString());

                // Deleting by the login's Id also removes the password row it points to, which
                // leaves both tables empty.
                DbXmlExecutor.Execute("DeleteLogin", null, (decimal)login["Id"]);
                Assert.Empty(Rows("SEC_LOGINS"));
                Assert.Empty(Rows("SEC_PASSWORDS"));
            }
            finally
            {
                Logout(host);
            }
        }

        [Fact]
        public void HolidaysOfACountryAreAddedWithThisYearsEaster()
        {
            Form host = Login();
            try
            {
                HolidayList list = new HolidayList();
                CCInitXmlProfile profile = new CCInitXmlProfile("CCInitHolidaysProfile");
                // With no choice made, the profile's selection is the CZ holiday set.
                Assert.Equal("CCInitHolidaysCZ", (string)profile.comboBox1);
                // Puts the profile into HolidayList's private m_Init, as if it had been picked in
                // the dialog. If the field is renamed, GetField returns null and SetValue throws.
                typeof(HolidayList).GetField("m_Init", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(list, profile);
                list.initDone(null);

                DataRow[] holidays = Rows("DB_HOLIDAYS");
                Assert.Equal(13, holidays.Length);
                // Easter Monday is Easter Sunday of the current year plus one day. The row stores
                // year 0 together with that month and day.
                DateTime monday = global::CommonUtils.Utils.ComputeEasterDate(DateTime.Now.Year).AddDays(1);
                DataRow easter = holidays.Single(r => (string)r["Name"] == "Easter Monday");
                Assert.Equal(new object[] { 0m, (decimal)monday.Month, (decimal)monday.Day },
                    new[] { easter["Time_Year"], easter["Time_Month"], easter["Time_Day"] });

                // Removes every holiday row, including the 13 that were just added.
                DbXmlExecutor.Execute("RemoveHolidays", null);
                Assert.Empty(Rows("DB_HOLIDAYS"));
            }
            finally
            {
                Logout(host);
            }
        }

        [Fact]
        public void CopiedPortTakesTheSourcesSettingsUnderItsOwnName()
        {
            Form host = Login();
            try
            {
                DbXmlExecutor.Execute("InsertCCPortTypeNoProp", null, "Trunks");
                CCAddDbPort add = new CCAddDbPort(new DbAccessor());
                // Both ids start at -1 and are set by InsertPort's callbacks. If a callback did
                // not run before the next line, the Id=-1 lookup would find no row and [0] would
                // throw.
                decimal src = -1, dst = -1;
                add.InsertPort("ISDN 1", "Trunks", StackType.Pri, null, id => src = id);
                DataRow source = Rows("CCT_PORTS", "Id=" + src)[0];
                // The source port's values are set directly on the DataRow, without an accessor,
                // so that the copy has non-default values to take.
                source["Pars_Cac"] = 5m;
                source["PropertiesId"] = 9m;
                Rows("DSS1T_CFG", "Id=" + src)[0]["DlCfg_ConfigFlags_Nt"] = true;

                add.InsertPort("ISDN 2", "Trunks", StackType.Pri, null, id => dst = id);
                DbXmlExecutor.Execute("CCCopyVirtPort", null, src, dst);

                DataRow copy = Rows("CCT_PORTS", "Id=" + dst)[0];
                // The copy keeps its own name, takes Pars_Cac 5 from the source and gets
                // PropertiesId -1 instead of the source's 9.
                Assert.Equal(new object[] { "ISDN 2", 5m, -1m }, new[] { copy["Name"], copy["Pars_Cac"], copy["PropertiesId"] });
                DataRow cfg = Rows("DSS1T_CFG", "Id=" + dst)[0];
                Assert.Equal(true, cfg["DlCfg_ConfigFlags_Nt"]);
                // The copied DSS1T_CFG row takes the source's flag but refers to the destination
                // port.
                Assert.Equal(dst, cfg["Port"]);
            }
            finally
            {
                Logout(host);
            }
        }
        [Fact]
        public void CreditsFollowTheCreditNamesOfTheTariff()
        {
            Form host = Login();
            try
            {
                decimal tarif = Insert("AOCT_TARIF_NAMES", new DbColFill("Name", "Standard"));
                DbAccessor accessor = new DbAccessor();
                accessor.Begin();
                accessor.Insert("AOCT_CREDIT_NAMES", "", new DbColFill("TarifNameId", tarif), new DbColFill("CreditName", "Calls"));
                accessor.End();

                // CreditsMain's "Create" for port 7, then CreditNamesList adds a name to the tariff.
                DbXmlExecutor.Execute("CreateCredits", null, "PORT", 7m, tarif);
                accessor.Begin();
                accessor.Insert("AOCT_CREDIT_NAMES", "", new DbColFill("TarifNameId", tarif), new DbColFill("CreditName", "SMS"));
                accessor.End();
                // The accessor's last inserted row is now the SMS name, and its key is read from
                // CreditId rather than from Id.
                decimal sms = (decimal)accessor.m_LastInserted["CreditId"];
                // Adds the SMS credit for objects that already use the tariff, which raises port 7
                // to two credits.
                DbXmlExecutor.Execute("CreateCreditName", null, tarif, sms, "All the time");
                Assert.True(Errors() == "", Errors());

                DataRow[] credits = Rows("AOCT_CREDITS", "ObjType='PORT' AND ObjId=7");
                Assert.Equal(2, credits.Length);
                // The first credit's LimitSec is -1.
                Assert.Equal(-1m, credits[0]["LimitSec"]);
                Assert.Equal(tarif, Rows("AOCT_CREDIT_OBJS", "ObjId=7").Single()["TarifNameId"]);

                // Removes the SMS credit and its name and leaves the Calls pair. DeleteCredits
                // then clears port 7's credits and its tariff link.
                DbXmlExecutor.Execute("DeleteCreditName", null, tarif, sms);
                Assert.Single(Rows("AOCT_CREDITS"));
                Assert.Single(Rows("AOCT_CREDIT_NAMES"));
                DbXmlExecutor.Execute("DeleteCredits", null, "PORT", 7m);
                Assert.Empty(Rows("AOCT_CREDITS"));
                Assert.Empty(Rows("AOCT_CREDIT_OBJS"));
            }
            finally
            {
                Logout(host);
            }
        }
        [Fact]
        public void DefaultStoragesAreCreatedOnlyOnAPbxWithout()
        {
            Form host = Login();
            try
            {
                bool done = false;
                // On an empty database this runs the callback and creates 10 storages, one of them
                // for VOICEMAIL.
                new global::SwDataAccess.CdriDefaults(new DbAccessor()).Default(() => done = true);
                Assert.True(done);
                Assert.Equal(10, Rows("FS_LOGICAL_STORAGE").Length);
                Assert.Single(Rows("FS_LOGICAL_STORAGE", "Service='VOICEMAIL'"));

                // A second run with a null callback is accepted and adds nothing, because the
                // storages already exist.
                new global::SwDataAccess.CdriDefaults(new DbAccessor()).Default(null);
                Assert.Equal(10, Rows("FS_LOGICAL_STORAGE").Length);
            }
            finally
            {
                Logout(host);
            }
        }

        [Theory]
        [InlineData(CompanyProfileImport.Format.XML, ".xml")]
        [InlineData(CompanyProfileImport.Format.CSV, ".csv")]
        public void ExportedCompanyProfileIsImportedIntoAnEmptyDatabase(CompanyProfileImport.Format format, string extension)
        {
            // A unique temp name, so parallel or repeated runs do not share a file.
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "cp_" + Guid.NewGuid().ToString("N") + extension);
            // A file of the same name with the other extension, which the import leaves as it is.
            string other = System.IO.Path.ChangeExtension(file, extension == ".csv" ? ".xml" : ".csv");
            // The import must leave this file's text "kept" unchanged.
            System.IO.File.WriteAllText(other, "kept");
            Form host = Login();
            try
            {
                decimal firm = Insert("CCT_GROUPS", new DbColFill("Name", "Firm"), new DbColFill("GroupId", -1m));
                // A quote, an apostrophe, an ampersand and a backslash come back as they were.
                decimal sales = Insert("CCT_GROUPS", new DbColFill("Name", "Sales \"O'Neil\" & Co\\"), new DbColFill("GroupId", firm));
                decimal eva = Insert("CCT_USERS", new DbColFill("Name", "Eva O'Neil"), new DbColFill("GroupId", sales));
                // Gives Eva a login with the same arguments that InsertLogin takes in the logins
                // test.
                Scripts.Run("InsertLogin", "eva", "MANAGER", eva, "USER", false);
                TextBox result = new TextBox();
                new CompanyProfileImport(result).Export(file, format);
                // The export fills the TextBox when it ends. The loop pumps messages at most 50
                // times while the box stays empty.
                for (int i = 0; i < 50 && result.Text == ""; i++) TestUI.Pump();
                Assert.True(Errors() == "", Errors());
            }
            finally
            {
                Logout(host);
            }
            // The second login starts the empty database that the test's name refers to, and the
            // import has to rebuild the groups, the user and the login into it.
            host = Login();
            try
            {
                string[] done = null;
                new CompanyProfileImport(new TextBox()).Import(false, false, file, m => done = m);
                for (int i = 0; i < 50 && done == null; i++) TestUI.Pump();
                Assert.True(Errors() == "", Errors());
                Assert.NotNull(done);
                // The apostrophe is doubled for the filter's single-quoted literal, while the
                // double quotes need no escape there.
                DataRow sales = Rows("CCT_GROUPS", "Name='Sales \"O''Neil\" & Co\\'").Single();
                Assert.Equal("Firm", Rows("CCT_GROUPS", "Id=" + sales["GroupId"]).Single()["Name"]);
                DataRow eva = Rows("CCT_USERS", "Name='Eva O''Neil'").Single();
                Assert.Equal(sales["Id"], eva["GroupId"]);
                Assert.Equal("MANAGER", Rows("SEC_LOGINS", "UserName_Login='eva'").Single()["Role"]);
                Assert.Equal("kept", System.IO.File.ReadAllText(other));
            }
            finally
            {
                Logout(host);
                // File.Delete does not throw for a missing file, so cleanup still works if the
                // export never wrote it.
                System.IO.File.Delete(file);
                System.IO.File.Delete(other);
            }
        }

        [Fact]
        public void CompanyProfileThatDoesNotParseIsToldAsAWrongFile()
        {
            // As the export wrote an ampersand before it was escaped.
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "cp_" + Guid.NewGuid().ToString("N") + ".xml");
            // The unescaped & inside the attribute makes the XML fail to parse.
            System.IO.File.WriteAllText(file, "<root><table Name=\"CompanyProfile\" Fields=\"Name,SIP\" Default=\"'',''\"><rec Rec=\"'A & B',''\"/></table></root>");
            try
            {
                TextBox result = new TextBox();
                // Runs without a login. Import returns false and writes the localized message, so
                // the check does not depend on the current language.
                Assert.False(new CompanyProfileImport(result).Import(false, false, file, null));
                Assert.Equal(National.GetText("IMPORT_CP_WRONGFILEFORMAT"), result.Text);
            }
            finally
            {
                System.IO.File.Delete(file);
            }
        }

        [Fact]
        public void GsmNetworkIsNamedWithItsCountry()
        {
            // Needs only the registered resources, not a login, to read the two tables by name.
            AdminMain.SetAdminApiResources();
            DbXmlTable locations = (DbXmlTable)DbXmlExecutor.GetTable("LOCATIONS");
            DbXmlTable nets = (DbXmlTable)DbXmlExecutor.GetTable("GSM_NET_CODE");
            // For a network that has a name, the result is that name followed by the country in
            // brackets.
            Assert.Equal("Vodafone [CZ]", global::AdminAPI.PS.GSM.GsmUtils.GetNetNameWithArea(23003m, locations, nets));
            // An unknown network of a known country: the country and the network number.
            Assert.Equal("SK-09", global::AdminAPI.PS.GSM.GsmUtils.GetNetNameWithArea(23109m, locations, nets));
        }
    }
}
