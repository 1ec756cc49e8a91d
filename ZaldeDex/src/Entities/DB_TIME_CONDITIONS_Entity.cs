/*
 * Wraps one DataRow as typed properties, each getter reading a column named in the
 * DB_TIME_CONDITIONS constants class through a DataRow helper and each setter assigning through
 * the row's indexer.
 */
namespace ZaldeDex.Entities
{
    using System.Data;
    using ZaldeDex.Constants;

    public class DB_TIME_CONDITIONS_Entity : AEntity
    {
        #region Properties

        /// <summary>
        /// No getter here passes RowVersion, so reads come from the row's default version whatever
        /// RowVersion holds.
        /// </summary>
        public decimal Id
        {
            get
            {
                return m_row.GetDecimal(DB_TIME_CONDITIONS.Id.ColumnName);
            }
            set
            {
                // A setter goes straight to the indexer, so the column's DataType and any
                // constraints decide conversion, and a value the column cannot take throws there.
                m_row[ZaldeDex.Constants.DB_TIME_CONDITIONS.Id.ColumnName] = value;
            }
        }

        public string Name
        {
            get
            {
                return m_row.GetString(DB_TIME_CONDITIONS.Name.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.DB_TIME_CONDITIONS.Name.ColumnName] = value;
            }
        }

        public string OwnerType
        {
            get
            {
                return m_row.GetString(DB_TIME_CONDITIONS.Owner_Type.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.DB_TIME_CONDITIONS.Owner_Type.ColumnName] = value;
            }
        }

        public decimal OwnerId
        {
            get
            {
                return m_row.GetDecimal(DB_TIME_CONDITIONS.Owner_Id.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.DB_TIME_CONDITIONS.Owner_Id.ColumnName] = value;
            }
        }

        public decimal pp
        {
            get
            {
                return m_row.GetDecimal(DB_TIME_CONDITIONS.pp.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.DB_TIME_CONDITIONS.pp.ColumnName] = value;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Only forwards the row; nothing checks at construction that it carries these columns.
        /// </summary>
        public DB_TIME_CONDITIONS_Entity(DataRow row) : base(row)
        {
        }
        #endregion

        #region Methods
        #endregion
    }
}
