using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace WinUtils
{
    /// <summary>
    /// Runs a program's main form only once per user session: a named mutex marks the running
    /// instance; a second start finds it, brings its window forward and ends. The running
    /// instance also locks a file in the temp folder, because Mono does not share named
    /// mutexes between processes.
    /// </summary>
    public static class UniqueProgramInstance
    {
        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

        private const int SW_RESTORE = 9;

        /// <summary>
        /// If no instance named applicationName runs, creates mainFormType (a Form with a
        /// parameterless constructor) and runs it until it closes, then returns true. Otherwise
        /// activates the running instance's window when activateRunning is set, tells the user
        /// when showMessage is set, and returns false without opening another form.
        /// </summary>
        public static bool SetUniqueInstance(string applicationName, bool activateRunning, bool showMessage, Type mainFormType)
        {
            bool createdNew;
            string name = applicationName.Replace('\\', '_').Replace('/', '_');
            using (Mutex mutex = new Mutex(true, "Local\\" + name, out createdNew))
            using (FileStream lockFile = createdNew ? TryLock(Path.Combine(Path.GetTempPath(), name + ".lock")) : null)
            {
                if (lockFile == null)
                {
                    if (activateRunning)
                    {
                        ActivateRunning();
                    }
                    if (showMessage)
                    {
                        MessageBox.Show(applicationName + " is already running.", applicationName,
                                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    return false;
                }
                try
                {
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    Application.Run((Form)Activator.CreateInstance(mainFormType));
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
                return true;
            }
        }

        private static FileStream TryLock(string path)
        {
            FileStream stream = null;
            try
            {
                stream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                stream.Lock(0, 1);
                return stream;
            }
            catch (IOException)
            {
                if (stream != null)
                {
                    stream.Dispose();
                }
                return null;
            }
        }

        /// <summary>Brings the main window of the other process of this program to the front.</summary>
        private static void ActivateRunning()
        {
            Process current = Process.GetCurrentProcess();
            foreach (Process process in Process.GetProcessesByName(current.ProcessName))
            {
                if (process.Id == current.Id || process.MainWindowHandle == IntPtr.Zero)
                {
                    continue;
                }
                try
                {
                    ShowWindowAsync(process.MainWindowHandle, SW_RESTORE);
                    SetForegroundWindow(process.MainWindowHandle);
                }
                catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
                {
                    // no window manager API (not on Windows): the running instance stays as it is
                }
                return;
            }
        }
    }
}
