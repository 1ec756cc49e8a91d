using System.Collections.Generic;
using System.Data;
using ZaldeDex.Constants;

namespace ZaldeDex.Entities
{
    /// <summary>
    /// One member of a zone. RecordId is the row key, Id the member's id in the table that Type
    /// names. Getters read RowVersion, so a deleted row is read after setting it to Original.
    /// </summary>
    public class ELLELIX_SRVT_GROUPS_RECS_Entity : AEntity
    {
        public ELLELIX_SRVT_GROUPS_RECS_Entity(DataRow row) : base(row)
        {}

        /// <summary>
        /// Wraps every row in view order. A null view, or a view over another table, gives an
        /// empty list.
        /// </summary>
        public static List<ELLELIX_SRVT_GROUPS_RECS_Entity> GetAll(DataView dataView)
        {
            var result = new List<ELLELIX_SRVT_GROUPS_RECS_Entity>();
            if (dataView == null || dataView.Table.TableName != ELLELIX_SRVT_GROUPS_RECS.TableName) return result;
            foreach (DataRowView row in dataView)
            {
                result.Add(new ELLELIX_SRVT_GROUPS_RECS_Entity(row.Row));
            }
            return result;
        }

        public decimal RecordId { get { return m_row.GetDecimal(ELLELIX_SRVT_GROUPS_RECS.RecId.ColumnName, RowVersion); } }

        public decimal GroupId { get { return m_row.GetDecimal(ELLELIX_SRVT_GROUPS_RECS.GroupId.ColumnName, RowVersion); } }

        public decimal Id { get { return m_row.GetDecimal(ELLELIX_SRVT_GROUPS_RECS.Id.ColumnName, RowVersion); } }

        /// <summary>
        /// The stored text is matched to the enum ignoring case; text that names no member throws.
        /// </summary>
        public ELLELIX_SRVT_GROUPS_RECS.Type.ValueType Type
        {
            get { return m_row.GetEnum<ELLELIX_SRVT_GROUPS_RECS.Type.ValueType>(ELLELIX_SRVT_GROUPS_RECS.Type.ColumnName, RowVersion); }
        }
    }
}
