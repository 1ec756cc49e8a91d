/*
 * Repeat kinds NONE 0 to ONCE 4, with the same numbers as ScheduleRepeatEnum.
 */
namespace ZaldeDex.Scheduler
{
    public enum SchedHow
    {
        NONE = 0,
        DAILY = 1,
        WEEKLY = 2,
        MONTHLY = 3,
        ONCE = 4
    }
}
