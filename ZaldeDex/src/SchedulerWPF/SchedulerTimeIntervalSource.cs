/*
 * Backs the time-interval editor. SchedulerTimeIntervalData exposes one time-interval row as
 * bindable properties, and SchedulerTimeIntervalSource picks that row from the database views and
 * hands it over. Most properties read and write the row held in Entity and fall back to fixed
 * defaults while it is null. MonthOccurence, TimeOfDayOccurence, DayOccurence and the
 * StartDateTime/EndDateTime pair live only in fields. Paired from/to setters keep the start no
 * later than the end by moving the other bound along and notifying both.
 */
namespace ZaldeDex.SchedulerWPF {
    using System;
    using ZaldeDex.Common;
    using ZaldeDex.Constants;
    using Con = ZaldeDex.Constants.DB_TIME_INTERVALS;
    using Entity = ZaldeDex.Entities.DB_TIME_INTERVALS_Entity;
    using Wrapper;
    using ZaldeDex.Entities;
    using System.Windows;
    using CommonUtils.UI;
    using ZaldeDex.ErrorReporting;

    /// <summary>
    /// Holds at most one row at a time; the occurrence values and StartDateTime/EndDateTime keep
    /// their values when Entity changes.
    /// </summary>
    public class SchedulerTimeIntervalData: ANotifyPropertyChanged {
        MonthOccurence m_monthOccurence;
        TimeOfDayOccurence m_timeOfDayOccurence;
        DateTime m_startDateTime;
        DateTime m_endDateTime;
        int m_startMonth;
        int m_endMonth;
        DayOccurence m_dayOccurence;
        /// <summary>
        /// Null until the source finds a matching interval, and set back to null when none matches.
        /// </summary>
        Entity m_entity = null;

        const string MonthOccurencePropertyName = "MonthOccurence";
        const string MonthRangeEnabledPropertyName = "MonthRangeEnabled";
        const string StartMonthPropertyName = "StartMonth";
        public const string EndMonthPropertyName = "EndMonth";
        const string TimeOfDayOccurencePropertyName = "TimeOFDayOccurence";
        const string TimeRangeEnabledPropertyName = "TimeRangeEnabled";
        const string StartDateTimePropertyName = "StartDateTime";
        const string EndDateTimePropertyName = "EndDateTime";
        const string DayOfMonthRangeEnabledPropertyName = "DayOfMonthRangeEnabled";
        const string StartDayOfMonthPropertyName = "StartDayOfMonth";
        const string EndDayOfMonthPropertyName = "EndDayOfMonth";
        const string StartRangeEnabledPropertyName = "StartRangeEnabled";
        const string StartRangePropertyName = "StartRange";
        const string EndRangeEnabledPropertyName = "EndRangeEnabled";
        const string EndRangePropertyName = "EndRange";
        const string DayOccurencePropertyName = "DayOccurence";

        const string OnMondayPropertyName = "OnMonday";
        const string OnTuesdayPropertyName = "OnTuesday";
        const string OnWednesdayPropertyName = "OnWednesday";
        const string OnThursdayPropertyName = "OnThursday";
        const string OnFridayPropertyName = "OnFriday";
        const string OnSaturdayPropertyName = "OnSaturday";
        const string OnSundayPropertyName = "OnSunday";

        public SchedulerTimeIntervalData() { 
        }

        public Entity Entity {
            get {
                return m_entity;
            }
            set {
                this.m_entity = value;

                // Announces every row-backed property plus StartDateTime and EndDateTime, so
                // bindings refresh even when the new row is null and the getters return their
                // defaults.
                OnPropertyChanged(DayOfMonthRangeEnabledPropertyName);
                OnPropertyChanged(StartDayOfMonthPropertyName);
                OnPropertyChanged(EndDayOfMonthPropertyName);
                OnPropertyChanged(StartRangeEnabledPropertyName);
                OnPropertyChanged(StartRangePropertyName);
                OnPropertyChanged(EndRangeEnabledPropertyName);
                OnPropertyChanged(EndRangePropertyName);
                OnPropertyChanged(MonthRangeEnabledPropertyName);
                OnPropertyChanged(StartMonthPropertyName);
                OnPropertyChanged(EndMonthPropertyName);
                OnPropertyChanged(TimeRangeEnabledPropertyName);
                OnPropertyChanged(StartDateTimePropertyName);
                OnPropertyChanged(EndDateTimePropertyName);

                OnPropertyChanged(OnMondayPropertyName);
                OnPropertyChanged(OnTuesdayPropertyName);
                OnPropertyChanged(OnWednesdayPropertyName);
                OnPropertyChanged(OnThursdayPropertyName);
                OnPropertyChanged(OnFridayPropertyName);
                OnPropertyChanged(OnSaturdayPropertyName);
                OnPropertyChanged(OnSundayPropertyName);
            }
        }

        /// <summary>
        /// Only the getters check this. Setters write to m_entity directly, so they need Entity
        /// assigned first.
        /// </summary>
        private bool UseEntity {
            get {
                return (m_entity != null);
            }
        }


        /// <summary>
        /// MonthOccurence, TimeOfDayOccurence and DayOccurence are stored only in this object and
        /// are not written to the row.
        /// </summary>
        public MonthOccurence MonthOccurence {
            get { return m_monthOccurence; }
            set {
                m_monthOccurence = value;
                OnPropertyChanged(MonthOccurencePropertyName);
            }
        }

        public bool MonthRangeEnabled {
            // Without a row the month range reads as disabled and both month bounds read as 1.
            get { if (!UseEntity) return false; return m_entity.Time_Validity_MONTH_RANGE; }
            set { 
                m_entity.Time_Validity_MONTH_RANGE = value; 
                this.OnPropertyChanged(MonthRangeEnabledPropertyName); }
        }

        public int StartMonth {
            get { if (!UseEntity) return 1; return m_entity.Time_Range_MonthFrom; }
            set { 
                m_entity.Time_Range_MonthFrom = value;
                this.OnPropertyChanged(StartMonthPropertyName);
                // Keeps the start month no later than the end month. With from 3 and to 5, setting
                // StartMonth to 7 also sets the end month to 7 and notifies both.
                if (value > m_entity.Time_Range_MonthTo) {
                    m_entity.Time_Range_MonthTo = value;
                    OnPropertyChanged(EndMonthPropertyName);
                }
            }
        }

        public int EndMonth  {
            get { if (!UseEntity) return 1; return m_entity.Time_Range_MonthTo; }
            set { 
                m_entity.Time_Range_MonthTo = value;
                this.OnPropertyChanged(EndMonthPropertyName);
                // Mirror of StartMonth: with from 6, setting EndMonth to 4 pulls the start month
                // down to 4.
                if (m_entity.Time_Range_MonthFrom > value) {
                    m_entity.Time_Range_MonthFrom = value;
                    OnPropertyChanged(StartMonthPropertyName);
                }
            }
        }

        public TimeOfDayOccurence TimeOfDayOccurence {
            get { return m_timeOfDayOccurence; }
            set { 
                m_timeOfDayOccurence = value; 
                OnPropertyChanged(TimeOfDayOccurencePropertyName);
            }
        }

        public bool TimeRangeEnabled {
            // Without a row the time range reads as disabled.
            get { if (!UseEntity) return false; return m_entity.Time_Validity_TIME_RANGE; }
            set { 
                m_entity.Time_Validity_TIME_RANGE = value; 
                OnPropertyChanged(TimeRangeEnabledPropertyName);
            }
        }

        /// <summary>
        /// StartDateTime and EndDateTime are kept in fields, not in the row. Assigning a new Entity
        /// does not change them, even though their notifications are raised.
        /// </summary>
        public DateTime StartDateTime {
            get { return m_startDateTime; }
            set {
                m_startDateTime = value;
                OnPropertyChanged(StartDateTimePropertyName);
                // Applies when the start is later than the end; the end is then set to the same
                // value.
                if (m_startDateTime.CompareTo(m_endDateTime) == 1) {
                    this.m_endDateTime = m_startDateTime;
                    this.OnPropertyChanged(EndDateTimePropertyName);
                }
            }
        }

        public DateTime EndDateTime {
            get { return m_endDateTime; }
            set {
                m_endDateTime = value;
                OnPropertyChanged(EndDateTimePropertyName);
                // Same rule from the other side: an end earlier than the start moves the start to
                // it.
                if (m_startDateTime.CompareTo(m_endDateTime) == 1) {
                    this.m_startDateTime = m_endDateTime;
                    this.OnPropertyChanged(StartDateTimePropertyName);
                }
            }
        }

        public bool DayOfMonthRangeEnabled {
            get { 
                if (m_entity == null) return false; return m_entity.Time_Validity_DAY_RANGE; 
            }
            set { 
                m_entity.Time_Validity_DAY_RANGE = value; 
                OnPropertyChanged(DayOfMonthRangeEnabledPropertyName);
            }
        }

        public int StartDayOfMonth {
            get {
                // Without a row the day range reads as 1 to 31, with the range flag false.
                if (m_entity == null) return 1;
                return m_entity.Time_Range_DayFrom;
            }
            set {
                m_entity.Time_Range_DayFrom = value;
                OnPropertyChanged(StartDayOfMonthPropertyName);
                // With days 10 to 20, setting StartDayOfMonth to 25 also sets the end day to 25.
                if (value > m_entity.Time_Range_DayTo) {
                    m_entity.Time_Range_DayTo = value;
                    OnPropertyChanged(EndDayOfMonthPropertyName);
                }
            }
        }

        public int EndDayOfMonth {
            get {
                if (m_entity == null) return 31;
                return m_entity.Time_Range_DayTo;
            }
            set {
                m_entity.Time_Range_DayTo = value;
                OnPropertyChanged(EndDayOfMonthPropertyName);
                // With days 10 to 20, setting EndDayOfMonth to 5 also sets the start day to 5.
                if (m_entity.Time_Range_DayFrom > value) {
                    m_entity.Time_Range_DayFrom = value;
                    OnPropertyChanged(StartDayOfMonthPropertyName);
                }
            }
        }

        /// <summary>
        /// StartRangeEnabled and EndRangeEnabled are separate flags; the StartRange and EndRange
        /// values stay stored whatever the flags say.
        /// </summary>
        public bool StartRangeEnabled {
            get { if (!UseEntity) return false; return m_entity.Time_Validity_BEGIN; }
            set { 
                m_entity.Time_Validity_BEGIN = value; 
                OnPropertyChanged(StartRangeEnabledPropertyName);
            }
        }

        public DateTime StartRange {
            get {
                // Falls back to the DateTime default when there is no row or when the stored parts
                // do not form a valid date, such as day 31 in a 30-day month. In that case the
                // constructor throws and the exception is swallowed.
                DateTime res = new DateTime();
                if (UseEntity) {
                    try {
                        // Seconds are always 0 because the row stores only year through minute.
                        res = new DateTime(m_entity.Time_Begin_Year, m_entity.Time_Begin_Month, m_entity.Time_Begin_Day, m_entity.Time_Begin_Hour, m_entity.Time_Begin_Minute, 0);
                    } catch (Exception) {
                    }
                }
                return res;
            }
            set {
                // Only parts down to the minute are stored; seconds in the value are dropped.
                m_entity.Time_Begin_Year = value.Year;
                m_entity.Time_Begin_Month = value.Month;
                m_entity.Time_Begin_Day = value.Day;
                m_entity.Time_Begin_Hour = value.Hour;
                m_entity.Time_Begin_Minute = value.Minute;

                OnPropertyChanged(StartRangePropertyName);
                // EndRange is read back from the row, so a stored end that fails to form a date
                // reads as the default and is then overwritten with this start. The comparison
                // uses value with its seconds while EndRange has none, so 10:15:30 against an end
                // of 10:15 also rewrites the end, again as 10:15.
                if (value.CompareTo(EndRange) == 1) {
                    m_entity.Time_End_Year = value.Year;
                    m_entity.Time_End_Month = value.Month;
                    m_entity.Time_End_Day = value.Day;
                    m_entity.Time_End_Hour = value.Hour;
                    m_entity.Time_End_Minute = value.Minute;
                    OnPropertyChanged(EndRangePropertyName);
                }
            }
        }

        public bool EndRangeEnabled {
            get { if (!UseEntity) return false; return m_entity.Time_Validity_END; }
            set { 
                m_entity.Time_Validity_END = value;
                OnPropertyChanged(EndRangeEnabledPropertyName);
            }
        }

        public DateTime EndRange {
            get {
                DateTime res = new DateTime();
                if (UseEntity) {
                    try {
                        res = new DateTime(m_entity.Time_End_Year, m_entity.Time_End_Month, m_entity.Time_End_Day, m_entity.Time_End_Hour, m_entity.Time_End_Minute, 0);
                    } catch (Exception) {
                    }
                }
                return res;
            }
            set {
                m_entity.Time_End_Year = value.Year;
                m_entity.Time_End_Month = value.Month;
                m_entity.Time_End_Day = value.Day;
                m_entity.Time_End_Hour = value.Hour;
                m_entity.Time_End_Minute = value.Minute;

                OnPropertyChanged(EndRangePropertyName);
                // The start is read back from the row; when it is later than the new end, it is
                // set to the new end's minute-level parts.
                if (this.StartRange.CompareTo(value) == 1) {
                    m_entity.Time_Begin_Year = value.Year;
                    m_entity.Time_Begin_Month = value.Month;
                    m_entity.Time_Begin_Day = value.Day;
                    m_entity.Time_Begin_Hour = value.Hour;
                    m_entity.Time_Begin_Minute = value.Minute;
                    OnPropertyChanged(StartRangePropertyName);
                }
            }
        }

        public DayOccurence DayOccurence {
            get { return m_dayOccurence; }
            set { 
                m_dayOccurence = value;
                OnPropertyChanged(DayOccurencePropertyName);
            }
        }

        /// <summary>
        /// Each weekday flag reads false without a row and writes its own column.
        /// </summary>
        public bool OnMonday {
            get { if (m_entity == null) return false; return m_entity.Time_Validity_ON_MONDAY; }
            set {
                m_entity.Time_Validity_ON_MONDAY = value;
                OnPropertyChanged(OnMondayPropertyName);
            }
        }

        public bool OnTuesday {
            get { if (m_entity == null) return false; return m_entity.Time_Validity_ON_TUESDAY; }
            set {
                m_entity.Time_Validity_ON_TUESDAY = value;
                OnPropertyChanged(OnTuesdayPropertyName);
            }
        }

        public bool OnWednesday {
            get { if (m_entity == null) return false; return m_entity.Time_Validity_ON_WEDNESDAY; }
            set {
                m_entity.Time_Validity_ON_WEDNESDAY = value;
                OnPropertyChanged(OnWednesdayPropertyName);
            }
        }

        public bool OnThursday {
            get { if (m_entity == null) return false; return m_entity.Time_Validity_ON_THURSDAY; }
            set {
                m_entity.Time_Validity_ON_THURSDAY = value;
                OnPropertyChanged(OnThursdayPropertyName);
            }
        }

        public bool OnFriday {
            get { if (m_entity == null) return false; return m_entity.Time_Validity_ON_FRIDAY; }
            set {
                m_entity.Time_Validity_ON_FRIDAY = value;
                OnPropertyChanged(OnFridayPropertyName);
            }
        }

        public bool OnSaturday {
            get { if (m_entity == null) return false; return m_entity.Time_Validity_ON_SATURDAY; }
            set {
                m_entity.Time_Validity_ON_SATURDAY = value;
                OnPropertyChanged(OnSaturdayPropertyName);
            }
        }

        public bool OnSunday {
            get { if (m_entity == null) return false; return m_entity.Time_Validity_ON_SUNDAY; }
            set {
                m_entity.Time_Validity_ON_SUNDAY = value;
                OnPropertyChanged(OnSundayPropertyName);
            }
        }
    }

    /// <summary>
    /// Feeds SchedulerTimeIntervalData from two data views, one of time conditions and one of time
    /// intervals.
    /// </summary>
    public class SchedulerTimeIntervalSource: DbWpfCommonSource {
        const string ParameterTimeCondition = "TimeCondition";
        const string ParameterTimeInterval = "TimeInterval";

        SchedulerTimeIntervalData m_data = new SchedulerTimeIntervalData();

        /// <summary>
        /// The data object is bound once here and kept for the source's lifetime; only its Entity
        /// changes afterwards.
        /// </summary>
        public SchedulerTimeIntervalSource(DbWpfView view) : base(view) {
            ((FrameworkElement)m_View).DataContext = m_data;
        }

        public void Init(int timeConditionPar, int timeIntervalPar) {
            base.Init();
            
            // Both views are registered under the names that DbDataChanged uses to read them back.
            AddDataView(timeConditionPar, ParameterTimeCondition, true);
            AddDataView(timeIntervalPar, ParameterTimeInterval, true);
        }

        /// <summary>
        /// Runs on each data change; both views are read fresh every time.
        /// </summary>
        public override void DbDataChanged(SetDataEvent e) {
            var timeConds = GetDataView(ParameterTimeCondition);
            var timeIntervals = GetDataView(ParameterTimeInterval);

            // Acts only when exactly one condition row is present; with zero or several rows the
            // current Entity is left as it was.
            if (timeConds.Count == 1) {
                DB_TIME_CONDITIONS_Entity timeCond = new DB_TIME_CONDITIONS_Entity(timeConds[0].Row);
                Entity timeInterval = null;
                // Takes the first interval whose CondId equals the condition's Id. If none
                // matches, Entity becomes null and the editor shows its defaults.
                foreach (System.Data.DataRowView view in timeIntervals) {
                    Entity interval = new Entity(view.Row);
                    if (timeCond.Id == interval.CondId) {
                        timeInterval = interval; 
                        break;
                    }
                }
                m_data.Entity = timeInterval;
            }
        }

        protected override void Exit() {
        }
    }
}
