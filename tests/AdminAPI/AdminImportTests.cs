/*
 * Tests database export and import as the administration menu runs them, plus the XML table writer
 * and reader beneath them. The first test logs in offline and drives each modal dialog with a
 * WinForms timer: the timer starts before the call that shows the dialog, and its Tick runs inside
 * that dialog's message loop. The tick finds the open form, fills it, clicks its button and
 * disposes itself so that it acts once. Each test removes its temp file, and the logged-in test
 * logs out in finally.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AdminAPI;
using AdminAPI.CC.Wizards;
using CommonUtils;
using Tests.Wrapper;
using Wrapper;
using Xunit;

namespace Tests.AdminAPI
{
    /// <summary>Administration › Export database… and Import database… as the menu runs them, on an offline database.</summary>
    [Collection("Wrapper")]
    public class AdminImportTests
    {
        [Fact]
        public void ExportedDatabaseIsImportedWithTheChosenRules()
        {
            string file = Path.Combine(Path.GetTempPath(), "db_" + Guid.NewGuid().ToString("N") + ".xml");
            // The panel's texts: the export sets its dialog's filter from them.
            National.LoadLanguages(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lang.ini"));
            WrapperTestLogin.Use(false, 6994);
            WrapperMain.Login();
            Form host = new Form();
            host.Show();
            try
            {
                AdminMain.SetAdminApiResources();
                DbAccessor accessor = new DbAccessor();
                accessor.Insert("CCT_GROUPS", "", new DbColFill("Name", "Sales"), new DbColFill("GroupId", -1m));
                DbMain.Save(false);
                DataRow group = DbMain.GetTable("CCT_GROUPS").Select().Single();

                // Yes to the question, the file typed into the save dialog, OK to the message.
                TestUI.Answer(typeof(DbYesNoForm), DialogResult.Yes);
                // Started before ExportDb because its Tick can only run while the dialog that
                // ExportDb shows is pumping messages; the assertion after ExportDb relies on the
                // file being written before it returns.
                Timer save = new Timer { Interval = 50 };
                save.Tick += delegate
                {
                    foreach (Form f in Application.OpenForms)
                        if (f.GetType().DeclaringType == typeof(CommonDialog))
                        {
                            // Disposed first, so a later tick during the nested Save and
                            // message-box loops cannot act on the dialog a second time.
                            save.Dispose();
                            TestUI.AllControls(f).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                            TestUI.AllControls(f).OfType<Button>().First(b => b.Text == "Save").PerformClick();
                            TestUI.Answer(TestUI.MessageBoxForm, DialogResult.OK);
                            return;
                        }
                };
                save.Start();
                AdminMain.ExportDb(new SaveFileDialog());
                Assert.True(File.Exists(file));

                // Changed in memory only and not saved, so the assertions below can see Sales only
                // if the import brought it back from the file.
                group["Name"] = "Support";
                Timer import = new Timer { Interval = 50 };
                import.Tick += delegate
                {
                    foreach (Form f in Application.OpenForms)
                        if (f is DbCopyDialog)
                        {
                            import.Dispose();
                            TestUI.Find<TextBox>(f).Text = file;
                            ((Button)f.AcceptButton).PerformClick();
                            return;
                        }
                };
                import.Start();
                AdminMain.ImportDb();
                // Checked twice: here, right after ImportDb, and again after Save, logout and a
                // new login, which shows that the imported row was stored and not just loaded.
                Assert.Equal("Sales", DbMain.GetTable("CCT_GROUPS").Select().Single()["Name"]);
                DbMain.Save(false);
                WrapperMain.LogoutWithoutPrompts();
                WrapperMain.Login();
                Assert.Equal("Sales", DbMain.GetTable("CCT_GROUPS").Select().Single()["Name"]);
            }
            finally
            {
                host.Close();
                WrapperMain.LogoutWithoutPrompts();
                File.Delete(file);
            }
        }

        [Fact]
        public void ExportedTableIsReadBackWithItsTextsAndBytes()
        {
            string file = Path.GetTempFileName();
            DataTable table = new DataTable("Numbers");
            // The columns are typed object, so each value comes back as whatever type the XML
            // reader gives it; the assertions check that text, bytes and date keep both type and
            // value.
            table.Columns.Add("Name", typeof(object));
            table.Columns.Add("Key", typeof(object));
            table.Columns.Add("Since", typeof(object));
            table.Rows.Add("O'Neil, 2", new byte[] { 0x0A, 0xFF }, new DateTime(2001, 2, 3, 4, 5, 6));
            Assert.True(global::AdminAPI.CC.Add.CSVXMLExport.WriteDataTableToXMLFile(table, file));
            int loaded = DbXmlExecutor.AddFile(Path.GetDirectoryName(file), Path.GetFileName(file));
            DataRow row = DbXmlExecutor.GetTable("Numbers").Rows[0];
            // The row is read first, then the table is unloaded and the file deleted before any
            // assertion, so a failing assertion leaves nothing loaded or on disk.
            DbXmlExecutor.DeleteItems(loaded);
            File.Delete(file);
            Assert.Equal("O'Neil, 2", row["Name"]);
            Assert.Equal(new byte[] { 0x0A, 0xFF }, row["Key"]);
            Assert.Equal(new DateTime(2001, 2, 3, 4, 5, 6), row["Since"]);
        }

        [Fact]
        public void ExportThatCannotWriteItsFileSaysSo()
        {
            // The message box answered OK; the timer ends with its answer.
            Timer ok = TestUI.Answer(TestUI.MessageBoxForm, DialogResult.OK);
            // The file in a folder that does not exist.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "numbers.xml");
            new global::AdminAPI.CC.Add.CSVXMLExport("Numbers", new global::AdminAPI.CC.Add.ColumnMappingCollection(), global::AdminAPI.CC.Add.CSVXMLExport.Format.XML, file).ExecuteDone(null);
            // A timer that is still enabled means no message box was answered; the flag is read
            // before Dispose so that it reflects only the answer.
            bool told = !ok.Enabled;
            ok.Dispose();
            Assert.True(told);
        }
    }
}
