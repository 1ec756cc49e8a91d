/*
 * Stores a string by reference. In record layout the field holds a UInt32 absolute address of a
 * zero-terminated string elsewhere in the stream. In map layout the string is inline. Reading
 * reuses DbTypeChar.Deserialize with map true once the reader is positioned.
 */
using System;
using System.IO;
using System.Data;

namespace Wrapper
{
    public class DbTypePChar : DbTypeChar
    {
        // *************************************************************************************

        public DbTypePChar(DbDataTable table, DbColumn column)
            : base(table, column)
        {
        }

        // *************************************************************************************

        public override void Deserialize(BinaryReader reader, DataRow row, int offset, bool map)
        {
            if (map)
            {
                // Map layout: the string is inline at the current position.
                base.Deserialize(reader, row, offset, true);
                return;
            }

            reader.BaseStream.Position = m_DbColumn.Offset + offset;
            // A zero address means there is no string.
            uint sadr = reader.ReadUInt32();
            if (sadr != 0)
            {
                reader.BaseStream.Position = sadr;
                // map true stops the base method from seeking back to the field offset.
                base.Deserialize(reader, row, offset, true);
                return;
            }
            row[m_StartIndex] = null;
        }

        // *************************************************************************************

        public override void Serialize(BinaryWriter writer, DataRow row, int offset, bool map)
        {
            string s;
            if (row[m_StartIndex] == null || row[m_StartIndex].GetType() == typeof(DBNull))
            {
                s = null;
            }
            else
            {
                s = (string)row[m_StartIndex];
            }

            if (!map)
            {
                writer.BaseStream.Position = m_DbColumn.Offset + offset;
                // A null string and an empty string are both stored as address 0, so an empty
                // string reads back as null.
                if ((s == null) || (s.Length == 0))
                {
                    writer.Write((UInt32)0);
                    return;
                }
                // The string is appended at the current end of the stream, and that position is
                // written as its address.
                writer.Write((UInt32)writer.BaseStream.Length);
                writer.BaseStream.Position = writer.BaseStream.Length;
            }
            // Size 0 is passed instead of the column size, because the string lives outside the
            // fixed-size record.
            SerializeString(writer, s, 0);
        }

    }
}
