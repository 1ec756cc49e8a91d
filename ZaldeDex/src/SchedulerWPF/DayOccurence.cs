namespace ZaldeDex.SchedulerWPF
{
    /// <summary>
    /// pokud akce nebude probihat kazdy den, vznikaji tyto skupiny
    /// </summary>
    public enum DayOccurence
    {
        /// <summary>
        /// Implicit values 0 to 2, so EveryDay is the default value.
        /// </summary>
        EveryDay, OnHolidays, SomeDays
    }
}
