/*
 * Binds database views of scheduler tasks, scheduler actions, sessions, sites and their sources to
 * a SchedulerContainer timeline. Each stored action becomes a SchedulerControl placed at its
 * millisecond offset from the scheduler task's start time. SetData does one of two things: it
 * rebuilds everything (lookup dictionaries, one section per selected session or site with paired
 * slots, and all controls), or it routes a single changed row through static dispatch tables to
 * update, add or remove one control. Dropping a command name on a slot creates a new action
 * through Scheduler, and moving a control writes its new offset back into the action row through
 * SchedAction. The container's Tag holds the current task row, which every time calculation reads
 * as the base time, and the static instance field exposes the most recently built binder's
 * dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Data;

using System.Windows.Forms;
using System.Drawing;

using Wrapper;

using ZaldeDex.Common;
using ZaldeDex.Sessions;
using ZaldeDex.Sources;

using CommonUtils;
using Utils = ZaldeDex.Common.Utils;
using FileList = ZaldeDex.Sources.FileList;

namespace ZaldeDex.Scheduler
{	
	/// <summary>
	/// DbAssignSchedulerContainer class
	/// </summary>
	public class DbAssignSchedulerContainer: DbAssignCommon
	{
        /// <summary>
        /// The timeline being filled. Its Tag holds the current scheduler task row, and handlers
        /// and CreateControl cast it to DataRow to get the base time, so a full SetData must have
        /// set it before they run.
        /// </summary>
        SchedulerContainer m_container;
        /// <summary>
        /// Menu attached to the container. When the constructor receives null, the container's
        /// existing menu is kept.
        /// </summary>
        ContextMenuStrip m_contextMenuStrip;
        /// <summary>
        /// When this list holds at least 11 images, each control shows the image whose index equals
        /// its command's enum value.
        /// </summary>
        ImageList m_imageList;

        /// <summary>
        /// Decides which sessions and sites get sections and controls. A change of its selection
        /// forces a full rebuild.
        /// </summary>
        SessionList m_sessionList;
        /// <summary>
        /// Receives the lookup tables and the per-session action map after each rebuild, and change
        /// notices for single action rows.
        /// </summary>
        Actions m_actions;

		/// <summary>
		/// Parameter ids returned by AddPar in the constructor. SetData hands each one back to
		/// GetPar to fetch the matching bound view.
		/// </summary>
		int m_schedTasksPar;
		int m_schedPar;
        int m_schedActionsPar;
        int m_sessPar;
        int m_sitesPar;
		int m_sessSrcsPar;
		int m_playlistPar;
        int m_playlistFilesPar;
        int m_hwPar;
        int m_virtualInputPar;
        int m_virtualInputUsersPar;
        int m_userPar;
        int m_portPar;
        int m_radioPar;
        int m_genPar;
        int m_genViewFilesPar;        
        int m_siteDevsPar;
        int m_siteDevSourcesPar;

        
        /// <summary>
        /// True only while m_sessionList_SelectionChanged runs SetData, so the rebuild is not
        /// skipped even when no bound view changed.
        /// </summary>
        bool m_SessionListChanged;

        /// <summary>
        /// Slot id of a section's own session row. Every section gets slots +0.5 and -0.5 before
        /// any source slots. Controls for session-level commands and for source enable or disable
        /// are placed on +0.5.
        /// </summary>
        static decimal sessionSlotId = new decimal(0.5);
        /// <summary>
        /// The last constructed binder. The static GetDictionary reads its dictionaries.
        /// </summary>
        static DbAssignSchedulerContainer instance = null;

        /// <summary>
        /// Handlers for rows of the scheduler task table. SetData picks them by (int)e.m_Type, so
        /// their order must follow the numeric values of the event type. A null entry leaves that
        /// type unhandled.
        /// </summary>
        static Action<DbAssignSchedulerContainer, DataRow>[] setDataSchedFunctions = new Action<DbAssignSchedulerContainer, DataRow>[]{ 
            SchedulerChanged,
            SchedulerInserted,
            SchedulerRemoved,
            null
        };

        /// <summary>
        /// The same dispatch for rows of the scheduler action table. The last two entries both
        /// remove the action's control.
        /// </summary>
        static Action<DbAssignSchedulerContainer, DataRow>[] setDataSchedActionsFunctions = new Action<DbAssignSchedulerContainer, DataRow>[]{
            SchedulerActionChanged,
            SchedulerActionInserted,
            SchedulerActionRemoved,
            SchedulerActionRemoved
        };

        

        /// <summary>
        /// Ruler span measured from midnight of the scheduler day: 25 hours, so a task on any day
        /// gets a timeline ending at 01:00 of the following day.
        /// </summary>
        static readonly TimeSpan defaultContainerSpan = new TimeSpan(25, 0, 0);

        private const int rulerHeight = 20;
        
        private const int containerHeight = 200; 
       
        private const int margin = 3;

        /// <summary>
        /// Action of the active control, changed only through the SelectedAction setter so the view
        /// and listeners stay in step.
        /// </summary>
        SchedAction selectedAction;

        /// <summary>
        /// Reversible frame drawn while dragging over a slot. ir holds the screen rectangle
        /// currently drawn, or Rectangle.Empty when none is drawn, which tells ClearFrame whether
        /// there is anything to erase.
        /// </summary>
        FrameStyle irStyle = FrameStyle.Dashed;
        Rectangle ir = Rectangle.Empty;

        Color irColor = Color.Black;

		/// <summary>
		/// Static, so FillIndices resolves the column indices only once for all instances, from the
		/// views of the first rebuild.
		/// </summary>
		static bool indicesNotFilled = true;

        /// <summary>
        /// Minimum control width in pixels. For non-PLAY controls it is added to the caption width.
        /// </summary>
        const int minimumSizePlayAction = 32;

        /// <summary>
        /// While false, UpdateDeactivateSessionAction leaves every deactivation action where it is.
        /// </summary>
        bool autoDeactSessionActionEnabled = false;

        /// <summary>
        /// Session sources keyed by the session source id (the SourceId column). SetData rebuilds
        /// them on each full pass.
        /// </summary>
        Dictionary<decimal, DbSessionSrc> sources;
        /// <summary>
        /// Playlists keyed by playlist id, each with its file rows.
        /// </summary>
        Dictionary<decimal, DbPlaylist> playlists;
        /// <summary>
        /// Generated views keyed by view id, each with its file rows.
        /// </summary>
        Dictionary<decimal, DbGenView> genViews;

        /// <summary>
        /// Sections keyed by session id, with site ids offset by 1000000. Only selected sessions
        /// and sites are present.
        /// </summary>
        Dictionary<decimal, SchedulerContainer.Section> sections;
        /// <summary>
        /// Controls keyed by action id. This map is what GetSchedulerActions walks and what change
        /// handlers look up.
        /// </summary>
        Dictionary<decimal, SchedulerControl> schedControls;
        /// <summary>
        /// Controls per section id, for every session and site, selected or not. A PLAY control
        /// uses this list to find STOP and PAUSE actions that shorten it.
        /// </summary>
        Dictionary<decimal, LinkedList<Control>> slotControls;
        /// <summary>
        /// Source ids per session id, in view order. A session missing here has no resolved
        /// sources, and DragOver refuses any drop onto it.
        /// </summary>
        Dictionary<decimal, LinkedList<decimal>> sourceIds;

        /// <summary>
        /// Row of the scheduler sequence whose SequenceId matches the current task's Reference.
        /// </summary>
        DataRow schedulerRow;

        /// <summary>
        /// Deactivation action per session id. A later DEACTIVATE_SESSION action for the same
        /// session replaces the earlier one.
        /// </summary>
        Dictionary<decimal, SchedAction> deactivateSessionDict;
        /// <summary>
        /// Display name of each resolved session source, keyed like sources, passed to m_actions.
        /// </summary>
        Dictionary<decimal, string> sourceNames;
        /// <summary>
        /// Raw type string of each resolved session source, keyed like sources, passed to
        /// m_actions.
        /// </summary>
        Dictionary<decimal, string> sourceTypes;

        /// <summary>
        /// Views seen by the previous full SetData. CompareTables checks the fresh views against
        /// these to skip rebuilds when nothing changed.
        /// </summary>
        DataView _schedTasksDv;
        DataView _schedDv;
        DataView _schedActionsDv;
        DataView _sessDv;
        DataView _sitesDv;
        DataView _sessSrcsDv;
        DataView _mp3Dv;
        DataView _mp3FilesDv;
        DataView _genViewDv;
        DataView _genViewFilesDv;
        DataView _hwDv;
        DataView _virtualInputDv;
        DataView _virtualInputUsersDv;
        DataView _userDv;
        DataView _portDv;
        DataView _radioDv;
        DataView _siteDevsDv;
        DataView _siteDevSourcesDv;

        /// <summary>
        /// Raised at the end of SetData with the event it handled, except when SetData returns
        /// early.
        /// </summary>
        public event EventHandler<DbAssignSchedulerContainerEventArgs> DataSetOccured;
        /// <summary>
        /// Raised after OnActionSelectionChanged whenever the selected action changes to a
        /// different reference.
        /// </summary>
        public event EventHandler ActionSelectionChanged;

        /// <summary>
        /// Number of low bits that GetHash reserves for the row id.
        /// </summary>
        const byte bitshift = 16;

        /// <summary>
        /// Hashes of the two table names that SetData dispatches single-row changes on. They are
        /// compared against e.m_Row.Table.TableName.GetHashCode().
        /// </summary>
        readonly int schedTasksHash = "SCHED_TASKS".GetHashCode(), schedActionsHash = "ELLELIX_SRVT_SEQUENCES_ACTIONS".GetHashCode();

        /// <summary>
        /// Carries the SetDataEvent that SetData handled. It is null for a rebuild started by a
        /// session selection change.
        /// </summary>
        public class DbAssignSchedulerContainerEventArgs : EventArgs
        {
            public SetDataEvent setData;

            public DbAssignSchedulerContainerEventArgs(SetDataEvent setData)
            {
                this.setData = setData;
            }
        }


        /// <summary>
        /// Hooks container and session list events, then registers each bound view with AddPar
        /// together with the columns this class reads from it. The returned ids are what SetData
        /// later passes to GetPar. No data is loaded here: the container stays empty until the
        /// first SetData.
        /// </summary>
        public DbAssignSchedulerContainer(DbBasicView view, SchedulerContainer container, ContextMenuStrip contextMenuStrip,
            ImageList imageList, SessionList sessionList, Actions actions, int schedTasksPar, int schedPar, int schedActionsPar, int sessPar, int sitesPar, 
            int sessSrcsPar, int playlistPar, int mp3playlistFilesPar, int hwPar, int virtualInputPar, int virtualInputUserPar, int userPar, 
            int portPar, int radioPar, int genPar, int genViewFilesPar, int siteDevsPar, int siteDevSourcesPar) :
            base(view)
        {
            // Set first, so GetDictionary already points at this binder.
            instance = this;

            this.m_container = container;
            this.m_imageList = imageList;

            this.m_sessionList = sessionList;
            this.m_sessionList.SelectionChanged += new SessionList.SelectionChangedDelegate(m_sessionList_SelectionChanged);

            this.m_actions = actions;

            // A missing container throws ArgumentNullException, but only after the session list
            // handler has been attached.
            if (m_container == null)
            {
                throw new ArgumentNullException();
            }

            // When null is passed, the menu the container already has is reused.
            this.m_contextMenuStrip = contextMenuStrip ?? this.m_container.ContextMenuStrip;

            // DragOver draws the target frame and sets the effect that DragDrop later checks.
            // DragLeave erases the frame.
            this.m_container.DragOver += new DragEventHandler(container_DragOver);
            this.m_container.DragDrop += new DragEventHandler(container_DragDrop);
            this.m_container.DragLeave += new EventHandler(container_DragLeave);

            // Activation drives SelectedAction. The recompute hook lets PLAY controls be
            // shortened, and interval changes write a moved control's offset back to its row.
            this.m_container.ControlActivated += new EventHandler<SchedulerContainer.ActivateControlArgs>(container_ControlActivated);
            this.m_container.RecomputeControlOccured += new EventHandler<SchedulerContainer.RecomputeControlOccuredArgs>(container_RecomputeControlOccured);

            // Pointer movement only moves the ruler guideline. Leaving the container removes it.
            this.m_container.MouseMove += new MouseEventHandler(container_MouseMove);
            this.m_container.MouseLeave += new EventHandler(container_MouseLeave);

            this.m_container.ContextMenuStrip = this.m_contextMenuStrip;
            this.m_container.ControlIntervalChanged += new EventHandler<SchedulerContainer.SchedulerControlArgs>(container_ControlIntervalChanged);


            // Task rows: Reference names the scheduler sequence, and Year, Month, Day, Hour and
            // Min form the base time read by GetDateTimeFromSchedTaskRow.
            this.m_schedTasksPar = AddPar(schedTasksPar, true,
				new DbAssignColumn("Id", typeof(decimal)),
                new DbAssignColumn("Type", typeof(string)),
				new DbAssignColumn("Name", typeof(string)),
				new DbAssignColumn("Reference", typeof(decimal)),
				new DbAssignColumn("Sched", typeof(string)),
				new DbAssignColumn("Hour", typeof(decimal)),
				new DbAssignColumn("Min", typeof(decimal)),
				new DbAssignColumn("Year", typeof(decimal)),
				new DbAssignColumn("Month", typeof(decimal)),
                new DbAssignColumn("Day", typeof(decimal))
			);

			this.m_schedPar = AddPar(schedPar, true, 
				new DbAssignColumn("SequenceId", typeof(decimal)),
				new DbAssignColumn("pName", typeof(string))
			);

            // Action rows as SchedAction.Data reads them: CmdPar1 holds the session or site id,
            // CmdPar2 the source id, and Delta the offset in milliseconds from the task start.
            this.m_schedActionsPar = AddPar(schedActionsPar, true,
				new DbAssignColumn("SequenceId", typeof(decimal)),
				new DbAssignColumn("ActionId", typeof(decimal)),
				new DbAssignColumn("Delta", typeof(decimal)),
				new DbAssignColumn("Cmd", typeof(string)),
				new DbAssignColumn("CmdPar1", typeof(decimal)),
				new DbAssignColumn("CmdPar2", typeof(decimal)),
				new DbAssignColumn("CmdPar3", typeof(decimal)),
				new DbAssignColumn("CmdPar4", typeof(decimal))
			);

			this.m_sessPar = AddPar(sessPar, true,
				new DbAssignColumn("SessionId", typeof(decimal)),
				new DbAssignColumn("pName", typeof(string))
			);

            this.m_sitesPar = AddPar(sitesPar, true,
                new DbAssignColumn("Id", typeof(decimal)),
                new DbAssignColumn("Name", typeof(string))
            );

            // SourceId is the session source id that keys sources. Id is the id of the underlying
            // playlist, generated view or device row, matched according to Type.
            this.m_sessSrcsPar = AddPar(sessSrcsPar, true,
				new DbAssignColumn("SessionId", typeof(decimal)),
				new DbAssignColumn("SourceId", typeof(decimal)),
				new DbAssignColumn("Id", typeof(decimal)),
				new DbAssignColumn("Type", typeof(string))
			);

			this.m_playlistPar = AddPar(playlistPar, true, 
				new DbAssignColumn("PlayListId", typeof(decimal)),
				new DbAssignColumn("pName", typeof(string))
			);

            this.m_playlistFilesPar = AddPar(mp3playlistFilesPar, true, 
                new DbAssignColumn("PlayListId", typeof(decimal)),
				new DbAssignColumn("FileId", typeof(decimal)),
                new DbAssignColumn("Priority", typeof(decimal)),
				new DbAssignColumn("pFileName", typeof(string))
			);

            // Hardware inputs, virtual inputs, users, ports and radios are keyed in SetData by
            // GetHash over their first column, so that column must hold the id.
            this.m_hwPar = AddPar(hwPar, true,
				new DbAssignColumn("HwSourceId", typeof(decimal)),
				new DbAssignColumn("pName", typeof(string)),
                new DbAssignColumn("Flags_RECORD", typeof(bool))
			);

            this.m_virtualInputPar = AddPar(virtualInputPar, true,
				new DbAssignColumn("VirtualInputId", typeof(decimal)),
				new DbAssignColumn("pName", typeof(string))
			);

            this.m_virtualInputUsersPar = AddPar(virtualInputUserPar, true,
				new DbAssignColumn("VirtualInputId", typeof(decimal)),
				new DbAssignColumn("UserId", typeof(decimal))
			);

            this.m_userPar = AddPar(userPar, true,
				new DbAssignColumn("UserId", typeof(decimal)),
				new DbAssignColumn("pName", typeof(string))
			);

            this.m_portPar = AddPar(portPar, true,
				new DbAssignColumn("PortId", typeof(decimal)),
				new DbAssignColumn("pName", typeof(string))
			);

            this.m_radioPar = AddPar(radioPar, true,
				new DbAssignColumn("Id", typeof(decimal)),
				new DbAssignColumn("Key_Name", typeof(string))
			);

            this.m_genPar = AddPar(genPar, true,
                new DbAssignColumn("GenViewId", typeof(decimal)),
                new DbAssignColumn("pName", typeof(string)),
                new DbAssignColumn("GenTag_Type", typeof(string))
            );

            // File rows of generated views. SetData groups them under their view.
            this.m_genViewFilesPar = AddPar(genViewFilesPar, true,
                new DbAssignColumn("pDescription", typeof(string)),
                new DbAssignColumn("Duration", typeof(decimal))
            );

            // Device sources, matched to their device by DevId once SetData sorts this view.
            this.m_siteDevSourcesPar = AddPar(siteDevSourcesPar, true,
                new DbAssignColumn("DevId", typeof(decimal)),
                new DbAssignColumn("Name", typeof(string))
            );

            // Site devices, grouped by SiteId into one source list per site.
            this.m_siteDevsPar = AddPar(siteDevsPar, true,
                new DbAssignColumn("SiteId", typeof(decimal)),
                new DbAssignColumn("Name", typeof(string))
            );
        }

        /// <summary>
        /// Raises the flag only for the length of the call, so the null-event rebuild in SetData
        /// runs even when CompareTables finds no changed view.
        /// </summary>
        private void m_sessionList_SelectionChanged()
        {
            m_SessionListChanged = true;
            SetData(null);
            m_SessionListChanged = false;
        }

        /// <summary>
        /// Reads the current version of the row.
        /// </summary>
        internal static DateTime GetDateTimeFromSchedTaskRow(DataRow dr)
        {
            return GetDateTimeFromSchedTaskRow(dr, DataRowVersion.Current);
        }

        /// <summary>
        /// Builds a date and time from the Year, Month, Day, Hour and Min decimals of a task row.
        /// If those do not form a valid date (for example Year 0), the DateTime constructor throws,
        /// and the hour and minute are kept on the OLE Automation base date from
        /// DateTime.FromOADate(0). This way a time-only task still gives a base time. The version
        /// argument lets SchedulerChanged read the Original values. A DBNull in any of these
        /// columns fails the cast.
        /// </summary>
        internal static DateTime GetDateTimeFromSchedTaskRow(DataRow dr, DataRowVersion version)
        {
            int hour = (int)(decimal)dr[SCHTIndices.Hour, version];
            int min = (int)(decimal)dr[SCHTIndices.Min, version];
            int year = (int)(decimal)dr[SCHTIndices.Year, version]; ;
            int month = (int)(decimal)dr[SCHTIndices.Month, version];
            int day = (int)(decimal)dr[SCHTIndices.Day, version];

            try
            {
                return new DateTime(year, month, day, hour, min, 0);
            }
            catch
            {
                return DateTime.FromOADate(0).Date + new TimeSpan(hour, min, 0);
            }          
        }

        /// <summary>
        /// Inverse of GetDateTimeFromSchedTaskRow on the current version. Seconds and smaller parts
        /// of dateTime are not stored.
        /// </summary>
        private static void SetDateTimeToSchedTaskRow(DataRow dr, DateTime dateTime)
        {
            dr[SCHTIndices.Hour] = dateTime.Hour;
            dr[SCHTIndices.Min] = dateTime.Minute;
            dr[SCHTIndices.Year] = dateTime.Year;
            dr[SCHTIndices.Month] = dateTime.Month;
            dr[SCHTIndices.Day] = dateTime.Day;
        }

        /// <summary>
        /// Hook the container calls while sizing a control. For a PLAY action, the drawn length
        /// ends at the first STOP or PAUSE on the same source that starts inside the play. Example:
        /// Delta 10000 and overallDuration 60000 give an end of 70000. A STOP at 40000 on that
        /// source trims duration to 30000. A STOP at 80000, one at 5000, or one on another source
        /// is ignored. Actions whose session has no slot list are left unchanged.
        /// </summary>
        void container_RecomputeControlOccured(object sender, SchedulerContainer.RecomputeControlOccuredArgs e)
        {
            ISchedulerControl isc = e.control;
            
            Control control = e.control as Control;

            
            // Controls that carry no SchedAction keep the container's own sizing.
            SchedAction action = control.Tag as SchedAction;

            if (action != null)
            {
                if (action.Cmd == SessionCmd.PLAY)
                {
                    LinkedList<Control> controls;
                    if (slotControls.TryGetValue(action.SessionId, out controls))
                    {
                        // The overlap test uses overallDuration, not the shrinking duration, so
                        // the result does not depend on the order of controls in the list.
                        decimal duration = action.overallDuration;

                        foreach (Control control2 in controls)
                        {
                            SchedAction action2 = control2.Tag as SchedAction;

                            decimal end1 = action.overallDuration + action.Delta,
                                start2 = action2.Delta;

                            if (action2.Cmd == SessionCmd.STOP || action2.Cmd == SessionCmd.PAUSE)
                            {
                                if (end1 > start2 && action.Delta < start2 && action.SourceId == action2.SourceId)
                                {
                                    duration = Math.Min(duration, start2 - action.Delta);
                                }
                            }
                        }

                        // useDelegateValues makes the container take computedSize from this
                        // handler. Only the width is replaced; the height is kept.
                        e.useDelegateValues = true;
                        action.duration = duration;

                        if (isc != null)
                        {
                            // The period is set before ComputeStartEnd, so the start and end
                            // pixels follow the trimmed duration.
                            isc.Interval.Period = action.Duration;

                            SchedulerContainer.StartEndStruct s = SchedulerContainer.ComputeStartEnd(isc, m_container.Ruler);

                            e.computedSize = new Size(s.end - s.start, e.computedSize.Height);
                        }
                    }
                }
            }
        }

        

        /// <summary>
        /// Removes the guideline once the pointer leaves the container.
        /// </summary>
        private static void container_MouseLeave(object sender, EventArgs e)
        {
            SchedulerContainer container = sender as SchedulerContainer;

            container.Ruler.CleanGuideLine();
        }

        /// <summary>
        /// The guideline follows the pointer's x coordinate within the container.
        /// </summary>
        private static void container_MouseMove(object sender, MouseEventArgs e)
        {
            SchedulerContainer container = sender as SchedulerContainer;
            int x = e.Location.X;

            container.Ruler.Guideline = x;
        }

        /// <summary>
        /// Assigning a different action first pushes its ids to the view through
        /// OnActionSelectionChanged, then raises ActionSelectionChanged. Assigning the same
        /// reference again does nothing.
        /// </summary>
        internal SchedAction SelectedAction
        {
            get
            {
                return selectedAction;
            }

            private set 
            {
                if (selectedAction != value)
                {
                    selectedAction = value;
                    var handler = ActionSelectionChanged;

                    OnActionSelectionChanged(this, null);

                    if (handler != null)
                    {
                        handler(this, null);
                    }
                }
            }
        }

        /// <summary>
        /// An active control that is not a SchedulerControl, or no active control, clears the
        /// selection.
        /// </summary>
        private void container_ControlActivated(object sender, SchedulerContainer.ActivateControlArgs e)
        {
            SchedulerContainer container = sender as SchedulerContainer;
           
            if (container != null)
            {
                SchedulerControl control = container.ActiveControl as SchedulerControl;

                if (control != null)
                {
                    SelectedAction = control.Tag as SchedAction;   
                }
                else
                {
                    SelectedAction = null;
                }
            }
        }

        /// <summary>
        /// Draws two reversible frames 2 pixels apart. Reversible drawing inverts screen pixels, so
        /// drawing the same rectangle again restores them. ClearFrame relies on this, which means
        /// ir must hold exactly the rectangle that was drawn.
        /// </summary>
        void DrawFrame(Rectangle rect)
        {
            ControlPaint.DrawReversibleFrame(rect, irColor, irStyle);
            Rectangle rect2 = rect;
            rect2.Inflate(2, 2);

            ControlPaint.DrawReversibleFrame(rect2, irColor, irStyle);
        }

        /// <summary>
        /// Erases only when a frame is drawn, then resets ir so a second call does nothing.
        /// </summary>
        void ClearFrame()
        {
            if (ir != Rectangle.Empty)
            {
                DrawFrame(ir); //zrusi vypisovani
                ir = Rectangle.Empty;
            }
        }

        /// <summary>
        /// Creates the stored action through Scheduler with the current AutoCreateSchedActivation
        /// setting. A null template does nothing.
        /// </summary>
        private void ProcessSourceDrop(SchedulerContainer container, SchedulerContainer.Section section, SchedActionTemplate temp)
        {
            if (temp != null)
            {
                CreateSchedulerAction(temp, autoCreateSchedActivation);
            }
        }

        /// <summary>
        /// Erases the drag frame when the drag leaves the container.
        /// </summary>
        private void container_DragLeave(object sender, EventArgs e)
        {
            ClearFrame();
        }

        /// <summary>
        /// Turns a dropped command name into a new action. The section under the cursor gives the
        /// session or site id, the slot gives the source id, and the x position gives the offset.
        /// Only drops whose effect DragOver set to Link or Move are taken, and names that do not
        /// parse as SessionCmd are ignored.
        /// </summary>
        void container_DragDrop(object sender, DragEventArgs e)
        {
            SchedulerContainer container = sender as SchedulerContainer;
            SchedulerContainer.Section section;

            // The task row's Reference becomes the new action's scheduler id. Tag must hold a task
            // row here, or the cast fails.
            decimal reference = (decimal)(container.Tag as DataRow)[SCHTIndices.Reference];
 
            ClearFrame();
            int index;
            decimal sessionId = container.SectionHittest(new Point(e.X, e.Y), out section, out index);
            // Only hit-test results above -1 count as a hit. The id returned is the section's
            // session id, or site id plus 1000000.
            if (sessionId > -1)
			{
                SchedulerContainer.Slot slot = section.GetSlotByOrder((uint)index);
                if (slot != null)
                {
                    // Each source has slots with +id and -id, so the absolute value gives the
                    // source id from either one.
                    decimal sourceId = Math.Abs(slot.Id);
                    
                    if (e.Data.GetDataPresent(typeof(string)))
                    {
                        Point point = container.PointToClient(new Point(e.X, e.Y));
                        var dt = GetDateTimeFromSchedTaskRow(container.Tag as DataRow);

                        // Adding TimeStart minus the task time turns an offset from the visible
                        // ruler start into an offset from the task start. Example: ruler starting
                        // at 08:10, task at 08:00, and a drop 5 minutes into the visible ruler
                        // give 15 minutes, so Delta is 900000. An offset before the task start
                        // becomes 0.
                        var ts = container.Ruler.PixelsOffsetToTimeSpan(point.X) + (container.Ruler.TimeStart - dt);

                        SessionCmd cmd;
                        if (Enum.TryParse<SessionCmd>((string)e.Data.GetData(typeof(string)), out cmd))
                        {
                             if (e.Effect == DragDropEffects.Link || e.Effect == DragDropEffects.Move)
                            {
                                // Ids of 1000000 and up are site sections. Their actions carry no
                                // source, so CmdPar2 gets -1 instead of the slot's id.
                                if (sessionId < 1000000)
                                {
                                    SchedActionTemplate t = new SchedActionTemplate(
                                            reference /*schedulerId*/,
                                            decimal.MinusOne /*actionId*/,
                                            ts.TotalMilliseconds < 0 ? 0 : (decimal)ts.TotalMilliseconds /*delta*/,
                                            cmd /*cmd*/,
                                            sessionId /*sessionId*/,
                                            sourceId,
                                            decimal.MinusOne /*cmdPar3*/,
                                            0 /*cmdPar4*/
                                    );

                                    ProcessSourceDrop(container, section, t);
                                }
                                else    //site devices
                                {
                                    SchedActionTemplate t = new SchedActionTemplate(
                                            reference /*schedulerId*/,
                                            decimal.MinusOne /*actionId*/,
                                            ts.TotalMilliseconds < 0 ? 0 : (decimal)ts.TotalMilliseconds /*delta*/,
                                            cmd,
                                            sessionId,
                                            decimal.MinusOne,
                                            decimal.MinusOne,
                                            0
                                    );

                                    ProcessSourceDrop(container, section, t);
                                }
                            }          
                        }
                    }
                }
            }            
        }

        /// <summary>
        /// Checks the drag target and draws a frame over the slot pair the action would land on. On
        /// session sections, commands with an enum value of 9 or more are accepted only on slot
        /// indices 0 and 1, the session's own ±0.5 pair. Lower values are accepted only on index 2
        /// and up, the source pairs. Enable and disable are refused on sessions. Site sections
        /// accept only ENABLE_SOURCE and DISABLE_SOURCE. Any rejection ends with
        /// DragDropEffects.None and no frame.
        /// </summary>
        void container_DragOver(object sender, DragEventArgs e)
        {
            SchedulerContainer container = sender as SchedulerContainer;
            // Erased first, so a frame from the previous pointer position never stays after the
            // target changes or is rejected.
            ClearFrame();
            SchedulerContainer.Section section;
            int index;
            decimal sessionId = container.SectionHittest(new Point(e.X, e.Y), out section, out index);

            if (sessionId > -1)
            {
                if (e.Data.GetDataPresent(typeof(string)))
                {
                    if (sessionId < 1000000)
                    {
                        // A session with no resolved sources accepts no drop at all.
                        if (sourceIds.ContainsKey(sessionId))
                        {
                            string cmdString = (string)e.Data.GetData(typeof(string));

                            SessionCmd cmd;
                            bool inSourceBoundaries = false;
                            if (Enum.TryParse<SessionCmd>(cmdString, out cmd))
                            {
                                // && binds tighter than ||, so this reads (cmd ≥ 9 && index < 2)
                                // || (cmd < 9 && index ≥ 2). The assignment in the first operand
                                // always runs, so inSourceBoundaries holds cmd ≥ 9 afterwards.
                                if ((inSourceBoundaries = (int)cmd >= 9) && index < 2 ||
                                    !inSourceBoundaries && index >= 2)
                                {
                                    if (cmd == SessionCmd.DISABLE_SOURCE || cmd == SessionCmd.ENABLE_SOURCE)
                                    {
                                        return;
                                    }
                                    e.Effect = DragDropEffects.Move;
                                    //if the cmd is a source related than select the (n * 2) slot (source slot is used as a high boundary of the interval)
                                    index = index / 2 * 2;

                                     // Index 3 becomes 2 and index 5 becomes 4, so the slot found
                                     // is the positive member of its pair, and its position is the
                                     // top of the frame.
                                     SchedulerContainer.Slot slot = section.GetSlotByOrder((uint)index);

                                     if (slot != null)
                                     {
                                         // A slot without a tag counts as source type 0.
                                         SourceType srcType = (SourceType?)slot.Tag ?? 0;

                                         // A frame is drawn for session-slot commands, for any
                                         // command on a playlist or generated view source, for
                                         // commands below 3, and for commands 6 and 7 on slots
                                         // whose tag is set. Everything else falls through to
                                         // DragDropEffects.None.
                                         if (inSourceBoundaries || srcType == SourceType.MP3PlayList || srcType == SourceType.GenView || (int)cmd < 3 || 
                                             ((int)cmd > 5 && (int)cmd < 8 && slot.Tag != null))
                                         {
                                             // DrawReversibleFrame works in screen coordinates.
                                             // e.X already is one, and the slot's top is converted
                                             // to one. The frame is 50 pixels wide, centred on the
                                             // pointer, spans both slots of the pair, and is
                                             // shrunk by 6 pixels at top and bottom.
                                             int top = container.PointToScreen(new Point(0, (int)slot.Position)).Y;
                                             ir = new Rectangle(e.X - defaultDragRectWidth, top, defaultDragRectWidth * 2, (int)(slot.Size * 2));
                                             ir.Inflate(0, -6);
                                             DrawFrame(ir);
                                             return;
                                         }
                                     }                                        
                                }
                            }
                        }
                    }
                    else
                    {
                        SessionCmd cmd;
                        // On site sections only ENABLE_SOURCE and DISABLE_SOURCE pass the next
                        // test.
                        Enum.TryParse<SessionCmd>((string)e.Data.GetData(typeof(string)), out cmd);

                        if(cmd == SessionCmd.ENABLE_SOURCE || cmd == SessionCmd.DISABLE_SOURCE)
                        {
                            e.Effect = DragDropEffects.Move;
                            index = index / 2 * 2;

                            // The pair is rounded down the same way as for sessions, so the frame
                            // covers a site's ±0.5 slots when the pointer is on either of them.
                            SchedulerContainer.Slot slot = section.GetSlotByOrder((uint)index);
                           
                            if (slot != null)
                            {
                            
                                int top = container.PointToScreen(new Point(0, (int)slot.Position)).Y;
                                ir = new Rectangle(e.X - defaultDragRectWidth, top, defaultDragRectWidth*2, (int)(slot.Size * 2));
                                ir.Inflate(0, -6);
                                DrawFrame(ir);
                                return;
                            }
                        }
                    }
                }
            }
            // Reached by every rejected target, so DragDrop then ignores the drop.
            e.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// Publishes the selected action's ActionId and SessionId to the view as provided
        /// parameters, both -1 when nothing is selected. Begin and End wrap the two writes into one
        /// update. For source enable and disable actions, the published SessionId includes the
        /// 1000000 site offset.
        /// </summary>
        void OnActionSelectionChanged(object sender, EventArgs e)
        {
            if (SelectedAction != null)
            {
                m_View.ProvidedUpdateBegin();
                m_View.SetProvidedPar("ActionId", SelectedAction.ActionId);
                m_View.SetProvidedPar("SessionId", SelectedAction.sessionId);
                m_View.ProvidedUpdateEnd();
            }
            else
            {
                m_View.ProvidedUpdateBegin();
                m_View.SetProvidedPar("ActionId", decimal.MinusOne);
                m_View.SetProvidedPar("SessionId", decimal.MinusOne);
                m_View.ProvidedUpdateEnd();
            }
        }

        /// <summary>
        /// Writes a moved control's new start back as Delta, in milliseconds from the task start.
        /// Example: a task at 08:00 and a control now starting at 08:05:30 give 330000. A start
        /// before the task time leaves Delta unchanged. The Delta setter also updates the row and
        /// TimeDelta.
        /// </summary>
        void container_ControlIntervalChanged(object sender, SchedulerContainer.SchedulerControlArgs e)
        {
            SchedAction action = e.control as Control != null ? (e.control as Control).Tag as SchedAction : null;

            if (action != null)
            {
                DateTime container = GetDateTimeFromSchedTaskRow(m_container.Tag as DataRow);
                DateTime interval = e.control.Interval.Start;

                if (container <= interval)
                {
                    TimeSpan ts = interval - container;
                    action.Delta = (decimal)ts.TotalMilliseconds;
                }
            }
        }

        /// <summary>
        /// Inserting a task row changes nothing on the timeline.
        /// </summary>
        static void SchedulerInserted(DbAssignSchedulerContainer assign, DataRow dr)
        {

        }
        /// <summary>
        /// Removing a task row changes nothing on the timeline.
        /// </summary>
        static void SchedulerRemoved(DbAssignSchedulerContainer assign, DataRow dr)
        {
        }

        /// <summary>
        /// Handles an edited task row. Every action control keeps its offset and length but moves
        /// to the new base time. The ruler bounds and the highlighted interval become the range
        /// from the new time to midnight plus 25 hours. The visible window jumps only when the time
        /// differs from the Original version, or when no Original version exists. Deactivation
        /// actions are then re-clamped to the new day.
        /// </summary>
        static void SchedulerChanged(DbAssignSchedulerContainer assign, DataRow dr)
        {
            DateTime? originalDateTime = null;

            if (dr.HasVersion(DataRowVersion.Original))
            {
                originalDateTime = GetDateTimeFromSchedTaskRow(dr, DataRowVersion.Original);
            }

            var dateTime = GetDateTimeFromSchedTaskRow(dr);

            foreach (Control control in assign.m_container.Controls)
            {
                SchedulerControl isc = control as SchedulerControl;
                if (isc != null)
                {
                    // Read before SetInterval, so the control's length survives the move.
                    TimeSpan oldPeriod = isc.Interval.Period;

                    SchedAction action = isc.Tag as SchedAction;

                    if (action != null)
                    {
                        DateTime newTime = dateTime + action.TimeDelta;
                        isc.Interval.SetInterval(newTime, newTime + oldPeriod);
                    }

                  
                }
            }

            assign.m_container.Ruler.BeginValuesEdit();

            TimeSpan newSpan = defaultContainerSpan;
            // Here the minimum is the task time itself, while a full rebuild uses midnight of the
            // task day.
            assign.m_container.Ruler.MinimumTime = dateTime;
            assign.m_container.Ruler.MaximumTime = dateTime.Date + newSpan;

            assign.m_container.HighlitedInterval.SetInterval(dateTime, dateTime.Date + newSpan);

            if (!originalDateTime.HasValue || originalDateTime.Value != dateTime)
            {
                assign.m_container.Ruler.TimeStart = dateTime;
                assign.m_container.Ruler.TimeEnd = dateTime.Date + newSpan;
            }

            assign.m_container.Ruler.EndValuesEdit();

            UpdateDeactivateSessionAction(assign, dateTime);
        }

        /// <summary>
        /// When auto deactivation is on, keeps deactivation actions inside the task's day. Any
        /// action whose absolute time falls at or after the next midnight is moved back to
        /// 23:59:59. Example: task at 22:00 with a deactivation 3 hours later lands at 01:00, so
        /// its TimeDelta becomes 1:59:59 and Delta 7199000 is written to the row. Actions already
        /// before midnight are not touched.
        /// </summary>
        static void UpdateDeactivateSessionAction(DbAssignSchedulerContainer assign, DateTime schedTime)
        {
            if (!assign.autoDeactSessionActionEnabled)
            {
                return;
            }

            DateTime schedDayEnd = schedTime.Date.AddDays(1);
            TimeSpan deactTimeDelta = schedTime.Date + new TimeSpan(23, 59, 59) - schedTime; //koncime v 23:59:59 kvoli TimeSpan(24,0,0)
 
            
            foreach (var kvp in assign.deactivateSessionDict)
            {
                var val = kvp.Value;

                if (schedTime + val.TimeDelta >= schedDayEnd && kvp.Value.TimeDelta != deactTimeDelta)
                {
                    kvp.Value.TimeDelta = deactTimeDelta;
                }
            }
        }

        /// <summary>
        /// Adds the new row's control and lays the container out again. CreateControl gives null
        /// for actions whose source or section is unknown.
        /// </summary>
        static void SchedulerActionInserted(DbAssignSchedulerContainer assign, DataRow dr)
        {
            assign.m_container.Controls.Add(assign.CreateControl(dr));
            assign.m_container.RecomputeControls();
        }

        /// <summary>
        /// Removes the control through RemoveControl, then lays the container out again.
        /// </summary>
        static void SchedulerActionRemoved(DbAssignSchedulerContainer assign, DataRow dr)
        {
            assign.RemoveControl(dr);

            assign.m_container.RecomputeControls();
        }

        /// <summary>
        /// Refreshes the action from the edited row, moves its control to task time plus the new
        /// offset while keeping its length, and clamps a negative offset to 0. Detached rows and
        /// unknown action ids only trigger the relayout.
        /// </summary>
        static void SchedulerActionChanged(DbAssignSchedulerContainer assign, DataRow dr)
        {
            SchedulerControl control;

            if (dr.RowState != DataRowState.Detached && assign.schedControls.TryGetValue((decimal)dr[SCHAIndices.ActionId], out control))
            {
                SchedAction action = control.Tag as SchedAction;

                SchedulerContainer container = assign.m_container;
                action.Data = dr;

                DateTime start = GetDateTimeFromSchedTaskRow((DataRow)container.Tag) + action.TimeDelta;
                control.Interval.SetInterval(start, start + control.Interval.Period);

                CheckControlValidity(control);

            }

            assign.m_container.RecomputeControls();
        }
              
        /// <summary>
        /// Sections currently shown in the container, one per selected session or site.
        /// </summary>
        public SchedulerContainer.SectionCollection Sessions
        {
            get
            {
                return m_container.Sections;
            }
        }

        /// <summary>
        /// Activates the control of the given action id. An unknown id changes nothing.
        /// </summary>
        public void SetActiveControl(decimal actionId)
        {
            SchedulerControl control;
            this.schedControls.TryGetValue(actionId, out control);

            if (control != null)
            {
                m_container.ActiveControl = control;
            }
        }

        /// <summary>
        /// Works from the container's active SchedulerControl. It looks up that control's action id
        /// in schedControls, removes it from the map and from the container, clears activation, and
        /// unlinks it from its section's slot list. Without an active SchedulerControl nothing is
        /// removed.
        /// </summary>
        private void RemoveControl(DataRow row)
        {
            SchedulerControl selected = m_container.ActiveControl as SchedulerControl;
            if (selected != null)
            {
                var action = (selected.Tag as SchedAction);

                if (schedControls.TryGetValue(action.actionId, out selected))
                {                                    
                    schedControls.Remove(action.actionId);
                    m_container.Controls.Remove(selected);
                    if (selected == m_container.ActiveControl)
                    {
                        m_container.ActiveControl = null;   
                    }                    
                }

                LinkedList<Control> controls;
                if (slotControls.TryGetValue(action.SessionId, out controls))
                {
                    controls.Remove(selected);
                }
            }
        }

        /// <summary>
        /// Builds the control for one action row. Session-level commands and source enable or
        /// disable need no source. Every other command needs a SourceId above -1 that is found in
        /// sources, or null is returned. null is also returned when the section has no slot list.
        /// The control starts at task time plus offset, is registered in schedControls and its
        /// section's list, and is given a slot. PLAY, and commands 6 to 8, also get a length.
        /// </summary>
        private Control CreateControl(DataRow row)
        {
            SchedAction action = new SchedAction(row);

            DbSessionSrc sessionSrc = null;
            bool notSrc = false;

            
            if (action.Cmd == SessionCmd.DEACTIVATE_SESSION)
            {
                // Only the latest deactivation per session is kept for
                // UpdateDeactivateSessionAction.
                deactivateSessionDict[action.SessionId] = action;

                notSrc = true;
            }

            else if (action.Cmd == SessionCmd.ACTIVATE_SESSION)
            {
                notSrc = true;
            }
            else if (action.Cmd == SessionCmd.DISABLE_SOURCE || action.Cmd == SessionCmd.ENABLE_SOURCE)
            {
                notSrc = true;
            }

            if (action.SourceId > -1 && sources.TryGetValue(action.SourceId, out sessionSrc) || notSrc)
            {
                if (!notSrc)
                {
                    action.SessionSource = sessionSrc;
                }

                DateTime dt = GetDateTimeFromSchedTaskRow((DataRow)m_container.Tag);
                // No duration is passed; the control starts with zero length and gets one below or
                // from the recompute hook.
                SchedulerControl control = CreateControl(action, dt + action.TimeDelta, null, m_container, action.SessionId, action.GetLocalizedCmd());
                schedControls[action.ActionId] = control;

                LinkedList<Control> controls;
                if (slotControls.TryGetValue(action.SessionId, out controls))
                {
                    controls.AddLast(control);
                }
                else
                {
                    return null;
                }

                // Commands below enum value 4 get 0.1 × source id, and the others get -0.1 ×
                // source id. So source 7 gives 0.7 or -0.7, while session-level controls use the
                // 0.5 slot.
                decimal index = ((int)action.Cmd < 4 ? 0.1M : -0.1M);

                control.Slot = notSrc ? sessionSlotId : index * action.SourceId;

                // A PLAY on a playlist or generated view takes its length from a Scheduler
                // callback, which sets both duration fields and the control's period.
                if (action.Cmd == SessionCmd.PLAY)
                {
                    if (sessionSrc.SourceType == SourceType.MP3PlayList)
                    {
                        Scheduler.ComputePlaylistDuration((decimal)sessionSrc.source.data[FileList.PLIndices.PlayListId],
                            delegate(DbXmlTask task)
                            {
                                // Ret_Duration is used as milliseconds. A length of 250 ms or less
                                // falls back to a 10 minute period.
                                decimal durationMs = (decimal)task.GetVar("Ret_Duration", true);
                                action.duration = durationMs;
                                action.overallDuration = durationMs;
                                control.Interval.Period = action.Duration > new TimeSpan(0, 0, 0, 0, 250) ? action.Duration : new TimeSpan(0, 10, 0);
                            }
                        );
                    }
                    else if (sessionSrc.SourceType == SourceType.GenView)
                    {
                        Scheduler.ComputeGenViewDuration((decimal)sessionSrc.source.data[FileList.GVIndices.GenViewId],
                            delegate(DbXmlTask task)
                            {
                                // Ret_DurationGV is multiplied by 1000, so 45 becomes 45000 ms.
                                // The same 250 ms floor applies.
                                decimal durationMs = (decimal)task.GetVar("Ret_DurationGV", true) * 1000;
                                action.duration = durationMs;
                                action.overallDuration = durationMs;
                                control.Interval.Period = action.Duration > new TimeSpan(0, 0, 0, 0, 250) ? action.Duration : new TimeSpan(0, 10, 0);
                            }
                        );
                    }
                }

                // Commands 6 to 8 take their length from CmdPar4, stored as the duration value
                // that Duration reads as milliseconds. The same 250 ms floor and 10 minute
                // fallback apply.
                if ((int)action.Cmd >= 6 && (int)action.Cmd <= 8)
                {
                    decimal durationSec = action.CmdPar4;
                    action.duration = durationSec;
                    action.overallDuration = durationSec;
                    control.Interval.Period = action.Duration > new TimeSpan(0, 0, 0, 0, 250) ? action.Duration : new TimeSpan(0, 10, 0);
                }

                return control;
            }

            return null;
        }

        /// <summary>
        /// Builds a styled SchedulerControl tagged with its action, with a zero-length interval at
        /// start. Non-PLAY controls are zoom invariant horizontally and at least as wide as caption
        /// plus margin plus 32 pixels. PLAY controls have a minimum width of 32 pixels.
        /// </summary>
        SchedulerControl CreateControl(SchedAction action, DateTime start, TimeSpan? duration, SchedulerContainer container, decimal sectionId, string name)
        {
            SchedulerControl sc = new SchedulerControl();

            sc.ActionName = null;
            sc.BackColor = SchedulerHelpers.controlBackColor;
            sc.BorderColor = SchedulerHelpers.controlBorderColor;
			sc.CornerRadius = 4;
            sc.DarkBackColor = SchedulerHelpers.controlDarkBackColor;
            sc.ForcedLocation = new Point(255, 12);
            sc.ForcedSize = new Size(175, 23);
			sc.Size = new Size(175, 23);
            sc.Location = new System.Drawing.Point(255, 12);
			sc.Name = name;
			sc.RoundCorners = Corners.All;
            sc.Schedule = ScheduleRepeatEnum.NONE;
			sc.Interval.Start = start;
            sc.Interval.End = start;
			sc.Scheduler = container;
			sc.SchedulerSectionId = sectionId;
			sc.TabIndex = 0;
            sc.Text = name;
            sc.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            sc.Tag = action;

            sc.Font = new System.Drawing.Font(sc.Font.FontFamily, 6.5f);

            sc.ForeColor = System.Drawing.Color.White;

            int minSize = minimumSizePlayAction;
            if (action.Cmd != SessionCmd.PLAY)
            {
                sc.ZoomInvariant = ISchedulerControlDirection.Horizontal;
                // Example: a caption 60 pixels wide with a 6 pixel horizontal margin gives a
                // minimum width of 98 pixels.
                minSize = TextRenderer.MeasureText(sc.Text, sc.Font).Width + sc.Margin.Horizontal + minimumSizePlayAction;
            }
            sc.MinimumSize = new Size(minSize, 5);

            if (m_imageList != null && m_imageList.Images.Count >= 11)
            {

                sc.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
                sc.ImageList = m_imageList;              
                // The image index equals the command's enum value.
                sc.ImageIndex = (int)action.Cmd;
            }

            sc.MouseDown += new MouseEventHandler(control_MouseDown);
            sc.MouseUp += new MouseEventHandler(control_MouseUp);

            // A negative Delta is reset to 0 here, which also writes the row.
            CheckControlValidity(sc);

            return sc;
        }

        private void control_MouseUp(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// A right click makes the clicked control active, which updates SelectedAction through
        /// container_ControlActivated.
        /// </summary>
        void control_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                m_container.ActiveControl = sender as Control;
            }
        }

        /// <summary>
        /// Returns one of the last constructed binder's lookup dictionaries, chosen by value type:
        /// DbSessionSrc, DbPlaylist, Section, SchedulerControl or LinkedList&lt;decimal&gt;. Any
        /// other type gives null. The dictionaries are null until a full SetData has built them.
        /// </summary>
        internal static Dictionary<decimal, TValue> GetDictionary<TValue>()
        {
            var type = typeof(TValue);

            if (type == typeof(DbSessionSrc))
            {
                return instance.sources as Dictionary<decimal, TValue>;
            }
            if (type == typeof(DbPlaylist))
            {
                return instance.playlists as Dictionary<decimal, TValue>;
            }
            if (type == typeof(SchedulerContainer.Section))
            {
                return instance.sections as Dictionary<decimal, TValue>;
            }
            if (type == typeof(SchedulerControl))
            {
                return instance.schedControls as Dictionary<decimal, TValue>;
            }
            if (type == typeof(LinkedList<decimal>))
            {
                return instance.sourceIds as Dictionary<decimal, TValue>;
            }

            return null;
        }

        /// <summary>
        /// Clamps a negative action offset to 0 through the Delta setter, so the row is corrected
        /// as well.
        /// </summary>
        static void CheckControlValidity(Control control)
        {
            if (control is ISchedulerControl && control is Control)
            {
                SchedAction action = (control as Control).Tag as SchedAction;

                if (action.delta < 0)
                {
                    action.Delta = 0;
                }
            }
        }

        public System.Data.DataRow SchedulerRow { get { return this.schedulerRow; } }

        /// <summary>
        /// Wraps a source row. Name reads the pName column, or returns a placeholder text when the
        /// row is null or deleted.
        /// </summary>
        public class DbSource
        {
            public DataRow data;

            public virtual string Name()
            {
                if (this.data == null || data.RowState == DataRowState.Deleted)
                {
                    return "(DataRow is null!)";
                }

                return (string)data["pName"];
            }

            public DbSource(DataRow data)
            {
                this.data = data;
            }
        }

        /// <summary>
        /// Radio rows keep their name in Key_Name instead of pName.
        /// </summary>
        public class DbRadio : DbSource
        {
            public DbRadio(DataRow data)
                : base(data)
            {
            }

            public override string Name()
            {
                if (this.data == null || data.RowState == DataRowState.Deleted)
                {
                    return "(DataRow is null!)";
                }

                return (string)data["Key_Name"];
            }
        }

        /// <summary>
        /// A generated view row with its file rows, keyed by GenViewFileId.
        /// </summary>
        public class DbGenView : DbSource
        {
            public Dictionary<decimal, DataRow> genViewListFiles;

            public DbGenView(DataRow data, Dictionary<decimal, DataRow> genViewListFiles)
                : base(data)
            {
                this.genViewListFiles = genViewListFiles;
            }
        }

        /// <summary>
        /// A playlist row with its file rows, keyed by FileId.
        /// </summary>
        public class DbPlaylist : DbSource
        {
            public Dictionary<decimal, DataRow> playListFiles;

            public DbPlaylist(DataRow playlist, Dictionary<decimal, DataRow> playListFiles) : base(playlist)
            {
                this.playListFiles = playListFiles;
            }
        }

        /// <summary>
        /// Pairs a session source row with the resolved source object and its type. Name falls back
        /// to a placeholder when no source object is set.
        /// </summary>
        public class DbSessionSrc
        {
            public DataRow sessionSrc;
            public DbSource source;
            SourceType srcType;

            public SourceType SourceType
            {
                get
                {
                    return srcType;
                }
            }

            public string Name
            {
                get
                {
                    if (source == null)
                    {
                        return "(Source is null!)";
                    }

                    return source.Name();
                }
            }

            public DbSessionSrc(DataRow sessionSrc, DbSource source, SourceType sourceType)
            {
                this.source = source;
                this.sessionSrc = sessionSrc;

                this.srcType = sourceType;
            }
        }

        /// <summary>
        /// Plain values of an action that is not bound to a row. Drops build these with actionId -1
        /// and hand them to Scheduler. duration and overallDuration are in milliseconds, and
        /// timeDelta mirrors delta as a TimeSpan in SchedAction.
        /// </summary>
        public class SchedActionTemplate
        {
            internal decimal schedulerId;
            internal decimal actionId;
            internal decimal delta;
            internal SessionCmd cmd;
            internal decimal sessionId;
            internal decimal sourceId;
            internal decimal cmdPar3;
            internal decimal cmdPar4;

            internal decimal duration, overallDuration;

            protected TimeSpan timeDelta;

            protected SchedActionTemplate()
            {
            }

            public SchedActionTemplate(decimal schedulerId, decimal actionId, decimal delta, SessionCmd cmd,
                decimal sessionId, decimal sourceId, decimal cmdPar3, decimal cmdPar4)
            {
                this.schedulerId = schedulerId;
                this.actionId = actionId;
                this.delta = delta;
                this.cmd = cmd;
                this.sessionId = sessionId;
                this.sourceId = sourceId;
                this.cmdPar3 = cmdPar3;
                this.cmdPar4 = cmdPar4;

                duration = default(decimal);
            }

            /// <summary>
            /// Copies the constructor fields plus timeDelta and duration.
            /// </summary>
            internal SchedActionTemplate Clone()
            {
                return new SchedActionTemplate(schedulerId, actionId, delta, cmd, sessionId, sourceId, cmdPar3, cmdPar4)
                {
                    timeDelta = timeDelta,
                    duration = duration
                };
            }
        }

        /// <summary>
        /// An action bound to a row of the action table. Data fills the fields from the row. The
        /// public setters write through to the row, but only while it is not deleted.
        /// </summary>
        public class SchedAction : SchedActionTemplate
        {
            DataRow data;
            DbSessionSrc sessSrc;

            public DbSessionSrc SessionSource
            {
                get
                {
                    return sessSrc;
                }

                internal set
                {
                    sessSrc = value;
                }
            }

            /// <summary>
            /// All parsing happens in the Data setter. The fix field is already set here because
            /// field initializers run before the constructor body.
            /// </summary>
            internal SchedAction(DataRow data)
            {
                Data = data;
            }

            public DataRow Data
            {
                get
                {
                    return data;
                }
                
                // A detached row is ignored and the previous data is kept. A deleted row is read
                // through its Original version, because Current is not available. A Cmd that does
                // not parse throws.
                internal set
                {
                    if (value != null && value.RowState == DataRowState.Detached)
                        return;

                    this.data = value;

                    if (data != null)
                    {
                        DataRowVersion version = data.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Current;

                        schedulerId = (decimal)data[SCHAIndices.SequenceId, version];
                        actionId = (decimal)data[SCHAIndices.ActionId, version];
                        delta = (decimal)data[SCHAIndices.Delta, version];

                        if (!Enum.TryParse<SessionCmd>((string)data[SCHAIndices.Cmd, version], out cmd))
                        {
                            throw new Exception(string.Format("Couldn't parse '{0}' as SessionCmd enum!", data[SCHAIndices.Cmd, version]));
                        }

                        // Source enable and disable actions get 1000000 added to match site
                        // section ids, so CmdPar1 12 becomes 1000012.
                        sessionId = cmd == SessionCmd.ENABLE_SOURCE || cmd == SessionCmd.DISABLE_SOURCE ? (decimal)data[SCHAIndices.CmdPar1, version] + 1000000 : 
                            (decimal)data[SCHAIndices.CmdPar1, version];

                        sourceId = (decimal)data[SCHAIndices.CmdPar2, version];
                        cmdPar3 = (decimal)data[SCHAIndices.CmdPar3, version];
                        cmdPar4 = (decimal)data[SCHAIndices.CmdPar4, version];   

                        // Zero and negative session ids become -1. For commands below 6, the same
                        // is done to CmdPar3.
                        sessionId = fix(sessionId);

                        if ((int)cmd < 6)
                        {
                            cmdPar3 = fix(cmdPar3);
                        }

                        // Delta must fit in an int number of milliseconds (about 24.8 days), or
                        // the decimal cast throws OverflowException. Fractions of a millisecond
                        // are dropped.
                        timeDelta = new TimeSpan(0, 0, 0, 0, (int)delta);                      
                    }       
                }
            }

            /// <summary>
            /// The setters skip their write when the row is deleted, since a deleted row cannot be
            /// written.
            /// </summary>
            bool IsDataAccesible()
            {
                return data.RowState != DataRowState.Deleted;
            }


            /// <summary>
            /// Looks up "SESS_CMD_" plus the command name in National.
            /// </summary>
            public string GetLocalizedCmd()
            {
                return National.GetText("SESS_CMD_" + cmd.ToString());
            }

            /// <summary>
            /// Gets or sets the scheduler identifier.
            /// </summary>
            /// <value>The m scheduler identifier.</value>
            public decimal SchedulerId
            {
                get
                {
                    return schedulerId;
                }

                // Updates the field and the SequenceId column together.
                set
                {
                    if (IsDataAccesible())
                    {
                        schedulerId = value;
                        data[SCHAIndices.SequenceId] = value;
                    }
                }
            }

            public decimal ActionId
            {
                get
                {
                    return actionId;
                }
            }

            /// <summary>
            /// Setting Delta updates the field, the row and TimeDelta together, so 90000 gives a
            /// TimeDelta of 00:01:30.
            /// </summary>
            public decimal Delta
            {
                get
                {
                    return delta;
                }

                set
                {
                    if (IsDataAccesible())
                    {
                        delta = value;
                        data[SCHAIndices.Delta] = value;
                        timeDelta = new TimeSpan(0, 0, 0, 0, (int)delta); //milisecond resolution! 
                    }
                }
            }

            public SessionCmd Cmd
            {

                get
                {
                    return cmd;
                }

                // The enum value is written to the Cmd column as it is.
                set
                {
                    if (IsDataAccesible())
                    {
                        cmd = value;
                        data[SCHAIndices.Cmd] = value;
                    }
                }
            }

            public decimal SessionId
            {
                get
                {
                    return sessionId;
                }

                // The value is written to CmdPar1 as it is.
                set
                {
                    if (IsDataAccesible())
                    {
                        sessionId = value;
                        data[SCHAIndices.CmdPar1] = value;
                    }
                }
            }

            public decimal SourceId
            {
                get
                {
                    return sourceId;
                }

                // The new source id goes to CmdPar2, the column that Data reads it from.
                set
                {
                    if (IsDataAccesible())
                    {
                        sourceId = value;
                        data[SCHAIndices.CmdPar2] = value;
                    }
                }
            }

            public decimal CmdPar3
            {
                get
                {
                    return cmdPar3;
                }

                set
                {
                    if (IsDataAccesible())
                    {
                        cmdPar3 = value;
                        data[SCHAIndices.CmdPar3] = value;
                    }
                }
            }

            public decimal CmdPar4
            {
                get
                {
                    return cmdPar4;
                }

                set
                {
                    if (IsDataAccesible())
                    {
                        cmdPar4 = value;
                        data[SCHAIndices.CmdPar4] = value;
                    }
                }
            }

            /// <summary>
            /// Stored as decimal milliseconds and exposed as a TimeSpan cut to whole milliseconds.
            /// The value must fit in an int.
            /// </summary>
            public TimeSpan OverallDuration
            {
                get
                {
                    return new TimeSpan(0, 0, 0, 0, (int)overallDuration);
                }

                internal set
                {
                    overallDuration = (decimal)value.TotalMilliseconds;
                }
            }

            /// <summary>
            /// Same conversion as OverallDuration. Here it is the possibly trimmed length that sets
            /// the control's period.
            /// </summary>
            public TimeSpan Duration
            {
                get
                {
                    return new TimeSpan(0, 0, 0, 0, (int)duration);
                }

                internal set
                {
                    duration = (decimal)value.TotalMilliseconds;
                }
            }

            /// <summary>
            /// Returns the name of the section keyed by sessionId, or an empty string when it is
            /// missing. A null dictionary throws.
            /// </summary>
            public string GetSessionName(Dictionary<decimal, SchedulerContainer.Section> dict)
            {
                if (dict == null)
                {
                    throw new NullReferenceException();
                }

                SchedulerContainer.Section section;
                if (dict.TryGetValue(sessionId, out section))
                {
                    return section.Name;
                }
                return string.Empty;
            }

            /// <summary>
            /// Returns the name of the session source keyed by sourceId, or an empty string when it
            /// is missing. A null dictionary throws.
            /// </summary>
            public string GetSourceName(Dictionary<decimal, DbSessionSrc> dict)
            {
                if (dict == null)
                {
                    throw new NullReferenceException();
                }

                DbSessionSrc source;
                if (dict.TryGetValue(sourceId, out source))
                {
                    return source.Name;
                }
                return string.Empty;
            }

            /// <summary>
            /// Setting TimeDelta goes through Delta, so 00:02:00 writes 120000 to the row.
            /// </summary>
            public TimeSpan TimeDelta
            {
                get
                {
                    return timeDelta;
                }

                set
                {
                    Delta = (decimal)value.TotalMilliseconds;
                }
            }

            /// <summary>
            /// Maps zero and negative values to -1: 0 gives -1, and 5 stays 5.
            /// </summary>
            Func<decimal, decimal> fix = x => x > 0 ? x : -1;
        }

		private static decimal GetSlotControlsHash(decimal sessionId, decimal slot)
		{
			return (decimal)(((long)sessionId << minimumSizePlayAction) | ((long)slot));
        }

        /// <summary>
        /// Read by UpdateDeactivateSessionAction on every task change and after each full rebuild.
        /// </summary>
        public bool AutoDeactSessionActionEnabled
        {
            get
            {
                return autoDeactSessionActionEnabled;
            }

            set
            {
                this.autoDeactSessionActionEnabled = value;
            }
        }

        /// <summary>
        /// Groups the actions of all current controls by session id. Every selected session
        /// appears, even with an empty list. Actions of unselected sessions get their own entries
        /// too. Keys are the decimal ids cut to int, and site ids keep their 1000000 offset.
        /// </summary>
        public Dictionary<int, List<SchedAction>> GetSchedulerActions()
        {
            Dictionary<int, List<SchedAction>> dict = new Dictionary<int, List<SchedAction>>();

            foreach (int id in m_sessionList.AllSessionIds())
            {
                if (m_sessionList.IsSessionSelected(id))
                {
                    dict[id] = new List<SchedAction>();
                }
            }

            foreach (SchedulerControl control in schedControls.Values)
            {
                SchedAction action = (SchedAction)control.Tag;

                int id = (int)action.sessionId;

                List<SchedAction> actions;
                if (!dict.TryGetValue(id, out actions))
                {
                    actions = new List<SchedAction>();
                    dict[id] = actions;
                }
                actions.Add(action);
            }         

            return dict;
        }

        /// <summary>
        /// Puts the source type in bits 16 and up and the id below them, so type 3 with id 42 gives
        /// 196650. Ids must stay below 65536, or they spill into the type bits and keys of
        /// different types can collide.
        /// </summary>
        static int GetHash(SourceType srcType, decimal id)
        {
            return ((int)srcType << bitshift) | (int)id;
        }

        /// <summary>
        /// A null event or ResetData rebuilds everything from the bound views. It fetches them,
        /// compares them with the cached ones, builds source, playlist and generated view lookups,
        /// one section per session and per site, device source lists, and the controls of the
        /// current task's actions. It then hands the results to m_actions. Any other event is a
        /// single-row change, dispatched by table name and event type. DataSetOccured is raised at
        /// the end unless SetData returned early.
        /// </summary>
        public override void SetData(SetDataEvent e)
        {
            if (e == null || e.m_Type == SetDataEventType.ResetData) 
			{
                DataView schedTasksDv = GetPar(m_schedTasksPar);
                DataView schedDv = GetPar(m_schedPar);
                DataView schedActionsDv = GetPar(m_schedActionsPar);
                DataView sessDv = GetPar(m_sessPar);
                DataView sessSrcDv = GetPar(m_sessSrcsPar);
                DataView sitesDv = GetPar(m_sitesPar);
                DataView mp3Dv = GetPar(m_playlistPar);
                DataView mp3FilesDv = GetPar(m_playlistFilesPar);
                DataView genViewDv = GetPar(m_genPar);
                DataView genViewFilesDv = GetPar(m_genViewFilesPar);
                DataView hwDv = GetPar(m_hwPar);
                DataView virtualInputDv = GetPar(m_virtualInputPar);
                DataView virtualInputUserDv = GetPar(m_virtualInputUsersPar);
                DataView userDv = GetPar(m_userPar);
                DataView portDv = GetPar(m_portPar);
                DataView radioDataView = GetPar(m_radioPar);
                DataView siteDevsDv = GetPar(m_siteDevsPar);
                DataView siteDevSourcesDv = GetPar(m_siteDevSourcesPar);


                // Each changed view adds 1, so dif counts how many views changed.
                decimal dif = 0;
                dif += this.CompareTables(this._schedTasksDv, schedTasksDv);
                dif += this.CompareTables(this._schedDv, schedDv);
                dif += this.CompareTables(this._schedActionsDv, schedActionsDv);   
                dif += this.CompareTables(this._sessDv, sessDv);
                dif += this.CompareTables(this._sitesDv, sitesDv);
                dif += this.CompareTables(this._sessSrcsDv, sessSrcDv);
                dif += this.CompareTables(this._mp3Dv, mp3Dv);
                dif += this.CompareTables(this._mp3FilesDv, mp3FilesDv);
                dif += this.CompareTables(this._genViewDv, genViewDv);
                dif += this.CompareTables(this._genViewFilesDv, genViewFilesDv);
                dif += this.CompareTables(this._hwDv, hwDv);
                dif += this.CompareTables(this._virtualInputDv, virtualInputDv);
                dif += this.CompareTables(this._virtualInputUsersDv, virtualInputUserDv);
                dif += this.CompareTables(this._userDv, userDv);
                dif += this.CompareTables(this._portDv, portDv);
                dif += this.CompareTables(this._radioDv, radioDataView);
                dif += this.CompareTables(this._siteDevsDv, siteDevsDv);
                dif += this.CompareTables(this._siteDevSourcesDv, siteDevSourcesDv);

                this._schedTasksDv = schedTasksDv;
                this._schedDv = schedDv;
                this._schedActionsDv = schedActionsDv;
                this._sessDv = sessDv;
                this._sitesDv = sitesDv;
                this._sessSrcsDv = sessSrcDv;
                this._mp3Dv = mp3Dv;
                this._mp3FilesDv = mp3FilesDv;
                this._genViewDv = genViewDv;
                this._genViewFilesDv = genViewFilesDv;
                this._siteDevsDv = siteDevsDv;
                this._siteDevSourcesDv = siteDevSourcesDv;
                this._hwDv = hwDv;
                this._virtualInputDv = virtualInputDv;
                this._virtualInputUsersDv = virtualInputUserDv;
                this._userDv = userDv;
                this._portDv = portDv;
                this._radioDv = radioDataView;

                // A null event with no changed view and no session selection change keeps the
                // current controls. A ResetData event always rebuilds.
                if (!this.m_SessionListChanged && dif == 0 && e == null)
                {
                    return;
                }

                // Column indices are resolved once, from the first set of views that reaches this
                // point.
                if (indicesNotFilled)
                {
                    this.FillIndices(schedTasksDv, schedDv, schedActionsDv, sessDv, sitesDv, sessSrcDv, mp3Dv, mp3FilesDv, genViewDv, genViewFilesDv);
                }

                this.m_container.SuspendLayout();
                this.m_container.Clear();

                // Cleared so the removed controls are not kept as the active one.
                this.m_container.ActiveControl = null;


                // Without a task row the timeline stays empty and m_actions gets no action map.
                if (schedTasksDv.Count == 0)
				{
                    this.m_container.ResumeLayout();
                    this.m_actions.SchedActions = null;
                    return;
				}     

                genViews = new Dictionary<decimal, DbGenView>(genViewDv.Count);
                foreach (DataRowView genViewDrv in genViewDv)
                {
                    decimal genViewId = (decimal)genViewDrv[FileList.GVIndices.GenViewId];
                    genViews[genViewId] = new DbGenView(genViewDrv.Row, new Dictionary<decimal, DataRow>());
                }

                // File rows whose generated view is unknown are dropped.
                foreach (DataRowView genViewFileDrv in genViewFilesDv)
                {
                    decimal genViewFileId = (decimal)genViewFileDrv[FileList.GVFIndices.GenViewFileId];
                    decimal genViewId = (decimal)genViewFileDrv[FileList.GVFIndices.GenViewId];

                    DbGenView gv;
                    if (genViews.TryGetValue(genViewId, out gv))
                    {
                        gv.genViewListFiles[genViewFileId] = genViewFileDrv.Row;
                    }
                }

                playlists = new Dictionary<decimal, DbPlaylist>(mp3Dv.Count);
                foreach (DataRowView playlistDrv in mp3Dv)
                {
                    decimal mp3Id = (decimal)playlistDrv[FileList.PLIndices.PlayListId];
                    playlists[mp3Id] = new DbPlaylist(playlistDrv.Row, new Dictionary<decimal, DataRow>());
                }

                // File rows whose playlist is unknown are dropped, and a repeated FileId replaces
                // the earlier row.
                foreach (DataRowView mp3Drv in mp3FilesDv)
                {
                    decimal fileId = (decimal)mp3Drv[FileList.PLFIndices.FileId];
                    decimal mp3Id = (decimal)mp3Drv[FileList.PLFIndices.PlayListId];

                    DbPlaylist pl;
                    if (playlists.TryGetValue(mp3Id, out pl))
                    {
                        pl.playListFiles[fileId] = mp3Drv.Row;
                    }            
                }

                // Rows of the five plain source tables, keyed by GetHash over their type and the
                // id in their first column.
                Dictionary<int, DataRow> srcDict = new Dictionary<int, DataRow>(hwDv.Count + virtualInputDv.Count + userDv.Count + portDv.Count + radioDataView.Count);

                foreach (DataRowView dr in hwDv)
                {
                    srcDict[GetHash(SourceType.HWInput, (decimal)dr[0])] = dr.Row;
                }

                foreach (DataRowView dr in virtualInputDv)
                {
                    srcDict[GetHash(SourceType.VirtualInput, (decimal)dr[0])] = dr.Row;
                }

                foreach (DataRowView dr in userDv)
                {
                    srcDict[GetHash(SourceType.User, (decimal)dr[0])] = dr.Row;
                }

                foreach (DataRowView dr in portDv)
                {
                    srcDict[GetHash(SourceType.Port, (decimal)dr[0])] = dr.Row;
                }

                foreach (DataRowView dr in radioDataView)
                {
                    srcDict[GetHash(SourceType.Radio, (decimal)dr[0])] = dr.Row;
                }

                Dictionary<decimal, Actions.Playlist> sourcePlaylists = new Dictionary<decimal, Actions.Playlist>();

                this.sources = new Dictionary<decimal, DbSessionSrc>(sessSrcDv.Count);
                sourceIds = new Dictionary<decimal, LinkedList<decimal>>(sessDv.Count);

                this.sourceNames = new Dictionary<decimal, string>();
                this.sourceTypes = new Dictionary<decimal, string>();

                // Resolves each session source by type. Playlists and generated views are looked
                // up by the Id column and also produce an Actions.Playlist keyed by the session
                // source id. Other types are looked up in srcDict. Session sources that do not
                // resolve are left out of sources, the name and type maps, and sourceIds.
                foreach (DataRowView sessSrc in sessSrcDv)
                {
                    decimal sourceId = (decimal)sessSrc[SSIndices.SourceId];
                    decimal srcId = (decimal)sessSrc[SSIndices.Id];
                    decimal sessionId = (decimal)sessSrc[SSIndices.SessionId];
                    string sourceType = (string)sessSrc[SSIndices.Type];

                    SourceType st = SourceTypeHelper.DbEnum2SourceType(sourceType);

                    DbSource src = null;

                    switch (st)
                    {
                        case SourceType.MP3PlayList:
                            DbPlaylist playlist;
                            if (this.playlists.TryGetValue(srcId, out playlist))
                            {
                                src = playlist;

                                Actions.Playlist ch = new Actions.Playlist();
                                sourcePlaylists[sourceId] = ch;

                                foreach (var item in this.playlists[srcId].playListFiles.Values)
                                {
                                    Actions.PlaylistItem playlistPlaylistItem = new Actions.PlaylistItem();
                                    playlistPlaylistItem.fileId = (decimal)item["FileId"];
                                    playlistPlaylistItem.priority = (decimal)item["Priority"];
                                    playlistPlaylistItem.fileName = (string)item["pFileName"];

                                    ch.Items.Add(playlistPlaylistItem);
                                }
                            }
                            break;
                        case SourceType.GenView:
                            if (this.genViews.ContainsKey(srcId))
                            {
                                src = this.genViews[srcId];

                                Actions.Playlist ch = new Actions.Playlist();
                                sourcePlaylists[sourceId] = ch;

                                foreach (var item in this.genViews[srcId].genViewListFiles.Values)
                                {
                                    Actions.PlaylistItem playlistItem = new Actions.PlaylistItem();
                                    playlistItem.fileId = (decimal)item["GenViewFileId"];
                                    playlistItem.fileName = (string)item["pDescription"];

                                    ch.Items.Add(playlistItem);
                                }
                            }
                            break;
                        default:
                            DataRow srcRow;
                            if (srcDict.TryGetValue(GetHash(st, srcId), out srcRow))
                            {
								src = st == SourceType.Radio ? new DbRadio(srcRow) : new DbSource(srcRow);
                            }
                            break;
                    }

                    if (src != null)
                    {
                        this.sources[sourceId] = new DbSessionSrc(sessSrc.Row, src, st);
                        sourceNames[sourceId] = src != null ? src.Name() : National.GetText("COMMON_UNTITLED");
                        sourceTypes[sourceId] = sourceType;
                     
                        AddSourceIdToList(sessionId, sourceId);
                    }           
                }

                this.sections = new Dictionary<decimal, SchedulerContainer.Section>(sessDv.Count);
                this.slotControls = new Dictionary<decimal, LinkedList<Control>>(sessDv.Count);
                var sessionNames = new Dictionary<decimal, string>(sessDv.Count);
                this.deactivateSessionDict = new Dictionary<decimal, SchedAction>(sessDv.Count);

                //vytvori sekciu a k nej sloty pre session a vsetky jej session sources 		
                //kedze v scheduleri mozeme priradzovat akcie len ku sessionSources tak vytvarame aj sekcie pre sessiony, teraz uz s defaultnym slotom pre session
                foreach (DataRowView sess in sessDv)
                {
                    // This id keys slotControls and sections, and is the value the hit test
                    // returns for the section.
                    decimal sessionId = (decimal)sess[SIndices.SessionId];

                    slotControls[sessionId] = new LinkedList<Control>();

                    string sessionName = Utils.GetValueFromDBObject<string>(sess[SIndices.pName], National.GetText("COMMON_UNTITLED"));
                    var section = new SchedulerContainer.Section(sessionName);
                    sessionNames.Add(sessionId, sessionName);

                    // Slot order is +0.5 and -0.5, then +id and -id for each source. DragOver
                    // relies on this: indices 0 and 1 are the session pair, and source pairs start
                    // at 2.
                    section.AddSlot(sessionSlotId, sessionName);
                    section.AddSlot(-sessionSlotId, sessionName);

                    LinkedList<decimal> sourcesLL;
                    if (sourceIds.TryGetValue(sessionId, out sourcesLL))
                    {
                        foreach (var srcId in sourcesLL)
                        {
                            string sourceName = string.Empty;
                            DbSessionSrc src;
                            SourceType st = SourceType.None;
                            if (this.sources.TryGetValue(srcId, out src))
                            {
                                // Slots are labelled "[localized type] name". An id missing from
                                // sources gets an empty label and type None.
                                string type = Utils.GetValueFromDBObject<string>(src.sessionSrc[SSIndices.Type], National.GetText("COMMON_UNTITLED"));
                                string localizedType = National.GetText("NAME_" + type);
                                st = src.SourceType;
                                  
                                sourceName = string.Format("[{0}] {1}", localizedType, src.Name);
                            }
                            section.AddSlot(srcId, sourceName, st);
                            section.AddSlot(-srcId, sourceName, st);
                        }
                    }

                    // Every session gets a slot list, but only selected sessions get a visible
                    // section.
                    if (m_sessionList.IsSessionSelected((int)sessionId))
                    {
                        m_container.Sections.Add(sessionId, section);
                        sections[sessionId] = section;
                    }

                }

                //vytvori sekciu a k nej sloty pre session

                Dictionary<decimal, string> siteNames = new Dictionary<decimal, string>(sitesDv.Count);

                this.deactivateSessionDict = new Dictionary<decimal, SchedAction>(sessDv.Count);

                foreach (DataRowView site in sitesDv)
                {
                    // Site ids are offset by 1000000 so they share the section id space with
                    // sessions. The selection check also uses the offset id.
                    decimal sessionId = 1000000 + (decimal)site[SiteIndices.Id];

                    slotControls[sessionId] = new LinkedList<Control>();

                    string sessionName = Utils.GetValueFromDBObject<string>(site[SiteIndices.Name], National.GetText("COMMON_UNTITLED"));
                    var section = new SchedulerContainer.Section(sessionName);
                    siteNames.Add(sessionId, sessionName);
                    section.AddSlot(sessionSlotId, sessionName);
                    section.AddSlot(-sessionSlotId, sessionName);

                    if (m_sessionList.IsSessionSelected((int)sessionId))
                    {
                        m_container.Sections.Add(sessionId, section);
                        sections[sessionId] = section;
                    }        
                }

                Dictionary<decimal, Actions.DeviceSources> sourceDevices = new Dictionary<decimal, Actions.DeviceSources>();

                // Sorting by DevId lets FindRows return the sources of one device. All devices of
                // a site are merged into one DeviceSources, keyed by the SiteId without offset.
                siteDevSourcesDv.Sort = "DevId";
                foreach (DataRowView dev in siteDevsDv)
                {
                    Actions.DeviceSources sources = sourceDevices.ContainsKey((decimal)dev["SiteId"]) ? sourceDevices[(decimal)dev["SiteId"]] : new Actions.DeviceSources();

                    foreach (DataRowView source in siteDevSourcesDv.FindRows(dev["Id"]))
                    {
                        sources.Items.Add(new Actions.DeviceSourceItem()
                        {
                            devId = (decimal)dev["Id"], id = (decimal)(source["Id"]), name = source["Name"].ToString()
                        });
                    }

                    sourceDevices[(decimal)dev["SiteId"]] = sources;
                }

                decimal schedulerId = decimal.MinusOne;
                DateTime dateTime = DateTime.Now;

                // With several task rows the last one wins: its row becomes container.Tag and its
                // Reference becomes the scheduler id. The ruler runs from midnight for 25 hours,
                // and the window starts at the task time.
                foreach (DataRowView tmpRow in schedTasksDv)
                {
                    DataRow tmp = tmpRow.Row;

                    m_container.Tag = tmp;

                    dateTime = GetDateTimeFromSchedTaskRow(tmp);
                    schedulerId = (decimal)tmp[SCHTIndices.Reference];
                    IRuler ruler = this.m_container.Ruler;
                    ruler.MinimumTime = dateTime.Date;
                    ruler.MaximumTime = ruler.MinimumTime + defaultContainerSpan;
                    ruler.TimeStart = dateTime;
                    ruler.TimePeriod = defaultContainerSpan;

                    this.m_container.HighlitedInterval.SetInterval(dateTime, dateTime.Date + defaultContainerSpan);
                }

                schedControls = new Dictionary<decimal, SchedulerControl>(schedActionsDv.Count);
                List<Control> l = new List<Control>();

                // SET_POS actions get no control. Source enable and disable get the site offset,
                // so the selection check matches the section CreateControl will use.
                foreach (DataRowView sched in schedActionsDv)
                {
                    if (sched[SCHAIndices.Cmd] as string == SessionCmd.SET_POS.ToString())
                    {
                        continue;
                    }

                    int sessionId = (int)(decimal)sched[SCHAIndices.CmdPar1];

                    if ((sched[SCHAIndices.Cmd] as string == SessionCmd.ENABLE_SOURCE.ToString() ||
                         sched[SCHAIndices.Cmd] as string == SessionCmd.DISABLE_SOURCE.ToString()))
                    {
                        sessionId += 1000000;
                    }
                    

                    // Only actions of the current scheduler in a selected section become controls.
                    if ((decimal)sched[SCHAIndices.SequenceId] == schedulerId && this.m_sessionList.IsSessionSelected(sessionId))
                    {                  
                        Control control = CreateControl(sched.Row);
                        
                        if (control != null)
                        {
                            l.Add(control);
                        }
                    }
                }

                // Added in one batch while layout is suspended.
                this.m_container.Controls.AddRange(l.ToArray());
                
                // The lookups are handed over before SchedActions is built from the new controls.
                this.m_actions.SchedulerId = schedulerId;
                this.m_actions.AutoCreateSchedActivation = autoCreateSchedActivation;

                this.m_actions.SessionSourceIds = this.sourceIds;
                this.m_actions.SessionNames = sessionNames;
                this.m_actions.SourceNames = sourceNames;
                this.m_actions.SourceTypes = sourceTypes;
                this.m_actions.SourcePlaylist = sourcePlaylists;
                this.m_actions.SiteDeviceSourcelist = sourceDevices;

                this.m_actions.SchedActions = GetSchedulerActions();

                // Finds the sequence row belonging to the current scheduler id, if any.
                foreach (DataRowView drv in schedDv)
                {
                    if ((decimal)drv[SCHIndices.SequenceId] == schedulerId)
                    {
                        this.schedulerRow = drv.Row;
                        break;
                    }
                }

                // The relayout lets the recompute hook trim PLAY controls before deactivations are
                // clamped.
                this.m_container.RecomputeControls();
                UpdateDeactivateSessionAction(this, dateTime);
                m_container.ResumeLayout();
			}
            else
            {
                m_container.SuspendLayout();
                // Rows of any table other than the two hashed ones are ignored, apart from the
                // layout suspend and resume.
                int hash = e.m_Row.Table.TableName.GetHashCode();

                if (schedTasksHash == hash)
                {
                    var action = setDataSchedFunctions[(int)e.m_Type];

                    if (action != null)
                    {
                        action(this, e.m_Row);
                    }
                }
                else if (schedActionsHash == hash)
                {
                    var action = setDataSchedActionsFunctions[(int)e.m_Type];

                    if (action != null)
                    {
                        action(this, e.m_Row);
                        // A modified row updates only its own entry in m_actions through
                        // NotifyChange.
                        if (e.m_Row.RowState == DataRowState.Modified)
                        {
                            decimal seq = (decimal)e.m_Row[SCHAIndices.ActionId];
                            m_actions.NotifyChange(seq, e.m_Row);
                        }
                        else
                            m_actions.SchedActions = this.GetSchedulerActions(); //refreshne celu mapu akcii
                    }                   
                }

                m_container.ResumeLayout();
            }

            var handler = DataSetOccured;
            if (handler != null)
            {
                handler(this, new DbAssignSchedulerContainerEventArgs(e));
            }
        }

        /// <summary>
        /// Returns 1 when the old view is missing, the row counts differ, or any cell differs by
        /// Equals, comparing rows in view order. Otherwise it returns 0.
        /// </summary>
        int CompareTables(DataView o, DataView n)
        {
            if (o == null && n != null)
            {
                return 1;
            }

            if (n.Count != o.Count)
            {
                return 1;
            }

            for (int i = 0; i < n.Count; i++)
            {
                for (int j = 0; j < n.Table.Columns.Count; j++)
                {
                    if (!n[i][j].Equals(o[i][j]))
                    {
                        return 1;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Appends the source id to the session's list, creating the list on first use. Duplicates
        /// are kept.
        /// </summary>
        private void AddSourceIdToList(decimal sessionId, decimal sourceId)
        {
            LinkedList<decimal> ll;

            if (!sourceIds.TryGetValue(sessionId, out ll))
            {
                ll = new LinkedList<decimal>();
                sourceIds[sessionId] = ll;
            }
            ll.AddLast(sourceId);
        }

        /// <summary>
        /// Resolves column positions for the index classes from ten of the bound tables. The static
        /// flag is cleared first, so this runs once per process.
        /// </summary>
        private void FillIndices(DataView schedTasksDv, DataView schedDv, DataView schedActionsDv, DataView sessDv, DataView sitesDv, DataView sessSrcsDv, DataView mp3Dv, DataView mp3FilesDv, DataView genViewDv, DataView genViewFilesDv)
        {
            indicesNotFilled = false;

            IndicesFiller.Fill<SCHTIndices>(schedTasksDv.Table);
            IndicesFiller.Fill<SCHIndices>(schedDv.Table);
            IndicesFiller.Fill<SCHAIndices>(schedActionsDv.Table);
            IndicesFiller.Fill(sessDv.Table, typeof(SIndices));
            IndicesFiller.Fill(sessSrcsDv.Table, typeof(SSIndices));
            IndicesFiller.Fill(sitesDv.Table, typeof(SiteIndices));
            IndicesFiller.Fill(mp3Dv.Table, typeof(FileList.PLIndices));
            IndicesFiller.Fill(mp3FilesDv.Table, typeof(FileList.PLFIndices));
            IndicesFiller.Fill<FileList.GVIndices>(genViewDv.Table);
            IndicesFiller.Fill<FileList.GVFIndices>(genViewFilesDv.Table);
        }

        /// <summary>
        /// Forwards the template's values to Scheduler.CreateSchedulerAction, together with the
        /// flag that tells it whether to also create an activation.
        /// </summary>
        static void CreateSchedulerAction(SchedActionTemplate actionTemplate, bool autoCreateSchedActivation)
        {
            Scheduler.CreateSchedulerAction(actionTemplate.schedulerId, actionTemplate.delta, actionTemplate.cmd,
                actionTemplate.sessionId, actionTemplate.sourceId, actionTemplate.cmdPar3, actionTemplate.cmdPar4, 
                autoCreateSchedActivation);
        }

        /// <summary>
        /// Used for every drop, and handed to m_actions on each full rebuild.
        /// </summary>
        public bool AutoCreateSchedActivation
        {
            get
            {
                return autoCreateSchedActivation;
            }

            set
            {
                this.autoCreateSchedActivation = value;
            }
        }
        
        /// <summary>
        /// Forwards to Scheduler.DeleteScheduler with null as the second argument.
        /// </summary>
        public static void DeleteScheduler(decimal schedulerId)
        {
            Scheduler.DeleteScheduler(schedulerId, null);
        }

        /// <summary>
        /// Half width in pixels of the drag frame, which is drawn centred on the pointer.
        /// </summary>
        const int defaultDragRectWidth = 25;
        bool autoCreateSchedActivation = true;
    }
}
