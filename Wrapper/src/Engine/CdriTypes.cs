/*
 * Defines the state and result codes of the CDRI layer, a storage address that can be handed to
 * native code, and the structs that native events are read into. CdriAddr keeps its address as a
 * kind byte followed by a payload. ToIntPtr copies that address once into unmanaged memory behind
 * a 4-byte length, and the block is reused until a Set method replaces Value or the finalizer
 * frees it. The event structs use sequential layout with 4-byte packing, so their fields line up
 * with the native records.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using TracePrintGenerated;

namespace Wrapper
{
    public enum CdriState
    {
        Unready,
        WaitReady,
        Ready,
        Active,
        WaitUnready,
        WaitUnreadyRestart,
        Error,
    }

    /// <summary>
    /// Members take implicit values from 0 in declaration order, so inserting or reordering one
    /// changes the number of every member after it.
    /// </summary>
    public enum CdriResult
    {
        Ok,
        Cancel,
        AllocError,
        RunError,
        RxDataWhileUnreadyError,
        RxEmptyWhileUnreadyError,
        TxDataAcknowledgeMismatchError,
        TxDataAcknowledgeWhileUnreadyError,
        TxEmptyWhileUnreadyError,
    }

    public enum CdriFileState
    {
        Closed,
        Connecting,
        Downloading,
        Uploading,
        Complete,
        SourceError,
        DestinationError,
    }

    public enum CdriStorageState
    {
        Close,
        Open,
        Result,
        Notify,
        Error,
    }

    /// <summary>
    /// Address of a device storage: a logical storage service, a physical storage location or a
    /// storage id, with the name and icons it is shown with. Value holds the kind byte and the
    /// address.
    /// </summary>
    public class CdriAddr
    {
        public const byte KindLogical = 1;
        public const byte KindPhysical = 2;
        public const byte KindId = 3;

        public string Name;
        public byte[] Value;
        public Image SmallImage;
        public Image LargeImage;
        private IntPtr m_Native;

        /// <summary>
        /// An address with an empty Value; ToIntPtr then yields a 4-byte block holding length 0,
        /// and it equals every other empty address whatever its name.
        /// </summary>
        public CdriAddr(string name)
        {
            Name = name;
            Value = new byte[0];
        }

        public CdriAddr(string name, Guid value)
        {
            Name = name;
            // A Guid gives 16 bytes, so Value is 17 bytes long with KindId first.
            Value = Make(KindId, value.ToByteArray());
        }

        /// <summary>
        /// Frees the native block when the object is collected, which is why the pointer from
        /// ToIntPtr stays valid only while this object is reachable.
        /// </summary>
        ~CdriAddr()
        {
            if (m_Native != IntPtr.Zero)
                Marshal.FreeHGlobal(m_Native);
        }

        /// <summary>
        /// Prepends the kind byte: Make(KindPhysical, {5,0,0,0}) gives {2,5,0,0,0}.
        /// </summary>
        private static byte[] Make(byte kind, byte[] data)
        {
            byte[] v = new byte[data.Length + 1];
            v[0] = kind;
            data.CopyTo(v, 1);
            return v;
        }

        public void SetLogStorageAddr(FS_E_LOG_STORAGE_SERVICE service)
        {
            // BitConverter writes the int as four bytes in machine byte order, so Value is five
            // bytes; Free drops the cached block so the next ToIntPtr rebuilds it from the new
            // Value.
            Value = Make(KindLogical, BitConverter.GetBytes((int)service));
            Free();
        }

        public void SetPhyStorageAddr(int location)
        {
            Value = Make(KindPhysical, BitConverter.GetBytes(location));
            Free();
        }

        private void Free()
        {
            if (m_Native != IntPtr.Zero)
                Marshal.FreeHGlobal(m_Native);
            m_Native = IntPtr.Zero;
        }

        /// <summary>The address for the native layer: its length (4 bytes) and Value; valid while this object lives.</summary>
        public IntPtr ToIntPtr()
        {
            if (m_Native == IntPtr.Zero)
            {
                // For Value {2,5,0,0,0} this allocates 9 bytes: the Int32 5 at offset 0, then the
                // five Value bytes from offset 4.
                m_Native = Marshal.AllocHGlobal(4 + Value.Length);
                Marshal.WriteInt32(m_Native, Value.Length);
                Marshal.Copy(Value, 0, m_Native + 4, Value.Length);
            }
            return m_Native;
        }

        /// <summary>
        /// Equality depends only on the bytes of Value, so Name and the images are ignored, and
        /// GetHashCode uses the same bytes, so equal addresses hash alike.
        /// </summary>
        public override bool Equals(object obj)
        {
            CdriAddr a = obj as CdriAddr;
            if (a == null || a.Value.Length != Value.Length)
                return false;
            for (int i = 0; i < Value.Length; i++)
                if (a.Value[i] != Value[i])
                    return false;
            return true;
        }

        public override int GetHashCode()
        {
            // Folds every byte in order, so the same bytes in another order usually hash
            // differently.
            int h = 17;
            foreach (byte b in Value)
                h = h * 31 + b;
            return h;
        }
    }

    // Events of the native CDRI layer. Each begins with the event code, so any of them can be
    // read first as CdriEventDataHead.

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CdriEventDataHead
    {
        public WRAP_CDRI_E_EVENT Event;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CdriEventDataRx
    {
        public WRAP_CDRI_E_EVENT Event;
        public IntPtr Data;
        public int Size;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CdriEventDataTx
    {
        public WRAP_CDRI_E_EVENT Event;
        public UInt64 Ack;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CdriFileEventOpen
    {
        public WRAP_CDRI_E_EVENT Event;
        public long Size;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CdriFileEventClose
    {
        public WRAP_CDRI_E_EVENT Event;
        public int Result;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CdriStorageEventClose
    {
        public WRAP_CDRI_E_EVENT Event;
        public int Result;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CdriStorageTime
    {
        public uint Year;
        public uint Month;
        public uint Day;
        public uint Hour;
        public uint Minute;
        public uint Second;
        public uint Microsecond;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CdriStorageEventOpComplete
    {
        public WRAP_CDRI_E_EVENT Event;
        public int Result;
        /// <summary>UTF-8 name of an item (not zero-terminated), IntPtr.Zero on the event that ends a list.</summary>
        public IntPtr Name;
        /// <summary>
        /// Number of UTF-8 bytes at Name; decoding must use this count because no terminator
        /// follows.
        /// </summary>
        public int NameSize;
        public FS_E_STORAGE_ITEM_TYPE Type;
        public FS_B_STORAGE_ITEM_ATTRIBUTES Attributes;
        public UInt64 Size;
        public CdriStorageTime CreateTime;
        public CdriStorageTime AccessTime;
        public CdriStorageTime WriteTime;
    }
}
