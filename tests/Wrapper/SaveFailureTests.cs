/*
 * Checks that a save started without a dialog reports false through its callback when the
 * connection drops after an unsaved session was added.
 */
using Wrapper;
using Xunit;

namespace Tests.Wrapper
{
    [Collection("Wrapper")]
    public class SaveFailureTests
    {
        [Fact]
        public void FailedSaveWithoutDialogCallsBackFalse()
        {
            TestDevice.LogIn();
            try
            {
                TestDevice.AddUnsavedSession("Unsent");
                // The device is not reached: the save's first request fails.
                WrapperExternal.Disconnect();
                // Starts as null, so the wait can tell a callback of false apart from no callback
                // yet.
                bool? saved = null;
                DbMain.SaveWithoutDialogProgress(false, ok => saved = ok);
                TestDevice.Until(() => saved != null);
                Assert.False(saved);
            }
            finally
            {
                WrapperMain.LogoutWithoutPrompts();
            }
        }
    }
}
