// Stand-in for the native PBX link library (CDRI part: device storages and files). The storages are the
// device's (stubs/Device, DeviceStorage): one per address, named log_<SERVICE> for a logical service,
// phy_<n> for a physical location, the id for a storage id; files addressed by a database id are in the
// storage "db". The W* calls that touch a storage go to the device over the link (channel
// DeviceLink.ChannelCdri); its answers, and the events the library makes itself, are queued here and
// handed to the streams by ProcessEvents. Without a link the calls fail as on a missing device.
//   Request payload: int32 resource key, op byte, then the op's arguments (BinaryWriter strings / ints).
//   Answer payload: int32 resource key, then events: int32 WRAP_CDRI_E_EVENT and its data (see Answer).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using TracePrintGenerated;

namespace Wrapper
{
    public static class CdriExternal
    {
        // Ops of a request.
        public const byte OpStorageOpen = 1;        // storage
        public const byte OpCreateDir = 2;          // storage, path
        public const byte OpDeleteDir = 3;          // storage, path
        public const byte OpRecursiveDeleteDir = 4; // storage, path
        public const byte OpDeleteFile = 5;         // storage, path
        public const byte OpRename = 6;             // storage, path, new path
        public const byte OpList = 7;               // storage, path
        public const byte OpGetInfo = 8;            // storage, path
        public const byte OpGetUsage = 9;           // storage, path
        public const byte OpUnzip = 10;             // storage, destination path, zip storage, zip name
        public const byte OpFileOpen = 11;          // storage, name, int access (CDRI_E_MODE), int disposition
        public const byte OpFileClose = 12;
        public const byte OpFileRead = 13;          // int count, long position
        public const byte OpFileWrite = 14;         // int length, bytes

        internal class Resource
        {
            public CdriStream Stream;
            public CDRI_E_TYPE Type;
            public CDRI_E_MODE Mode;
            public string Storage;
            public string FileStorage;
            public string FileName;
            public CDRI_E_MODE Access;
            public FS_E_FILE_DISPOSITION Disposition;
            public IntPtr Addr;
            public int AddrSize;
            public Dictionary<IntPtr, int> Segments = new Dictionary<IntPtr, int>();
        }

        private class Event
        {
            public IntPtr Handle;
            public IntPtr Data;
            public IntPtr Extra;
        }

        private static readonly Dictionary<IntPtr, Resource> s_Resources = new Dictionary<IntPtr, Resource>();
        private static readonly Queue<Event> s_Events = new Queue<Event>();
        private static int s_LastKey;

        public static void AllocResource(CdriStream stream, CDRI_E_TYPE type, CDRI_E_MODE mode)
        {
            Resource r = new Resource { Stream = stream, Type = type, Mode = mode };
            stream.Key = ++s_LastKey;
            stream.Handle = new IntPtr(stream.Key);
            s_Resources.Add(stream.Handle, r);
        }

        public static void FreeResource(CdriStream stream)
        {
            Resource r = Get(stream.Handle);
            if (r != null)
            {
                if (r.FileName != null)
                    Request(stream.Handle, OpFileClose);
                if (r.Addr != IntPtr.Zero)
                    Marshal.FreeHGlobal(r.Addr);
                s_Resources.Remove(stream.Handle);
            }
            stream.Handle = IntPtr.Zero;
        }

        /// <summary>Text for the native layer: UTF-8 with a terminating zero.</summary>
        public static byte[] EncodeString(string s)
        {
            byte[] b = Encoding.UTF8.GetBytes(s ?? "");
            Array.Resize(ref b, b.Length + 1);
            return b;
        }

        public static string DecodeString(IntPtr ptr, int size)
        {
            if (ptr == IntPtr.Zero || size <= 0)
                return "";
            byte[] b = new byte[size];
            Marshal.Copy(ptr, b, 0, size);
            int len = Array.IndexOf(b, (byte)0);
            return Encoding.UTF8.GetString(b, 0, len < 0 ? size : len);
        }

        internal static string Text(byte[] s)
        {
            int len = Array.IndexOf(s, (byte)0);
            return Encoding.UTF8.GetString(s, 0, len < 0 ? s.Length : len);
        }

        internal static Resource Get(IntPtr handle)
        {
            Resource r;
            s_Resources.TryGetValue(handle, out r);
            return r;
        }

        /// <summary>Storage name of an address (as CdriAddr.ToIntPtr gives it).</summary>
        internal static string Storage(IntPtr addr)
        {
            int len = Marshal.ReadInt32(addr);
            byte[] v = new byte[len];
            Marshal.Copy(addr + 4, v, 0, len);
            return Storage(v);
        }

        internal static string Storage(byte[] v)
        {
            if (v.Length == 5 && v[0] == CdriAddr.KindLogical)
                return Service((FS_E_LOG_STORAGE_SERVICE)BitConverter.ToInt32(v, 1));
            if (v.Length == 5 && v[0] == CdriAddr.KindPhysical)
                return "phy_" + BitConverter.ToInt32(v, 1);
            if (v.Length == 17 && v[0] == CdriAddr.KindId)
            {
                byte[] g = new byte[16];
                Array.Copy(v, 1, g, 0, 16);
                return new Guid(g).ToString("N");
            }
            return null;
        }

        internal static string Service(FS_E_LOG_STORAGE_SERVICE service)
        {
            return "log_" + service.ToString();
        }

        /// <summary>Sends a request of the resource to the device; false without a link.</summary>
        internal static bool Request(IntPtr handle, byte op, params object[] args)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            w.Write(handle.ToInt32());
            w.Write(op);
            foreach (object a in args)
            {
                if (a is string)
                    w.Write((string)a);
                else if (a is int)
                    w.Write((int)a);
                else if (a is long)
                    w.Write((long)a);
                else
                {
                    byte[] b = (byte[])a;
                    w.Write(b.Length);
                    w.Write(b);
                }
            }
            return WrapperExternal.Send(DeviceLink.ChannelCdri, ms.ToArray());
        }

        /// <summary>Queues an event (a structure starting with its event code) for the stream of handle.</summary>
        internal static void Post(IntPtr handle, object data, IntPtr extra)
        {
            IntPtr p = Marshal.AllocHGlobal(Marshal.SizeOf(data));
            Marshal.StructureToPtr(data, p, false);
            s_Events.Enqueue(new Event { Handle = handle, Data = p, Extra = extra });
        }

        internal static void Post(IntPtr handle, WRAP_CDRI_E_EVENT ev)
        {
            Post(handle, new CdriEventDataHead { Event = ev }, IntPtr.Zero);
        }

        private static CdriStorageTime Time(long ticks)
        {
            DateTime t = new DateTime(ticks, DateTimeKind.Utc);
            return new CdriStorageTime { Year = (uint)t.Year, Month = (uint)t.Month, Day = (uint)t.Day, Hour = (uint)t.Hour, Minute = (uint)t.Minute, Second = (uint)t.Second, Microsecond = (uint)(t.Millisecond * 1000) };
        }

        /// <summary>
        /// Queues the events of a device answer. Data after the event code: CLOSE (storage or file) int
        /// result; OPEN (storage or file) long size; RX int length, bytes; TX ulong ack; OPERATION_COMPLETE int result,
        /// ulong size, bool item, and for an item: name, int type, int attributes, long create / access /
        /// write time (UTC ticks). Other events carry nothing.
        /// </summary>
        private static void Answer(byte[] payload)
        {
            BinaryReader r = new BinaryReader(new MemoryStream(payload));
            IntPtr h = new IntPtr(r.ReadInt32());
            while (r.BaseStream.Position < r.BaseStream.Length)
            {
                WRAP_CDRI_E_EVENT ev = (WRAP_CDRI_E_EVENT)r.ReadInt32();
                switch (ev)
                {
                    case WRAP_CDRI_E_EVENT.WCDRI_E_EVENT_CLOSE:
                        Post(h, new CdriStorageEventClose { Event = ev, Result = r.ReadInt32() }, IntPtr.Zero);
                        break;
                    case WRAP_CDRI_E_EVENT.WCDRI_E_EVENT_OPEN:
                        Post(h, new CdriFileEventOpen { Event = ev, Size = r.ReadInt64() }, IntPtr.Zero);
                        break;
                    case WRAP_CDRI_E_EVENT.WCDRI_EVENT_RX:
                        byte[] b = r.ReadBytes(r.ReadInt32());
                        IntPtr p = Marshal.AllocHGlobal(Math.Max(b.Length, 1));
                        Marshal.Copy(b, 0, p, b.Length);
                        Post(h, new CdriEventDataRx { Event = ev, Data = p, Size = b.Length }, p);
                        break;
                    case WRAP_CDRI_E_EVENT.WCDRI_EVENT_TX:
                        Post(h, new CdriEventDataTx { Event = ev, Ack = r.ReadUInt64() }, IntPtr.Zero);
                        break;
                    case WRAP_CDRI_E_EVENT.WCDRI_E_EVENT_OPERATION_COMPLETE:
                        CdriStorageEventOpComplete e = new CdriStorageEventOpComplete { Event = ev, Result = r.ReadInt32(), Size = r.ReadUInt64() };
                        IntPtr name = IntPtr.Zero;
                        if (r.ReadBoolean())
                        {
                            byte[] n = Encoding.UTF8.GetBytes(r.ReadString());
                            name = Marshal.AllocHGlobal(Math.Max(n.Length, 1));
                            Marshal.Copy(n, 0, name, n.Length);
                            e.Name = name;
                            e.NameSize = n.Length;
                            e.Type = (FS_E_STORAGE_ITEM_TYPE)r.ReadInt32();
                            e.Attributes = (FS_B_STORAGE_ITEM_ATTRIBUTES)r.ReadInt32();
                            e.CreateTime = Time(r.ReadInt64());
                            e.AccessTime = Time(r.ReadInt64());
                            e.WriteTime = Time(r.ReadInt64());
                        }
                        Post(h, e, name);
                        break;
                    default:
                        Post(h, ev);
                        break;
                }
            }
        }

        /// <summary>
        /// Takes the device's answers, hands the queued events to their streams, then lets the active
        /// streams read their caches.
        /// </summary>
        public static void ProcessEvents()
        {
            byte[] payload;
            while ((payload = WrapperExternal.Receive(DeviceLink.ChannelCdri)) != null)
                Answer(payload);
            while (s_Events.Count > 0)
            {
                Event e = s_Events.Dequeue();
                try
                {
                    Resource r = Get(e.Handle);
                    if (r != null)
                        r.Stream.EventHandler(e.Data, (CdriEventDataHead)Marshal.PtrToStructure(e.Data, typeof(CdriEventDataHead)));
                }
                finally
                {
                    Marshal.FreeHGlobal(e.Data);
                    if (e.Extra != IntPtr.Zero)
                        Marshal.FreeHGlobal(e.Extra);
                }
            }
            foreach (Resource r in new List<Resource>(s_Resources.Values))
                if (r.Stream.Handle != IntPtr.Zero)
                    r.Stream.IdleHandler();
        }
    }
}
