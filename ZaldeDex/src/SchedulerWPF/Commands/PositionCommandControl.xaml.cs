/*
 * Editor for the SET_POS command. Init takes ActionId and Action from the parent and requests the
 * sequences-actions rows filtered by the ActionId parameter. A PositionCommandSource loads the
 * stored position into the slider, and slider changes are written back to it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Wrapper;
using ZaldeDex.Constants;
using ZaldeDex.Entities;
using Telerik.Windows.Controls;

namespace ZaldeDex.SchedulerWPF.Commands
{
    public partial class PositionCommandControl : DbWpfView
    {
        private PositionCommandSource m_source;

        public PositionCommandControl()
        {
            InitializeComponent();
        }

        public override void Init()
        {
            base.Init();

            AddProvidedParFromParent("ActionId", "Action");

            // The filter string is "ActionId=" followed by the parameter placeholder from
            // BasicTable.CreatePar, so at most the one action row is loaded.
            int par = AddNeededPar(ELLELIX_SRVT_SEQUENCES_ACTIONS.TableName, "", "",
                string.Format("{0}={1}", 
                ELLELIX_SRVT_SEQUENCES_ACTIONS.ActionId.ColumnName, 
                BasicTable.CreatePar("ActionId")), 
                "");

            m_source = new PositionCommandSource(this);
            m_source.Init(par);
            AddSource(m_source);
        }

        private void sPosition_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Copies the slider value in seconds back to the action as milliseconds.
            m_source.SetPosition();
        }

        private void nudPosition_ValueChanged(object sender, Telerik.Windows.Controls.RadRangeBaseValueChangedEventArgs e)
        {
        }
    }
}
