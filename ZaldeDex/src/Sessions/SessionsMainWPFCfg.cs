/*
 * Serializable settings for the sessions view: widget configurations in grid order plus the
 * selected session id, where the constructor's -1 means none.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ZaldeDex.Sessions
{
    [Serializable]
    public class SessionsMainWPFCfg
    {
        public SessionsMainWPFCfg()
        {
            OrderedSessionProps = new List<SessionPropWPFConfig>();
            SelectedSession = -1;
        }

        public List<SessionPropWPFConfig> OrderedSessionProps { set; get; }

        public decimal SelectedSession { get; set; }

    }
}
