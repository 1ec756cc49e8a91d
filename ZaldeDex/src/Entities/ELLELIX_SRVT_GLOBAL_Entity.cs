/*
 * Wraps the ELLELIX_SRVT_GLOBAL settings row: the default group, the log address and port, and a
 * log-enabled flag, all readable and writable. GetDefaultGroupId fetches the table itself instead
 * of taking a view, and expects it to hold a single row.
 */
using System.Text;
using ZaldeDex.Constants;
using System.Data;

namespace ZaldeDex.Entities
{
    public class ELLELIX_SRVT_GLOBAL_Entity : AEntity
    {
        public ELLELIX_SRVT_GLOBAL_Entity(DataRow row)
            : base(row)
        {}
        /// <summary>
        /// Loads the whole table by name through Wrapper.DbAccessor and returns DefultGroup only
        /// when exactly one row comes back. Zero rows or two rows both return -1.
        /// </summary>
        public static decimal GetDefaultGroupId()
        {
            var tbl = new Wrapper.DbAccessor().GetTable(Constants.ELLELIX_SRVT_GLOBAL.TableName);
            if (tbl.Rows.Count != 1)
            { return -1; }
            var ent = new ELLELIX_SRVT_GLOBAL_Entity(tbl.Rows[0]);
            return ent.DefultGroup;
        }
        public decimal DefultGroup
        {
            get { return m_row.GetDecimal(ELLELIX_SRVT_GLOBAL.DefaultGroup.ColumnName, RowVersion); }
            set { m_row[ELLELIX_SRVT_GLOBAL.DefaultGroup.ColumnName] = value; }
        }
        public string LogAddress
        {
            get { return m_row.GetString(ELLELIX_SRVT_GLOBAL.pLogAddr.ColumnName, RowVersion); }
            set { m_row[ELLELIX_SRVT_GLOBAL.pLogAddr.ColumnName] = value; }
        }
        public decimal LogPort
        {
            get { return m_row.GetDecimal(ELLELIX_SRVT_GLOBAL.LogPort.ColumnName, RowVersion); }
            set { m_row[ELLELIX_SRVT_GLOBAL.LogPort.ColumnName] = value; }
        }
        public bool LogEnabled
        {
            get { return m_row.GetBool(ELLELIX_SRVT_GLOBAL.Flags_LOG_ENABLED.ColumnName, RowVersion); }
            set { m_row[ELLELIX_SRVT_GLOBAL.Flags_LOG_ENABLED.ColumnName] = value; }
        }
    }
}
