/*
 * Keeps an integer column of 1, 2, 4 or 8 bytes as a decimal in the row, so both signed and
 * unsigned 64-bit values fit. Format Default means signed, and every other format is read and
 * written as unsigned. On write, values beyond the width's limits are clamped, and negative values
 * in unsigned columns are wrapped. SetDefault either counts up from the largest existing value or
 * uses the column's configured default.
 */
using System.Data;
using System.IO;

namespace Wrapper
{
  public class DbTypeDecimal : DbBasicType
  {
    /// <summary>
    /// Claims the next column index of the table for one decimal DataColumn before registering
    /// through Init.
    /// </summary>
    public DbTypeDecimal(DbDataTable table, DbColumn column) : base(column)
    {
      m_StartIndex = table.Columns.Count;
      m_EndIndex = m_StartIndex + 1;
      table.Columns.Add(new DbDataColumn(this, typeof(decimal)));
      Init(table);
    }

    public override void Deserialize(BinaryReader reader, DataRow row, int offset, bool map)
    {
      // Outside map mode the reader seeks to this column's Offset inside the record that starts at
      // offset; in map mode it reads at the current position.
      if (!map)
        reader.BaseStream.Position = m_DbColumn.Offset + offset;

      if (m_DbColumn.Format == EDbExternalColumnFormat.Default)
      {
        switch (m_DbColumn.Size)
        {
          case 1: row[m_StartIndex] = (decimal)reader.ReadSByte(); break;
          case 2: row[m_StartIndex] = (decimal)reader.ReadInt16(); break;
          case 4: row[m_StartIndex] = (decimal)reader.ReadInt32(); break;
          case 8: row[m_StartIndex] = (decimal)reader.ReadInt64(); break;
        }
      }
      else
      {
        switch (m_DbColumn.Size)
        {
          case 1: row[m_StartIndex] = (decimal)reader.ReadByte(); break;
          case 2: row[m_StartIndex] = (decimal)reader.ReadUInt16(); break;
          case 4: row[m_StartIndex] = (decimal)reader.ReadUInt32(); break;
          case 8: row[m_StartIndex] = (decimal)reader.ReadUInt64(); break;
        }
      }
    }

    public override void Serialize(BinaryWriter writer, DataRow row, int offset, bool map)
    {
      if (!map)
        writer.BaseStream.Position = m_DbColumn.Offset + offset;

      decimal v = (decimal)row[m_StartIndex];
      if (m_DbColumn.Format == EDbExternalColumnFormat.Default)
      {
        switch (m_DbColumn.Size)
        {
          case 1:
            // Signed widths clamp out-of-range values to the nearest limit, so 300 in a 1-byte
            // column is written as 127.
            if (v > sbyte.MaxValue)
              v = sbyte.MaxValue;
            else if (v < sbyte.MinValue)
              v = sbyte.MinValue;
            writer.Write((sbyte)v);
            break;
          case 2:
            if (v > short.MaxValue)
              v = short.MaxValue;
            else if (v < short.MinValue)
              v = short.MinValue;
            writer.Write((short)v);
            break;
          case 4:
            if (v > int.MaxValue)
              v = int.MaxValue;
            else if (v < int.MinValue)
              v = int.MinValue;
            writer.Write((int)v);
            break;
          case 8:
            if (v > long.MaxValue)
              v = long.MaxValue;
            else if (v < long.MinValue)
              v = long.MinValue;
            writer.Write((long)v);
            break;
        }
      }
      else
      {
        switch (m_DbColumn.Size)
        {
          case 1:
            // Values above the maximum are clamped, and negative values are wrapped by adding 2^n,
            // so -1 in a 1-byte column becomes 255 and -200 becomes 56.
            if (v > byte.MaxValue)
              v = byte.MaxValue;
            else if (v < 0)
            {
              v += byte.MaxValue;
              v++;
              // A value still negative after wrapping, meaning it was below -2^n, is written as
              // 2^(n-1), so -300 in a 1-byte column becomes 128.
              if (v < 0)
                v = 128;
            }
            writer.Write((byte)v);
            break;
          case 2:
            if (v > ushort.MaxValue)
              v = ushort.MaxValue;
            else if (v < 0)
            {
              v += ushort.MaxValue;
              v++;
              if (v < 0)
                v = 32768;
            }
            writer.Write((ushort)v);
            break;
          case 4:
            if (v > uint.MaxValue)
              v = uint.MaxValue;
            else if (v < 0)
            {
              v += uint.MaxValue;
              v++;
              if (v < 0)
                v = 2147483648u;
            }
            writer.Write((uint)v);
            break;
          case 8:
            if (v > ulong.MaxValue)
              v = ulong.MaxValue;
            else if (v < 0)
            {
              v += ulong.MaxValue;
              v++;
              if (v < 0)
                v = 9223372036854775808ul;
            }
            writer.Write((ulong)v);
            break;
        }
      }
    }

    /// <summary>
    /// Parsing uses the current culture; on failure the row is left unchanged and false is
    /// returned.
    /// </summary>
    public override bool Parse(DataRow row, string s)
    {
      decimal v;
      bool ok = decimal.TryParse(s, out v);
      if (ok)
        row[m_StartIndex] = v;
      return ok;
    }

    public override string ToString(DataRow row)
    {
      return row[m_StartIndex].ToString();
    }

    public override void SetDefault(DataRow row)
    {
      decimal v;
      // AutoFill takes the largest value already in the table, starting from AutoFillBase, and
      // adds 1. With base 0 and rows holding 3 and 7 the result is 8, and an empty table gives
      // base + 1.
      if (m_DbColumn.AutoFill)
      {
        DataTable table = row.Table;
        v = (decimal)m_DbColumn.AutoFillBase;
        foreach (DataRow r in table.Rows)
        {
          // Deleted rows and null cells, including the new row's own empty cell, are ignored.
          if (r.RowState == DataRowState.Deleted || r[m_StartIndex] == null || r[m_StartIndex].GetType() == typeof(System.DBNull))
            continue;
          decimal d = (decimal)r[m_StartIndex];
          if (d > v)
            v = d;
        }
        v++;
      }
      else
        v = (decimal)m_DbColumn.DefaultInt;

      // Negative defaults of unsigned columns are stored in wrapped form, so -1 in a 2-byte column
      // becomes 65535, the same value Deserialize would return.
      if (m_DbColumn.Format != EDbExternalColumnFormat.Default && v < 0)
      {
        switch (m_DbColumn.Size)
        {
          case 1: row[m_StartIndex] = v + 1 + byte.MaxValue; break;
          case 2: row[m_StartIndex] = v + 1 + ushort.MaxValue; break;
          case 4: row[m_StartIndex] = v + 1 + uint.MaxValue; break;
          case 8: row[m_StartIndex] = v + 1 + ulong.MaxValue; break;
        }
      }
      else
        row[m_StartIndex] = v;
    }
  }
}
