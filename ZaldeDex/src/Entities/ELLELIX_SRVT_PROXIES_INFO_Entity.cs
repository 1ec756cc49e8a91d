using System.Data;
using ZaldeDex.Constants;

namespace ZaldeDex.Entities
{
    /// <summary>
    /// Getters read RowVersion, so a deleted row can still be read after setting it to Original.
    /// </summary>
    public class ELLELIX_SRVT_PROXIES_INFO_Entity : AEntity
    {
        public ELLELIX_SRVT_PROXIES_INFO_Entity(DataRow row) : base(row)
        {}

        public decimal ProxyId { get { return m_row.GetDecimal(ELLELIX_SRVT_PROXIES_INFO.ProxyId.ColumnName, RowVersion); } }
        public string Name { get { return m_row.GetString(ELLELIX_SRVT_PROXIES_INFO.pName.ColumnName, RowVersion); } }
        /// <summary>
        /// The stored text is matched to the enum ignoring case; text that names no member throws.
        /// </summary>
        public ELLELIX_SRV_PROXY_STATE State { get { return m_row.GetEnum<ELLELIX_SRV_PROXY_STATE>(ELLELIX_SRVT_PROXIES_INFO.State.ColumnName, RowVersion); } }
    }
}
