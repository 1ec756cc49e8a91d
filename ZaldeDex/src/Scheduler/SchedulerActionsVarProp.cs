using Wrapper;

namespace ZaldeDex.Scheduler
{
    /// <summary>
    /// Command-dependent part of the selected action's properties (ActionId): the view shown follows
    /// the action's Cmd column. The WinForms scheduler has no per-command editors (the command
    /// parameters are edited in the table view, SchedulerActionsTabView), so no named view is shown.
    /// </summary>
    public class SchedulerActionsVarProp : DbVariableView
    {
        public override void Init()
        {
            SetDefaultView(null);
            AddProvidedParFromParent("ActionId");
            int par = AddNeededPar("ELLELIX_SRVT_SEQUENCES_ACTIONS", "Par(ActionId)", "Cmd");
            SetVariablePar(par, "Cmd");
        }
    }
}
