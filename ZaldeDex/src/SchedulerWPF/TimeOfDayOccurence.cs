/*
 * Whether an event spans the whole day or only part of it.
 */
namespace ZaldeDex.SchedulerWPF
{
    public enum TimeOfDayOccurence
    {
        AllDay, PartOfADay
    }
}
