namespace ZaldeDex.SchedulerWPF
{
    /// <summary>
    /// pokud akce nebude probihat kazdy den, vznikaji tyto skupiny
    /// </summary>
    public enum MonthOccurence
    {
        /// <summary>
        /// EveryMonth is 0, so an unset value means every month.
        /// </summary>
        EveryMonth, SomeMonths
    }
}
