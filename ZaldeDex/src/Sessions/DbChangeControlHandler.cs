/*
 * Base WPF control that dispatches changed DataRows by table. Subclasses fill m_holders in
 * InitializeHolders, keyed by the table name's hash, and Handle passes each row to the matching
 * DbRowHolder. GetSessionId and GetSourceId read ids from rows of the session tables, choosing the
 * column layout from the table name.
 */
using System.Collections.Generic;
using Wrapper;
using System.Windows.Controls;
using System.Windows;
using ZaldeDex.Sessions.EventArg;
using ZaldeDex.Sessions.Pots;
using ZaldeDex.Constants;

using ZaldeDex.Common;
using System.Data;

namespace ZaldeDex.Sessions {
    public class DbChangeControlHandler : UserControl {
        /// <summary>
        /// Keyed by TableName.GetHashCode() and matched against the precomputed NetSpkTable hashes,
        /// with one holder per table.
        /// </summary>
        protected Dictionary<int, DbRowHolder> m_holders = new Dictionary<int, DbRowHolder>();

        public DbChangeControlHandler()
            : base() {
            // Called from the constructor so that derived overrides create their holders before
            // their own constructor bodies run.
            InitializeHolders();
        }

        protected virtual void InitializeHolders() {
        }        

        public virtual bool HandleDbChange(DataRow row) {
            return false;
        }

        public void Handle(DataRow row) {
            int tableHash = row.Table.TableName.GetHashCode();
            DbRowHolder holder;
            // Rows from tables without a registered holder are ignored.
            if (m_holders.TryGetValue(tableHash, out holder)) {
                holder.SetData(row);
            }
        }

        public virtual void Initialize(DataRow drv, DataRow drvVol, DataRow drvInfo) {
        }

        public int GetSessionId(DataRow row) {
            int colIndex = -1;
            int rowTableHash = row.Table.TableName.GetHashCode();
            // The session, volume and info tables use the SIndices layout, the sources tables use
            // SSIndices and destinations use SDIndices. A table that matches none leaves colIndex
            // at -1.
            if (rowTableHash == NetSpkTable.ELLELIX_SEST_SESSIONS_hash) {
                colIndex = SIndices.SessionId;
            }
            if (rowTableHash == NetSpkTable.ELLELIX_SEST_SESSIONS_SOURCES_hash) {
                colIndex = SSIndices.SessionId;
            }
            if (rowTableHash == NetSpkTable.ELLELIX_SEST_SESSIONS_VOL_hash) {
                colIndex = SIndices.SessionId;
            }
            if (rowTableHash == NetSpkTable.ELLELIX_SEST_SESSIONS_SOURCES_VOL_hash) {
                colIndex = SSIndices.SessionId;
            }
            if (rowTableHash == NetSpkTable.ELLELIX_SEST_SESSIONS_INFO_hash) {
                colIndex = SIndices.SessionId;
            }
            if (rowTableHash == NetSpkTable.ELLELIX_SEST_SESSIONS_SOURCES_INFO_hash) {
                colIndex = SSIndices.SessionId;
            }
            if (rowTableHash == NetSpkTable.ELLELIX_SEST_SESSIONS_DESTS_hash) {
                colIndex = SDIndices.SessionId;
            }
            // The current values of a deleted row cannot be read in ADO.NET, so the id comes from
            // its original version.
            if (row.RowState != DataRowState.Deleted) {
                return row.GetDecimalAndInt(colIndex);
            } else {
                return row.GetDecimalAndInt(colIndex, DataRowVersion.Original);
            }
        }


        public int GetSourceId(DataRow row) {
            int colIndex = -1;
            int rowTableHash = row.Table.TableName.GetHashCode();
            if (rowTableHash == NetSpkTable.ELLELIX_SEST_SESSIONS_SOURCES_hash) {
                colIndex = SSIndices.SourceId;
            }
            if (rowTableHash == NetSpkTable.ELLELIX_SEST_SESSIONS_SOURCES_VOL_hash) {
                colIndex = SSIndices.SourceId;
            }
            if (rowTableHash == NetSpkTable.ELLELIX_SEST_SESSIONS_SOURCES_INFO_hash) {
                colIndex = SSIndices.SourceId;
            }
            // Any table other than the three sources tables yields -1.
            if (colIndex == -1) {
                return -1;
            }
            // Deleted rows are read from their original version, as in GetSessionId.
            if (row.RowState != DataRowState.Deleted) {
                return row.GetDecimalAndInt(colIndex);
            } else {
                return row.GetDecimalAndInt(colIndex, DataRowVersion.Original);
            }
        }        
    }
}
