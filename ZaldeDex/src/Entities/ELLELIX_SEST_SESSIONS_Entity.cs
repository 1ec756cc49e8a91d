/*
 * Wraps ELLELIX_SEST_SESSIONS rows. GetAll turns a DataView into wrappers in view order and
 * returns an empty list for a null view or one over another table. Only pName can be written. The
 * two free-ride checks are computed from FreeRideId on each read rather than stored.
 */
using System.Collections.Generic;
using System.Text;
using ZaldeDex.Constants;
using System.Data;

namespace ZaldeDex.Entities
{
    public class ELLELIX_SEST_SESSIONS_Entity : AEntity
    {
        public ELLELIX_SEST_SESSIONS_Entity(DataRow row)
            : base(row)
        {
        }

        public static List<ELLELIX_SEST_SESSIONS_Entity> GetAll(DataView dataView)
        {
            var result = new List<ELLELIX_SEST_SESSIONS_Entity>();

            if (dataView == null || dataView.Table.TableName != ELLELIX_SEST_SESSIONS.TableName)
            { return result; }

            foreach (DataRowView dataRow in dataView)
            {
                result.Add(new ELLELIX_SEST_SESSIONS_Entity(dataRow.Row));
            }

            return result;
        }

        public decimal SessionId
        {
            get { return m_row.GetDecimal(ELLELIX_SEST_SESSIONS.SessionId.ColumnName); }
        }
        public string pName
        {
            get { return m_row.GetString(ELLELIX_SEST_SESSIONS.pName.ColumnName); }
            set { m_row[ELLELIX_SEST_SESSIONS.pName.ColumnName] = value; }
        }
        public decimal FreeRideId
        {
            get { return m_row.GetDecimal(ELLELIX_SEST_SESSIONS.FreeRideId.ColumnName); }
        }
        /// <summary>
        /// A FreeRideId of -1 makes IsNotFreeRide true and IsFreeRide false. A value such as 0 or 3
        /// gives the reverse.
        /// </summary>
        public bool IsFreeRide
        {
            get { return FreeRideId > -1; }
        }
        public bool IsNotFreeRide
        {
            get { return FreeRideId == -1; }
        }
    }
}
