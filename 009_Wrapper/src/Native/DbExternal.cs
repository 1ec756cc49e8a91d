// Stand-in for the native PBX link library (DbExternal part): the asynchronous database protocol. Every
// call returns a reference at once; its reply is queued and handed to DbMain.ProcessEvent by the
// WrapperMain event loop through NextEvent. The device database needs the PBX link, which the stand-in
// cannot open (see WrapperExternal): device calls answer with the error a dropped link gives. The local
// database (local_db = true, the "loc_" tables) is kept by this stand-in in memory, as the library does.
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
        }

        private static readonly Queue<Reply> s_Replies = new Queue<Reply>();
        private static int s_LastRef;

        /// <summary>Takes the next reply into the m_* fields; false when none is waiting.</summary>
        public static bool NextEvent()
        {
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
            m_LastPage = 0;
            m_NumPages = 0;
            m_CommonInt = 0;
            return true;
        }

        /// <summary>Drops the replies not yet processed (on disconnect).</summary>
        public static void ClearEvents()
        {
            s_Replies.Clear();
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

        /// <summary>A request to the device: without a PBX link it fails as a dropped link does.</summary>
        private static int Device(int userRef)
        {
            return Post(false, userRef, -1, ErrNotConnected, null);
        }

        #region Device requests

        public static int SecGetActKey(bool renew, int userRef) { return Device(userRef); }
        public static int GetDbInfo(int userRef) { return Device(userRef); }
        public static int ReadRemoteScheme() { return Device(0); }
        public static int SyncBegin(int userRef, EDbSyncType type, bool lockDb, byte[] guid, int logNr) { return Device(userRef); }
        public static int SyncLock(int userRef, int tran) { return Device(userRef); }
        public static int SyncEnd(int userRef, int tran) { return Device(userRef); }
        public static int SyncCommit(int userRef, int tran, bool put) { return Device(userRef); }
        public static int SyncTranState(int userRef, int tran) { return Device(userRef); }
        public static int SyncDataResp(int tran) { return Device(0); }
        public static int SyncDataReqSend(int userRef) { return Device(userRef); }

        private static List<byte[]> s_SyncReq = new List<byte[]>();

        public static void SyncDataReqInit(int tran, int tableId) { s_SyncReq.Clear(); }
        public static void SyncDataReqAddRec(byte[] rec) { s_SyncReq.Add(rec); }
        public static void SyncDataReqAddInsert(byte[] rec) { s_SyncReq.Add(rec); }
        public static void SyncDataReqAddDelete(byte[] pk, int tc) { s_SyncReq.Add(pk); }
        public static void SyncDataReqAddUpdate(int tc, byte[] pk, int[] orders, byte[] rec) { s_SyncReq.Add(rec); }

        #endregion
    }
}
