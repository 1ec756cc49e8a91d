using System.Data;
using ZaldeDex.Constants;
using Wrapper;

namespace ZaldeDex.Offline.Source
{
    /// <summary>
    /// Source of the offline view's "Synchronize" button: the offline action provided as ActionId.
    /// SynchronizeCurrentAction asks for the action to be written to its speakers' SD cards now by
    /// setting the action's Flags_SYNC_NOW (as the WinForms "sync now" button does) and saving it, so the
    /// request reaches the device; the button is enabled only while one action is selected.
    /// </summary>
    public class OfflineSynchronizationSource : DbWpfCommonSource
    {
        public const string ParameterActions = "Actions";

        public OfflineSynchronizationSource(DbWpfView view)
            : base(view)
        {
        }

        public void Init(int actionsPar)
        {
            base.Init();
            AddDataView(actionsPar, ParameterActions, true,
                new DbAssignColumn(ELLELIX_SRVT_OFFLINE_ACTIONS.ActionId.ColumnName, ELLELIX_SRVT_OFFLINE_ACTIONS.ActionId.ColumnType),
                new DbAssignColumn(ELLELIX_SRVT_OFFLINE_ACTIONS.Flags_SYNC_NOW.ColumnName, ELLELIX_SRVT_OFFLINE_ACTIONS.Flags_SYNC_NOW.ColumnType));
        }

        /// <summary>
        /// Marks the selected action for synchronization and saves it (nothing happens unless exactly one action is selected).
        /// </summary>
        public void SynchronizeCurrentAction()
        {
            DataView actions = GetDataView(ParameterActions);
            if (actions == null || actions.Count != 1)
                return;
            actions[0].Row[ELLELIX_SRVT_OFFLINE_ACTIONS.Flags_SYNC_NOW.ColumnName] = true;
            DbMain.Save(false, true, null);
        }

        public override void DbDataChanged(SetDataEvent e)
        {
            DataView actions = GetDataView(ParameterActions);
            SetEnabledProperty(actions != null && actions.Count == 1);
        }

        protected override void Exit()
        {
        }
    }
}
