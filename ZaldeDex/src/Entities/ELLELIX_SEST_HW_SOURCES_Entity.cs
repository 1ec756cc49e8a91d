/*
 * Wraps ELLELIX_SEST_HW_SOURCES rows as read-only entities that expose the id and name. It builds
 * them in bulk from a DataView, either as a list in view order or as a lookup by HwSourceId. Both
 * builders check the view's table name first, so a view over any other table yields an empty
 * collection rather than wrappers around foreign columns.
 */
using System.Collections.Generic;
using System.Text;
using ZaldeDex.Constants;
using System.Data;

namespace ZaldeDex.Entities
{
    public class ELLELIX_SEST_HW_SOURCES_Entity : AEntity
    {
        public ELLELIX_SEST_HW_SOURCES_Entity(DataRow row)
            : base(row)
        {
        }

        /// <summary>
        /// Wraps every row in view order. A null view, or a view whose table is not
        /// ELLELIX_SEST_HW_SOURCES, returns an empty list instead of failing.
        /// </summary>
        public static List<ELLELIX_SEST_HW_SOURCES_Entity> GetAll(DataView dataView)
        {
            var result = new List<ELLELIX_SEST_HW_SOURCES_Entity>();

            if (dataView == null || dataView.Table.TableName != ELLELIX_SEST_HW_SOURCES.TableName)
            { return result; }

            foreach (DataRowView dataRow in dataView)
            {
                result.Add(new ELLELIX_SEST_HW_SOURCES_Entity(dataRow.Row));
            }

            return result;
        }

        /// <summary>
        /// Builds a lookup from HwSourceId to wrapper over every row of the view, with the same
        /// null and table-name guard as GetAll.
        /// </summary>
        public static Dictionary<decimal, ELLELIX_SEST_HW_SOURCES_Entity> GetAllById(DataView dataView)
        {
            var result = new Dictionary<decimal, ELLELIX_SEST_HW_SOURCES_Entity>();

            if (dataView == null || dataView.Table.TableName != ELLELIX_SEST_HW_SOURCES.TableName)
            { return result; }
            foreach (DataRowView rowView in dataView)
            {
                var src = new ELLELIX_SEST_HW_SOURCES_Entity(rowView.Row);
                // Dictionary.Add throws ArgumentException if two rows share a HwSourceId, so the
                // ids in the view must be unique.
                result.Add(src.HwSourceId, src);
            }
            return result;
        }

        public decimal HwSourceId
        {
            get { return m_row.GetDecimal(ELLELIX_SEST_HW_SOURCES.HwSourceId.ColumnName); }
        }
        public string Name
        {
            get { return m_row.GetString(ELLELIX_SEST_HW_SOURCES.pName.ColumnName); }
        }
    }
}
