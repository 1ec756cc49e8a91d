/*
 * Holds the bindable state of a master pot on top of the basic pot values: an observable list of
 * destinations, the activate and listening-in flags, and the localized session name. Every setter
 * stores the value and then raises a change notification under the property's name, even when the
 * value has not changed.
 */
using System;
using System.Collections.ObjectModel;
using CommonUtils;

namespace ZaldeDex.Sessions.Pots
{
    public class MasterPotDataContext : BasicPotDataContext
    {
        private bool m_activate = false;
        private bool m_listeningIn = false;
        private String m_sessionLocalizedName = String.Empty;


        public MasterPotDataContext()
        {
            // The collection exists from construction, so bindings never see a null list.
            this.Destinations = new ObservableCollection<Destination>();
        }

        /// <summary>
        /// Replacing the collection raises no notification. Bound views follow added and removed
        /// items through the collection's own events.
        /// </summary>
        public ObservableCollection<Destination> Destinations { get; set; }
        
        public bool Activate
        {
            get
            {
                return m_activate;
            }
            set
            {
                m_activate = value;
                OnPropertyChanged("Activate");
            }
        }
        
        public bool ListeningIn
        {
            get
            {
                return m_listeningIn;
            }
            set
            {
                m_listeningIn = value;
                OnPropertyChanged("ListeningIn");
            }
        }

        /// <summary>
        /// Read-only and looked up on every get, with no change notification.
        /// </summary>
        public String DestinationsTitle
        {
            get
            {
                return National.GetText("SPKS_DEST_TITLE");
            }
        }

        public String SessionLocalizedName
        {
            get
            {
                return m_sessionLocalizedName;
            }
            set
            {
                m_sessionLocalizedName = value;
                OnPropertyChanged("SessionLocalizedName");
            }
        }
    }
}
