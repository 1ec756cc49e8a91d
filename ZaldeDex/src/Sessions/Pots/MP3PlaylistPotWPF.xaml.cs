/*
 * Code-behind for a playlist pot control. It copies one session source's database rows into an
 * MP3PlaylistPotDataContext and turns user actions back into session commands or row writes. Three
 * DbRowHolder instances, one per table, raise DataChanged. Their handlers copy into the context:
 * volume, balance and flags; file position and level; and the current file, duration and play
 * state. User input flows the other way. Buttons send PLAY, PAUSE, STOP, PREV, NEXT and SET_POS
 * through SessionsCmdsManager, while toggles and sliders write flag, volume and balance columns
 * via SafeRowSet. Guards on IsChangingFromDb, TemplateChanging, m_dragging and
 * FileProgressMaximumIsChanging stop values pushed in by the database or by a template swap from
 * being sent back out as new commands.
 */
using System;
using Wrapper;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using DatabaseModel;
using CommonUtils;
using ZaldeDex.Common;
using Utils = ZaldeDex.Common.Utils;
using ZaldeDex.Constants;
using ZaldeDex.SharedObjects;
using ZaldeDex.CommandScript;

namespace ZaldeDex.Sessions.Pots
{
    /// <summary>
    /// Interaction logic for MP3PlayListPotWPF.xaml
    /// </summary>
    public partial class MP3PlayListPotWPF : SessionPotWPF
    {
        /// <summary>
        /// SelectFile uses the literal -1 in the same sense when no file is playing.
        /// </summary>
        public static readonly decimal NoFileId = -1;
        static SolidColorBrush s_origBackground = new SolidColorBrush(Colors.Red);
        static SolidColorBrush s_playBackground = new SolidColorBrush(Color.FromArgb(255, 255, 201, 120));
        /// <summary>
        /// Both maxima are the upper bound passed to the AudioUtils conversions, so the volume and
        /// level sliders work on a 0 to 4096 scale.
        /// </summary>
        MP3PlaylistPotDataContext m_context = new MP3PlaylistPotDataContext() { VolumeMaximum = 4096, LevelMaximum = 4096 };
        /// <summary>
        /// True from DragStarted until the SET_POS command sent by DragCompleted calls back. While
        /// it is set, database positions do not overwrite the slider and ValueChanged sends
        /// nothing.
        /// </summary>
        bool m_dragging = false;

        public MP3PlayListPotWPF()
        {
            InitializeComponent();

            DataContext = m_context;

            // Keys the holders by the same table-name hashes that HandleDbChange tests, so a row
            // from each table reaches its own holder.
            m_holders[NetSpkTable.ELLELIX_SEST_SESSIONS_SOURCES_hash] = SourcesRowHandler;
            m_holders[NetSpkTable.ELLELIX_SEST_SESSIONS_SOURCES_VOL_hash] = SourcesVolRowHandler;
            m_holders[NetSpkTable.ELLELIX_SEST_SESSIONS_SOURCES_INFO_hash] = SourcesInfoRowHandler;
        }

        /// <summary>
        /// Each holder is subscribed to its own handler, so a row set on one holder updates only
        /// the part of the context that table feeds.
        /// </summary>
        protected override void InitializeHolders()
        {
            SourcesRowHandler = new DbRowHolder();
            SourcesRowHandler.DataChanged += SourcesRowHandler_DataChanged;

            SourcesInfoRowHandler = new DbRowHolder();
            SourcesInfoRowHandler.DataChanged += SourcesInfoRowHandler_DataChanged;

            SourcesVolRowHandler = new DbRowHolder();
            SourcesVolRowHandler.DataChanged += SourcesVolRowHandler_DataChanged;
        }

        /// <summary>
        /// Init must run after Cfg is set, since the title and the playlist both come from it.
        /// </summary>
        public override void Init()
        {
            base.Init();
            this.m_context.Title = Cfg.sourceName;
            FillPlaylist();
        }

        public DbRowHolder SourcesRowHandler { get; private set; }
        public DbRowHolder SourcesVolRowHandler { get; private set; }
        public DbRowHolder SourcesInfoRowHandler { get; private set; }

        /// <summary>
        /// Claims a changed row only if it belongs to this pot's session, comes from one of the
        /// three source tables, and carries this pot's source id. A matching session in any other
        /// table, or the right table for another source, returns false.
        /// </summary>
        public override bool HandleDbChange(System.Data.DataRow row)
        {
            var sessionId = GetSessionId(row);
            // The table is identified by the hash of its name, matching the *_hash constants used
            // as holder keys.
            var hash = row.Table.TableName.GetHashCode();

            if (Cfg.sessionId == sessionId)
            {
                if (hash == NetSpkTable.ELLELIX_SEST_SESSIONS_SOURCES_hash ||
                    hash == NetSpkTable.ELLELIX_SEST_SESSIONS_SOURCES_VOL_hash ||
                    hash == NetSpkTable.ELLELIX_SEST_SESSIONS_SOURCES_INFO_hash)
                {
                    return Cfg.sessionSourceId == GetSourceId(row);
                }
            }

            return false;
        }

        /// <summary>
        /// Loads the three initial rows into the holders in the order main, volume, info.
        /// </summary>
        public override void Initialize(DataRow drv, DataRow drvVol, DataRow drvInfo)
        {
            SourcesRowHandler.SetData(drv);
            SourcesVolRowHandler.SetData(drvVol);
            SourcesInfoRowHandler.SetData(drvInfo);
        }

        protected override void OnMinimized(object sender, bool minimized)
        {
            base.OnMinimized(sender, minimized);

            // Swaps the whole control template. Toggle handlers return early while
            // TemplateChanging is true, so toggle state rebuilt by the new template sends no
            // command.
            var templateString = minimized ? "MP3PlayListPotMinimizedTemplate" : "MP3PlayListPotMaximizedTemplate";
            var template = FindResource(templateString) as ControlTemplate;
            this.Template = template;
        }

        private void FillPlaylist()
        {
            // Cleared first so that a repeated Init does not duplicate entries. The cast throws if
            // the source is not a SessionPlaylistsSourcesWPF.
            m_context.Files.Clear();

            foreach (var file in ((SessionPlaylistsSourcesWPF)Cfg.source).Files.Values)
            {
                m_context.Files.Add(file.Clone());
            }
        }

        private void SourcesInfoRowHandler_DataChanged(object sender, EventArgs args)
        {
            // A null row and a deleted row are both ignored here, whereas a deleted main row
            // removes the whole pot.
            var row = SourcesInfoRowHandler.Row;

            if (row != null && row.RowState == DataRowState.Deleted)
                return;

            if (row != null)
            {
                // The maximum is set before the file and state, so the slider's range already fits
                // the new file when later updates arrive.
                m_context.FileProgressMaximum = row.GetDecimalAndDouble(SSIIndices.ActDuration);

                decimal current = row.GetDecimal(SSIIndices.ActFileId);
                // While this holder is applying a database change, SelectFile only updates the
                // name and playing file and does not send a PLAY command back.
                SelectFile(current);

                var state = row.GetString(SSIIndices.PlayState);
                // State is applied after SelectFile, so the Can* flags end up computed from the
                // new state rather than the one in effect when PlayingFile changed.
                m_context.State = Utils.String2Enum<PlayingState>(state);

                // Clearing PlayingFile on STOPPED removes the Playing mark from the list, and a
                // later PLAY of the same id is not skipped by SelectFile.
                if (m_context.State == PlayingState.STOPPED)
                {
                    m_context.PlayingFile = null;
                }
            }
        }

        private void SourcesRowHandler_DataChanged(object sender, EventArgs args)
        {
            var row = SourcesRowHandler.Row;

            // A deleted main row means the source is gone, so the control removes itself and reads
            // no columns from the row.
            if (row.RowState == DataRowState.Deleted)
            {
                RemovePotControl();
                return;
            }

            var volume = row.GetDecimalAndInt(SSIndices.Volume);
            // The stored volume is linear and the slider is logarithmic; sVolume_ValueChanged
            // applies the inverse conversion when writing it back.
            m_context.Volume = AudioUtils.LinearToLogaritmic(volume, AudioUtils.N64, AudioUtils.lnDivider64, m_context.VolumeMaximum);
            m_context.Balance = row.GetDecimalAndInt(SSIndices.Balance);

            m_context.Mute = row.GetBool(SSIndices.Flags_MUTED);
            m_context.Activated = row.GetBool(SSIndices.Flags_ACTIVE);
            m_context.Shuffle = row.GetBool(SSIndices.Flags_SHUFFLE);
            m_context.Loop = row.GetBool(SSIndices.Flags_REPEAT);
        }

        private void SourcesVolRowHandler_DataChanged(object sender, EventArgs args)
        {
            // Unlike the info handler, this one reads RowState without a null check on the row.
            var row = SourcesVolRowHandler.Row;

            if (row.RowState == DataRowState.Deleted)
                return;

            // Skipped during a drag so incoming positions do not pull the thumb away from the
            // user's pointer.
            if (!m_dragging)
            {
                m_context.FileProgress = row.GetDecimalAndDouble(SSVIndices.ActFilePos);
                m_context.FileProgressTime = FormatTimeString(Convert.ToDecimal(m_context.FileProgressMaximum), Convert.ToDecimal(m_context.FileProgress), true);
            }

            var level = row.GetDecimalAndInt(SSVIndices.Level);
            // Level uses the N8 constants, while volume uses N64, and shares the same 4096
            // maximum.
            m_context.Level = (int)AudioUtils.LinearToLogaritmic(level, AudioUtils.N8, AudioUtils.lnDivider8, m_context.LevelMaximum);

            // Runs after the level and position are read, so on STOPPED the display always shows
            // zero. FormatTimeString(0, 0, true) returns an empty string because a duration under
            // 1 yields no text.
            if (m_context.State == PlayingState.STOPPED)
            {
                m_context.Level = 0;
                m_context.FileProgress = 0;
                m_context.FileProgressTime = FormatTimeString(0, 0, true);
            }
        }

        /// <summary>
        /// Both values are in milliseconds. Each is divided by 1000 and rounded to whole seconds by
        /// Convert.ToInt32, which rounds half to even, then split into minutes and seconds. Minutes
        /// are not wrapped into hours.
        /// </summary>
        private string FormatTimeString(decimal duration, decimal actFilePost, bool elapsedTime)
        {
            // Any duration under 1 ms, including zero before a file is loaded, gives an empty
            // string.
            if (duration < 1)
            {
                return "";
            }
            else
            {
                int seconds;
                int minutes;

                // Elapsed mode shows position over total. For example, duration 215000 and
                // position 65000 give 65 s and 215 s, which format as "01:05/03:35".
                if (elapsedTime == true)
                {
                    var sb = new StringBuilder(2);
                    seconds = Convert.ToInt32(actFilePost / 1000);
                    minutes = (int)(seconds / 60);
                    seconds %= 60;
                    sb.AppendFormat("{0:D2}:{1:D2}", minutes, seconds);

                    seconds = Convert.ToInt32(duration / 1000);
                    minutes = (int)(seconds / 60);
                    seconds %= 60;
                    sb.AppendFormat("/{0:D2}:{1:D2}", minutes, seconds);
                    return sb.ToString();
                }

                // Remaining mode shows the time left. With the same values, (215000 - 65000) /
                // 1000 = 150 s, which formats as "02:30". A position past the duration gives a
                // negative count.
                seconds = Convert.ToInt32((duration - actFilePost) / 1000);
                minutes = (int)(seconds / 60);
                seconds %= 60;
                return string.Format("{0:D2}:{1:D2}", minutes, seconds);
            }
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            Remove();
        }

        private void sVolume_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            SetAutomaticSliderValue(sender as Slider);
        }

        private void sliderBalance_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            SetAutomaticSliderValue(sender as Slider);
        }

        private void btnPlay_Checked(object sender, RoutedEventArgs e)
        {
            // Checked fires when the template is rebuilt with the button already checked, and this
            // guard keeps that from sending PLAY.
            if (TemplateChanging == true)
            {
                return;
            }
            SetPlayingState(SessionCmd.PLAY);
        }


        private void btnPlay_Unchecked(object sender, RoutedEventArgs e)
        {
            if (TemplateChanging == true)
            {
                return;
            }
            SetPlayingState(SessionCmd.PAUSE);
        }

        /// <summary>
        /// Sends nothing while the info holder applies a database change, so a play toggle driven
        /// by the stored state is not echoed back as a command.
        /// </summary>
        private void SetPlayingState(SessionCmd cmd)
        {
            if (this.SourcesInfoRowHandler.IsChangingFromDb == true)
            {
                return;
            }

            // The fourth argument carries a file id for PLAY in SelectFile or a position for
            // SET_POS; -1 fills it when neither applies. No completion callback is given.
            SessionsCmdsManager.DoCommand(
              new SessionCommandRequest(cmd, Cfg.sessionId, Cfg.sessionSourceId, -1, -1),
              null);
        }

        /// <summary>
        /// PREV and NEXT carry no file id, so the choice of file rests with whatever handles the
        /// command.
        /// </summary>
        private void btnPreview_Click(object sender, RoutedEventArgs e)
        {
            if (this.SourcesInfoRowHandler.IsChangingFromDb == true)
            {
                return;
            }

            SessionsCmdsManager.DoCommand(
              new SessionCommandRequest(SessionCmd.PREV, Cfg.sessionId, Cfg.sessionSourceId, -1, -1),
              null);
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (this.SourcesInfoRowHandler.IsChangingFromDb == true)
            {
                return;
            }

            SessionsCmdsManager.DoCommand(
              new SessionCommandRequest(SessionCmd.NEXT, Cfg.sessionId, Cfg.sessionSourceId, -1, -1),
              null);
        }

        private void sVolume_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (TemplateChanging == true)
            {
                return;
            }
            // The inverse of the conversion in SourcesRowHandler_DataChanged: the slider's
            // logarithmic value goes back to the linear scale stored in the Volume column.
            int volume = AudioUtils.LogaritmicToLinear((int)m_context.Volume, AudioUtils.N64, m_context.VolumeMaximum);
            this.SourcesRowHandler.SafeRowSet(SSIndices.Volume, volume);
        }

        private void btnLoop_Checked(object sender, RoutedEventArgs e)
        {
            if (TemplateChanging == true)
            {
                return;
            }
            // Writes only the row column; m_context.Loop changes when the row's DataChanged runs
            // SourcesRowHandler_DataChanged.
            this.SourcesRowHandler.SafeRowSet(SSIndices.Flags_REPEAT, true);
        }

        private void btnLoop_Unchecked(object sender, RoutedEventArgs e)
        {
            if (TemplateChanging == true)
            {
                return;
            }
            this.SourcesRowHandler.SafeRowSet(SSIndices.Flags_REPEAT, false);
        }

        private void btnShuffle_Checked(object sender, RoutedEventArgs e)
        {
            if (TemplateChanging == true)
            {
                return;
            }
            this.SourcesRowHandler.SafeRowSet(SSIndices.Flags_SHUFFLE, true);
        }

        private void btnShuffle_Unchecked(object sender, RoutedEventArgs e)
        {
            if (TemplateChanging == true)
            {
                return;
            }
            this.SourcesRowHandler.SafeRowSet(SSIndices.Flags_SHUFFLE, false);
        }

        /// <summary>
        /// A seek is sent only when the user moves the slider without dragging. Changes from the
        /// database, from a drag (which DragCompleted sends), from a template swap, or from a range
        /// change coercing the value are all ignored.
        /// </summary>
        private void sFileProgress_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (this.SourcesVolRowHandler.IsChangingFromDb == true)
            {
                return;
            }

            if (m_dragging == true)
            {
                return;
            }

            if (TemplateChanging == true)
            {
                return;
            }

            if (m_context.FileProgressMaximumIsChanging == true)
            {
                return;
            }

            // The position sent is the bound FileProgress value, in the same units as ActFilePos.
            // The empty callback means nothing waits on the result.
            SessionsCmdsManager.DoCommand(
              new SessionCommandRequest(SessionCmd.SET_POS, Cfg.sessionId, Cfg.sessionSourceId, (decimal)m_context.FileProgress, -1),
              delegate(SessionCommandEventArg arg)
              {
              });
        }

        private void sFileProgress_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            // The position is sent once, when the drag ends, rather than on every ValueChanged
            // during the drag.
            SessionsCmdsManager.DoCommand(
                  new SessionCommandRequest(SessionCmd.SET_POS, Cfg.sessionId, Cfg.sessionSourceId, (decimal)m_context.FileProgress, -1),
                  delegate(SessionCommandEventArg arg)
                  {
                      // m_dragging is cleared only when the command calls back, so positions
                      // arriving before the seek completes do not snap the slider back to the old
                      // place.
                      m_dragging = false;
                  });
        }

        private void sFileProgress_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            m_dragging = true;
        }

        /// <summary>
        /// Starts playing the list's current selection; a double-click with nothing selected does
        /// nothing.
        /// </summary>
        private void listBoxItem_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (m_context.SelectedFile != null)
            {
                SelectFile(m_context.SelectedFile);
            }
        }

        /// <summary>
        /// An id not present in Files, such as the -1 used for no file, leaves the playing file
        /// unchanged.
        /// </summary>
        private void SelectFile(decimal fileId)
        {
            var file = m_context.Files.FirstOrDefault(f => f.FileId == fileId);
            if (file != null)
            {
                SelectFile(file);
            }
        }

        private void SelectFile(IPlaylistFile file)
        {
            // Returns early when nothing plays and the requested id is -1, or when the requested
            // id is already playing. This keeps the repeated info-row updates from sending PLAY
            // again for the same file.
            if ((m_context.PlayingFile == null && file.FileId == -1) ||
                 (m_context.PlayingFile != null && m_context.PlayingFile.FileId == file.FileId))
            {
                return;
            }

            // The name and playing file are updated before the database guard, so a selection
            // coming from the database still updates the view.
            m_context.FileName = file.Filename;
            m_context.PlayingFile = file;

            if (this.SourcesInfoRowHandler.IsChangingFromDb == true)
            {
                return;
            }
            // PLAY carries the file id in the fourth argument, so the server starts that specific
            // file.
            SessionsCmdsManager.DoCommand(
              new SessionCommandRequest(SessionCmd.PLAY, Cfg.sessionId, Cfg.sessionSourceId, m_context.PlayingFile.FileId, -1),
              null);
        }

        /// <summary>
        /// Unlike the other handlers, this one has no TemplateChanging check and writes the balance
        /// on every value change.
        /// </summary>
        private void sliderBalance_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.SourcesRowHandler.SafeRowSet(SSIndices.Balance, (int)m_context.Balance);
        }

        private void btnExpand_Checked(object sender, RoutedEventArgs e)
        {
            if (TemplateChanging == true)
            {
                return;
            }
        }

        private void btnExpand_Unchecked(object sender, RoutedEventArgs e)
        {
            if (TemplateChanging == true)
            {
                return;
            }
        }

        private void btnActivated_Checked(object sender, RoutedEventArgs e)
        {
            if (TemplateChanging == true)
            {
                return;
            }
            this.SourcesRowHandler.SafeRowSet(SSIndices.Flags_ACTIVE, true);
        }

        private void btnActivated_Unchecked(object sender, RoutedEventArgs e)
        {
            if (TemplateChanging == true)
            {
                return;
            }
            this.SourcesRowHandler.SafeRowSet(SSIndices.Flags_ACTIVE, false);
        }

        /// <summary>
        /// STOP goes through SetPlayingState, so it is also suppressed while the info holder
        /// applies a database change.
        /// </summary>
        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            SetPlayingState(SessionCmd.STOP);
        }

        private void btnMute_Checked(object sender, RoutedEventArgs e)
        {
            if (TemplateChanging == true)
            {
                return;
            }
            // Writes only the MUTED flag; m_context.Mute follows when the main row raises
            // DataChanged.
            this.SourcesRowHandler.SafeRowSet(SSIndices.Flags_MUTED, true);
        }

        private void btnMute_Unchecked(object sender, RoutedEventArgs e)
        {
            if (TemplateChanging == true)
            {
                return;
            }
            this.SourcesRowHandler.SafeRowSet(SSIndices.Flags_MUTED, false);
        }

        private void btnSingle_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void btnSingle_Unchecked(object sender, RoutedEventArgs e)
        {

        }
    }
}
