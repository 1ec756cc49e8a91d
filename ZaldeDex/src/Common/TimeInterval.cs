/*
 * Holds a start and end time that can be edited, combined and shifted, and reports each edit
 * through a Changed event carrying a snapshot of the previous values. Setters copy the current
 * values with Clone before writing and raise Changed only when something actually differs. The
 * operators build new, unsubscribed intervals: one spans both operands, one keeps their overlap,
 * and one shifts by a TimeSpan.
 */
using System;

namespace ZaldeDex.Common
{
    public class TimeInterval
    {
        public event EventHandler<TimeIntervalChangeArgs> Changed;
        private DateTime start, end;
        /// <summary>
        /// Setting Start leaves End as it is, so a later Start can make the interval invalid.
        /// </summary>
        public DateTime Start
        {
            get
            {
                return this.start;
            }
            set
            {
                TimeInterval old = Clone();
                this.start = value;
                if (start != old.start)
                    OnChange(this, new TimeIntervalChangeArgs(old));
            }
        }
        public DateTime End
        {
            get
            {
                return this.end;
            }
            set
            {
                TimeInterval old = Clone();
                this.end = value;
                if (end != old.end)
                    OnChange(this, new TimeIntervalChangeArgs(old));
            }
        }
        /// <summary>
        /// Setting Period keeps Start and moves End, e.g. Start 10:00 with Period = 2h gives End
        /// 12:00; a negative period gives an invalid interval.
        /// </summary>
        public TimeSpan Period
        {
            get { return this.end - this.start; }
            set
            {
                TimeInterval old = Clone();
                this.end = this.start + value;
                if (old.Period != this.Period)
                    OnChange(this, new TimeIntervalChangeArgs(old));
            }
        }
        /// <summary>
        /// Zero-length intervals count as valid; only End before Start does not.
        /// </summary>
        public bool IsValid()
        {
            return end >= start;
        }

        public TimeInterval(DateTime startTime, DateTime endTime)
        {
            this.start = startTime;
            this.end = endTime;
        }

        /// <summary>
        /// Period runs through its setter here, but no handler can be subscribed yet during
        /// construction, so no event fires.
        /// </summary>
        public TimeInterval(DateTime startTime, TimeSpan period)
        {
            this.start = startTime;
            this.end = startTime;
            this.Period = period;
        }

        /// <summary>
        /// Sets both ends at once and raises at most one Changed, so handlers never see a
        /// half-updated pair.
        /// </summary>
        public void SetInterval(DateTime startTime, DateTime endTime)
        {
            TimeInterval old = Clone();
            this.start = startTime;
            this.end = endTime;
            if (start != old.start || end != old.end)
                OnChange(this, new TimeIntervalChangeArgs(old));
        }
        public static TimeInterval operator +(TimeInterval i1, TimeInterval i2)
        {
            // Returns the span from the earliest start to the latest end, filling any gap, e.g.
            // [9-10] + [11-12] gives [9-12].
            TimeInterval result = new TimeInterval(SchedulerHelpers.Min(i1.start, i2.start), SchedulerHelpers.Max(i1.end, i2.end));
            if (result.IsValid())
                return result;
            return null;
        }
        /// <summary>
        /// Returns a new interval with both ends shifted; the original and its handlers are
        /// untouched.
        /// </summary>
        public static TimeInterval operator +(TimeInterval interval, TimeSpan offset)
        {
            return new TimeInterval((interval.start + offset), (interval.end + offset));
        }
        /// <summary>
        /// Shifts both ends in place by writing the fields directly, so Changed is not raised.
        /// </summary>
        public void Offset(TimeSpan offset)
        {
            this.start += offset;
            this.end += offset;
        }
        /// <summary>
        /// Returns the overlap, e.g. [9-11] &amp; [10-12] gives [10-11]; touching intervals give
        /// zero length, and disjoint ones give null because start would follow end.
        /// </summary>
        public static TimeInterval operator &(TimeInterval i1, TimeInterval i2)
        {
            TimeInterval result = new TimeInterval(SchedulerHelpers.Max(i1.start, i2.start), SchedulerHelpers.Min(i1.end, i2.end));
            if (result.IsValid())
                return result;
            return null;
        }
        protected void OnChange(object sender, TimeIntervalChangeArgs args)
        {
            // Copying the delegate first means a handler removed after the null test cannot cause
            // a null call.
            EventHandler<TimeIntervalChangeArgs> handler = this.Changed;
            if (handler != null)
                handler(sender, args);
        }
        /// <summary>
        /// The copy carries only the two times, not the event subscribers.
        /// </summary>
        private TimeInterval Clone()
        {
            return new TimeInterval(start, end);
        }
        public override string ToString()
        {
            return string.Format("['{0}' - '{1}', {2}]", start, end, Period);
        }
        /// <summary>
        /// oldInterval is the snapshot taken before the change, so handlers can compare it with the
        /// sender's current values.
        /// </summary>
        public class TimeIntervalChangeArgs : EventArgs
        {
            public TimeInterval oldInterval;
            public TimeIntervalChangeArgs(TimeInterval oldInterval)
            {
                this.oldInterval = oldInterval;
            }
        }
    }
}
