/*
 * Drives the playlist's position bar and time text from the row's ActFilePos and turns a drag on
 * the bar into a SET_POS command. MouseDown sets m_progressDrag, which stops OnSetData from
 * overwriting the bar during the drag. MouseUp sends the bar's value and clears the flag only in
 * the command's callback. After the bar update, the base level-meter update runs, and a STOPPED
 * play state then resets the meter, the bar and the text.
 */
using System;
using System.Data;
using System.Windows.Forms;
using ZaldeDex.Sessions.Pots;
using System.Text;
using DatabaseModel;
using ZaldeDex.Sessions.CmdsManagers;

namespace ZaldeDex.Sessions
{
    public class DbControlMapperMp3PlayListVol : DbControlMapperSessionSrcVol
    {
        public MP3PlayListPot MP3PlayListPot
        {
            get { return m_sessionPot as MP3PlayListPot; }
            set { m_sessionPot = value; }
        }
        private bool m_progressDrag;
        private decimal m_fileProgress;

        public DbControlMapperMp3PlayListVol(MP3PlayListPot mp3PlayListPot) : base (mp3PlayListPot)
        {
            MP3PlayListPot.fileProgress.ValueChanged += new EventHandler(fileProgress_ValueChanged);
            MP3PlayListPot.fileProgress.MouseDown += new MouseEventHandler(fileProgress_MouseDown);
            MP3PlayListPot.fileProgress.MouseUp += new MouseEventHandler(fileProgress_MouseUp);
        }

        /// <summary>
        /// Values are divided by 1000 and rounded by Convert.ToInt32, which rounds halves to even.
        /// Example: position 75500 and duration 200000 give 76 s and 200 s, so the result is
        /// "01:16/03:20". With elapsedTime false the remainder 124.5 becomes 124 s and the result
        /// is "02:04". Any duration below 1 gives an empty string.
        /// </summary>
        static string FormatTimeString(decimal duration, decimal actFilePost, bool elapsedTime)
        {
            if (duration < 1)
            {
                return "";
            }
            if (elapsedTime)
            {
                StringBuilder sb = new StringBuilder(2);
                int sec = Convert.ToInt32(actFilePost / 1000);
                int min = sec / 60;
                sec = sec % 60;
                sb.AppendFormat("{0:D2}:{1:D2}", min, sec);
                sec = Convert.ToInt32(duration / 1000);
                min = sec / 60;
                sec = sec % 60;
                sb.AppendFormat("/{0:D2}:{1:D2}",min,sec);
                return sb.ToString();
            }
            else
            {
                int sec = Convert.ToInt32((duration - actFilePost) / 1000);
                int min = sec / 60;
                sec = sec % 60;
                return String.Format("{0:D2}:{1:D2}", min, sec);
            }
        }

        void fileProgress_MouseUp(object sender, MouseEventArgs e)
        {

            if (m_progressDrag)
            {
                // The drag flag stays set until the command reports back, so a row arriving in
                // between cannot snap the bar back to the old position.
                SessionsCmdsManager.DoCommand(new SessionCommandRequest(SessionCmd.SET_POS, m_sessionPot.Cfg.sessionId, m_sessionPot.Cfg.sessionSourceId, MP3PlayListPot.fileProgress.Value, -1),
                    (arg) =>
                    {
                        m_progressDrag = false;
                    }
                );
            }
        }

        void fileProgress_MouseDown(object sender, MouseEventArgs e)
        {
            m_progressDrag = true;
        }

        protected override void OnSetData(DataRow dr)
        {
            if (!m_progressDrag)
            {
                MP3PlayListPot.fileProgress.Value = (int)(decimal)Row[SSVIndices.ActFilePos];
                MP3PlayListPot.fileProgressText.Text = FormatTimeString(MP3PlayListPot.fileProgress.MaximumValue, MP3PlayListPot.fileProgress.Value, true);
            }
            
            // Called after the bar update and before the STOPPED check, so the reset below
            // overrides the level that the base just set.
            base.OnSetData(dr);
            if ((int)(DbControlMapperMp3PlayListInfo.PlayState)MP3PlayListPot.State == (int)DbControlMapperMp3PlayListInfo.PlayState.STOPPED)
            {
                MP3PlayListPot.level.Progress = 0;
                MP3PlayListPot.fileProgress.Value = 0;
                // A duration of 0 makes FormatTimeString return an empty string, clearing the time
                // text. This reset also runs during a drag.
                MP3PlayListPot.fileProgressText.Text = FormatTimeString(0, 0, true);
            }
            
        }

        void fileProgress_ValueChanged(object sender, EventArgs e)
        {
            if (IsChangingFromDb)
            {
                return;
            }
            if (m_fileProgress != MP3PlayListPot.fileProgress.Value)
            {
                m_fileProgress = MP3PlayListPot.fileProgress.Value;
            }
        }
    }
}
