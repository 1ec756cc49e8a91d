/*
 * Adapts a scheduled-task entity for WPF data binding. Each scheduling property reads from the
 * wrapped entity, or returns a fixed default while no entity is set. Each setter writes through to
 * the entity and raises PropertyChanged. Assigning Entity raises change notifications for the
 * dependent property names, so bound controls re-read every value at once. The constructor also
 * builds two lookup lists of value and localized-text pairs, one for ordinal weeks and one for
 * weekdays, which selectors can bind to.
 */
using System;
using ZaldeDex.Entities;
using System.ComponentModel;
using Sched = ZaldeDex.Constants.SCHED_TASKS.Sched;
using Ordinal = ZaldeDex.Constants.SCHED_TASKS.Ordinal;
using System.Collections.ObjectModel;
using Wrapper;
using CommonUtils;

namespace ZaldeDex.Common
{
    public class EventDateTimeSelectorData : INotifyPropertyChanged
    {
        #region Variables & Properties

        /// <summary>
        /// Null until Entity is assigned. The getters check for null, but the setters dereference
        /// it directly, so a value can only be written after an entity has been set.
        /// </summary>
        private SCHED_TASKS_Entity m_entity;
        /// <summary>
        /// Kept here rather than in the entity, so replacing Entity leaves it unchanged and raises
        /// no notification for it.
        /// </summary>
        private bool m_isEnabled = false;

        public event PropertyChangedEventHandler PropertyChanged;

        public EventDateTimeSelectorData()
        {
            InitializeOrdinalWeeks();
            InitializeOrdinalDays();
        }

        private void InitializeOrdinalWeeks()
        {
            OrdinalWeeks = new ObservableCollection<LocalizedItem>();
            // Weeks.Add is called with the full constant path because, inside this class, the
            // simple name Ordinal resolves to the Ordinal property rather than to the type alias.
            AddOrdinalWeek(Constants.SCHED_TASKS.Ordinal.OrdinalType.NR_1ST, "SCHED_1ST");
            AddOrdinalWeek(Constants.SCHED_TASKS.Ordinal.OrdinalType.NR_2ND, "SCHED_2ND");
            AddOrdinalWeek(Constants.SCHED_TASKS.Ordinal.OrdinalType.NR_3RD, "SCHED_3RD");
            AddOrdinalWeek(Constants.SCHED_TASKS.Ordinal.OrdinalType.NR_4TH, "SCHED_4TH");
            AddOrdinalWeek(Constants.SCHED_TASKS.Ordinal.OrdinalType.LAST, "SCHED_LAST");
        }
        
        private void AddOrdinalWeek(Ordinal.OrdinalType week, string localizationKey)
        {
            // Value holds the enum name, for example "NR_1ST", so a selector's chosen value is
            // text rather than the enum itself.
            OrdinalWeeks.Add(new LocalizedItem{Value = week.ToString(), Text=National.GetText(localizationKey)});
        }

        private void InitializeOrdinalDays()
        {
            OrdinalDays = new ObservableCollection<LocalizedItem>();
            // The list starts on Monday and ends on Sunday, which is not the numeric order of
            // DayOfWeek, where Sunday is 0.
            AddOrdinalDay(DayOfWeek.Monday);
            AddOrdinalDay(DayOfWeek.Tuesday);
            AddOrdinalDay(DayOfWeek.Wednesday);
            AddOrdinalDay(DayOfWeek.Thursday);
            AddOrdinalDay(DayOfWeek.Friday);
            AddOrdinalDay(DayOfWeek.Saturday);
            AddOrdinalDay(DayOfWeek.Sunday);
        }

        private void AddOrdinalDay(DayOfWeek day)
        {
            // The lookup key is the prefix plus the day name, uppercased. For example, Monday
            // becomes "SCHED_MONDAY", and the stored Value is "Monday".
            OrdinalDays.Add(new LocalizedItem { Value = day.ToString(), Text = National.GetText((string.Format("{0}{1}", "SCHED_", day)).ToUpper()) });    
        }

        public SCHED_TASKS_Entity Entity
        {
            get { return m_entity; }
            set 
            { 
                // Only property names are raised here. Each getter then reads the new entity, or
                // falls back to its default when the value is null.
                m_entity = value;
                OnPropertyChanged("Frequency");
                OnPropertyChanged("Start");
                OnPropertyChanged("StartDate");
                OnPropertyChanged("Days");
                OnPropertyChanged("Weeks");
                OnPropertyChanged("DaysOfWeek");
                OnPropertyChanged("IsMondaySelected");
                OnPropertyChanged("IsTuesdaySelected");
                OnPropertyChanged("IsWednesdaySelected");
                OnPropertyChanged("IsThursdaySelected");
                OnPropertyChanged("IsFridaySelected");
                OnPropertyChanged("IsSaturdaySelected");
                OnPropertyChanged("IsSundaySelected");
                OnPropertyChanged("UseOrdinal");
                OnPropertyChanged("DayNumber");
                OnPropertyChanged("Ordinal");
                OnPropertyChanged("DayOfMonth");
                OnPropertyChanged("DayOfWeek");
            }
        }

        protected void OnPropertyChanged(string name)
        {
            // Copying the delegate to a local first means that a subscriber removed between the
            // null check and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        public Sched.SchedType Frequency
        {
            get
            {
                if (m_entity == null)
                    return Sched.SchedType.NONE;

                return m_entity.Frequency;
            }
            set
            {
                m_entity.Frequency = value;
                OnPropertyChanged("Frequency");
            }
        }

        public DateTime Start
        {
            get 
            {
                // DateTime.Now is evaluated on every read, so without an entity the value shown
                // moves forward each time the binding refreshes.
                if (m_entity == null)
                    return DateTime.Now;

                return m_entity.Start;
            }
            set
            {
                m_entity.Start = value;
                OnPropertyChanged("Start");
            }
        }

        public DateTime StartDate
        {
            get
            {
                if (m_entity == null)
                    return DateTime.Now;

                return m_entity.StartDate;
            }
            set
            {
                m_entity.StartDate = value;
                OnPropertyChanged("StartDate");
            }
        }

        public int Days
        {
            get
            {
                // Without an entity, the interval defaults to 1 and Weeks below does the same.
                if (m_entity == null)
                    return 1;

                return m_entity.Days;
            }
            set
            {
                m_entity.Days = value;
                OnPropertyChanged("Days");
            }
        }

        public int Weeks
        {
            get
            {
                if (m_entity == null)
                    return 1;

                return m_entity.Weeks;
            }
            set
            {
                m_entity.Weeks = value;
                OnPropertyChanged("Weeks");
            }
        }

        public bool IsMondaySelected
        {
            get
            {
                // Every weekday flag defaults to true while there is no entity, so all seven days
                // appear selected.
                if (m_entity == null)
                    return true;

                return m_entity.IsMondaySelected;
            }
            set
            {
                m_entity.IsMondaySelected = value;
                OnPropertyChanged("IsMondaySelected");
            }
        }

        public bool IsTuesdaySelected
        {
            get
            {
                if (m_entity == null)
                    return true;

                return m_entity.IsTuesdaySelected;
            }
            set
            {
                m_entity.IsTuesdaySelected = value;
                OnPropertyChanged("IsTuesdaySelected");
            }
        }

        public bool IsWednesdaySelected
        {
            get
            {
                if (m_entity == null)
                    return true;

                return m_entity.IsWednesdaySelected;
            }
            set
            {
                m_entity.IsWednesdaySelected = value;
                OnPropertyChanged("IsWednesdaySelected");
            }
        }

        public bool IsThursdaySelected
        {
            get
            {
                if (m_entity == null)
                    return true;

                return m_entity.IsThursdaySelected;
            }
            set
            {
                m_entity.IsThursdaySelected = value;
                OnPropertyChanged("IsThursdaySelected");
            }
        }

        public bool IsFridaySelected
        {
            get
            {
                if (m_entity == null)
                    return true;

                return m_entity.IsFridaySelected;
            }
            set
            {
                m_entity.IsFridaySelected = value;
                OnPropertyChanged("IsFridaySelected");
            }
        }

        public bool IsSaturdaySelected
        {
            get
            {
                if (m_entity == null)
                    return true;

                return m_entity.IsSaturdaySelected;
            }
            set
            {
                m_entity.IsSaturdaySelected = value;
                OnPropertyChanged("IsSaturdaySelected");
            }
        }
        
        public bool IsSundaySelected
        {
            get
            {
                if (m_entity == null)
                    return true;

                return m_entity.IsSundayelected;
            }
            set
            {
                m_entity.IsSundayelected = value;
                OnPropertyChanged("IsSundaySelected");
            }
        }
        
        public bool UseOrdinal
        {
            get
            {
                // Without an entity, the default is the day-of-month form instead of the ordinal
                // form.
                if (m_entity == null)
                    return false;

                return m_entity.UseOrdinal;
            }
            set
            {
                m_entity.UseOrdinal = value;
                OnPropertyChanged("UseOrdinal");
            }
        }
        
        public int DayOfMonth
        {
            get
            {
                if (m_entity == null)
                    return 1;

                return m_entity.DayOfMonth;
            }
            set
            {
                m_entity.DayOfMonth = value;
                OnPropertyChanged("DayOfMonth");
            }
        }

        public Ordinal.OrdinalType Ordinal
        {
            get
            {
                // The full path is needed here because, within this class, Ordinal names this
                // property.
                if (m_entity == null)
                    return Constants.SCHED_TASKS.Ordinal.OrdinalType.NR_1ST;

                return m_entity.Ordinal;
            }
            set
            {
                m_entity.Ordinal = value;
                OnPropertyChanged("Ordinal");
            }
        }

        public DayOfWeek DayOfWeek
        {
            get
            {
                // The DayOfWeek type and the DayOfWeek property share a name, so DayOfWeek.Monday
                // resolves to the enum member.
                if (m_entity == null)
                    return DayOfWeek.Monday;

                return m_entity.DayOfWeek;
            }
            set
            {
                m_entity.DayOfWeek = value;
                OnPropertyChanged("DayOfWeek");
            }
        }

        /// <summary>
        /// Both lists are filled once in the constructor. Assigning a new collection later raises
        /// no PropertyChanged, so bindings would keep showing the old one.
        /// </summary>
        public ObservableCollection<LocalizedItem> OrdinalWeeks { get; set; }
        public ObservableCollection<LocalizedItem> OrdinalDays { get; set; }

        public bool IsEnabled
        {
            get
            {
                return m_isEnabled;
            }
            set
            {
                m_isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }
        #endregion
    }
}
