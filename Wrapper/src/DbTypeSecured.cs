/*
 * Stores a secured string or binary column as a DbSecuredColumn in the row. The record itself
 * holds only an offset, plus a length for binary values, that points at an encoded block appended
 * to the stream. Reading calls DbExternal in a fixed order: parse the 13-byte header, parse the
 * data, then take the value. Writing sets the value first and then encodes it. Parse and ToString
 * carry the raw fields as escaped Base64 text.
 */
using System.Data;
using System.IO;
using CommonUtils;

namespace Wrapper
{
  public class DbTypeSecured : DbBasicType
  {
    bool m_IsString;

    public DbTypeSecured(DbDataTable table, DbColumn column, bool is_string) : base(column)
    {
      m_StartIndex = table.Columns.Count;
      m_EndIndex = m_StartIndex + 1;
      table.Columns.Add(new DbDataColumn(this, typeof(DbSecuredColumn)));
      m_IsString = is_string;
      Init(table);
    }

    public override void Deserialize(BinaryReader reader, DataRow row, int offset, bool map)
    {      
      if (!map)
      { 
        reader.BaseStream.Position = m_DbColumn.Offset + offset;
        uint ofs = reader.ReadUInt32();
        // Binary columns store the length first and the offset second, so the second read replaces
        // the first; an offset of 0 means no value.
        if(!m_IsString)
          ofs = reader.ReadUInt32();
        if (ofs == 0)
        {
          SetDefault(row);
          return;
        }
        reader.BaseStream.Position = ofs;
      }

      // At least 14 bytes must remain, 13 for the header plus data; input that is too short or
      // truncated yields the empty default instead of an error.
      if (reader.BaseStream.Length - reader.BaseStream.Position <= 13)
      {
        SetDefault(row);
        return;
      }
      // The header parse returns the length of the data block that follows it.
      int l = DbExternal.SecColumnParseHeader(reader.ReadBytes(13));
      if (reader.BaseStream.Length - reader.BaseStream.Position < l)
      {
        SetDefault(row);
        return;
      }
      DbExternal.SecColumnParseData(reader.ReadBytes(l));
      row[m_StartIndex] = DbExternal.SecColumnGet(m_IsString);
    } 

    public override void Serialize(BinaryWriter writer, DataRow row, int offset, bool map)
    {
      // A null cell gets the empty default before encoding, so the cast below always sees a value.
      if(row[m_StartIndex] == null || row[m_StartIndex].GetType() == typeof(System.DBNull))
        SetDefault(row);
      DbSecuredColumn sc = (DbSecuredColumn)row[m_StartIndex];
      DbExternal.SecColumnSet(sc);

      byte[] sc_encoded = DbExternal.SecColumnEncode();

      if (map)
      {
        writer.Write(sc_encoded);
        return;
      }

      writer.BaseStream.Position = m_DbColumn.Offset + offset;
      if(!m_IsString)
        writer.Write(sc.Value == null ? 0 : sc.Value.Length);
      // The slot receives the current stream length as its offset, and the block is appended
      // there. With a 1000-byte stream, for example, the slot holds 1000 and the block starts at
      // byte 1000.
      writer.Write((int)writer.BaseStream.Length);
      writer.BaseStream.Position = writer.BaseStream.Length;
      writer.Write(sc_encoded);
    }

    public override bool Parse(DataRow row, string s)
    {
      try
      {
        // Layout after decoding is uint RecordKey, bool UseSharedKey, then length-prefixed Value
        // and Hash, where a length of 0 means null. Any failure returns false with the row
        // unchanged.
        var b = System.Convert.FromBase64String(DbBasicType.StringDecode(s));
        b = WrapperExternal.DataDecode(b);
        if (b == null)
          return false;
        BinaryReader binr = new BinaryReader(new MemoryStream(b));
        var sc = new DbSecuredColumn(m_IsString);
        sc.RecordKey = binr.ReadUInt32();
        sc.UseSharedKey = binr.ReadBoolean();
        int len = binr.ReadInt32();
        if (len > 0)
          sc.Value = binr.ReadBytes(len);
        else
          sc.Value = null;
        len = binr.ReadInt32();
        if (len > 0)
          sc.Hash = binr.ReadBytes(len);
        else
          sc.Hash = null;
        row[m_StartIndex] = sc;
      }
      catch
      {
        return false;
      }

      return true;
    }

    public override string ToString(DataRow row)
    {
      MemoryStream s = new MemoryStream();
      BinaryWriter binw = new BinaryWriter(s);
      DbSecuredColumn sc = (DbSecuredColumn)row[m_StartIndex];
      binw.Write(sc.RecordKey);
      binw.Write(sc.UseSharedKey);
      if (sc.Value == null)
        binw.Write(0);
      else
      {
        binw.Write(sc.Value.Length);
        binw.Write(sc.Value);
      }
      if (sc.Hash == null)
        binw.Write(0);
      else
      {
        binw.Write(sc.Hash.Length);
        binw.Write(sc.Hash);
      }
      // Writes the same layout Parse reads, so the two round-trip.
      return DbBasicType.StringEncode(System.Convert.ToBase64String(WrapperExternal.DataEncode(s.ToArray())));
    }

    public override void SetDefault(DataRow row)
    {
      DbSecuredColumn sc;
      if (m_IsString)
        sc = new DbSecuredColumn("");
      else
        sc = new DbSecuredColumn(new byte[0]);
      row[m_StartIndex] = sc;
    }
  }
}
