/*
 * Stores a date-time column as a 4-byte unsigned count of seconds since 1970-01-01 UTC and
 * converts it to and from a DateTime in the row.
 */
using System;
using System.Data;
using System.IO;

namespace Wrapper
{
  public class DbTypeDateTime : DbTypeTimeStamp
  {
    static DateTime m_UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public override void CheckType(DbDataTable table, DbColumn column)
    {
      if (column.Size != 4)
        DbExc.Throw("Invalid date-time column {0}.{1} size {2}.", table.TableName, column.Name, column.Size);
    }

    public DbTypeDateTime(DbDataTable table, DbColumn column) : base(table, column)
    {
    }

    public override void Deserialize(BinaryReader reader, DataRow row, int offset, bool map)
    {
      if (!map)
        reader.BaseStream.Position = m_DbColumn.Offset + offset;
      // A stored 86400, for example, reads back as 1970-01-02 00:00 UTC.
      row[m_StartIndex] = m_UnixEpoch + TimeSpan.FromSeconds(reader.ReadUInt32());
    }

    public override void Serialize(BinaryWriter writer, DataRow row, int offset, bool map)
    {
      TimeSpan span = (DateTime)row[m_StartIndex] - m_UnixEpoch;
      if (!map)
        writer.BaseStream.Position = m_DbColumn.Offset + offset;
      // The cast drops fractions of a second, so 1.9 seconds past the epoch is stored as 1.
      writer.Write((uint)span.TotalSeconds);
    }

    public override void SetDefault(DataRow row)
    {
      // AutoFill columns start at the current local time; all others start at the epoch, which
      // serializes as 0.
      if (m_DbColumn.AutoFill)
        row[m_StartIndex] = DateTime.Now;
      else
        row[m_StartIndex] = m_UnixEpoch;
    }
  }
}
