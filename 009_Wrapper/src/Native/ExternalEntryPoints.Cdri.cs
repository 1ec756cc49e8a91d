// Stand-in for the native PBX link library (its WCdri* entry points): device storages and files on the
// local folders of CdriExternal, answered with the events the library sends.
using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Text;
using TracePrintGenerated;

namespace Wrapper
{
    public static partial class ExternalEntryPoints
    {
        #region Resource

        public static void WCdriResourceSetRx(IntPtr h, int window, int grid)
        {
        }

        /// <summary>Buffer of len bytes the stream copies its address into.</summary>
        public static IntPtr WCdriResourceSetAddr(IntPtr h, int offset, int len)
        {
            CdriExternal.Resource r = CdriExternal.Get(h);
            if (r.Addr != IntPtr.Zero)
                Marshal.FreeHGlobal(r.Addr);
            r.Addr = Marshal.AllocHGlobal(Math.Max(len, 1));
            r.AddrSize = len;
            return r.Addr;
        }

        public static void WCdriResourceStart(IntPtr h)
        {
            CdriExternal.Post(h, WRAP_CDRI_E_EVENT.WCDRI_EVENT_READY);
        }

        public static void WCdriResourceStop(IntPtr h)
        {
            CdriExternal.Post(h, WRAP_CDRI_E_EVENT.WCDRI_EVENT_UNREADY);
        }

        public static void WCdriResourceActivate(IntPtr h)
        {
            CdriExternal.Post(h, WRAP_CDRI_E_EVENT.WCDRI_EVENT_ACTIVE);
        }

        public static void WCdriResourceDeactivate(IntPtr h)
        {
            CdriExternal.Post(h, WRAP_CDRI_E_EVENT.WCDRI_EVENT_DEACTIVE);
        }

        /// <summary>Received data the stream has taken over (the stand-in sends only what is asked for).</summary>
        public static void WCdriResourceDataAck(IntPtr h, int size)
        {
        }

        public static IntPtr WCdriResourceAllocDataSeg(IntPtr h, out IntPtr data, int size)
        {
            data = Marshal.AllocHGlobal(Math.Max(size, 1));
            CdriExternal.Get(h).Segments[data] = size;
            return data;
        }

        /// <summary>Sends a data segment: a file resource writes it; the acknowledgement follows.</summary>
        public static void WCdriResourcePost(IntPtr h, IntPtr seg)
        {
            CdriExternal.Resource r = CdriExternal.Get(h);
            int size = r.Segments[seg];
            r.Segments.Remove(seg);
            byte[] b = new byte[size];
            Marshal.Copy(seg, b, 0, size);
            Marshal.FreeHGlobal(seg);
            if (r.File == null || !r.File.CanWrite)
            {
                CdriExternal.Post(h, WRAP_CDRI_E_EVENT.WCDRI_EVENT_RUN_ERROR);
                return;
            }
            r.File.Write(b, 0, size);
            r.File.Flush();
            CdriExternal.Post(h, new CdriEventDataTx { Event = WRAP_CDRI_E_EVENT.WCDRI_EVENT_TX, Ack = (ulong)size }, IntPtr.Zero);
        }

        #endregion

        #region Storage

        public static void WCdriStorageConfig(IntPtr h, IntPtr addr)
        {
            CdriExternal.Get(h).Folder = CdriExternal.Folder(addr);
        }

        public static void WCdriStorageConfigService(IntPtr h, FS_E_LOG_STORAGE_SERVICE service)
        {
            CdriExternal.Get(h).Folder = CdriExternal.Service(service);
        }

        public static void WCdriStorageOpen(IntPtr h)
        {
            CdriExternal.Resource r = CdriExternal.Get(h);
            if (r.Folder == null)
            {
                CdriExternal.Post(h, new CdriStorageEventClose { Event = WRAP_CDRI_E_EVENT.WCDRI_E_EVENT_CLOSE, Result = 1 }, IntPtr.Zero);
                return;
            }
            Directory.CreateDirectory(r.Folder);
            CdriExternal.Post(h, WRAP_CDRI_E_EVENT.WCDRI_E_EVENT_OPEN);
        }

        public static void WCdriStorageClose(IntPtr h)
        {
            CdriExternal.Post(h, new CdriStorageEventClose { Event = WRAP_CDRI_E_EVENT.WCDRI_E_EVENT_CLOSE, Result = 0 }, IntPtr.Zero);
        }

        /// <summary>Local path of a storage path ('/' or '\' separated); null when it leaves the storage.</summary>
        private static string LocalPath(string folder, string path)
        {
            if (folder == null)
                return null;
            string rel = path.Replace('\\', '/').Trim('/');
            foreach (string part in rel.Split('/'))
                if (part == "..")
                    return null;
            return rel.Length == 0 ? folder : Path.Combine(folder, rel.Replace('/', Path.DirectorySeparatorChar));
        }

        private static void OpDone(IntPtr h, bool ok)
        {
            CdriExternal.Post(h, new CdriStorageEventOpComplete { Event = WRAP_CDRI_E_EVENT.WCDRI_E_EVENT_OPERATION_COMPLETE, Result = ok ? 0 : 1 }, IntPtr.Zero);
        }

        private static CdriStorageTime Time(DateTime t)
        {
            return new CdriStorageTime { Year = (uint)t.Year, Month = (uint)t.Month, Day = (uint)t.Day, Hour = (uint)t.Hour, Minute = (uint)t.Minute, Second = (uint)t.Second, Microsecond = (uint)(t.Millisecond * 1000) };
        }

        private static void PostInfo(IntPtr h, FileSystemInfo fi)
        {
            byte[] name = Encoding.UTF8.GetBytes(fi.Name);
            IntPtr p = Marshal.AllocHGlobal(Math.Max(name.Length, 1));
            Marshal.Copy(name, 0, p, name.Length);
            FileInfo file = fi as FileInfo;
            CdriStorageEventOpComplete e = new CdriStorageEventOpComplete();
            e.Event = WRAP_CDRI_E_EVENT.WCDRI_E_EVENT_OPERATION_COMPLETE;
            e.Name = p;
            e.NameSize = name.Length;
            e.Type = file != null ? FS_E_STORAGE_ITEM_TYPE.FS_E_STORAGE_ITEM_FILE : FS_E_STORAGE_ITEM_TYPE.FS_E_STORAGE_ITEM_DIR;
            if ((fi.Attributes & FileAttributes.ReadOnly) != 0)
                e.Attributes |= FS_B_STORAGE_ITEM_ATTRIBUTES.FS_B_STORAGE_ITEM_ATTRIB_READ_ONLY;
            if ((fi.Attributes & FileAttributes.Hidden) != 0)
                e.Attributes |= FS_B_STORAGE_ITEM_ATTRIBUTES.FS_B_STORAGE_ITEM_ATTRIB_HIDDEN;
            e.Size = file != null ? (ulong)file.Length : 0;
            e.CreateTime = Time(fi.CreationTimeUtc);
            e.AccessTime = Time(fi.LastAccessTimeUtc);
            e.WriteTime = Time(fi.LastWriteTimeUtc);
            CdriExternal.Post(h, e, p);
        }

        private static void Op(IntPtr h, byte[] path, Action<string> op)
        {
            string p = LocalPath(CdriExternal.Get(h).Folder, CdriExternal.Text(path));
            bool ok = p != null;
            if (ok)
            {
                try
                {
                    op(p);
                }
                catch (Exception)
                {
                    ok = false;
                }
            }
            OpDone(h, ok);
        }

        public static void WCdriStorageCreateDir(IntPtr h, IntPtr parent, byte[] path)
        {
            Op(h, path, p => Directory.CreateDirectory(p));
        }

        public static void WCdriStorageDeleteDir(IntPtr h, IntPtr parent, byte[] path)
        {
            Op(h, path, p => Directory.Delete(p, false));
        }

        public static void WCdriStorageRecursiveDeleteDir(IntPtr h, IntPtr parent, byte[] path)
        {
            Op(h, path, p => Directory.Delete(p, true));
        }

        public static void WCdriStorageDeleteFile(IntPtr h, IntPtr parent, byte[] path)
        {
            Op(h, path, p => { if (!File.Exists(p)) throw new FileNotFoundException(p); File.Delete(p); });
        }

        public static void WCdriStorageRename(IntPtr h, IntPtr parent, byte[] path, byte[] newPath)
        {
            string to = LocalPath(CdriExternal.Get(h).Folder, CdriExternal.Text(newPath));
            Op(h, path, p =>
            {
                if (to == null)
                    throw new IOException();
                if (Directory.Exists(p))
                    Directory.Move(p, to);
                else
                    File.Move(p, to);
            });
        }

        /// <summary>One event per item of the folder, then an event without a name.</summary>
        public static void WCdriStorageList(IntPtr h, IntPtr parent, byte[] path)
        {
            string p = LocalPath(CdriExternal.Get(h).Folder, CdriExternal.Text(path));
            if (p == null || !Directory.Exists(p))
            {
                OpDone(h, false);
                return;
            }
            foreach (FileSystemInfo fi in new DirectoryInfo(p).GetFileSystemInfos())
                PostInfo(h, fi);
            OpDone(h, true);
        }

        public static void WCdriStorageGetInfo(IntPtr h, IntPtr parent, byte[] path)
        {
            string p = LocalPath(CdriExternal.Get(h).Folder, CdriExternal.Text(path));
            if (p != null && File.Exists(p))
                PostInfo(h, new FileInfo(p));
            else if (p != null && Directory.Exists(p))
                PostInfo(h, new DirectoryInfo(p));
            else
                OpDone(h, false);
        }

        /// <summary>The bytes the files under the path take (in Size).</summary>
        public static void WCdriStorageGetUsage(IntPtr h, IntPtr parent, byte[] path)
        {
            string p = LocalPath(CdriExternal.Get(h).Folder, CdriExternal.Text(path));
            if (p == null || !Directory.Exists(p))
            {
                OpDone(h, false);
                return;
            }
            ulong size = 0;
            foreach (FileInfo f in new DirectoryInfo(p).GetFiles("*", SearchOption.AllDirectories))
                size += (ulong)f.Length;
            CdriExternal.Post(h, new CdriStorageEventOpComplete { Event = WRAP_CDRI_E_EVENT.WCDRI_E_EVENT_OPERATION_COMPLETE, Size = size }, IntPtr.Zero);
        }

        /// <summary>Extracts zipName of the storage zipAddr into dstPath of this storage.</summary>
        public static void WCdriStorageUnzip(IntPtr h, IntPtr parent, byte[] dstPath, IntPtr zipAddr, byte[] zipName)
        {
            string zip = LocalPath(CdriExternal.Folder(zipAddr), CdriExternal.Text(zipName));
            Op(h, dstPath, p =>
            {
                if (zip == null)
                    throw new IOException();
                Directory.CreateDirectory(p);
                using (ZipArchive a = new ZipArchive(File.OpenRead(zip), ZipArchiveMode.Read))
                    foreach (ZipArchiveEntry entry in a.Entries)
                    {
                        string target = LocalPath(p, entry.FullName);
                        if (target == null)
                            throw new IOException();
                        if (entry.FullName.EndsWith("/"))
                            Directory.CreateDirectory(target);
                        else
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(target));
                            using (Stream src = entry.Open())
                            using (FileStream dst = File.Create(target))
                                src.CopyTo(dst);
                        }
                    }
            });
        }

        #endregion

        #region File

        public static void WCdriFileConfig(IntPtr h, IntPtr addr, byte[] name, CDRI_E_MODE access, FS_E_FILE_DISPOSITION disposition)
        {
            CdriExternal.Resource r = CdriExternal.Get(h);
            r.FileName = LocalPath(CdriExternal.Folder(addr), CdriExternal.Text(name));
            r.Access = access;
            r.Disposition = disposition;
        }

        /// <summary>A file the device database refers to by id.</summary>
        public static void WCdriFileConfigDb(IntPtr h, int id, CDRI_E_MODE access, FS_E_FILE_DISPOSITION disposition)
        {
            CdriExternal.Resource r = CdriExternal.Get(h);
            r.FileName = Path.Combine(Path.Combine(CdriExternal.Root, "db"), id.ToString());
            r.Access = access;
            r.Disposition = disposition;
        }

        public static void WCdriFileOpen(IntPtr h)
        {
            CdriExternal.Resource r = CdriExternal.Get(h);
            try
            {
                FileMode mode;
                switch (r.Disposition)
                {
                    case FS_E_FILE_DISPOSITION.CREATE: mode = FileMode.Create; break;
                    case FS_E_FILE_DISPOSITION.CREATE_NEW: mode = FileMode.CreateNew; break;
                    case FS_E_FILE_DISPOSITION.TRUNC: mode = FileMode.Truncate; break;
                    default: mode = FileMode.Open; break;
                }
                FileAccess access = (r.Access & CDRI_E_MODE.WRITE) != 0 ? ((r.Access & CDRI_E_MODE.READ) != 0 ? FileAccess.ReadWrite : FileAccess.Write) : FileAccess.Read;
                if (mode != FileMode.Open)
                    Directory.CreateDirectory(Path.GetDirectoryName(r.FileName));
                r.File = new FileStream(r.FileName, mode, access);
                CdriExternal.Post(h, new CdriFileEventOpen { Event = WRAP_CDRI_E_EVENT.FILE_OPEN, Size = r.File.Length }, IntPtr.Zero);
            }
            catch (Exception)
            {
                CdriExternal.Post(h, new CdriFileEventClose { Event = WRAP_CDRI_E_EVENT.FILE_CLOSE, Result = 1 }, IntPtr.Zero);
            }
        }

        public static void WCdriFileClose(IntPtr h)
        {
            CdriExternal.Resource r = CdriExternal.Get(h);
            if (r.File != null)
            {
                r.File.Dispose();
                r.File = null;
            }
            CdriExternal.Post(h, new CdriFileEventClose { Event = WRAP_CDRI_E_EVENT.FILE_CLOSE, Result = 0 }, IntPtr.Zero);
        }

        public static bool WCdriFileIsWriteable(IntPtr h)
        {
            return (CdriExternal.Get(h).Access & CDRI_E_MODE.WRITE) != 0;
        }

        /// <summary>Sends count bytes from position; the end of the file is reported as Rx empty.</summary>
        public static void WCdriFileReadAt(IntPtr h, int count, long position)
        {
            CdriExternal.Resource r = CdriExternal.Get(h);
            if (r.File == null || !r.File.CanRead)
            {
                CdriExternal.Post(h, WRAP_CDRI_E_EVENT.WCDRI_EVENT_RUN_ERROR);
                return;
            }
            byte[] b = new byte[count];
            r.File.Position = position;
            int n = r.File.Read(b, 0, count);
            if (n > 0)
            {
                IntPtr p = Marshal.AllocHGlobal(n);
                Marshal.Copy(b, 0, p, n);
                CdriExternal.Post(h, new CdriEventDataRx { Event = WRAP_CDRI_E_EVENT.WCDRI_EVENT_RX, Data = p, Size = n }, p);
            }
            if (n < count)
                CdriExternal.Post(h, WRAP_CDRI_E_EVENT.WCDRI_EVENT_RX_EMPTY);
        }

        #endregion
    }
}
