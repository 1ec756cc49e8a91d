/*
 * Shows a source's meter level. Each row's linear Level is converted with the N8 logarithmic curve
 * against the meter's Max. Assigning a pot resets the meter to 0, and the previous Progress is
 * kept in oldValue just before each update. The playlist volume mapper builds on this through its
 * base.OnSetData call.
 */
using System;
using System.Data;
using DatabaseModel;
using ZaldeDex.Sessions.Pots;
using CommonUtils;


namespace ZaldeDex.Sessions
{
    public class DbControlMapperSessionSrcVol : DbControlBasicMapper
    {
        public object Tag { get { return m_sessionPot; } }
        public SessionPot SessionPot
        {
            get { return m_sessionPot; }
            set
            {
                m_sessionPot = value;
                m_sessionPot.level.Progress = 0;
            }
        }
        protected SessionPot m_sessionPot;
        protected int oldValue;

        public DbControlMapperSessionSrcVol(SessionPot sessionPot)
        {
            if (sessionPot == null)
            {
                throw new NullReferenceException("Parameter 'sessionPot' couldn't be null!");
            }
            SessionPot = sessionPot;
        }

        protected override void OnSetData(DataRow dr)
        {
            int meterLevel = (int)(decimal)Row[SSVIndices.Level];
            oldValue = m_sessionPot.level.Progress;
            m_sessionPot.level.Progress = AudioUtils.LinearToLogaritmic(meterLevel, AudioUtils.N8, AudioUtils.lnDivider8, m_sessionPot.level.Max);
        }
    }
}
