/*
 * Exposes data rows to scripts both as an array and as a struct. The class has two modes. One
 * wraps a single row, and the other wraps a table with a row array. Member access in array mode
 * reads the first row. Index access returns a cached single-row wrapper per index.
 */
using System;
using System.Data;

namespace Wrapper
{
  public class DbXmlDataRow : IDbXmlArray, IDbXmlStruct
  {
    DataRow m_DataRow;
    DataRow[] m_DataRows;
    /// <summary>
    /// The entries are filled lazily by Get(decimal), so the same index returns the same wrapper
    /// object.
    /// </summary>
    DbXmlDataRow[] m_Cache;  // cache of DataRow
    /// <summary>
    /// Set only by the table constructor. MinMax relies on this field to tell the two modes apart.
    /// </summary>
    DataTable m_Table;

    public DbXmlDataRow(DataRow data_row)
    {
      m_DataRow = data_row;
    }

    public DbXmlDataRow(DataTable table, DataRow[] data_rows)
    {
      m_DataRows = data_rows;
      m_Table = table;
    }

    public DataTable Table
    {
      get { return m_Table; }
    }

    public DataRow GetRow(int index)
    {
      // get by index
      if (m_DataRow != null)
        return m_DataRow;
      if (m_DataRows != null && index < m_DataRows.Length)
        return m_DataRows[index];
      return null;
    }

    private DataRow GetRow()
    {
      // get by member
      if (m_DataRows != null)
      {
        // An empty row array throws here, so member reads, writes and Has all fail on an empty
        // result.
        if (m_DataRows.Length == 0)
          DbXmlExc.Throw("Index out of bounds");
        return m_DataRows[0];
      }
      return m_DataRow;
    }

    public object Get(string member)
    {
      DataRow data_row = GetRow();
      if (data_row == null)
        DbXmlExc.Throw("Database indexer is empty");

      int iPos = data_row.Table.Columns.IndexOf(member);
      if (iPos < 0)
        DbXmlExc.Throw("Column '{0}' not defined in table '{1}'", member, data_row.Table.TableName);

      return data_row[iPos];
    }

    public void Set(string member, object value)
    {
      DataRow data_row = GetRow();

      int iPos = data_row.Table.Columns.IndexOf(member);
      if (iPos < 0)
        DbXmlExc.Throw("Column '{0}' not defined in table '{1}'", member, data_row.Table.TableName);

      DataColumn col  = data_row.Table.Columns[iPos];
      // Writes are refused for primary-key DbDataColumns and read-only columns. The value's type
      // must equal the column's DataType exactly, so no conversion takes place.
      if (col is DbDataColumn && ((DbDataColumn)col).m_Pk)
        DbXmlExc.Throw("Could not set primary key column '{0}'", col.ColumnName);
      if (col.ReadOnly)
        DbXmlExc.Throw("Could not set read-only column '{0}'", col.ColumnName);

      if (value.GetType() != data_row.Table.Columns[iPos].DataType)
        DbXmlExc.Throw("Differnt types in column '{0}'. Column is '{1}' and value is '{2}'", data_row.Table.Columns[iPos].ColumnName, data_row.Table.Columns[iPos].DataType, value.GetType());

      data_row[iPos] = value;
      // EndEdit runs after every single assignment.
      data_row.EndEdit();
    }

    public bool Has(string member)
    {
      return GetRow().Table.Columns.IndexOf(member) >= 0;
    }

    public object Get(decimal index)
    {
      if (m_DataRows != null)
      {
        if (index < 0 || index >= m_DataRows.Length)
          DbXmlExc.Throw("Index out of bounds");

        // The cache array is created on first indexed access, sized to the row count.
        if (m_Cache == null)
          m_Cache = new DbXmlDataRow[m_DataRows.Length];

        int iInd = (int)index;
        if (m_Cache[iInd] == null)
          m_Cache[iInd] = new DbXmlDataRow(m_DataRows[iInd]);
        return m_Cache[iInd];
      }
      else if (index != 0)
        DbXmlExc.Throw("Index out of bounds");
      return this;
    }

    public void Set(decimal index, object value)
    {
      DbXmlExc.Throw("Could not set DbXmlDataRow");
    }

    public decimal Length
    {
      get
      {
        if (m_DataRows != null)
          return m_DataRows.Length;
        else if (m_DataRow != null)
          return 1;
        return 0;
      }
    }

    public override string ToString()
    {
      if (m_DataRows != null)
        return string.Format("{0} row(s) form '{1}'", m_DataRows.Length, m_Table.TableName);

      return string.Format("1 row form '{0}'", m_DataRow.Table.TableName);
    }

    public object MinMax(string column, object def, bool min)
    {
      // Array mode scans all rows. Def must have the column's exact type and is returned only when
      // there are no rows.
      if (m_Table != null)
      {
        int iPosCol = m_Table.Columns.IndexOf(column);
        if (iPosCol < 0)
          DbXmlExc.Throw("Column '{0}' does not belong to the table '{1}'", column, m_Table.TableName);

        Type tType = m_Table.Columns[iPosCol].DataType;

        if (def.GetType() != tType)
          DbXmlExc.Throw("Differnt types in Default and Column. Column is '{0}' and Default is '{1}'", tType, def.GetType());

        if (m_DataRows.Length == 0)
          return def;

        // Strings are compared with String.CompareTo, which is culture-sensitive. For min over
        // "b", "a" and "c", the first row seeds "b", then "a" replaces it and "c" does not.
        if (m_Table.Columns[iPosCol].DataType == typeof(string))
        {
          string sVal = null;

          if (min)
          {
            foreach (DataRow dr in m_DataRows)
            {
              string sNxt = dr[iPosCol].ToString();
              if (sVal == null)
                sVal = sNxt;
              else if (sNxt.CompareTo(sVal) < 0)
                sVal = sNxt;
            }
          }
          else
          {
            foreach (DataRow dr in m_DataRows)
            {
              string sNxt = dr[iPosCol].ToString();
              if (sVal == null)
                sVal = sNxt;
              else if (sNxt.CompareTo(sVal) > 0)
                sVal = sNxt;
            }
          }
          return sVal;
        }
        else if (m_Table.Columns[iPosCol].DataType == typeof(decimal))
        {
          decimal dVal;

          if (min)
          {
            // Seeding with decimal.MaxValue makes the first row win a min scan. The max scan is
            // seeded with MinValue for the same effect.
            dVal = decimal.MaxValue;
            foreach (DataRow dr in m_DataRows)
            {
              decimal dNxt = (decimal)dr[iPosCol];
              if (dNxt < dVal)
                dVal = dNxt;
            }
          }
          else
          {
            dVal = decimal.MinValue;
            foreach (DataRow dr in m_DataRows)
            {
              decimal dNxt = (decimal)dr[iPosCol];
              if (dNxt > dVal)
                dVal = dNxt;
            }
          }
          return dVal;
        }
        else DbXmlExc.Throw("Column '{0}' is '{1}', support is only for 'decimal' and 'string'", column, m_Table.Columns[iPosCol].DataType);
      }
      else
      {
        // In single-row mode, min and def are ignored and the row's value in the column is
        // returned as it is.
        int iPosCol = m_DataRow.Table.Columns.IndexOf(column);
        if (iPosCol < 0)
          DbXmlExc.Throw("Column '{0}' does not belong to the table '{1}'", column, m_DataRow.Table.TableName);

        return m_DataRow[iPosCol];
      }
      DbXmlExc.Throw("Internal error in DbXmlDataRow.MinMax");
      return null;
    }
  }
}
