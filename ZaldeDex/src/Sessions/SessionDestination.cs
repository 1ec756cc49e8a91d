/*
 * Describes one destination of a session: the session id, its own id, a destination id and a
 * destination type, which is given directly or parsed from text. Two hash keys come from these
 * values. The session-invariant key mixes id and type. GetHashCode adds the session id on top of
 * that key, so the same source in different sessions normally gets different codes.
 */
using System;
using CommonUtils;
using ZaldeDex.Common;
using Utils = ZaldeDex.Common.Utils;

namespace ZaldeDex.Sessions
{
    public class SessionDestination
    {
        private decimal m_sessionId;
        public decimal SessionId { get { return m_sessionId; } set { m_sessionId = value; } }

        private decimal m_destId;
        public decimal DestId { get { return m_destId; } set { m_destId = value; } }
        private decimal m_id;
        public decimal Id { get { return m_id; } set { m_id = value; } }
        
        private SessionDestinationType m_type;        
        public SessionDestinationType Type { get { return m_type; } set { m_type = value; } }

        public SessionDestination(decimal sessionId, decimal id, decimal destinationId, SessionDestinationType destinationType)
        {
            m_sessionId = sessionId;
            m_destId = destinationId;
            m_id = id;
            m_type = destinationType;
        }

        public SessionDestination(decimal sessionId, decimal id, decimal destinationId, string destinationTypeString)
        {
            m_sessionId = sessionId;
            m_destId = destinationId;
            m_id = id;
            m_type = Utils.String2Enum<SessionDestinationType>(destinationTypeString);
        }

        /// <summary>
        /// Static form of the instance method below, so callers can compute the same key from an id
        /// and type without building an object.
        /// </summary>
        public static int GetSessionInvariantHashCode(decimal id, SessionDestinationType type)
        {
            return Utils.MakeHash(id, (int)type);
        }

        public int GetSessionInvariantHashCode()
        {
            return Utils.MakeHash(m_id, (int)m_type);
        }

        //sessionInvariantHashCode can be used for
        //identifying all destinations for the same source across sessions
        public override int GetHashCode()
        {
            // Starts from the invariant key and mixes in m_sessionId, so equal id and type pairs
            // are told apart by session.
            return Utils.MakeHash(this.GetSessionInvariantHashCode(), m_sessionId);
        }
    }
}
