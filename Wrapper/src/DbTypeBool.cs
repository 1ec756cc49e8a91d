/*
 * Maps one fixed-size record field to a single bool column of a DbDataTable and converts it to and
 * from a one-letter text form. The constructor must run first, since it fixes the row index that
 * every other method reads and writes.
 */
using System.Data;
using System.IO;

namespace Wrapper
{
  /// <summary>
  /// Any nonzero byte in the field reads as true. Writing puts 1 in the first byte and zeroes the
  /// rest.
  /// </summary>
  public class DbTypeBool : DbBasicType
  {
    public DbTypeBool(DbDataTable table, DbColumn column) : base(column)
    {
      // The new column's index is the table's column count taken before Add, so these two lines
      // must stay ahead of it.
      m_StartIndex = table.Columns.Count;
      m_EndIndex = m_StartIndex + 1;
      table.Columns.Add(new DbDataColumn(this, typeof(bool)));
      Init(table);
    }

    public override void Deserialize(BinaryReader reader, DataRow row, int offset, bool map)
    {
      // With map set, reading continues at the stream's current position instead of seeking to the
      // field.
      if (!map)
        reader.BaseStream.Position = m_DbColumn.Offset + offset;
      bool v = false;
      // All Size bytes are read even after a nonzero one, leaving the stream just past the field;
      // a Size of zero yields false.
      for (int i = 0; i < m_DbColumn.Size; i++)
        v = reader.ReadByte() != 0 || v;
      row[m_StartIndex] = v;
    }

    public override void Serialize(BinaryWriter writer, DataRow row, int offset, bool map)
    {
      if (!map)
        writer.BaseStream.Position = m_DbColumn.Offset + offset;
      bool v = (bool)row[m_StartIndex];
      for (int i = 0; i < m_DbColumn.Size; i++)
      {
        if (i == 0 && v)
          writer.Write((byte)1);
        else
          writer.Write((byte)0);
      }
    }

    /// <summary>
    /// Only a single T or F is accepted, in either case.
    /// </summary>
    public override bool Parse(DataRow row, string s)
    {
      if (s.Length != 1)
        return false;
      if (s[0] == 't' || s[0] == 'T')
      {
        row[m_StartIndex] = true;
        return true;
      }
      if (s[0] == 'f' || s[0] == 'F')
      {
        row[m_StartIndex] = false;
        return true;
      }
      return false;
    }

    public override string ToString(DataRow row)
    {
      return (bool)row[m_StartIndex] ? "T" : "F";
    }

    public override void SetDefault(DataRow row)
    {
      // DefaultInt 0 gives false; any other value gives true.
      row[m_StartIndex] = m_DbColumn.DefaultInt != 0;
    }
  }
}
