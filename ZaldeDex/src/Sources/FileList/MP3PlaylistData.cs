/*
 * Bindable view models for a playlist and its files. A playlist holds a name and an observable
 * collection of file items. Each item wraps a playlist-file entity: FileId, name and duration are
 * copied from it when the item is built, while Priority reads and writes the entity directly.
 * Property setters raise PropertyChanged so bound views update.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using AdminAPI;
using Wrapper;
using ZaldeDex.Entities;

namespace ZaldeDex.Sources.FileList
{
    /// <summary>
    /// This is the data structure of a playlist that contains all playlist files
    /// </summary>
    public class MP3PlaylistData : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private string m_playlistName = string.Empty;

        public MP3PlaylistData()
        {
            PlaylistFiles = new ObservableCollection<MP3PlaylistFileItemData>();
        }

        protected void OnPropertyChanged(string name)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot leave it null.
            PropertyChangedEventHandler pc = PropertyChanged;

            if (pc != null)
            {
                pc(this, new PropertyChangedEventArgs(name));
            }
        }

        public string PlaylistName
        {
            get { return m_playlistName; }
            set
            {
                m_playlistName = value;
                OnPropertyChanged("PlaylistName");
            }
        }

        /// <summary>
        /// A list that holds the files
        /// </summary>
        public ObservableCollection<MP3PlaylistFileItemData> PlaylistFiles { get; set; }
    }

    /// <summary>
    /// A class that represents a playlist item
    /// </summary>
    public class MP3PlaylistFileItemData : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public const string PriorityPropertyName = "Priority";
        
        private string m_name = string.Empty;
        private bool m_isSelected = false;
        private decimal m_duration = 0;
        private ELLELIX_SEST_PLAY_LISTS_FILES_Entity m_playlistFile = null;

        /// <summary>
        /// The entity is kept and dereferenced here, so a null argument throws at once. Duration is
        /// set through its field, so it raises no notification; nothing can be listening yet
        /// anyway.
        /// </summary>
        public MP3PlaylistFileItemData(ELLELIX_SEST_PLAY_LISTS_FILES_Entity playlistFile)
        {
            m_playlistFile = playlistFile;            
            FileId = m_playlistFile.FileId;
            Name = m_playlistFile.FileName;
            m_duration = playlistFile.Duration;
        }

        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler pc = PropertyChanged;

            if (pc != null)
            {
                pc(this, new PropertyChangedEventArgs(name));
            }
        }

        public decimal FileId { get; set; }

        public string Name
        {
            get { return m_name; }
            set
            {
                m_name = value;
                OnPropertyChanged("Name");
            }
        }

        public bool IsSelected
        {
            get { return m_isSelected; }
            set 
            {
                // Unlike the other setters, this one notifies only on a real change, so selection
                // sync that reassigns the same value raises nothing.
                if (m_isSelected != value)
                {
                    m_isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            } 
        }

        public decimal Priority
        {
            get { return m_playlistFile.Priority; }
            set 
            {
                // Writes through to the wrapped entity, so reordering changes the stored
                // playlist-file record and not a copy held by this item.
                m_playlistFile.Priority = value;
                OnPropertyChanged(PriorityPropertyName); 
            } 
        }
        
        /// <summary>
        /// Wrapper for Priority. Useful for data template binding since element can not be invisible
        /// because then the gridview cells wil not resize as expected.
        /// </summary>
        public decimal FileIndex
        {
            // Shifts the priority by one for display: priority 0 shows as 1, and priority 4 as 5.
            get { return (this.Priority + decimal.One); }
        }

        public decimal Duration
        {
            get { return m_duration; }
            set 
            {
                m_duration = value;
                OnPropertyChanged("Duration"); 
            } 
        }
    }
}
