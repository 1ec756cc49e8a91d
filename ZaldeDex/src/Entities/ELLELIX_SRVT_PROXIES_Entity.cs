/*
 * Wraps one ELLELIX_SRVT_PROXIES row, giving its proxy id and name, both read at the entity's
 * RowVersion.
 */
using System.Data;
using ZaldeDex.Constants;

namespace ZaldeDex.Entities
{
    public class ELLELIX_SRVT_PROXIES_Entity : AEntity
    {
        public ELLELIX_SRVT_PROXIES_Entity(DataRow row) : base(row)
        {}

        public decimal ProxyId { get { return m_row.GetDecimal(ELLELIX_SRVT_PROXIES.ProxyId.ColumnName, RowVersion); } }
        public string Name { get { return m_row.GetString(ELLELIX_SRVT_PROXIES.pName.ColumnName, RowVersion); } }
    }
}
