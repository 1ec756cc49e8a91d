/*
 * Hosts the zones and destinations panes in one view and keeps them in sync. The constructor nests
 * the detail controls under their parent controls. It also registers the context menu links and
 * resolves the settings file path. Focus on either pane gives that pane's grid row all the height
 * and collapses the other row. Column widths, the selected zone and the destination settings are
 * read from zones.xml in Init and written back before the view is disposed.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Wrapper;
using CommonUtils;
using CommonUtils.ContextLinks;


using Wrapper.adm_value;

using ZaldeDex.Statistic;
using ZaldeDex.ContextLinks;

namespace ZaldeDex.Zones
{
    /// <summary>
    /// Interaction logic for ZonesMain.xaml
    /// </summary>
    public partial class ZonesMain : DbWpfView, IContexLinksView
    {
        #region IContexLinksView realization
        private ContextLinksControler m_contextLinks;
        public ContextLinksControler ContextLinks { get { return this.m_contextLinks; } set { this.m_contextLinks = value; } }
        #endregion

        #region Constructor
        public ZonesMain()
            : base()
        {
            InitializeComponent();

            // Runs before the subscription below, because that subscription goes through the
            // ContextLinks property.
            this.InitContextLinks();
            this.ContextLinks.SetContextLinks += new WrapperVoidDel(ContextLinks_SetContextLinks);
                        
            // Destinations and zone properties become children of zonesControl, while the
            // destination properties hang under destinationsControl, forming a two-level
            // hierarchy.
            zonesControl.AddChildView(destinationsControl);
            zonesControl.AddChildView(zonePropertiesControl);
            zonesControl.UpdateLinks += zonesControl_UpdateLinks;

            destinationsControl.AddChildView(destinationsPropertiesControl);

            StatisticsManager.Instance.Monitor.TrackFeature(Features.Control_Panel_Menu.Destinations_And_Zones);

            this.BeforeDispose += new WrapperVoidDel(ZonesMain_BeforeDispose);

            // Resolved once here so that LoadConfiguration and SaveConfiguration both use the same
            // file; until then the path is empty.
            m_configurationPath = AdminMain.m_ConfigStorage.GetConfigFilePath("zones.xml");
        }
        #endregion

        #region IDbView realization
        public override void Init()
        {
            base.Init();
            // Loads only after base initialization, so the child controls receive their saved
            // settings during Init rather than in the constructor.
            LoadConfiguration();
        }
        #endregion

        /// <summary>
        /// Starts as a fresh instance and is passed by reference to the deserializer, which may
        /// replace it.
        /// </summary>
        private ZonesConfiguration m_configuration = new ZonesConfiguration();
        private string m_configurationPath = string.Empty;

        /// <summary>
        /// A star length of 1 gives a row all remaining height, and a 0-pixel length collapses it;
        /// the focus handlers swap these between the two rows.
        /// </summary>
        private static GridLength GridRowVisibleLength = new GridLength(1, GridUnitType.Star);
        private static GridLength GridRowHiddenLength = new GridLength(0, GridUnitType.Pixel);

        private void ZonesMain_BeforeDispose()
        {
            // Persists layout and selection while the child controls can still report their
            // settings.
            SaveConfiguration();
        }

        private void zonesControl_UpdateLinks(object sender, EventArgs e)
        {
            this.UpdateLinks();
        }

        
        #region ContextLinks
        private void ContextLinks_SetContextLinks()
        {
            ContextLinksCollection menuZoon = new ContextLinksCollection();
            // Each link pairs a resource key and icon with an action and an enable check; the
            // lambdas read the zone flags on every evaluation, so enablement follows the current
            // selection.
            menuZoon.Add(new LinkDef("SPKS_CREATE_GROUP", Properties.Resources.context_create, new LinkVoidDelegate(this.zonesControl.CreateZone), new LinkBoolDelegate(() => { return this.zonesControl.CanCreateZoon; })));
            menuZoon.Add(new LinkDef("ZONES_MENU_RENAME_ZONE", Properties.Resources.context_rename, new LinkVoidDelegate(this.zonesControl.RenameZone), new LinkBoolDelegate(() => { return this.zonesControl.CanRenameZone; })));
            menuZoon.Add(new LinkDef("ZONES_MENU_DELETE_ZONE", Properties.Resources.context_delete, new LinkVoidDelegate(this.zonesControl.RemoveZone), new LinkBoolDelegate(() => { return this.zonesControl.CanRemoveZone; })));

            // Destination links carry no enable check.
            menuZoon.Add(new LinkDef("SPKS_CREATE_DEST", Properties.Resources.context_create, new LinkVoidDelegate(this.destinationsControl.CreateCommonDestination)));
            menuZoon.Add(new LinkDef("SPKS_CREATE_HTTP_DEST", Properties.Resources.context_create, new LinkVoidDelegate(this.destinationsControl.CreateHttpDestination)));

            CaseDef[] caseList = new CaseDef[]{
                new CaseDef(LinksSwitchedEnum.ZonesMenus, menuZoon)
            };

            // A single case is registered and then made active at once.
            this.AddLinksSwitch(caseList[0]);

            this.SwitchLinks(LinksSwitchedEnum.ZonesMenus);
        }
        #endregion

        private void zonesControl_GotFocus(object sender, RoutedEventArgs e)
        {
            this.rdZone.Height = ZonesMain.GridRowVisibleLength;
            this.rdDestinations.Height = ZonesMain.GridRowHiddenLength;
        }

        private void destinationsControl_GotFocus(object sender, RoutedEventArgs e)
        {
            this.rdZone.Height = ZonesMain.GridRowHiddenLength;
            this.rdDestinations.Height = ZonesMain.GridRowVisibleLength;
        }

        private void LoadConfiguration()
        {
            // Passed by ref so the serializer can substitute the loaded object for the default
            // one.
            CommonUtils.Serializer.Deserialize(m_configurationPath, ref m_configuration);

            destinationsControl.LoadSettings(m_configuration.DestinationsConfiguration);
            zonesControl.LoadSettings(m_configuration.SelectedZoneId);

            // Widths are restored as fixed pixels; a saved ZonesWidth of 250 yields a 250-pixel
            // column.
            cdZones.Width = new GridLength(m_configuration.ZonesWidth, GridUnitType.Pixel);
            cdProperties.Width = new GridLength(m_configuration.PropertiesWidth, GridUnitType.Pixel);
        }
        private void SaveConfiguration()
        {
            m_configuration.DestinationsConfiguration = destinationsControl.SaveSettings();
            m_configuration.SelectedZoneId = zonesControl.SaveSettings();

            // Stores only the numeric Value, which LoadConfiguration later reapplies in pixel
            // units.
            m_configuration.ZonesWidth = cdZones.Width.Value;
            m_configuration.PropertiesWidth = cdProperties.Width.Value;

            // Uses the runtime type of the configuration object, so that type determines the shape
            // of the serialized file.
            Serializer.Serialize(m_configuration.GetType(), m_configurationPath, m_configuration);
        }
    }
}
