/*
 * Wraps a password row: a numeric Id, plus Text exposed as a plain object, so callers must cast it
 * to the stored type.
 */
using System;
using System.Data;

namespace ZaldeDex.Entities
{
    public class SEC_PASSWORDS_Entity : AEntity
    {
        public SEC_PASSWORDS_Entity(DataRow row) : base(row)
        {}

        public decimal Id { get { return m_row.GetDecimal(Constants.SEC_PASSWORDS.Id.ColumnName); } set { m_row[Constants.SEC_PASSWORDS.Id.ColumnName] = value; } }

        public Object Text { get { return m_row.GetObject(Constants.SEC_PASSWORDS.Text.ColumnName); } set { m_row[Constants.SEC_PASSWORDS.Text.ColumnName] = value; } }
    }
}
