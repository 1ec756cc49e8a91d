/*
 * Hosts the editor for a session activation command. Init takes the action id and the action
 * object from the parent view and registers a query on the sequences-actions table, filtered by
 * that action id. It then passes that query's parameter index to an ActivateSessionCommandSource
 * and attaches the source. When the combo box selection changes, the source copies the chosen type
 * into the current row entity.
 */
using System;
using ZaldeDex.Constants;
using Wrapper;
using ZaldeDex.Entities;
using ZaldeDex.Common;
using System.Windows;

namespace ZaldeDex.SchedulerWPF.Commands
{
    /// <summary>
    /// Interaction logic for ActivateSessionCommandControl.xaml
    /// </summary>
    public partial class ActivateSessionCommandControl : DbWpfView
    {
        private ActivateSessionCommandSource m_source;

        public ActivateSessionCommandControl()
        {
            InitializeComponent();
        }

        public override void Init()
        {
            base.Init();
            AddProvidedParFromParent("ActionId", "Action");
            // The filter text is built as "ActionId column = ActionId parameter", so the query
            // follows the action provided by the parent. The returned int identifies this query
            // for the source.
            int sequencesActionsPar = AddNeededPar(ELLELIX_SRVT_SEQUENCES_ACTIONS.TableName, string.Empty, BasicTable.Join(ELLELIX_SRVT_SEQUENCES_ACTIONS.SequenceId.ColumnName,ELLELIX_SRVT_SEQUENCES_ACTIONS.ActionId.ColumnName,ELLELIX_SRVT_SEQUENCES_ACTIONS.Cmd.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar1.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar2.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar3.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar4.ColumnName), String.Format("{0}={1}", ELLELIX_SRVT_SEQUENCES_ACTIONS.ActionId.ColumnName, BasicTable.CreatePar("ActionId")), string.Empty);
            m_source = new ActivateSessionCommandSource(this);
            m_source.Init(sequencesActionsPar);
            AddSource(m_source);
        }

        /// <summary>
        /// Relies on m_source, which is created only in Init.
        /// </summary>
        private void cmbSourcesAction_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            m_source.SelectType();
        }
    }
}
