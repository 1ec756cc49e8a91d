/*
 * Wraps one ELLELIX_SRVT_MIKES_INFO row, giving the mike's id and its state, both read at the
 * entity's RowVersion.
 */
using System.Data;
using ZaldeDex.Constants;

namespace ZaldeDex.Entities
{
    public class ELLELIX_SRVT_MIKES_INFO_Entity : AEntity
    {
        public ELLELIX_SRVT_MIKES_INFO_Entity(DataRow row) : base(row)
        {}

        public decimal MikeId { get { return m_row.GetDecimal(ELLELIX_SRVT_MIKES_INFO.MikeId.ColumnName, RowVersion); } }
        /// <summary>
        /// The state is returned as the stored text and is not parsed into an enum.
        /// </summary>
        public string State { get { return m_row.GetString(ELLELIX_SRVT_MIKES_INFO.State.ColumnName, RowVersion); } }
    }
}
