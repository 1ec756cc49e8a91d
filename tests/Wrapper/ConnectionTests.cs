/*
 * Checks that a login aimed at a loopback port with nothing listening first reports that it is
 * connecting. It must then end as an unsuccessful try, leave the wrapper in Login mode and leave
 * no active database.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Wrapper;
using Xunit;

namespace Tests.Wrapper
{
    [Collection("Wrapper")]
    public class ConnectionTests
    {
        [Fact]
        public void UnreachableDeviceFailsTheLogin()
        {
            // A port that was free a moment ago: nothing answers there.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            // Port 0 lets the system pick a free port. The listener is stopped at once, so a
            // connection to that port is refused.
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            WrapperTestLogin login = WrapperTestLogin.Use(true, port);
            WrapperMain.SetMode(DbMode.Login);
            WrapperMain.Login();
            // Login returns before the connection has a result, and this flag shows the attempt is
            // still in progress.
            Assert.True(WrapperMain.m_IsConnecting);
            Stopwatch sw = Stopwatch.StartNew();
            // Waits up to 15 s for the login hook to report an outcome.
            while (login.m_Last == null && sw.ElapsedMilliseconds < 15000)
            {
                WrapperMain.ProcessEvents();
                Thread.Sleep(10);
            }
            Assert.Equal(LoginState.UnsuccesfullTryToLog, login.m_Last);
            Assert.False(WrapperMain.m_IsConnecting);
            Assert.Equal(DbMode.Login, WrapperMain.Mode);
            Assert.Null(DbMain.m_ActDb);
        }
    }
}
