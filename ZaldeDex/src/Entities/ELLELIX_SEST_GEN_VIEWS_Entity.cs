/*
 * Read-only wrapper over a row of the ELLELIX_SEST_GEN_VIEWS table, with two static builders that
 * turn a DataView into a list or an id-keyed dictionary of entities. Both builders apply the same
 * table-name guard before touching any row.
 */
namespace ZaldeDex.Entities
{
    using System.Collections.Generic;
    using System.Data;
    using ZaldeDex.Constants;

    public class ELLELIX_SEST_GEN_VIEWS_Entity : AEntity
    {
        #region Properties

        /// <summary>
        /// No setter, so this entity cannot change the row's values through its properties.
        /// </summary>
        public decimal GenViewId
        {
            get
            {
                return m_row.GetDecimal(ELLELIX_SEST_GEN_VIEWS.GenViewId.ColumnName);
            }
        }

        /// <summary>
        /// Exposed as Name but read from the pName column.
        /// </summary>
        public string Name
        {
            get
            {
                return m_row.GetString(ELLELIX_SEST_GEN_VIEWS.pName.ColumnName);
            }
        }
        #endregion

        #region Constructors

        public ELLELIX_SEST_GEN_VIEWS_Entity(DataRow row)
            : base(row)
        {
        }
        #endregion

        #region Method

        public static List<ELLELIX_SEST_GEN_VIEWS_Entity> GetAll(DataView dataView)
        {
            List<ELLELIX_SEST_GEN_VIEWS_Entity> returnValue = new List<ELLELIX_SEST_GEN_VIEWS_Entity>();

            // A null view, or one whose table name is not exactly ELLELIX_SEST_GEN_VIEWS.TableName,
            // yields an empty list. The name comparison is case-sensitive.
            if ((dataView == null) || (dataView.Table.TableName != ZaldeDex.Constants.ELLELIX_SEST_GEN_VIEWS.TableName))
            {
                return returnValue;
            }

            // Enumerating the view yields only the rows its RowFilter and RowStateFilter let
            // through, in its sort order.
            foreach (DataRowView drv in dataView)
            {
                returnValue.Add(new ELLELIX_SEST_GEN_VIEWS_Entity(drv.Row));
            }

            return returnValue;
        }

        public static Dictionary<decimal, ELLELIX_SEST_GEN_VIEWS_Entity> GetAllById(DataView dataView)
        {
            Dictionary<decimal, ELLELIX_SEST_GEN_VIEWS_Entity> returnValue = new Dictionary<decimal, ELLELIX_SEST_GEN_VIEWS_Entity>();

            // Same guard as GetAll, so both builders accept and reject the same views.
            if ((dataView == null) || (dataView.Table.TableName != ZaldeDex.Constants.ELLELIX_SEST_GEN_VIEWS.TableName))
            {
                return returnValue;
            }

            foreach (DataRowView drv in dataView)
            {
                ELLELIX_SEST_GEN_VIEWS_Entity entity = new ELLELIX_SEST_GEN_VIEWS_Entity(drv.Row);
                // Dictionary.Add throws ArgumentException on a repeated key, so rows with ids 3,
                // 5, 3 fail on the third and nothing is returned.
                returnValue.Add(entity.GenViewId, entity);
            }

            return returnValue;
        }
        #endregion
    }
}
