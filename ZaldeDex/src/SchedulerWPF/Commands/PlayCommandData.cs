/*
 * Bindable state for the PLAY editor. The play-from-file flag and the selected file raise change
 * notifications. Files is created once in the constructor, and the source clears and refills that
 * same collection instead of replacing it.
 */
using System.Collections.ObjectModel;

namespace ZaldeDex.SchedulerWPF.Commands
{
    public class PlayCommandData : BasicCommandData
    {
        private bool m_playFromSpecifiedFile;
        private FileData m_selectedFile;

        public PlayCommandData()
            : base()
        {
            Files = new ObservableCollection<FileData>();
        }

        #region properties

        public bool PlayFromSpecifiedFile
        {
            get
            {
                return m_playFromSpecifiedFile;
            }
            set
            {
                m_playFromSpecifiedFile = value;
                OnPropertyChanged("PlayFromSpecifiedFile");
            }
        }

        public FileData SelectedFile
        {
            get
            {
                return m_selectedFile;
            }
            set
            {
                m_selectedFile = value;
                OnPropertyChanged("SelectedFile");
            }
        }

        /// <summary>
        /// Replacing this collection raises no notification, so callers should modify it in place.
        /// </summary>
        public ObservableCollection<FileData> Files { get; set;}
	#endregion
    }
}
