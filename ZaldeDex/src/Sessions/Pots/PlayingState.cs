/*
 * Four player states, where STOPPED is 0 and so the default.
 */
namespace ZaldeDex.Sessions.Pots
{
    public enum PlayingState
    {
        STOPPED,
        READING,
        PLAYING,
        PAUSED,
    }
}
