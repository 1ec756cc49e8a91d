/*
 * WPF view over a Telerik tree of speakers and speaker groups. Init registers the table parameters
 * it needs and feeds their indices to two sources: one that builds the tree and one for the
 * current session's destinations. The current selection is turned into Destination lists, which
 * either go out through the Insert/Remove events raised from the context menu or are packed into a
 * SpeakersDragDropData when dragging with the left button. Group expansion is captured into a
 * SpeakersTreeConfiguration by a breadth-first walk and reapplied from whatever Configuration
 * holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls;
using CommonUtils;
using AdminAPI;
using ZaldeDex.Constants;
using ZaldeDex.Speakers.Source;

namespace ZaldeDex.Speakers
{
    /// <summary>
    /// Interaction logic for SpeakersTreeWPF.xaml
    /// </summary>
    public partial class SpeakersTreeWPF : Wrapper.DbWpfView
    {
        /// <summary>
        /// Raised by the context-menu items; listeners are expected to read GetSelectedDestinations
        /// themselves.
        /// </summary>
        public event RoutedEventHandler InsertDestinations;
        public event RoutedEventHandler RemoveDestinations;

        private SpeakersTreeSource m_source;
        private SessionDestinationsSource m_destinationsSource;
        /// <summary>
        /// Position of the last left-button press relative to the window, used as the origin of the
        /// drag threshold.
        /// </summary>
        private Point m_mouseStartPoint;
        private const string c_dragDropKey = "destinations";

        private SpeakersTreeConfiguration m_configuration;

        public SpeakersTreeWPF()
        {
            InitializeComponent();

            Localize();
        }

        public void Localize()
        {
            // Each menu item's Tag holds the text key used to look up its localized header.
            foreach (MenuItem o in cmSpeakers.Items)
                o.Header = CommonUtils.National.GetText(o.Tag as string);
        }

        public override void Init()
        {
            base.Init();

            // Every AddNeededPar call returns an index that is passed on to the sources below.
            int speakerServicesIndex = AddNeededPar(ELLELIX_SRVT_SPEAKERS.TableName); // Територија: Звучници, кой слушае
            int speakerServicesInfoIndex = AddNeededPar(ELLELIX_SRVT_SPEAKERS_INFO.TableName); // Територија: Звучници, кой слушае - информация (Online...)
            // Only groups whose Type column equals the speaker group type are loaded.
            int groupServicesIndex = AddNeededPar(ELLELIX_SRVT_GROUPS.TableName, "", "", 
                String.Format("{0}='{1}'", ELLELIX_SRVT_GROUPS.Type.ColumnName, TracePrintGenerated.ELLELIX_SRV_E_GROUP_TYPE.ELLELIX_SRV_E_GROUP_TYPE_SPEAKER)); 
            int groupServicesRecsIndex = AddNeededPar(ELLELIX_SRVT_GROUPS_RECS.TableName); 
            int speakerDestsIndex = AddNeededPar(ELLELIX_SRVT_COMMON_DSTS.TableName);

            int infoHttpDestsIndex = AddNeededPar(ELLELIX_SRVT_HTTP_DESTS.TableName);
            int infoSpeakersDestsInfoIndex = AddNeededPar(ELLELIX_SRVT_COMMON_DSTS_INFO.TableName); // Територија: Dst, кой слушае - информация (Online...)
            m_source = new SpeakersTreeSource(this);
            // The indices go in the order the source's Init parameters expect.
            m_source.Init(this, speakerServicesIndex, speakerServicesInfoIndex, groupServicesIndex, groupServicesRecsIndex,
                speakerDestsIndex, infoHttpDestsIndex, infoSpeakersDestsInfoIndex);
            AddSource(m_source);

            // The filter is built as "<destinations SessionId column>=Par(<sessions SessionId
            // column>)".
            int sessionDestinationsIndex = AddNeededPar(ELLELIX_SEST_SESSIONS_DESTS.TableName, "", "", String.Format("{0}=Par({1})", ELLELIX_SEST_SESSIONS_DESTS.SessionId.ColumnName, ELLELIX_SEST_SESSIONS.SessionId.ColumnName)); // Територија: Сессия, информация за получателях 
            m_destinationsSource = new SessionDestinationsSource(this, rtvSpeakers);
            m_destinationsSource.Init(sessionDestinationsIndex);
            AddSource(m_destinationsSource);
        }

        public bool UseAllGroup()
        {
            // A selected group with Id -1 counts as the all-speakers choice.
            return rtvSpeakers.SelectedItems.Cast<BasicSpeakerTreeViewItem>().FirstOrDefault(item => item.IsGroup && item.Id == -1) != null;
        }

        public List<Destination> GetSelectedDestinations()
        {
            // Items with Id -1 are skipped, so selecting only that group gives an empty list while
            // UseAllGroup returns true.
            List<Destination> destinations = new List<Destination>();
            foreach (BasicSpeakerTreeViewItem item in rtvSpeakers.SelectedItems)
            {
                if (item.Id != -1)
                    destinations.Add(new Destination(item.Id, item.Type));
            }

            // Duplicates, as judged by DestinationComparer, are removed before returning.
            return destinations.Distinct(new DestinationComparer()).ToList();
        }

        private void miInsertDestinations_Click(object sender, RoutedEventArgs e)
        {
            OnInsertDestinations(e);
        }

        private void miRemoveDestinations_Click(object sender, RoutedEventArgs e)
        {
            OnRemoveDestinations(e);
        }

        protected void OnInsertDestinations(RoutedEventArgs e)
        {
            // Raised only when at least one handler is attached.
            if (InsertDestinations != null)
                InsertDestinations(this, e);
        }

        protected void OnRemoveDestinations(RoutedEventArgs e)
        {
            if (RemoveDestinations != null)
                RemoveDestinations(this, e);
        }

        private void rtvSpeakers_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A press on the scrollbar disables dragging, so moving the thumb does not start a
            // drag-drop.
            m_mouseStartPoint = e.GetPosition(null);
            CanDrag = !this.rtvSpeakers.IsMouseOverScrollbar();
        }

        private void rtvSpeakers_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (!CanDrag) return;

            Point currentPosition = e.GetPosition(null);
            // With thresholds of 4 pixels, a move from (100,100) to (103,106) starts a drag
            // because 6 exceeds 4, even though 3 does not.
            Vector dragVector = m_mouseStartPoint - currentPosition;

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (Math.Abs(dragVector.X) > SystemParameters.MinimumHorizontalDragDistance ||
                    Math.Abs(dragVector.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    SpeakersDragDropData data = new SpeakersDragDropData();
                    data.SpeakersAndGroups = GetSelectedDestinations();
                    data.AllNetSpeakersSelected = UseAllGroup();

                    DataObject dataObject = new DataObject(c_dragDropKey, data);

                    // DoDragDrop blocks until the drop finishes or is cancelled, and it offers
                    // only a copy.
                    DragDrop.DoDragDrop(rtvSpeakers /* the TreeView is the DragSource */, dataObject, DragDropEffects.Copy);
                }
            }
        }
        
        private void rtvSpeakers_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The handler does nothing unless the sender is itself a tree item.
            RadTreeViewItem treeViewItem = sender as RadTreeViewItem;
            if (treeViewItem != null)
                rtvSpeakers.SelectedItem = treeViewItem;
        }

        private void rtvSpeakers_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            RadTreeViewItem treeViewItem = null;
            // Walks up the visual tree from the clicked element to the tree item that contains it.
            UIElement item = VisualTreeHelper.GetParent(e.OriginalSource as UIElement) as UIElement;

            while (item != null && !(item is RadTreeViewItem)) item = VisualTreeHelper.GetParent(item) as UIElement;
            treeViewItem = item as RadTreeViewItem;

            if (treeViewItem != null)
            {
                BasicSpeakerTreeViewItem speaker = treeViewItem.Item as BasicSpeakerTreeViewItem;
                // A right-click inside the current multi-selection keeps it, so the context menu
                // acts on all selected items; otherwise the selection becomes just the clicked
                // item.
                if (!rtvSpeakers.SelectedItems.Contains(speaker))
                {
                    rtvSpeakers.SelectedItems.Clear();
                    rtvSpeakers.SelectedItem = speaker;
                }
            }
        }
        
        public bool CanDrag { get; private set; }

        public SpeakersTreeConfiguration Configuration
        {
            get { return m_configuration; }
            set { m_configuration = value; }
        }

        #region Save and load state

        public void SaveConfiguration()
        {
            // Builds a new configuration on each call; if anything throws, it stays partly filled
            // or empty.
            m_configuration = new SpeakersTreeConfiguration();

            try
            {
                Queue<GroupTreeViewItem> fiq = new Queue<GroupTreeViewItem>();
                // The root group is the DataContext; only its group children seed the queue, so
                // the root's own state is never stored.
                foreach (BasicSpeakerTreeViewItem item in ((rtvSpeakers.DataContext as GroupTreeViewItem).Items))
                {
                    if (item.IsGroup)
                    {
                        fiq.Enqueue(item as GroupTreeViewItem);
                    }

                }
                // Breadth-first walk: each group queues its subgroups before its own state is
                // checked.
                while (fiq.Count > 0)
                {
                    GroupTreeViewItem element = fiq.Dequeue();
                    foreach (BasicSpeakerTreeViewItem item2 in element.Items)
                    {
                        if (item2.IsGroup)
                        {
                            GroupTreeViewItem item2f = item2 as GroupTreeViewItem;
                            fiq.Enqueue(item2f);
                        }

                    }

                    // Only expanded groups are recorded; collapsed ones are left out.
                    if (element.IsExpanded)
                    {
                        ZoneItemConfiguration zic = new ZoneItemConfiguration();
                        zic.Id = element.Id;
                        zic.IsExpanded = element.IsExpanded;
                        m_configuration.Zones.Add(zic);
                    }

                }
            }
            catch (Exception)
            {

            }
        }

        public void LoadConfiguration()
        {
            try
            {
                // Returns without changes when no configuration or no root group is present.
                if (m_configuration == null) return;
                Queue<GroupTreeViewItem> fiq = new Queue<GroupTreeViewItem>();

                GroupTreeViewItem dataContext = (rtvSpeakers.DataContext as GroupTreeViewItem);
                if (dataContext == null) return;

                foreach (BasicSpeakerTreeViewItem item in dataContext.Items)
                {
                    if (item.IsGroup)
                    {
                        fiq.Enqueue(item as GroupTreeViewItem);
                    }

                }
                while (fiq.Count > 0)
                {
                    GroupTreeViewItem group = fiq.Dequeue();
                    // If several zones share an Id, the first one wins.
                    ZoneItemConfiguration zic = m_configuration.Zones.FirstOrDefault(z => z.Id == group.Id);
                    // Groups missing from Zones keep their current state. For example, saving with
                    // group 3 expanded and group 7 collapsed stores only {3, expanded}, and
                    // loading reopens 3 but does not close 7.
                    if (zic != null)
                    {
                        group.IsExpanded = zic.IsExpanded;
                    }

                    foreach (BasicSpeakerTreeViewItem item2 in group.Items)
                    {
                        if (item2.IsGroup)
                        {
                            GroupTreeViewItem item2f = item2 as GroupTreeViewItem;
                            fiq.Enqueue(item2f);
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        #endregion Save and load state

        private void rtvSpeakers_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }

}
