using System.Windows.Forms;
using AdminAPI;
using NetSpkDevice;
using Tests.Wrapper;
using Wrapper;
using Xunit;

namespace Tests.AdminAPI
{
    [Collection("Wrapper")]
    public class RestartAfterSaveTests
    {
        [Fact]
        public void RestartQuestionFollowsTheSaveOfChanges()
        {
            // The device takes logins again at once, for the tests after this one.
            DeviceCti.RebootMilliseconds = 0;
            TestDevice.OverMainForm(delegate
            {
                TestDevice.AddUnsavedSession("Before restart");
                // Administration › Restart device: "Save the changes?" Yes, then the restart question Yes.
                TestUI.Answer(typeof(DbSaveChanges), DialogResult.Yes);
                Timer yes = TestUI.Answer(typeof(DbYesNoForm), DialogResult.Yes);
                AdminMain.RestartPbxDialog("RESET_PBX_CAPTION_QUERY", "RESET_PBX_TEXT_QUERY");
                yes.Dispose();
                // The device restarts: the panel is back on the login page.
                TestDevice.Until(() => WrapperMain.Mode == DbMode.Login);
                // The device restarts 200 ms after its answer: the tests after this one log in after the restart.
                bool restarted = false;
                DeviceServer.After(400, () => restarted = true);
                TestDevice.Until(() => restarted);
            });
        }
    }
}
