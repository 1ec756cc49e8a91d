/*
 * Keep at -1 sits below Activate 0 and Deactivate 1, the same numbers as ActivateSourcesEnum.
 */
namespace ZaldeDex.SchedulerWPF.Commands
{
    /// <summary>
    /// stav session_api.set_active()
    /// </summary>
    public enum ActivateSessionCommandType
    {
        Keep = -1, Activate = 0, Deactivate = 1
    }
}
