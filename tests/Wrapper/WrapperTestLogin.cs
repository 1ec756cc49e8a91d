/*
 * Test doubles for the wrapper's login and script layer. Use builds a login whose chosen device
 * keeps its database in a fresh temporary folder and connects to a local port. It installs that
 * login and a test app storage in the static WrapperMain fields, so it must run before
 * WrapperMain.Login. Scripts.Run executes a named script function and fails the test, with the
 * function name as the message, when its callback never delivered a task.
 */
using System;
using System.IO;
using CommonUtils;
using Wrapper;
using Xunit;

namespace Tests.Wrapper
{
    /// <summary>Login page for the tests: picks a device whose database lives in a temporary folder.</summary>
    class WrapperTestLogin : ILogin
    {
        /// <summary>
        /// Holds the last state passed to LoginInfoEvent; the other ILogin callbacks do nothing.
        /// </summary>
        public LoginState? m_Last;

        public void Init() { }
        public void Logged() { }
        public void Exit() { }
        public void AuthenticationFailed() { }
        public void OnDevicesImported() { }
        public void LoginInfoEvent(LoginState state, object value) { m_Last = state; }
        public DevicePref ChosenDevice { get; set; }
        public DeviceConnection ChosenDeviceConnection { get; set; }
        public bool ChosenIsOnline { get; set; }
        public bool RememberPasswordFromAuth { get; set; }

        public static WrapperTestLogin Use(bool online, int port)
        {
            // A new GUID on every call gives each call a different folder name.
            string dir = Path.Combine(Path.GetTempPath(), "wrapper_" + Guid.NewGuid().ToString("N"));
            WrapperTestLogin login = new WrapperTestLogin();
            login.ChosenDevice = DeviceStorage.GetDefaultDevice("Test", dir);
            login.ChosenDeviceConnection = DeviceStorage.GetDefaultConnection("Test", port, "127.0.0.1");
            login.ChosenIsOnline = online;
            WrapperMain.m_AppStorage = new AppStorage("NetSpkTests", "Wrapper");
            WrapperMain.ILogin = login;
            return login;
        }
    }

    static class Scripts
    {
        /// <summary>Runs a script function on the open database; the task it ends with (it must end).</summary>
        public static DbXmlTask Run(string function, params object[] pars)
        {
            DbXmlTask result = null;
            DbXmlExecutor.Execute(function, task => result = task, pars);
            Assert.True(result != null, function);
            return result;
        }
    }
}
