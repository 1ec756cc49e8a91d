/*
 * Builds the property panel for one offline action and connects it to the data its parent view
 * supplies. The constructor creates and lays out the controls and registers the schedule control
 * as a child view. Init then declares the tables it needs, filtered by the parent's ActionId, and
 * hands the controls to two assigners that move values between those rows and the controls. Init
 * uses the controls made in the constructor, so it has to run after the constructor.
 */
using System.Drawing;
using System.Windows.Forms;
using AdminAPI.Misc.Scheduler;
using CommonUtils;
using Wrapper;
using ElleLix = ZaldeDex.Common.Ellelix;

namespace ZaldeDex.Offline
{
    /// <summary>
    /// Properties of the offline action selected in the list (ActionId / TaskId from the parent):
    /// its name, "scheduled" flag, command and parameter (grid), schedule (the task's SCHED_TASKS
    /// row) and the speakers it is stored on (checked list). The rules are AssignActionsWithSpeakers'.
    /// </summary>
    public class OfflineProp : NetSpkBasicView
    {
        private Label m_Name;
        private CheckBox m_Scheduled;
        private FastDataGrid m_Grid;
        private ListView m_Speakers;
        private Sched m_Sched;
        private CommandPar m_CommandPar = new CommandPar();

        public OfflineProp()
        {
            // The Top-docked controls are added in the reverse of their on-screen order. WinForms
            // docks the last-added control first, so m_Name ends up at the very top, followed by
            // the checkbox, the grid and the schedule. The Fill list, added first, takes whatever
            // space is left.
            SuspendLayout();
            m_Name = new Label { Dock = DockStyle.Top, Height = 20, Font = new Font(Font, FontStyle.Bold), Name = "lblName" };
            m_Scheduled = new CheckBox { Dock = DockStyle.Top, Height = 22, Tag = "OFFLINE_ACTION_SCHEDULED", Text = "OFFLINE_ACTION_SCHEDULED", Name = "chbScheduled" };
            m_Grid = new FastDataGrid { Dock = DockStyle.Top, Height = 48, Name = "gridCommand" };
            m_Sched = new Sched { Dock = DockStyle.Top, Height = 60, Name = "sched" };
            m_Speakers = new ListView { Dock = DockStyle.Fill, View = View.List, CheckBoxes = true, Name = "lvSpeakers" };
            Controls.Add(m_Speakers);
            Controls.Add(m_Sched);
            Controls.Add(m_Grid);
            Controls.Add(m_Scheduled);
            Controls.Add(m_Name);
            AddChildView(m_Sched);
            // Passing false leaves the layout pending until the next layout pass instead of
            // forcing one now.
            ResumeLayout(false);
        }

        public override void Init()
        {
            base.Init();
            // The filters below refer to Par(ActionId), which is the parameter taken over from the
            // parent here.
            AddProvidedParFromParent("ActionId", "TaskId");

            // Each AddNeededPar call returns an index that later calls use to refer to that table.
            // Only the actions table and the action-to-speaker table are filtered by the current
            // ActionId; the speakers and play lists tables are requested with empty filters.
            int actions = AddNeededPar(ElleLix.ELLELIX_SRVT_OFFLINE_ACTIONS.TableName, "Par(ActionId)", "");
            int speakers = AddNeededPar("ELLELIX_SRVT_SPEAKERS", "", "");
            int actionsSpeakers = AddNeededPar("ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS", "", "", ElleLix.ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS.ActionId + "=Par(ActionId)", "");
            int playLists = AddNeededPar("ELLELIX_SEST_PLAY_LISTS", "", "");

            DbAssignFastDataGrid grid = new DbAssignFastDataGrid(this, m_Grid, null, actions);
            // The command-and-parameter columns are added to the grid, which is bound to the
            // actions table. The play lists table index is passed along with it.
            m_CommandPar.AddToFastDataGrid(grid, playLists);
            AddAssign(grid);

            // This assigner receives all three table indices and every control, including the grid
            // assigner. That lets it apply its rules across the name, the flag, the grid, the
            // schedule and the speaker checks.
            AddAssign(new AssignActionsWithSpeakers(this, actions, speakers, actionsSpeakers, m_Name, m_Scheduled, m_Speakers, grid, m_Sched));
            // Runs after all controls and assigners are in place.
            National.SetTexts(this);
        }
    }
}
