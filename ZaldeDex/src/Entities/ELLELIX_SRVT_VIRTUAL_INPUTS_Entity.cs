/*
 * Wraps rows of the virtual-inputs table, exposing a read-only id and name. A DataView can be
 * converted into a list in view order, or into a dictionary keyed by VirtualInputId for lookup by
 * id. A null view or a view of another table yields an empty collection.
 */
using System.Collections.Generic;
using System.Data;
using ZaldeDex.Constants;

namespace ZaldeDex.Entities
{
    public class ELLELIX_SRVT_VIRTUAL_INPUTS_Entity : AEntity
    {
        public ELLELIX_SRVT_VIRTUAL_INPUTS_Entity(DataRow row) : base(row)
        {}

        public static List<ELLELIX_SRVT_VIRTUAL_INPUTS_Entity> GetAll(DataView dataView)
        {
            var entities = new List<ELLELIX_SRVT_VIRTUAL_INPUTS_Entity>();
            if (dataView == null || dataView.Table.TableName != Constants.ELLELIX_SRVT_VIRTUAL_INPUTS.TableName) return entities;
            foreach (DataRowView row in dataView)
            {
                entities.Add(new ELLELIX_SRVT_VIRTUAL_INPUTS_Entity(row.Row));
            }
            return entities;
        }

        /// <summary>
        /// Builds the id lookup. A duplicate VirtualInputId in the view makes Dictionary.Add throw
        /// ArgumentException.
        /// </summary>
        public static Dictionary<decimal,ELLELIX_SRVT_VIRTUAL_INPUTS_Entity> GetAllById(DataView dataView)
        {
            var entities = new Dictionary<decimal, ELLELIX_SRVT_VIRTUAL_INPUTS_Entity>();
            if (dataView == null || dataView.Table.TableName != Constants.ELLELIX_SRVT_VIRTUAL_INPUTS.TableName) return entities;
            foreach (DataRowView row in dataView)
            {
                var entity = new ELLELIX_SRVT_VIRTUAL_INPUTS_Entity(row.Row);
                entities.Add(entity.VirtualInputId, entity);
            }
            return entities;
        }

        /// <summary>
        /// The name is backed by the pName column, and both getters read the row without a version
        /// argument.
        /// </summary>
        public decimal VirtualInputId { get { return m_row.GetDecimal(Constants.ELLELIX_SRVT_VIRTUAL_INPUTS.VirtualInputId.ColumnName); } }
        public string Name { get { return m_row.GetString(Constants.ELLELIX_SRVT_VIRTUAL_INPUTS.pName.ColumnName); } }
    }
}
