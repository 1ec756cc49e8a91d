/*
 * Wraps a row of licence-feature data as a type string and two decimal quantities, each getter
 * reading a column named in the LIC_FEATURES constants class.
 */
namespace ZaldeDex.Entities
{
    using System.Data;
    using ZaldeDex.Constants;

    public class LIC_FEATURES_Entity : AEntity
    {
        #region Properties

        /// <summary>
        /// Exposed as Type but read from the Id_Type column.
        /// </summary>
        public string Type
        {
            get
            {
                return m_row.GetString(LIC_FEATURES.Id_Type.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.LIC_FEATURES.Id_Type.ColumnName] = value;
            }
        }

        public decimal Quantity
        {
            get
            {
                return m_row.GetDecimal(LIC_FEATURES.Qty.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.LIC_FEATURES.Qty.ColumnName] = value;
            }
        }

        /// <summary>
        /// Read from RequestedQty, separate from Qty; no rule ties the two, so 10 requested against
        /// 5 granted is stored as given.
        /// </summary>
        public decimal RequestedQuantity
        {
            get
            {
                return m_row.GetDecimal(LIC_FEATURES.RequestedQty.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.LIC_FEATURES.RequestedQty.ColumnName] = value;
            }
        }

        #endregion

        #region Constructors

        public LIC_FEATURES_Entity(DataRow row) : base(row)
        {
        }

        #endregion

        #region Methods
        #endregion
    }
}
