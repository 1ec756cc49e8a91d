using System;

namespace ZaldeDex.Sessions.EventArg
{
    /// <summary>
    /// A session (by id) that was created.
    /// </summary>
    public class SessionEventArgs : EventArgs
    {
        public SessionEventArgs(decimal sessionId)
        {
            SessionId = sessionId;
        }

        public decimal SessionId { get; private set; }
    }
}
