/*
 * Maps database columns onto columns of an ADO.NET DataTable and moves their values between
 * DataRows and a binary record stream. Create picks a subclass from the column's type, format and
 * Secured flag. Each subclass constructor appends its DataColumn, stores that index in
 * m_StartIndex and registers itself in the table's m_Types through Init. Serialize and Deserialize
 * either seek to the column's Offset within a record or, in map mode, work at the stream's current
 * position. Parse and ToString convert to and from text, with StringEncode and StringDecode
 * escaping characters the text form cannot hold.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using CommonUtils;

namespace Wrapper
{
  public class DbBasicType
  {
    /// <summary>
    /// Index of the first DataTable column owned by this type, -1 until a subclass adds its column;
    /// the subclasses shown set m_EndIndex to one past it.
    /// </summary>
    public int m_StartIndex;
    public int m_EndIndex;
    
    public DbColumn m_DbColumn;
    public bool m_Present;
    public bool m_TmpFlag;

    /// <summary>
    /// Subclass constructor: a subclass must add its own DataColumn and then call Init, so a bare
    /// DbBasicType may not be built this way.
    /// </summary>
    public DbBasicType(DbColumn column)
    {
      if (GetType() == typeof(DbBasicType))
        throw new System.Exception("Do not use DbBasicType(DbColumn) constructor directly. Use DbBasicType(DbDataTable,DbColumn) instead.");

      if (column == null)
        throw new System.Exception("DbColumn in DbBasicType cannot be null.");

      m_StartIndex = -1;
      m_DbColumn = column;
    }

    /// <summary>
    /// Only for a bare DbBasicType, which owns no DataColumn and only registers itself, so in map
    /// mode its Serialize and Deserialize just skip the column's bytes.
    /// </summary>
    public DbBasicType(DbDataTable table, DbColumn column)
    {
      if (GetType() != typeof(DbBasicType))
        throw new System.Exception("Do not call DbBasicType(DbDataTable,DbColumn) constructor in childs. Use Init instead.");

      m_StartIndex = -1;
      m_DbColumn = column;
      
      Init(table);
    }

    public void Init(DbDataTable table)
    {
      if (m_DbColumn == null)
        throw new System.Exception("DbColumn in DbBasicType cannot be null.");
      // Registering in the table's type list is what ties this instance to the table; a subclass
      // that never calls Init is left out of m_Types.
      table.m_Types.Add(this);
    }

    public virtual void Deserialize(BinaryReader reader, DataRow row, int offset, bool map)
    {
      if (map)
      {
        // In map mode columns lie back to back, so the base class steps over m_DbColumn.Size
        // bytes. The step is skipped when it would reach or pass the stream end, and then the
        // position stays unchanged.
        var p = reader.BaseStream.Position + m_DbColumn.Size;
        if (p < reader.BaseStream.Length)
          reader.BaseStream.Position = p;
      }           
    }

    public virtual void Serialize(BinaryWriter writer, DataRow row, int offset, bool map)
    {
      if(map)
      {
        var p = writer.BaseStream.Position + m_DbColumn.Size;
        if (p < writer.BaseStream.Length)
          writer.BaseStream.Position = p;
      }            
    }

    public virtual bool Parse(DataRow row, string s)
    {
      return false;
    }
    
    public virtual string ToString(DataRow row)
    {
      return "";
    }

    public virtual void SetDefault(DataRow row)
    {
    }

    /// <summary>
    /// Writes obj as UTF-8 followed by a 0 byte, fitting both into max_len bytes.
    /// </summary>
    public void SerializeString(BinaryWriter writer, object obj, int max_len)
    {
      max_len--; // for '\0'
      // After the decrement, a max_len of 1 leaves room only for the terminator, while an original
      // max_len of 0 or less turns negative and means no length limit below.
      if (max_len == 0 || obj == null || obj.GetType() == typeof(System.DBNull))
      {
        writer.Write((byte)0);
        return;
      }
      string s = (string)obj;
      if (s.Length == 0)
      {
        writer.Write((byte)0);
        return;
      }
      var bytes = Encoding.UTF8.GetBytes(s);
      // Truncation stops before any character whose bytes would not fit, so no character is split.
      // With max_len 4 and "aé€", 'a' takes 1 byte and 'é' takes 2, but '€' would need 3 more, so
      // 3 bytes are written plus the 0.
      if (max_len > 0 && max_len < bytes.Length)
      {
        char[] c = new char[1];
        int cnt = 0;
        for (int j = 0; j < s.Length; j++)
        {
          c[0] = s[j];
          int n = Encoding.UTF8.GetByteCount(c);
          if (cnt + n > max_len)
            break;
          cnt += n;
        }
        writer.Write(bytes, 0, cnt);
      }
      else
        writer.Write(bytes);
      writer.Write((byte)0);
    }

    /// <summary>
    /// Appends a literal to query text. Strings are quoted with embedded single quotes doubled, so
    /// O'Neil becomes 'O''Neil', and other values use ToString. A null obj throws on GetType.
    /// </summary>
    public static void AppendSelect(StringBuilder str, object obj)
    {
      if (obj.GetType() == typeof(string))
      {
        str.Append("'");
        str.Append(((string)obj).Replace("'", "''"));
        str.Append("'");
      } 
      else
        str.Append(obj.ToString());
    }

    /// <summary>
    /// Escapes control characters, commas and backslashes: a comma becomes \c, a newline becomes
    /// \n, and other control characters take two decimal digits, so char 7 becomes \07.
    /// </summary>
    public static string StringEncode(string s)
    {
      int i;
      int n = s.Length;

      for (i = 0; i < n; i++)
      {
        if (s[i] < 32 || s[i] == ',' || s[i] == '\\')
          break;
      }
      // The scan stops at the first character that needs escaping; if there is none, the input is
      // returned as is and no builder is allocated.
      if (n == i)
        return s;

      StringBuilder sb = new StringBuilder();
      sb.Append(s.Substring(0, i));
      for (; i < n; i++)
      {
        if (s[i] < 32)
        {
          switch (s[i])
          {
            case '\r': sb.Append("\\r"); break;
            case '\n': sb.Append("\\n"); break;
            case '\t': sb.Append("\\t"); break;
            // Every code below 32 fits in two digits, which is exactly what StringDecode reads
            // back.
            default: sb.Append(String.Format("\\{0:D2}", (int)s[i])); break;
          }
          continue;
        }
        switch (s[i])
        {
          case ',': sb.Append("\\c"); break;
          case '\\': sb.Append("\\\\"); break;
          default: sb.Append(s[i]); break;
        }
      }
      return sb.ToString();
    }

    /// <summary>
    /// Reverses StringEncode, again returning the input untouched when it holds no backslash.
    /// </summary>
    public static string StringDecode(string s)
    {
      int i;
      int n = s.Length;

      for (i = 0; i < n; i++)
      {
        if (s[i] == '\\')
          break;
      }
      if (n == i)
        return s;

      StringBuilder sb = new StringBuilder();
      sb.Append(s.Substring(0, i));
      for (; i < n; i++)
      {
        if (s[i] == '\\')
        {
          i++;
          if (i >= n)
            break;
          // Two decimal digits give the character code, so \07 yields char 7. If the second
          // character is not a digit, both are dropped, and a trailing backslash or a lone
          // trailing digit ends the output.
          if (Char.IsDigit(s[i]))
          {
            i++;
            if (i >= n)
              break;
            if (!Char.IsDigit(s[i]))
              continue;
            int v = (int)((s[i - 1] - '0') * 10 + (s[i] - '0'));
            sb.Append((char)v);
            continue;
          }
          // An escape letter not listed here is dropped together with its backslash.
          switch (s[i])
          {
            case 'r': sb.Append('\r'); break;
            case 'n': sb.Append('\n'); break;
            case 't': sb.Append('\t'); break;
            case 'c': sb.Append(','); break;
            case '\\': sb.Append('\\'); break;
          }
          continue;
        }
        sb.Append(s[i]);
      }
      return sb.ToString();
    }

    /// <summary>
    /// Chooses the DbBasicType subclass for a column; each constructor called here adds the
    /// DataColumn and registers itself.
    /// </summary>
    public static DbBasicType Create(DbDataTable table, DbColumn column)
    {
      // Secured columns accept only PChar, which gives string values, and Image, which gives byte
      // values; any other type is handed to DbExc.Throw.
      if (column.Secured)
      {
        switch (column.Type)
        {
          case EDbExternalColumnType.PChar: return new DbTypeSecured(table, column, true);
          case EDbExternalColumnType.Image: return new DbTypeSecured(table, column, false);
          default: DbExc.Throw("Secured column invalid type '{0}' in {1}[{2}]", column.Type, table.TableName, column.Name); return null;
        }
      }
      switch (column.Type)
      {
        case EDbExternalColumnType.Char:
          // Char columns with the Hex, IpAddr or MacAddr format go to DbTypeBArray, and all other
          // Char columns go to DbTypeChar.
          if (column.Format == EDbExternalColumnFormat.Hex || column.Format == EDbExternalColumnFormat.IpAddr || column.Format == EDbExternalColumnFormat.MacAddr)
            return new DbTypeBArray(table, column);
          return new DbTypeChar(table, column);
        case EDbExternalColumnType.PChar: return new DbTypePChar(table, column);
        case EDbExternalColumnType.Image: return new DbTypeImage(table, column);
        case EDbExternalColumnType.TimeStamp: return new DbTypeTimeStamp(table, column);
        case EDbExternalColumnType.DateTime: return new DbTypeDateTime(table, column);
        case EDbExternalColumnType.Uuid: return new DbTypeUuid(table, column);
        case EDbExternalColumnType.Integer:
          // An integer must be 1, 2, 4 or 8 bytes wide before any format is considered.
          if (column.Size != 1 && column.Size != 2 && column.Size != 4 && column.Size != 8)
          {
            DbExc.Throw("Invalid integer size ({0}) in {1}[{2}]", column.Size, table.TableName, column.Name);
            return null;
          }
          switch (column.Format)
          {
            case EDbExternalColumnFormat.Default: return new DbTypeDecimal(table, column);
            case EDbExternalColumnFormat.Unsigned: return new DbTypeDecimal(table, column);
            case EDbExternalColumnFormat.Bin: return new DbTypeDecimal(table, column);
            case EDbExternalColumnFormat.Hex: return new DbTypeDecimal(table, column);
            // DbTypeEnum reads at most 4 bytes, so 8-byte enum columns are kept as plain decimals.
            case EDbExternalColumnFormat.Enum: if(column.Size==8) return new DbTypeDecimal(table, column); return new DbTypeEnum(table, column);
            case EDbExternalColumnFormat.BitField: return new DbTypeBitField(table, column);
            case EDbExternalColumnFormat.Bool: return new DbTypeBool(table, column);
            case EDbExternalColumnFormat.DateTime: return new DbTypeDecimal(table, column);
          }
          // An integer format not listed falls out of this switch into the unknown-type error
          // below.
          break;
      }

      DbExc.Throw("Unknown column type '{0}' in {1}[{2}]", column.Type, table.TableName, column.Name);
      return null;
    }
  }
}
