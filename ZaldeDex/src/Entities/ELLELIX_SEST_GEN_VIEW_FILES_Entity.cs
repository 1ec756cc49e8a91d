/*
 * Wraps rows of the ELLELIX_SEST_GEN_VIEW_FILES table in typed read-only properties, plus one
 * static helper that turns a DataView into wrappers grouped by GenViewId. The class declares no
 * fields of its own. Each property reads its column from m_row on every call, so later changes to
 * that row show through.
 */
using System.Collections.Generic;
using System.Text;
using ZaldeDex.Constants;
using System.Data;

namespace ZaldeDex.Entities
{
    /// <summary>
    /// Wraps one ELLELIX_SEST_GEN_VIEW_FILES row. Every property here is read-only.
    /// </summary>
    public class ELLELIX_SEST_GEN_VIEW_FILES_Entity : AEntity
    {
        public ELLELIX_SEST_GEN_VIEW_FILES_Entity(DataRow row)
            : base(row)
        { }

        /// <summary>
        /// Groups wrappers by GenViewId. The first row seen for an id creates its list, later rows
        /// append to it, and each list keeps view order. For example, rows with GenViewId 7, 3, 7
        /// give 7 → [first, third] and 3 → [second]. A null view, or one over another table, yields
        /// an empty dictionary.
        /// </summary>
        public static Dictionary<decimal, List<ELLELIX_SEST_GEN_VIEW_FILES_Entity>> GetAllGroupedBy(DataView dataView)
        {
            var result = new Dictionary<decimal, List<ELLELIX_SEST_GEN_VIEW_FILES_Entity>>();
            if (dataView == null || dataView.Table.TableName != ELLELIX_SEST_GEN_VIEW_FILES.TableName)
            { return result; }
            foreach (DataRowView rowView in dataView)
            {
                var lis = new List<ELLELIX_SEST_GEN_VIEW_FILES_Entity>();
                var res = new ELLELIX_SEST_GEN_VIEW_FILES_Entity(rowView.Row);
                if (!result.TryGetValue(res.GenViewId, out lis))
                {
                    lis = new List<ELLELIX_SEST_GEN_VIEW_FILES_Entity>();
                    result.Add(res.GenViewId, lis);
                }
                lis.Add(res);
            }
            return result;
        }

        public decimal GenViewFileId
        {
            get { return m_row.GetDecimal(ELLELIX_SEST_GEN_VIEW_FILES.GenViewFileId.ColumnName); }
        }

        public decimal GenViewId
        {
            get { return m_row.GetDecimal(ELLELIX_SEST_GEN_VIEW_FILES.GenViewId.ColumnName); }
        }

        public string Description
        {
            get { return m_row.GetString(ELLELIX_SEST_GEN_VIEW_FILES.pDescription.ColumnName); }
        }
        public decimal Duration
        {
            get { return m_row.GetDecimal(ELLELIX_SEST_GEN_VIEW_FILES.Duration.ColumnName); }
        }

    }
}
