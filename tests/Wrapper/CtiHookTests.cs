/*
 * Checks that two subscriptions to station 21 share one CtiHook. After the first unsubscribes, the
 * same hook is still found and its Id is still in CtiWrapper.Trans. The Id leaves Trans only after
 * the second one unsubscribes.
 */
using Wrapper;
using Xunit;

namespace Tests.Wrapper
{
    [Collection("Wrapper")]
    public class CtiHookTests
    {
        [Fact]
        public void SubscriptionsToOneStationShareItsHook()
        {
            TestDevice.LogIn();
            CtiHelper helper = new CtiHelper();
            try
            {
                CtiHookObjectProxy first = helper.HookObject(CtiObjectType.Station, 21);
                CtiHookObjectProxy second = helper.HookObject(CtiObjectType.Station, 21);
                CtiHook hook = CtiHook.Lookup(CtiObjectType.Station, 21);
                Assert.NotNull(hook);
                first.Unsubscribe();
                // The other subscription's hook stays: found, and its answers still reach it.
                Assert.Same(hook, CtiHook.Lookup(CtiObjectType.Station, 21));
                Assert.True(CtiWrapper.Trans.ContainsKey(hook.Id));
                second.Unsubscribe();
                Assert.False(CtiWrapper.Trans.ContainsKey(hook.Id));
            }
            finally
            {
                // The helper is disposed before logout, and this runs even when an assert fails.
                helper.Dispose();
                WrapperMain.LogoutWithoutPrompts();
            }
        }
    }
}
