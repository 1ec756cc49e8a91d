namespace ZaldeDex.Sessions
{
    public enum SessionCmd
    {
        /// <summary>
        /// Explicit codes 0 to 15. NONE is 0 and therefore the default value. The commands from
        /// SetFile on carry a file / duration in CmdPar3-4 (Scheduler.CreateSchedulerAction turns
        /// -1 there into 0 for them), so they must stay declared after the older commands.
        /// </summary>
        NONE = 0,
        PLAY = 1,
        STOP = 2,
        PAUSE = 3,
        NEXT = 4,
        PREV = 5,
        SET_VOL = 6,
        SET_BAL = 7,
        SET_POS = 8,
        ACTIVATE_SESSION = 9,
        DEACTIVATE_SESSION = 10,
        ENABLE_SOURCE = 11,
        DISABLE_SOURCE = 12,
        SetFile = 13,
        SET_TIMING = 14,
        PLAY_AREA_EVENT = 15
    }
}
