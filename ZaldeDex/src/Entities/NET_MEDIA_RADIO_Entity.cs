/*
 * Read-only wrapper over a row of the NET_MEDIA_RADIO table, plus static builders that return a
 * list or an id-keyed dictionary of entities. A null view, or one over another table, yields an
 * empty collection.
 */
namespace ZaldeDex.Entities
{
    using System.Collections.Generic;
    using System.Data;
    using ZaldeDex.Constants;

    public class NET_MEDIA_RADIO_Entity : AEntity
    {
        #region Properties

        public decimal Id
        {
            get
            {
                return m_row.GetDecimal(NET_MEDIA_RADIO.Id.ColumnName);
            }
        }

        /// <summary>
        /// No setter; the name can be changed only through Row.
        /// </summary>
        public string Key_Name
        {
            get
            {
                return m_row.GetString(NET_MEDIA_RADIO.Key_Name.ColumnName);
            }
        }

        #endregion

        #region Constructors

        public NET_MEDIA_RADIO_Entity(DataRow row) : base(row)
        {
        }

        #endregion

        #region Method

        public static List<NET_MEDIA_RADIO_Entity> GetAll(DataView dataView)
        {
            List<NET_MEDIA_RADIO_Entity> returnValue = new List<NET_MEDIA_RADIO_Entity>();

            // The table name must match exactly, case included; otherwise the list comes back
            // empty.
            if ((dataView == null) || (dataView.Table.TableName != ZaldeDex.Constants.NET_MEDIA_RADIO.TableName))
            {
                return returnValue;
            }

            // Enumeration follows the view's sort order and skips rows its filters hide.
            foreach (DataRowView drv in dataView)
            {
                returnValue.Add(new NET_MEDIA_RADIO_Entity(drv.Row));
            }

            return returnValue;
        }

        public static Dictionary<decimal, NET_MEDIA_RADIO_Entity> GetAllById(DataView dataView)
        {
            Dictionary<decimal, NET_MEDIA_RADIO_Entity> returnValue = new Dictionary<decimal, NET_MEDIA_RADIO_Entity>();

            // Same guard as GetAll, so both builders accept the same views.
            if ((dataView == null) || (dataView.Table.TableName != ZaldeDex.Constants.NET_MEDIA_RADIO.TableName))
            {
                return returnValue;
            }

            foreach (DataRowView drv in dataView)
            {
                NET_MEDIA_RADIO_Entity entity = new NET_MEDIA_RADIO_Entity(drv.Row);
                // Id is the key, so two visible rows sharing an Id make Add throw
                // ArgumentException and the whole call fails.
                returnValue.Add(entity.Id, entity);
            }

            return returnValue;
        }

        #endregion
    }
}
