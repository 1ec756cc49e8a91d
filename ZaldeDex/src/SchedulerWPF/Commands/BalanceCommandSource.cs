/*
 * Links the sequences-actions query to BalanceCommandData. DbDataChanged reloads from the query
 * and ignores its event argument. SetBalance and SetDuration copy the edited values back into the
 * loaded row entity. Duration is held in milliseconds in the row and in seconds in the data
 * object.
 */
using System.Data;
using Wrapper;
using ZaldeDex.Constants;
using ZaldeDex.Entities;

namespace ZaldeDex.SchedulerWPF.Commands
{
    public class BalanceCommandSource : DbWpfCommonSource
    {
        public const string SequencesActionsParameter = "SequencesActions";
        /// <summary>
        /// Null until the query first yields exactly one row; until then, SetBalance and
        /// SetDuration do nothing.
        /// </summary>
        private ELLELIX_SRVT_SEQUENCES_ACTIONS_Entity m_sequenceAction;
        private BalanceCommandData m_data = new BalanceCommandData();
        

        public BalanceCommandSource(DbWpfView view) : base(view)
        {
            m_View.DataContext = m_data;
        }

        public void Init(int sequencesActionsPar)
        {
            Init();
            InitializeSequencesActions(sequencesActionsPar);            
        }

        private void InitializeSequencesActions(int sequencesActionsPar)
        {
            AddDataView(sequencesActionsPar, SequencesActionsParameter, false, new DbAssignColumn(ELLELIX_SRVT_SEQUENCES_ACTIONS.SequenceId.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.SequenceId.ColumnType), new DbAssignColumn(ELLELIX_SRVT_SEQUENCES_ACTIONS.ActionId.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.ActionId.ColumnType), new DbAssignColumn(ELLELIX_SRVT_SEQUENCES_ACTIONS.Cmd.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.Cmd.ColumnType),  new DbAssignColumn(ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar1.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar1.ColumnType), new DbAssignColumn(ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar2.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar2.ColumnType), new DbAssignColumn(ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar3.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar3.ColumnType), new DbAssignColumn(ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar4.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar4.ColumnType));            
        
        }

        public override void DbDataChanged(SetDataEvent e)
        {
            DataView sequenceActionView = GetDataView(SequencesActionsParameter);
            // With zero rows or several rows, the entity and the displayed values stay as they
            // were.
            if (sequenceActionView.Count == 1)
            {
                m_sequenceAction = new ELLELIX_SRVT_SEQUENCES_ACTIONS_Entity(sequenceActionView[0].Row);
                m_data.Balance = m_sequenceAction.Balance;                
                // The cast to double comes before the division, so fractions survive: a row
                // Duration of 2500 gives 2.5 seconds.
                m_data.Duration = (double)m_sequenceAction.Duration / 1000.0;
            }              
        }

        public void SetBalance()
        {
            if (m_sequenceAction != null)
            {
                m_sequenceAction.Balance = m_data.Balance;
            }
        }

        public void SetDuration()
        {
            if (m_sequenceAction != null)
            {
                // The double is cast to decimal before multiplying, so 2.5 becomes 2500. A double
                // outside the decimal range throws OverflowException at the cast.
                m_sequenceAction.Duration = (decimal)m_data.Duration * 1000;
            }
        }

        protected override void Exit()
        {
            
        }
    }
}
