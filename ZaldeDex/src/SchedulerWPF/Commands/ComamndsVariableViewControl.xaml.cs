/*
 * Maps each command value to the editor control type shown for it and selects among them using the
 * SchedCmd parameter. ActionId and Action are passed down from the parent, which the editors read.
 * Null is passed as the default view.
 */
using System;
using Wrapper;
using ZaldeDex.Constants;

namespace ZaldeDex.SchedulerWPF.Commands
{
    /// <summary>
    /// Interaction logic for ComamndsVariableViewControl.xaml
    /// </summary>
    public partial class ComamndsVariableViewControl : DbWpfVariableView
    {           
        public ComamndsVariableViewControl()
        {
            InitializeComponent();
        }

        public override void Init()
        {
            base.Init();
            InitializeCommandsControls();            
        }

        private void InitializeCommandsControls()
        {
            AddView(ELLELIX_SRVT_SEQUENCES_ACTIONS.Cmd.ValueType.PLAY, typeof(PlayCommandControl));                        
            AddView(ELLELIX_SRVT_SEQUENCES_ACTIONS.Cmd.ValueType.SET_BAL, typeof(BalanceCommandControl));
            AddView(ELLELIX_SRVT_SEQUENCES_ACTIONS.Cmd.ValueType.SET_POS, typeof(PositionCommandControl));
            AddView(ELLELIX_SRVT_SEQUENCES_ACTIONS.Cmd.ValueType.SET_VOL, typeof(VolumeCommandControl));
            AddView(ELLELIX_SRVT_SEQUENCES_ACTIONS.Cmd.ValueType.ACTIVATE_SESSION, typeof(ActivateSessionCommandControl));
            // The activate and deactivate commands share one editor; its type list separates
            // Activate, Deactivate and Keep.
            AddView(ELLELIX_SRVT_SEQUENCES_ACTIONS.Cmd.ValueType.DEACTIVATE_SESSION, typeof(ActivateSessionCommandControl));

            SetDefaultView(null);
            AddProvidedParFromParent("ActionId", "Action");
            SetVariablePar("SchedCmd");
        }        
    }
}
