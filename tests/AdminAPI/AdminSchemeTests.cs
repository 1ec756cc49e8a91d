/*
 * UI tests in the Wrapper collection for three admin screens: the ONVIF scanner wizard, Complex
 * routers and the cause map. Each test runs inside AdminScreensTests.WithAdmin, changes data
 * through a wizard or a grid's context menu, and then reads the resulting rows from DbMain's
 * tables. AddTwice is the shared helper. It opens an admin entry, finds the view of type T and its
 * FastDataGrid, and clicks that grid's COMMON_ADD item twice, pumping messages after each click.
 * The last test loads Lang.ini first, so the cause combo holds readable texts.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AdminAPI;
using AdminAPI.CC.Wizards;
using CommonUtils;
using Wrapper;
using Xunit;

namespace Tests.AdminAPI
{
    /// <summary>The admin screens whose columns and enums the scheme gives.</summary>
    [Collection("Wrapper")]
    public class AdminSchemeTests
    {
        [Fact]
        public void OnvifWizardAddsTheCheckedDeviceAsAStation()
        {
            AdminScreensTests.WithAdmin(admin =>
            {
                DbAccessor accessor = new DbAccessor();
                // Begin and End bracket the insert of the one ONVIF device the wizard will list.
                accessor.Begin(null);
                accessor.Insert("ONVIF_DEVICES", "", new DbColFill("Name", "Gate"), new DbColFill("Address", "10.0.0.5"),
                    new DbColFill("Uri", "http://10.0.0.5/onvif/device_service"));
                accessor.End();
                using (CCOnvifScannerWizard wizard = new CCOnvifScannerWizard())
                {
                    wizard.Show();
                    // Checks the first and only listed device.
                    TestUI.Find<CheckedListBox>(wizard).SetItemChecked(0, true);
                    // Next makes the wizard add the checked device as a station; using then
                    // disposes the wizard.
                    TestUI.Find(wizard, "COMMON_NEXT").PerformClick();
                }
                // The station takes the device's name, and its Contact_pInfo holds the device's
                // Uri.
                Assert.Equal("http://10.0.0.5/onvif/device_service",
                    DbMain.GetTable("CCT_STATIONS").Select("Name='Gate'").Single()["Contact_pInfo"]);
            });
        }

        /// <summary>Clicks the Add item of the grid's context menu of the screen's view of type T twice.</summary>
        static void AddTwice<T>(AdminMainForm admin, string entry) where T : Control
        {
            Control view = TestUI.Find<T>(AdminScreensTests.OpenEntry(admin, entry));
            ToolStripItem add = TestUI.Find<FastDataGrid>(view).ContextMenuStrip.Items.Cast<ToolStripItem>()
                .First(i => (string)i.Tag == "COMMON_ADD");
            add.PerformClick();
            // Pumping lets the first add finish before the second click.
            TestUI.Pump();
            add.PerformClick();
            TestUI.Pump();
        }

        [Fact]
        public void ComplexRouterGetsTwoRecordsInOrder()
        {
            AdminScreensTests.WithAdmin(admin =>
            {
                AddTwice<global::AdminAPI.CC.ComplexRouters.ComplexRouterProp>(admin, "ADMIN_COMPLEX_ROUTERS");
                // Single() checks that the two clicks made one router; its records, sorted by
                // Priority, must be numbered 0 and 1.
                object router = DbMain.GetTable("CCT_COMPLEX_ROUTERS").Select().Single()["Id"];
                DataRow[] records = DbMain.GetTable("CCT_COMPLEX_ROUTERS_RECORDS").Select("ComplexRouterId=" + router, "Priority");
                Assert.Equal(new[] { 0m, 1m }, records.Select(r => (decimal)r["Priority"]).ToArray());
            });
        }

        [Fact]
        public void CauseMapGetsTwoItemsInOrder()
        {
            AdminScreensTests.WithAdmin(admin =>
            {
                AddTwice<global::AdminAPI.CC.Causes.CausesMapProp>(admin, "ADMIN_CAUSES_MAP");
                object map = DbMain.GetTable("CPT_CAUSE_MAP").Select().Single()["Id"];
                DataRow[] items = DbMain.GetTable("CPT_CAUSE_MAP_ITEM").Select("CauseMapId=" + map, "I_Priority");
                Assert.Equal(new[] { 0m, 1m }, items.Select(r => (decimal)r["I_Priority"]).ToArray());
                // The first item carries the cause NORMAL_CALL_CLEARING.
                Assert.Equal("NORMAL_CALL_CLEARING", items[0]["I_CpCause"]);
            });
        }

        [Fact]
        public void CauseMapItemKeepsAChosenQ850Cause()
        {
            // The panel's texts: the cause combo shows them.
            National.LoadLanguages(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lang.ini"));
            AdminScreensTests.WithAdmin(admin =>
            {
                AddTwice<global::AdminAPI.CC.Causes.CausesMapProp>(admin, "ADMIN_CAUSES_MAP");
                FastDataGrid grid = TestUI.Find<FastDataGrid>(TestUI.Find<global::AdminAPI.CC.Causes.CausesMapProp>(admin));
                // The grid has exactly one cause column, of type DbFastDataGridCause.
                FastDataGridItem cause = grid.Items.OfType<global::AdminAPI.CC.Common.DbFastDataGridCause>().Single();
                // Row 1 is the second item the two clicks made.
                DataRow row = grid.GetRow(1);
                // True means editing started, with the grid's combo box as editor.
                Assert.True(cause.BeginEdit(row));
                ComboBox combo = grid.GetComboBox();
                combo.SelectedItem = combo.Items.Cast<object>().Single(i => i.ToString() == "User busy");
                // EndEdit writes the choice back: the row stores the code USER_BUSY and shows the
                // text "User busy".
                cause.EndEdit(row);
                Assert.Equal("USER_BUSY", DbMain.GetTable("CPT_CAUSE_MAP_ITEM").Select("Id=" + row["Id"]).Single()["I_CpCause"]);
                Assert.Equal("User busy", cause.Get(row, false));
            });
        }
    }
}
