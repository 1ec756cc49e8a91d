/*
 * Wraps a row of channel data as decimal ids and an enum type. No getter passes RowVersion, so all
 * reads use the default version.
 */
namespace ZaldeDex.Entities
{
    using System.Data;
    using ZaldeDex.Constants;

    public class MSGBT_CHAN_Entity : AEntity
    {
        #region Properties

        public decimal Id
        {
            get
            {
                return m_row.GetDecimal(MSGBT_CHAN.Id.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.MSGBT_CHAN.Id.ColumnName] = value;
            }
        }

        public decimal LLId
        {
            get
            {
                return m_row.GetDecimal(MSGBT_CHAN.LLId.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.MSGBT_CHAN.LLId.ColumnName] = value;
            }
        }

        /// <summary>
        /// Plain decimal; no link to MSGBT_APP_Entity's ids is enforced here.
        /// </summary>
        public decimal AppId
        {
            get
            {
                return m_row.GetDecimal(MSGBT_CHAN.AppId.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.MSGBT_CHAN.AppId.ColumnName] = value;
            }
        }

        /// <summary>
        /// The getter parses the column's text as a name, and Enum.Parse also accepts a numeric
        /// string such as "2"; the setter hands the enum value itself to the indexer, so the
        /// column's DataType decides the stored form.
        /// </summary>
        public MSGBT_CHAN.Cfg_LLType.ValueType Cfg_LLType
        {
            get
            {
                return GetEnum<ZaldeDex.Constants.MSGBT_CHAN.Cfg_LLType.ValueType>(m_row.GetString(MSGBT_CHAN.Cfg_LLType.ColumnName));
            }
            set
            {
                m_row[ZaldeDex.Constants.MSGBT_CHAN.Cfg_LLType.ColumnName] = value;
            }
        }

        /// <summary>
        /// Exposed as ProxyId but read from the MsgBMngId column.
        /// </summary>
        public decimal ProxyId
        {
            get
            {
                return m_row.GetDecimal(MSGBT_CHAN.MsgBMngId.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.MSGBT_CHAN.MsgBMngId.ColumnName] = value;
            }
        }

        #endregion

        #region Constructor

        public MSGBT_CHAN_Entity(DataRow row) : base(row)
        {
        }
        #endregion
    }
}
