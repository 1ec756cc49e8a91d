/*
 * Maps an 8-byte file time, counted in 100-ns ticks, to a DateTime column, with a text form that
 * keeps sub-second precision. The constructor checks the size before adding the column. Reads
 * clamp stored values into range.
 */
using System;
using System.Data;
using System.IO;

namespace Wrapper
{
  public class DbTypeTimeStamp : DbBasicType
  {
    /// <summary>
    /// Clamps file times to the DateTime range so that FromFileTimeUtc does not throw.
    /// </summary>
    static long MaxValue = DateTime.MaxValue.ToFileTimeUtc();

    public virtual void CheckType(DbDataTable table, DbColumn column)
    {
      // Exactly 8 bytes are needed because Serialize and Deserialize move one Int64.
      if (column.Size != 8)
        DbExc.Throw("Invalid time-stamp column {0}.{1} size {2}.", table.TableName, column.Name, column.Size);
    }

    public DbTypeTimeStamp(DbDataTable table, DbColumn column) : base(column)
    {
      CheckType(table, column);
      m_StartIndex = table.Columns.Count;
      m_EndIndex = m_StartIndex + 1;
      table.Columns.Add(new DbDataColumn(this, typeof(DateTime)));
      Init(table);
    }

    public override void Deserialize(BinaryReader reader, DataRow row, int offset, bool map)
    {
      if (!map)
        reader.BaseStream.Position = m_DbColumn.Offset + offset;
      long ft = reader.ReadInt64();
      // Negative values become 0 and large ones become MaxValue; the catch covers any value
      // FromFileTimeUtc still rejects.
      if (ft > MaxValue)
        ft = MaxValue;
      else if (ft < 0)
        ft = 0;
      try
      {
        row[m_StartIndex] = DateTime.FromFileTimeUtc(ft);
      }
      catch
      {
        row[m_StartIndex] = DateTime.FromFileTimeUtc(0);
      }
    }

    public override void Serialize(BinaryWriter writer, DataRow row, int offset, bool map)
    {
      if (!map)
        writer.BaseStream.Position = m_DbColumn.Offset + offset;
      // ToFileTimeUtc converts Local values to UTC, so the DateTime.Now from SetDefault is stored
      // as UTC.
      writer.Write(((DateTime)row[m_StartIndex]).ToFileTimeUtc());
    }

    /// <summary>
    /// Text form is ISO seconds, then "." and 7 digits of 100-ns ticks, so sub-second precision
    /// survives. A bad fractional form stores file time zero and still returns true.
    /// </summary>
    public override bool Parse(DataRow row, string s)
    {
      try
      {
        string[] parts = s.Split('.');
        if (parts.Length > 1)
        {
          try
          {
            DateTime dt = DateTime.Parse(parts[0]);
            // The fraction is added as raw ticks, so "2020-01-02T03:04:05.1234567" adds 1234567
            // ticks, while ".5" adds only 5 ticks.
            long ft = long.Parse(parts[1]) + dt.ToFileTimeUtc();
            if (ft > MaxValue)
              ft = MaxValue;
            else if (ft < 0)
              ft = 0;
            row[m_StartIndex] = DateTime.FromFileTimeUtc(ft);
          }
          catch
          {
            row[m_StartIndex] = DateTime.FromFileTimeUtc(0);
          }
        }
        else
          row[m_StartIndex] = DateTime.Parse(s);
      }
      catch
      {
        return false;
      }
      return true;
    }

    public override string ToString(DataRow row)
    {
      DateTime dt = (DateTime)row[m_StartIndex];
      // Conversion comes first so that both the seconds and the fraction describe UTC.
      if (dt.Kind == DateTimeKind.Local)
        dt = dt.ToUniversalTime();
      // The fraction is the 100-ns ticks within the second, for example 1234567.
      long fraction = dt.ToFileTimeUtc() % 10000000;
      return dt.ToString("s") + "." + fraction.ToString("D7");
    }

    public override void SetDefault(DataRow row)
    {
      // AutoFill stamps the current time; otherwise the default is file time zero.
      if (m_DbColumn.AutoFill)
        row[m_StartIndex] = DateTime.Now;
      else
        row[m_StartIndex] = DateTime.FromFileTimeUtc(0);
    }
  }
}
