// Stand-in for the native PBX link library (DbExternal, local database part): the library keeps the
// local "loc_" database itself. Here it is held in memory: records in the binary layout of the
// scheme (fixed part of RecordSize bytes, texts and blobs behind it), keyed by their primary key bytes.
// The table engine (TableStore) also holds the database of the device stand-in (stubs/Device).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Wrapper
{
    public static partial class DbExternal
    {
        /// <summary>One table of a TableStore.</summary>
        public class LocalTable
        {
            /// <summary>
            /// Table definition from the scheme; Compose uses its RecordSize as the length of the
            /// fixed part.
            /// </summary>
            public DbExternalTable Def;
            public List<DbExternalColumn> Cols = new List<DbExternalColumn>();
            /// <summary>
            /// Start of the primary key span within a record: the lowest offset of the key columns,
            /// or 0 when the table has no key column.
            /// </summary>
            public int PkOffset;
            /// <summary>
            /// Bytes from PkOffset to the end of the furthest key column. Any gap between key
            /// columns counts too. Key columns at offset 0 (size 4) and offset 4 (size 2) give
            /// PkOffset 0 and PkSize 6.
            /// </summary>
            public int PkSize;
            /// <summary>
            /// Keyed by KeyOf of the primary key bytes. Each byte is two hex digits, so ordinal
            /// string order matches byte order. SelectAll returns rows in ascending key order, and
            /// SelectKeys can match a key prefix with StartsWith.
            /// </summary>
            public SortedDictionary<string, byte[]> Rows = new SortedDictionary<string, byte[]>(StringComparer.Ordinal);
        }

        /// <summary>One change of a transaction of a TableStore.</summary>
        public class LocalChange
        {
            /// <summary>
            /// Table the change belongs to; EndTran looks the table up again by this id.
            /// </summary>
            public int TableId;
            /// <summary>
            /// Hex key string, the same form used as the key in LocalTable.Rows.
            /// </summary>
            public string Key;
            /// <summary>New record, null for a delete.</summary>
            public byte[] Rec;
            /// <summary>The record before the change, null for an insert (set when the transaction ends).</summary>
            public byte[] Old;
        }

        /// <summary>
        /// Null until InitLocalDb runs. While it is null, the local Subscribe, SelectAll,
        /// SelectKey, SelectKeys and ReadPk requests answer ErrNoSuchTable.
        /// </summary>
        private static TableStore s_Local;

        /// <summary>Takes the local tables of the scheme just read (ReadLocalScheme(true)); their data starts empty.</summary>
        private static void InitLocalDb()
        {
            // Built from the scheme lists m_Tables and m_Columns. A second call replaces the
            // store, dropping all rows and open transactions.
            s_Local = new TableStore(m_Tables, m_Columns);
        }

        private static LocalTable Local(int tableId)
        {
            // Null both when there is no local store and when the table id is unknown.
            return s_Local == null ? null : s_Local.Table(tableId);
        }

        /// <summary>
        /// The tables of one database (the local database, or the device's in the device stand-in) and their
        /// transactions. Each request returns the error the library gives (null when none).
        /// </summary>
        public class TableStore
        {
            /// <summary>
            /// Tables by id; built once in the constructor.
            /// </summary>
            public readonly Dictionary<int, LocalTable> Tables = new Dictionary<int, LocalTable>();
            /// <summary>
            /// Open transactions and their changes in call order. Nothing reaches Rows before
            /// EndTran commits.
            /// </summary>
            private readonly Dictionary<int, List<LocalChange>> m_Trans = new Dictionary<int, List<LocalChange>>();
            /// <summary>The last transaction number given.</summary>
            public int LastTran;

            /// <summary>
            /// Keeps each table's columns in the order of the columns list. Split, Compose and the
            /// partial key count of SelectKeys all depend on that order.
            /// </summary>
            public TableStore(List<DbExternalTable> tables, List<DbExternalColumn> columns)
            {
                foreach (DbExternalTable t in tables)
                {
                    LocalTable lt = new LocalTable();
                    lt.Def = t;
                    int start = -1, end = -1;
                    foreach (DbExternalColumn c in columns)
                    {
                        if (c.TableId != t.Id)
                            continue;
                        lt.Cols.Add(c);
                        if (c.PrimaryKey)
                        {
                            if (start < 0 || c.Offset < start)
                                start = c.Offset;
                            if (c.Offset + c.Size > end)
                                end = c.Offset + c.Size;
                        }
                    }
                    lt.PkOffset = Math.Max(start, 0);
                    lt.PkSize = Math.Max(end - start, 0);
                    Tables.Add(t.Id, lt);
                }
            }

            /// <summary>
            /// Null for an unknown id; the public requests turn that into ErrNoSuchTable.
            /// </summary>
            public LocalTable Table(int tableId)
            {
                LocalTable t;
                Tables.TryGetValue(tableId, out t);
                return t;
            }

            /// <summary>The fields of a record, one per column of the table (as a mapped record carries them).</summary>
            public static byte[][] Fields(LocalTable t, byte[] rec) { return Split(t, rec); }

            /// <summary>A record from one field per column of the table.</summary>
            public static byte[] Record(LocalTable t, byte[][] fields) { return Compose(t, fields); }

            /// <summary>The key of a record in Rows.</summary>
            public static string RecordKey(LocalTable t, byte[] rec) { return KeyOf(rec, t.PkOffset, t.PkSize); }

            /// <summary>
            /// With orders null each full stored record is returned; otherwise each row is reduced
            /// by Map to the listed columns.
            /// </summary>
            public string SelectAll(int tableId, int[] orders, out List<byte[]> recs)
            {
                recs = null;
                LocalTable t = Table(tableId);
                if (t == null)
                    return ErrNoSuchTable;
                recs = new List<byte[]>();
                foreach (byte[] rec in t.Rows.Values)
                    recs.Add(orders == null ? rec : Map(t, rec, orders));
                return null;
            }

            /// <summary>
            /// key holds only the primary key bytes, from offset 0. KeyOf pads a short key with
            /// zeros and ignores bytes beyond PkSize.
            /// </summary>
            public string SelectKey(int tableId, byte[] key, out List<byte[]> recs)
            {
                recs = null;
                LocalTable t = Table(tableId);
                if (t == null)
                    return ErrNoSuchTable;
                byte[] rec;
                if (!t.Rows.TryGetValue(KeyOf(key, 0, t.PkSize), out rec))
                    return ErrNoSuchKey;
                recs = new List<byte[]> { rec };
                return null;
            }

            /// <summary>Rows whose first partialCount key columns equal those of key.</summary>
            public string SelectKeys(int tableId, byte[] key, int partialCount, out List<byte[]> recs)
            {
                recs = null;
                LocalTable t = Table(tableId);
                if (t == null)
                    return ErrNoSuchTable;
                // len is how far the first partialCount key columns reach, measured from PkOffset.
                // Key columns at offsets 0 (size 4) and 4 (size 2) with partialCount 1 give len 4,
                // a prefix of 8 hex digits. A partialCount of 0 gives an empty prefix, which
                // matches every row.
                int len = 0, n = 0;
                foreach (DbExternalColumn c in t.Cols)
                    if (c.PrimaryKey && n++ < partialCount)
                        len = Math.Max(len, c.Offset + c.Size - t.PkOffset);
                string prefix = KeyOf(key, 0, len);
                recs = new List<byte[]>();
                // Each byte is two hex digits, so a string prefix match is the same as a byte
                // prefix match.
                foreach (KeyValuePair<string, byte[]> r in t.Rows)
                    if (r.Key.StartsWith(prefix, StringComparison.Ordinal))
                        recs.Add(r.Value);
                return null;
            }

            /// <summary>count key values after the highest in use (only the last key column of an automatic key counts).</summary>
            public string ReadPk(int tableId, int count, out List<byte[]> recs)
            {
                recs = null;
                LocalTable t = Table(tableId);
                if (t == null)
                    return ErrNoSuchTable;
                // Only the last key column in column order is counted; the other key bytes of the
                // result stay zero.
                DbExternalColumn last = null;
                foreach (DbExternalColumn c in t.Cols)
                    if (c.PrimaryKey)
                        last = c;
                ulong max = 0;
                foreach (byte[] rec in t.Rows.Values)
                {
                    byte[] f = Slice(rec, last.Offset, last.Size);
                    ulong v = 0;
                    // Reads the field as a little-endian number: bytes 01 02 give 0x0201, which is
                    // 513.
                    for (int i = f.Length - 1; i >= 0; i--)
                        v = v << 8 | f[i];
                    max = Math.Max(max, v);
                }
                byte[] pk = new byte[t.PkSize];
                // On an empty table max stays 0, so the first key is 1.
                ulong next = max + 1;
                // Writes next little-endian at the column's place within the key. A value too wide
                // for the column keeps only its low bytes. Exactly one key is returned.
                for (int i = 0; i < last.Size && last.Offset - t.PkOffset + i < pk.Length; i++)
                    pk[last.Offset - t.PkOffset + i] = (byte)(next >> (8 * i));
                recs = new List<byte[]> { pk };
                return null;
            }

            public int BeginTran()
            {
                // Numbers start at 1 and only grow, so a closed transaction's number is not given
                // again.
                int tran = ++LastTran;
                m_Trans.Add(tran, new List<LocalChange>());
                return tran;
            }

            /// <summary>
            /// An unknown transaction returns ErrNoSuchTran, even when an error was passed in. A
            /// failed command leaves the transaction's change list untouched.
            /// </summary>
            private string Change(int tran, LocalChange change, string error)
            {
                List<LocalChange> list;
                if (!m_Trans.TryGetValue(tran, out list))
                    return ErrNoSuchTran;
                if (error == null)
                    list.Add(change);
                return error;
            }

            public string Insert(int tran, int tableId, byte[] rec)
            {
                LocalTable t = Table(tableId);
                if (t == null)
                    return ErrNoSuchTable;
                // The key is taken from the record's own key span.
                string key = KeyOf(rec, t.PkOffset, t.PkSize);
                // A key this transaction deleted (and has not inserted again since) is free.
                string error = t.Rows.ContainsKey(key) && !DeletedIn(tran, tableId, key) ? ErrKeyExists : null;
                return Change(tran, new LocalChange { TableId = tableId, Key = key, Rec = rec }, error);
            }

            public string Delete(int tran, int tableId, byte[] key)
            {
                LocalTable t = Table(tableId);
                if (t == null)
                    return ErrNoSuchTable;
                // The key argument holds only the key bytes, as in SelectKey.
                string k = KeyOf(key, 0, t.PkSize);
                // A key this transaction deleted (and has not inserted again since) is missing too.
                return Change(tran, new LocalChange { TableId = tableId, Key = k }, t.Rows.ContainsKey(k) && !DeletedIn(tran, tableId, k) ? null : ErrNoSuchKey);
            }

            /// <summary>Whether the last change the transaction made to the key is a delete.</summary>
            private bool DeletedIn(int tran, int tableId, string key)
            {
                List<LocalChange> list;
                // The latest change to the key in this transaction decides; an insert after a
                // delete makes the key present again.
                LocalChange last = m_Trans.TryGetValue(tran, out list) ? list.FindLast(c => c.TableId == tableId && c.Key == key) : null;
                return last != null && last.Rec == null;
            }

            /// <summary>Writes the mapped fields of rec (columns by orders) into the stored record of key.</summary>
            public string Update(int tran, int tableId, byte[] key, int[] orders, byte[] rec)
            {
                // The untouched fields come from the committed record in Rows, not from earlier
                // uncommitted changes of the same transaction.
                LocalTable t = Table(tableId);
                if (t == null)
                    return ErrNoSuchTable;
                string k = KeyOf(key, 0, t.PkSize);
                byte[] old;
                if (!t.Rows.TryGetValue(k, out old))
                    return ErrNoSuchKey;
                byte[][] fields = Split(t, old);
                int pos = 0;
                // rec is a mapped record: the fields of the listed columns back to back.
                // MappedLength finds where each one ends. If column 2 is a text Char of size 8
                // holding "ab", its field is 3 bytes (with the zero), so the next field starts at
                // pos 3.
                foreach (int o in orders)
                {
                    int i = t.Cols.FindIndex(x => x.Order == o);
                    if (i < 0 || pos >= rec.Length)
                        continue;
                    int len = MappedLength(rec, pos, t.Cols[i]);
                    fields[i] = Slice(rec, pos, len);
                    pos += len;
                }
                return Change(tran, new LocalChange { TableId = tableId, Key = k, Rec = Compose(t, fields) }, null);
            }

            /// <summary>Ends a transaction: its changes are applied (listed in applied), or dropped when rollback is set.</summary>
            public string EndTran(int tran, bool rollback, out List<LocalChange> applied)
            {
                applied = null;
                List<LocalChange> list;
                if (!m_Trans.TryGetValue(tran, out list))
                    return ErrNoSuchTran;
                // Removed before anything else, so both commit and rollback close the transaction;
                // later commands on it get ErrNoSuchTran.
                m_Trans.Remove(tran);
                if (!rollback)
                {
                    foreach (LocalChange c in list)
                    {
                        LocalTable t = Table(c.TableId);
                        // Old is read just before this change applies, so it reflects earlier
                        // changes to the same key in this list.
                        t.Rows.TryGetValue(c.Key, out c.Old);
                        // Changes apply in call order, so the last change to a key decides its
                        // final state.
                        if (c.Rec == null)
                            t.Rows.Remove(c.Key);
                        else
                            t.Rows[c.Key] = c.Rec;
                    }
                    // Callers see the applied list only on commit; on rollback it stays null.
                    applied = list;
                }
                return null;
            }

            /// <summary>Whether the transaction is open.</summary>
            public bool HasTran(int tran)
            {
                return m_Trans.ContainsKey(tran);
            }
        }

        /// <summary>
        /// Two uppercase hex digits per byte; bytes past the array's end count as zero, so the
        /// result always has size * 2 characters. Bytes {0x0A, 0xFF} with offset 0 and size 3 give
        /// "0AFF00".
        /// </summary>
        private static string KeyOf(byte[] bytes, int offset, int size)
        {
            StringBuilder sb = new StringBuilder(size * 2);
            for (int i = 0; i < size; i++)
                sb.Append((offset + i < bytes.Length ? bytes[offset + i] : 0).ToString("X2"));
            return sb.ToString();
        }

        #region Record layout

        /// <summary>
        /// Char columns hold zero-terminated text, except in the Hex, IpAddr and MacAddr formats,
        /// whose bytes are taken at full Size.
        /// </summary>
        private static bool IsText(DbExternalColumn c)
        {
            return c.Type == EDbExternalColumnType.Char && c.Format != EDbExternalColumnFormat.Hex
                && c.Format != EDbExternalColumnFormat.IpAddr && c.Format != EDbExternalColumnFormat.MacAddr;
        }

        /// <summary>
        /// Stops at a zero byte, at the record's end, or after max bytes (a negative max means no
        /// limit). Returns the bytes read plus one zero byte. "ab" gives 3 bytes; an unterminated
        /// field with max 7 gives 8.
        /// </summary>
        private static byte[] ReadZ(byte[] rec, int pos, int max)
        {
            int end = pos;
            while (end < rec.Length && rec[end] != 0 && (max < 0 || end - pos < max))
                end++;
            byte[] b = new byte[end - pos + 1];
            Array.Copy(rec, pos, b, 0, end - pos);
            return b;
        }

        /// <summary>
        /// Machine byte order, as BitConverter gives. Out of range it reads 0, which callers treat
        /// as no pointer or no length.
        /// </summary>
        private static int Int32At(byte[] rec, int pos)
        {
            return pos + 4 <= rec.Length ? BitConverter.ToInt32(rec, pos) : 0;
        }

        /// <summary>The field of column c of a full record, in the form a mapped record carries it.</summary>
        private static byte[] FieldOf(byte[] rec, DbExternalColumn c)
        {
            // A secured field is a block in the record's tail, found through a pointer at the slot
            // (PChar) or 4 bytes into it (other types). The block is a 13-byte header whose ints
            // at bytes 5 and 9 add to its length. Header ints 16 and 4 give 33 bytes. A missing
            // block yields 13 zero bytes.
            if (c.Secured)
            {
                int ptr = c.Type == EDbExternalColumnType.PChar ? Int32At(rec, c.Offset) : Int32At(rec, c.Offset + 4);
                if (ptr == 0 || ptr + 13 > rec.Length)
                    return new byte[13];
                int len = 13 + Int32At(rec, ptr + 5) + Int32At(rec, ptr + 9);
                byte[] b = new byte[Math.Min(len, rec.Length - ptr)];
                Array.Copy(rec, ptr, b, 0, b.Length);
                return b;
            }
            switch (c.Type)
            {
                case EDbExternalColumnType.PChar:
                    {
                        // The slot holds the record offset of zero-terminated text; 0 means no
                        // text, mapped as a single zero byte.
                        int ptr = Int32At(rec, c.Offset);
                        return ptr == 0 ? new byte[1] : ReadZ(rec, ptr, -1);
                    }
                case EDbExternalColumnType.Image:
                    {
                        // Length at the slot, data pointer 4 bytes after. The mapped form is the
                        // length followed by the data. An empty image is 4 zero bytes, which is
                        // length 0.
                        int len = Int32At(rec, c.Offset);
                        int ptr = Int32At(rec, c.Offset + 4);
                        if (ptr == 0 || len <= 0)
                            return new byte[4];
                        byte[] b = new byte[4 + len];
                        BitConverter.GetBytes(len).CopyTo(b, 0);
                        Array.Copy(rec, ptr, b, 4, Math.Min(len, rec.Length - ptr));
                        return b;
                    }
                case EDbExternalColumnType.DateTime:
                    // Always 4 bytes, whatever the column's Size says.
                    return Slice(rec, c.Offset, 4);
                default:
                    if (IsText(c))
                        return ReadZ(rec, c.Offset, c.Size - 1);
                    return Slice(rec, c.Offset, c.Size);
            }
        }

        private static byte[] Slice(byte[] rec, int pos, int size)
        {
            // Zero-filled, so a field past the record's end reads as zeros.
            byte[] b = new byte[size];
            if (pos < rec.Length)
                Array.Copy(rec, pos, b, 0, Math.Min(size, rec.Length - pos));
            return b;
        }

        /// <summary>Length of the field of column c at pos of a mapped record.</summary>
        private static int MappedLength(byte[] rec, int pos, DbExternalColumn c)
        {
            // Must give the same lengths as FieldOf produces; otherwise Update reads every later
            // field from the wrong place.
            if (c.Secured)
                return 13 + Int32At(rec, pos + 5) + Int32At(rec, pos + 9);
            switch (c.Type)
            {
                case EDbExternalColumnType.PChar:
                    // Text plus its terminator.
                    return ReadZ(rec, pos, -1).Length;
                case EDbExternalColumnType.Image:
                    return 4 + Math.Max(Int32At(rec, pos), 0);
                case EDbExternalColumnType.DateTime:
                    return 4;
                default:
                    // Text fields are their text plus a zero; other fixed fields take the full
                    // Size.
                    return IsText(c) ? ReadZ(rec, pos, c.Size - 1).Length : c.Size;
            }
        }

        /// <summary>A full record from the mapped fields of every column.</summary>
        private static byte[] Compose(LocalTable t, byte[][] fields)
        {
            MemoryStream ms = new MemoryStream();
            // The fixed part starts as RecordSize zero bytes; AppendTail adds texts, images and
            // secured blocks after it.
            ms.SetLength(t.Def.RecordSize);
            BinaryWriter w = new BinaryWriter(ms);
            for (int i = 0; i < t.Cols.Count; i++)
            {
                DbExternalColumn c = t.Cols[i];
                byte[] f = fields[i];
                // Each column writes from its own slot; appended data moves the stream position,
                // so it is reset here.
                ms.Position = c.Offset;
                if (c.Secured)
                {
                    // For non-PChar secured columns, the header int at byte 5 goes into the slot;
                    // the block pointer follows 4 bytes later, where FieldOf looks for it.
                    if (c.Type != EDbExternalColumnType.PChar)
                        w.Write(Int32At(f, 5));
                    AppendTail(ms, w, f, c.Offset + (c.Type == EDbExternalColumnType.PChar ? 0 : 4));
                    continue;
                }
                switch (c.Type)
                {
                    case EDbExternalColumnType.PChar:
                        // A field longer than one byte is non-empty text and is stored with its
                        // terminator; empty text leaves pointer 0.
                        if (f.Length > 1)
                            AppendTail(ms, w, f, c.Offset);
                        else
                            w.Write(0);
                        break;
                    case EDbExternalColumnType.Image:
                        int len = Int32At(f, 0);
                        w.Write(len);
                        if (len > 0)
                        {
                            byte[] data = new byte[len];
                            // Copied into an array of length len, so a short field is padded with
                            // zeros up to the stated length.
                            Array.Copy(f, 4, data, 0, Math.Min(len, f.Length - 4));
                            AppendTail(ms, w, data, c.Offset + 4);
                        }
                        else
                            w.Write(0);
                        break;
                    default:
                        // Writes no more than the slot width. Shorter text leaves the zero-filled
                        // bytes after it, so it stays terminated.
                        w.Write(f, 0, Math.Min(f.Length, c.Type == EDbExternalColumnType.DateTime ? 4 : c.Size));
                        break;
                }
            }
            return ms.ToArray();
        }

        private static void AppendTail(MemoryStream ms, BinaryWriter w, byte[] data, int slot)
        {
            // Appended data goes to the current end of the record. Its offset from the record's
            // start goes into the slot, so a record of RecordSize 40 puts its first 3-byte text at
            // 40 and the next item at 43.
            int ptr = (int)ms.Length;
            ms.Position = slot;
            w.Write(ptr);
            ms.Position = ptr;
            w.Write(data);
        }

        private static byte[][] Split(LocalTable t, byte[] rec)
        {
            // One field per column, by index in Cols, as Compose expects.
            byte[][] fields = new byte[t.Cols.Count][];
            for (int i = 0; i < t.Cols.Count; i++)
                fields[i] = FieldOf(rec, t.Cols[i]);
            return fields;
        }

        /// <summary>The mapped record of the columns with the given orders.</summary>
        private static byte[] Map(LocalTable t, byte[] rec, int[] orders)
        {
            MemoryStream ms = new MemoryStream();
            // Fields are joined in the order of orders; unknown orders add nothing. Update reads
            // this form back through MappedLength.
            foreach (int o in orders)
            {
                DbExternalColumn c = t.Cols.Find(x => x.Order == o);
                if (c == null)
                    continue;
                byte[] f = FieldOf(rec, c);
                ms.Write(f, 0, f.Length);
            }
            return ms.ToArray();
        }

        #endregion

        #region Local requests

        public static int Subscribe(bool local, int userRef, int tableId)
        {
            // A device request gets its reply from the device; a local one is answered only here.
            if (!local)
                return DeviceRequest(userRef, DbOp.Subscribe, w => w.Write(tableId));
            // Local subscribing only checks that the table exists. Post queues the reply at once,
            // so the caller holds the reference before NextEvent hands out the reply.
            return Post(true, userRef, -1, Local(tableId) == null ? ErrNoSuchTable : null, null);
        }

        public static int SelectAll(bool local, int userRef, int tableId, int[] orders)
        {
            if (!local)
                return DeviceRequest(userRef, DbOp.SelectAll, w => { w.Write(tableId); WriteInts(w, orders); });
            List<byte[]> recs = null;
            // Before the local scheme has been read, every table counts as missing.
            string error = s_Local == null ? ErrNoSuchTable : s_Local.SelectAll(tableId, orders, out recs);
            return Post(true, userRef, -1, error, recs);
        }

        public static int SelectKey(bool local, int userRef, int tableId, byte[] key)
        {
            if (!local)
                return DeviceRequest(userRef, DbOp.SelectKey, w => { w.Write(tableId); WriteBytes(w, key); });
            List<byte[]> recs = null;
            string error = s_Local == null ? ErrNoSuchTable : s_Local.SelectKey(tableId, key, out recs);
            return Post(true, userRef, -1, error, recs);
        }

        /// <summary>Rows whose first partialCount key columns equal those of key.</summary>
        public static int SelectKeys(bool local, int userRef, int tableId, byte[] key, int partialCount)
        {
            if (!local)
                return DeviceRequest(userRef, DbOp.SelectKeys, w => { w.Write(tableId); WriteBytes(w, key); w.Write(partialCount); });
            List<byte[]> recs = null;
            string error = s_Local == null ? ErrNoSuchTable : s_Local.SelectKeys(tableId, key, partialCount, out recs);
            return Post(true, userRef, -1, error, recs);
        }

        /// <summary>count key values after the highest in use (only the last key column of an automatic key counts).</summary>
        public static int ReadPk(bool local, int userRef, int tableId, int count)
        {
            if (!local)
                return DeviceRequest(userRef, DbOp.ReadPk, w => { w.Write(tableId); w.Write(count); });
            List<byte[]> recs = null;
            string error = s_Local == null ? ErrNoSuchTable : s_Local.ReadPk(tableId, count, out recs);
            return Post(true, userRef, -1, error, recs);
        }

        public static int BeginTran(bool local, int userRef)
        {
            if (!local)
                return DeviceRequest(userRef, DbOp.BeginTran, w => { });
            // The new transaction number goes out in the reply's Tran field.
            return Post(true, userRef, s_Local.BeginTran(), null, null);
        }

        public static int Insert(bool local, int userRef, int tran, int tableId, byte[] rec)
        {
            if (!local)
                return DeviceRequest(userRef, DbOp.Insert, w => { w.Write(tran); w.Write(tableId); WriteBytes(w, rec); }, tran);
            return Post(true, userRef, tran, s_Local.Insert(tran, tableId, rec), null);
        }

        public static int Delete(bool local, int userRef, int tran, int tableId, int timecond, byte[] key)
        {
            if (!local)
                return DeviceRequest(userRef, DbOp.Delete, w => { w.Write(tran); w.Write(tableId); WriteBytes(w, key); }, tran);
            return Post(true, userRef, tran, s_Local.Delete(tran, tableId, key), null);
        }

        /// <summary>Writes the mapped fields of rec (columns by orders) into the stored record of key.</summary>
        public static int Update(bool local, int userRef, int tran, int tableId, int timecond, byte[] key, int[] orders, byte[] rec)
        {
            if (!local)
                return DeviceRequest(userRef, DbOp.Update, w => { w.Write(tran); w.Write(tableId); WriteBytes(w, key); WriteInts(w, orders); WriteBytes(w, rec); }, tran);
            return Post(true, userRef, tran, s_Local.Update(tran, tableId, key, orders, rec), null);
        }

        /// <summary>Ends a transaction: its changes are applied, or dropped when rollback is set.</summary>
        public static int EndTran(bool local, int userRef, int tran, bool rollback)
        {
            // This runs before the EndTran reply is posted. A local EndTran reply carries this
            // transaction number and would otherwise be removed along with the cancelled replies.
            CancelCommands(local, tran);
            if (!local)
                return DeviceRequest(userRef, DbOp.EndTran, w => { w.Write(tran); w.Write(rollback); });
            List<LocalChange> applied;
            // The applied list is not used; the reply carries only the error.
            return Post(true, userRef, tran, s_Local.EndTran(tran, rollback, out applied), null);
        }

        #endregion
    }
}
