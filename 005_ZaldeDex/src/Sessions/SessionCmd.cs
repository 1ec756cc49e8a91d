namespace ZaldeDex.Sessions
{
    public enum SessionCmd
    {
        /// <summary>
        /// Explicit codes 0 to 12. NONE is 0 and therefore the default value.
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
        DISABLE_SOURCE = 12
    }
}
