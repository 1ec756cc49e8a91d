/*
 * Shows scheduled tasks on a month calendar and a day view, and publishes the chosen date with the
 * ids of the tasks that fall on it. SchedulerMonthCalender registers two data parameters in Init.
 * It hands them, its calendar and a day view registered beforehand to
 * DbAssignSchedulerMonthCalendar. Each SetData call turns task rows into SchedDay records grouped
 * by start date. It expands daily, weekly and monthly repeats up to the middle of the month after
 * the one shown, marks those dates on the calendar and fills the day view with the selected date's
 * runs. Selecting a day publishes TaskIds and SelectedDate, and picking an appointment selects the
 * list view item at the same index.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ZaldeDex.Common;
using System.Collections.Generic;
using Calendar;
using Wrapper;

namespace ZaldeDex.Scheduler
{
    public partial class SchedulerMonthCalender : NetSpkBasicView
    {
        /// <summary>
        /// Created in Init; it does all data handling, calendar marking and parameter publishing
        /// for this control.
        /// </summary>
        private DbAssignSchedulerMonthCalendar m_assignCalendar;
        /// <summary>
        /// Set by RegisterDayView and read once in Init. RegisterDayView must run before Init, or
        /// the assign's constructor gets null and throws ArgumentNullException.
        /// </summary>
        private Calendar.DayView m_dayView;
        /// <summary>
        /// May stay null; then appointment selections in the day view are not mirrored anywhere.
        /// </summary>
        private System.Windows.Forms.ListView m_eventListView;

        public SchedulerMonthCalender()
        {
            InitializeComponent();
        }

        public override void Init()
        {
            base.Init();
            // The returned index identifies this scheduler-command parameter when the assign
            // registers its columns. The prefilter keeps only rows whose Type is
            // NETSPK_CTRL_SCHEDULER_CMD.
            int schedTasksPar = AddNeededPar("SCHED_TASKS", string.Empty, // Field list
                                                            string.Empty, // Filter
                                                            "Type='NETSPK_CTRL_SCHEDULER_CMD'", // PreFilter  
                                                            string.Empty);
            // Sequence rows serve only to look up a task's display name through the task's
            // Reference.
            int schedPar = AddNeededPar("ELLELIX_SRVT_SEQUENCES", // Provider name
                                                           string.Empty, // Field list
                                                           string.Empty); // Filter

            // m_dayView is passed by value here. A day view registered after Init never reaches
            // the assign.
            m_assignCalendar = new DbAssignSchedulerMonthCalendar(this, monthCalendar2, m_dayView, ContextMenuStrip, schedTasksPar, schedPar);
            AddAssign(m_assignCalendar);
        }
        
        public void RegisterDayView(Calendar.DayView dayView)
        {
            m_dayView = dayView;
            // Each call adds another handler, so registering twice handles every selection twice.
            m_dayView.SelectionChanged += new EventHandler(m_dayView_SelectionChanged);
        }

        public void RegisterEventListView(System.Windows.Forms.ListView listView)
        {
            m_eventListView = listView;
        }

        void m_dayView_SelectionChanged(object sender, EventArgs e)
        {
            DayView dayView = (DayView)sender;
            if (dayView.Selection == SelectionType.Appointment)
            {
                // The Tag holds the appointment's position in the selected day's list, as set by
                // DisplayEventsInDayView. The count check skips positions the list view lacks; for
                // example, Tag 4 with four items selects nothing.
                int selectedEventIndex = (int)dayView.SelectedAppointment.Tag;
                if (m_eventListView != null && m_eventListView.Items.Count > selectedEventIndex)
                {
                    m_eventListView.Items[selectedEventIndex].Selected = true;
                }
            }
        }

        /// <summary>
        /// Falls back to today when nothing is selected. With SelectionMode One, only the first
        /// entry matters.
        /// </summary>
        public System.DateTime GetSelectedDate()
        {
            Pabo.Calendar.SelectedDatesCollection selectedDates = monthCalendar2.SelectedDates;
            if (selectedDates.Count == 0)
            {
                return System.DateTime.Today;
            }
            else
            {
                return selectedDates[0];
            }
        }
    }

    public class DbAssignSchedulerMonthCalendar : DbAssignCommon
    {
        /// <summary>
        /// One scheduled task, either built from a task row or as a single marked occurrence of
        /// one. The repeat fields are filled only for the SchedHow that uses them in SetData.
        /// </summary>
        public class SchedDay
        {
            SchedHow schedHow;
            DateTime startDate;
            DateTime startTime;
            DateTime lastRun;
            decimal taskId;
            string taskName;
            /// <summary>
            /// Seven flags indexed by (int)DayOfWeek, so index 0 is Sunday; the parameterless
            /// constructor leaves this null.
            /// </summary>
            bool[] repeatDayOfWeek;
            decimal dayOfMonth;
            decimal everyNDays;

            public SchedHow SchedHow
            {
                get { return schedHow; }
            }

            public DateTime StartDate
            {
                get { return startDate; }
                set { startDate = value; }
            }

            public DateTime StartTime
            {
                get { return startTime; }
                set { startTime = value; }
            }

            public DateTime LastRun
            {
                get { return lastRun; }
                set { lastRun = value; }
            }

            public decimal TaskId
            {
                get { return taskId; }
            }

            public string TaskName
            {
                get { return taskName; }
            }

            public decimal DayOfMonth
            {
                get { return dayOfMonth; }
                set { dayOfMonth = value; }
            }

            public decimal EveryNDays
            {
                get { return everyNDays; }
                set { everyNDays = value; }
            }

            public bool IsRepeatedOnDayOfWeek(DayOfWeek day)
            {
                // Throws NullReferenceException when repeatDayOfWeek is null, as on a clone, so
                // callers query the original event.
                return repeatDayOfWeek[(int)day];
            }

            public void SetRepeated(bool sun, bool mon, bool tue, bool wed, bool thu, bool fri, bool sat)
            {
                repeatDayOfWeek[(int)DayOfWeek.Sunday] = sun;
                repeatDayOfWeek[(int)DayOfWeek.Monday] = mon;
                repeatDayOfWeek[(int)DayOfWeek.Tuesday] = tue;
                repeatDayOfWeek[(int)DayOfWeek.Wednesday] = wed;
                repeatDayOfWeek[(int)DayOfWeek.Thursday] = thu;
                repeatDayOfWeek[(int)DayOfWeek.Friday] = fri;
                repeatDayOfWeek[(int)DayOfWeek.Saturday] = sat;
            }

            public SchedDay(SchedHow schedHow, DateTime startDate, DateTime startTime, decimal taskId, string taskName, DateTime lastRun)
            {
                this.schedHow = schedHow;
                this.startDate = startDate;
                this.startTime = startTime;
                this.taskId = taskId;
                this.taskName = taskName;
                this.lastRun = lastRun;
                // The length comes from the DayOfWeek enum, which has seven names.
                repeatDayOfWeek = new bool[System.Enum.GetNames(typeof(DayOfWeek)).Length];
            }

            public SchedDay()
            { }

            public SchedDay Clone()
            {
                SchedDay schedDay = new SchedDay();
                schedDay.CopyFrom(this);
                return schedDay;
            }

            /// <summary>
            /// Copies only kind, dates, id, name and LastRun. The weekday mask, DayOfMonth and
            /// EveryNDays keep their defaults, which is why HighlightEventsInCalendar reads them
            /// from the original event, never from the clone.
            /// </summary>
            public void CopyFrom(SchedDay schedDay)
            {
                schedHow = schedDay.schedHow;
                startDate = schedDay.startDate;
                startTime = schedDay.startTime;
                taskId = schedDay.taskId;
                taskName = schedDay.taskName;
                lastRun = schedDay.lastRun;
            }
        }

        private Pabo.Calendar.MonthCalendar m_calendar;
        private Calendar.DayView m_dayView;
        private System.Windows.Forms.ContextMenuStrip m_contextMenuStrip;

        /// <summary>
        /// Indices returned by AddPar; SetData uses them to fetch the two DataViews.
        /// </summary>
        private int m_schedTasksPar;
        private int m_schedPar;

        /// <summary>
        /// Last date handled by DaySelected; it lets re-selecting the same day do nothing.
        /// </summary>
        private DateTime _oldSelectedDate;
        /// <summary>
        /// The ids and date last published by SetPars, kept to skip repeated identical pushes.
        /// </summary>
        private decimal[] oldtaskIds;
        private DateTime oldPublishedDate;

        /// <summary>
        /// Task records keyed by the date part of each task's own scheduled time, rebuilt on every
        /// SetData.
        /// </summary>
        Dictionary<DateTime, LinkedList<SchedDay>> scheduledTimes;
        /// <summary>
        /// Marked occurrences keyed by occurrence date at midnight, rebuilt by
        /// HighlightEventsInCalendar for the current month window.
        /// </summary>
        Dictionary<DateTime, LinkedList<SchedDay>> scheduledEventReferences;

        /// <summary>
        /// Appointments for the selected day; the day view receives this list through
        /// ResolveAppointments.
        /// </summary>
        List<Calendar.Appointment> dayViewEvents;

        public DbAssignSchedulerMonthCalendar(DbBasicView view, Pabo.Calendar.MonthCalendar calendar, Calendar.DayView dayView, System.Windows.Forms.ContextMenuStrip contextMenuStrip,
                int schedTasksPar, int schedPar)
            : base(view)
        {
            m_calendar = calendar;
            // Both controls are required because their events are hooked right away below.
            if (m_calendar == null)
            {
                throw new ArgumentNullException("Argument 'calendar' is null");
            }
            m_dayView = dayView;
            if (m_dayView == null)
            {
                throw new ArgumentNullException("Argument 'dayView' is null");
            }
            m_calendar.DaySelected += new Pabo.Calendar.DaySelectedEventHandler(m_calendar_DaySelected);
            m_calendar.MonthChanged += new Pabo.Calendar.MonthChangedEventHandler(m_calendar_MonthChanged);
            m_dayView.Renderer = new NetSpkRenderer();
            m_dayView.StartDate = DateTime.Now;
            // The day view pulls its appointments through this event, so it shows whatever list
            // DisplayEventsInDayView built last.
            m_dayView.ResolveAppointments += new ResolveAppointmentsEventHandler(m_dayView_ResolveAppointments);

            m_contextMenuStrip = contextMenuStrip;

            // Declares the columns read from scheduler-command rows. The mask columns are read
            // only for WEEKLY tasks, DayOfMonth only for MONTHLY tasks and Days only for DAILY
            // tasks.
            m_schedTasksPar = AddPar(schedTasksPar, true, new DbAssignColumn[] {  
                new DbAssignColumn("Id", typeof(decimal)),
                new DbAssignColumn("Type", typeof(string)),
                new DbAssignColumn("Name", typeof(string)),
                new DbAssignColumn("Reference", typeof(decimal)),
                new DbAssignColumn("Sched", typeof(string)),
                new DbAssignColumn("Hour", typeof(decimal)),
                new DbAssignColumn("Min", typeof(decimal)),
                new DbAssignColumn("Year", typeof(decimal)),
                new DbAssignColumn("Month", typeof(decimal)),
                new DbAssignColumn("Day", typeof(decimal)),
                new DbAssignColumn("MaskOfDays_SUNDAY_MASK", typeof(bool)),
                new DbAssignColumn("MaskOfDays_MONDAY_MASK", typeof(bool)),
                new DbAssignColumn("MaskOfDays_TUESDAY_MASK", typeof(bool)),
                new DbAssignColumn("MaskOfDays_WEDNESDAY_MASK", typeof(bool)),
                new DbAssignColumn("MaskOfDays_THURSDAY_MASK", typeof(bool)),
                new DbAssignColumn("MaskOfDays_FRIDAY_MASK", typeof(bool)),
                new DbAssignColumn("MaskOfDays_SATURDAY_MASK", typeof(bool)),
                new DbAssignColumn("DayOfMonth", typeof(decimal)),
                new DbAssignColumn("Days", typeof(decimal)),
            });

            // SetData matches SequenceId against a task's Reference to take pName as the display
            // name.
            m_schedPar = AddPar(schedPar, true, new DbAssignColumn[] {
                new DbAssignColumn("SequenceId", typeof(decimal)),
                new DbAssignColumn("pName", typeof(string))});
            // Includes the current time, so it will not normally equal a date picked on the
            // calendar.
            _oldSelectedDate = DateTime.Now;
            // The first publish always goes through because oldtaskIds is still null.
            SetPars(DateTime.Now.Date, new decimal[0]);
        }

        private void m_dayView_ResolveAppointments(object sender, ResolveAppointmentsEventArgs args)
        {
            // Stays null until DisplayEventsInDayView first runs.
            args.Appointments = dayViewEvents;
        }

        void m_calendar_MonthChanged(object sender, Pabo.Calendar.MonthChangedEventArgs e)
        {
            // The expansion window ends in the middle of the month after the active one, so
            // changing months must recompute the marks.
            HighlightEventsInCalendar();
        }

        void m_calendar_DaySelected(object sender, Pabo.Calendar.DaySelectedEventArgs e)
        {
            // With SelectionMode One the first entry is the clicked day. Re-clicking the same day
            // publishes nothing and leaves the day view untouched.
            DateTime selectedDate = m_calendar.SelectedDates[0];
            if (selectedDate != _oldSelectedDate)
            {
                _oldSelectedDate = selectedDate;
                SetPars(selectedDate, GetSelectedTaskIds(selectedDate));
                DisplayEventsInDayView();
            }
        }

        void m_calendar_DateChanged(object sender, System.Windows.Forms.DateRangeEventArgs e)
        {
            SetPars(e.Start.Date, GetSelectedTaskIds(e.Start.Date));
        }

        private decimal[] GetSelectedTaskIds(DateTime date)
        {
            LinkedList<SchedDay> referencesOnSelectedDate;
            // Keys are occurrence dates at midnight, so a date with a time part finds nothing. Ids
            // come back in the order their occurrences were marked.
            if (scheduledEventReferences.TryGetValue(date, out referencesOnSelectedDate))
            {
                decimal[] selectedTaskIds = new decimal[referencesOnSelectedDate.Count];
                int i = 0;
                foreach (SchedDay schedDay in referencesOnSelectedDate)
                {
                    selectedTaskIds[i++] = schedDay.TaskId;
                }
                return selectedTaskIds;
            }
            else
            {
                // An empty array rather than null, so SetPars still compares lengths against it.
                return new decimal[0];
            }
        }

        private void UpdateData()
        {
            SetData(null);
        }

        private LinkedList<SchedDay> SetSchedDate2Dict(SchedDay schedDay)
        {
            LinkedList<SchedDay> eventList;
            // Tasks sharing a start date share one list, in DataView order.
            if (!scheduledTimes.TryGetValue(schedDay.StartDate, out eventList))
            {
                eventList = new LinkedList<SchedDay>();
                scheduledTimes[schedDay.StartDate] = eventList;
                
            }
            eventList.AddLast(schedDay);
            return eventList;
        }

        void SetPars(DateTime selectedDate, params decimal[] taskIds)
        {
            // The id list is compared element by element and in order, together with the date, so
            // only the same date with the same ids pushes nothing. The first call always pushes
            // because oldtaskIds starts null.
            if (oldtaskIds != null && taskIds != null)
            {
                bool equal = false;
                if (oldtaskIds.Length == taskIds.Length)
                {
                    equal = true;
                    for (int i = 0; i < oldtaskIds.Length; i++)
                    {
                        if (oldtaskIds[i] != taskIds[i])
                        {
                            equal = false;
                            break;
                        }
                    }
                }
                if (equal && selectedDate == oldPublishedDate)
                {
                    return;
                }
            }
            // Both values are set within one ProvidedUpdateBegin/ProvidedUpdateEnd pair.
            m_View.ProvidedUpdateBegin();
            m_View.SetProvidedPar("TaskIds", taskIds);
            m_View.SetProvidedPar("SelectedDate", selectedDate);
            m_View.ProvidedUpdateEnd();
            // Stored only after publishing, so a skipped call leaves the last published pair as
            // the reference.
            oldtaskIds = taskIds;
            oldPublishedDate = selectedDate;
        }

        public override void SetData(SetDataEvent e)
        {
            System.Data.DataView view = GetPar(m_schedTasksPar);
            System.Data.DataView view2 = GetPar(m_schedPar);
            // SCHTIndices.Id is -1 until the index classes are filled. Column positions are
            // therefore resolved once from the tables and then reused on every call.
            if (SCHTIndices.Id == -1)
            {
                // Fill indices
                IndicesFiller.Fill<SCHTIndices>(view.Table);
                IndicesFiller.Fill<SCHIndices>(view2.Table);
            }
            DataRowVersion drv = DataRowVersion.Default;
            // Rebuilt from scratch on every call, with the task row count as the capacity hint.
            scheduledTimes = new Dictionary<DateTime, LinkedList<SchedDay>>(view.Count);
            foreach (DataRowView viewRow in view)
            {
                DataRow row = viewRow.Row;
                decimal cmdId = (decimal)row[SCHTIndices.Id, drv];
                string taskName = null;
                decimal sequenceId = (decimal)row[SCHTIndices.Reference, drv];

                // Linear scan for the first sequence row whose SequenceId equals this task's
                // Reference. Its pName takes precedence over the task's own Name.
                foreach (DataRowView viewRow2 in view2)
                {
                    if ((decimal)viewRow2.Row[SCHIndices.SequenceId, drv] == sequenceId)
                    {
                        taskName = (string)viewRow2.Row[SCHIndices.pName, drv];
                        break;
                    }
                }

                if (taskName == null)
                {
                    taskName = (string)row[SCHTIndices.Name, drv];
                }
                SchedHow checkedSched;
                // A Sched value that does not parse becomes NONE, which HighlightEventsInCalendar
                // never marks.
                if (!System.Enum.TryParse<SchedHow>((string)row[SCHTIndices.Sched, drv], out checkedSched))
                {
                    checkedSched = SchedHow.NONE;
                }
                
                // Used by SetDailyStart to anchor DAILY runs.
                DateTime lastRun = Utils.DateTimeFromDbTimestamp(row, SCHTIndices.LastRun);
                DateTime schedTime = DbAssignSchedulerContainer.GetDateTimeFromSchedTaskRow(viewRow.Row);
                // StartDate keeps the date part and StartTime the full value. Only ONCE tasks keep
                // these when expanded; the repeating kinds take just the hour and minute.
                SchedDay schedDay = new SchedDay(checkedSched, schedTime.Date, schedTime, cmdId, taskName, lastRun);
                
                if (schedDay.SchedHow == SchedHow.WEEKLY)
                {
                    schedDay.SetRepeated((bool)row[SCHTIndices.MaskOfDays_SUNDAY_MASK, drv],
                                      (bool)row[SCHTIndices.MaskOfDays_MONDAY_MASK, drv],
                                      (bool)row[SCHTIndices.MaskOfDays_TUESDAY_MASK, drv],
                                      (bool)row[SCHTIndices.MaskOfDays_WEDNESDAY_MASK, drv],
                                      (bool)row[SCHTIndices.MaskOfDays_THURSDAY_MASK, drv],
                                      (bool)row[SCHTIndices.MaskOfDays_FRIDAY_MASK, drv],
                                      (bool)row[SCHTIndices.MaskOfDays_SATURDAY_MASK, drv]);
                }
                if (schedDay.SchedHow == SchedHow.MONTHLY)
                {
                    schedDay.DayOfMonth = (decimal)row[SCHTIndices.DayOfMonth, drv];
                }
                if (schedDay.SchedHow == SchedHow.DAILY)
                {
                    schedDay.EveryNDays = (decimal)row[SCHTIndices.Days, drv];
                }
                SetSchedDate2Dict(schedDay);
                string name = Utils.GetValueFromDBObject<string>(row[SCHTIndices.Name, drv], CommonUtils.National.GetText("COMMON_UNTITLED"));
            }

            // The order matters: HighlightEventsInCalendar rebuilds scheduledEventReferences,
            // which DisplayEventsInDayView and GetSelectedTaskIds then read.
            HighlightEventsInCalendar();
            DisplayEventsInDayView();

            // The selection moves when there is no event, when a SCHED_TASKS row changes, or on a
            // reset. Other changes leave it alone.
            if ((e == null) || ((e.m_Type == SetDataEventType.Changing) && e.m_Row.Table.TableName == "SCHED_TASKS") || (e.m_Type == SetDataEventType.Resetting ))
            {
                decimal Id = -1;
                DateTime d = DateTime.Now; 
                // Without a changed row, Id stays -1 and d stays now, so only the calendar
                // selection moves to today. For a changed row, d is that task's scheduled time.
                if ((e != null) && e.m_Type != SetDataEventType.Resetting)
                {
                    Id = (decimal)e.m_Row[SCHTIndices.Id];
                    d = DbAssignSchedulerContainer.GetDateTimeFromSchedTaskRow(e.m_Row);
                } 
                // Publishing needs an existing selection and a real changed row. For example,
                // after a task for 10 March is edited, 10 March and the ids marked on it are
                // pushed.
                if (m_calendar.SelectedDates.Count != 0 && Id != -1)
                {
                    SetPars(d.Date, GetSelectedTaskIds(d.Date));
                }
                m_calendar.SelectDate(d);
            }
        }

        private void HighlightEventsInCalendar()
        {
            // Middle of the month following the active month
            var activeMonth = m_calendar.ActiveMonth;
            // Example: active February 2012 gives 15 Feb 2012, then 15 Mar 2012 00:00 as the end
            // of the walk.
            DateTime end = new DateTime(activeMonth.Year, activeMonth.Month, 15);
            end = end.AddMonths(1);

            // Replaced on every call so marks from another month window do not linger.
            scheduledEventReferences = new Dictionary<DateTime, LinkedList<SchedDay>>();

            // Iterate over all keys (DateTimes) in scheduledTimes
            foreach (DateTime timeRef in scheduledTimes.Keys)
            {
                // Foreach event on this day
                foreach (SchedDay schedEvent in scheduledTimes[timeRef])
                {
                    // A working copy whose dates are moved along. Mask, DayOfMonth and EveryNDays
                    // are read from schedEvent because the clone lacks them.
                    SchedDay schedEventRef = schedEvent.Clone();
                    bool scheduleEvent = false;
                    // Determine the first occurrence
                    switch (schedEvent.SchedHow)
                    {
                        // MONTHLY and WEEKLY restart at today with the task's hour and minute.
                        // Today is marked only if it matches the day or weekday and that time is
                        // still ahead. For example, a Monday 08:00 weekly task seen Monday at
                        // 09:00 is first marked the following Monday.
                        case SchedHow.MONTHLY:
                            schedEventRef.StartDate = schedEventRef.StartTime = DateTime.Now.Date;
                            schedEventRef.StartTime = schedEventRef.StartTime.AddHours((int)schedEvent.StartTime.Hour);
                            schedEventRef.StartTime = schedEventRef.StartTime.AddMinutes((int)schedEvent.StartTime.Minute);
                            scheduleEvent = schedEvent.DayOfMonth == schedEventRef.StartDate.Day && DateTime.Now < schedEventRef.StartTime;
                            break;
                        case SchedHow.WEEKLY:
                            schedEventRef.StartDate = schedEventRef.StartTime = DateTime.Now.Date;
                            schedEventRef.StartTime = schedEventRef.StartTime.AddHours((int)schedEvent.StartTime.Hour);
                            schedEventRef.StartTime = schedEventRef.StartTime.AddMinutes((int)schedEvent.StartTime.Minute);
                            scheduleEvent = schedEvent.IsRepeatedOnDayOfWeek(schedEventRef.StartDate.DayOfWeek) && DateTime.Now < schedEventRef.StartTime;
                            break;
                        // DAILY takes its first run from SetDailyStart and always marks it.
                        case SchedHow.DAILY:
                            SetDailyStart(schedEvent, ref schedEventRef);
                            scheduleEvent = true;
                            break;
                        // ONCE keeps the date from its row and marks it, even when that date lies
                        // in the past or outside the shown month.
                        case SchedHow.ONCE:
                            scheduleEvent = true;
                            break;
                    }
                    if (scheduleEvent)
                    {
                        GetScheduledEventListByDate(schedEventRef.StartDate).AddLast(schedEventRef.Clone());
                    }

                    bool skipDay = false;
                    bool finished = false;
                    // The check comes before stepping, so the last mark can land one step past
                    // end. A daily task at 10:00 on 14 March with end 15 March 00:00 is also
                    // marked on 15 March.
                    while (schedEventRef.StartTime < end)
                    {
                        switch (schedEvent.SchedHow)
                        {
                            // Steps one day at a time and marks only days whose weekday flag is
                            // set.
                            case SchedHow.WEEKLY:
                                schedEventRef.StartTime = schedEventRef.StartTime.AddDays(1);
                                schedEventRef.StartDate = schedEventRef.StartDate.AddDays(1);
                                skipDay = !schedEvent.IsRepeatedOnDayOfWeek(schedEventRef.StartDate.DayOfWeek);
                                break;
                            // Steps by EveryNDays; skipDay stays false, so every step is marked.
                            case SchedHow.DAILY:
                                schedEventRef.StartTime = schedEventRef.StartTime.AddDays((int)schedEvent.EveryNDays);
                                schedEventRef.StartDate = schedEventRef.StartDate.AddDays((int)schedEvent.EveryNDays);
                                break;
                            // Steps one day at a time and marks only days whose number equals
                            // DayOfMonth. For example, DayOfMonth 31 is never marked in a 30-day
                            // month.
                            case SchedHow.MONTHLY:
                                schedEventRef.StartTime = schedEventRef.StartTime.AddDays(1);
                                schedEventRef.StartDate = schedEventRef.StartDate.AddDays(1);
                                skipDay = schedEvent.DayOfMonth != schedEventRef.StartDate.Day;
                                break;
                            // NONE and ONCE stop after the first decision.
                            case SchedHow.NONE:
                            case SchedHow.ONCE:
                                finished = true;
                                break;
                        }

                        if (finished)
                        {
                            break;
                        }

                        if (!skipDay)
                        {
                            GetScheduledEventListByDate(schedEventRef.StartDate).AddLast(schedEventRef.Clone());
                        }
                    }
                }
            }

            // Old marks are cleared so dates that no longer have runs lose their mark.
            m_calendar.ResetDateInfo();
            foreach (DateTime date in scheduledEventReferences.Keys)
            {
                LinkedList<SchedDay> schedDaysList = scheduledEventReferences[date];
                Pabo.Calendar.DateItem di = new Pabo.Calendar.DateItem();
                di.Date = date;
                di.BackColor1 = System.Drawing.Color.FromArgb(236, 241, 242);
                di.BackColor2 = System.Drawing.Color.FromArgb(231, 237, 239);
                di.GradientMode = Pabo.Calendar.mcGradientMode.Vertical;
                di.Text = "";
                foreach (SchedDay schedDay in schedDaysList)
                {
                    // One dash per occurrence, up to three. A fourth occurrence turns the text
                    // into "+---" and stops counting, so "+---" means more than three.
                    if (di.Text.Length >= 3)
                    {
                        di.Text = "+" + di.Text;
                        break;
                    }
                    di.Text += "-";
                }
                m_calendar.AddDateInfo(di);
            }
        }

        /// <summary>
        /// Returns the existing list for the date or adds an empty one, so callers can append
        /// without checking.
        /// </summary>
        private LinkedList<SchedDay> GetScheduledEventListByDate(DateTime date)
        {
            LinkedList<SchedDay> list;
            if (!scheduledEventReferences.TryGetValue(date, out list))
            {
                list = new LinkedList<SchedDay>();
                scheduledEventReferences.Add(date, list);
            }
            return list;
        }

        /// <summary>
        /// Picks the first DAILY run to mark. If LastRun is invalid or more than EveryNDays whole
        /// days ago, the walk restarts today at the task time, or tomorrow once that time has
        /// passed. Otherwise it is anchored on LastRun's date at the task time, so that day is
        /// marked too. Example: every 3 days with the last run 5 days ago restarts today; with the
        /// last run 2 days ago, that day is marked and then every third day after it.
        /// </summary>
        private static void SetDailyStart(SchedDay schedEvent, ref SchedDay schedEventRef)
        {
            bool lastRunValid = Utils.IsDateTimeValid(schedEventRef.LastRun);
            // TimeSpan.Days truncates, so 2 days 23 hours counts as 2. With EveryNDays 2, that
            // still anchors on LastRun.
            var diff = DateTime.Now - schedEventRef.LastRun;
            if (!lastRunValid || diff.Days > schedEvent.EveryNDays)
            {
                schedEventRef.StartDate = schedEventRef.StartTime = DateTime.Now.Date;
                schedEventRef.StartTime = schedEventRef.StartTime.AddHours((int)schedEvent.StartTime.Hour);
                schedEventRef.StartTime = schedEventRef.StartTime.AddMinutes((int)schedEvent.StartTime.Minute);
                if (schedEventRef.StartTime < DateTime.Now)
                {
                    schedEventRef.StartTime = schedEventRef.StartTime.AddDays(1);
                    schedEventRef.StartDate = schedEventRef.StartDate.AddDays(1);
                }
                return;
            }

            // The anchor can lie in the past, for example LastRun two days ago. The walk then
            // steps forward from that date.
            schedEventRef.StartDate = schedEventRef.StartTime = schedEventRef.LastRun.Date;
            schedEventRef.StartTime = schedEventRef.StartTime.AddHours((int)schedEvent.StartTime.Hour);
            schedEventRef.StartTime = schedEventRef.StartTime.AddMinutes((int)schedEvent.StartTime.Minute);
        }

        private void DisplayEventsInDayView()
        {
            // Rebuilt on each call; the day view reads it through ResolveAppointments.
            dayViewEvents = new List<Calendar.Appointment>();
            DateTime selectedDate;
            if (m_calendar.SelectedDates.Count > 0)
            {
                selectedDate = m_calendar.SelectedDates[0];
            }
            else
            {
                selectedDate = DateTime.Today;
            }
            // Keeps the day view on the same date as the calendar selection.
            m_dayView.StartDate = selectedDate;
            LinkedList<SchedDay> list = null;
            // Looked up with the selected date as it is. Dates without marks give an empty list
            // and so no appointments.
            scheduledEventReferences.TryGetValue(selectedDate, out list);
            if (list != null)
            {
                Appointment ap;
                int i = 0;
                foreach (SchedDay evt in list)
                {
                    ap = new Appointment();
                    ap.StartDate = evt.StartTime;
                    // Each run spans from its start time to 23:59 of the same day.
                    ap.EndDate = evt.StartTime.Date.AddHours(23).AddMinutes(59);
                    ap.Title = evt.TaskName;
                    // Locked and tagged with its index in the day's list, which
                    // m_dayView_SelectionChanged uses to pick the matching list view item.
                    ap.Locked = true;
                    ap.Tag = i++;
                    dayViewEvents.Add(ap);
                }
            }
        }
    }
}
