/*
 * Controls one Windows service from the tray application: it reports whether the service exists
 * and what state it is in, starts and stops it with the net command, installs or removes it by
 * running the server executable with switches, and reads or changes its start mode. Each external
 * program is launched through RunProcess, which asks for elevation when the user is not an
 * administrator. The constructor reads the service name and executable from
 * MainForm.Style.Settings, and the ServiceController built there is shared by the state and
 * start-mode methods.
 */
using System;
using System.Management;
using System.ServiceProcess;
using System.Windows.Forms;

namespace NetSpkTrayIcon
{
    class NetSpkSrvService
    {
        /// <summary>
        /// Built by plain concatenation, so the folder given to the constructor must end with a
        /// separator for this to be a valid path.
        /// </summary>
        String _serverPath;
        ServiceController _sc;
        /// <summary>
        /// The literal is only a default; the constructor always overwrites it with the configured
        /// name, which a readonly field permits inside a constructor.
        /// </summary>
        readonly String _serviceName = "Manager";
        String m_path = String.Empty;

        public NetSpkSrvService(String path)
        {
            _serviceName = MainForm.Style.Settings["ServiceName"] as String;
            _sc = new ServiceController(_serviceName);
            _serverPath = path + MainForm.Style.Settings["ServiceFilename"];
            m_path = path;
        }

        private void RunServerExe(String arguments)
        {
            RunProcess(_serverPath, arguments, false);
        }
        /// <summary>
        /// Launches a program without a window and, when wait is true, blocks until it exits.
        /// UseShellExecute must stay true because the runas verb, which makes Windows show an
        /// elevation prompt, only works through the shell. Any exception while starting or waiting,
        /// such as a declined prompt, is caught and dropped, so callers are not told of failures.
        /// </summary>
        public static void RunProcess(String path, String arguments, bool wait)
        {
            var process = new System.Diagnostics.Process();
            try
            {
                process.StartInfo.FileName = path;
                process.StartInfo.Arguments = arguments;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.UseShellExecute = true;
                if(!IsAdministrator())
                {
                    process.StartInfo.Verb = "runas";
                }
                process.Start();
                if(wait)
                {
                    process.WaitForExit();
                }

            }
            catch(Exception) {}
            finally
            {
                // Runs on every path, including when Start threw; it releases the Process object,
                // not the launched program.
                process.Close();
            }

        }


        public static bool IsAdministrator()
        {
            var identity = System.Security.Principal.WindowsIdentity.GetCurrent();
            if(identity == null)
                return false;
            var principal = new System.Security.Principal.WindowsPrincipal(identity);
            return principal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);
        }
        public bool IsInstalled()
        {
            // Scans all installed services and compares names case-sensitively, without using the
            // shared controller.
            ServiceController[] scServices = ServiceController.GetServices();

            foreach(ServiceController scTemp in scServices)
            {
                if(scTemp.ServiceName.Equals(_serviceName))
                {
                    return true;
                }
            }
            return false;
        }

        public bool CanStart()
        {
            if(IsInstalled())
            {
                // Refresh is needed because ServiceController caches Status after its first read;
                // a service that is still stopping already counts as startable.
                _sc.Refresh();
                ServiceControllerStatus status = _sc.Status;
                return status == ServiceControllerStatus.Stopped || status == ServiceControllerStatus.StopPending;
            }
            return false;
        }

        public bool CanStop()
        {
            if(IsInstalled())
            {
                // Mirrors CanStart: Running or StartPending count as stoppable, read after a
                // refresh.
                _sc.Refresh();
                ServiceControllerStatus status = _sc.Status;
                return _sc.Status == ServiceControllerStatus.Running || _sc.Status == ServiceControllerStatus.StartPending;
            }
            return false;
        }

        public void Start()
        {
            try
            {
                // RunProcess is told to wait, so this returns only after the net command has
                // exited.
                RunProcess("net", String.Format("start \"{0}\"", _serviceName), true);
            }
            catch(System.InvalidOperationException e)
            {
                MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public void SetAutoStartThroughTrayIconActions(bool autoStart)
        {
            string mode = autoStart ? "Automatic" : "Manual";
            // Hands the change to a helper executable in the application folder, launched elevated
            // if needed, with the service name and the mode word as arguments, and waits for it to
            // exit.
            RunProcess(String.Format("{0}\\TrayIconActions.exe", m_path), String.Format("ServiceSetStartMode {0} {1}", _serviceName, mode), true);
        }

        public void SetAutoStart(bool autoStart)
        {
            // Changes only the start type: SERVICE_NO_CHANGE for service type and error control
            // and null for every string keep those settings. The handle comes from the shared
            // controller, so the process needs rights to change the service's configuration.
            uint newStartMode = autoStart ? WindowsService.SERVICE_AUTO_START : WindowsService.SERVICE_DEMAND_START;
            bool success = WindowsService.ChangeServiceConfig(
              _sc.ServiceHandle,
              WindowsService.SERVICE_NO_CHANGE,
              newStartMode,
              WindowsService.SERVICE_NO_CHANGE,
              null, null, IntPtr.Zero, null, null, null, null)
              ;
            if(!success)
            {
                MessageBox.Show("ChangeServiceConfig() failed", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        public bool GetAutoStartFromWmi()
        {
            ServiceStartMode mode;
            // True only when the WMI lookup succeeds and reports Auto; a missing service or failed
            // query gives false.
            return TryToGetServiceStartMode(_serviceName, out mode) && mode == ServiceStartMode.Automatic;
        }
        public bool TryToGetServiceStartMode(string serviceName, out ServiceStartMode mode)
        {
            mode = ServiceStartMode.Disabled;
            // Escapes backslashes and single quotes for the WQL string literal, e.g. a'b becomes
            // a\'b; a null name becomes an empty string.
            string escapedName = (serviceName ?? String.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
            using(var searcher = new ManagementObjectSearcher(String.Format("SELECT * FROM Win32_Service WHERE Name = '{0}'", escapedName)))
            {
                if(searcher == null)
                    return false;

                // Query errors, such as WMI being unavailable, are swallowed and end in a false
                // result.
                try
                {
                    using(var collection = searcher.Get())
                    {
                        foreach(var service in collection)
                        {
                            // The first result whose StartMode is Auto, Manual or Disabled settles
                            // the answer; other values are skipped, and if none matches the method
                            // returns false with mode left at Disabled.
                            switch(((ManagementObject)service).GetPropertyValue("StartMode").ToString())
                            {
                                case "Auto":
                                    mode = ServiceStartMode.Automatic;
                                    return true;
                                case "Manual":
                                    mode = ServiceStartMode.Manual;
                                    return true;
                                case "Disabled":
                                    mode = ServiceStartMode.Disabled;
                                    return true;
                                default:
                                    break;
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            return false;
        }
        public bool GetAutoStart()
        {
            if(!IsInstalled())
            {
                return false;
            }
            var serviceHandle = _sc.ServiceHandle;
            WindowsService.QUERY_SERVICE_CONFIG config;
            // Reads the configuration natively instead of through WMI; only SERVICE_AUTO_START
            // counts, so manual, disabled, boot and system starts all give false.
            if(!WindowsService.QueryServiceConfig(_sc.ServiceHandle, out config))
            {
                return false;
            }
            return config.dwStartType == WindowsService.SERVICE_AUTO_START;
        }


        public void Stop()
        {
            try
            {
                RunProcess("net", String.Format("stop \"{0}\"", _serviceName), true);
            }
            catch(System.InvalidOperationException e)
            {
                MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public void Install()
        {
            // Done by the server executable itself, started elevated if needed and without
            // waiting, so the service may not yet exist when this returns.
            RunServerExe("--svc-install");
        }

        public void Uninstall()
        {
            RunServerExe("--svc-uninstall");
        }

        public bool CanInstall()
        {
            return System.IO.File.Exists(_serverPath);
        }
    }
}
