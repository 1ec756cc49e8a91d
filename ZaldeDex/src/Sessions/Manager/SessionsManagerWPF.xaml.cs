/*
 * A WPF session manager made of a sessions panel, a sources list and a destinations (speakers)
 * tree, with collapsible side columns and a scale selector. The constructor wires the child views
 * and publishes SessionId as -1. Init loads the layout from sessions.xml in the config storage,
 * and BeforeDispose saves it back. The toggle buttons collapse a column to Auto after storing its
 * width in m_cfg, so unchecking can restore it. Inserting or removing destinations sends
 * DbXmlExecutor commands for the selected session, and Done then calls DbMain.CheckSaved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Xml.Serialization;
using ZaldeDex.ContextLinks;
using ZaldeDex.Sessions;
using CommonUtils;
using CommonUtils.ContextLinks;
using Wrapper;
using ZaldeDex.Sources;
using DatabaseModel;
using ZaldeDex.Speakers;
using ZaldeDex.Statistic;
using ZaldeDex.Common;
using ZaldeDex.Sessions.Manager;
using ZaldeDex.Encodings;

namespace ZaldeDex.Sessions.Manager
{
    /// <summary>
    /// Interaction logic for SessionsManagerWPF.xaml
    /// </summary>
    public partial class SessionsManagerWPF : DbWpfView, IContexLinksView
    {        
        #region IContexLinksView Members
        ContextLinksControler m_contextLinks;
        public ContextLinksControler ContextLinks
        {
            get 
            { 
                return m_contextLinks; 
            }
            set 
            { 
                m_contextLinks = value; 
            }
        }        
        #endregion

        private SessionsManagerWPFCfg m_cfg = new SessionsManagerWPFCfg();
        /// <summary>
        /// While this is true, the Checked handlers do not overwrite the widths just loaded from
        /// the configuration.
        /// </summary>
        private bool m_loadingConfiguration = true; //probiha nahravani konfigurace - po dokonceni se nastavi na false
        private string m_configurationPath = string.Empty;

        public SessionsManagerWPF()
        {
            InitializeComponent();
            InitializeScaleFactors();

            this.InitContextLinks();
            this.ContextLinks.SetContextLinks += new WrapperVoidDel(ContextLinks_SetContextLinks);

            m_configurationPath = AdminMain.m_ConfigStorage.GetConfigFilePath("sessions.xml");
            
            this.BeforeDispose += new WrapperVoidDel(SessionsManagerWPF_BeforeDispose);
            this.AddChildView(sessionsMain);
            // sources view pro rizeni sources v sesname
            sessionsMain.AddChildView(sourcesList, "SESSIONS");
            sessionsMain.AddChildView(speakersTree);
            // SessionId is declared and then set inside a ProvidedUpdateBegin/End bracket, so
            // children first see -1 as a single update.
            AddProvidedParFromParent(new string[] { "SessionId" });
            ProvidedUpdateBegin();
            SetProvidedPar("SessionId", -1m);
            ProvidedUpdateEnd();
        }

        private void InitializeScaleFactors()
        {
            var list = new List<ScaleFactor>();
            // The position in this list is what gets saved as ScaleIndex, so reordering or
            // inserting entries changes what saved configurations select.
            list.Add(new ScaleFactor(90));
            list.Add(new ScaleFactor(100));
            list.Add(new ScaleFactor(120));
            list.Add(new ScaleFactor(140));

            cmbScale.ItemsSource = list;
        }

        private void ContextLinks_SetContextLinks()
        {
            ContextLinksCollection clcInsert = new ContextLinksCollection();
            clcInsert.Add(new LinkDef("SESS_INSERT_EMPTY_SESSION", Properties.Resources.context_create, delegate
            {
                // The context link and the menu item both create an empty session through the same
                // SessionManager call.
                SessionManager.Instance.CreateSession(this.Accessor);
            }));

            CaseDef[] caseDef = {
                new CaseDef(0, clcInsert)
            };

            // Only case 0 exists, and it is switched on immediately.
            this.AddLinksSwitch(caseDef[0]);
            this.SwitchLinks(0);
        }

        public override void Init()
        {
            base.Init();

            LoadConfiguration();
        }

        public void LoadConfiguration()
        {
            // If deserialization fails, m_cfg keeps its defaults and the controls stay as they
            // are, but the loading flag is still cleared below.
            if (Serializer.Deserialize(m_configurationPath, ref m_cfg))
            {
                cdSources.Width = new GridLength(m_cfg.SourcesWidth, m_cfg.SourcesWidthUnitType);
                cdDestinations.Width = new GridLength(m_cfg.DestinationsWidth, m_cfg.DestinationsWidthUnitType);

                // Widths are restored before these lines. Setting IsChecked to true fires the
                // Checked handler, which collapses the column; because the loading flag is still
                // set, it keeps the width just restored in m_cfg.
                btnToggleSources.IsChecked = m_cfg.SourcesHidden;
                btnToggleDestinations.IsChecked = m_cfg.DestinationsHidden;

                // Changing SelectedIndex fires cmbScale_SelectionChanged, which applies the saved
                // scale to the sessions.
                cmbScale.SelectedIndex = m_cfg.ScaleIndex;

                speakersTree.Configuration = m_cfg.DestinationsConfiguration; //prirazeni konfigurace - v SaveConfiguration se linky updatnou na originaly
            }

            m_loadingConfiguration = false;
        }

        public void SaveConfiguration()
        {
            // uzivatelske Width se do sables zmensi na minimum, kvuli uchovani puvodnich sirek pri zaporne neplatne konfiguraci
            // ulozit do XML tyto puvodni hodnoty
            m_cfg.SourcesHidden = btnToggleSources.IsChecked.Value;
            // When a column is hidden its width is Auto, so the width stored by the Checked
            // handler is kept instead. For example, hiding sources at 250 pixels and then closing
            // saves 250, not Auto.
            if (!btnToggleSources.IsChecked.Value)
            {
                m_cfg.SourcesWidthUnitType = cdSources.Width.GridUnitType;
                m_cfg.SourcesWidth = cdSources.Width.Value;
            }

            m_cfg.DestinationsHidden = btnToggleDestinations.IsChecked.Value;
            if (!btnToggleDestinations.IsChecked.Value)
            {
                m_cfg.DestinationsWidthUnitType = cdDestinations.Width.GridUnitType;
                m_cfg.DestinationsWidth = cdDestinations.Width.Value;
            }

            m_cfg.ScaleIndex = cmbScale.SelectedIndex;

            // v SpeakersTree se konfigurace upravi na originaly
            speakersTree.SaveConfiguration();
            // Read back only after speakersTree.SaveConfiguration has updated its configuration.
            m_cfg.DestinationsConfiguration = speakersTree.Configuration;

            Serializer.Serialize(m_cfg.GetType(), m_configurationPath, m_cfg);
        }

        private void Done(DbXmlTask task)
        {
            DbMain.CheckSaved();
        }        

        #region Events

        private void SessionsManagerWPF_BeforeDispose()
        {
            SaveConfiguration();
        }

        private void sourcesList_InsertSources(object sender, ZaldeDex.Sources.EventArg.SourcesEventArgs args)
        {
            SessionPropWPF session = sessionsMain.SelectedSession;

            if (session != null)
            {
                SessionOperation.InsertSources(session.Cfg.id, args.Sources);
            }
        }

        private void btnToggleSources_Checked(object sender, RoutedEventArgs e)
        {
            if (!m_loadingConfiguration)
            {
                // Captures the rendered width and the current unit type before the column is
                // collapsed, so Unchecked can restore them.
                m_cfg.SourcesWidth = cdSources.ActualWidth;
                m_cfg.SourcesWidthUnitType = cdSources.Width.GridUnitType;
            }
            gsFirst.Visibility = Visibility.Hidden;
            gsources.Visibility = Visibility.Hidden;
            // An Auto width lets the column shrink to whatever content is still visible.
            cdSources.Width = new GridLength(1, GridUnitType.Auto);
        }

        private void btnToggleSources_Unchecked(object sender, RoutedEventArgs e)
        {
            gsFirst.Visibility = Visibility.Visible;
            sourcesList.Visibility = Visibility.Visible;
            gsources.Visibility = Visibility.Visible;
            // Restores the width that was stored in m_cfg when the column was collapsed, or the
            // width loaded from the configuration.
            cdSources.Width = new GridLength(m_cfg.SourcesWidth, m_cfg.SourcesWidthUnitType);
        }

        private void btnToggleDestinations_Checked(object sender, RoutedEventArgs e)
        {
            if (!m_loadingConfiguration)
            {
                m_cfg.DestinationsWidth = cdDestinations.ActualWidth;
                m_cfg.DestinationsWidthUnitType = cdDestinations.Width.GridUnitType;
            }
            gsSecond.Visibility = Visibility.Hidden;
            gDestinations.Visibility = Visibility.Hidden;
            cdDestinations.Width = new GridLength(1, GridUnitType.Auto);
        }

        private void btnToggleDestinations_Unchecked(object sender, RoutedEventArgs e)
        {
            speakersTree.Visibility = Visibility.Visible;
            cdDestinations.Width = new GridLength(m_cfg.DestinationsWidth, m_cfg.DestinationsWidthUnitType);
            gsSecond.Visibility = Visibility.Visible;
            gDestinations.Visibility = Visibility.Visible;
        }

        private void miCreateSession_Click(object sender, RoutedEventArgs e)
        {
            SessionManager.Instance.CreateSession(Accessor);
        }

        private void speakersTree_InsertDestinations(object sender, RoutedEventArgs e)
        {
            if(sessionsMain.SelectedSession != null)
            {
                decimal sessionId = sessionsMain.SelectedSession.Cfg.id;
                bool filter = false;

                DbXmlArray speakersToAdd = new DbXmlArray();
                List<ZaldeDex.Speakers.Destination> destinations = speakersTree.GetSelectedDestinations();

                // With the "all" group selected, a single command adds every speaker, and the
                // filter below then drops individual SPEAKER entries so that they are not sent
                // again; other destination types are still sent.
                if(speakersTree.UseAllGroup())
                {
                    DbXmlExecutor.Execute("InsertAllSpeakersToSession", Done, sessionId);
                    filter = true;
                }

                // For example, with the all group set, a selection of two SPEAKER items and one
                // other item sends only that other item.
                foreach(var destination in destinations.Where(item => item.Type != "SPEAKER" || !filter))
                {
                    speakersToAdd.Add(destination);
                }

                if(speakersToAdd.Length > 0)
                {
                    DbXmlExecutor.Execute("InsertDestinationsToSession", Done, sessionId, speakersToAdd, false);
                }

            }
        }

        private void speakersTree_RemoveDestinations(object sender, RoutedEventArgs e)
        {
            if (sessionsMain.SelectedSession != null)
            {
                var destinations = sessionsMain.SelectedSession.MasterPot.Destinations;
                var speakers = speakersTree.GetSelectedDestinations();

                // Selects the session's destinations whose Id and type string match an item
                // selected in the tree; these are the ones removed below.
                var destinationsCannotRemove = from item in destinations where speakers.FirstOrDefault(speaker => speaker.Id == item.Id && speaker.Type == item.DestinationType.ToString()) != null select item;               
                decimal sessionId = sessionsMain.SelectedSession.Cfg.id;

                if(speakersTree.UseAllGroup())
                {
                    DbXmlExecutor.Execute("RemoveAllSpeakersFromSession", Done, sessionId);
                }

                DbXmlArray destinationsToRemove = new DbXmlArray();
                foreach(var destination in destinationsCannotRemove)
                {
                    // The removal entries are built from DestinationId, whereas the match above
                    // compares Id.
                    destinationsToRemove.Add(new ZaldeDex.Speakers.Destination(destination.DestinationId, destination.DestinationType.ToString()));
                }

                if(destinationsToRemove.Length > 0)
                {
                    // This command receives only the list, not the session id.
                    DbXmlExecutor.Execute("DeleteDestinationsFromSession", Done, destinationsToRemove, false);
                }
            }
        }

        private void cmbScale_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ScaleFactor factor = cmbScale.SelectedItem as ScaleFactor;
            // Passes the Factor of the selected ScaleFactor to the sessions panel.
            sessionsMain.ScaleSessions(factor.Factor);
        }

        #endregion
    }
}
