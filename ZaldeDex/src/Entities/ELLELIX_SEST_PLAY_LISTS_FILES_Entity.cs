/*
 * Wraps ELLELIX_SEST_PLAY_LISTS_FILES rows, each holding a playlist id, a file id and name, a
 * priority and a duration. GetAll and GetAllGroupedBy build them from a DataView, either as a flat
 * list in view order or grouped per playlist. Both return an empty collection for a null view or a
 * view over another table. Priority is the only property that can be written back to the row.
 */
using System.Collections.Generic;
using ZaldeDex.Constants;
using System.Data;

namespace ZaldeDex.Entities
{
    public class ELLELIX_SEST_PLAY_LISTS_FILES_Entity : AEntity
    {
        public ELLELIX_SEST_PLAY_LISTS_FILES_Entity(DataRow row)
            : base(row)
        {
        }

        public static List<ELLELIX_SEST_PLAY_LISTS_FILES_Entity> GetAll(DataView dataView)
        {
            var result = new List<ELLELIX_SEST_PLAY_LISTS_FILES_Entity>();

            if (dataView == null || dataView.Table.TableName != ELLELIX_SEST_PLAY_LISTS_FILES.TableName)
            { return result; }

            foreach (DataRowView dataRow in dataView)
            {
                result.Add(new ELLELIX_SEST_PLAY_LISTS_FILES_Entity(dataRow.Row));
            }

            return result;
        }
        /// <summary>
        /// Groups wrappers by PlayListId. A playlist's first row creates its list and later rows
        /// append in view order. For example, rows for playlists 2, 2, 5 give 2 → [first, second]
        /// and 5 → [third].
        /// </summary>
        public static Dictionary<decimal, List<ELLELIX_SEST_PLAY_LISTS_FILES_Entity>> GetAllGroupedBy(DataView dataView)
        {
            var result = new Dictionary<decimal, List<ELLELIX_SEST_PLAY_LISTS_FILES_Entity>>();
            if (dataView == null || dataView.Table.TableName != ELLELIX_SEST_PLAY_LISTS_FILES.TableName)
            { return result; }
            foreach (DataRowView rowView in dataView)
            {
                var lis = new List<ELLELIX_SEST_PLAY_LISTS_FILES_Entity>();
                var res = new ELLELIX_SEST_PLAY_LISTS_FILES_Entity(rowView.Row);
                if (!result.TryGetValue(res.PlayListId, out lis))
                {
                    lis = new List<ELLELIX_SEST_PLAY_LISTS_FILES_Entity>();
                    result.Add(res.PlayListId, lis);
                }
                lis.Add(res);
            }
            return result;
        }

        public decimal PlayListId
        {
            get { return m_row.GetDecimal(ELLELIX_SEST_PLAY_LISTS_FILES.PlayListId.ColumnName); }
        }
        public decimal FileId
        {
            get { return m_row.GetDecimal(ELLELIX_SEST_PLAY_LISTS_FILES.FileId.ColumnName); }
        }
        /// <summary>
        /// Unlike the other properties, this reads the raw cell and hands it with string.Empty to
        /// Common.Utils.GetValueFromDBObject instead of calling GetString.
        /// </summary>
        public string FileName
        {
            get { return Common.Utils.GetValueFromDBObject(m_row[ELLELIX_SEST_PLAY_LISTS_FILES.pFileName.ColumnName], string.Empty); }
        }
        /// <summary>
        /// The setter assigns straight into m_row on every call, even when the value is unchanged.
        /// </summary>
        public decimal Priority
        {
            get { return m_row.GetDecimal(ELLELIX_SEST_PLAY_LISTS_FILES.Priority.ColumnName); }
            set { m_row[ELLELIX_SEST_PLAY_LISTS_FILES.Priority.ColumnName] = value; }
        }
        public decimal Duration
        {
            get { return m_row.GetDecimal(ELLELIX_SEST_PLAY_LISTS_FILES.Duration.ColumnName); }
        }
    }
}
