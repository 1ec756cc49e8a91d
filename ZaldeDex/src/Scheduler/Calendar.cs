/*
 * Binds one scheduled action and its owning scheduler task to a set of time-editing controls, and
 * publishes the action's details to the hosting view. DbAssignSchedulerAction.SetData loads an
 * action row and a task row and derives the task's start time. It then fills the command label and
 * time controls through UpdateControls and pushes SchedCmd, Action, ActionId and SessionId as
 * provided parameters. While the user edits, valueChanged keeps the absolute-time picker and the
 * hour/minute/second offsets in step and writes the offset into the shared SchedAction. The SCHT,
 * SCH and SCHA index classes hold static column positions used when reading rows.
 */
namespace ZaldeDex.Scheduler
{
    using System;
    using System.Windows.Forms;
    using System.Data;

    using Wrapper;

    ////////////////////////////////////////////////////////////////////////////
    // DbAssignSchedulerCalendar
    public class DbAssignSchedulerCalendar : DbAssignCommon
    {   
        private MonthCalendar m_monthCalendar;
        /// <summary>
        /// Index returned by AddPar for the task parameter; the columns registered for it are the
        /// same ten that DbAssignSchedulerAction registers for its task parameter.
        /// </summary>
        private int m_schedTasksPar;

        public DbAssignSchedulerCalendar(DbBasicView view, MonthCalendar monthCalendar, int schedTasksPar)
            : base(view)
        {
            m_monthCalendar = monthCalendar;
            m_schedTasksPar = AddPar(schedTasksPar, false, new DbAssignColumn[]
                                {
                                      new DbAssignColumn("Id",              typeof(decimal))
                                    , new DbAssignColumn("Type",            typeof(string))
                                    , new DbAssignColumn("Name",            typeof(string))
                                    , new DbAssignColumn("Reference",       typeof(decimal))
                                    , new DbAssignColumn("Sched",           typeof(string))
                                    , new DbAssignColumn("Hour",            typeof(decimal))
                                    , new DbAssignColumn("Min",             typeof(decimal))
                                    , new DbAssignColumn("Year",            typeof(decimal))
                                    , new DbAssignColumn("Month",           typeof(decimal))
                                    , new DbAssignColumn("Day",             typeof(decimal))
                                });
        }

        /// <summary>
        /// Ignores every event; within this class m_monthCalendar is only stored, never read.
        /// </summary>
        override public void SetData(SetDataEvent e)
        {
        }
    }

    ////////////////////////////////////////////////////////////////////////////
    // DbAssignSchedulerAction
    public class DbAssignSchedulerAction : DbAssignCommon
    {
        /// <summary>
        /// Controls owned by the hosting view and passed in through the constructor; this class
        /// reads and writes their values and attaches ValueChanged handlers to the picker and the
        /// three up/downs.
        /// </summary>
        private DateTimePicker cAbsoluteTime;
        private Label cCommand;
        private Label lDelta;

        private NumericUpDown cHourDelta;
        private NumericUpDown cMinuteDelta;
        private NumericUpDown cSecondDelta;

        /// <summary>
        /// Parameter indexes returned by AddPar; SetData passes them to GetPar to read the current
        /// action and task rows.
        /// </summary>
        private int m_schedActionPar;
        private int m_schedTaskPar;

        /// <summary>
        /// The action being edited: created on the first UpdateControls call and afterwards reused
        /// with new row data, so the object published as the Action parameter stays the same
        /// instance across loads.
        /// </summary>
        DbAssignSchedulerContainer.SchedAction m_action;

        public DbAssignSchedulerAction(DbBasicView view
                                        , DateTimePicker cAbsoluteTime
                                        , Label cCommand
                                        , NumericUpDown cHourDelta
                                        , NumericUpDown cMinuteDelta
                                        , NumericUpDown cSecondDelta
                                        , Label lDelta
                                        , int schedActionPar
                                        , int schedTaskPar
                                        )
            : base(view)
        {
            this.cAbsoluteTime = cAbsoluteTime;
            this.cCommand = cCommand;
            this.cHourDelta = cHourDelta;
            this.cMinuteDelta = cMinuteDelta;
            this.cSecondDelta = cSecondDelta;
            this.lDelta = lDelta;

            AddControl(m_View as Control);

            // Registers the action parameter with its expected columns; SetData reads the returned
            // index back through GetPar.
            m_schedActionPar    = AddPar(
                                        schedActionPar,
                                        false,
                                        new DbAssignColumn[]
                                        {
                                              new DbAssignColumn("SequenceId",  typeof(decimal))
                                            , new DbAssignColumn("ActionId",    typeof(decimal))
                                            , new DbAssignColumn("Delta",       typeof(decimal))
                                            , new DbAssignColumn("Cmd",         typeof(string))
                                            , new DbAssignColumn("CmdPar1",     typeof(decimal))
                                            , new DbAssignColumn("CmdPar2",     typeof(decimal))
                                            , new DbAssignColumn("CmdPar3",     typeof(decimal))
                                            , new DbAssignColumn("CmdPar4",     typeof(decimal))
                                        });

            m_schedTaskPar = AddPar(schedTaskPar, false, new DbAssignColumn[]
                                {
                                      new DbAssignColumn("Id",              typeof(decimal))
                                    , new DbAssignColumn("Type",            typeof(string))
                                    , new DbAssignColumn("Name",            typeof(string))
                                    , new DbAssignColumn("Reference",       typeof(decimal))
                                    , new DbAssignColumn("Sched",           typeof(string))
                                    , new DbAssignColumn("Hour",            typeof(decimal))
                                    , new DbAssignColumn("Min",             typeof(decimal))
                                    , new DbAssignColumn("Year",            typeof(decimal))
                                    , new DbAssignColumn("Month",           typeof(decimal))
                                    , new DbAssignColumn("Day",             typeof(decimal))
                                });
        }

        /// <summary>
        /// Attaches one shared handler to all four time controls; valueChanged tells the sources
        /// apart by sender.
        /// </summary>
        void HookEvents()
        {
            cAbsoluteTime.ValueChanged  += valueChanged;

            cHourDelta.ValueChanged     += valueChanged;
            cMinuteDelta.ValueChanged   += valueChanged;
            cSecondDelta.ValueChanged   += valueChanged;
        }

        /// <summary>
        /// Mirrors HookEvents exactly; SetData calls it first so control values set while loading
        /// do not reach valueChanged and overwrite the action's offset.
        /// </summary>
        void UnHookEvents()
        {
            cAbsoluteTime.ValueChanged  -= valueChanged;

            cHourDelta.ValueChanged     -= valueChanged;
            cMinuteDelta.ValueChanged   -= valueChanged;
            cSecondDelta.ValueChanged   -= valueChanged;
        }

        /// <summary>
        /// Empty handler, not attached to any control in this class.
        /// </summary>
        void selectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Start of the scheduler task, taken from GetDateTimeFromSchedTaskRow; offsets are
        /// measured from it and capped within the same calendar day.
        /// </summary>
        DateTime schedulerStart;
        /// <summary>
        /// Re-entrancy guard: assigning control values inside valueChanged raises ValueChanged
        /// again, and those nested calls must return at once.
        /// </summary>
        bool justChanging;

        /// <summary>
        /// Keeps absolute time and offset consistent, capped at one second before midnight of the
        /// start day. Example: start 22:00:00 and an entered offset of 3:00:00 give 01:00 the next
        /// day, which is at or after theEnd, so the offset becomes 24:00 − 22:00 − 1 s = 1:59:59
        /// and the picker shows 23:59:59.
        /// </summary>
        void valueChanged(object sender, EventArgs e)
        {
            if (justChanging)
            {
                return;
            }
            justChanging = true;

            DateTime theStart = schedulerStart.Date;
            DateTime theEnd = theStart.AddDays(1);

            TimeSpan newDelta;

            if (sender == cAbsoluteTime)
            {
                // The picker is clamped to 23:59:59 of the start day; setting it re-enters this
                // handler, which the guard swallows.
                if (cAbsoluteTime.Value >= theEnd)
                {
                    cAbsoluteTime.Value = theEnd.AddSeconds(-1);
                }

                newDelta = cAbsoluteTime.Value - schedulerStart;
                // Offset fields are updated only when the picked time is at or after the start,
                // e.g. start 22:00 and pick 23:30 give 1, 30, 0; an earlier time still yields a
                // negative newDelta that is passed to the action below.
                if (newDelta >= new TimeSpan(0, 0, 0))
                {
                    cHourDelta.Value = newDelta.Hours;
                    cMinuteDelta.Value = newDelta.Minutes;
                    cSecondDelta.Value = newDelta.Seconds;
                }
            }
            else
            {
                // The up/downs hold components, so Hours, Minutes and Seconds map back onto them
                // as long as the offset stays under one day, which the cap below keeps.
                newDelta = new TimeSpan( (int)cHourDelta.Value, (int)cMinuteDelta.Value, (int)cSecondDelta.Value );
                if ( schedulerStart + newDelta >= theEnd)
                {
                    newDelta = theEnd - schedulerStart - new TimeSpan( 0, 0, 1);

                    cHourDelta.Value = newDelta.Hours;
                    cMinuteDelta.Value = newDelta.Minutes;
                    cSecondDelta.Value = newDelta.Seconds;
                }
                // In this branch the picker always follows the offset, including after capping.
                cAbsoluteTime.Value = schedulerStart + newDelta;
            }
            
            // Before the first load there is no action, so edits only move the controls.
            if(m_action != null)
            {
                m_action.TimeDelta = newDelta;
            }
            justChanging = false;
        }

        /// <summary>
        /// Clamps into the control's own Minimum..Maximum, because assigning NumericUpDown.Value
        /// outside that range throws ArgumentOutOfRangeException; e.g. 75 with Maximum 60 becomes
        /// 60.
        /// </summary>
        private void SetCroppedUpDown(NumericUpDown upDown, decimal value)
        {
            upDown.Value = Math.Min( upDown.Maximum, Math.Max(upDown.Minimum, value ));
        }

        /// <summary>
        /// Loads dr into the shared action and attaches its session source when the source
        /// dictionary holds its SourceId; when the id is missing, a reused action keeps its
        /// previous SessionSource. Then refreshes the label and time controls.
        /// </summary>
        private void UpdateControls(DataRow dr)
        {
            if(m_action == null)
            {
                m_action = new DbAssignSchedulerContainer.SchedAction(dr);
            }
            else
            {
                m_action.Data = dr;
            }

            DbAssignSchedulerContainer.DbSessionSrc src;
            if (DbAssignSchedulerContainer.GetDictionary<DbAssignSchedulerContainer.DbSessionSrc>().TryGetValue(m_action.SourceId, out src))
            {
                m_action.SessionSource = src;
            }

            if (m_action.sessionId < 1000000)   //we want to show only simple sessions - not advenced tasks for example
            {
                // The label reads as "command ( source - session )".
                cCommand.Text = m_action.GetLocalizedCmd() + " ( " + m_action.GetSourceName(DbAssignSchedulerContainer.GetDictionary<DbAssignSchedulerContainer.DbSessionSrc>()) + " - " + m_action.GetSessionName(DbAssignSchedulerContainer.GetDictionary < Common.SchedulerContainer.Section>()) + " )";
            }
            else
            {
                // Here the source name is left out: "command ( session )".
                cCommand.Text = m_action.GetLocalizedCmd() + " ( " + m_action.GetSessionName(DbAssignSchedulerContainer.GetDictionary<Common.SchedulerContainer.Section>()) + " )";
            }

            // Both the absolute time and the three offset fields come from the stored TimeDelta;
            // SetData has unhooked the handlers, so these assignments do not run valueChanged.
            cAbsoluteTime.Value = schedulerStart + m_action.TimeDelta;

            SetCroppedUpDown(cHourDelta, m_action.TimeDelta.Hours );
            SetCroppedUpDown(cMinuteDelta, m_action.TimeDelta.Minutes);
            SetCroppedUpDown(cSecondDelta, m_action.TimeDelta.Seconds);
        }

        /// <summary>
        /// With no event, it pulls the action and task rows from its own parameters; with an event,
        /// it takes the row the event carries. Once an action row is known, the controls are
        /// refreshed and the provided parameters are published, all while the handlers are
        /// detached.
        /// </summary>
        override public void SetData(SetDataEvent e)
        {
            UnHookEvents();

            bool error = false;
            DataRow drSchedAction = null;

            if (e == null)
            {
                DataView dv         = GetPar(m_schedActionPar);
                DataView dvSchedTask= GetPar(m_schedTaskPar);

                // Each view must hold exactly one row; zero or several rows set error, which later
                // disables the view.
                if (dv.Count == 1)
                {
                    drSchedAction = dv[0].Row;
                }
                else
                {
                    error = true;
                }
                if (dvSchedTask.Count == 1)
                {
                    schedulerStart = DbAssignSchedulerContainer.GetDateTimeFromSchedTaskRow(dvSchedTask[0].Row);
                }
                else
                {
                    error = true;
                }
                // DVA DATAROW OD TOTO ISTE ZRODLO
                if (!error && ((decimal)dvSchedTask[0].Row[SCHTIndices.Reference] != (decimal)drSchedAction[SCHAIndices.SequenceId]) )
                {
                    error = true;
                }
            }
            else
            {
                switch (e.m_Type)
                {
                    // An empty event leaves drSchedAction null, so nothing below is refreshed, and
                    // the view ends up enabled because error stays false.
                    case SetDataEventType.EvSetEmpty: break;
                    case SetDataEventType.EvSetParent:
                    case SetDataEventType.EvSetSelfSelect:
                    case SetDataEventType.EvSetSelfCancel:
                        // A row from the actions table replaces the action. Any other row is
                        // treated as a task row: the current action data is kept and only
                        // schedulerStart moves, so the controls are recomputed against the new
                        // start.
                        if (e.m_Row.Table.TableName == "ELLELIX_SRVT_SEQUENCES_ACTIONS")
                        {
                            drSchedAction = e.m_Row;
                        }
                        else
                        {
                            drSchedAction = m_action.Data;
                            schedulerStart = DbAssignSchedulerContainer.GetDateTimeFromSchedTaskRow( e.m_Row);
                        }
                        break;
                }
            }

            // On the event path error is never set, so the view is always enabled there.
            m_View.Enabled = !error;

            if (drSchedAction != null)
            {
                Sessions.SessionCmd daCmd = Sessions.SessionCmd.NONE;
                // A command name that does not parse as a SessionCmd falls back to NONE.
                if (!Enum.TryParse((string)drSchedAction[SCHAIndices.Cmd], out daCmd))
                {
                    daCmd = Sessions.SessionCmd.NONE;
                }
                //get all action data and view them  - perform propActions update
                UpdateControls(drSchedAction);

                // True only for a known source that is neither an MP3 playlist nor a GenView and
                // whose command is PLAY; in that case SchedCmd is published as NONE instead of
                // PLAY.
                bool bOnlyProps =
                       m_action != null
                    && m_action.SessionSource != null
                    && m_action.SessionSource.SourceType != Sources.SourceType.MP3PlayList
                    && m_action.SessionSource.SourceType != Sources.SourceType.GenView
                    && daCmd == Sessions.SessionCmd.PLAY;

                // All four parameters are set between ProvidedUpdateBegin and ProvidedUpdateEnd as
                // one group.
                m_View.ProvidedUpdateBegin();
                {
                    m_View.SetProvidedPar("SchedCmd", (bOnlyProps)? Sessions.SessionCmd.NONE : daCmd );
                    m_View.SetProvidedPar("Action", m_action);
                    m_View.SetProvidedPar("ActionId", (decimal)drSchedAction[SCHAIndices.ActionId]);
                    m_View.SetProvidedPar("SessionId", m_action.sessionId);
                }
                m_View.ProvidedUpdateEnd();
            }

            // Reattached only at the end, after every programmatic control change.
            HookEvents();
        }
    }

    /// <summary>
    /// Static column positions for task rows; each starts at -1 and is used as a row index, e.g.
    /// Reference in SetData.
    /// </summary>
    public class SCHTIndices
    {
        public static int Id        = -1;
        public static int Type      = -1;
        public static int Name      = -1;
        public static int Reference = -1;
        public static int Sched     = -1;
        public static int Hour      = -1;
        public static int Min       = -1;
        public static int Year      = -1;
        public static int Month     = -1;
        public static int Day       = -1;
        public static int MaskOfDays_SUNDAY_MASK      = -1;
        public static int MaskOfDays_MONDAY_MASK      = -1;
        public static int MaskOfDays_TUESDAY_MASK     = -1;
        public static int MaskOfDays_WEDNESDAY_MASK   = -1;
        public static int MaskOfDays_THURSDAY_MASK    = -1;
        public static int MaskOfDays_FRIDAY_MASK      = -1;
        public static int MaskOfDays_SATURDAY_MASK    = -1;
        public static int DayOfMonth                  = -1;
        public static int Days                        = -1;
        public static int LastRun                     = -1;
    }

    /// <summary>
    /// Static column positions for sequence rows; both start at -1.
    /// </summary>
    public class SCHIndices
    {
        public static int SequenceId = -1;
        public static int pName     = -1;
    }

    /// <summary>
    /// Static column positions for action rows, read in SetData (SequenceId, Cmd, ActionId); each
    /// starts at -1.
    /// </summary>
    public class SCHAIndices
    {
        public static int SequenceId    = -1;
        public static int ActionId      = -1;
        public static int Delta         = -1;
        public static int Cmd           = -1;
        public static int CmdPar1       = -1;
        public static int CmdPar2       = -1;
        public static int CmdPar3       = -1;
        public static int CmdPar4       = -1;
    }

}
