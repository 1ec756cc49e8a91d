/*
 * Gradient end flags, where Start | End gives 3 for both ends.
 */
using System;

namespace ZaldeDex.Common
{
    [Flags]
    public enum SchedulerControlGradientEnum 
    {
        None = 0, Start = 1, End = 2
    }
}
