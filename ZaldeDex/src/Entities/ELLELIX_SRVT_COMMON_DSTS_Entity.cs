/*
 * Wraps ELLELIX_SRVT_COMMON_DSTS rows as read-write entities describing a destination: its name,
 * codec, address, port and TTL. Getters read through RowVersion, and setters write directly into
 * m_row on each assignment.
 */
using System.Text;
using ZaldeDex.Constants;
using System.Data;

namespace ZaldeDex.Entities
{
    public class ELLELIX_SRVT_COMMON_DSTS_Entity : AEntity
    {
        public ELLELIX_SRVT_COMMON_DSTS_Entity(DataRow row)
            : base(row)
        { }

        /// <summary>
        /// Id is backed by the CommonDstId column.
        /// </summary>
        public decimal Id
        {
            get { return m_row.GetDecimal(ELLELIX_SRVT_COMMON_DSTS.CommonDstId.ColumnName, RowVersion); }
            set { m_row[ELLELIX_SRVT_COMMON_DSTS.CommonDstId.ColumnName] = value; }
        }
        public string Name
        {
            get { return m_row.GetString(ELLELIX_SRVT_COMMON_DSTS.pName.ColumnName, RowVersion); }
            set { m_row[ELLELIX_SRVT_COMMON_DSTS.pName.ColumnName] = value; }
        }
        public string Codec
        {
            get { return m_row.GetString(ELLELIX_SRVT_COMMON_DSTS.Codec.ColumnName, RowVersion); }
            set { m_row[ELLELIX_SRVT_COMMON_DSTS.Codec.ColumnName] = value; }
        }
        public string Address
        {
            get { return m_row.GetString(ELLELIX_SRVT_COMMON_DSTS.pAddress.ColumnName, RowVersion); }
            set { m_row[ELLELIX_SRVT_COMMON_DSTS.pAddress.ColumnName] = value; }
        }
        public decimal Port
        {
            get { return m_row.GetDecimal(ELLELIX_SRVT_COMMON_DSTS.Port.ColumnName, RowVersion); }
            set { m_row[ELLELIX_SRVT_COMMON_DSTS.Port.ColumnName] = value; }
        }
        public decimal TTL
        {
            get { return m_row.GetDecimal(ELLELIX_SRVT_COMMON_DSTS.Ttl.ColumnName, RowVersion); }
            set { m_row[ELLELIX_SRVT_COMMON_DSTS.Ttl.ColumnName] = value; }
        }

    }
}
