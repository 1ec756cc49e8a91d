// Stand-in for the native PBX link library (CDRI part: device storages and files). The storages of
// the device are folders under m_StorageRoot, one per address: log_<SERVICE> for a logical service,
// phy_<n> for a physical location, the id for a storage id. Files addressed by a database id are
// db/<id>. Calls work on these folders and answer with the events the library sends, which
// ProcessEvents hands to the streams.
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
        /// <summary>Folder that stands in for the storages of the device; by default CdriStorage in the data folder.</summary>
        public static string m_StorageRoot;

        internal class Resource
        {
            public CdriStream Stream;
            public CDRI_E_TYPE Type;
            public CDRI_E_MODE Mode;
            public string Folder;
            public string FileName;
            public CDRI_E_MODE Access;
            public FS_E_FILE_DISPOSITION Disposition;
            public FileStream File;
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

        internal static string Root
        {
            get
            {
                if (m_StorageRoot != null)
                    return m_StorageRoot;
                string data = WrapperMain.m_AppStorage != null ? WrapperMain.m_AppStorage.GetDataPath() : Path.GetTempPath();
                return Path.Combine(data, "CdriStorage");
            }
        }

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
                if (r.File != null)
                    r.File.Dispose();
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

        /// <summary>Folder of a storage address (as CdriAddr.ToIntPtr gives it).</summary>
        internal static string Folder(IntPtr addr)
        {
            int len = Marshal.ReadInt32(addr);
            byte[] v = new byte[len];
            Marshal.Copy(addr + 4, v, 0, len);
            return Folder(v);
        }

        internal static string Folder(byte[] v)
        {
            string name;
            if (v.Length == 5 && v[0] == CdriAddr.KindLogical)
                name = "log_" + ((FS_E_LOG_STORAGE_SERVICE)BitConverter.ToInt32(v, 1)).ToString();
            else if (v.Length == 5 && v[0] == CdriAddr.KindPhysical)
                name = "phy_" + BitConverter.ToInt32(v, 1);
            else if (v.Length == 17 && v[0] == CdriAddr.KindId)
            {
                byte[] g = new byte[16];
                Array.Copy(v, 1, g, 0, 16);
                name = new Guid(g).ToString("N");
            }
            else
                return null;
            return Path.Combine(Root, name);
        }

        internal static string Service(FS_E_LOG_STORAGE_SERVICE service)
        {
            return Path.Combine(Root, "log_" + service.ToString());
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

        /// <summary>Hands the queued events to their streams, then lets the active streams read their caches.</summary>
        public static void ProcessEvents()
        {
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
