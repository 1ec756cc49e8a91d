/*
 * Hosts the sessions screen. Init registers the database tables the view needs and passes their
 * indices to a SessionsSource, which fills the session grid and the freeride panel; it then loads
 * saved layout settings from an XML file. Session widgets report selection through
 * SessionSelectionChangedHandler, which updates SelectedSession and publishes its id as the
 * provided parameter SessionId. Before disposal, the current order and selection of the widgets in
 * gSessions are written back to the same file. ScaleSessions pushes a zoom factor to the source
 * and to every widget.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CommonUtils;
using ZaldeDex.Constants;
using ZaldeDex.Sessions.Source;
using System.Xml.Serialization;
using Wrapper;

namespace ZaldeDex.Sessions
{
    public partial class SessionsMainWPF : DbWpfView
    {
        /// <summary>
        /// Created in Init. LoadConfiguration uses it without a null check, so it must run after
        /// Init.
        /// </summary>
        private SessionsSource m_source;
        private SessionsMainWPFCfg m_cfg = new SessionsMainWPFCfg();
        private String m_configurationPath = String.Empty;


        private SessionPropWPF m_selectedSession;

        public SessionsMainWPF()
        {
            InitializeComponent();
            Localize();
            // If the config storage cannot supply the path, the exception is swallowed and the
            // path keeps its initial value, so construction still succeeds.
            try
            {
                m_configurationPath = AdminMain.m_ConfigStorage.GetConfigFilePath("sessionsProp.xml");
            }
            catch 
            { 

            }
        }

        public void Localize()
        {
            // Each context menu item carries its text key in Tag, and the localized text replaces
            // the header.
            foreach (MenuItem mi in cmSessions.Items)
            {
                mi.Header = National.GetText(mi.Tag as string);
            }
        }

        /// <summary>
        /// Reloads only on partial reload requests; a full reload (reloadAll true) is declined.
        /// </summary>
        public override bool WantsReload(bool reloadAll)
        {
            return !reloadAll;
        }

        public override void Init()
        {
            base.Init();

            // Each AddNeededPar returns an index for a table the view depends on. These indices
            // are passed by position to SessionsSource.Init, so the argument order there must
            // match.
            int sessionPar = AddNeededPar("ELLELIX_SEST_SESSIONS");
            int sessionSourcesPar = AddNeededPar("ELLELIX_SEST_SESSIONS_SOURCES");
            int sessionInfoPar = AddNeededPar("ELLELIX_SEST_SESSIONS_INFO");
            int sessionSourcesInfoPar = AddNeededPar("ELLELIX_SEST_SESSIONS_SOURCES_INFO");
            int sessionsDests = AddNeededPar("ELLELIX_SEST_SESSIONS_DESTS");

            int volSourcesIndex = AddVolatilePar("ELLELIX_SEST_SESSIONS_SOURCES_VOL", "", "", 100);
            int volSessionIndex = AddVolatilePar("ELLELIX_SEST_SESSIONS_VOL", "", "", 100);

            int hwSourcesIndex = AddNeededPar("ELLELIX_SEST_HW_SOURCES");

            int playListsIndex = AddNeededPar("ELLELIX_SEST_PLAY_LISTS");
            int playListFilesIndex = AddNeededPar("ELLELIX_SEST_PLAY_LISTS_FILES", "", "", "", "Priority ASC");
            int usersIndex = AddNeededPar("ELLELIX_SRVT_USERS");
            int virtualSourcesIndex = AddNeededPar("ELLELIX_SRVT_VIRTUAL_INPUTS");
            int portIndex = AddNeededPar("ELLELIX_SRVT_PORTS");
            int netSourcesIndex = AddNeededPar("MEDIA_NET_SOURCE");
            int generalViewsIndex = AddNeededPar("ELLELIX_SEST_GEN_VIEWS");
            int generalViewFilesIndex = AddNeededPar("ELLELIX_SEST_GEN_VIEW_FILES");

            int speakersPId = AddNeededPar("ELLELIX_SRVT_SPEAKERS");
            int groupsPId = AddNeededPar("ELLELIX_SRVT_GROUPS");
            int commonSrcsPId = AddNeededPar("ELLELIX_SRVT_COMMON_SRCS");
            int commonDstsPId = AddNeededPar("ELLELIX_SRVT_COMMON_DSTS");
            int httpDstsPId = AddNeededPar("ELLELIX_SRVT_HTTP_DESTS");
            int mikesPId = AddNeededPar(ELLELIX_SRVT_MIKES.TableName);

            // Same speakers table again, but with a filter expression that keeps only rows whose
            // Flags_AUDIO_SOURCE is true, giving a separate index.
            int audioSourcePId = AddNeededPar("ELLELIX_SRVT_SPEAKERS", "", "", "Flags_AUDIO_SOURCE=true", "");

            m_source = new SessionsSource(this, this.gSessions, this.spFreerideSessions);
            m_source.Init(null, new EventHandler(this.SessionSelectionChangedHandler), null,
                sessionPar, volSessionIndex, sessionSourcesPar, volSourcesIndex, hwSourcesIndex, playListsIndex,playListFilesIndex, usersIndex, virtualSourcesIndex, 
                portIndex, netSourcesIndex, generalViewsIndex, generalViewFilesIndex, sessionInfoPar, sessionSourcesInfoPar, sessionsDests, speakersPId, groupsPId, 
                commonSrcsPId,commonDstsPId,mikesPId,httpDstsPId,audioSourcePId);
            
            m_source.Factor = this.Factor;
            AddSource(m_source);
            // Saving is tied to disposal, so layout changes are persisted only when the view is
            // torn down.
            BeforeDispose += new WrapperVoidDel(SessionsMainWPF_BeforeDispose);

            // Runs after m_source exists because LoadConfiguration assigns the loaded settings to
            // it.
            this.LoadConfiguration();
            this.svSessions.ScrollToRightEnd();
        }
        
        public void LoadConfiguration()
        {
            // Reads the XML file into m_cfg, which is passed by ref, then gives the source that
            // same m_cfg reference.
            Serializer.Deserialize<SessionsMainWPFCfg>(m_configurationPath, ref m_cfg);
            this.m_source.Config = this.m_cfg;
        }
        private void SaveConfiguration()
        {
            // Rebuilds the list in the visual order of the children of gSessions, so the saved
            // order follows the grid; each widget first refreshes its own Cfg.
            m_cfg.OrderedSessionProps.Clear();
            foreach (SessionPropWPF p in this.gSessions.Children)
            {
                if (p != null)
                {
                    p.UpdateConfiguration();
                    m_cfg.OrderedSessionProps.Add(p.Cfg);
                }
            }

            // With no selection, the previously stored SelectedSession id is left unchanged.
            if (SelectedSession != null)
            {
                Config.SelectedSession = SelectedSession.Cfg.id;
            }
            Serializer.Serialize(m_cfg.GetType(), m_configurationPath, m_cfg);
        }
        private void SessionsMainWPF_BeforeDispose()
        {
            SaveConfiguration();
        }

        private void SessionSelectionChangedHandler(object sender, EventArgs args)
        {
            SessionPropWPF session = sender as SessionPropWPF;
            
            decimal id = session.Cfg.id;
            // Only a widget that became selected takes over; a deselection event alone does not
            // clear SelectedSession.
            if (session.Selected)
            {
                SelectedSession = session;
            }
            // When the grid has no widgets left, the selection is cleared, which publishes -1.
            if (this.gSessions.Children.Count == 0)
            {
                SelectedSession = null;
            }
        }
        
        public void UpdateSessionPar()
        {
            decimal sessionId = SelectedSession != null ? SelectedSession.Cfg.id : -1;
            ProvidedUpdateBegin();
            SetProvidedPar("SessionId", sessionId);
            ProvidedUpdateEnd();
        }

        /// <summary>
        /// Same collection steps as SaveConfiguration, but the result stays in memory and no file
        /// is written.
        /// </summary>
        public void UpdateConfiguration()
        {
            Config.OrderedSessionProps.Clear();
            foreach (SessionPropWPF p in this.gSessions.Children)
            {
                if (p != null)
                {
                    p.UpdateConfiguration();
                    Config.OrderedSessionProps.Add(p.Cfg);
                }
            }

            if (SelectedSession != null)
            {
                Config.SelectedSession = SelectedSession.Cfg.id;
            }
        }

        public void ScaleSessions(int factor)
        {
            this.Factor = factor;
            if (m_source != null)
            {
                m_source.Factor = this.Factor;
            }
            foreach (BasicSessionPropWPF prop in spFreerideSessions.Children)
            {
                prop.Scale(Factor);
            }
            
            foreach (BasicSessionPropWPF prop in gSessions.Children)
            {
                prop.Scale(this.Factor);
            }
           
        }

        public int Factor
        {
            get;
            private set;
        }

        public SessionsMainWPFCfg Config
        {
            get
            {
                return m_cfg;
            }
            set
            {
                m_cfg = value;
            }
        }

        public SessionPropWPF SelectedSession
        {
            get
            {
                return m_selectedSession;
            }
            // Protected, so it is changed from within the view, such as by the selection handler.
            // Assigning the current value does nothing, so the parameter is not republished.
            protected set
            {
                if (m_selectedSession != value)
                {
                    if (m_selectedSession != null)
                    {
                        // The previous widget is deselected before the switch so that only one
                        // appears selected; then the new id is published.
                        m_selectedSession.Selected = false;
                    }
                    m_selectedSession = value;
                    this.UpdateSessionPar();
                }
            }
        }


        private void OnDbInsert(DbXmlTask task)
        {
            DbMain.CheckSaved(false, false, null);
        }

        private void miCreateSession_Click(object sender, RoutedEventArgs e)
        {
            SessionManager.Instance.CreateSession(Accessor);
        }


    }
}
