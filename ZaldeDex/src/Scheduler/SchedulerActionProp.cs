/*
 * User control that edits one scheduled action: it hosts a child view, declares the action and
 * task parameters it needs, and hands its time controls to a DbAssignSchedulerAction that fills
 * and watches them. Enabling or disabling the control shows or hides its child controls.
 */
namespace ZaldeDex.Scheduler
{
    using System;
    using System.Data;
    using System.Windows.Forms;

    using ZaldeDex.Sources;
    using ZaldeDex.Sessions;
    using Wrapper;

    public partial class SchedulerActionProp : NetSpkBasicView
    {
        private DbAssignSchedulerAction m_schedActionAssign;

        public SchedulerActionProp()
        {
            InitializeComponent();

            AddChildView(schedulerActionsVarProp1);

            // Clears the designer text until an action is loaded.
            cCommand.Text = string.Empty;
        }

        public override void Init()
        {
            base.Init();
            
            AddProvidedParFromParent(new string[] { "ActionId,Action,SessionId" });

            // The action row is selected through the ActionId parameter and the task row through
            // TaskId; both indexes go to the assignment.
            int _schedActionPar = AddNeededPar("ELLELIX_SRVT_SEQUENCES_ACTIONS", string.Empty, string.Empty, "ActionId=Par(ActionId)", "");
            int _schedTaskPar = AddNeededPar("SCHED_TASKS", "Par(TaskId)", "", "Id=Par(TaskId)", "");

            m_schedActionAssign = new DbAssignSchedulerAction(this
                , cAbsoluteTime
                , cCommand
                , cHourDelta
                , cMinuteDelta
                , cSecondDelta
                , label2
                , _schedActionPar
                , _schedTaskPar);

            AddAssign(m_schedActionAssign);
        }

        private void numericUpDown_Enter(object sender, EventArgs e)
        {
            NumericUpDown daNud = sender as NumericUpDown;
            // Selects the whole text so that typing replaces the value.
            daNud.Select(0, daNud.Text.Length);
        }

        private void SchedulerActionProp_EnabledChanged(object sender, EventArgs e)
        {
            // When SetData disables the view after a load error, every direct child control is
            // hidden too.
            ControlsVisible = Enabled;
        }

        /// <summary>
        /// The getter reports Enabled, not child visibility; the setter gives each direct child the
        /// same visibility.
        /// </summary>
        private bool ControlsVisible
        {
            get
            {
                return Enabled;
            }
            set
            {
                foreach (Control c in Controls)
                {
                    c.Visible = value;
                }
            }
        }
    }
}
