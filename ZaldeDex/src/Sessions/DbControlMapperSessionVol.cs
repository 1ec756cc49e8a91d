/*
 * Drives the session's master level meter from the row's MasterLevel, converted with the N8
 * logarithmic curve against the meter's Max. OnSetData does nothing until a MasterPot is assigned,
 * and assigning one resets the meter to 0.
 */
using System;
using CommonUtils;
using System.Data;
using DatabaseModel;
using ZaldeDex.Sessions.Pots;

namespace ZaldeDex.Sessions
{
    public class DbControlMapperSessionVol : DbControlBasicMapper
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

        public DbControlMapperSessionVol(SessionProp sessionProp)
        {
            if (sessionProp == null)
            {
                throw new NullReferenceException("Parameter 'sessionProp' couldn't be null!");
            }
            m_sessionProp = sessionProp;
        }

        protected override void OnSetData(DataRow dr)
        {
            if (m_masterPot == null)
            {
                return;
            }
            // While the activator is unchecked, the meter gets 0 whatever the row says, so an
            // inactive session shows no level.
            int meterLevel = m_masterPot.activator.Checked ? (int)(decimal)Row[SVIndices.MasterLevel] : 0;
            m_masterPot.level.Progress = AudioUtils.LinearToLogaritmic(meterLevel, AudioUtils.N8, AudioUtils.lnDivider8, m_masterPot.level.Max);
        }
    }
}
