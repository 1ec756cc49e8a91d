/*
 * Declares the advapi32 calls and start-type constants used to read and change a Windows service's
 * start mode through a service handle. The public QueryServiceConfig wraps the raw native call and
 * copies its buffer into a QUERY_SERVICE_CONFIG instance.
 */
using System;
using System.Runtime.InteropServices;

namespace NetSpkTrayIcon
{
    public class WindowsService
    {
        /// <summary>
        /// Passed for any numeric setting ChangeServiceConfig should leave unchanged; null strings
        /// play the same part for text settings.
        /// </summary>
        public const uint SERVICE_NO_CHANGE = 0xFFFFFFFF;
        public const uint SERVICE_BOOT_START = 0x00000000;
        public const uint SERVICE_SYSTEM_START = 0x00000001;
        public const uint SERVICE_AUTO_START = 0x00000002;
        public const uint SERVICE_DEMAND_START = 0x00000003;
        public const uint SERVICE_DISABLED = 0x00000004;


        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool ChangeServiceConfig(
            System.Runtime.InteropServices.SafeHandle hService,
            uint nServiceType,
            uint nStartType,
            uint nErrorControl,
            string lpBinaryPathName,
            string lpLoadOrderGroup,
            IntPtr lpdwTagId,
            [In] char[] lpDependencies,
            string lpServiceStartName,
            string lpPassword,
            string lpDisplayName);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern bool QueryServiceConfig(
        System.Runtime.InteropServices.SafeHandle hService,
        IntPtr intPtrQueryConfig,
        uint cbBufSize,
        out uint pcbBytesNeeded);

        /// <summary>
        /// Uses a fixed 4096-byte unmanaged buffer; a configuration needing more makes the native
        /// call fail and the method return false, with config left as an empty instance. The copy
        /// is made before the finally block frees the buffer, because the native string pointers
        /// point into that same memory.
        /// </summary>
        public static bool QueryServiceConfig(System.Runtime.InteropServices.SafeHandle hService, out QUERY_SERVICE_CONFIG config)
        {
            uint bytesNeeded = 0;
            const uint bufferSize = 4096;
            var ptr = Marshal.AllocHGlobal((int)bufferSize);
            try
            {
                config = new QUERY_SERVICE_CONFIG();
                if(!QueryServiceConfig(hService, ptr, bufferSize, out bytesNeeded))
                {
                    return false;
                }
                // This overload fills an existing object, which is why QUERY_SERVICE_CONFIG is a
                // class; the LPWStr fields become managed strings here.
                Marshal.PtrToStructure(ptr, config);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
            return true;
        }

        /// <summary>
        /// Sequential layout keeps the native field order, since PtrToStructure reads the fields by
        /// position.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class QUERY_SERVICE_CONFIG
        {
            [MarshalAs(UnmanagedType.U4)]
            public UInt32 dwServiceType;
            [MarshalAs(UnmanagedType.U4)]
            public UInt32 dwStartType;
            [MarshalAs(UnmanagedType.U4)]
            public UInt32 dwErrorControl;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpBinaryPathName;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpLoadOrderGroup;
            [MarshalAs(UnmanagedType.U4)]
            public UInt32 dwTagID;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpDependencies;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpServiceStartName;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpDisplayName;
        }
    }
}
