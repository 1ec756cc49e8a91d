namespace ZaldeDex.Scheduler
{
    /// <summary>
    /// stav session_api.set_active()
    /// </summary>
    public enum ActivateSourcesEnum
    {
        /// <summary>
        /// Same numbers as ActivateSessionCommandType. ACTIVATE is 0 and therefore the default
        /// value.
        /// </summary>
        KEEP = -1,
        ACTIVATE = 0,
        DEACTIVATE = 1
    }
}
