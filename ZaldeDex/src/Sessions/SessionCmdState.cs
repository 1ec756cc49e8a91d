/*
 * Command states, where REQUEST is 0 and the default, OK is 3, and 4 to 8 name unsupported
 * commands or missing and inactive sessions or sources.
 */
namespace ZaldeDex.Sessions
{
    public enum SessionCmdState
    {
        REQUEST = 0,
        IGNORE = 1,
        PENDING = 2,
        OK = 3,
        NOT_SUPPORTED = 4,
        SESSION_NOT_FOUND = 5,
        SESSION_NOT_ACTIVE = 6,
        SESSION_SOURCE_NOT_FOUND = 7,
        SESSION_SOURCE_NOT_ACTIVE = 8
    }
}
