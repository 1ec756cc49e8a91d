/*
 * Connects the sequences-actions query to ActivateSessionCommandData. The constructor makes the
 * data object the view's DataContext. Init registers the query result. DbDataChanged picks the
 * current row and pushes its activation type into the data, and SelectType writes the user's
 * choice back into that row entity. The expected order is construction, then Init, then data
 * changes.
 */
using System.Data;
using Wrapper;
using ZaldeDex.Constants;
using ZaldeDex.Entities;

namespace ZaldeDex.SchedulerWPF.Commands
{
    public class ActivateSessionCommandSource : DbWpfCommonSource
    {
        public const string SequencesActionsParameter = "SequencesActions";

        /// <summary>
        /// Null until DbDataChanged finds a row; while it is null, SelectType does nothing.
        /// </summary>
        private ELLELIX_SRVT_SEQUENCES_ACTIONS_Entity m_sequenceAction;
        private ActivateSessionCommandData m_data = new ActivateSessionCommandData();

        public ActivateSessionCommandSource(DbWpfView view) : base(view)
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
            // Registers the query result under SequencesActionsParameter, the name DbDataChanged
            // later uses to fetch it back.
            AddDataView(sequencesActionsPar, SequencesActionsParameter, false, new DbAssignColumn(ELLELIX_SRVT_SEQUENCES_ACTIONS.SequenceId.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.SequenceId.ColumnType), new DbAssignColumn(ELLELIX_SRVT_SEQUENCES_ACTIONS.ActionId.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.ActionId.ColumnType), new DbAssignColumn(ELLELIX_SRVT_SEQUENCES_ACTIONS.Cmd.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.Cmd.ColumnType),  new DbAssignColumn(ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar1.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar1.ColumnType), new DbAssignColumn(ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar2.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar2.ColumnType), new DbAssignColumn(ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar3.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar3.ColumnType), new DbAssignColumn(ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar4.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar4.ColumnType));                        
        }

        public void SelectType()
        {
            if (m_sequenceAction != null)
            {
                // The enum is stored in the row as its int value.
                m_sequenceAction.ActivateSessionType = (int)m_data.SelectedType;
            }
        }

        public override void DbDataChanged(SetDataEvent e)
        {
            // When an event arrives, its row becomes the current entity.
            if (e != null)
            {
                m_sequenceAction = new ELLELIX_SRVT_SEQUENCES_ACTIONS_Entity(e.m_Row);
            }
            else
            {
                DataView sequenceActionsView = GetDataView(SequencesActionsParameter);
                // Only a single matching row is accepted. With zero rows or several rows, the
                // previous entity and the displayed type are kept.
                if (sequenceActionsView.Count == 1)
                {
                    m_sequenceAction = new ELLELIX_SRVT_SEQUENCES_ACTIONS_Entity(sequenceActionsView[0].Row);
                }                
            }

            if (m_sequenceAction != null)
            {
                // The stored int is cast back to the enum; an int that matches none of its members
                // still casts without error.
                m_data.SelectedType = (ActivateSessionCommandType)m_sequenceAction.ActivateSessionType;
            }
        }

        protected override void Exit()
        {
            
        }
    }
}
