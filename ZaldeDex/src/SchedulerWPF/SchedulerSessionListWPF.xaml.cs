/*
 * Shows the session list with a checkbox per session and reports the sessions to listeners through
 * two events. SessionsData is assigned as the source's ControlDataContext before its Init runs.
 * The source's SelectedSessionChanged and InitializeSelectedSession EventHandler events are turned
 * into this view's typed events. Each carries a copied list of every session in
 * m_source.Sessions.Sessions. Checking or unchecking a box also raises SelectedSessionChanged.
 */
using System.Windows;
using System.Windows.Controls;
using ZaldeDex.Common;
using System.Linq;
using System.Collections.ObjectModel;
using System;
using Wrapper;
using ZaldeDex.Constants;

namespace ZaldeDex.SchedulerWPF
{
    /// <summary>
    /// Container for the observable session list; the constructor creates Sessions empty.
    /// </summary>
    public class SchedulerSessionData
    {
        public SchedulerSessionData()
        {
            Sessions = new ObservableCollection<SchedulerSessionItemData>();
        }

        public ObservableCollection<SchedulerSessionItemData> Sessions { get; set; }
    }

    /// <summary>
    /// Row for one session. IsSelected starts true, so every new session counts as chosen until it
    /// is unchecked.
    /// </summary>
    public class SchedulerSessionItemData : ANotifyPropertyChanged
    {
        private string m_name = string.Empty;
        private bool m_isSelected = true;

        public SchedulerSessionItemData(decimal id)
        {
            SessionId = id;
        }

        public decimal SessionId
        {
            get;
            private set;
        }

        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
                OnPropertyChanged("Name");
            }
        }

        public bool IsSelected
        {
            get
            {
                return m_isSelected;
            }
            set
            {
                m_isSelected = value;
            }
        }
    }

    /// <summary>
    /// Interaction logic for SchedulerSessionListWPF.xaml
    /// </summary>
    public partial class SchedulerSessionListWPF : DbWpfView
    {
        /// <summary>
        /// Shared signature for both events; args.Sessions carries the session list.
        /// </summary>
        public delegate void SelectedSessionChangedDelegate(object sender, SelectedSessionChangedEventArgs args);

        public event SelectedSessionChangedDelegate SelectedSessionChanged;

        public event SelectedSessionChangedDelegate InitializeSelectedSession;

        private SchedulerSessionListSource m_source;

        public SchedulerSessionListWPF()
        {
            InitializeComponent();
        }

        public SchedulerSessionData SessionsData 
        {   get;
            set;
        }

        /// <summary>
        /// Handlers are attached and ControlDataContext is set before m_source.Init, so events
        /// raised during Init already reach this view. SessionsData is read here, so it must be
        /// assigned before Init.
        /// </summary>
        public override void Init()
        {
            base.Init();
            int sessionsPar = AddNeededPar(ELLELIX_SEST_SESSIONS.TableName);

            m_source = new SchedulerSessionListSource(this);

            m_source.SelectedSessionChanged += new EventHandler(m_source_SelectedSessionChanged);
            m_source.InitializeSelectedSession += new EventHandler(m_source_InitializeSelectedSession);
            m_source.ControlDataContext = SessionsData;

            m_source.Init(sessionsPar);
            AddSource(m_source);
        }


        private void m_source_SelectedSessionChanged(object sender, System.EventArgs args)
        {
            RiseSelectedSessionChangedEvent();
        }

        void m_source_InitializeSelectedSession(object sender, System.EventArgs e)
        {
            SelectedSessionChangedEventArgs args = new SelectedSessionChangedEventArgs();
            // ToList copies the collection into a new list, so later changes to the observable
            // collection do not alter what listeners hold; the items themselves are shared.
            args.Sessions = m_source.Sessions.Sessions.ToList();

            OnInitializeSelectedSession(args);
        }

        /// <summary>
        /// The null check skips raising the event when nobody has subscribed.
        /// </summary>
        protected void OnSelectedSessionChanged(SelectedSessionChangedEventArgs args)
        {
            if (SelectedSessionChanged != null)
            {
                SelectedSessionChanged(this, args);
            }
        }

        protected void OnInitializeSelectedSession(SelectedSessionChangedEventArgs args)
        {
            if (InitializeSelectedSession != null)
            {
                InitializeSelectedSession(this, args);
            }
        }

        private void RiseSelectedSessionChangedEvent()
        {
            SelectedSessionChangedEventArgs args = new SelectedSessionChangedEventArgs();
            // The list holds all sessions, checked or not, so listeners have to check IsSelected
            // themselves.
            args.Sessions = m_source.Sessions.Sessions.ToList();
            
            OnSelectedSessionChanged(args);
        }

        /// <summary>
        /// Both checkbox handlers raise the same event with the full session list.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            RiseSelectedSessionChangedEvent();
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            RiseSelectedSessionChangedEvent();
        }
        
    } //end of SchedulerSessionListWPF

}
