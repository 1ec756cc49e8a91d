/*
 * Exposes the session id and current file string of an ELLELIX_SEST_SESSIONS_SOURCES_INFO row as
 * read-only properties, reading both with RowVersion.
 */
using System.Text;
using ZaldeDex.Constants;
using System.Data;

namespace ZaldeDex.Entities
{
    public class ELLELIX_SEST_SESSIONS_SOURCES_INFO_Entity : AEntity
    {
        public ELLELIX_SEST_SESSIONS_SOURCES_INFO_Entity(DataRow row)
            : base(row)
        {
        }
        public decimal SessionId
        {
            get { return m_row.GetDecimal(ELLELIX_SEST_SESSIONS_SOURCES_INFO.SessionId.ColumnName, RowVersion); }
        }
        public string ActFile
        {
            get { return m_row.GetString(ELLELIX_SEST_SESSIONS_SOURCES_INFO.pActFile.ColumnName, RowVersion); }
        }
    }
}
