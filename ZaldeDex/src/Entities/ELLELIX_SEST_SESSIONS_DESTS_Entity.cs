/*
 * Wraps ELLELIX_SEST_SESSIONS_DESTS rows as read-write entities that hold a session id, an id, an
 * active flag and a type string. Every getter passes RowVersion along with the column name. Every
 * setter assigns straight into m_row without comparing against the current value. There are no
 * bulk builders, so callers construct the wrapper from a DataRow directly.
 */
using System;
using System.Text;
using ZaldeDex.Constants;
using System.Data;

namespace ZaldeDex.Entities
{
    public class ELLELIX_SEST_SESSIONS_DESTS_Entity : AEntity
    {
        public ELLELIX_SEST_SESSIONS_DESTS_Entity(DataRow row)
            : base(row)
        {

        }

        public decimal SessionId
        {
            get { return m_row.GetDecimal(ELLELIX_SEST_SESSIONS_DESTS.SessionId.ColumnName, RowVersion); }
            set { m_row[ELLELIX_SEST_SESSIONS_DESTS.SessionId.ColumnName] = value; }
        }
        public decimal Id
        {
            get { return m_row.GetDecimal(ELLELIX_SEST_SESSIONS_DESTS.Id.ColumnName, RowVersion); }
            set { m_row[ELLELIX_SEST_SESSIONS_DESTS.Id.ColumnName] = value; }
        }
        public bool Active
        {
            get { return m_row.GetBool(ELLELIX_SEST_SESSIONS_DESTS.Flags_ACTIVE.ColumnName, RowVersion); }
            set { m_row[ELLELIX_SEST_SESSIONS_DESTS.Flags_ACTIVE.ColumnName] = value; }
        }
        
        public string Type
        {
            get { return m_row.GetString(ELLELIX_SEST_SESSIONS_DESTS.Type.ColumnName, RowVersion); }
            set { m_row[ELLELIX_SEST_SESSIONS_DESTS.Type.ColumnName] = value; }
        }
    }
}
