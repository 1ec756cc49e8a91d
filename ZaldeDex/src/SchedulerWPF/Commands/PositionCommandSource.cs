/*
 * Links one sequences-actions row with the position slider. DbDataChanged converts the stored
 * millisecond position to seconds for m_data. SetPosition converts the slider value back to
 * milliseconds on the same entity. Edits only apply once a row has loaded.
 */
using System.Data;
using CommonUtils;
using Wrapper;
using ZaldeDex.Constants;
using ZaldeDex.Entities;

namespace ZaldeDex.SchedulerWPF.Commands
{
    public class PositionCommandSource : DbWpfCommonSource
    {
        public const string SequencesActionsParameter = "SequencesActions";
        /// <summary>
        /// Milliseconds per second, used to convert stored position to display seconds.
        /// </summary>
        private const int c_milisecondsCoeficient = 1000;

        private ELLELIX_SRVT_SEQUENCES_ACTIONS_Entity m_sequenceAction;
        private PositionCommandData m_data = new PositionCommandData();

        public PositionCommandSource(DbWpfView view)
            : base(view)
        {
            m_View.DataContext = m_data;
        }

        public void Init(int sequencesActionsPar)
        {
            base.Init();

            AddDataView(sequencesActionsPar, SequencesActionsParameter, false,
                new DbAssignColumn(ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar3.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar3.ColumnType)
                );
        }

        public override void DbDataChanged(SetDataEvent e)
        {
            DataView sequencesActions = GetDataView(SequencesActionsParameter);

            // Runs only when the filter yields exactly one row. Otherwise the previous entity and
            // position stay in place.
            if (sequencesActions.Count == 1)
            {
                m_sequenceAction = new ELLELIX_SRVT_SEQUENCES_ACTIONS_Entity(sequencesActions[0].Row);
                // The division is done in decimal before the cast to double, so 90500 ms shows as
                // 90.5 s.
                m_data.Position = (double)(m_sequenceAction.Position / c_milisecondsCoeficient);
            }
        }

        protected override void Exit()
        {

        }

        public void SetPosition()
        {
            // Slider events can fire before any row loads; those edits are dropped.
            if (m_sequenceAction == null)
                return;
            // Seconds to milliseconds: 1.5 s becomes 1500.
            m_sequenceAction.Position = (decimal)(m_data.Position * 1000d);
        }
    }
}
