namespace ZaldeDex.Common
{
    /// <summary>
    /// frekvence udalosti
    /// </summary>
    public enum EventFrequency
    {
        /// <summary>
        /// Implicit values run 0 to 4 in this order. They differ from ScheduleRepeatEnum, where
        /// DAILY is 1 and ONCE is 4.
        /// </summary>
        None, Once, Daily, Weekly, Monthly
    }
}
