/*
 * Tests the voicemail routers wizard. Three users are inserted, the third is unchecked, and Next
 * writes complex-router records. The Complex routers screen then lists rows for Anna and Boris
 * only, each with destination type VOICEMAIL.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using AdminAPI.CC.Wizards;
using CommonUtils;
using Wrapper;
using Xunit;

namespace Tests.AdminAPI
{
    /// <summary>Administration › Voicemail routers.</summary>
    [Collection("Wrapper")]
    public class VoicemailWizardTests
    {
        [Fact]
        public void WizardWritesARecordPerCheckedUserThatComplexRoutersShows()
        {
            AdminScreensTests.WithAdmin(admin =>
            {
                DbAccessor accessor = new DbAccessor();
                accessor.Begin(null);
                foreach (string name in new[] { "Anna", "Boris", "Cyril" })
                    accessor.Insert("CCT_USERS", "", new DbColFill("Name", name));
                accessor.End();
                using (CCRoutersVoicemailWizard wizard = new CCRoutersVoicemailWizard())
                {
                    wizard.Show();
                    // Index 2 is Cyril, the third user inserted; unchecking him leaves two
                    // records.
                    TestUI.Find<CheckedListBox>(wizard).SetItemChecked(2, false);
                    TestUI.Find(wizard, "COMMON_NEXT").PerformClick();
                }
                FastDataGrid grid = TestUI.Find<FastDataGrid>(AdminScreensTests.OpenEntry(admin, "ADMIN_COMPLEX_ROUTERS"));
                FastDataGridItem user = grid.Items.Cast<FastDataGridItem>().Single(i => i.ColumnName == "CmpUser");
                FastDataGridItem dest = grid.Items.Cast<FastDataGridItem>().Single(i => i.ColumnName == "Dest_Id");
                // Joins each row's CmpUser and Dest_Id texts with '|', e.g. "Anna ()|Anna".
                Assert.Equal(new[] { "Anna ()|Anna", "Boris ()|Boris" }, grid.GetRows().Select(r => user.Get(r, false) + "|" + dest.Get(r, false)).ToArray());
                Assert.All(grid.GetRows(), r => Assert.Equal("VOICEMAIL", r["Dest_Type"]));
            });
        }
    }
}
