/*
 * Shows a source's state on its status label. OnSetData acts only when State or pStateInfo differs
 * from the stored pair. It looks up a radio error code and its localized text. A non-ERROR state
 * shows the text in gray and hides it 10 s later through the timer. ERROR shows it in red with an
 * "Error: " prefix and no timeout. Hovering over the label shows the same text as a tooltip.
 */
using System;
using System.Data;
using DatabaseModel;
using ZaldeDex.Sessions.Pots;
using System.Drawing;
using System.Windows.Forms;
using CommonUtils;

namespace ZaldeDex.Sessions
{
    public class DbControlMapperSessionSrcInfo : DbControlBasicMapper
    {
        public object Tag { get { return m_sessionPot; } }
        public SessionPot SessionPot
        {
            get { return m_sessionPot; }
            set { m_sessionPot = value; }
        }
        protected SessionPot m_sessionPot;
        string m_state;
        string m_stateInfo;
        ToolTip toolTip1;
        Timer timer;
        string pStateInfoStored;

        public DbControlMapperSessionSrcInfo(SessionPot sessionPot)
        {
            if (sessionPot == null)
            {
                throw new NullReferenceException("Parameter 'sessionPot' couldn't be null!");
            }
            m_sessionPot = sessionPot;
            toolTip1 = m_sessionPot.toolTip1;
            m_sessionPot.statusLabel.MouseHover += new EventHandler(statusLabel_MouseHover);
            timer = new Timer();
            timer.Interval = 10000;
            timer.Tick += new EventHandler(timer_Tick);
            // The timer is not running yet. OnSetData starts it for non-error states.
            timer.Stop();
        }

        private void statusLabel_MouseHover(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(m_sessionPot.statusLabel, m_stateInfo);
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            timer.Stop();
            m_sessionPot.statusLabel.Visible = false;
        }

        protected override void OnSetData(DataRow dr)
        {
            string state = (string)dr[SSIIndices.State];
            // A null or DBNull pStateInfo counts as "". pStateInfoStored starts null, so the first
            // row always passes the check below.
            string pStateInfo = dr[SSIIndices.pStateInfo] != null && !(dr[SSIIndices.pStateInfo] is DBNull) ? (string)dr[SSIIndices.pStateInfo] : "";
            if (m_state != state || pStateInfo != pStateInfoStored)
            {
                m_state = state;
                pStateInfoStored = pStateInfo;

                string stateInfoCode = Helper.GetErrorEnumString("Radio", pStateInfo);
                // An empty code gives empty text. Otherwise the key is "SRC_ERR_RADIO_" plus the
                // code, so code X looks up SRC_ERR_RADIO_X.
                m_stateInfo = !string.IsNullOrEmpty(stateInfoCode) ? National.GetText("SRC_ERR_RADIO_" + stateInfoCode) : "";

                // Stopping first restarts the 10 s countdown on every change and cancels it on
                // entering ERROR, so an error stays visible.
                timer.Stop();
                if (m_state != "ERROR")
                {
                    timer.Start();
                    m_sessionPot.statusLabel.ForeColor = Color.Gray;
                    m_sessionPot.statusLabel.Text = m_stateInfo;
                }
                else
                {
                    m_sessionPot.statusLabel.ForeColor = Color.Red;
                    m_sessionPot.statusLabel.Text = "Error: " + m_stateInfo;
                }
                m_sessionPot.statusLabel.Visible = true;
            }
        }
    }
}
