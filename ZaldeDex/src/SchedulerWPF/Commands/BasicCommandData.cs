/*
 * Holds an enabled flag and a delay, split into hours, minutes and seconds, measured from a start
 * time. AbsoluteTime is computed as the start time plus the delay, and assigning it recalculates
 * the delay. Each delay setter also raises a notification for AbsoluteTime, so controls bound to
 * either form stay in step.
 */
using System;
using ZaldeDex.Common;

namespace ZaldeDex.SchedulerWPF.Commands
{
    public class BasicCommandData : ANotifyPropertyChanged
    {
        private bool m_isEnabled;
        private int m_deltaHours;
        private int m_deltaMinutes;
        private int m_deltaSecond;
        private DateTime m_startTime;

        public bool IsEnabled
        {
            get { return m_isEnabled; }
            set
            {
                m_isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        public int DeltaHours
        {
            get { return m_deltaHours; }
            set
            {
                m_deltaHours = value;
                OnPropertyChanged("DeltaHours");
                OnPropertyChanged("AbsoluteTime");
            }
        }

        public int DeltaMinutes
        {
            get { return m_deltaMinutes; }
            set
            {
                m_deltaMinutes = value;
                OnPropertyChanged("DeltaMinutes");
                OnPropertyChanged("AbsoluteTime");
            }
        }

        public int DeltaSeconds
        {
            get { return m_deltaSecond; }
            set
            {
                m_deltaSecond = value;
                OnPropertyChanged("DeltaSeconds");
                OnPropertyChanged("AbsoluteTime");
            }
        }

        public DateTime AbsoluteTime
        {
            // Example: a start of 10:00:00 with a delay of 1 h, 30 min and 15 s gives 11:30:15.
            get { return m_startTime.Add(new TimeSpan(m_deltaHours, m_deltaMinutes, m_deltaSecond)); }
            set
            {
                // A time earlier than the start is ignored without raising any notification.
                if (m_startTime.CompareTo(value) <= 0) // value >= m_startTime
                {
                    TimeSpan delta = value.Subtract(m_startTime);
                    // Only the Hours, Minutes and Seconds components are kept, so days and
                    // milliseconds are dropped. A difference of 25 h 10 min gives DeltaHours 1 and
                    // DeltaMinutes 10.
                    m_deltaHours = delta.Hours;
                    m_deltaMinutes = delta.Minutes;
                    m_deltaSecond = delta.Seconds;
                    OnPropertyChanged("AbsoluteTime");
                    OnPropertyChanged("DeltaHours");
                    OnPropertyChanged("DeltaMinutes");
                    OnPropertyChanged("DeltaSeconds");
                }
            }
        }

        public DateTime StartTime
        {
            get { return m_startTime; }
            // Changing the start keeps the delay and moves AbsoluteTime along with it.
            set
            {
                m_startTime = value;
                OnPropertyChanged("AbsoluteTime");
            }
        }        
    }
}
