/*
 * Keeps the session's State text from the row in m_state, writing it only when it differs from the
 * stored value. Nothing in this class reads m_state back. Assigning a MasterPot resets its level
 * meter to 0.
 */
using System;
using System.Data;
using DatabaseModel;
using ZaldeDex.Sessions.Pots;

namespace ZaldeDex.Sessions
{
    public class DbControlMapperSessionInfo : DbControlBasicMapper
    {
        private SessionProp m_sessionProp;
        public object Tag { get { return m_sessionProp; } }
        public MasterPot MasterPot
        {
            get { return m_masterPot; }
            set
            {
                m_masterPot = value;
                m_masterPot.level.Progress = 0;
            }
        }

        public SessionProp SessionProp
        {
            get { return m_sessionProp; }
            set { m_sessionProp = value; }
        }
        private MasterPot m_masterPot;
        string m_state = "";

        /// <summary>
        /// A null sessionProp throws NullReferenceException.
        /// </summary>
        public DbControlMapperSessionInfo(SessionProp sessionProp)
        {
            if (sessionProp == null)
            {
                throw new NullReferenceException("Parameter 'sessionProp' couldn't be null!");
            }
            m_sessionProp = sessionProp;
        }

        protected override void OnSetData(DataRow dr)
        {
            if (m_state != (string)dr[SIIndices.State])
            {
                m_state = (string)dr[SIIndices.State];
            }
        }
    }
}
