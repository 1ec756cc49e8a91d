namespace ZaldeDex.Common
{
    /// <summary>
    /// konverze rad tydne v danem mesici
    /// </summary>
    public enum OrdinalWeek
    {
        /// <summary>
        /// First to Fourth are 1 to 4. Last is -1 rather than 5, so it is not reached by counting
        /// up from First.
        /// </summary>
        First = 1, Second = 2, Third = 3, Fourth = 4, Last = -1
    }

}
