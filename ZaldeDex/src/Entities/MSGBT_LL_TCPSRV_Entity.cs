/*
 * Wraps a row of TCP server settings with getters that pass RowVersion, so reads can target the
 * original or current version while setters write current values.
 */
namespace ZaldeDex.Entities
{
    using System.Data;
    using ZaldeDex.Constants;

    public class MSGBT_LL_TCPSRV_Entity : AEntity
    {
        #region Properties

        public decimal HeadId
        {
            get
            {
                return m_row.GetDecimal(MSGBT_LL_TCPSRV.Head_Id.ColumnName, RowVersion);
            }
            set
            {
                m_row[ZaldeDex.Constants.MSGBT_LL_TCPSRV.Head_Id.ColumnName] = value;
            }
        }

        public string BindAddress
        {
            get
            {
                return m_row.GetString(MSGBT_LL_TCPSRV.Cfg_BindAddr.ColumnName, RowVersion);
            }
            set
            {
                m_row[ZaldeDex.Constants.MSGBT_LL_TCPSRV.Cfg_BindAddr.ColumnName] = value;
            }
        }

        /// <summary>
        /// The getter honours RowVersion, but the setter compares against the default version.
        /// </summary>
        public decimal Port
        {
            get
            {
                return m_row.GetDecimal(MSGBT_LL_TCPSRV.Cfg_Port.ColumnName, RowVersion);
            }
            set
            {
                // A write happens only when the value differs: with a current port of 8080,
                // assigning 8080 leaves the row untouched, while assigning 9090 writes it.
                if (m_row.GetDecimal(MSGBT_LL_TCPSRV.Cfg_Port.ColumnName) != value)
                    m_row[ZaldeDex.Constants.MSGBT_LL_TCPSRV.Cfg_Port.ColumnName] = value;
            }
        }

        public decimal MaximumClients
        {
            get
            {
                return m_row.GetDecimal(MSGBT_LL_TCPSRV.Cfg_MaxClients.ColumnName, RowVersion);
            }
            set
            {
                m_row[ZaldeDex.Constants.MSGBT_LL_TCPSRV.Cfg_MaxClients.ColumnName] = value;
            }
        }

        #endregion

        #region Constructor

        public MSGBT_LL_TCPSRV_Entity(DataRow row) : base(row)
        {
        }
        #endregion
    }
}
