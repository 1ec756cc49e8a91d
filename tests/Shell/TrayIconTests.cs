/*
 * Checks two parts of the tray icon program. Its style comes from an assembly whose file ends in
 * Style.dll and names a service and its file. A second SetUniqueInstance with the same name is
 * refused while the first runs. ProbeForm's static fields tell the test when the first instance's
 * form is up and let the test close it.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using ApplicationStyle;
using Xunit;

namespace Tests.Shell
{
    [Collection("WinForms")]
    public class TrayIconTests
    {
        [Fact]
        public void StyleIsLoadedFromStyleDllBesideTheProgram()
        {
            ITrayIconApplicationStyle style = NetSpkTrayIcon.MainForm.Style;

            Assert.NotNull(style);
            Assert.EndsWith("Style.dll", style.GetType().Assembly.Location);
            Assert.False(string.IsNullOrEmpty(style.Settings["ServiceName"] as string));
            Assert.False(string.IsNullOrEmpty(style.Settings["ServiceFilename"] as string));
        }

        /// <summary>Shows itself and tells the test it runs.</summary>
        public class ProbeForm : Form
        {
            public static ProbeForm s_Running;
            public static ManualResetEvent s_Shown = new ManualResetEvent(false);

            protected override void OnShown(EventArgs e)
            {
                base.OnShown(e);
                s_Running = this;
                s_Shown.Set();
            }
        }

        [Fact]
        public void SecondInstanceIsRefusedWhileTheFirstRuns()
        {
            // A fresh GUID in the name keeps this instance apart from any other run or test.
            string name = "ShellTest" + Guid.NewGuid().ToString("N");
            bool first = false;
            Thread thread = new Thread(() => first = WinUtils.UniqueProgramInstance.SetUniqueInstance(name, false, false, typeof(ProbeForm)));
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(ProbeForm.s_Shown.WaitOne(10000));

            Assert.False(WinUtils.UniqueProgramInstance.SetUniqueInstance(name, false, false, typeof(ProbeForm)));

            // Close has to run on the form's own thread, hence Invoke; after that, the first
            // thread's SetUniqueInstance returns true.
            ProbeForm.s_Running.Invoke((MethodInvoker)ProbeForm.s_Running.Close);
            Assert.True(thread.Join(10000));
            Assert.True(first);
        }
    }
}
