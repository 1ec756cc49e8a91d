/*
 * Wraps rows of the users table, exposing a read-only id and name. A DataView can be turned either
 * into a list in view order or into a dictionary keyed by user id for lookups. Both builders
 * return an empty collection for a null view or a view of another table.
 */
using System.Collections.Generic;
using System.Data;
using ZaldeDex.Constants;

namespace ZaldeDex.Entities
{
    public class ELLELIX_SRVT_USERS_Entity : AEntity
    {
        public ELLELIX_SRVT_USERS_Entity(DataRow row) : base(row)
        {}

        public static List<ELLELIX_SRVT_USERS_Entity> GetAll(DataView dataView)
        {
            var entities = new List<ELLELIX_SRVT_USERS_Entity>();
            if (dataView == null || dataView.Table.TableName != Constants.ELLELIX_SRVT_USERS.TableName) return entities;
            foreach (DataRowView row in dataView)
            {
                entities.Add(new ELLELIX_SRVT_USERS_Entity(row.Row));
            }
            return entities;
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if two rows in the view share a UserId, so the
        /// view must hold unique ids.
        /// </summary>
        public static Dictionary<decimal,ELLELIX_SRVT_USERS_Entity> GetAllById(DataView dataView)
        {
            var entities = new Dictionary<decimal, ELLELIX_SRVT_USERS_Entity>();
            if (dataView == null || dataView.Table.TableName != Constants.ELLELIX_SRVT_USERS.TableName) return entities;
            foreach (DataRowView row in dataView)
            {
                var entity = new ELLELIX_SRVT_USERS_Entity(row.Row);
                entities.Add(entity.UserId, entity);
            }
            return entities;
        }

        /// <summary>
        /// Unlike most entities here, both getters read the row without a version argument.
        /// </summary>
        public decimal UserId { get { return m_row.GetDecimal(Constants.ELLELIX_SRVT_USERS.UserId.ColumnName); } }
        public string Name { get { return m_row.GetString(Constants.ELLELIX_SRVT_USERS.pName.ColumnName); } }
    }
}
