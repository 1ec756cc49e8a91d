// The device's link end (part of the PBX stand-in, see Program.cs): a TCP listener, one session per link,
// and ONE worker thread that runs every handler in turn (so handlers need no locks). A new link is asked
// for a login (DeviceLink.LinkAuthRequest); until it is accepted, frames of the other channels are dropped.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Wrapper;

namespace NetSpkDevice
{
    public static partial class DeviceServer
    {
        /// <summary>The state folder of the device.</summary>
        public static string DataFolder;

        public delegate void Handler(DeviceSession session, byte[] payload);

        /// <summary>Raised on the worker thread when a link has ended.</summary>
        public static event Action<DeviceSession> SessionClosed;

        private static readonly Dictionary<byte, List<Handler>> s_Handlers = new Dictionary<byte, List<Handler>>();
        private static readonly BlockingCollection<Action> s_Queue = new BlockingCollection<Action>();
        private static readonly List<DeviceSession> s_Sessions = new List<DeviceSession>();
        private static DateTime s_DownUntil = DateTime.MinValue;
        private static TcpListener s_Listener;

        /// <summary>Adds a handler of a channel; it runs on the worker thread.</summary>
        public static void Register(byte channel, Handler handler)
        {
            lock (s_Handlers)
            {
                List<Handler> list;
                if (!s_Handlers.TryGetValue(channel, out list))
                    s_Handlers.Add(channel, list = new List<Handler>());
                list.Add(handler);
            }
        }

        /// <summary>Sends a payload to every authenticated session.</summary>
        public static void Broadcast(byte channel, byte[] payload)
        {
            foreach (DeviceSession s in Sessions)
                s.Send(channel, payload);
        }

        /// <summary>The authenticated sessions (read on the worker thread).</summary>
        public static List<DeviceSession> Sessions
        {
            get { return s_Sessions.FindAll(s => s.User != null); }
        }

        /// <summary>Runs an action on the worker thread.</summary>
        public static void Post(Action action)
        {
            s_Queue.Add(action);
        }

        /// <summary>Runs an action on the worker thread after a delay.</summary>
        public static void After(int milliseconds, Action action)
        {
            Timer t = null;
            t = new Timer(delegate { t.Dispose(); Post(action); }, null, milliseconds, Timeout.Infinite);
        }

        /// <summary>Drops every link and refuses new ones for the given time (a restart of the device).</summary>
        public static void Reboot(int milliseconds)
        {
            s_DownUntil = DateTime.UtcNow.AddMilliseconds(milliseconds);
            foreach (DeviceSession s in s_Sessions.ToArray())
                s.Close();
        }

        /// <summary>Listens on the port and runs the worker loop on the calling thread (does not return).</summary>
        public static void Run(int port)
        {
            s_Listener = new TcpListener(IPAddress.Any, port);
            s_Listener.Start();
            Thread accept = new Thread(AcceptLoop);
            accept.IsBackground = true;
            accept.Start();
            foreach (Action a in s_Queue.GetConsumingEnumerable())
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                }
            }
        }

        private static void AcceptLoop()
        {
            while (true)
            {
                TcpClient client = s_Listener.AcceptTcpClient();
                if (DateTime.UtcNow < s_DownUntil)
                {
                    client.Close();
                    continue;
                }
                DeviceSession session = new DeviceSession(client);
                Post(delegate
                {
                    s_Sessions.Add(session);
                    session.Send(DeviceLink.ChannelLink, new byte[] { DeviceLink.LinkAuthRequest });
                });
                Thread reader = new Thread(() => ReadLoop(session));
                reader.IsBackground = true;
                reader.Start();
            }
        }

        private static void ReadLoop(DeviceSession session)
        {
            try
            {
                byte channel;
                byte[] payload;
                while (DeviceLink.ReadFrame(session.Stream, out channel, out payload))
                {
                    byte ch = channel;
                    byte[] p = payload;
                    Post(() => Dispatch(session, ch, p));
                }
            }
            catch (Exception)
            {
            }
            Post(delegate
            {
                session.Close();
                if (s_Sessions.Remove(session) && SessionClosed != null)
                    SessionClosed(session);
            });
        }

        private static void Dispatch(DeviceSession session, byte channel, byte[] payload)
        {
            if (channel == DeviceLink.ChannelLink)
            {
                BinaryReader r = new BinaryReader(new MemoryStream(payload));
                if (r.ReadByte() == DeviceLink.LinkAuth && session.User == null)
                    Login(session, r.ReadString(), r.ReadString());
                return;
            }
            if (session.User == null)
                return;
            List<Handler> list;
            lock (s_Handlers)
            {
                if (!s_Handlers.TryGetValue(channel, out list))
                    return;
                list = new List<Handler>(list);
            }
            foreach (Handler h in list)
                h(session, payload);
        }

        private static void Login(DeviceSession session, string user, string password)
        {
            string role;
            string error = DeviceDb.CheckLogin(user, password, out role);
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            if (error != null)
            {
                w.Write(DeviceLink.LinkAuthFailed);
                w.Write(error);
                session.Send(DeviceLink.ChannelLink, ms.ToArray());
                Console.WriteLine("Login of '{0}' refused: {1}", user, error);
                session.Close();
                return;
            }
            session.User = user;
            session.Role = role;
            w.Write(DeviceLink.LinkAuthOk);
            session.Send(DeviceLink.ChannelLink, ms.ToArray());
            Console.WriteLine("'{0}' logged in ({1})", user, role);
        }
    }

    /// <summary>One link to the device.</summary>
    public class DeviceSession
    {
        /// <summary>The login of the link, null until the device accepted it.</summary>
        public string User;
        /// <summary>Role of that login (SEC_LOGINS.Role).</summary>
        public string Role;

        private readonly TcpClient m_Client;
        internal readonly Stream Stream;

        internal DeviceSession(TcpClient client)
        {
            m_Client = client;
            Stream = client.GetStream();
        }

        /// <summary>Sends a payload on a channel (dropped when the link has ended).</summary>
        public void Send(byte channel, byte[] payload)
        {
            lock (this)
            {
                try
                {
                    DeviceLink.WriteFrame(Stream, channel, payload);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>Ends the link.</summary>
        public void Close()
        {
            m_Client.Close();
        }
    }
}
