/*
 * Axis flags, where Horizontal | Vertical gives 3 for both axes.
 */
using System;

namespace ZaldeDex.Common
{
    [Flags]
    public enum ISchedulerControlDirection
    {
        None = 0,
        Horizontal = 1,
        Vertical = 2
    }
}
