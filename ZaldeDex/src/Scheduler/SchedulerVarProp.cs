namespace ZaldeDex.Scheduler
{
    /// <summary>
    /// Repeat settings of the selected task (TaskId): the view shown follows the task's Sched column
    /// (DAILY / WEEKLY / MONTHLY / ONCE). These are the administration's task-schedule views
    /// (AdminAPI SchedSpec), which edit the same SCHED_TASKS row.
    /// </summary>
    public class SchedulerVarProp : AdminAPI.Misc.Scheduler.SchedSpec
    {
    }
}
