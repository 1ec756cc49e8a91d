using System;

namespace ZaldeDex.Sessions.EventArg
{
    /// <summary>
    /// A destination that was added to a master pot.
    /// </summary>
    public class DestinationEventArgs : EventArgs
    {
        public DestinationEventArgs(Destination destination)
        {
            Destination = destination;
        }

        public Destination Destination { get; private set; }
    }
}
