/*
 * Maps a fixed-size raw byte field of a binary record to a single byte[] column of the DataTable.
 * Deserialize and Serialize always move exactly m_DbColumn.Size bytes. They work at Offset plus
 * the record offset when map is false, or at the stream's current position when map is true. Parse
 * and ToString convert through Base64, wrapped in StringDecode and StringEncode.
 */
using System;
using System.IO;
using System.Data;

namespace Wrapper
{
    public class DbTypeBArray : DbBasicType
    {

        // *************************************************************************************

        public DbTypeBArray(DbDataTable table, DbColumn column)
            : base(column)
        {
            // The new column goes at the end of the table, so the index range is [count, count+1):
            // exactly one column.
            m_StartIndex = table.Columns.Count;
            m_EndIndex = m_StartIndex + 1;
            table.Columns.Add(new DbDataColumn(this, typeof(byte[])));
            Init(table);
        }

        // *************************************************************************************

        public override void Deserialize(BinaryReader reader, DataRow row, int offset, bool map)
        {
            if (!map)
            {
                // With map false the field sits at its fixed offset within the record starting at
                // offset. With map true the reader is assumed to be already positioned and fields
                // are read in sequence.
                reader.BaseStream.Position = m_DbColumn.Offset + offset;
            }
            // ReadBytes returns fewer than Size bytes only if the stream ends first.
            row[m_StartIndex] = reader.ReadBytes((int)m_DbColumn.Size);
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
                // The output is always Size bytes: a longer value is truncated and a shorter one
                // is zero-padded. For example, Size 4 and value {1,2} writes 01 02 00 00.
                byte[] b = new byte[m_DbColumn.Size];
                byte[] s = (byte[])row[m_StartIndex];
                int cnt;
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
                // A null or DBNull cell still occupies the field, written as Size zero bytes.
                byte[] b = new byte[m_DbColumn.Size];
                writer.Write(b);
            }
        }

        // *************************************************************************************

        public override bool Parse(DataRow row, string s)
        {
            try
            {
                // Any decoding failure returns false and leaves the cell unchanged.
                byte[] b = Convert.FromBase64String(StringDecode(s));
                row[m_StartIndex] = b;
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
            return StringEncode(Convert.ToBase64String((byte[])row[m_StartIndex]));
        }

        // *************************************************************************************

        public override void SetDefault(DataRow row)
        {
            // The default is Size zero bytes, not an empty array.
            row[m_StartIndex] = new byte[m_DbColumn.Size];
        }
    }
}
