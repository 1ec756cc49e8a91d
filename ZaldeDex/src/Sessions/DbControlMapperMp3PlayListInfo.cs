/*
 * Links the playlist pot's transport controls to its session source row. User actions on the play,
 * pause, previous and next buttons and on file selection go out as commands through
 * SessionsCmdsManager, each tagged with the pot's session and source ids. Row updates come back
 * through OnSetData, which sets the progress maximum, the selected file and the play state, and
 * lets SetPlayerButtons set the buttons. Each button handler sends its command and then flips the
 * button back under a per-button flag, so the click alone does not leave the button toggled.
 */
using System;
using ZaldeDex.Sessions.Pots;
using System.Data;
using DatabaseModel;
using CommonUtils;
using ZaldeDex.Sessions.CmdsManagers;

namespace ZaldeDex.Sessions
{
    public class DbControlMapperMp3PlayListInfo : DbControlMapperSessionSrcInfo
    {
        /// <summary>
        /// The row stores the play state as text, which OnSetData converts to this enum with
        /// String2Enum.
        /// </summary>
        public enum PlayState
        {
            STOPPED = 0,
            READING = 1,
            PLAYING = 2,
            PAUSED = 3
        }

        public MP3PlayListPot MP3PlayListPot
        {
            get { return m_sessionPot as MP3PlayListPot; }
            set { m_sessionPot = value; }
        }
        /// <summary>
        /// Starts at -1, so the first row with a real file id always pushes that id into
        /// SelectedFileId.
        /// </summary>
        private decimal m_actualFileId = -1;
        /// <summary>
        /// Starts as "STOPPED", so a first row that is also STOPPED leaves State and the buttons
        /// untouched, while any other first state triggers the update.
        /// </summary>
        private string m_playState = "STOPPED";

        public DbControlMapperMp3PlayListInfo(MP3PlayListPot mp3PlayListPot) : base(mp3PlayListPot)
        {
            MP3PlayListPot.playButton.CheckedChanged += new EventHandler(playButton_CheckedChanged);
            MP3PlayListPot.prevButton.CheckedChanged += new EventHandler(prevButton_CheckedChanged);
            MP3PlayListPot.nextButton.CheckedChanged += new EventHandler(nextButton_CheckedChanged);
            MP3PlayListPot.pauseButton.CheckedChanged += new EventHandler(pauseButton_CheckedChanged);
            MP3PlayListPot.SelectedFileChanged += new EventHandler<MP3PlayListPot.MP3PlayListPotEventArgs>(MP3PlayListPot_SelectedFileChanged);
        }

        /// <summary>
        /// Turns a file choice in the pot into a PLAY command for that file id. Nothing is sent
        /// while IsChangingFromDb is true.
        /// </summary>
        void MP3PlayListPot_SelectedFileChanged(object sender, MP3PlayListPot.MP3PlayListPotEventArgs e)
        {
            if (IsChangingFromDb) {
                return;
            }

            SessionsCmdsManager.DoCommand(new SessionCommandRequest(SessionCmd.PLAY, m_sessionPot.Cfg.sessionId, m_sessionPot.Cfg.sessionSourceId, MP3PlayListPot.SelectedFileId, -1), null);
        }

        /// <summary>
        /// Sends the same PLAY request as the handler above, but takes the file id from
        /// GetSelectedFileId().
        /// </summary>
        private void fileSelector_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (IsChangingFromDb)
            {
                return;
            }
            SessionsCmdsManager.DoCommand(new SessionCommandRequest(SessionCmd.PLAY, m_sessionPot.Cfg.sessionId, m_sessionPot.Cfg.sessionSourceId, MP3PlayListPot.GetSelectedFileId(), -1), null);
        }


        /// <summary>
        /// Runs base.OnSetData first so the status label is refreshed, then sets the progress
        /// maximum from ActDuration. File id and play state are compared with cached copies, so
        /// SelectedFileId, State and the buttons are written only when the row value differs from
        /// the last one seen.
        /// </summary>
        protected override void OnSetData(DataRow dr)
        {
            base.OnSetData(dr);
            // The column holds a boxed decimal, so it is unboxed as decimal before narrowing to
            // int; unboxing straight to int would throw.
            MP3PlayListPot.fileProgress.MaximumValue = (int)(decimal)Row[SSIIndices.ActDuration];
            decimal actFileId = (decimal)Row[SSIIndices.ActFileId];
            if (m_actualFileId != actFileId)
            {
                m_actualFileId = actFileId;
                MP3PlayListPot.SelectedFileId = m_actualFileId;
            }
            string playState = (string)Row[SSIIndices.PlayState];
            if (m_playState != playState)
            {
                m_playState = playState;
                MP3PlayListPot.State = ZaldeDex.Common.Utils.String2Enum<PlayState>(m_playState);
                SetPlayerButtons((PlayState)MP3PlayListPot.State);
            }
        }

        /// <summary>
        /// Shows the row's play state on the toggle buttons. READING has no case, so the buttons
        /// keep their current look. STOPPED clears only play and leaves pause as it was.
        /// </summary>
        private void SetPlayerButtons(PlayState playState)
        {
            switch (playState)
            {
                case PlayState.PLAYING:
                    MP3PlayListPot.playButton.Checked = true;
                    MP3PlayListPot.pauseButton.Checked = false;
                    break;
                case PlayState.PAUSED:
                    MP3PlayListPot.pauseButton.Checked = true;
                    MP3PlayListPot.playButton.Checked = false;
                    break;
                case PlayState.STOPPED:
                    MP3PlayListPot.playButton.Checked = false;
                    break;
            }
        }

        /// <summary>
        /// Re-entry guards, one per button. Each is true only while its handler flips the button
        /// back, so the CheckedChanged raised by that flip returns at once instead of sending a
        /// second command.
        /// </summary>
        bool pr_PRC, pl_PRC, pa_PRC, ne_PRC;

        /// <summary>
        /// Sends PREV, then reverts the click so the button does not stay toggled.
        /// </summary>
        void prevButton_CheckedChanged(object sender, EventArgs e)
        {
            if (IsChangingFromDb || pr_PRC)
            {
                return;
            }
            SessionsCmdsManager.DoCommand(new SessionCommandRequest(SessionCmd.PREV, m_sessionPot.Cfg.sessionId, m_sessionPot.Cfg.sessionSourceId, -1, -1), null);
            pr_PRC = true;
            (sender as ThreeStateButton).Checked = !(sender as ThreeStateButton).Checked;
            pr_PRC = false;
        }
        /// <summary>
        /// The new Checked value picks the command: checked sends PLAY and unchecked sends STOP.
        /// The click is then reverted, so the checked look follows SetPlayerButtons and the row's
        /// PlayState rather than the click.
        /// </summary>
        void playButton_CheckedChanged(object sender, EventArgs e)
        {
            if (IsChangingFromDb || pl_PRC)
            {
                return;
            }
            if (MP3PlayListPot.playButton.Checked)
            {
                SessionsCmdsManager.DoCommand(new SessionCommandRequest(SessionCmd.PLAY, m_sessionPot.Cfg.sessionId, m_sessionPot.Cfg.sessionSourceId, -1, -1), null);
            }
            else
            {
                SessionsCmdsManager.DoCommand(new SessionCommandRequest(SessionCmd.STOP, m_sessionPot.Cfg.sessionId, m_sessionPot.Cfg.sessionSourceId, -1, -1), null);
            }
            pl_PRC = true;
            (sender as ThreeStateButton).Checked = !(sender as ThreeStateButton).Checked;
            pl_PRC = false;
        }
        /// <summary>
        /// This works the opposite way to play. Unchecking pause sends PLAY to resume, and checking
        /// it sends PAUSE. The click is then reverted like the others.
        /// </summary>
        void pauseButton_CheckedChanged(object sender, EventArgs e)
        {
            if (IsChangingFromDb || pa_PRC)
            {
                return;
            }
            if (!MP3PlayListPot.pauseButton.Checked)
            {
                SessionsCmdsManager.DoCommand(new SessionCommandRequest(SessionCmd.PLAY, m_sessionPot.Cfg.sessionId, m_sessionPot.Cfg.sessionSourceId, -1, -1), null);
            }
            else
            {
                SessionsCmdsManager.DoCommand(new SessionCommandRequest(SessionCmd.PAUSE, m_sessionPot.Cfg.sessionId, m_sessionPot.Cfg.sessionSourceId, -1, -1), null);
            }
            pa_PRC = true;
            (sender as ThreeStateButton).Checked = !(sender as ThreeStateButton).Checked;
            pa_PRC = false;
        }
        void nextButton_CheckedChanged(object sender, EventArgs e)
        {
            if (IsChangingFromDb || ne_PRC)
            {
                return;
            }
            SessionsCmdsManager.DoCommand(new SessionCommandRequest(SessionCmd.NEXT, m_sessionPot.Cfg.sessionId, m_sessionPot.Cfg.sessionSourceId, -1, -1), null);

            ne_PRC = true;
            (sender as ThreeStateButton).Checked = !(sender as ThreeStateButton).Checked;
            ne_PRC = false;
        }
    }
}
