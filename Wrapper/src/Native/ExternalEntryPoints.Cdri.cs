// Stand-in for the native PBX link library (its WCdri* entry points): device storages and files, kept by
// the device (requests of CdriExternal over the link); the resource states the library keeps itself are
// answered here with the events it sends. Without a link, opening a storage or a file fails and every
// storage operation, read or write ends in error, as with a device that is not there.
using System;
using System.Runtime.InteropServices;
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

        /// <summary>Received data the stream has taken over (the device sends only what is asked for).</summary>
        public static void WCdriResourceDataAck(IntPtr h, int size)
        {
        }

        public static IntPtr WCdriResourceAllocDataSeg(IntPtr h, out IntPtr data, int size)
        {
            data = Marshal.AllocHGlobal(Math.Max(size, 1));
            CdriExternal.Get(h).Segments[data] = size;
            return data;
        }

        /// <summary>Sends a data segment: the device writes it to the open file and acknowledges it.</summary>
        public static void WCdriResourcePost(IntPtr h, IntPtr seg)
        {
            CdriExternal.Resource r = CdriExternal.Get(h);
            int size = r.Segments[seg];
            r.Segments.Remove(seg);
            byte[] b = new byte[size];
            Marshal.Copy(seg, b, 0, size);
            Marshal.FreeHGlobal(seg);
            if (!CdriExternal.Request(h, CdriExternal.OpFileWrite, b))
                CdriExternal.Post(h, WRAP_CDRI_E_EVENT.WCDRI_EVENT_RUN_ERROR);
        }

        #endregion

        #region Storage

        public static void WCdriStorageConfig(IntPtr h, IntPtr addr)
        {
            CdriExternal.Get(h).Storage = CdriExternal.Storage(addr);
        }

        public static void WCdriStorageConfigService(IntPtr h, FS_E_LOG_STORAGE_SERVICE service)
        {
            CdriExternal.Get(h).Storage = CdriExternal.Service(service);
        }

        public static void WCdriStorageOpen(IntPtr h)
        {
            string storage = CdriExternal.Get(h).Storage;
            if (storage == null || !CdriExternal.Request(h, CdriExternal.OpStorageOpen, storage))
                CdriExternal.Post(h, new CdriStorageEventClose { Event = WRAP_CDRI_E_EVENT.WCDRI_E_EVENT_CLOSE, Result = 1 }, IntPtr.Zero);
        }

        public static void WCdriStorageClose(IntPtr h)
        {
            CdriExternal.Post(h, new CdriStorageEventClose { Event = WRAP_CDRI_E_EVENT.WCDRI_E_EVENT_CLOSE, Result = 0 }, IntPtr.Zero);
        }

        /// <summary>An operation on a path of the storage; it fails at once without a link.</summary>
        private static void Op(IntPtr h, byte op, params object[] args)
        {
            object[] all = new object[args.Length + 1];
            all[0] = CdriExternal.Get(h).Storage ?? "";
            args.CopyTo(all, 1);
            if (!CdriExternal.Request(h, op, all))
                CdriExternal.Post(h, new CdriStorageEventOpComplete { Event = WRAP_CDRI_E_EVENT.WCDRI_E_EVENT_OPERATION_COMPLETE, Result = 1 }, IntPtr.Zero);
        }

        public static void WCdriStorageCreateDir(IntPtr h, IntPtr parent, byte[] path)
        {
            Op(h, CdriExternal.OpCreateDir, CdriExternal.Text(path));
        }

        public static void WCdriStorageDeleteDir(IntPtr h, IntPtr parent, byte[] path)
        {
            Op(h, CdriExternal.OpDeleteDir, CdriExternal.Text(path));
        }

        public static void WCdriStorageRecursiveDeleteDir(IntPtr h, IntPtr parent, byte[] path)
        {
            Op(h, CdriExternal.OpRecursiveDeleteDir, CdriExternal.Text(path));
        }

        public static void WCdriStorageDeleteFile(IntPtr h, IntPtr parent, byte[] path)
        {
            Op(h, CdriExternal.OpDeleteFile, CdriExternal.Text(path));
        }

        public static void WCdriStorageRename(IntPtr h, IntPtr parent, byte[] path, byte[] newPath)
        {
            Op(h, CdriExternal.OpRename, CdriExternal.Text(path), CdriExternal.Text(newPath));
        }

        /// <summary>One event per item of the folder, then an event without a name.</summary>
        public static void WCdriStorageList(IntPtr h, IntPtr parent, byte[] path)
        {
            Op(h, CdriExternal.OpList, CdriExternal.Text(path));
        }

        public static void WCdriStorageGetInfo(IntPtr h, IntPtr parent, byte[] path)
        {
            Op(h, CdriExternal.OpGetInfo, CdriExternal.Text(path));
        }

        /// <summary>The bytes the files under the path take (in Size).</summary>
        public static void WCdriStorageGetUsage(IntPtr h, IntPtr parent, byte[] path)
        {
            Op(h, CdriExternal.OpGetUsage, CdriExternal.Text(path));
        }

        /// <summary>Extracts zipName of the storage zipAddr into dstPath of this storage.</summary>
        public static void WCdriStorageUnzip(IntPtr h, IntPtr parent, byte[] dstPath, IntPtr zipAddr, byte[] zipName)
        {
            Op(h, CdriExternal.OpUnzip, CdriExternal.Text(dstPath), CdriExternal.Storage(zipAddr) ?? "", CdriExternal.Text(zipName));
        }

        #endregion

        #region File

        public static void WCdriFileConfig(IntPtr h, IntPtr addr, byte[] name, CDRI_E_MODE access, FS_E_FILE_DISPOSITION disposition)
        {
            CdriExternal.Resource r = CdriExternal.Get(h);
            r.FileStorage = CdriExternal.Storage(addr) ?? "";
            r.FileName = CdriExternal.Text(name);
            r.Access = access;
            r.Disposition = disposition;
        }

        /// <summary>A file the device database refers to by id (storage "db").</summary>
        public static void WCdriFileConfigDb(IntPtr h, int id, CDRI_E_MODE access, FS_E_FILE_DISPOSITION disposition)
        {
            CdriExternal.Resource r = CdriExternal.Get(h);
            r.FileStorage = "db";
            r.FileName = id.ToString();
            r.Access = access;
            r.Disposition = disposition;
        }

        public static void WCdriFileOpen(IntPtr h)
        {
            CdriExternal.Resource r = CdriExternal.Get(h);
            if (!CdriExternal.Request(h, CdriExternal.OpFileOpen, r.FileStorage, r.FileName, (int)r.Access, (int)r.Disposition))
                CdriExternal.Post(h, new CdriFileEventClose { Event = WRAP_CDRI_E_EVENT.FILE_CLOSE, Result = 1 }, IntPtr.Zero);
        }

        public static void WCdriFileClose(IntPtr h)
        {
            if (!CdriExternal.Request(h, CdriExternal.OpFileClose))
                CdriExternal.Post(h, new CdriFileEventClose { Event = WRAP_CDRI_E_EVENT.FILE_CLOSE, Result = 0 }, IntPtr.Zero);
        }

        public static bool WCdriFileIsWriteable(IntPtr h)
        {
            return (CdriExternal.Get(h).Access & CDRI_E_MODE.WRITE) != 0;
        }

        /// <summary>Asks for count bytes from position; the device reports the end of the file as Rx empty.</summary>
        public static void WCdriFileReadAt(IntPtr h, int count, long position)
        {
            if (!CdriExternal.Request(h, CdriExternal.OpFileRead, count, position))
                CdriExternal.Post(h, WRAP_CDRI_E_EVENT.WCDRI_EVENT_RUN_ERROR);
        }

        #endregion
    }
}
