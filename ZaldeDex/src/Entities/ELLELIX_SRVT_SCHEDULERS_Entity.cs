using System.Collections.Generic;
using System.Data;
using ZaldeDex.Constants;

namespace ZaldeDex.Entities
{
    /// <summary>
    /// Wraps one scheduler row: the sequence it runs and the time condition that starts it.
    /// </summary>
    public class ELLELIX_SRVT_SCHEDULERS_Entity : AEntity
    {
        public ELLELIX_SRVT_SCHEDULERS_Entity(DataRow row)
            : base(row)
        {
        }

        /// <summary>
        /// Wraps every row in view order. A null view, or a view over another table, gives an
        /// empty list.
        /// </summary>
        public static List<ELLELIX_SRVT_SCHEDULERS_Entity> GetAll(DataView dataView)
        {
            List<ELLELIX_SRVT_SCHEDULERS_Entity> rtn = new List<ELLELIX_SRVT_SCHEDULERS_Entity>();
            if (dataView == null || dataView.Table.TableName != ELLELIX_SRVT_SCHEDULERS.TableName) return (rtn);

            foreach (DataRowView item in dataView)
            {
                rtn.Add(new ELLELIX_SRVT_SCHEDULERS_Entity(item.Row));
            }
            return (rtn);
        }

        public decimal SchedulerId
        {
            get { return m_row.GetDecimal(ELLELIX_SRVT_SCHEDULERS.SchedulerId.ColumnName, RowVersion); }
        }

        public string Name
        {
            get { return m_row.GetString(ELLELIX_SRVT_SCHEDULERS.pName.ColumnName, RowVersion); }
            set { m_row[ELLELIX_SRVT_SCHEDULERS.pName.ColumnName] = value; }
        }

        public decimal SequenceId
        {
            get { return m_row.GetDecimal(ELLELIX_SRVT_SCHEDULERS.SequenceId.ColumnName, RowVersion); }
        }

        public decimal TimeCond
        {
            get { return m_row.GetDecimal(ELLELIX_SRVT_SCHEDULERS.TimeCond.ColumnName, RowVersion); }
        }
    }
}
