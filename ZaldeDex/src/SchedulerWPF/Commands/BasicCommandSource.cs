/*
 * Loads the current sequences-actions row for the action and fills the delay fields of
 * BasicCommandData. It then republishes the row's command, the row entity and its action id as
 * provided parameters, which child editors read. SequenceAction is cleared on every data change
 * and rebuilt either from the query or from an UpdateRow event.
 */
using System;
using System.Data;
using Wrapper;
using ZaldeDex.Constants;
using ZaldeDex.Entities;

namespace ZaldeDex.SchedulerWPF.Commands
{
    public class BasicCommandSource : DbWpfCommonSource
    {
        private static string SequencesActionsParameter = "SequencesActions";
        public ELLELIX_SRVT_SEQUENCES_ACTIONS_Entity SequenceAction { get; protected set; }                        
        private BasicCommandData m_data = new BasicCommandData();
        

        public BasicCommandSource(DbWpfView view): base(view)
        {
            m_View.DataContext = m_data;
        }

        public void Init(int sequencesActionsPar)
        {
            Init();
            InitializeActionsSequences(sequencesActionsPar);            
        }

        private void InitializeActionsSequences(int sequencesActionsPar)
        {
            AddDataView(sequencesActionsPar, SequencesActionsParameter, false, new DbAssignColumn(ELLELIX_SRVT_SEQUENCES_ACTIONS.SequenceId.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.SequenceId.ColumnType), new DbAssignColumn(ELLELIX_SRVT_SEQUENCES_ACTIONS.ActionId.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.ActionId.ColumnType), new DbAssignColumn(ELLELIX_SRVT_SEQUENCES_ACTIONS.Delta.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.Delta.ColumnType), new DbAssignColumn(ELLELIX_SRVT_SEQUENCES_ACTIONS.Cmd.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.Cmd.ColumnType), new DbAssignColumn(ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar1.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar1.ColumnType), new DbAssignColumn(ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar2.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar2.ColumnType), new DbAssignColumn(ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar3.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar3.ColumnType), new DbAssignColumn(ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar4.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar4.ColumnType));            
        
        }

        public override void DbDataChanged(SetDataEvent e)
        {
            DataView sequenceActionView = GetDataView(SequencesActionsParameter);
            // The editor is disabled only when no event arrives and the query does not return
            // exactly one row; every event path leaves it enabled.
            bool isEnabled = true;
            SequenceAction = null;
            m_View.GetProvidedParFromParent("ActionId");
            if (e == null)
            {                
                if (sequenceActionView.Count == 1)
                {
                    SequenceAction = new ELLELIX_SRVT_SEQUENCES_ACTIONS_Entity(sequenceActionView[0].Row);
                }
                else
                {
                    isEnabled = false;
                }                
            }
            else
            {
                switch (e.m_Type)
                {
                    case SetDataEventType.UpdateRow:
                        // Only UpdateRow events on the sequences-actions table set a row. Any
                        // other event leaves SequenceAction null, so nothing is updated or
                        // published.
                        if (e.m_Row.Table.TableName == ELLELIX_SRVT_SEQUENCES_ACTIONS.TableName)
                        {
                            SequenceAction = new ELLELIX_SRVT_SEQUENCES_ACTIONS_Entity(e.m_Row);
                        }
                        break;
                    default:
                        break;
                }
            }

            m_data.IsEnabled = isEnabled;
            if (SequenceAction != null)
            {
                // Delta is in milliseconds. For example, 3723000 becomes 1 h 2 min 3 s, and
                // 90000000 (25 h) gives DeltaHours 1 because the day part is dropped.
                TimeSpan delta = TimeSpan.FromMilliseconds((double)SequenceAction.Delta);
                m_data.DeltaHours = delta.Hours;
                m_data.DeltaMinutes = delta.Minutes;
                m_data.DeltaSeconds = delta.Seconds;
                // All three provided parameters are set between ProvidedUpdateBegin and
                // ProvidedUpdateEnd; any new provided parameter belongs inside this pair.
                m_View.ProvidedUpdateBegin();
                m_View.SetProvidedPar("SchedCmd", SequenceAction.Cmd);
                m_View.SetProvidedPar("Action", SequenceAction);
                m_View.SetProvidedPar("ActionId", SequenceAction.ActionId);                    
                m_View.ProvidedUpdateEnd();
            }

        }                        

        private void UpdateProviedPars()
        {
        }

        protected override void Exit()
        {
            
        }
    }
}
