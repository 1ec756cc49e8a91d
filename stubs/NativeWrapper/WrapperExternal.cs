// Stand-in for the native PBX link library (WrapperExternal part): the link to a device over TCP, the
// reversible data encoding used by secured columns, and the library version. The PBX protocol itself
// is not available here: a link that cannot be opened, or that opens to something that is not a PBX,
// ends in the error state that an unreachable device gives.
using System;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;

namespace Wrapper
{
    public enum WrapperLinkState
    {
        Idle,
        Connecting,
        Connected,
        Failed,
    }

    public static class WrapperExternal
    {
        /// <summary>Set when the application has exited; later native calls are dropped.</summary>
        public static bool m_Exited;

        /// <summary>Time a connection attempt may take.</summary>
        public static int m_ConnectTimeout = 5000;

        private static readonly object s_Lock = new object();
        private static WrapperLinkState s_State = WrapperLinkState.Idle;
        private static string s_Error;
        private static int s_Attempt;

        public static WrapperLinkState LinkState
        {
            get { lock (s_Lock) return s_State; }
        }

        /// <summary>Reason of the last failed link, null when none.</summary>
        public static string LinkError
        {
            get { lock (s_Lock) return s_Error; }
        }

        /// <summary>
        /// Starts opening the link to the device at address:port. The result shows in LinkState
        /// (Connected or Failed) once the attempt ends.
        /// </summary>
        public static void Connect(string address, int port)
        {
            int attempt;
            lock (s_Lock)
            {
                attempt = ++s_Attempt;
                s_State = WrapperLinkState.Connecting;
                s_Error = null;
            }
            Thread t = new Thread(() => TryConnect(attempt, address, port));
            t.IsBackground = true;
            t.Start();
        }

        public static void Disconnect()
        {
            lock (s_Lock)
            {
                s_Attempt++;
                s_State = WrapperLinkState.Idle;
            }
        }

        private static void TryConnect(int attempt, string address, int port)
        {
            string error;
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    IAsyncResult ar = client.BeginConnect(address, port, null, null);
                    if (!ar.AsyncWaitHandle.WaitOne(m_ConnectTimeout))
                        error = string.Format("Device {0}:{1} does not answer", address, port);
                    else
                    {
                        client.EndConnect(ar);
                        // Something answered, but the PBX link protocol is not part of this stand-in.
                        error = string.Format("Device {0}:{1} does not answer as a PBX", address, port);
                    }
                }
            }
            catch (Exception e)
            {
                error = string.Format("Device {0}:{1} is unreachable: {2}", address, port, e.Message);
            }
            lock (s_Lock)
            {
                if (attempt != s_Attempt)
                    return;
                s_State = WrapperLinkState.Failed;
                s_Error = error;
            }
        }

        public static string GetVersion()
        {
            object[] attrs = typeof(WrapperExternal).Assembly.GetCustomAttributes(typeof(AssemblyInformationalVersionAttribute), false);
            if (attrs.Length > 0)
                return ((AssemblyInformationalVersionAttribute)attrs[0]).InformationalVersion;
            return typeof(WrapperExternal).Assembly.GetName().Version.ToString();
        }

        /// <summary>True for a test build of the library (its version carries a "-test" suffix).</summary>
        public static bool IsTstVer()
        {
            return GetVersion().EndsWith("-test", StringComparison.OrdinalIgnoreCase);
        }

        private static readonly byte[] s_Magic = { 0x57, 0x45 };
        private static readonly byte[] s_Key = Guid.Parse("6b0f3c52-91d4-4e7a-8c15-2d9e7f40a3b1").ToByteArray();

        /// <summary>
        /// Reversible encoding: magic, 4-byte check of the plain data, then the data XORed with a
        /// keystream.
        /// </summary>
        public static byte[] DataEncode(byte[] data)
        {
            if (data == null)
                return null;
            byte[] res = new byte[data.Length + 6];
            res[0] = s_Magic[0];
            res[1] = s_Magic[1];
            Array.Copy(Check(data), 0, res, 2, 4);
            byte[] ks = KeyStream(data.Length);
            for (int i = 0; i < data.Length; i++)
                res[i + 6] = (byte)(data[i] ^ ks[i]);
            return res;
        }

        /// <summary>Reverses DataEncode; null when the data was not made by it.</summary>
        public static byte[] DataDecode(byte[] data)
        {
            if (data == null || data.Length < 6 || data[0] != s_Magic[0] || data[1] != s_Magic[1])
                return null;
            byte[] res = new byte[data.Length - 6];
            byte[] ks = KeyStream(res.Length);
            for (int i = 0; i < res.Length; i++)
                res[i] = (byte)(data[i + 6] ^ ks[i]);
            byte[] check = Check(res);
            for (int i = 0; i < 4; i++)
                if (check[i] != data[i + 2])
                    return null;
            return res;
        }

        private static byte[] Check(byte[] data)
        {
            using (SHA256 sha = SHA256.Create())
                return sha.ComputeHash(data);
        }

        private static byte[] KeyStream(int length)
        {
            byte[] ks = new byte[length];
            using (SHA256 sha = SHA256.Create())
            {
                byte[] block = new byte[s_Key.Length + 4];
                Array.Copy(s_Key, block, s_Key.Length);
                for (int pos = 0, n = 0; pos < length; n++)
                {
                    BitConverter.GetBytes(n).CopyTo(block, s_Key.Length);
                    byte[] h = sha.ComputeHash(block);
                    for (int i = 0; i < h.Length && pos < length; i++)
                        ks[pos++] = h[i];
                }
            }
            return ks;
        }
    }
}
