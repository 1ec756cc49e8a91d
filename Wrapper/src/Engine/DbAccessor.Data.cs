using System;
using System.Data;
using System.Globalization;
using System.Text;

namespace Wrapper
{
    public partial class DbAccessor
    {
        /// <summary>Reads started between Begin and End; End waits for them.</summary>
        private class Request : DbRequest
        {
            public DbAccessor m_Accessor;
            public bool m_Ended;

            public override void Done(long time)
            {
                if (m_Ended)
                    m_Accessor.Finish(this);
            }
        }

        private Request m_Request;
        private WrapperVoidDel m_Done;
        private WrapperDataRowDel m_OnInsert;

        public void Begin()
        {
            Begin(null, null);
        }

        public void Begin(WrapperVoidDel done)
        {
            Begin(done, null);
        }

        /// <summary>
        /// Starts a batch: reads, inserts and deletes up to End. done runs once the reads have
        /// arrived (at once when nothing had to be read); onInsert gets every inserted row.
        /// </summary>
        public void Begin(WrapperVoidDel done, WrapperDataRowDel onInsert)
        {
            m_Done = done;
            m_OnInsert = onInsert;
            m_LastError = null;
            m_LastInserted = null;
            m_Request = new Request();
            m_Request.m_Accessor = this;
        }

        public void End()
        {
            Request req = m_Request;
            if (req == null)
                return;
            req.m_Ended = true;
            if (req.Finished)
                Finish(req);
        }

        private void Finish(Request req)
        {
            if (req != m_Request)
                return;
            m_Request = null;
            if (m_LastError == null)
                m_LastError = req.m_Error;
            WrapperVoidDel done = m_Done;
            m_Done = null;
            m_OnInsert = null;
            if (done != null)
                done();
        }

        private Request GetRequest()
        {
            if (m_Request == null)
                Begin();
            return m_Request;
        }

        public DbDataTable GetTable(string name)
        {
            return DbMain.GetTable(name);
        }

        public DbEnum GetEnumByName(string name)
        {
            return DbMain.GetEnumByName(name);
        }

        public DbBitField GetBitFieldByName(string name)
        {
            return DbMain.GetBitFieldByName(name);
        }

        /// <summary>
        /// Loads the rows of the keys ("1,2" = one key, "" = all rows) that are not loaded yet. A key value
        /// written Par(Name) is the view's provided parameter; nothing is read while one is not provided.
        /// </summary>
        public void ReadRows(string table, string keys)
        {
            string resolved = ResolveKey(keys ?? "");
            if (resolved == null)
            {
                SetError(String.Format("Key '{0}' of table '{1}' names a parameter that is not provided", keys, table));
                return;
            }
            GetRequest().ReadRows(table, resolved);
        }

        public void ReadRows(string table)
        {
            ReadRows(table, "");
        }

        /// <summary>Loads the columns (comma separated) of all rows.</summary>
        public void ReadColumns(string table, string columns)
        {
            GetRequest().ReadColumns(table, columns);
        }

        public void Insert(string table, params DbColFill[] cols)
        {
            Insert(table, "", cols);
        }

        /// <summary>Inserts a row; an error is written to the debug output and kept in m_LastError.</summary>
        public void Insert(string table, string key, params DbColFill[] cols)
        {
            string error = DoInsert(table, key, cols);
            if (error != null)
                WrapperMain.OutDebug(WrapperOutputType.Error, error);
        }

        /// <summary>Inserts a row; an error is only kept in m_LastError.</summary>
        public void InsertNoOutput(string table, string key, params DbColFill[] cols)
        {
            DoInsert(table, key, cols);
        }

        /// <summary>
        /// key holds the primary key values in order, then the time condition; an omitted
        /// automatic key column gets the next free (or reserved) value.
        /// </summary>
        private string DoInsert(string table, string key, DbColFill[] cols)
        {
            DbDataTable t = GetTable(table);
            if (t == null)
                return SetError(String.Format("Table '{0}' not found", table));
            string resolved = ResolveKey(key);
            if (resolved == null)
                return SetError(String.Format("Key '{0}' of table '{1}' names a parameter that is not provided", key, table));
            key = resolved;
            DataRow row = t.NewRow();
            foreach (DbBasicType type in t.m_Types)
                type.SetDefault(row);

            string[] parts = key == null || key.Length == 0 ? new string[0] : key.Split(',', ';');
            for (int q = 0; q < t.m_PkCount; q++)
            {
                DbBasicType type = ((DbDataColumn)t.Columns[q + t.m_PkStartIndex]).m_DbType;
                string part = q < parts.Length ? parts[q].Trim() : "";
                if (part.Length > 0)
                {
                    if (!type.Parse(row, part))
                        return SetError(String.Format("Invalid key value '{0}' of column '{1}' in table '{2}'", part, type.m_DbColumn.Name, table));
                }
                else if (q == t.m_PkCount - 1 && t.m_PkAuto)
                    row[type.m_StartIndex] = t.TakeAutoPk();
                else
                    return SetError(String.Format("Key column '{0}' of table '{1}' not given", type.m_DbColumn.Name, table));
            }
            if (t.m_TcIndex >= 0)
            {
                decimal tc = 0;
                if (parts.Length > t.m_PkCount && !decimal.TryParse(parts[t.m_PkCount].Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out tc))
                    return SetError(String.Format("Invalid time condition '{0}' in table '{1}'", parts[t.m_PkCount], table));
                row[t.m_TcIndex] = tc;
            }
            if (cols != null)
            {
                foreach (DbColFill fill in cols)
                {
                    int i = t.Columns.IndexOf(fill.m_Column);
                    if (i < 0)
                        return SetError(String.Format("Column '{0}' not found in table '{1}'", fill.m_Column, table));
                    try
                    {
                        row[i] = fill.m_Value ?? DBNull.Value;
                    }
                    catch (Exception e)
                    {
                        return SetError(String.Format("Column '{0}' of table '{1}': {2}", fill.m_Column, table, e.Message));
                    }
                }
            }
            return AddRow(t, row);
        }

        private string AddRow(DbDataTable t, DataRow row)
        {
            if (DbPrimaryKey.FindRow(t, row, false) != null)
                return SetError(String.Format("Key already exists in table '{0}'", t.TableName));
            t.Rows.Add(row);
            m_LastInserted = row;
            if (m_OnInsert != null)
                m_OnInsert(row);
            return null;
        }

        private string SetError(string error)
        {
            m_LastError = error;
            return error;
        }

        /// <summary>Copies a row into its table under a new automatic key; the omitted columns (comma separated) keep their defaults.</summary>
        public void CloneRow(DataRow source, string omitColumns)
        {
            DbDataTable t = source.Table as DbDataTable;
            if (t == null)
            {
                SetError("Row is not a database row");
                return;
            }
            string omit = "," + (omitColumns ?? "").Replace(" ", "") + ",";
            DataRow row = t.NewRow();
            foreach (DbBasicType type in t.m_Types)
                type.SetDefault(row);
            for (int i = 0; i < t.Columns.Count; i++)
            {
                DataColumn c = t.Columns[i];
                if (c.ReadOnly || omit.Contains("," + c.ColumnName + ","))
                    continue;
                row[i] = source[i];
            }
            if (t.m_PkAuto)
                row[t.m_PkStartIndex + t.m_PkCount - 1] = t.TakeAutoPk();
            AddRow(t, row);
        }

        public void Delete(DataRow row)
        {
            if (row.RowState != DataRowState.Deleted && row.RowState != DataRowState.Detached)
                row.Delete();
        }

        /// <summary>
        /// Replaces every Par(Name) in text by the literal of the view's provided parameter Name
        /// (numbers invariant, texts quoted, true/false); null when a parameter is not provided.
        /// </summary>
        public string FormatParam(string text)
        {
            if (text == null)
                return null;
            StringBuilder sb = new StringBuilder();
            int pos = 0;
            while (true)
            {
                int i = text.IndexOf("Par(", pos, StringComparison.Ordinal);
                if (i < 0)
                    break;
                int j = text.IndexOf(')', i + 4);
                if (j < 0)
                    break;
                object val = m_View == null ? null : m_View.GetProvidedPar(text.Substring(i + 4, j - i - 4));
                if (val == null || val is DBNull)
                    return null;
                sb.Append(text, pos, i - pos);
                sb.Append(FormatLiteral(val));
                pos = j + 1;
            }
            sb.Append(text, pos, text.Length - pos);
            return sb.ToString();
        }

        /// <summary>
        /// The key with every Par(Name) replaced by the plain (unquoted, invariant) text of the view's provided
        /// parameter Name, as the key parser takes values; null when a parameter it names is not provided.
        /// </summary>
        private string ResolveKey(string key)
        {
            if (key == null || key.IndexOf("Par(", StringComparison.Ordinal) < 0)
                return key;
            StringBuilder sb = new StringBuilder();
            int pos = 0;
            while (true)
            {
                int i = key.IndexOf("Par(", pos, StringComparison.Ordinal);
                int j = i < 0 ? -1 : key.IndexOf(')', i + 4);
                if (j < 0)
                    break;
                object val = m_View == null ? null : m_View.GetProvidedPar(key.Substring(i + 4, j - i - 4));
                if (val == null || val is DBNull)
                    return null;
                sb.Append(key, pos, i - pos);
                sb.Append(Convert.ToString(val, CultureInfo.InvariantCulture));
                pos = j + 1;
            }
            sb.Append(key, pos, key.Length - pos);
            return sb.ToString();
        }

        private static string FormatLiteral(object val)
        {
            if (val is string)
                return FormatSelectString((string)val);
            if (val is bool)
                return (bool)val ? "true" : "false";
            IFormattable f = val as IFormattable;
            if (f != null)
                return f.ToString(null, CultureInfo.InvariantCulture);
            return val.ToString();
        }

        /// <summary>Text as a quoted literal of a DataTable.Select filter.</summary>
        public static string FormatSelectString(string text)
        {
            return "'" + (text ?? "").Replace("'", "''") + "'";
        }
    }
}
