/*
 * Wraps a row of TCP allocation data as two decimals, both read with RowVersion so callers can
 * pick the original or current version.
 */
namespace ZaldeDex.Entities
{
    using System.Data;
    using ZaldeDex.Constants;

    public class NET_TCP_ALLOC_INTERVALS_Entity : AEntity
    {
        #region Properties

        /// <summary>
        /// Exposed as HeadChannelId but read from and written to the Id column.
        /// </summary>
        public decimal HeadChannelId
        {
            get
            {
                return m_row.GetDecimal(NET_TCP_ALLOC_INTERVALS.Id.ColumnName, RowVersion);
            }
            set
            {
                m_row[ZaldeDex.Constants.NET_TCP_ALLOC_INTERVALS.Id.ColumnName] = value;
            }
        }

        public decimal TTL
        {
            get
            {
                return m_row.GetDecimal(NET_TCP_ALLOC_INTERVALS.TTL.ColumnName, RowVersion);
            }
            set
            {
                m_row[ZaldeDex.Constants.NET_TCP_ALLOC_INTERVALS.TTL.ColumnName] = value;
            }
        }

        #endregion

        #region Constructor

        public NET_TCP_ALLOC_INTERVALS_Entity(DataRow row) : base(row)
        {
        }
        #endregion
    }
}
