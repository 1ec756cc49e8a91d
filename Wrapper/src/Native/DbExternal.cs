// Stand-in for the native PBX link library (DbExternal part): the asynchronous database protocol. Every
// call returns a reference at once; its reply is queued and handed to DbMain.ProcessEvent by the
// WrapperMain event loop through NextEvent. Device calls go over the link (WrapperExternal, channel
// DeviceLink.ChannelDb) to the device stand-in (stubs/Device), whose replies and notifications NextEvent
// takes from the link; without a link, or when it breaks, they answer with the error a dropped link gives.
// The local database (local_db = true, the "loc_" tables) is kept by this stand-in in memory, as the library does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace Wrapper
{
    public static partial class DbExternal
    {
        public const string ErrNotConnected = "NOT_CONNECTED";
        public const string ErrNoSuchKey = "NO_SUCH_KEY";
        public const string ErrKeyExists = "KEY_EXISTS";
        public const string ErrNoSuchTable = "NO_SUCH_TABLE";
        public const string ErrNoSuchTran = "NO_SUCH_TRAN";

        // Fields of the event being processed (set by NextEvent).
        public static EDbEvent m_Event;
        public static int m_UserRef;
        public static int m_Ref;
        public static int m_Tran;
        public static string m_Error;
        public static List<byte[]> m_Bytes;
        public static Guid m_Guid;
        public static int m_LastLogNr;
        public static int m_LastPage;
        public static int m_NumPages;
        public static bool m_LocalDb;
        public static int m_CommonInt;

        private class Reply
        {
            public EDbEvent Event;
            public int UserRef;
            public int Ref;
            public int Tran;
            public string Error;
            public List<byte[]> Bytes;
            public bool LocalDb;
            public Guid Guid;
            public int LastLogNr;
            public int LastPage;
            public int NumPages;
            public int CommonInt;

            public static Reply Read(BinaryReader r)
            {
                Reply e = new Reply();
                e.Event = (EDbEvent)r.ReadByte();
                e.Ref = r.ReadInt32();
                e.Tran = r.ReadInt32();
                e.Error = r.ReadBoolean() ? r.ReadString() : null;
                e.Guid = new Guid(r.ReadBytes(16));
                e.LastLogNr = r.ReadInt32();
                e.LastPage = r.ReadInt32();
                e.NumPages = r.ReadInt32();
                e.CommonInt = r.ReadInt32();
                int n = r.ReadInt32();
                if (n >= 0)
                {
                    e.Bytes = new List<byte[]>();
                    for (int i = 0; i < n; i++)
                        e.Bytes.Add(ReadBytes(r));
                }
                return e;
            }
        }

        /// <summary>
        /// An event of the device (stubs/Device) on the link: the reply to a request (Command, Ref = the
        /// request's reference) or a notification / sync indication (Ref = the table id).
        /// </summary>
        public static byte[] DeviceEvent(EDbEvent ev, int reference, int tran, string error, Guid guid, int lastLogNr, int lastPage, int numPages, int commonInt, List<byte[]> bytes)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            w.Write((byte)ev);
            w.Write(reference);
            w.Write(tran);
            w.Write(error != null);
            if (error != null)
                w.Write(error);
            w.Write(guid.ToByteArray());
            w.Write(lastLogNr);
            w.Write(lastPage);
            w.Write(numPages);
            w.Write(commonInt);
            w.Write(bytes == null ? -1 : bytes.Count);
            if (bytes != null)
                foreach (byte[] b in bytes)
                    WriteBytes(w, b);
            return ms.ToArray();
        }

        /// <summary>Device requests on the link: the op, the request's reference, then its arguments.</summary>
        public enum DbOp : byte
        {
            SecGetActKey, GetDbInfo, ReadRemoteScheme, Subscribe, SelectAll, SelectKey, SelectKeys, ReadPk,
            BeginTran, Insert, Update, Delete, EndTran,
            SyncBegin, SyncLock, SyncEnd, SyncCommit, SyncTranState, SyncData,
        }

        /// <summary>Kinds of the entries of a SyncData request.</summary>
        public enum SyncEntry : byte { Rec, Insert, Delete, Update }

        public static void WriteBytes(BinaryWriter w, byte[] b)
        {
            w.Write(b == null ? -1 : b.Length);
            if (b != null)
                w.Write(b);
        }

        public static byte[] ReadBytes(BinaryReader r)
        {
            int n = r.ReadInt32();
            return n < 0 ? null : r.ReadBytes(n);
        }

        public static void WriteInts(BinaryWriter w, int[] a)
        {
            w.Write(a == null ? -1 : a.Length);
            if (a != null)
                foreach (int i in a)
                    w.Write(i);
        }

        public static int[] ReadInts(BinaryReader r)
        {
            int n = r.ReadInt32();
            if (n < 0)
                return null;
            int[] a = new int[n];
            for (int i = 0; i < n; i++)
                a[i] = r.ReadInt32();
            return a;
        }

        private static readonly Queue<Reply> s_Replies = new Queue<Reply>();
        private static int s_LastRef;

        private class Pending
        {
            public int UserRef;
            public DbOp Op;
            public int Tran = -1;
        }

        /// <summary>Device requests sent and not yet answered, by reference.</summary>
        private static readonly Dictionary<int, Pending> s_Pending = new Dictionary<int, Pending>();

        /// <summary>Takes the next reply into the m_* fields; false when none is waiting.</summary>
        public static bool NextEvent()
        {
            ReceiveDevice();
            if (s_Replies.Count == 0)
                return false;
            Reply r = s_Replies.Dequeue();
            m_Event = r.Event;
            m_UserRef = r.UserRef;
            m_Ref = r.Ref;
            m_Tran = r.Tran;
            m_Error = r.Error;
            m_Bytes = r.Bytes;
            m_LocalDb = r.LocalDb;
            m_LastPage = r.LastPage;
            m_NumPages = r.NumPages;
            m_CommonInt = r.CommonInt;
            if (!r.LocalDb)
            {
                m_Guid = r.Guid;
                m_LastLogNr = r.LastLogNr;
            }
            return true;
        }

        /// <summary>Drops the replies not yet processed (on disconnect).</summary>
        public static void ClearEvents()
        {
            s_Replies.Clear();
            s_Pending.Clear();
        }

        /// <summary>Queues the events the device sent; when the link is gone, the open requests fail as with a dropped link.</summary>
        private static void ReceiveDevice()
        {
            byte[] payload;
            while ((payload = WrapperExternal.Receive(DeviceLink.ChannelDb)) != null)
            {
                Reply r = Reply.Read(new BinaryReader(new MemoryStream(payload)));
                Pending p = null;
                if (r.Event == EDbEvent.Command)
                {
                    if (!s_Pending.TryGetValue(r.Ref, out p))
                        continue;
                    s_Pending.Remove(r.Ref);
                    r.UserRef = p.UserRef;
                    if (p.Op == DbOp.ReadRemoteScheme && r.Error == null)
                        r.Error = LoadRemoteScheme(r.Bytes);
                }
                else
                    r.UserRef = -1;
                s_Replies.Enqueue(r);
            }
            if (s_Pending.Count > 0 && WrapperExternal.LinkState != WrapperLinkState.Connected)
            {
                foreach (KeyValuePair<int, Pending> p in s_Pending)
                    s_Replies.Enqueue(new Reply { Event = EDbEvent.Command, UserRef = p.Value.UserRef, Ref = p.Key, Tran = -1, Error = ErrNotConnected });
                s_Pending.Clear();
            }
        }

        /// <summary>Sends a device request (a command of transaction tran); without a link it fails at once as a dropped link does.</summary>
        private static int DeviceRequest(int userRef, DbOp op, Action<BinaryWriter> args, int tran = -1)
        {
            int r = ++s_LastRef;
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            w.Write((byte)op);
            w.Write(r);
            args(w);
            if (!WrapperExternal.Send(DeviceLink.ChannelDb, ms.ToArray()))
            {
                s_Replies.Enqueue(new Reply { Event = EDbEvent.Command, UserRef = userRef, Ref = r, Tran = -1, Error = ErrNotConnected });
                return r;
            }
            s_Pending[r] = new Pending { UserRef = userRef, Op = op, Tran = tran };
            return r;
        }

        /// <summary>
        /// Ending a transaction cancels its commands not yet answered: their replies are dropped (DbSave ends the
        /// transaction at the first failed command, with the other commands in flight, and takes no later reply).
        /// </summary>
        private static void CancelCommands(bool local, int tran)
        {
            foreach (int r in s_Pending.Where(p => p.Value.Tran == tran).Select(p => p.Key).ToList())
                s_Pending.Remove(r);
            List<Reply> left = s_Replies.Where(e => e.Event != EDbEvent.Command || e.LocalDb != local || e.Tran != tran).ToList();
            s_Replies.Clear();
            left.ForEach(s_Replies.Enqueue);
        }

        private static int Post(bool local, int userRef, int tran, string error, List<byte[]> bytes)
        {
            int r = ++s_LastRef;
            s_Replies.Enqueue(new Reply { Event = EDbEvent.Command, UserRef = userRef, Ref = r, Tran = tran, Error = error, Bytes = bytes, LocalDb = local });
            return r;
        }

        private static void Notify(EDbEvent ev, int tableId, List<byte[]> bytes)
        {
            s_Replies.Enqueue(new Reply { Event = ev, UserRef = -1, Ref = tableId, Bytes = bytes, LocalDb = true });
        }

        #region Device requests

        public static int SecGetActKey(bool renew, int userRef) { return DeviceRequest(userRef, DbOp.SecGetActKey, w => w.Write(renew)); }
        public static int GetDbInfo(int userRef) { return DeviceRequest(userRef, DbOp.GetDbInfo, w => { }); }
        /// <summary>The device's scheme: its reply fills the scheme lists (as ReadLocalScheme(false) does).</summary>
        public static int ReadRemoteScheme() { return DeviceRequest(0, DbOp.ReadRemoteScheme, w => { }); }
        public static int SyncBegin(int userRef, EDbSyncType type, bool lockDb, byte[] guid, int logNr)
        {
            return DeviceRequest(userRef, DbOp.SyncBegin, w => { w.Write((byte)type); w.Write(lockDb); WriteBytes(w, guid); w.Write(logNr); });
        }
        public static int SyncLock(int userRef, int tran) { return DeviceRequest(userRef, DbOp.SyncLock, w => w.Write(tran)); }
        public static int SyncEnd(int userRef, int tran) { return DeviceRequest(userRef, DbOp.SyncEnd, w => w.Write(tran)); }
        public static int SyncCommit(int userRef, int tran, bool put) { return DeviceRequest(userRef, DbOp.SyncCommit, w => { w.Write(tran); w.Write(put); }); }
        public static int SyncTranState(int userRef, int tran) { return DeviceRequest(userRef, DbOp.SyncTranState, w => w.Write(tran)); }
        /// <summary>Acknowledges a sync indication; the device sends its pages without waiting, so nothing travels.</summary>
        public static int SyncDataResp(int tran) { return ++s_LastRef; }

        private static int s_SyncReqTran;
        private static int s_SyncReqTable;
        private static MemoryStream s_SyncReq = new MemoryStream();
        private static int s_SyncReqCount;

        /// <summary>Sends the entries added since SyncDataReqInit.</summary>
        public static int SyncDataReqSend(int userRef)
        {
            return DeviceRequest(userRef, DbOp.SyncData, w => { w.Write(s_SyncReqTran); w.Write(s_SyncReqTable); w.Write(s_SyncReqCount); w.Write(s_SyncReq.ToArray()); });
        }

        public static void SyncDataReqInit(int tran, int tableId)
        {
            s_SyncReqTran = tran;
            s_SyncReqTable = tableId;
            s_SyncReq = new MemoryStream();
            s_SyncReqCount = 0;
        }

        private static BinaryWriter SyncReqAdd(SyncEntry kind)
        {
            BinaryWriter w = new BinaryWriter(s_SyncReq);
            w.Write((byte)kind);
            s_SyncReqCount++;
            return w;
        }

        public static void SyncDataReqAddRec(byte[] rec) { WriteBytes(SyncReqAdd(SyncEntry.Rec), rec); }
        public static void SyncDataReqAddInsert(byte[] rec) { WriteBytes(SyncReqAdd(SyncEntry.Insert), rec); }
        public static void SyncDataReqAddDelete(byte[] pk, int tc) { BinaryWriter w = SyncReqAdd(SyncEntry.Delete); WriteBytes(w, pk); w.Write(tc); }
        public static void SyncDataReqAddUpdate(int tc, byte[] pk, int[] orders, byte[] rec)
        {
            BinaryWriter w = SyncReqAdd(SyncEntry.Update);
            w.Write(tc);
            WriteBytes(w, pk);
            WriteInts(w, orders);
            WriteBytes(w, rec);
        }

        #endregion
    }
}
