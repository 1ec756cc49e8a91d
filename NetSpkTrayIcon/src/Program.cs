using System;
using System.Windows.Forms;

namespace NetSpkTrayIcon
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            MainForm.LoadLanguages();
            // Hands control to the single-instance helper, which is expected to create and run
            // MainForm; languages must load first so the form text is ready.
            WinUtils.UniqueProgramInstance.SetUniqueInstance(MainForm.Style.ApplicationName, true, false, typeof(MainForm));
        }
    }
}
