/*
 * Maps a 16-byte GUID field of a binary record to a single Guid column of the DataTable. The
 * constructor rejects any other size. Deserialize builds the Guid from the raw bytes and falls
 * back to the empty Guid if that fails. Serialize writes the bytes of ToByteArray, or zeros when
 * the cell is null. Parse and ToString go through the Guid text form wrapped in StringDecode and
 * StringEncode. SetDefault creates a fresh Guid only for AutoFill columns.
 */
using System;
using System.IO;
using System.Data;

namespace Wrapper
{
    public class DbTypeUuid : DbBasicType
    {

        // *************************************************************************************

        public DbTypeUuid(DbDataTable table, DbColumn column)
            : base(column)
        {
            // The Guid byte-array constructor needs exactly 16 bytes, so any other size is
            // rejected here.
            if (column.Size != 16)
            {
                DbExc.Throw("Uuid column {0}[{1}] invalid size ({2})", table.TableName, column.Name, column.Size);
            }
            m_StartIndex = table.Columns.Count;
            m_EndIndex = m_StartIndex + 1;
            table.Columns.Add(new DbDataColumn(this, typeof(Guid)));
            Init(table);
        }

        // *************************************************************************************

        public override void Deserialize(BinaryReader reader, DataRow row, int offset, bool map)
        {
            if (!map)
            {
                reader.BaseStream.Position = m_DbColumn.Offset + offset;
            }
            try
            {
                // If the stream ends early, ReadBytes returns fewer than 16 bytes, the Guid
                // constructor throws, and the catch below applies.
                row[m_StartIndex] = new Guid(reader.ReadBytes(m_DbColumn.Size));
            }
            catch
            {
                // A failed read stores the empty Guid instead of propagating the error.
                row[m_StartIndex] = new Guid();
            }
        }

        // *************************************************************************************

        public override void Serialize(BinaryWriter writer, DataRow row, int offset, bool map)
        {
            if (!map)
            {
                writer.BaseStream.Position = m_DbColumn.Offset + offset;
            }
            if (row[m_StartIndex] != null && row[m_StartIndex].GetType() != typeof(DBNull))
            {
                byte[] b = new byte[m_DbColumn.Size];
                // ToByteArray produces the same byte order the Guid(byte[]) constructor reads, so
                // a write followed by a read round-trips.
                byte[] s = ((Guid)row[m_StartIndex]).ToByteArray();
                int cnt;
                // With Size fixed at 16 and ToByteArray giving 16 bytes, all bytes are copied.
                if (b.Length > s.Length)
                {
                    cnt = s.Length;
                }
                else
                {
                    cnt = b.Length;
                }
                for (int i = 0; i < cnt; ++i)
                {
                    b[i] = s[i];
                }
                writer.Write(b);
            }
            else
            {
                // A null or DBNull cell is written as 16 zero bytes.
                byte[] b = new byte[m_DbColumn.Size];
                writer.Write(b);
            }
        }

        // *************************************************************************************

        public override bool Parse(DataRow row, string s)
        {
            try
            {
                // Guid(string) accepts the standard text formats, including the hyphenated form
                // ToString produces. Anything else returns false.
                Guid u = new Guid(StringDecode(s));
                row[m_StartIndex] = u;
            }
            catch
            {
                return false;
            }
            return true;
        }

        // *************************************************************************************

        public override string ToString(DataRow row)
        {
            return StringEncode(row[m_StartIndex].ToString());
        }

        // *************************************************************************************

        public override void SetDefault(DataRow row)
        {
            // AutoFill columns get a new random Guid for each new row; others get the empty Guid.
            if (m_DbColumn.AutoFill)
            {
                row[m_StartIndex] = Guid.NewGuid();
            }
            else
            {
                row[m_StartIndex] = new Guid();
            }
        }
    }
}
