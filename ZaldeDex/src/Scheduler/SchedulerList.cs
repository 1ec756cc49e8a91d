using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using CommonUtils;
using CommonUtils.ContextLinks;
using Wrapper;
using ZaldeDex.ContextLinks;

namespace ZaldeDex.Scheduler
{
    /// <summary>
    /// List of the scheduled tasks (SCHED_TASKS of type NETSPK_CTRL_SCHEDULER_CMD) of the day chosen
    /// in the month calendar, or of all tasks (ListAllEvents). The selected task is provided as
    /// TaskId / SchedulerId / Sched to the child views. Its links create a scheduler (a task run once
    /// on the chosen day), copy the selected one or delete it.
    /// </summary>
    public class SchedulerList : NetSpkBasicView
    {
        private ListView m_ListView;
        private DbAssignSchedulerList m_Assign;
        private ContextMenuStrip m_SharedContextMenu;
        private bool m_ListAllEvents;

        public SchedulerList()
        {
            m_ListView = new ListView();
            m_ListView.Dock = DockStyle.Fill;
            m_ListView.View = View.List;
            m_ListView.MultiSelect = false;
            m_ListView.HideSelection = false;
            m_ListView.FullRowSelect = true;
            m_ListView.Name = "listView1";
            Controls.Add(m_ListView);
            ContextLinks.SetContextLinks += SchedulerList_SetContextLinks;
        }

        /// <summary>
        /// The task list; its items hold the SCHED_TASKS rows in Tag.
        /// </summary>
        public ListView ListView
        {
            get { return m_ListView; }
        }

        /// <summary>
        /// Lists every task instead of only those of the day chosen in the calendar.
        /// </summary>
        public bool ListAllEvents
        {
            get { return m_ListAllEvents; }
            set
            {
                m_ListAllEvents = value;
                if (m_Assign != null)
                    m_Assign.ListAllEvents = value;
            }
        }

        /// <summary>
        /// The context menu of the whole scheduler screen; the list's links are added to it.
        /// </summary>
        public ContextMenuStrip SharedContextMenu
        {
            get { return m_SharedContextMenu; }
            set
            {
                m_SharedContextMenu = value;
                if (value != null)
                    m_ListView.ContextMenuStrip = value;
            }
        }

        public override void Init()
        {
            base.Init();
            AddProvidedParFromParent(new string[] { "TaskIds", "SelectedDate" });

            int schedTasks = AddNeededPar("SCHED_TASKS", string.Empty, string.Empty, "Type='NETSPK_CTRL_SCHEDULER_CMD'", string.Empty);
            int sequences = AddNeededPar("ELLELIX_SRVT_SEQUENCES", string.Empty, string.Empty);

            m_Assign = new DbAssignSchedulerList(this, m_ListView, m_SharedContextMenu ?? ContextMenuStrip, m_ListAllEvents, schedTasks, sequences);
            m_Assign.SetDataOccured += delegate { this.SwitchLinks(0); };
            AddAssign(m_Assign);
        }

        DataRow SelectedTask
        {
            get
            {
                if (m_ListView.SelectedItems.Count == 0)
                    return null;
                return m_ListView.SelectedItems[0].Tag as DataRow;
            }
        }

        string SelectedName
        {
            get { return m_ListView.SelectedItems.Count == 0 ? string.Empty : m_ListView.SelectedItems[0].Text; }
        }

        void SchedulerList_SetContextLinks()
        {
            LinkBoolDelegate selected = delegate () { return SelectedTask != null; };

            ContextLinksCollection links = new ContextLinksCollection();
            links.Add(new LinkDef("SCHED_CREATE_SCHEDULER", ZaldeDex.Properties.Resources.context_add, CreateScheduler));
            links.Add(new LinkDef("SCHED_COPY_SCHEDULER", ZaldeDex.Properties.Resources.context_add, CopyScheduler, selected));
            links.Add(new LinkDef("SCHED_DELETE_SCHEDULER", ZaldeDex.Properties.Resources.context_delete, DeleteScheduler, selected));

            CaseDef[] cases = new CaseDef[] { new CaseDef(0, links) };
            this.AddLinksSwitch(cases[0]);
            if (m_SharedContextMenu != null)
                this.AddLinksSwitch(m_SharedContextMenu.Items, cases);
            m_ListView.SelectedIndexChanged += delegate { this.SwitchLinks(0); };
        }

        /// <summary>
        /// Asks for a name and creates a scheduler run once on the day chosen in the calendar, at
        /// the current time of day.
        /// </summary>
        void CreateScheduler()
        {
            DbStdName dlg = new DbStdName();
            dlg.SelectTextWhenDoubleClick = true;
            if (dlg.ShowDialog(false, National.GetText("SCHED_CREATE_SCHEDULER")) != DialogResult.OK || dlg.textBox1.Text.Trim().Length == 0)
                return;

            object par = GetProvidedPar("SelectedDate");
            DateTime day = par is DateTime ? ((DateTime)par).Date : DateTime.Today;
            DateTime start = day + DateTime.Now.TimeOfDay;
            Scheduler.CreateScheduler(dlg.textBox1.Text.Trim(), start, null);
        }

        void CopyScheduler()
        {
            DataRow task = SelectedTask;
            if (task == null)
                return;
            string name = String.Format("{0} {1}", National.GetText("SCHED_COPY_OF"), SelectedName);
            Scheduler.CopyScheduler(name, null, (decimal)task[SCHTIndices.Reference]);
        }

        void DeleteScheduler()
        {
            DataRow task = SelectedTask;
            if (task == null)
                return;
            Scheduler.DeleteScheduler((decimal)task[SCHTIndices.Reference], delegate (DbXmlTask t)
            {
                m_Assign.UnselectEvent();
            });
        }
    }
}
