using System;
using System.Collections.Generic;

namespace ZaldeDex.Sources.EventArg
{
    /// <summary>
    /// The sources (list items) to insert into the selected session.
    /// </summary>
    public class SourcesEventArgs : EventArgs
    {
        public SourcesEventArgs()
        {
            Sources = new List<object>();
        }

        public List<object> Sources { get; private set; }
    }
}
