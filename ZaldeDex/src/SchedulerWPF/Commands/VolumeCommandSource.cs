/*
 * Links one sequences-actions row with the volume and duration sliders. DbDataChanged reads the
 * stored volume, clamps negative values to 0, and maps it with AudioUtils.LinearToLogaritmic onto
 * the 0–4095 slider scale. It also turns the stored millisecond duration into seconds. SetVolume
 * applies the reverse mapping with LogaritmicToLinear, and SetDuration multiplies by 1000. Both
 * setters do nothing until a row has loaded into m_sequenceAction.
 */
using System.Data;
using CommonUtils;
using Wrapper;
using ZaldeDex.Constants;
using ZaldeDex.Entities;

namespace ZaldeDex.SchedulerWPF.Commands
{
    public class VolumeCommandSource : DbWpfCommonSource
    {
        public const string SequencesActionsParameter = "SequencesActions";

        /// <summary>
        /// Set only when the view holds exactly one row; until then SetVolume and SetDuration do
        /// nothing.
        /// </summary>
        private ELLELIX_SRVT_SEQUENCES_ACTIONS_Entity m_sequenceAction;
        private VolumeCommandData m_data = new VolumeCommandData();

        public VolumeCommandSource(DbWpfView view)
            : base(view)
        {
            m_View.DataContext = m_data;
        }

        public void Init(int sequencesActionsPar)
        {
            base.Init();

            InitializeSequencesActions(sequencesActionsPar);
        }

        private void InitializeSequencesActions(int sequencesActionsPar)
        {
            // Seven action columns are registered with this view.
            AddDataView(sequencesActionsPar, SequencesActionsParameter, false,
                new DbAssignColumn(ELLELIX_SRVT_SEQUENCES_ACTIONS.SequenceId.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.SequenceId.ColumnType),
                new DbAssignColumn(ELLELIX_SRVT_SEQUENCES_ACTIONS.ActionId.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.ActionId.ColumnType),
                new DbAssignColumn(ELLELIX_SRVT_SEQUENCES_ACTIONS.Cmd.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.Cmd.ColumnType),
                new DbAssignColumn(ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar1.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar1.ColumnType),
                new DbAssignColumn(ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar2.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar2.ColumnType),
                new DbAssignColumn(ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar3.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar3.ColumnType),
                new DbAssignColumn(ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar4.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar4.ColumnType)
                );
        }

        public override void DbDataChanged(SetDataEvent e)
        {
            DataView sequencesActions = GetDataView(SequencesActionsParameter);

            // With zero or several rows, m_data keeps its previous values.
            if (sequencesActions.Count == 1)
            {
                m_sequenceAction = new ELLELIX_SRVT_SEQUENCES_ACTIONS_Entity(sequencesActions[0].Row);

                // A negative stored volume is treated as 0 before conversion. The result is on the
                // same scale as MaximumVolume.
                int acualVolume = CommonUtils.AudioUtils.LinearToLogaritmic(
                                                        m_sequenceAction.Volume >=0 ?
                                                        (int)m_sequenceAction.Volume :
                                                        0, CommonUtils.AudioUtils.N64, CommonUtils.AudioUtils.lnDivider64, 
                                                        m_data.MaximumVolume);

                m_data.Volume = acualVolume;
                // Stored milliseconds become seconds: 2500 shows as 2.5.
                m_data.Duration = (double)m_sequenceAction.Duration / 1000d;
            }
        }

        public void SetVolume()
        {
            if (m_sequenceAction != null)
            {
               // Uses N64 and MaximumVolume, the same values the load path passes to
               // LinearToLogaritmic.
               int actualVolume = CommonUtils.AudioUtils.LogaritmicToLinear(m_data.Volume, CommonUtils.AudioUtils.N64, m_data.MaximumVolume);
               m_sequenceAction.Volume = actualVolume;
            }
        }

        public void SetDuration()
        {
            if (m_sequenceAction != null)
            {
                // Seconds to milliseconds: 2.5 becomes 2500.
                m_sequenceAction.Duration = (decimal)m_data.Duration * 1000;
            }
        }

        /// <summary>
        /// The source holds no resources, so there is nothing to release.
        /// </summary>
        protected override void Exit()
        {

        }
    }
}
