/*
 * Unpacks one packed integer field of 1, 2, 4 or 8 bytes into one DataTable column per bitfield
 * item, and packs them back. The constructor finds the bitfield definition by FormatParam and
 * appends a column for each item. Each column is typed by the item's bit width, or is a string
 * holding an enum name when the item has an enum. SetFields splits a UInt64 into the item columns
 * and is fed by Deserialize, Parse and SetDefault. GetValue rebuilds the UInt64 for Serialize and
 * ToString. Both loops walk BitField.Items in the same order the constructor created the columns,
 * so column m_StartIndex+k always belongs to item k.
 */
using System;
using System.IO;
using System.Data;
using System.Windows;

namespace Wrapper
{
    public class DbTypeBitField : DbBasicType
    {
        /// <summary>
        /// The bitfield definition, whose Items order fixes the column order.
        /// </summary>
        public DbBitField BitField;
        /// <summary>
        /// Indexed by item position. It stays null until the first enum item is met, is then sized
        /// to the item count, and holds null for every non-enum item.
        /// </summary>
        public DbEnum[] m_Enums;

        // *************************************************************************************

        public DbTypeBitField(DbDataTable table, DbColumn column)
            : base(column)
        {
            // Look up the bitfield.
            if (!table.m_DbScheme.BitFieldsIds.TryGetValue((uint)column.FormatParam, out BitField))
            {
                DbExc.Throw("Bitfiled '{0}' not found. Table {1}.", column.FormatParam, table.TableName);
            }

            // m_EndIndex starts equal to m_StartIndex and grows by one per item, so the range
            // covers exactly the item columns.
            m_StartIndex = table.Columns.Count;
            m_EndIndex = m_StartIndex;

            int counter = 0;
            string name;
            foreach (var item in BitField.Items)
            {
                // For example, column "Flags" with item "Mode" yields "Flags_Mode".
                name = column.Name + "_" + item.Name;
                if (table.Columns.IndexOf(name) >= 0)
                {
                    DbExc.Throw("Bitfiled item already defined. Bitfield:'{0}.{1}'", table.TableName, name);
                }
                // An enum takes precedence over width: the item is stored as the enum member's
                // name, whatever its NumBits.
                if (item.Enum != 0)
                {
                    table.Columns.Add(new DbDataColumn(this, name, typeof(System.String)));
                    if (m_Enums == null)
                    {
                        m_Enums = new DbEnum[BitField.Items.Count];
                    }

                    // The lookup writes straight into slot counter, which equals the item's
                    // position in Items.
                    if (!table.m_DbScheme.EnumsIds.TryGetValue(item.Enum, out m_Enums[counter]))
                    {
                        DbExc.Throw("Enum '{0}' not found. Table {1}.", column.FormatParam, table.TableName);
                    }
                }
                else if (item.NumBits == 1)
                {
                    // Width picks the smallest fitting type: 1 bit is bool, up to 8 is byte, 16 is
                    // UInt16, 32 is UInt32, 64 is UInt64.
                    table.Columns.Add(new DbDataColumn(this, name, typeof(bool)));
                }
                else if (item.NumBits <= 8)
                {
                    table.Columns.Add(new DbDataColumn(this, name, typeof(byte)));
                }
                else if (item.NumBits <= 16)
                {
                    table.Columns.Add(new DbDataColumn(this, name, typeof(UInt16)));
                }
                else if (item.NumBits <= 32)
                {
                    table.Columns.Add(new DbDataColumn(this, name, typeof(UInt32)));
                }
                else if (item.NumBits <= 64)
                {
                    table.Columns.Add(new DbDataColumn(this, name, typeof(UInt64)));
                }
                else
                {
                    DbExc.Throw("Invalid bitfiled item length. Bitfield:'{0}.{1}' bits:{2}", table.TableName, name, item.NumBits);
                }
                m_EndIndex++;
                counter++;
            }

            Init(table);
        }

        // *************************************************************************************

        public void SetFields(DataRow row, UInt64 bf)
        {
            UInt64 v;
            int counter = m_StartIndex;

            foreach (var item in BitField.Items)
            {
                // Example: Lsb 3, NumBits 2, bf 26 (binary 11010). Shifting gives 3, and the mask
                // 3 keeps 3.
                v = bf >> item.Lsb;
                // The 64 case is special because C# masks a ulong shift count to 6 bits. 1UL << 64
                // would give 1, so the mask would become 0.
                v &= item.NumBits >= 64 ? UInt64.MaxValue : ((1UL << item.NumBits) - 1);
                // counter - m_StartIndex converts the column index back to the item position.
                if (m_Enums != null && m_Enums[counter - m_StartIndex] != null)
                {
                    var sValue = m_Enums[counter - m_StartIndex].GetName((int)v);
                    if (sValue != null)
                    {
                        row[counter] = sValue;
                    }
                    else
                    {
                        // A value with no name in the enum is stored as the marker string
                        // "__invalid" rather than failing.
                        row[counter] = "__invalid";
                    }
                }
                else if (item.NumBits == 1)
                {
                    row[counter] = v != 0;
                }
                else if (item.NumBits <= 8)
                {
                    row[counter] = (byte)v;
                }
                else if (item.NumBits <= 16)
                {
                    row[counter] = (UInt16)v;
                }
                else if (item.NumBits <= 32)
                {
                    row[counter] = (UInt32)v;
                }
                else if (item.NumBits <= 64)
                {
                    row[counter] = v;
                }
                counter++;
            }
        }

        // *************************************************************************************

        public UInt64 GetValue(DataRow row)
        {
            UInt64 b = 0;
            UInt64 v = 0;
            int counter = m_StartIndex;
            foreach (var item in BitField.Items)
            {
                // Null or DBNull cells contribute zero bits but still advance the column index.
                if (row[counter] == null || row[counter].GetType() == typeof(DBNull))
                {
                    ++counter;
                    continue;
                }
                if (m_Enums != null && m_Enums[counter - m_StartIndex] != null)
                {
                    // We have an enum, pick the value by name (string).
                    var en = m_Enums[counter - m_StartIndex];
                    int vi = 0;
                    // A name not found in the enum falls back to the value of the enum's first
                    // item, when the enum has any items.
                    if (!en.GetValue(row[counter].ToString(), out vi) && (en.Items.Count > 0))
                    {
                        vi = en.Items[0].Value;
                    }
                    b = (UInt64)vi;
                }
                else if (item.NumBits == 1)
                {
                    b = (bool)row[counter] ? 1UL : 0UL;
                }
                else if (item.NumBits <= 8)
                {
                    b = (Byte)row[counter];
                }
                else if (item.NumBits <= 16)
                {
                    b = (UInt16)row[counter];
                }
                else if (item.NumBits <= 32)
                {
                    b = (UInt32)row[counter];
                }
                else if (item.NumBits <= 64)
                {
                    b = (UInt64)row[counter];
                }
                else
                {
                    b = 0;
                }
                counter++;
                // Masking before shifting keeps an out-of-range value from spilling into
                // neighbouring items. Example: NumBits 2, Lsb 3, value 5 gives 5 & 3 = 1, then 1
                // << 3 = 8.
                b &= item.NumBits >= 64 ? UInt64.MaxValue : ((1UL << item.NumBits) - 1);
                v |= b << item.Lsb;
            }
            return v;
        }

        // *************************************************************************************

        public override void Deserialize(BinaryReader reader, DataRow row, int offset, bool map)
        {
            if (!map)
            {
                reader.BaseStream.Position = m_DbColumn.Offset + offset;
            }
            UInt64 bf = 0;
            // BinaryReader reads little-endian. For a Size other than 1, 2, 4 or 8 nothing is read
            // and every item becomes zero.
            switch (m_DbColumn.Size)
            {
                case 1: bf = reader.ReadByte(); break;
                case 2: bf = reader.ReadUInt16(); break;
                case 4: bf = reader.ReadUInt32(); break;
                case 8: bf = reader.ReadUInt64(); break;
            }
            SetFields(row, bf);
        }

        // *************************************************************************************

        public override void Serialize(BinaryWriter writer, DataRow row, int offset, bool map)
        {
            UInt64 bf = GetValue(row);
            if (!map)
            {
                writer.BaseStream.Position = m_DbColumn.Offset + offset;
            }
            // For a Size other than 1, 2, 4 or 8 nothing is written.
            switch (m_DbColumn.Size)
            {
                case 1: writer.Write((byte)bf); break;
                case 2: writer.Write((UInt16)bf); break;
                case 4: writer.Write((UInt32)bf); break;
                case 8: writer.Write((UInt64)bf); break;
            }
        }

        // *************************************************************************************

        public override bool Parse(DataRow row, string s)
        {
            try
            {
                // The text form is hexadecimal with no prefix, matching ToString("X"). For
                // example, "1A" unpacks 26. Unparsable text returns false.
                UInt64 bf = UInt64.Parse(s, System.Globalization.NumberStyles.AllowHexSpecifier);
                SetFields(row, bf);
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
            // For example, packed value 26 becomes "1A".
            return GetValue(row).ToString("X");
        }

        // *************************************************************************************

        public override void SetDefault(DataRow row)
        {
            // The column's integer default is unpacked into the item columns just like a read
            // value.
            SetFields(row, (UInt64)m_DbColumn.DefaultInt);
        }

    }
}
