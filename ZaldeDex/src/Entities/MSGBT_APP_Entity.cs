/*
 * Wraps a row of application settings; unlike most entities here, every getter passes RowVersion,
 * so setting it to Original reads the values from before pending edits while setters always change
 * current values.
 */
namespace ZaldeDex.Entities
{
    using System.Data;
    using ZaldeDex.Constants;

    public class MSGBT_APP_Entity: AEntity
    {
        #region Properties

        public decimal HeadId
        {
            get
            {
                return m_row.GetDecimal(MSGBT_APP.Head_Id.ColumnName, RowVersion);
            }
            set
            {
                m_row[ZaldeDex.Constants.MSGBT_APP.Head_Id.ColumnName] = value;
            }
        }


        public decimal HeadChannelId
        {
            get
            {
                return m_row.GetDecimal(MSGBT_APP.Head_ChanId.ColumnName, RowVersion);
            }
            set
            {
                m_row[ZaldeDex.Constants.MSGBT_APP.Head_ChanId.ColumnName] = value;
            }
        }

        /// <summary>
        /// Stored as text and parsed with GetEnum, case-insensitively; the setter writes
        /// value.ToString(), so the stored name round-trips, while an unknown name makes the getter
        /// throw ArgumentException.
        /// </summary>
        public MSGBT_APP.Cfg_Type.ValueType ConfigurationType
        {
            get
            {
                return GetEnum<ZaldeDex.Constants.MSGBT_APP.Cfg_Type.ValueType>(m_row.GetString(ZaldeDex.Constants.MSGBT_APP.Cfg_Type.ColumnName, RowVersion));
            }

            set
            {
                m_row[ZaldeDex.Constants.MSGBT_APP.Cfg_Type.ColumnName] = value.ToString();
            }
        }

        #endregion

        #region Constructor

        public MSGBT_APP_Entity(DataRow row) : base(row)
        {
        }
        #endregion
    }
}
