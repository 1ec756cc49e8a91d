// Stand-in for the native PBX link library (WrapperExternal part): the link to a device over TCP, the
// reversible data encoding used by secured columns, and the library version. The link talks to the device
// program of stubs/Device with the stand-ins' own framing (DeviceLink): the device asks for a login
// (AuthRequested; the caller answers with Authenticate), and the link is Connected once it accepts it. A link
// that cannot be opened, a refused login, or a link that breaks ends in the Failed state with LinkError.
using System;
using System.Collections.Generic;
using System.IO;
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
        /// (Connected or Failed) once the attempt ends; meanwhile AuthRequested tells that the device
        /// waits for Authenticate.
        /// </summary>
        public static void Connect(string address, int port)
        {
            int attempt;
            lock (s_Lock)
            {
                attempt = ++s_Attempt;
                CloseLink();
                s_State = WrapperLinkState.Connecting;
                s_Error = null;
                s_AuthRequested = false;
                s_AuthRefused = false;
                s_Received.Clear();
            }
            Thread t = new Thread(() => RunLink(attempt, address, port));
            t.IsBackground = true;
            t.Start();
        }

        public static void Disconnect()
        {
            lock (s_Lock)
            {
                s_Attempt++;
                CloseLink();
                s_State = WrapperLinkState.Idle;
                s_AuthRequested = false;
                s_Received.Clear();
            }
        }

        private static TcpClient s_Client;
        private static NetworkStream s_Stream;
        private static bool s_AuthRequested;
        private static bool s_AuthRefused;
        private static readonly Dictionary<byte, Queue<byte[]>> s_Received = new Dictionary<byte, Queue<byte[]>>();

        /// <summary>True while the device waits for the login (answer with Authenticate).</summary>
        public static bool AuthRequested
        {
            get { lock (s_Lock) return s_AuthRequested; }
        }

        /// <summary>True when the link failed because the device refused the login.</summary>
        public static bool AuthRefused
        {
            get { lock (s_Lock) return s_AuthRefused; }
        }

        /// <summary>Answers the device's request for a login.</summary>
        public static void Authenticate(string user, string password)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            w.Write(DeviceLink.LinkAuth);
            w.Write(user ?? "");
            w.Write(password ?? "");
            Stream stream;
            lock (s_Lock)
            {
                if (!s_AuthRequested)
                    return;
                s_AuthRequested = false;
                stream = s_Stream;
            }
            Write(stream, DeviceLink.ChannelLink, ms.ToArray());
        }

        /// <summary>Sends a payload on a channel; false when the link is not Connected.</summary>
        public static bool Send(byte channel, byte[] payload)
        {
            Stream stream;
            lock (s_Lock)
                stream = s_State == WrapperLinkState.Connected ? s_Stream : null;
            return Write(stream, channel, payload);
        }

        /// <summary>The next payload received on a channel, null when none.</summary>
        public static byte[] Receive(byte channel)
        {
            lock (s_Lock)
            {
                Queue<byte[]> q;
                return s_Received.TryGetValue(channel, out q) && q.Count > 0 ? q.Dequeue() : null;
            }
        }

        private static readonly object s_WriteLock = new object();

        /// <summary>Writes a frame (not under s_Lock, so that the reader can take what the device sends meanwhile).</summary>
        private static bool Write(Stream stream, byte channel, byte[] payload)
        {
            if (stream == null)
                return false;
            try
            {
                lock (s_WriteLock)
                    DeviceLink.WriteFrame(stream, channel, payload);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // Called under s_Lock.
        private static void CloseLink()
        {
            if (s_Client != null)
                s_Client.Close();
            s_Client = null;
            s_Stream = null;
        }

        /// <summary>Opens the link, then reads its frames until it ends.</summary>
        private static void RunLink(int attempt, string address, int port)
        {
            string error;
            TcpClient client = new TcpClient();
            try
            {
                IAsyncResult ar = client.BeginConnect(address, port, null, null);
                if (!ar.AsyncWaitHandle.WaitOne(m_ConnectTimeout))
                    error = string.Format("Device {0}:{1} does not answer", address, port);
                else
                {
                    client.EndConnect(ar);
                    lock (s_Lock)
                    {
                        if (attempt != s_Attempt)
                        {
                            client.Close();
                            return;
                        }
                        s_Client = client;
                        s_Stream = client.GetStream();
                    }
                    error = ReadLink(attempt, client.GetStream(), address, port);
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
                CloseLink();
                s_State = WrapperLinkState.Failed;
                s_AuthRequested = false;
                s_Error = error;
            }
        }

        /// <summary>Reads frames until the link ends; returns the reason it ended.</summary>
        private static string ReadLink(int attempt, Stream s, string address, int port)
        {
            try
            {
                byte channel;
                byte[] payload;
                while (DeviceLink.ReadFrame(s, out channel, out payload))
                {
                    lock (s_Lock)
                    {
                        if (attempt != s_Attempt)
                            return null;
                        if (channel != DeviceLink.ChannelLink)
                        {
                            Queue<byte[]> q;
                            if (!s_Received.TryGetValue(channel, out q))
                                s_Received.Add(channel, q = new Queue<byte[]>());
                            q.Enqueue(payload);
                            continue;
                        }
                        BinaryReader r = new BinaryReader(new MemoryStream(payload));
                        switch (r.ReadByte())
                        {
                            case DeviceLink.LinkAuthRequest:
                                s_AuthRequested = true;
                                break;
                            case DeviceLink.LinkAuthOk:
                                s_State = WrapperLinkState.Connected;
                                break;
                            case DeviceLink.LinkAuthFailed:
                                s_AuthRefused = true;
                                return r.ReadString();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (!(e is IOException) && !(e is ObjectDisposedException))
                    return string.Format("Device {0}:{1}: {2}", address, port, e.Message);
            }
            return string.Format("The link to device {0}:{1} was lost", address, port);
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
