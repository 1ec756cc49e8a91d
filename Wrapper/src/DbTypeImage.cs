/*
 * Stores a variable-length byte blob. In record layout (map false) the field holds an Int32 length
 * followed by an Int32 absolute stream address; the bytes themselves are appended at the end of
 * the stream. In map layout the length is written inline, followed by the bytes. Null, DBNull and
 * empty arrays are all written as zero length, and read back as an empty array.
 */
using System;
using System.IO;
using System.Data;

namespace Wrapper
{
    public class DbTypeImage : DbTypeBArray
    {
        // *************************************************************************************

        public DbTypeImage(DbDataTable table, DbColumn column)
            : base(table, column)
        {
        }

        // *************************************************************************************

        public override void Deserialize(BinaryReader reader, DataRow row, int offset, bool map)
        {
            int len;
            if (map)
            {
                // Map layout: a length prefix followed directly by the data.
                len = reader.ReadInt32();
                if (len == 0)
                {
                    row[m_StartIndex] = new byte[0];
                    return;
                }
                row[m_StartIndex] = reader.ReadBytes(len);
                return;
            }
            reader.BaseStream.Position = m_DbColumn.Offset + offset;
            len = reader.ReadInt32();
            int sadr = reader.ReadInt32();
            // A zero address or zero length both mean no data; the cell gets an empty array, not
            // DBNull.
            if ((sadr == 0) || (len == 0))
            {
                row[m_StartIndex] = new byte[0];
                return;
            }
            // The address is an absolute position in the stream, not relative to the record
            // offset.
            reader.BaseStream.Position = sadr;
            row[m_StartIndex] = reader.ReadBytes(len);
        }

        // *************************************************************************************

        public override void Serialize(BinaryWriter writer, DataRow row, int offset, bool map)
        {
            byte[] b;
            // Null, DBNull and an empty array are all treated as no data below.
            if (row[m_StartIndex] == null || row[m_StartIndex].GetType() == typeof(DBNull))
            {
                b = null;
            }
            else
            {
                b = (byte[])row[m_StartIndex];
                if (b.Length == 0)
                {
                    b = null;
                }
            }

            if (map)
            {
                if (b != null)
                {
                    writer.Write(b.Length);
                    writer.Write(b);
                }
                else
                {
                    writer.Write((int)0);
                }
                return;
            }
            writer.BaseStream.Position = m_DbColumn.Offset + offset;
            if (b != null)
            {
                writer.Write(b.Length);
                // The address is the current stream length, so the data is appended after all
                // existing content. For example, with length 1000 it writes the length, then 1000,
                // then seeks to 1000 and writes the bytes. The writer is left at the end of the
                // stream.
                writer.Write((uint)writer.BaseStream.Length);
                writer.BaseStream.Position = writer.BaseStream.Length;
                writer.Write(b);
                return;
            }
            // No data: both length and address are written as zero.
            writer.Write((uint)0);
            writer.Write((uint)0);
        }

        // *************************************************************************************

        public override void SetDefault(DataRow row)
        {
            // The default is an empty array, matching what Deserialize yields for no data.
            row[m_StartIndex] = new byte[0];
        }
    }
}
