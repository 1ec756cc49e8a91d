/*
 * Holds the view state of a playlist player pot as bindable properties: play flags, file progress
 * and its time text, the current file name and the playlist files. Most setters store the value
 * and raise a change notification under their own name. Setting State is the central step. It
 * derives IsPlaying and IsPaused, and from those it recomputes the four Can* command flags, so
 * enabling of the buttons follows a single value. PlayingFile moves the Playing mark from the
 * previous file to the new one, and FileProgressMaximum raises a flag that is true only while its
 * notification runs.
 */
using System.Collections.Generic;
using ZaldeDex.Common;
using ZaldeDex.SharedObjects;

namespace ZaldeDex.Sessions.Pots
{
    public class MP3PlaylistPotDataContext : BasicPotDataContext
    {
        bool m_shuffle;
        bool m_loop;
        double m_fileProgress;
        double m_fileProgressMaximum;
        PlayingState m_state;
        bool m_playing;
        bool m_paused;
        /// <summary>
        /// The row the list shows as selected; it can differ from m_playingFile until a
        /// double-click plays it.
        /// </summary>
        IPlaylistFile m_selectedFile;
        IPlaylistFile m_playingFile;
        bool m_canMoveToNext;
        bool m_canMoveToPrevious;
        bool m_canPlayPause;
        bool m_canStop;
        string m_fileProgressTime = string.Empty;
        string m_fileName = string.Empty;
        /// <summary>
        /// Starts as an empty list rather than null, because the State setter reads its Count to
        /// compute CanPlayPause.
        /// </summary>
        List<IPlaylistFile> m_files = new List<IPlaylistFile>();

        public MP3PlaylistPotDataContext()
        {
            FileProgressMaximumIsChanging = false;
        }

        /// <summary>
        /// True whenever a file is loaded in the playing or paused state; it does not depend on
        /// which file is playing or where it sits in the list.
        /// </summary>
        public bool IsMoveToNextPossible()
        {
            return IsPlaying || IsPaused;
        }

        public bool IsMoveToPreviousPossible()
        {
            return IsPlaying || IsPaused;
        }

        /// <summary>
        /// Shuffle and Loop only carry the flags for binding; the playback order itself is not
        /// computed here.
        /// </summary>
        public bool Shuffle
        {
            get { return m_shuffle; }
            set
            {
                m_shuffle = value;
                OnPropertyChanged("Shuffle");
            }
        }

        public bool Loop
        {
            get { return m_loop; }
            set
            {
                m_loop = value;
                OnPropertyChanged("Loop");
            }
        }

        public string FileProgressTime
        {
            get { return m_fileProgressTime; }
            set
            {
                m_fileProgressTime = value;
                OnPropertyChanged("FileProgressTime");
            }
        }

        public double FileProgress
        {
            get { return m_fileProgress; }
            set
            {
                m_fileProgress = value;
                OnPropertyChanged("FileProgress");
            }
        }

        /// <summary>
        /// Bound as the range of the progress slider, in the same units as FileProgress.
        /// </summary>
        public double FileProgressMaximum
        {
            get { return m_fileProgressMaximum; }
            set
            {
                // The flag is set around the notification because a slider bound to this maximum
                // may coerce its own value when the range changes. Handlers check the flag to tell
                // that coerced change apart from a user seek, and it is false again once
                // notification returns.
                FileProgressMaximumIsChanging = true;
                m_fileProgressMaximum = value;
                OnPropertyChanged("FileProgressMaximum");
                FileProgressMaximumIsChanging = false;
            }
        }

        public bool FileProgressMaximumIsChanging { get; private set; }

        public string FileName
        {
            get { return m_fileName; }
            set
            {
                m_fileName = value;
                OnPropertyChanged("FileName");
            }
        }

        public List<IPlaylistFile> Files
        {
            get { return m_files; }
            // Replacing the list raises no notification, and the Can* flags keep their old values
            // until State is set again.
            set { m_files = value; }
        }

        /// <summary>
        /// State itself raises no notification; bindings see its effect only through IsPlaying,
        /// IsPaused and the Can* flags.
        /// </summary>
        public PlayingState State
        {
            get { return m_state; }
            set
            {
                m_state = value;
                // IsPlaying and IsPaused are assigned first because every Can* flag below is
                // computed from them. Example: PAUSED gives IsPlaying false, IsPaused true and all
                // four flags true. STOPPED with an empty Files list leaves all four false. STOPPED
                // with three files leaves only CanPlayPause true.
                IsPlaying = m_state == PlayingState.PLAYING;
                IsPaused = m_state == PlayingState.PAUSED;
                CanMoveToNext = IsMoveToNextPossible();
                CanMoveToPrevious = IsMoveToPreviousPossible();
                CanStop = IsPlaying || IsPaused;
                CanPlayPause = IsPlaying || IsPaused || m_files.Count > 0;
            }
        }

        public bool IsPlaying
        {
            get { return m_playing; }
            // Private, so only the State setter changes it and it stays consistent with State.
            private set
            {
                m_playing = value;
                OnPropertyChanged("IsPlaying");
            }
        }

        public bool IsPaused
        {
            get { return m_paused; }
            private set
            {
                m_paused = value;
                OnPropertyChanged("IsPaused");
            }
        }

        public IPlaylistFile SelectedFile
        {
            get { return m_selectedFile; }
            set { m_selectedFile = value; }
        }

        public bool CanPlayPause
        {
            get { return m_canPlayPause; }
            set
            {
                m_canPlayPause = value;
                OnPropertyChanged("CanPlayPause");
            }
        }

        public bool CanStop
        {
            get { return m_canStop; }
            set
            {
                m_canStop = value;
                OnPropertyChanged("CanStop");
            }
        }

        public IPlaylistFile PlayingFile
        {
            get { return m_playingFile; }
            set
            {
                // The old file's Playing mark is cleared before the field is replaced, so a file
                // set here loses its mark when the next one is set or when null is assigned.
                if (m_playingFile != null)
                {
                    m_playingFile.Playing = false;
                }

                m_playingFile = value;

                if (m_playingFile != null)
                {
                    m_playingFile.Playing = true;
                }

                // Recomputed from the current IsPlaying and IsPaused, which State may update again
                // right after this setter runs.
                CanMoveToNext = IsMoveToNextPossible();
                CanMoveToPrevious = IsMoveToPreviousPossible();
            }
        }

        public bool CanMoveToNext
        {
            get { return m_canMoveToNext; }
            set
            {
                m_canMoveToNext = value;
                OnPropertyChanged("CanMoveToNext");
            }
        }

        public bool CanMoveToPrevious
        {
            get { return m_canMoveToPrevious; }
            set
            {
                m_canMoveToPrevious = value;
                OnPropertyChanged("CanMoveToPrevious");
            }
        }
    }
}
