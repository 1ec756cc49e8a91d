/*
 * Bindable state for the mike board: a lock flag, intro and outro settings with their file paths
 * and display texts, and one label entry per button. Each setter raises a change notification only
 * when the value actually differs. The board source clears and refills ButtonLabels on each full
 * load.
 */
using ZaldeDex.Common;
using NetSpeaker.DatabaseModel.Entities;
using System;
using System.Collections.ObjectModel;
using CommonUtils;

namespace ZaldeDex.Sources.NetMike
{
    public class NetMikeBoardData : ANotifyPropertyChanged
    {
        bool m_buttonLock;

        bool m_playIntro;
        bool m_playIntroDefault;
        bool m_playIntroFileSelected;
        string m_playIntroFile = String.Empty;

        bool m_playOutro;
        bool m_playOutroDefault;
        bool m_playOutroFileSelected;
        string m_playOutroFile = String.Empty;

        public NetMikeBoardData()
        {
            // Created here so the collection exists before the source first fills it and before
            // bindings attach.
            ButtonLabels = new ObservableCollection<NetMikeLabelData>();
        }

        /// <summary>
        /// Set by the board source from the parent's MikeId parameter and read when a button's
        /// settings dialog is opened.
        /// </summary>
        public decimal NetMikedId { get; set; }

        public bool ButtonLock
        {
            get { return m_buttonLock; }
            set { if(m_buttonLock != value) { m_buttonLock = value; OnPropertyChanged("ButtonLock"); } }
        }

        public bool PlayIntro
        {
            get { return m_playIntro; }
            set { if (m_playIntro != value) { m_playIntro = value; OnPropertyChanged("PlayIntro"); } }
        }

        public bool PlayIntroDefault
        {
            get { return m_playIntroDefault; }
            set { if (m_playIntroDefault != value) { m_playIntroDefault = value; OnPropertyChanged("PlayIntroDefault"); } }
        }

        public string PlayIntroFile
        {
            get { return m_playIntroFile; }
            set { if (m_playIntroFile != value) { m_playIntroFile = value; OnPropertyChanged("PlayIntroFile"); } }
        }

        public string PlayIntroFileText
        {
            get 
            {
                // Shows the chosen path only once a file counts as selected; otherwise it falls
                // back to the localized text for NET_MIC_SELECT_FILE.
                if (m_playIntroFileSelected)
                    return m_playIntroFile;

                return National.GetText("NET_MIC_SELECT_FILE");
            }
        }

        public bool PlayOutro
        {
            get { return m_playOutro; }
            set { if (m_playOutro != value) { m_playOutro = value; OnPropertyChanged("PlayOutro"); } }
        }

        public bool PlayOutroDefault
        {
            get { return m_playOutroDefault; }
            set { if (m_playOutroDefault != value) { m_playOutroDefault = value; OnPropertyChanged("PlayOutroDefault"); } }
        }

        public string PlayOutroFile
        {
            get { return m_playOutroFile; }
            set { if (m_playOutroFile != value) { m_playOutroFile = value; OnPropertyChanged("PlayOutroFile"); } }
        }

        public string PlayOutroFileText
        {
            get
            {
                // Same rule as the intro text, based on the outro selection flag.
                if (m_playOutroFileSelected)
                    return m_playOutroFile;

                return National.GetText("NET_MIC_SELECT_FILE");
            }
        }

        public ObservableCollection<NetMikeLabelData> ButtonLabels { get; set; }
    }
}
