/*
 * Maps a zero-terminated UTF-8 string field of a binary record to a single string column of the
 * DataTable. Deserialize reads bytes up to the first zero byte. Serialize hands the value and the
 * field Size to SerializeString. Parse and ToString pass the text through StringDecode and
 * StringEncode, and the default comes from DefaultString. DbTypePChar reuses Deserialize with map
 * true, after positioning the reader at the string itself.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Wrapper
{
    public class DbTypeChar : DbBasicType
    {

        // *************************************************************************************

        public DbTypeChar(DbDataTable table, DbColumn column)
            : base(column)
        {
            m_StartIndex = table.Columns.Count;
            m_EndIndex = m_StartIndex + 1;
            table.Columns.Add(new DbDataColumn(this, typeof(String)));
            Init(table);
        }

        // *************************************************************************************

        public override void Deserialize(BinaryReader reader, DataRow row, int offset, bool map)
        {
            if (!map)
            {
                // With map true, reading starts at the reader's current position.
                reader.BaseStream.Position = m_DbColumn.Offset + offset;
            }
            List<byte> l = new List<byte>();
            // Reading is bounded by the zero terminator, not by m_DbColumn.Size.
            while (true)
            {
                byte v = reader.ReadByte();
                if (v == 0)
                {
                    break;
                }
                l.Add(v);
            }
            // For example, bytes 48 69 00 give "Hi"; the terminator itself is not included.
            row[m_StartIndex] = Encoding.UTF8.GetString(l.ToArray());
        }

        // *************************************************************************************

        public override void Serialize(BinaryWriter writer, DataRow row, int offset, bool map)
        {
            if (!map)
            {
                writer.BaseStream.Position = m_DbColumn.Offset + offset;
            }
            // SerializeString receives the field Size here, while DbTypePChar passes 0.
            SerializeString(writer, row[m_StartIndex], m_DbColumn.Size);
        }

        // *************************************************************************************

        public override bool Parse(DataRow row, string s)
        {
            // Always returns true; any text is accepted.
            row[m_StartIndex] = DbBasicType.StringDecode(s);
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
            // The default is taken directly from the column definition's DefaultString.
            row[m_StartIndex] = m_DbColumn.DefaultString;
        }
    }
}
