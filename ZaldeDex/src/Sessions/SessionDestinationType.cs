/*
 * Seven destination kinds, where NONE at 0 is the default.
 */
namespace ZaldeDex.Sessions
{
    public enum SessionDestinationType
    {
        NONE = 0,
        LOCAL_HW = 1,
        SPEAKER = 2,
        COMMON_DST = 3,
        GROUP = 4,
        MIKE = 5,
        HTTP = 6
    }
}
