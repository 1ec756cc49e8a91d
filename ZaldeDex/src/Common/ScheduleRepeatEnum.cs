/*
 * Repeat kinds, where ONCE is 4, after MONTHLY, not next to NONE.
 */
namespace ZaldeDex.Common
{
    public enum ScheduleRepeatEnum
    {
        NONE = 0, DAILY = 1, WEEKLY = 2, MONTHLY = 3, ONCE = 4
    }
}
