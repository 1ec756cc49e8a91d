/*
 * Two-way link between a session source's pot and its row. User changes to volume, balance and
 * mute, and to loop and shuffle for a playlist pot, go into the row through SafeRowSet. OnSetData
 * copies the row back with the handlers unhooked so those writes do not loop back. Volume is never
 * set from the row directly. OnSetData and the volume handler only update tst_volume, and a 666 ms
 * timer applies it to the control, also with the handlers unhooked.
 */
using System;
using System.Data;
using ZaldeDex.Sessions.Pots;
using CommonUtils;
using DatabaseModel;
using System.Windows.Forms;

namespace ZaldeDex.Sessions
{
    public class DbControlMapperSessionSrc : DbControlBasicMapper
    {
        /// <summary>
        /// The logarithmic control value the timer applies on each tick. It holds either the user's
        /// last value or the row volume converted by OnSetData.
        /// </summary>
        private int tst_volume;
        Timer tst_timer = new Timer();
        public object Tag { get { return m_sessionPot; } }
        /// <summary>
        /// The setter also works out whether the pot is an MP3PlayListPot. Hook and UnHook rely on
        /// the isPlaylist and playlistPot values set here.
        /// </summary>
        public SessionPot SessionPot
        {
            get { return m_sessionPot; }
            set
            {
                m_sessionPot = value;
                playlistPot = m_sessionPot as MP3PlayListPot;
                isPlaylist = playlistPot != null;
            }
        }
        private SessionPot m_sessionPot;
        private MP3PlayListPot playlistPot;
        private bool isPlaylist;

        public DbControlMapperSessionSrc(SessionPot sessionPot)
        {
            if (sessionPot == null)
            {
                throw new NullReferenceException("Parameter 'sessionPot' couldn't be null!");
            }
            // Goes through the property so isPlaylist and playlistPot are set before Hook runs.
            SessionPot = sessionPot;
            Hook();
            tst_timer.Interval = 666;
            tst_timer.Tick += new EventHandler(tst_timer_Tick);
            tst_timer.Start();

        }

        /// <summary>
        /// Handlers are unhooked so setting the control does not raise volume_ValueChanged and
        /// write the same value back to the row. A WinForms Timer ticks on the UI thread.
        /// </summary>
        void tst_timer_Tick(object sender, EventArgs e)
        {
            UnHook();
            m_sessionPot.volume.Value = tst_volume;
            Hook();
        }

        private void RefreshVolumeFromDb()
        {
            RefreshVolumeFromDb(false);
        }

        /// <summary>
        /// Converts the row's linear volume to the control's logarithmic scale, the same conversion
        /// OnSetData uses, and sets it with the handlers still attached.
        /// </summary>
        private void RefreshVolumeFromDb(bool conditional)
        {
                int volume = AudioUtils.LinearToLogaritmic((int)(decimal)Row[SSIndices.Volume], AudioUtils.N64, AudioUtils.lnDivider64, m_sessionPot.volume.MaximumValue);
                m_sessionPot.volume.Value = volume;

        }

        private void Hook()
        {
            m_sessionPot.volume.ValueChanged += new EventHandler(volume_ValueChanged);
            m_sessionPot.balance.ValueChanged += new EventHandler(balance_ValueChanged);
            m_sessionPot.mute.CheckedChanged += new EventHandler(mute_CheckedChanged);
            if (isPlaylist)
            {
                playlistPot.loopButton.CheckedChanged += new EventHandler(loopButton_CheckedChanged);
                playlistPot.shuffleButton.CheckedChanged += new EventHandler(shuffleButton_CheckedChanged);
            }
        }

        /// <summary>
        /// Removing new delegate instances works because delegates for the same method on the same
        /// object compare equal. isPlaylist must not change between Hook and UnHook.
        /// </summary>
        private void UnHook()
        {
            m_sessionPot.volume.ValueChanged -= new EventHandler(volume_ValueChanged);
            m_sessionPot.balance.ValueChanged -= new EventHandler(balance_ValueChanged);
            m_sessionPot.mute.CheckedChanged -= new EventHandler(mute_CheckedChanged);
            if (isPlaylist)
            {
                playlistPot.loopButton.CheckedChanged -= new EventHandler(loopButton_CheckedChanged);
                playlistPot.shuffleButton.CheckedChanged -= new EventHandler(shuffleButton_CheckedChanged);
            }
        }

        void shuffleButton_CheckedChanged(object sender, EventArgs e)
        {
            SafeRowSet(SSIndices.Flags_SHUFFLE, playlistPot.shuffleButton.Checked);
        }

        void loopButton_CheckedChanged(object sender, EventArgs e)
        {
            SafeRowSet(SSIndices.Flags_REPEAT, playlistPot.loopButton.Checked);
        }

        private void mute_CheckedChanged(object sender, EventArgs e)
        {
            SafeRowSet(SSIndices.Flags_MUTED, m_sessionPot.mute.Checked);
        }

        private void balance_ValueChanged(object sender, EventArgs e)
        {
            SafeRowSet(SSIndices.Balance, m_sessionPot.balance.Value);
        }

        private void volume_ValueChanged(object sender, EventArgs e)
        {
            int logVol = m_sessionPot.volume.Value;
            // The row stores a linear volume. The logarithmic control value goes to tst_volume so
            // the timer re-applies what the user set.
            int linVol = AudioUtils.LogaritmicToLinear(logVol, AudioUtils.N64, m_sessionPot.volume.MaximumValue);
            tst_volume = logVol;
            SafeRowSet(SSIndices.Volume, linVol);
        }

        /// <summary>
        /// UnHook and Hook bracket all control writes. If a row read throws, Hook is not reached
        /// and the handlers stay detached.
        /// </summary>
        protected override void OnSetData(DataRow dr)
        {
            UnHook();
            int vol = AudioUtils.LinearToLogaritmic((int)(decimal)Row[SSIndices.Volume], AudioUtils.N64, AudioUtils.lnDivider64, m_sessionPot.volume.MaximumValue);
            tst_volume = vol;
            m_sessionPot.balance.Value = (int)(decimal)Row[SSIndices.Balance];
            m_sessionPot.mute.Checked = (bool)Row[SSIndices.Flags_MUTED];
            if (isPlaylist)
            {
                playlistPot.shuffleButton.Checked = (bool)Row[SSIndices.Flags_SHUFFLE];
                playlistPot.loopButton.Checked = (bool)Row[SSIndices.Flags_REPEAT];
            }
            Hook();
       }
    }
}
