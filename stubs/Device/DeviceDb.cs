// The device database (part of the PBX stand-in, see Program.cs): the device tables of Scheme/scheme.xml in
// the Wrapper's table engine (DbExternal.TableStore, the one that keeps the panels' local database), kept in
// Database.bin of the data folder (written on every commit), and the answers to the panels' DbExternal
// requests on DeviceLink.ChannelDb. Every commit gets the next log number; a table's page in the
// synchronisation of an offline database is its id (a changed table is sent whole).
//
// Column-level API for the device's own code (runs on the server's worker thread, like every handler):
//   List<Dictionary<string, object>> DeviceDb.Rows(string table)
//       The rows of a device table, column name -> value: Integer columns of 1, 2 or 4 bytes and DateTime give
//       int, 8-byte Integer and TimeStamp give long, texts (Char, PChar) give string, everything else
//       (Image, Uuid, Hex / IP / MAC Char columns, secured columns as stored) gives byte[]. null: no such table.
//   string DeviceDb.Commit(string table, DeviceDb.Op op, Dictionary<string, object> values)
//       One change, committed at once: written to disk and notified to the panels as a panel's commit is.
//       Insert: values of the new row (missing columns are zero / empty); Update: the primary-key columns name
//       the row, the other given columns get the new values; Delete: the primary-key columns name the row.
//       Values as Rows gives them (int / long / string / byte[]). Returns null, or the error a panel would get
//       (DbExternal.ErrKeyExists, ErrNoSuchKey, ErrNoSuchTable).
//   event DeviceDb.ChangeHandler DeviceDb.Changed (string table, Op op, Dictionary<string, object> row)
//       Raised after every commit (a panel's, a synchronisation's or Commit's) for each row changed: the new
//       values, or the old ones of a deleted row.
//   DeviceDb.FileName   the database file in the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Wrapper;

namespace NetSpkDevice
{
    public static partial class DeviceDb
    {
        public enum Op { Insert, Update, Delete }

        public delegate void ChangeHandler(string table, Op op, Dictionary<string, object> row);

        public static event ChangeHandler Changed;

        public const string FileName = "Database.bin";

        private static DbExternal.TableStore s_Store;
        private static readonly Dictionary<string, DbExternal.LocalTable> s_ByName = new Dictionary<string, DbExternal.LocalTable>();
        private static byte[] s_Scheme;
        private static byte[] s_SchemeHash;
        private static string s_File;

        // The state kept in the file besides the rows.
        private static Guid s_Guid;
        private static int s_LastLogNr;
        /// <summary>Log number of the last commit that changed each table.</summary>
        private static readonly Dictionary<int, int> s_TableLog = new Dictionary<int, int>();
        /// <summary>Synchronisation transactions (put) that were committed.</summary>
        private static readonly List<int> s_Committed = new List<int>();

        /// <summary>Loads (or creates) the database of the data folder; the configuration rows are added, and the admin login when given. Returns an error or null.</summary>
        public static string Open(string folder, string adminUser, string adminPassword)
        {
            if (!DbExternal.ReadLocalScheme(false))
                return "Scheme " + DbExternal.SchemeFile + ": " + DbExternal.m_Error;
            s_Scheme = File.ReadAllBytes(DbExternal.SchemeFile);
            using (MD5 md5 = MD5.Create())
                s_SchemeHash = md5.ComputeHash(s_Scheme);
            s_Store = new DbExternal.TableStore(DbExternal.m_Tables, DbExternal.m_Columns);
            foreach (DbExternal.LocalTable t in s_Store.Tables.Values)
                s_ByName[t.Def.Name] = t;
            s_File = Path.Combine(folder, FileName);
            if (File.Exists(s_File))
                Load();
            else
            {
                s_Guid = Guid.NewGuid();
                s_LastLogNr = 0;
                Save();
            }
            DeviceServer.Register(DeviceLink.ChannelDb, Request);
            DeviceServer.SessionClosed += delegate(DeviceSession s)
            {
                foreach (int tran in State(s).Trans)
                {
                    List<DbExternal.LocalChange> none;
                    s_Store.EndTran(tran, true, out none);
                }
                s_States.Remove(s);
            };
            string error = AddConfig();
            if (error == null && adminUser != null)
                return AddAdmin(adminUser, adminPassword);
            return error;
        }

        #region File

        private static void Load()
        {
            using (BinaryReader r = new BinaryReader(File.OpenRead(s_File)))
            {
                s_Guid = new Guid(r.ReadBytes(16));
                s_LastLogNr = r.ReadInt32();
                s_Store.LastTran = r.ReadInt32();
                for (int n = r.ReadInt32(); n > 0; n--)
                    s_Committed.Add(r.ReadInt32());
                for (int n = r.ReadInt32(); n > 0; n--)
                {
                    int id = r.ReadInt32();
                    int log = r.ReadInt32();
                    int rows = r.ReadInt32();
                    DbExternal.LocalTable t = s_Store.Table(id);
                    if (t != null)
                        s_TableLog[id] = log;
                    for (; rows > 0; rows--)
                    {
                        byte[] rec = DbExternal.ReadBytes(r);
                        if (t != null)
                            t.Rows[DbExternal.TableStore.RecordKey(t, rec)] = rec;
                    }
                }
            }
        }

        /// <summary>Writes the database file (a new file replaces the old one only when it is complete).</summary>
        private static void Save()
        {
            string tmp = s_File + ".new";
            using (BinaryWriter w = new BinaryWriter(File.Create(tmp)))
            {
                w.Write(s_Guid.ToByteArray());
                w.Write(s_LastLogNr);
                w.Write(s_Store.LastTran);
                w.Write(s_Committed.Count);
                foreach (int tran in s_Committed)
                    w.Write(tran);
                w.Write(s_Store.Tables.Count);
                foreach (DbExternal.LocalTable t in s_Store.Tables.Values)
                {
                    int log;
                    s_TableLog.TryGetValue(t.Def.Id, out log);
                    w.Write(t.Def.Id);
                    w.Write(log);
                    w.Write(t.Rows.Count);
                    foreach (byte[] rec in t.Rows.Values)
                        DbExternal.WriteBytes(w, rec);
                }
            }
            if (File.Exists(s_File))
                File.Delete(s_File);
            File.Move(tmp, s_File);
        }

        #endregion

        #region Column-level API

        public static List<Dictionary<string, object>> Rows(string table)
        {
            DbExternal.LocalTable t;
            if (!s_ByName.TryGetValue(table, out t))
                return null;
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            foreach (byte[] rec in t.Rows.Values)
                rows.Add(Decode(t, rec));
            return rows;
        }

        public static string Commit(string table, Op op, Dictionary<string, object> values)
        {
            DbExternal.LocalTable t;
            if (!s_ByName.TryGetValue(table, out t))
                return DbExternal.ErrNoSuchTable;
            byte[][] fields = new byte[t.Cols.Count][];
            for (int i = 0; i < fields.Length; i++)
            {
                object v;
                values.TryGetValue(t.Cols[i].Name, out v);
                fields[i] = Field(t.Cols[i], v);
            }
            byte[] rec = DbExternal.TableStore.Record(t, fields);
            byte[] key = new byte[t.PkSize];
            Array.Copy(rec, t.PkOffset, key, 0, t.PkSize);
            int tran = s_Store.BeginTran();
            string error;
            if (op == Op.Insert)
                error = s_Store.Insert(tran, t.Def.Id, rec);
            else if (op == Op.Delete)
                error = s_Store.Delete(tran, t.Def.Id, key);
            else
            {
                List<int> orders = new List<int>();
                MemoryStream mapped = new MemoryStream();
                for (int i = 0; i < fields.Length; i++)
                {
                    if (t.Cols[i].PrimaryKey || !values.ContainsKey(t.Cols[i].Name))
                        continue;
                    orders.Add(t.Cols[i].Order);
                    mapped.Write(fields[i], 0, fields[i].Length);
                }
                error = s_Store.Update(tran, t.Def.Id, key, orders.ToArray(), mapped.ToArray());
            }
            List<DbExternal.LocalChange> applied;
            s_Store.EndTran(tran, error != null, out applied);
            if (error == null)
                Committed(applied, null);
            return error;
        }

        private static Dictionary<string, object> Decode(DbExternal.LocalTable t, byte[] rec)
        {
            Dictionary<string, object> row = new Dictionary<string, object>();
            byte[][] fields = DbExternal.TableStore.Fields(t, rec);
            for (int i = 0; i < fields.Length; i++)
                row[t.Cols[i].Name] = Value(t.Cols[i], fields[i]);
            return row;
        }

        private static bool IsText(DbExternalColumn c)
        {
            return !c.Secured && (c.Type == EDbExternalColumnType.PChar || c.Type == EDbExternalColumnType.Char
                && c.Format != EDbExternalColumnFormat.Hex && c.Format != EDbExternalColumnFormat.IpAddr && c.Format != EDbExternalColumnFormat.MacAddr);
        }

        /// <summary>A column's value from its field (as a mapped record carries it).</summary>
        private static object Value(DbExternalColumn c, byte[] f)
        {
            if (IsText(c))
                return Encoding.UTF8.GetString(f, 0, Math.Max(f.Length - 1, 0));
            if (c.Secured)
                return f;
            switch (c.Type)
            {
                case EDbExternalColumnType.Integer:
                    if (c.Size == 8)
                        return BitConverter.ToInt64(f, 0);
                    if (c.Size == 4)
                        return BitConverter.ToInt32(f, 0);
                    if (c.Size == 2)
                        return c.Format == EDbExternalColumnFormat.Unsigned ? (int)BitConverter.ToUInt16(f, 0) : BitConverter.ToInt16(f, 0);
                    return (int)f[0];
                case EDbExternalColumnType.DateTime:
                    return BitConverter.ToInt32(f, 0);
                case EDbExternalColumnType.TimeStamp:
                    return BitConverter.ToInt64(f, 0);
                case EDbExternalColumnType.Image:
                    byte[] data = new byte[f.Length - 4];
                    Array.Copy(f, 4, data, 0, data.Length);
                    return data;
                default:
                    return f;
            }
        }

        /// <summary>The field of a column for a value (zero / empty for null).</summary>
        private static byte[] Field(DbExternalColumn c, object v)
        {
            if (c.Secured)
                return v as byte[] ?? new byte[DbExternal.SecHeaderSize];
            if (IsText(c))
            {
                byte[] b = Encoding.UTF8.GetBytes(v as string ?? "");
                int len = c.Type == EDbExternalColumnType.Char ? Math.Min(b.Length, c.Size - 1) : b.Length;
                byte[] z = new byte[len + 1];
                Array.Copy(b, z, len);
                return z;
            }
            if (c.Type == EDbExternalColumnType.Image)
            {
                byte[] data = v as byte[] ?? new byte[0];
                byte[] f = new byte[4 + data.Length];
                BitConverter.GetBytes(data.Length).CopyTo(f, 0);
                data.CopyTo(f, 4);
                return f;
            }
            int size = c.Type == EDbExternalColumnType.DateTime ? 4 : c.Size;
            byte[] res = new byte[size];
            byte[] src = v as byte[] ?? (v == null ? new byte[0] : BitConverter.GetBytes(Convert.ToInt64(v)));
            Array.Copy(src, res, Math.Min(src.Length, size));
            return res;
        }

        #endregion

        #region Configuration

        /// <summary>
        /// The device's own configuration rows, with the scheme's empty values: NET_SNMP's one row, SYS_SERVICES
        /// HTTP / TELNET / SSH and KERT_TRACE_LEVEL 1, each added unless a row of that key exists.
        /// </summary>
        private static string AddConfig()
        {
            return AddRow("NET_SNMP", "Id", 1) ?? AddRow("SYS_SERVICES", "Service", "HTTP") ?? AddRow("SYS_SERVICES", "Service", "TELNET")
                ?? AddRow("SYS_SERVICES", "Service", "SSH") ?? AddRow("KERT_TRACE_LEVEL", "Id", 1);
        }

        private static string AddRow(string table, string key, object value)
        {
            foreach (Dictionary<string, object> r in Rows(table))
                if (r[key].Equals(value))
                    return null;
            return Commit(table, Op.Insert, new Dictionary<string, object> { { key, value } });
        }

        #endregion

        #region Logins

        /// <summary>The administrator login of a new device: added unless a login of that name exists.</summary>
        private static string AddAdmin(string user, string password)
        {
            foreach (Dictionary<string, object> l in Rows("SEC_LOGINS"))
                if ((string)l["UserName_Login"] == user)
                    return null;
            int passwId = NextId("SEC_PASSWORDS");
            DbExternal.SecColumnSet(new DbSecuredColumn(password));
            string error = Commit("SEC_PASSWORDS", Op.Insert, new Dictionary<string, object> { { "Id", passwId }, { "Text", DbExternal.SecColumnEncode() } });
            if (error == null)
                error = Commit("SEC_LOGINS", Op.Insert, new Dictionary<string, object>
                {
                    { "Id", NextId("SEC_LOGINS") }, { "UserName_Login", user }, { "PasswId", passwId }, { "Role", "ADMIN" },
                });
            Console.WriteLine(error == null ? "Administrator login '" + user + "' added" : "Administrator login: " + error);
            return error;
        }

        private static int NextId(string table)
        {
            int id = 0;
            foreach (Dictionary<string, object> r in Rows(table))
                id = Math.Max(id, (int)r["Id"]);
            return id + 1;
        }

        /// <summary>Checks a login against SEC_LOGINS / SEC_PASSWORDS; null (role set) or the reason of the refusal.</summary>
        public static string CheckLogin(string user, string password, out string role)
        {
            role = null;
            const string refused = "Wrong user name or password";
            Dictionary<string, object> login = Rows("SEC_LOGINS").Find(l => (string)l["UserName_Login"] == user);
            if (login == null || ((int)login["Flags"] & 1) != 0)
                return refused;
            int passwId = (int)login["PasswId"];
            if (passwId == -1)
            {
                if (password != "")
                    return refused;
            }
            else
            {
                Dictionary<string, object> passw = Rows("SEC_PASSWORDS").Find(p => (int)p["Id"] == passwId);
                if (passw == null)
                    return refused;
                byte[] f = (byte[])passw["Text"];
                byte[] header = new byte[DbExternal.SecHeaderSize];
                Array.Copy(f, header, header.Length);
                byte[] data = new byte[f.Length - header.Length];
                Array.Copy(f, header.Length, data, 0, data.Length);
                if (DbExternal.SecColumnParseHeader(header) != data.Length)
                    return refused;
                DbExternal.SecColumnParseData(data);
                if (!DbExternal.SecColumnIsEqual(new DbSecuredColumn(password).Value))
                    return refused;
            }
            role = (string)login["Role"];
            return null;
        }

        #endregion

        #region Commits and notifications

        /// <summary>What the device keeps of a link: its subscriptions, open transactions and synchronisation.</summary>
        private class SessionState
        {
            public HashSet<int> Subscribed = new HashSet<int>();
            public List<int> Trans = new List<int>();
            /// <summary>The link synchronises an offline database: it gets the Sync* notifications.</summary>
            public bool Sync;
            public Sync Open;
        }

        private class Sync
        {
            public int Tran;
            public EDbSyncType Type;
            /// <summary>Records of a restore, by table.</summary>
            public Dictionary<int, List<byte[]>> Records = new Dictionary<int, List<byte[]>>();
        }

        private static readonly Dictionary<DeviceSession, SessionState> s_States = new Dictionary<DeviceSession, SessionState>();

        private static SessionState State(DeviceSession s)
        {
            SessionState st;
            if (!s_States.TryGetValue(s, out st))
                s_States.Add(s, st = new SessionState());
            return st;
        }

        /// <summary>
        /// A commit: the next log number, the file, then the notifications to every other link (Notify* for the
        /// subscribed tables, Sync* and SyncCommit to the synchronising ones) and the Changed event.
        /// </summary>
        private static void Committed(List<DbExternal.LocalChange> applied, DeviceSession origin)
        {
            if (applied == null || applied.Count == 0)
                return;
            s_LastLogNr++;
            foreach (DbExternal.LocalChange c in applied)
                s_TableLog[c.TableId] = s_LastLogNr;
            Save();
            foreach (DeviceSession s in DeviceServer.Sessions)
            {
                if (s == origin)
                    continue;
                SessionState st = State(s);
                foreach (DbExternal.LocalChange c in applied)
                {
                    bool delete = c.Rec == null;
                    List<byte[]> rec = new List<byte[]> { delete ? c.Old : c.Rec };
                    if (st.Subscribed.Contains(c.TableId))
                        Send(s, delete ? EDbEvent.NotifyDelete : c.Old == null ? EDbEvent.NotifyInsert : EDbEvent.NotifyModify, c.TableId, -1, null, rec);
                    if (st.Sync)
                    {
                        if (delete)
                        {
                            DbExternal.LocalTable t = s_Store.Table(c.TableId);
                            byte[] key = new byte[t.PkSize];
                            Array.Copy(c.Old, t.PkOffset, key, 0, key.Length);
                            rec = new List<byte[]> { key };
                        }
                        Send(s, delete ? EDbEvent.SyncNotifyDelete : c.Old == null ? EDbEvent.SyncNotifyInsert : EDbEvent.SyncNotifyUpdate, c.TableId, -1, null, rec, c.TableId);
                    }
                }
                if (st.Sync)
                    Send(s, EDbEvent.SyncCommit, -1, -1, null, null);
            }
            if (Changed != null)
                foreach (DbExternal.LocalChange c in applied)
                {
                    DbExternal.LocalTable t = s_Store.Table(c.TableId);
                    Changed(t.Def.Name, c.Rec == null ? Op.Delete : c.Old == null ? Op.Insert : Op.Update, Decode(t, c.Rec ?? c.Old));
                }
        }

        private static void Send(DeviceSession s, EDbEvent ev, int reference, int tran, string error, List<byte[]> bytes, int page = 0, int numPages = 0, int commonInt = 0)
        {
            s.Send(DeviceLink.ChannelDb, DbExternal.DeviceEvent(ev, reference, tran, error, s_Guid, s_LastLogNr, page, numPages, commonInt, bytes));
        }

        #endregion

        #region Requests

        private static void Request(DeviceSession s, byte[] payload)
        {
            BinaryReader r = new BinaryReader(new MemoryStream(payload));
            DbExternal.DbOp op = (DbExternal.DbOp)r.ReadByte();
            int reference = r.ReadInt32();
            SessionState st = State(s);
            List<byte[]> recs = null;
            string error = null;
            int tran = -1;
            switch (op)
            {
                case DbExternal.DbOp.SecGetActKey:
                case DbExternal.DbOp.GetDbInfo:
                    if (op == DbExternal.DbOp.GetDbInfo)
                        recs = new List<byte[]> { s_SchemeHash };
                    break;
                case DbExternal.DbOp.ReadRemoteScheme:
                    recs = new List<byte[]> { s_Scheme };
                    break;
                case DbExternal.DbOp.Subscribe:
                    {
                        int id = r.ReadInt32();
                        if (s_Store.Table(id) == null)
                            error = DbExternal.ErrNoSuchTable;
                        else
                            st.Subscribed.Add(id);
                    }
                    break;
                case DbExternal.DbOp.SelectAll:
                    error = s_Store.SelectAll(r.ReadInt32(), DbExternal.ReadInts(r), out recs);
                    break;
                case DbExternal.DbOp.SelectKey:
                    error = s_Store.SelectKey(r.ReadInt32(), DbExternal.ReadBytes(r), out recs);
                    break;
                case DbExternal.DbOp.SelectKeys:
                    error = s_Store.SelectKeys(r.ReadInt32(), DbExternal.ReadBytes(r), r.ReadInt32(), out recs);
                    break;
                case DbExternal.DbOp.ReadPk:
                    error = s_Store.ReadPk(r.ReadInt32(), r.ReadInt32(), out recs);
                    break;
                case DbExternal.DbOp.BeginTran:
                    tran = s_Store.BeginTran();
                    st.Trans.Add(tran);
                    break;
                case DbExternal.DbOp.Insert:
                    tran = r.ReadInt32();
                    error = s_Store.Insert(tran, r.ReadInt32(), DbExternal.ReadBytes(r));
                    break;
                case DbExternal.DbOp.Delete:
                    tran = r.ReadInt32();
                    error = s_Store.Delete(tran, r.ReadInt32(), DbExternal.ReadBytes(r));
                    break;
                case DbExternal.DbOp.Update:
                    tran = r.ReadInt32();
                    error = s_Store.Update(tran, r.ReadInt32(), DbExternal.ReadBytes(r), DbExternal.ReadInts(r), DbExternal.ReadBytes(r));
                    break;
                case DbExternal.DbOp.EndTran:
                    {
                        tran = r.ReadInt32();
                        bool rollback = r.ReadBoolean();
                        List<DbExternal.LocalChange> applied;
                        error = s_Store.EndTran(tran, rollback, out applied);
                        st.Trans.Remove(tran);
                        // The reply goes before the notifications of the commit.
                        Send(s, EDbEvent.Command, reference, tran, error, null);
                        Committed(applied, s);
                        return;
                    }
                default:
                    SyncRequest(s, st, op, reference, r);
                    return;
            }
            Send(s, EDbEvent.Command, reference, tran, error, recs);
        }

        #endregion

        #region Synchronisation of an offline database

        /// <summary>The tables an offline database holds (the panel's stored scheme takes the Cfg tables).</summary>
        private static IEnumerable<DbExternal.LocalTable> SyncTables()
        {
            foreach (DbExternal.LocalTable t in s_Store.Tables.Values)
                if (t.Def.Storage == EDbStorageType.Cfg)
                    yield return t;
        }

        private static void SyncRequest(DeviceSession s, SessionState st, DbExternal.DbOp op, int reference, BinaryReader r)
        {
            if (op == DbExternal.DbOp.SyncBegin)
            {
                SyncBegin(s, st, reference, (EDbSyncType)r.ReadByte(), r.ReadBoolean(), DbExternal.ReadBytes(r), r.ReadInt32());
                return;
            }
            int tran = r.ReadInt32();
            Sync sync = st.Open != null && st.Open.Tran == tran ? st.Open : null;
            string error = null;
            int commonInt = 0;
            List<DbExternal.LocalTable> pages = null;
            switch (op)
            {
                case DbExternal.DbOp.SyncTranState:
                    commonInt = s_Committed.Contains(tran) ? 1 : 0;
                    break;
                case DbExternal.DbOp.SyncData:
                    {
                        int tableId = r.ReadInt32();
                        int count = r.ReadInt32();
                        if (sync == null)
                            error = DbExternal.ErrNoSuchTran;
                        else if (s_Store.Table(tableId) == null)
                            error = DbExternal.ErrNoSuchTable;
                        for (int i = 0; i < count && error == null; i++)
                        {
                            switch ((DbExternal.SyncEntry)r.ReadByte())
                            {
                                case DbExternal.SyncEntry.Rec:
                                    List<byte[]> list;
                                    if (!sync.Records.TryGetValue(tableId, out list))
                                        sync.Records.Add(tableId, list = new List<byte[]>());
                                    list.Add(DbExternal.ReadBytes(r));
                                    break;
                                case DbExternal.SyncEntry.Insert:
                                    error = s_Store.Insert(tran, tableId, DbExternal.ReadBytes(r));
                                    break;
                                case DbExternal.SyncEntry.Delete:
                                    {
                                        byte[] pk = DbExternal.ReadBytes(r);
                                        r.ReadInt32();
                                        error = s_Store.Delete(tran, tableId, pk);
                                    }
                                    break;
                                case DbExternal.SyncEntry.Update:
                                    {
                                        r.ReadInt32();
                                        byte[] pk = DbExternal.ReadBytes(r);
                                        error = s_Store.Update(tran, tableId, pk, DbExternal.ReadInts(r), DbExternal.ReadBytes(r));
                                    }
                                    break;
                            }
                        }
                    }
                    break;
                case DbExternal.DbOp.SyncLock:
                    if (sync == null)
                        error = DbExternal.ErrNoSuchTran;
                    break;
                case DbExternal.DbOp.SyncCommit:
                    if (sync == null)
                        error = DbExternal.ErrNoSuchTran;
                    else if (sync.Type == EDbSyncType.PutChanges)
                    {
                        List<DbExternal.LocalChange> applied;
                        error = s_Store.EndTran(tran, false, out applied);
                        st.Trans.Remove(tran);
                        if (error == null)
                        {
                            s_Committed.Add(tran);
                            Committed(applied, s);
                        }
                    }
                    else
                    {
                        Restore(s, sync);
                        pages = new List<DbExternal.LocalTable>();
                        foreach (DbExternal.LocalTable t in SyncTables())
                            if (!t.Def.ReadOnly && t.Rows.Count > 0)
                                pages.Add(t);
                    }
                    break;
                case DbExternal.DbOp.SyncEnd:
                    if (sync != null)
                    {
                        List<DbExternal.LocalChange> none;
                        if (st.Trans.Remove(tran))
                            s_Store.EndTran(tran, true, out none);
                        st.Open = null;
                    }
                    break;
            }
            Send(s, EDbEvent.Command, reference, tran, error, null, 0, pages == null ? 0 : pages.Count, commonInt);
            if (pages != null)
                foreach (DbExternal.LocalTable t in pages)
                {
                    List<byte[]> keys = new List<byte[]>();
                    foreach (byte[] rec in t.Rows.Values)
                    {
                        byte[] key = new byte[t.PkSize];
                        Array.Copy(rec, t.PkOffset, key, 0, key.Length);
                        keys.Add(key);
                    }
                    Send(s, EDbEvent.SyncIndKeys, t.Def.Id, tran, null, keys, t.Def.Id);
                }
        }

        /// <summary>
        /// Begins a synchronisation: a backup sends every table, a get the tables changed after the offline
        /// database's log number (same database guid only); a put or restore opens a transaction for the data.
        /// </summary>
        private static void SyncBegin(DeviceSession s, SessionState st, int reference, EDbSyncType type, bool lockDb, byte[] guid, int logNr)
        {
            st.Sync = true;
            string error = null;
            List<DbExternal.LocalTable> pages = new List<DbExternal.LocalTable>();
            bool sameDb = guid != null && guid.Length == 16 && new Guid(guid) == s_Guid;
            if (type == EDbSyncType.GetChanges && (!sameDb || logNr > s_LastLogNr))
                error = "The offline database is not a copy of this device's database";
            else if (type == EDbSyncType.PutChanges && (!sameDb || logNr != s_LastLogNr))
                error = "The device database has changed since the offline database was synchronised";
            int tran = -1;
            if (error == null)
            {
                tran = s_Store.BeginTran();
                st.Trans.Add(tran);
                st.Open = new Sync { Tran = tran, Type = type };
                foreach (DbExternal.LocalTable t in SyncTables())
                {
                    int log;
                    s_TableLog.TryGetValue(t.Def.Id, out log);
                    if (type == EDbSyncType.Backup && t.Rows.Count > 0 || type == EDbSyncType.GetChanges && log > logNr)
                        pages.Add(t);
                }
            }
            Send(s, EDbEvent.Command, reference, tran, error, null, 0, pages.Count);
            foreach (DbExternal.LocalTable t in pages)
                Send(s, EDbEvent.SyncIndRecords, t.Def.Id, tran, null, new List<byte[]>(t.Rows.Values), t.Def.Id);
        }

        /// <summary>A restore: the writable tables of the offline database take the records it sent, as one commit.</summary>
        private static void Restore(DeviceSession s, Sync sync)
        {
            List<DbExternal.LocalChange> applied = new List<DbExternal.LocalChange>();
            foreach (DbExternal.LocalTable t in SyncTables())
            {
                if (t.Def.ReadOnly)
                    continue;
                SortedDictionary<string, byte[]> rows = new SortedDictionary<string, byte[]>(StringComparer.Ordinal);
                List<byte[]> recs;
                if (sync.Records.TryGetValue(t.Def.Id, out recs))
                    foreach (byte[] rec in recs)
                        rows[DbExternal.TableStore.RecordKey(t, rec)] = rec;
                foreach (KeyValuePair<string, byte[]> old in t.Rows)
                    if (!rows.ContainsKey(old.Key))
                        applied.Add(new DbExternal.LocalChange { TableId = t.Def.Id, Key = old.Key, Old = old.Value });
                foreach (KeyValuePair<string, byte[]> row in rows)
                {
                    byte[] old;
                    if (t.Rows.TryGetValue(row.Key, out old) && Convert.ToBase64String(old) == Convert.ToBase64String(row.Value))
                        continue;
                    applied.Add(new DbExternal.LocalChange { TableId = t.Def.Id, Key = row.Key, Rec = row.Value, Old = old });
                }
                t.Rows.Clear();
                foreach (KeyValuePair<string, byte[]> row in rows)
                    t.Rows.Add(row.Key, row.Value);
            }
            Committed(applied, s);
        }

        #endregion
    }
}
