using System.Collections.Generic;
using System.Data;
using ZaldeDex.Constants;

namespace ZaldeDex.Entities
{
    public class ELLELIX_SRVT_PORTS_Entity : AEntity
    {
        public ELLELIX_SRVT_PORTS_Entity(DataRow row) : base(row)
        {}

        /// <summary>
        /// Keyed by PortId. A null view or a view over another table gives an empty dictionary;
        /// two rows with one PortId make Add throw.
        /// </summary>
        public static Dictionary<decimal, ELLELIX_SRVT_PORTS_Entity> GetAllById(DataView dataView)
        {
            var entities = new Dictionary<decimal, ELLELIX_SRVT_PORTS_Entity>();
            if (dataView == null || dataView.Table.TableName != ELLELIX_SRVT_PORTS.TableName) return entities;
            foreach (DataRowView row in dataView)
            {
                var entity = new ELLELIX_SRVT_PORTS_Entity(row.Row);
                entities.Add(entity.PortId, entity);
            }
            return entities;
        }

        public decimal PortId { get { return m_row.GetDecimal(ELLELIX_SRVT_PORTS.PortId.ColumnName); } }
        public string Name { get { return m_row.GetString(ELLELIX_SRVT_PORTS.pName.ColumnName); } }
    }
}
