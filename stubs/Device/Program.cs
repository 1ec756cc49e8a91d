// Stand-in for the PBX that the control panel logs in to (the real device cannot be had here). A console
// program run with mono: it listens on a TCP port of this machine, speaks the stand-ins' own link protocol
// (NativeWrapper's DeviceLink), asks each link for a login and checks it against its SEC_LOGINS /
// SEC_PASSWORDS, answers the database requests from its own database (built at first start from the device
// tables of Scheme/scheme.xml and written to its data folder on every commit), and hands the CTI and CDRI
// channels to DeviceCti, DeviceActions and DeviceStorage. Nothing of the real PBX protocol is used.
//   mono NetSpkDevice.exe [--port N] [--data DIR] [--admin USER PASSWORD]
using System;
using System.IO;

namespace NetSpkDevice
{
    static class Program
    {
        public const int DefaultPort = 6992;

        static int Main(string[] args)
        {
            int port = DefaultPort;
            string data = Path.Combine(Environment.CurrentDirectory, "DeviceData");
            string adminUser = null, adminPassword = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length)
                    port = int.Parse(args[++i]);
                else if (args[i] == "--data" && i + 1 < args.Length)
                    data = args[++i];
                else if (args[i] == "--admin" && i + 2 < args.Length)
                {
                    adminUser = args[++i];
                    adminPassword = args[++i];
                }
                else
                {
                    Console.Error.WriteLine("Usage: NetSpkDevice.exe [--port N] [--data DIR] [--admin USER PASSWORD]");
                    return 2;
                }
            }
            DeviceServer.DataFolder = Path.GetFullPath(data);
            Directory.CreateDirectory(DeviceServer.DataFolder);
            string error = DeviceDb.Open(DeviceServer.DataFolder, adminUser, adminPassword);
            if (error != null)
            {
                Console.Error.WriteLine(error);
                return 1;
            }
            DeviceCti.Init();
            DeviceActions.Init();
            DeviceStorage.Init();
            Console.WriteLine("Device on port {0}, data in {1}", port, DeviceServer.DataFolder);
            DeviceServer.Run(port);
            return 0;
        }
    }
}
