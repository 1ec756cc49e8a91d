/*
 * Wraps a login row: its Id, the id of the matching password row, and the login name. Each
 * property reads and writes the row without a version argument.
 */
using System.Data;

namespace ZaldeDex.Entities
{
    public class SEC_LOGINS_Entity : AEntity
    {
        public SEC_LOGINS_Entity(DataRow row) : base(row)
        {}

        public decimal Id { get { return m_row.GetDecimal(Constants.SEC_LOGINS.Id.ColumnName); } set { m_row[Constants.SEC_LOGINS.Id.ColumnName] = value; } }

        /// <summary>
        /// PasswordId is backed by the PasswId column.
        /// </summary>
        public decimal PasswordId { get { return m_row.GetDecimal(Constants.SEC_LOGINS.PasswId.ColumnName); } set { m_row[Constants.SEC_LOGINS.PasswId.ColumnName] = value; } }
        public string LoginName { get { return m_row.GetString(Constants.SEC_LOGINS.UserName_Login.ColumnName); } set { m_row[Constants.SEC_LOGINS.UserName_Login.ColumnName] = value; } }
    }
}
