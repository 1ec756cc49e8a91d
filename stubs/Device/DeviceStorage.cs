// The device's file storage (part of the PBX stand-in, see Program.cs): the CDRI requests of the panels
// (channel DeviceLink.ChannelCdri, ops and answer layout in Wrapper's CdriExternal) work on the folders under
// Storage/ in the data folder, one per storage (log_<SERVICE>, phy_<n>, a storage id; "db" for the files the
// database refers to by id). Files opened by a link are kept per link and closed when it ends.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using TracePrintGenerated;
using Wrapper;

namespace NetSpkDevice
{
    public static class DeviceStorage
    {
        private static readonly Dictionary<DeviceSession, Dictionary<int, FileStream>> s_Files = new Dictionary<DeviceSession, Dictionary<int, FileStream>>();

        public static void Init()
        {
            DeviceServer.Register(DeviceLink.ChannelCdri, OnRequest);
            DeviceServer.SessionClosed += delegate(DeviceSession s)
            {
                Dictionary<int, FileStream> files;
                if (!s_Files.TryGetValue(s, out files))
                    return;
                foreach (FileStream f in files.Values)
                    f.Dispose();
                s_Files.Remove(s);
            };
        }

        public static string Root
        {
            get { return Path.Combine(DeviceServer.DataFolder, "Storage"); }
        }

        public static string ServiceFolder(FS_E_LOG_STORAGE_SERVICE service)
        {
            return Path.Combine(Root, "log_" + service.ToString());
        }

        /// <summary>Local path of a storage path ('/' or '\' separated); null when it leaves the folder.</summary>
        public static string LocalPath(string folder, string path)
        {
            string rel = path.Replace('\\', '/').Trim('/');
            foreach (string part in rel.Split('/'))
                if (part == "..")
                    return null;
            return rel.Length == 0 ? folder : Path.Combine(folder, rel.Replace('/', Path.DirectorySeparatorChar));
        }

        /// <summary>Folder of a storage name; null for a name that is not one.</summary>
        private static string Folder(string storage)
        {
            if (storage.Length == 0 || storage.IndexOfAny(new[] { '/', '\\' }) >= 0 || storage == "..")
                return null;
            return Path.Combine(Root, storage);
        }

        private static void OnRequest(DeviceSession session, byte[] payload)
        {
            BinaryReader r = new BinaryReader(new MemoryStream(payload));
            int key = r.ReadInt32();
            byte op = r.ReadByte();
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            w.Write(key);
            Dictionary<int, FileStream> files;
            if (!s_Files.TryGetValue(session, out files))
                s_Files.Add(session, files = new Dictionary<int, FileStream>());
            FileStream file;
            files.TryGetValue(key, out file);
            switch (op)
            {
                case CdriExternal.OpFileOpen:
                    if (file != null)
                        file.Dispose();
                    files.Remove(key);
                    file = Open(r.ReadString(), r.ReadString(), (CDRI_E_MODE)r.ReadInt32(), (FS_E_FILE_DISPOSITION)r.ReadInt32());
                    if (file != null)
                    {
                        files.Add(key, file);
                        Event(w, WRAP_CDRI_E_EVENT.FILE_OPEN).Write(file.Length);
                    }
                    else
                        Event(w, WRAP_CDRI_E_EVENT.FILE_CLOSE).Write(1);
                    break;
                case CdriExternal.OpFileClose:
                    if (file != null)
                        file.Dispose();
                    files.Remove(key);
                    Event(w, WRAP_CDRI_E_EVENT.FILE_CLOSE).Write(0);
                    break;
                case CdriExternal.OpFileRead:
                    Read(w, file, r.ReadInt32(), r.ReadInt64());
                    break;
                case CdriExternal.OpFileWrite:
                    byte[] data = r.ReadBytes(r.ReadInt32());
                    if (file == null || !file.CanWrite)
                        Event(w, WRAP_CDRI_E_EVENT.WCDRI_EVENT_RUN_ERROR);
                    else
                    {
                        file.Write(data, 0, data.Length);
                        file.Flush();
                        Event(w, WRAP_CDRI_E_EVENT.WCDRI_EVENT_TX).Write((ulong)data.Length);
                    }
                    break;
                default:
                    StorageOp(w, op, Folder(r.ReadString()), r);
                    break;
            }
            session.Send(DeviceLink.ChannelCdri, ms.ToArray());
        }

        private static BinaryWriter Event(BinaryWriter w, WRAP_CDRI_E_EVENT ev)
        {
            w.Write((int)ev);
            return w;
        }

        private static FileStream Open(string storage, string name, CDRI_E_MODE access, FS_E_FILE_DISPOSITION disposition)
        {
            string folder = Folder(storage);
            string path = folder == null ? null : LocalPath(folder, name);
            if (path == null)
                return null;
            FileMode mode;
            switch (disposition)
            {
                case FS_E_FILE_DISPOSITION.CREATE: mode = FileMode.Create; break;
                case FS_E_FILE_DISPOSITION.CREATE_NEW: mode = FileMode.CreateNew; break;
                case FS_E_FILE_DISPOSITION.TRUNC: mode = FileMode.Truncate; break;
                default: mode = FileMode.Open; break;
            }
            FileAccess fa = (access & CDRI_E_MODE.WRITE) != 0 ? ((access & CDRI_E_MODE.READ) != 0 ? FileAccess.ReadWrite : FileAccess.Write) : FileAccess.Read;
            try
            {
                if (mode != FileMode.Open)
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                return new FileStream(path, mode, fa);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>Sends count bytes from position; the end of the file is reported as Rx empty.</summary>
        private static void Read(BinaryWriter w, FileStream file, int count, long position)
        {
            if (file == null || !file.CanRead)
            {
                Event(w, WRAP_CDRI_E_EVENT.WCDRI_EVENT_RUN_ERROR);
                return;
            }
            byte[] b = new byte[count];
            file.Position = position;
            int n = file.Read(b, 0, count);
            if (n > 0)
            {
                Event(w, WRAP_CDRI_E_EVENT.WCDRI_EVENT_RX).Write(n);
                w.Write(b, 0, n);
            }
            if (n < count)
                Event(w, WRAP_CDRI_E_EVENT.WCDRI_EVENT_RX_EMPTY);
        }

        private static void Done(BinaryWriter w, bool ok, ulong size)
        {
            Event(w, WRAP_CDRI_E_EVENT.WCDRI_E_EVENT_OPERATION_COMPLETE).Write(ok ? 0 : 1);
            w.Write(size);
            w.Write(false);
        }

        private static void Info(BinaryWriter w, FileSystemInfo fi)
        {
            FileInfo file = fi as FileInfo;
            FS_B_STORAGE_ITEM_ATTRIBUTES attrs = 0;
            if ((fi.Attributes & FileAttributes.ReadOnly) != 0)
                attrs |= FS_B_STORAGE_ITEM_ATTRIBUTES.FS_B_STORAGE_ITEM_ATTRIB_READ_ONLY;
            if ((fi.Attributes & FileAttributes.Hidden) != 0)
                attrs |= FS_B_STORAGE_ITEM_ATTRIBUTES.FS_B_STORAGE_ITEM_ATTRIB_HIDDEN;
            Event(w, WRAP_CDRI_E_EVENT.WCDRI_E_EVENT_OPERATION_COMPLETE).Write(0);
            w.Write(file != null ? (ulong)file.Length : 0);
            w.Write(true);
            w.Write(fi.Name);
            w.Write((int)(file != null ? FS_E_STORAGE_ITEM_TYPE.FS_E_STORAGE_ITEM_FILE : FS_E_STORAGE_ITEM_TYPE.FS_E_STORAGE_ITEM_DIR));
            w.Write((int)attrs);
            w.Write(fi.CreationTimeUtc.Ticks);
            w.Write(fi.LastAccessTimeUtc.Ticks);
            w.Write(fi.LastWriteTimeUtc.Ticks);
        }

        private static void StorageOp(BinaryWriter w, byte op, string folder, BinaryReader r)
        {
            if (op == CdriExternal.OpStorageOpen)
            {
                if (folder == null)
                    Event(w, WRAP_CDRI_E_EVENT.WCDRI_E_EVENT_CLOSE).Write(1);
                else
                {
                    Directory.CreateDirectory(folder);
                    Event(w, WRAP_CDRI_E_EVENT.WCDRI_E_EVENT_OPEN).Write(0L);
                }
                return;
            }
            string p = folder == null ? null : LocalPath(folder, r.ReadString());
            if (p == null)
            {
                Done(w, false, 0);
                return;
            }
            bool ok = true;
            try
            {
                switch (op)
                {
                    case CdriExternal.OpCreateDir:
                        Directory.CreateDirectory(p);
                        break;
                    case CdriExternal.OpDeleteDir:
                        Directory.Delete(p, false);
                        break;
                    case CdriExternal.OpRecursiveDeleteDir:
                        Directory.Delete(p, true);
                        break;
                    case CdriExternal.OpDeleteFile:
                        if (!File.Exists(p))
                            throw new FileNotFoundException(p);
                        File.Delete(p);
                        break;
                    case CdriExternal.OpRename:
                        string to = LocalPath(folder, r.ReadString());
                        if (to == null)
                            throw new IOException();
                        if (Directory.Exists(p))
                            Directory.Move(p, to);
                        else
                            File.Move(p, to);
                        break;
                    case CdriExternal.OpList:
                        foreach (FileSystemInfo fi in new DirectoryInfo(p).GetFileSystemInfos())
                            Info(w, fi);
                        break;
                    case CdriExternal.OpGetInfo:
                        if (File.Exists(p))
                            Info(w, new FileInfo(p));
                        else if (Directory.Exists(p))
                            Info(w, new DirectoryInfo(p));
                        else
                            Done(w, false, 0);
                        return;
                    case CdriExternal.OpGetUsage:
                        ulong size = 0;
                        foreach (FileInfo f in new DirectoryInfo(p).GetFiles("*", SearchOption.AllDirectories))
                            size += (ulong)f.Length;
                        Done(w, true, size);
                        return;
                    case CdriExternal.OpUnzip:
                        string zipFolder = Folder(r.ReadString());
                        string zip = zipFolder == null ? null : LocalPath(zipFolder, r.ReadString());
                        Unzip(p, zip);
                        break;
                    default:
                        ok = false;
                        break;
                }
            }
            catch (Exception)
            {
                ok = false;
                if (op == CdriExternal.OpList)
                {
                    // The items sent so far are dropped with the failed answer.
                    w.BaseStream.SetLength(4);
                    w.BaseStream.Position = 4;
                }
            }
            Done(w, ok, 0);
        }

        private static void Unzip(string dst, string zip)
        {
            if (zip == null)
                throw new IOException();
            Directory.CreateDirectory(dst);
            using (ZipArchive a = new ZipArchive(File.OpenRead(zip), ZipArchiveMode.Read))
                foreach (ZipArchiveEntry entry in a.Entries)
                {
                    string target = LocalPath(dst, entry.FullName);
                    if (target == null)
                        throw new IOException();
                    if (entry.FullName.EndsWith("/"))
                        Directory.CreateDirectory(target);
                    else
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        using (Stream src = entry.Open())
                        using (FileStream f = File.Create(target))
                            src.CopyTo(f);
                    }
                }
        }
    }
}
