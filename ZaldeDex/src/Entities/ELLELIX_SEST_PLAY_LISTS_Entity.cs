/*
 * Wraps ELLELIX_SEST_PLAY_LISTS rows as read-only entities with an id and a name. It builds them
 * from a DataView either as a list in view order or as a dictionary keyed by PlaylistId. A null
 * view, or one whose table has another name, gives an empty result from either builder.
 */
using System.Collections.Generic;
using System.Text;
using ZaldeDex.Constants;
using System.Data;

namespace ZaldeDex.Entities
{
    public class ELLELIX_SEST_PLAY_LISTS_Entity : AEntity
    {
        public ELLELIX_SEST_PLAY_LISTS_Entity(DataRow row)
            : base(row)
        {
        }

        /// <summary>
        /// Wraps every row in view order. A null view, or a view whose table is not
        /// ELLELIX_SEST_PLAY_LISTS, returns an empty list.
        /// </summary>
        public static List<ELLELIX_SEST_PLAY_LISTS_Entity> GetAll(DataView dataView)
        {
            var result = new List<ELLELIX_SEST_PLAY_LISTS_Entity>();

            if (dataView == null || dataView.Table.TableName != ELLELIX_SEST_PLAY_LISTS.TableName)
            { return result; }

            foreach (DataRowView dataRow in dataView)
            {
                result.Add(new ELLELIX_SEST_PLAY_LISTS_Entity(dataRow.Row));
            }

            return result;
        }

        /// <summary>
        /// Keys each wrapper by PlaylistId. Dictionary.Add throws ArgumentException when a second
        /// row carries an id already added, so the view must hold each playlist once.
        /// </summary>
        public static Dictionary<decimal, ELLELIX_SEST_PLAY_LISTS_Entity> GetAllById(DataView dataView)
        {
            var result = new Dictionary<decimal, ELLELIX_SEST_PLAY_LISTS_Entity>();

            if (dataView == null || dataView.Table.TableName != ELLELIX_SEST_PLAY_LISTS.TableName)
            { return result; }
            foreach (DataRowView rowView in dataView)
            {
                var src = new ELLELIX_SEST_PLAY_LISTS_Entity(rowView.Row);
                result.Add(src.PlaylistId, src);
            }
            return result;
        }

        /// <summary>
        /// Reads the column named by the PlayListId constant, which this class exposes under the
        /// spelling PlaylistId.
        /// </summary>
        public decimal PlaylistId
        {
            get { return m_row.GetDecimal(ELLELIX_SEST_PLAY_LISTS.PlayListId.ColumnName); }
        }
        public string Name
        {
            get { return m_row.GetString(ELLELIX_SEST_PLAY_LISTS.pName.ColumnName); }
        }
    }
}
