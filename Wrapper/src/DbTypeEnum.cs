/*
 * Shows an integer enum column as the name of its enum item, found in the scheme's enums by the
 * column's FormatParam. Values travel as 1-, 2- or 4-byte signed integers. Unknown values read as
 * "__invalid", and unknown names are written as the first item.
 */
using System.Data;
using System.IO;

namespace Wrapper
{
  public class DbTypeEnum : DbBasicType
  {
    public DbEnum m_Enum;

    public DbTypeEnum(DbDataTable table, DbColumn column) : base(column)
    {
      // A missing enum is handed to DbExc.Throw before any DataColumn is added.
      if (!table.m_DbScheme.EnumsIds.TryGetValue((uint)column.FormatParam, out m_Enum))
        DbExc.Throw("Enum '{0}' not found. Table {1}.", column.FormatParam, table.TableName);
      m_StartIndex = table.Columns.Count;
      m_EndIndex = m_StartIndex + 1;
      table.Columns.Add(new DbDataColumn(this, typeof(string)));
      Init(table);
    }

    public override void Deserialize(BinaryReader reader, DataRow row, int offset, bool map)
    {
      int v = 0;
      if (!map)
        reader.BaseStream.Position = m_DbColumn.Offset + offset;
      // Any other size leaves v at 0.
      switch (m_DbColumn.Size)
      {
        case 1: v = reader.ReadSByte(); break;
        case 2: v = reader.ReadInt16(); break;
        case 4: v = reader.ReadInt32(); break;
      }
      DbEnumItem item;
      if (m_Enum.ItemsValues.TryGetValue(v, out item))
        row[m_StartIndex] = item.Name;
      else
        row[m_StartIndex] = "__invalid";
    }

    public override void Serialize(BinaryWriter writer, DataRow row, int offset, bool map)
    {
      int v;
      DbEnumItem item;
      // A null cell or a name not in the enum is replaced by the first item. That name is also
      // written back into the row unless the column is read-only, and an empty enum writes 0.
      if (row[m_StartIndex].GetType() != typeof(System.DBNull) && row[m_StartIndex] != null && m_Enum.ItemsNames.TryGetValue((string)row[m_StartIndex], out item))
        v = item.Value;
      else if (m_Enum.Items.Count > 0)
      {
        if (!row.Table.Columns[m_StartIndex].ReadOnly)
          row[m_StartIndex] = m_Enum.Items[0].Name;
        v = m_Enum.Items[0].Value;
      }
      else
        v = 0;

      if (!map)
        writer.BaseStream.Position = m_DbColumn.Offset + offset;
      switch (m_DbColumn.Size)
      {
        case 1: writer.Write((sbyte)v); break;
        case 2: writer.Write((short)v); break;
        case 4: writer.Write(v); break;
      }
    }

    /// <summary>
    /// Any text is accepted without checking it against the enum; Serialize later maps an unknown
    /// name to the first item.
    /// </summary>
    public override bool Parse(DataRow row, string s)
    {
      row[m_StartIndex] = DbBasicType.StringDecode(s);
      return true;
    }

    public override string ToString(DataRow row)
    {
      return DbBasicType.StringEncode(row[m_StartIndex].ToString());
    }

    public override void SetDefault(DataRow row)
    {
      DbEnumItem item;
      string name;
      // DefaultInt selects the item by value, falling back to the first item and then to
      // "__invalid" for an empty enum.
      if (m_Enum.ItemsValues.TryGetValue(m_DbColumn.DefaultInt, out item))
        name = item.Name;
      else if (m_Enum.Items.Count > 0)
        name = m_Enum.Items[0].Name;
      else
        name = "__invalid";
      row[m_StartIndex] = name;
    }
  }
}
