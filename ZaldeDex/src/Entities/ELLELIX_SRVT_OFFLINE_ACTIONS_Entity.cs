/*
 * Wraps one DataRow of the offline-actions table in typed properties. Each getter reads the named
 * column at the base entity's RowVersion, and each setter writes straight into the same row.
 * GetAll turns a whole DataView into a list of these wrappers, so a caller loads the view first
 * and then edits rows through the returned entities.
 */
using System.Collections.Generic;
using System.Data;
using ZaldeDex.Constants;

namespace ZaldeDex.Entities
{
    public class ELLELIX_SRVT_OFFLINE_ACTIONS_Entity : AEntity
    {
        public ELLELIX_SRVT_OFFLINE_ACTIONS_Entity(DataRow row) : base(row)
        {}

        public static List<ELLELIX_SRVT_OFFLINE_ACTIONS_Entity> GetAll(DataView dataView)
        {
            var entities = new List<ELLELIX_SRVT_OFFLINE_ACTIONS_Entity>();
            // A null view, or one whose table name differs from the constants class, gives an
            // empty list rather than null. This keeps rows from another table from being wrapped
            // with the wrong column names.
            if (dataView == null || dataView.Table.TableName != Constants.ELLELIX_SRVT_OFFLINE_ACTIONS.TableName) return entities;
            foreach (DataRowView row in dataView)
            {
                entities.Add(new ELLELIX_SRVT_OFFLINE_ACTIONS_Entity(row.Row));
            }
            return entities;
        }

        /// <summary>
        /// Id has no setter, so it can only be read through this entity.
        /// </summary>
        public decimal Id { get { return m_row.GetDecimal(Constants.ELLELIX_SRVT_OFFLINE_ACTIONS.Id.ColumnName, RowVersion); } }
        public decimal ActionId { get { return m_row.GetDecimal(Constants.ELLELIX_SRVT_OFFLINE_ACTIONS.ActionId.ColumnName, RowVersion); } set { m_row[Constants.ELLELIX_SRVT_OFFLINE_ACTIONS.ActionId.ColumnName] = value; } }
        /// <summary>
        /// The Name property is backed by the column named pName.
        /// </summary>
        public string Name { get { return m_row.GetString(Constants.ELLELIX_SRVT_OFFLINE_ACTIONS.pName.ColumnName, RowVersion); } set { m_row[Constants.ELLELIX_SRVT_OFFLINE_ACTIONS.pName.ColumnName] = value; } }
        public decimal TaskId { get { return m_row.GetDecimal(Constants.ELLELIX_SRVT_OFFLINE_ACTIONS.TaskId.ColumnName, RowVersion); } set { m_row[Constants.ELLELIX_SRVT_OFFLINE_ACTIONS.TaskId.ColumnName] = value; } }
        public decimal SyncTaskId { get { return m_row.GetDecimal(Constants.ELLELIX_SRVT_OFFLINE_ACTIONS.SyncTaskId.ColumnName, RowVersion); } set { m_row[Constants.ELLELIX_SRVT_OFFLINE_ACTIONS.SyncTaskId.ColumnName] = value; } }
        public bool Flags_SYNC_NOW { get { return m_row.GetBool(Constants.ELLELIX_SRVT_OFFLINE_ACTIONS.Flags_SYNC_NOW.ColumnName, RowVersion); } set { m_row[Constants.ELLELIX_SRVT_OFFLINE_ACTIONS.Flags_SYNC_NOW.ColumnName] = value; } }
    }
}
