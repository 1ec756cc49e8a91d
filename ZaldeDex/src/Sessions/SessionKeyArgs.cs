/*
 * Event arguments for a session key action, carrying whether the key is up or down.
 */
using ZaldeDex.Common;
using ZaldeDex.Sessions.Pots;

namespace ZaldeDex.Sessions
{
    public class SessionKeyArgs : UIActionDelegateArgs
    {
        public bool keyUp;

        public SessionKeyArgs(bool keyIsUp)
        {
            keyUp = keyIsUp;
        }
    }
}
