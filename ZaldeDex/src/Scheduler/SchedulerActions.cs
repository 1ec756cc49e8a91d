/*
 * A scheduler view that shows the actions of one task on a time-ruled container and lets the user
 * delete and zoom them. Init declares the data sets it needs. They are keyed by a TaskId that
 * comes from the parent view. Init passes their indices, along with the image list, session list
 * and actions object, to a DbAssignSchedulerContainer that fills schedulerContainer1. Selection
 * changes and completed deletions both re-run the context link switch, so the delete link's
 * enabled state follows the selected action. ImageList, SessionList and Actions are read when Init
 * runs, so only values set before it reach the container.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CommonUtils;

using Wrapper;
using CommonAppAPI;
using ZaldeDex.ContextLinks;


namespace ZaldeDex.Scheduler
{
    public partial class SchedulerActions : NetSpkBasicView
    {
        DbAssignSchedulerContainer m_schedAssign;
        SessionList m_sessionList;
        Actions m_actions;
        ImageList m_imageList;

        public Actions Actions
        {
            set
            {
                m_actions = value;
                // Gives the Actions object this view's delete routine, so deletes started through
                // it take the same path as the context link. Assigning a new Actions object
                // rebinds it.
                m_actions.DeleteSchedulerAction = DeleteSchedulerAction;
            }
        }

        public SessionList SessionList
        {
            set
            {
                m_sessionList = value;
            }
        }

        public void SetData()
        {
            // Does nothing until Init has created the assign object.
            if (m_schedAssign != null)
                m_schedAssign.SetData(null);
        }
       
        public SchedulerActions()
        {
            InitializeComponent();
            ContextLinks.SetContextLinks += SchedulerActions_SetContextLinks;
            AlwaysReload = true;
        }


        public ImageList ImageList
        {
            get
            {
                return m_imageList;
            }
            set
            {
                m_imageList = value;
            }
        }


        /// <summary>
        /// Reads as false and ignores writes until Init has created the assign object.
        /// </summary>
        public bool AutoCreateSchedActivation
        {
            get
            {
                if (m_schedAssign == null)
                    return false;

                return m_schedAssign.AutoCreateSchedActivation;
            }
            set
            {
                if (m_schedAssign != null)
                    m_schedAssign.AutoCreateSchedActivation = value;
            }
        }

        public override bool WantsReload(bool reloadAll)
        {
            // The view asks to reload only on a partial reload and skips a reload of everything.
            return !reloadAll;
        }

        public override void  Init()
        {

            base.Init();
            
            // TaskId comes from the parent view and is the key that the SCHED_TASKS request
            // filters on.
            AddProvidedParFromParent(new string[] { "TaskId" });
            

            // Each AddNeededPar returns an index that identifies its data set. The indices are
            // passed by position to the assign object's constructor, so their order there must
            // match its parameters.
            int schedTasks = base.AddNeededPar("SCHED_TASKS", "Par(TaskId)", "", "Id=Par(TaskId)", "");
            int sequences = base.AddNeededPar("ELLELIX_SRVT_SEQUENCES", "", "");
            int sites = base.AddNeededPar("ELLELIX_AXIS_SITES", "", "");
            int schedActions = base.AddNeededPar("ELLELIX_SRVT_SEQUENCES_ACTIONS", "", "");
            int sessions = base.AddNeededPar("ELLELIX_SEST_SESSIONS", "", "");
            int sources = base.AddNeededPar("ELLELIX_SEST_SESSIONS_SOURCES", "", "");
            int playLists = base.AddNeededPar("ELLELIX_SEST_PLAY_LISTS", "", "");
            int sessionMediaSources = base.AddNeededPar("ELLELIX_SEST_PLAY_LISTS_FILES", "", "");
            // Only hardware sources with the record flag set are requested.
            int HWsources = base.AddNeededPar("ELLELIX_SEST_HW_SOURCES", "", "", "Flags_RECORD=true", "");
            int virtualInputs = base.AddNeededPar("ELLELIX_SRVT_VIRTUAL_INPUTS", "", "");
            int virtualInputsUsers = base.AddNeededPar("ELLELIX_SRVT_VIRTUAL_INPUTS_USERS", "", "UserId");
            int users = base.AddNeededPar("ELLELIX_SRVT_USERS", "", "");
            int ports = base.AddNeededPar("ELLELIX_SRVT_PORTS", "", "");
            int mediaSources = base.AddNeededPar("MEDIA_NET_SOURCE", "", "");

            // Gen views are limited to the ARTIST, ALBUM, GENRE, MANUAL and DIR tag types, with
            // three columns, ordered by tag type.
            int genViews = base.AddNeededPar("ELLELIX_SEST_GEN_VIEWS", "", "GenViewId,pName,GenTag_Type", "GenTag_Type='ARTIST' OR GenTag_Type='ALBUM' OR GenTag_Type='GENRE' OR GenTag_Type='MANUAL' OR GenTag_Type='DIR'", "GenTag_Type ASC");
            int genViewFiles = base.AddNeededPar("ELLELIX_SEST_GEN_VIEW_FILES", "", "");

            int axisDevicesSources = base.AddNeededPar("ELLELIX_AXIS_DEV_SOURCES", "", "");
            int axisDevices = base.AddNeededPar("ELLELIX_AXIS_DEVS", "", "");
            
            m_schedAssign = new DbAssignSchedulerContainer(
                this,
                schedulerContainer1, ContextMenuStrip, m_imageList, m_sessionList, m_actions, 
                schedTasks, sequences, schedActions, sessions, sites, sources, playLists, sessionMediaSources, HWsources, virtualInputs, virtualInputsUsers, users, ports, mediaSources, genViews, genViewFiles, axisDevices, axisDevicesSources);


            m_schedAssign.ActionSelectionChanged += m_schedAssign_ActionSelectionChanged;

            m_schedAssign.AutoDeactSessionActionEnabled = true;

            AddAssign(m_schedAssign);

        }

        void m_schedAssign_ActionSelectionChanged(object sender, EventArgs e)
        {
            RefreshLinks();
        }

        public Rectangle GetActiveActionRectangle()
        {
            return schedulerContainer1.GetBB(true);
        }
        public Rectangle GetBBOfControls()
        {
            return schedulerContainer1.GetBBOfControls();
        }

        /// <summary>
        /// Reads the action from the Tag of the container's active control. It returns -1 when no
        /// control is active or the Tag holds no SchedAction, and the delete link's enabled check
        /// tests for exactly that.
        /// </summary>
        public decimal GetSelectedActionId()
        {
            DbAssignSchedulerContainer.SchedAction act = null;
            if(schedulerContainer1.ActiveControl != null)
            {
                act = schedulerContainer1.ActiveControl.Tag as DbAssignSchedulerContainer.SchedAction;
                if (act != null)
                    return act.ActionId;
            }

            return -1;
        }

        public DbAssignSchedulerContainer DbAssign
        {
            get
            {
                return m_schedAssign;
            }
        }

        void DeleteSelectedSchedulerAction()
        {
            // With nothing selected, -1 is passed on to the delete.
            decimal id = GetSelectedActionId();
            DeleteSchedulerAction(id);
           
        }

        /// <summary>
        /// When setActive is true, the given action first becomes the active control. After the
        /// Scheduler finishes the delete, the callback publishes ActionId as -1 inside one
        /// Begin/End bracket, so dependents see a single update, and then refreshes the links.
        /// </summary>
        void DeleteSchedulerAction(decimal actionId, bool setActive=false)
        {
            if(setActive)
                m_schedAssign.SetActiveControl(actionId);
            Scheduler.DeleteSchedulerAction(actionId, delegate(DbXmlTask task)
            {
                base.ProvidedUpdateBegin();
                base.SetProvidedPar("ActionId", -1m);
                base.ProvidedUpdateEnd();
                RefreshLinks();
            });
        }


        void RefreshLinks()
        {
            this.SwitchLinks(0);
        }

        /// <summary>
        /// Registers one link case, numbered 0, for both the view and its context menu. It holds
        /// the delete link, which is enabled only while an action is selected. RefreshLinks
        /// switches to this case.
        /// </summary>
        void SchedulerActions_SetContextLinks()
        {
            CommonUtils.ContextLinks.LinkBoolDelegate enabled = delegate()
            {
                return GetSelectedActionId() > -1;
            };

            CommonUtils.ContextLinks.ContextLinksCollection mediaLibraryLinks = new CommonUtils.ContextLinks.ContextLinksCollection();
            mediaLibraryLinks.Add(new CommonUtils.ContextLinks.LinkDef("SCHED_DELETE_SCHEDULER_ACTION", ZaldeDex.Properties.Resources.context_delete, this.DeleteSelectedSchedulerAction, enabled));

            CommonUtils.ContextLinks.CaseDef[] cases = new CommonUtils.ContextLinks.CaseDef[] {
                        new CommonUtils.ContextLinks.CaseDef(0,mediaLibraryLinks)
                    };

            this.AddLinksSwitch(cases[0]);
            this.AddLinksSwitch(ContextMenuStrip.Items, cases);
        }

        void schedulerContainer1_PreferedMinimumHeightChanged(object sender, ZaldeDex.Common.SchedulerContainer.PreferedMinimumHeightEventArgs e)
        {
            // Sets the minimum height so the container's bottom edge and bottom margin fit. For
            // example, a container at y 32 with height 547 and bottom margin m gives 579 + m.
            this.MinimumSize = new Size(MinimumSize.Width, schedulerContainer1.Height + schedulerContainer1.Location.Y + schedulerContainer1.Margin.Bottom);
        }
        
        #region Zooming
        private int zoomIndex = 0;
        /// <summary>
        /// Zoom factors cycled by ruler double-clicks. The view's minimum width is 1200 pixels
        /// times the factor.
        /// </summary>
        private int[] zoomMap = { 1, 5, 10, 20 };
        int zoom = 1;
        const int minSize = 1200;

        public int[] GetZoomMap()
        {
            return zoomMap;
        }


        public int Zoom
        {
            get
            {
                return zoom;
            }
            set
            {
                SetZoom(value);
            }
        }

        public void SetZoomByIndex(int index)
        { 
            // The index wraps modulo the map length, so index 5 selects factor 5, the same as
            // index 1.
            SetZoom(zoomMap[index%zoomMap.Length]);
        }

        public event EventHandler ZoomChanged;
        public void SetZoom(int zoom)
        {
            // A zero, negative or unchanged factor is ignored, so ZoomChanged fires only on a real
            // change.
            if (zoom <= 0 || this.zoom == zoom)
                return;

            this.zoom = zoom;
            Size minSize = MinimumSize;
            // Factor 10 gives a minimum width of 12000 pixels, and the minimum height is kept. The
            // container then lays out its controls for the new width.
            minSize.Width = SchedulerActions.minSize * zoom;
            MinimumSize = minSize;

            schedulerContainer1.RecomputeControls();
            if (ZoomChanged != null)
                ZoomChanged(this, null);
        }

        void ToggleZoom()
        {
            // zoomIndex starts at 0 and is incremented before use, so successive double-clicks go
            // to factors 5, 10, 20, then back to 1.
            SetZoomByIndex(++zoomIndex);
        }

        #endregion

        private void ruler1_DoubleClick(object sender, EventArgs e)
        {
            ToggleZoom();
        }
    }
}
