/*
 * Specialises CdriStream for remote files. The constructors configure the native handle either by
 * storage address and name or by numeric id, translating .NET FileMode and FileAccess into native
 * disposition and mode flags. Open, Close and ReadRequest forward to native calls and do nothing
 * while Handle is IntPtr.Zero. EventHandler decodes file open and close events to set the length
 * and the Opened flag and to raise the base class's ready, active, error and unready
 * notifications. It then passes every event on to the base handler.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Wrapper
{
    public class CdriFileStream : CdriStream
    {
        string Name;
        FileMode Mode;
        FileAccess Access;
        bool Opened;

        public CdriFileStream(CdriAddr storage, string name, FileMode mode, FileAccess access) : 
            base(TracePrintGenerated.CDRI_E_TYPE.FILE, TracePrintGenerated.CDRI_E_MODE.READ | TracePrintGenerated.CDRI_E_MODE.WRITE)
        {
            ForceActive = false;
            Name = name;
            Mode = mode;
            Access = access;
            Address = storage;
            ExternalEntryPoints.WCdriFileConfig(Handle, Address.ToIntPtr(),
                CdriExternal.EncodeString(name),
                FileAccessToCdriMode(access),
                FileModeToCdriDisp(mode));
            SetRx(DataWindow, DataGrid);
        }

        public CdriFileStream(int Id, FileMode mode, FileAccess access)
            : base(TracePrintGenerated.CDRI_E_TYPE.FILE, TracePrintGenerated.CDRI_E_MODE.READ | TracePrintGenerated.CDRI_E_MODE.WRITE)
        {
            ForceActive = false;
            Name = String.Empty;
            Mode = mode;
            Access = access;
            ExternalEntryPoints.WCdriFileConfigDb(Handle, Id,
                FileAccessToCdriMode(access),
                FileModeToCdriDisp(mode));
            SetRx(DataWindow, DataGrid);
        }

        public override void Open()
        {
            if (Handle == IntPtr.Zero)
                return;
            ExternalEntryPoints.WCdriFileOpen(Handle);
        }

        public override void Close()
        {
            if (Handle == IntPtr.Zero)
                return;
            ExternalEntryPoints.WCdriFileClose(Handle);
            base.Close();
        }

        public override bool CanSeek { get { return true; } }

        public override bool CanWrite
        {
            get
            {
                if (Handle == IntPtr.Zero)
                    return false;
                return ExternalEntryPoints.WCdriFileIsWriteable(Handle);
            }
        }

        public override void ReadRequest(long Position, int Count)
        {
            if (Handle == IntPtr.Zero)
                return;
            // A zero-byte request is dropped without reaching the native side.
            if (Count == 0)
                return;
            ExternalEntryPoints.WCdriFileReadAt(Handle, Count, Position);
        }

        /// <summary>
        /// Append, Create and OpenOrCreate all map to CREATE. Any unlisted value falls back to
        /// OPEN.
        /// </summary>
        private TracePrintGenerated.FS_E_FILE_DISPOSITION FileModeToCdriDisp(FileMode mode)
        {
            switch (mode)
            {
                case FileMode.Append:
                    return TracePrintGenerated.FS_E_FILE_DISPOSITION.CREATE;
                case FileMode.Create:
                    return TracePrintGenerated.FS_E_FILE_DISPOSITION.CREATE;
                case FileMode.CreateNew:
                    return TracePrintGenerated.FS_E_FILE_DISPOSITION.CREATE_NEW;
                case FileMode.Open:
                    return TracePrintGenerated.FS_E_FILE_DISPOSITION.OPEN;
                case FileMode.OpenOrCreate:
                    return TracePrintGenerated.FS_E_FILE_DISPOSITION.CREATE;
                case FileMode.Truncate:
                    return TracePrintGenerated.FS_E_FILE_DISPOSITION.TRUNC;
                default:
                    return TracePrintGenerated.FS_E_FILE_DISPOSITION.OPEN;
            }
        }

        /// <summary>
        /// Any access value outside Read, Write and ReadWrite maps to AUTO.
        /// </summary>
        private TracePrintGenerated.CDRI_E_MODE FileAccessToCdriMode(FileAccess access)
        {
            switch (access)
            {
                case FileAccess.Read:
                    return TracePrintGenerated.CDRI_E_MODE.READ;
                case FileAccess.Write:
                    return TracePrintGenerated.CDRI_E_MODE.WRITE;
                case FileAccess.ReadWrite:
                    return TracePrintGenerated.CDRI_E_MODE.READ | TracePrintGenerated.CDRI_E_MODE.WRITE;
                default:
                    return TracePrintGenerated.CDRI_E_MODE.AUTO;
            }
        }

        internal override void EventHandler(IntPtr Ptr, CdriEventDataHead Head)
        {
            switch (Head.Event)
            {
                case TracePrintGenerated.WRAP_CDRI_E_EVENT.FILE_OPEN:
                    OnOpen((CdriFileEventOpen)Marshal.PtrToStructure(Ptr, typeof(CdriFileEventOpen)));
                    break;
                case TracePrintGenerated.WRAP_CDRI_E_EVENT.FILE_CLOSE:
                    OnClose((CdriFileEventClose)Marshal.PtrToStructure(Ptr, typeof(CdriFileEventClose)));
                    break;
                default:
                    break;
            }
            // Runs for every event, including the two decoded above, so base-class handling always
            // follows the file-specific handling.
            base.EventHandler(Ptr, Head);
        }


        /// <summary>
        /// The length is set before Ready and Active are raised, so handlers of the Active state,
        /// such as CdriFile.DownloadStarted, read the real size.
        /// </summary>
        private void OnOpen(CdriFileEventOpen Data)
        {
            SetLength(Data.Size);
            Opened = true;
            CdriEventReady();
            CdriEventActive();
        }

        private void OnClose(CdriFileEventClose Data)
        {
            // A nonzero close result after a successful open is reported as RunError. One that
            // arrives before any open is reported as AllocError, and a zero result simply makes
            // the stream Unready.
            if (Data.Result != 0)
            {
                if (Opened)
                    CdriEventError(CdriResult.RunError);
                else
                    CdriEventError(CdriResult.AllocError);
            }
            else
                CdriEventUnready();
            Opened = false;
        }
    }
}
