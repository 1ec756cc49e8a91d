namespace ZaldeDex.Common
{
    /// <summary>
    /// dny v tydnu jako bitova maska
    /// </summary>
    public enum Days
    {
        /// <summary>
        /// One bit per day, with Monday lowest; Monday | Friday is 17. The enum lacks [Flags], so
        /// ToString prints such a combination as a number.
        /// </summary>
        Monday = 1,
        Tuesday = 2,
        Wednesday = 4,
        Thursday = 8,
        Friday = 16,
        Saturday = 32,
        Sunday = 64,
    }
}
