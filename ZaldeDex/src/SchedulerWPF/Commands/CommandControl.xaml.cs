/*
 * Hosts one child editor per scheduler command type and switches between them. Init registers a
 * view class for each command value, picks the default view, and names "SchedCmd" as the variable
 * parameter. Several command values share one editor class.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Wrapper;
using ZaldeDex.Constants;
using ZaldeDex.Entities;

namespace ZaldeDex.SchedulerWPF.Commands
{
    public partial class CommandControl : DbWpfVariableView
    {
        #region .ctor

        public CommandControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Overrides
        
        public override void Init()
        {
            base.Init();

            // Child editors read ActionId through this control, so it must be provided before any
            // of them initialise.
            AddProvidedParFromParent("ActionId");

            AddView(ELLELIX_SRVT_SEQUENCES_ACTIONS.Cmd.ValueType.PLAY, typeof(PlayCommandControl));
            AddView(ELLELIX_SRVT_SEQUENCES_ACTIONS.Cmd.ValueType.SET_BAL, typeof(BalanceCommandControl));
            AddView(ELLELIX_SRVT_SEQUENCES_ACTIONS.Cmd.ValueType.SET_POS, typeof(PositionCommandControl));
            AddView(ELLELIX_SRVT_SEQUENCES_ACTIONS.Cmd.ValueType.SET_VOL, typeof(VolumeCommandControl));
            AddView(ELLELIX_SRVT_SEQUENCES_ACTIONS.Cmd.ValueType.ACTIVATE_SESSION, typeof(ActivateSessionCommandControl));
            // Activate and deactivate use the same editor.
            AddView(ELLELIX_SRVT_SEQUENCES_ACTIONS.Cmd.ValueType.DEACTIVATE_SESSION, typeof(ActivateSessionCommandControl));
            // PAUSE, STOP, NEXT, PREV and NONE all map to BasicCommandControl.
            AddView(ELLELIX_SRVT_SEQUENCES_ACTIONS.Cmd.ValueType.PAUSE, typeof(BasicCommandControl));
            AddView(ELLELIX_SRVT_SEQUENCES_ACTIONS.Cmd.ValueType.STOP, typeof(BasicCommandControl));
            AddView(ELLELIX_SRVT_SEQUENCES_ACTIONS.Cmd.ValueType.NEXT, typeof(BasicCommandControl));
            AddView(ELLELIX_SRVT_SEQUENCES_ACTIONS.Cmd.ValueType.PREV, typeof(BasicCommandControl));
            AddView(ELLELIX_SRVT_SEQUENCES_ACTIONS.Cmd.ValueType.NONE, typeof(BasicCommandControl));
            // Called only after every AddView, so the default is chosen from the complete set.
            SetDefaultView();

            SetVariablePar("SchedCmd");
        }

        #endregion
    }
}
