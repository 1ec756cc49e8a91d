/*
 * Wraps rows of the table that links an offline action to a speaker and a record, exposing the
 * three ids as decimals. They are read at the base entity's RowVersion and written straight into
 * the row. GetAll converts a DataView into a list of wrappers, one for each row in the view.
 */
using System.Collections.Generic;
using System.Data;
using ZaldeDex.Constants;

// ReSharper disable once CheckNamespace
namespace ZaldeDex.Entities
{
    public class ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS_Entity : AEntity
    {
        public ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS_Entity(DataRow row) : base(row)
        {}

        public static List<ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS_Entity> GetAll(DataView speakersActions)
        {
            var entities = new List<ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS_Entity>();
            // A null view or one from another table gives an empty list, never null, so callers
            // can loop over the result without a check.
            if (speakersActions == null || speakersActions.Table.TableName != Constants.ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS.TableName) return entities;
            foreach (DataRowView row in speakersActions)
            {
                entities.Add(new ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS_Entity(row.Row));
            }
            return entities;
        }

        public decimal ActionId { get { return m_row.GetDecimal(Constants.ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS.ActionId.ColumnName, RowVersion); } set { m_row[Constants.ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS.ActionId.ColumnName] = value; } }
        public decimal SpeakerId { get { return m_row.GetDecimal(Constants.ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS.SpeakerId.ColumnName, RowVersion); } set { m_row[Constants.ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS.SpeakerId.ColumnName] = value; } }
        public decimal RecordId { get { return m_row.GetDecimal(Constants.ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS.RecordId.ColumnName, RowVersion); } set { m_row[Constants.ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS.RecordId.ColumnName] = value; } }
    }
}
