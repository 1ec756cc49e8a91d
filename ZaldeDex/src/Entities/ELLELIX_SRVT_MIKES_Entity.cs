using System.Data;
using ZaldeDex.Constants;

namespace ZaldeDex.Entities
{
    public class ELLELIX_SRVT_MIKES_Entity : AEntity
    {
        public ELLELIX_SRVT_MIKES_Entity(DataRow row) : base(row)
        {}

        public decimal MikeId { get { return m_row.GetDecimal(ELLELIX_SRVT_MIKES.MikeId.ColumnName, RowVersion); } }
        /// <summary>
        /// The device type text as stored (an ELLELIX_SRV_DEV_TYPE name such as "MIKE").
        /// </summary>
        public string DevType { get { return m_row.GetString(ELLELIX_SRVT_MIKES.DevType.ColumnName, RowVersion); } }
        public string Name { get { return m_row.GetString(ELLELIX_SRVT_MIKES.pName.ColumnName, RowVersion); } }
    }
}
