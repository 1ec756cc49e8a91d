/*
 * Two-way link between a session's row and its controls: the SessionProp name, priority and
 * channel, and the MasterPot volume, balance, mute and activator. Most user changes are written
 * into the row through SafeRowSet. Activation is sent instead as a command. OnSetData copies the
 * row back into the controls, converting volume between the linear row value and the logarithmic
 * control scale and shifting the channel between 0-based and 1-based numbering.
 */
using System;
using CommonUtils;
using System.Data;
using ZaldeDex.Sessions.Pots;
using ZaldeDex.Common;
using DatabaseModel;
using ZaldeDex.Sessions.CmdsManagers;

namespace ZaldeDex.Sessions
{
    public class DbControlMapperSession : DbControlBasicMapper
    {
        private SessionProp m_sessionProp;
        public object Tag { get { return m_sessionProp; } }
        /// <summary>
        /// Assigning a non-null pot registers it with SessionProp, hooks the control handlers and
        /// calls SetData(Row) so the controls show the current row at once. A null pot is only
        /// stored, and OnSetData then refreshes just the label.
        /// </summary>
        public MasterPot MasterPot
        {
            get { return m_masterPot; }
            set
            {
                m_masterPot = value;
                if (m_masterPot != null)
                {
                    SessionProp.AddPot(m_masterPot);
                    m_masterPot.volume.ValueChanged += new EventHandler(volume_ValueChanged);
                    m_masterPot.balance.ValueChanged += new EventHandler(balance_ValueChanged);
                    m_masterPot.mute.CheckedChanged += new EventHandler(mute_CheckedChanged);
                    m_masterPot.activator.CheckedChanged += new EventHandler(activator_CheckedChanged);
                    SessionProp.priority.ValueChanged += new EventHandler(priority_ValueChanged);
                    SessionProp.channel.ValueChanged += new EventHandler(channel_ValueChanged);
                    SetData(Row);
                }
            }
        }

        private void channel_ValueChanged(object sender, EventArgs e)
        {
            // The control counts channels from 1 and the row from 0, so control value 3 is stored
            // as 2. OnSetData adds the 1 back.
            SafeRowSet(SIndices.Channel, SessionProp.channel.Value - 1);            
        }

        private void priority_ValueChanged(object sender, EventArgs e)
        {
            SafeRowSet(SIndices.Priority, SessionProp.priority.Value);
        }

        private void mute_CheckedChanged(object sender, EventArgs e)
        {
            SafeRowSet(SIndices.Flags_MUTED, m_masterPot.mute.Checked);
        }

        private void balance_ValueChanged(object sender, EventArgs e)
        {
            SafeRowSet(SIndices.MasterBalance, m_masterPot.balance.Value);
        }

        private void volume_ValueChanged(object sender, EventArgs e)
        {
            // Converts the control's logarithmic value to the linear value the row stores, using
            // the N64 curve and the control's maximum. OnSetData applies the inverse conversion.
            int vol = AudioUtils.LogaritmicToLinear(m_masterPot.volume.Value, AudioUtils.N64, m_masterPot.volume.MaximumValue);
            SafeRowSet(SIndices.MasterVolume, vol);
        }

        public SessionProp SessionProp
        {
            get { return m_sessionProp; }
            set { m_sessionProp = value; }
        }
        private MasterPot m_masterPot;
        private bool m_state;

        /// <summary>
        /// A null sessionProp throws NullReferenceException before any handler is attached.
        /// </summary>
        public DbControlMapperSession(SessionProp sessionProp)
        {
            if (sessionProp == null)
            {
                throw new NullReferenceException("Parameter 'sessionProp' couldn't be null!");
            }
            m_sessionProp = sessionProp;
            m_sessionProp.label1.TextChanged += new EventHandler(label1_TextChanged);
        }

        void label1_TextChanged(object sender, EventArgs e)
        {
            SafeRowSet(SIndices.pName, m_sessionProp.label1.Text);
        }


        /// <summary>
        /// Activation goes out as an ACTIVATE_SESSION or DEACTIVATE_SESSION command for the pot's
        /// session id, not through SafeRowSet. Nothing is sent while IsChangingFromDb is true.
        /// </summary>
        private void activator_CheckedChanged(object sender, EventArgs e)
        {
            if (IsChangingFromDb)
            {
                return;
            }

            if (m_masterPot.activator.Checked)
            {
                SessionsCmdsManager.DoCommand(new SessionCommandRequest(SessionCmd.ACTIVATE_SESSION, m_masterPot.Cfg.sessionId, -1, -1, -1), null);
            }
            else
            {
                SessionsCmdsManager.DoCommand(new SessionCommandRequest(SessionCmd.DEACTIVATE_SESSION, m_masterPot.Cfg.sessionId, -1, -1, -1), null);
            }
        }

        protected override void OnSetData(DataRow dr)
        {
            // Runs before the null check, so the label is refreshed even before a MasterPot is
            // attached. A Freeride session always shows the fixed text instead of pName.
            m_sessionProp.label1.Text = SessionProp.Freeride ? "Freeride session" : dr[SIndices.pName] as string;
            if (m_masterPot == null)
            {
                return;
            }
            int vol = AudioUtils.LinearToLogaritmic((int)(decimal)Row[SIndices.MasterVolume], AudioUtils.N64, AudioUtils.lnDivider64, m_masterPot.volume.MaximumValue);
            m_masterPot.volume.Value = vol;
            m_masterPot.balance.Value = (int)(decimal)Row[SIndices.MasterBalance];
            m_masterPot.mute.Checked = (bool)Row[SIndices.Flags_MUTED];
            // Priority is clamped to at least 1, so a row value of 0 shows as 1.
            int value = Math.Max((int)(decimal)Row[SIndices.Priority], 1);            
            SessionProp.priority.Value = value;
            int chnl = (int)(decimal)Row[SIndices.Channel] + 1;
            SessionProp.channel.Value = chnl;
            // m_state starts false, so a first row with Flags_ACTIVE false does not touch the
            // activator. The checkbox is written only when the flag changes.
            if (m_state != (bool)dr[SIndices.Flags_ACTIVE])
            {
                m_state = (bool)dr[SIndices.Flags_ACTIVE];
                m_masterPot.activator.Checked = m_state;
            }
        }
    }
}
