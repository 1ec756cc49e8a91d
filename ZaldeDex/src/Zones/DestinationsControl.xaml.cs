/*
 * Shows the destinations of the selected zone in a Telerik grid and turns the user's selection
 * into provided parameters for other views. The constructor wires drag handling, localized
 * headers, per-column filter controls and the information panel. Init then registers the needed
 * tables and passes their handles to a DestinationsSource, which also receives the grid and the
 * data context and carries out the create, delete and remove-from-zone requests. Column order,
 * visibility and filters round-trip through DestinationsConfiguration via SaveSettings and
 * LoadSettings, and the column dialog reuses the same loader.
 */
namespace ZaldeDex.Zones
{
    #region using ...

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Collections.ObjectModel;
    using System.Windows.Input;
    using System.Collections.Specialized;
    using Telerik.Windows.Controls.GridView;
    using Telerik.Windows.Controls;

    using CommonUtils.Storage;
    using Telerik.Windows.DragDrop;
    using Telerik.Windows.DragDrop.Behaviors;
    using System.Data;
    using GridViewColumn = Telerik.Windows.Controls.GridViewColumn;

    #endregion

    public partial class DestinationsControl : Wrapper.DbWpfView
    {
        #region Constructor        
        /// <summary>
        /// Order matters: InitializeComponent must run first because every later step touches named
        /// elements such as rgvDestinations and the gvdc columns. The data context is a field
        /// initializer, so it already exists when it is assigned here and when its Information
        /// object is registered with InformationController.
        /// </summary>
        public DestinationsControl()
        {
            InitializeComponent();
            
            InitializeDragOperation();

            Localize();

            InitializeFilters();

            DataContext = m_destinationsDataContext;

            // Keeps the Filtered count in the information panel equal to the grid's current Items
            // count on each change to that collection.
            rgvDestinations.Items.CollectionChanged += new NotifyCollectionChangedEventHandler(Items_CollectionChanged);

            // On dispose the column layout is captured and the information controls registered on
            // the last line are cleared.
            BeforeDispose += new Wrapper.WrapperVoidDel(DestinationsControl_BeforeDispose);

            InformationController.Instance.InitializeControl(typeof(DestinationsInformationUserControl), m_destinationsDataContext.Information);
        }

        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            m_destinationsDataContext.Information.Filtered = rgvDestinations.Items.Count;
        }

        /// <summary>
        /// Gives each of these thirteen columns its own NetSpkFilteringControl, built for that
        /// column, in place of the grid's default filtering control.
        /// </summary>
        private void InitializeFilters()
        {
            gvdcType.FilteringControl = new NetSpkFilteringControl(gvdcType);
            gvdcName.FilteringControl = new NetSpkFilteringControl(gvdcName);
            gvdcState.FilteringControl = new NetSpkFilteringControl(gvdcState);
            gvdcAddress.FilteringControl = new NetSpkFilteringControl(gvdcAddress);
            gvdcIsMulticast.FilteringControl = new NetSpkFilteringControl(gvdcIsMulticast);
            gvdcMulticastAddressPort.FilteringControl = new NetSpkFilteringControl(gvdcMulticastAddressPort);
            gvdcSerialNumber.FilteringControl = new NetSpkFilteringControl(gvdcSerialNumber);
            gvdcMAC.FilteringControl = new NetSpkFilteringControl(gvdcMAC);
            gvdcCodec.FilteringControl = new NetSpkFilteringControl(gvdcCodec);
            gvdcPort.FilteringControl = new NetSpkFilteringControl(gvdcPort);
            gvdcDelay.FilteringControl = new NetSpkFilteringControl(gvdcDelay);
            gvdcBitrate.FilteringControl = new NetSpkFilteringControl(gvdcBitrate);
            gvdcPlayingFiles.FilteringControl = new NetSpkFilteringControl(gvdcPlayingFiles);
        }

        /// <summary>
        /// Registers one needed table per data set and passes the returned handles to the source in
        /// the positional order its Init expects. In that call the HTTP destinations handle comes
        /// before the common destinations info handle, unlike the registration order here.
        /// </summary>
        public override void Init()
        {
            base.Init();

            int ellelixSrvtGlobal = AddNeededPar(Constants.ELLELIX_SRVT_GLOBAL.TableName, "", "");
            // The format yields a condition of the form <GroupId column>=Par(SelectedZoneId), so
            // group records are narrowed to the zone published under that parameter.
            int ellelixSrvtGroupsRecs = AddNeededPar(Constants.ELLELIX_SRVT_GROUPS_RECS.TableName, "", "", 
                                                        string.Format("{0}=Par({1})", Constants.ELLELIX_SRVT_GROUPS_RECS.GroupId.ColumnName, SelectedZoneIdParameter), "");
            int ellelixSrvtDetectedSpeakers = AddNeededPar(Constants.ELLELIX_SRVT_DETECTED_SPEAKERS.TableName, "", "");
            int ellelixSrvtSpeakers = AddNeededPar(Constants.ELLELIX_SRVT_SPEAKERS.TableName, "", "");
            int ellelixSrvtSpeakersInfo = AddNeededPar(Constants.ELLELIX_SRVT_SPEAKERS_INFO.TableName, "", "");
            int ellelixSrvtCommonDsts = AddNeededPar(Constants.ELLELIX_SRVT_COMMON_DSTS.TableName, "", "");            
            int ellelixSrvtCommonDstsInfo = AddNeededPar(Constants.ELLELIX_SRVT_COMMON_DSTS_INFO.TableName, "", "");
            int ellelixSestSessionsSourcesInfo = AddNeededPar(Constants.ELLELIX_SEST_SESSIONS_SOURCES_INFO.TableName, "", "");
            int ellelixSrvtProxiesInfo = AddNeededPar(Constants.ELLELIX_SRVT_PROXIES_INFO.TableName, "", "");
            int ellelixSrvtHttpDests = AddNeededPar(Constants.ELLELIX_SRVT_HTTP_DESTS.TableName, "", "");
                        
            // The data context and the grid are given to the source before its Init runs, and the
            // source is added to the view only after that setup.
            m_source = new DestinationsSource(this);
            m_source.DestinationsDataContext = m_destinationsDataContext;
            m_source.InitControls(rgvDestinations);
            m_source.Init(ellelixSrvtGlobal, ellelixSrvtGroupsRecs, ellelixSrvtDetectedSpeakers, ellelixSrvtSpeakers, ellelixSrvtSpeakersInfo, ellelixSrvtCommonDsts, 
                          ellelixSrvtHttpDests, ellelixSrvtCommonDstsInfo, ellelixSestSessionsSourcesInfo, ellelixSrvtProxiesInfo);
            AddSource(m_source);
        }

        /// <summary>
        /// LocalizationManager.Manager is static, so this replaces Telerik's localization manager
        /// for the whole application. Every column and context menu header then gets its text from
        /// a CommonUtils.National key.
        /// </summary>
        private void Localize()
        {
            LocalizationManager.Manager = new TelerikLocalizationManager();

            gvdcType.Header = CommonUtils.National.GetText("DESTINATIONS_TYPE");
            gvdcName.Header = CommonUtils.National.GetText("DESTINATIONS_NAME");            
            gvdcState.Header = CommonUtils.National.GetText("DESTINATIONS_STATUS");
            gvdcSerialNumber.Header = CommonUtils.National.GetText("DESTINATIONS_SERIAL_NUMBER");
            gvdcMAC.Header = CommonUtils.National.GetText("DESTINATIONS_MAC");
            gvdcCodec.Header = CommonUtils.National.GetText("DESTINATIONS_CODEC");                                    
            gvdcMulticastAddressPort.Header = CommonUtils.National.GetText("DESTINATIONS_MULTICAST_ADDRESS");            
            gvdcIsMulticast.Header = CommonUtils.National.GetText("DESTINATIONS_IS_MULTICAST");            
            gvdcAddress.Header = CommonUtils.National.GetText("DESTINATIONS_ADDRESS");            
            gvdcPort.Header = CommonUtils.National.GetText("DESTINATIONS_PORT");            
            gvdcDelay.Header = CommonUtils.National.GetText("DESTINATION_DELAY");
            gvdcBitrate.Header = CommonUtils.National.GetText("DESTINATION_BITRATE");
            gvdcPlayingFiles.Header = CommonUtils.National.GetText("DESTINATION_PLAYING_FILES");

            miCreate.Header = CommonUtils.National.GetText("SPKS_CREATE_DEST");            
            miDeleteFromZone.Header = CommonUtils.National.GetText("ZONES_MENU_DELETE_FROM_ZONE");
            miDelete.Header = CommonUtils.National.GetText("ZONES_MENU_DELETE_FROM_DB");
            miSettings.Header = CommonUtils.National.GetText("ZONES_DESTINATIONS_SETTINGS");
            
            miCreateHttp.Header = CommonUtils.National.GetText("SPKS_CREATE_HTTP_DEST");
        }

        /// <summary>
        /// All three drag events are attached to the grid itself, so a drag started anywhere in it
        /// carries the current selection, not just the row under the pointer.
        /// </summary>
        private void InitializeDragOperation()
        {
            DragDropManager.AddDragInitializeHandler(rgvDestinations, OnDragInitialize);
            DragDropManager.AddGiveFeedbackHandler(rgvDestinations, OnGiveFeedback);
            DragDropManager.AddDragDropCompletedHandler(rgvDestinations, OnDragCompleted);
        }

        /// <summary>
        /// Packs the selected destinations into the payload under the destinations key and builds a
        /// preview. Its text shows the total count and its list holds at most ten names, then one
        /// ellipsis entry. For example, 14 selected gives the count 14, the first ten names and a
        /// trailing ellipsis line; 3 selected gives three names and no ellipsis. Only moving is
        /// offered.
        /// </summary>
        private void OnDragInitialize(object sender, DragInitializeEventArgs args)
        {
            args.AllowedEffects = DragDropEffects.Move;

            IDragPayload dragPayload = DragDropPayloadManager.GeneratePayload(null);
            List<Destination> destinations = rgvDestinations.SelectedItems.Cast<Destination>().ToList<Destination>();
            dragPayload.SetData(DESTINATIONS_DATA_KEY, destinations);

            DestinationsDragDropVisualEffectData effectData = new DestinationsDragDropVisualEffectData();
            effectData.Text = string.Format("{0} {1}", CommonUtils.National.GetText("ZONES_DESTINATIONS_TO_MOVE"), destinations.Count);
            int count = destinations.Count > 10 ? 10 : destinations.Count;
            destinations.GetRange(0, count).ForEach(d => { effectData.DestinationsNames.Add(d.Name); });
            if (destinations.Count > 10)
            {
                effectData.DestinationsNames.Add(MoreDestinationsText);
            }
            dragPayload.SetData(EFFECT_DATA_KEY, effectData);

            args.Data = dragPayload;
            // The drag visual renders the effect data through the DraggedDestinationsTemplate
            // resource of destinationControl. It is offset by the start point so it keeps the
            // position it had under the pointer when the drag began.
            args.DragVisual = new ContentControl()
            {
                Content = effectData,
                ContentTemplate = destinationControl.Resources["DraggedDestinationsTemplate"] as DataTemplate,
            };

            args.DragVisualOffset = args.RelativeStartPoint;
        }

        /// <summary>
        /// Shows a hand cursor for the whole drag; marking the event handled keeps the default
        /// cursor from replacing it.
        /// </summary>
        private void OnGiveFeedback(object sender, GiveFeedbackEventArgs args)
        {            
            args.SetCursor(Cursors.Hand);
            args.Handled = true;
        }

        public void OnDragCompleted(object sender, DragDropCompletedEventArgs args)
        {
        }        
        #endregion

        #region Variables

        /// <summary>
        /// Names of the provided parameters set on selection change. VariableParameter carries the
        /// DestinationsPropertiesType that tells which of the others was set.
        /// </summary>
        public const string VariableParameter = "DestinationProperties";
        public const string CommonIdParameter = "CommonDstId";
        public const string SpeakersParameter = "Speakers";
        public const string HttpIdParameter = "HttpDstId";
        public const string SpeakerIdParameter = "SpeakerId";

        public const string SelectedDestinationsParameter = "SelectedDestinations";

        /// <summary>
        /// Only read here: Init uses it in the Par() condition, so group records follow the zone
        /// selected elsewhere.
        /// </summary>
        public const string SelectedZoneIdParameter = "SelectedZoneId";

        /// <summary>
        /// Payload keys for the selected destinations and the preview data. MoreDestinationsText is
        /// the last preview line when more than ten are dragged.
        /// </summary>
        private const string DESTINATIONS_DATA_KEY = "destinations";
        private const string EFFECT_DATA_KEY = "effect";
        private const string MoreDestinationsText = ".  .  .";

        /// <summary>
        /// Static commands, each served by a CanExecute and Executed handler pair below.
        /// </summary>
        public static RoutedCommand DeleteDestinationCommand = new RoutedCommand();
        public static RoutedCommand DeleteDestinationFromZoneCommand = new RoutedCommand();
        public static RoutedCommand CreateCommonDestinationCommand = new RoutedCommand();
        public static RoutedCommand ColumnsSettingsCommand = new RoutedCommand();
        public static RoutedCommand CreateHttpDestinationCommand = new RoutedCommand();

        private DestinationsSource m_source;

        /// <summary>
        /// Created with the instance so the constructor can assign it as DataContext before Init
        /// creates the source.
        /// </summary>
        private DestinationsDataContext m_destinationsDataContext = new DestinationsDataContext();
        #endregion

        #region Methods
        /// <summary>
        /// Counts each type once and picks the properties view that fits the selection. Examples:
        /// one common destination alone gives Common; two speakers give Speakers; a speaker and a
        /// web stream give None; an empty list gives None.
        /// </summary>
        DestinationsPropertiesType GetDestinationsPropertiesType(List<Destination> destinations)
        {
            DestinationsPropertiesType propertyType = DestinationsPropertiesType.None;            

            int totalCount = destinations.Count;
            int speakersCount = destinations.Count(d => d.Type == DestinationType.Speaker);
            int commonCount = destinations.Count(d => d.Type == DestinationType.Common);
            int httpCount = destinations.Count(d => d.Type == DestinationType.Http);

            bool commonAndSpeaker = commonCount > 0 && speakersCount > 0;
            bool commonAndHttp = commonCount > 0 && httpCount > 0;
            bool httpAndSpeaker = speakersCount > 0 && httpCount > 0;

            // An empty selection, more than one common destination, more than one web stream, or
            // any mix of two types gives None. One common destination alone gives Common and one
            // web stream alone gives Http; the remaining cases reach Speakers.
            if (totalCount == 0 || commonCount > 1 || httpCount > 1 || commonAndSpeaker || commonAndHttp || httpAndSpeaker)
            {
                propertyType = DestinationsPropertiesType.None;
            }
            else if (commonCount == 1)
            {
                propertyType = DestinationsPropertiesType.Common;
            }
            else if (httpCount == 1)
            {
                propertyType = DestinationsPropertiesType.Http;
            }
            else
            {
                propertyType = DestinationsPropertiesType.Speakers;
            }

            return propertyType;
        }
        #endregion

        #region Control Events
        /// <summary>
        /// Sets the properties type and its matching value between ProvidedUpdateBegin and
        /// ProvidedUpdateEnd. Only the parameter for the chosen type is set: None sets the selected
        /// count, Common and Http set the single id, and Speakers sets the full list plus
        /// SpeakerId. SpeakerId is the id when exactly one destination is selected and -1
        /// otherwise, so three speakers give -1.
        /// </summary>
        private void rgvDestinations_SelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            List<Destination> destinations = rgvDestinations.SelectedItems.Cast<Destination>().ToList<Destination>();

            DestinationsPropertiesType destinationsPropertiesType = GetDestinationsPropertiesType(destinations);

            base.ProvidedUpdateBegin();
            SetProvidedPar(DestinationsControl.VariableParameter, destinationsPropertiesType);
            switch (destinationsPropertiesType)
            {
                case DestinationsPropertiesType.None:                    
                    SetProvidedPar(DestinationsControl.SelectedDestinationsParameter, destinations.Count);
                    break;
                case DestinationsPropertiesType.Common:
                    SetProvidedPar(DestinationsControl.CommonIdParameter, destinations.First().Id);
                    break;
                case DestinationsPropertiesType.Speakers:
                    List<DestinationParameter> speakers = destinations.Select(d => new DestinationParameter(d.Id, d.Type)).ToList<DestinationParameter>();                    
                    base.ProvidedUpdateBegin();
                    SetProvidedPar(DestinationsControl.SpeakersParameter, speakers);
                    SetProvidedPar(DestinationsControl.SpeakerIdParameter, speakers.Count == 1 ? speakers[0].Id : -1);
                    base.ProvidedUpdateEnd();
                    break;
                case DestinationsPropertiesType.Http:
                    SetProvidedPar(HttpIdParameter, destinations.First().Id);
                    break;
            }
            base.ProvidedUpdateEnd();

            // The selected count in the information panel is updated after the parameters, for
            // every type including None.
            m_destinationsDataContext.Information.Selected = destinations.Count;
        }

        /// <summary>
        /// Deleting from the database is allowed only while the default zone is shown. The
        /// remove-from-zone command tests the opposite of the same flag, so exactly one of the two
        /// is enabled at any time.
        /// </summary>
        private void cbDeleteDestination_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {            
            e.CanExecute = m_source.DefaultZoneSelected;
            e.Handled = true;
        }            

        /// <summary>
        /// Picks the confirmation text from the types in the selection. When all three types are
        /// present, the general message is used; otherwise the first type present, checked as
        /// common, then speaker, then web stream, decides. For example, a speaker plus a common
        /// destination get the common message. Nothing is deleted unless the user answers Yes.
        /// </summary>
        private void cbDeleteDestination_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            bool hasCommon = rgvDestinations.SelectedItems.Cast<Destination>().Any<Destination>(d => d.Type == DestinationType.Common);
            bool hasSpeaker = rgvDestinations.SelectedItems.Cast<Destination>().Any<Destination>(d => d.Type == DestinationType.Speaker);
            bool hasHttp = rgvDestinations.SelectedItems.Cast<Destination>().Any<Destination>(d => d.Type == DestinationType.Http);
           
            string messageKey = string.Empty;

            if (hasCommon && hasSpeaker && hasHttp)
            {
                messageKey = "ZONES_DELETE_DESTINATION";
            }
            else if (hasCommon)
            {
                messageKey = "ZONES_DELETE_COMMON_DESTINATION";
            }
            else if (hasSpeaker)
            {
                messageKey = "ZONES_DELETE_SPEAKER_DESTINATION";
            }
            else 
            {
                messageKey = "ZONES_DELETE_HTTP_DESTINATION";
            }
            
            if (MessageBox.Show(CommonUtils.National.GetText(messageKey), string.Empty, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                DeleteDestinations();
            }     
        }

        /// <summary>
        /// ToList fixes the filtered selection before the loop, so the loop walks its own list
        /// while the source deletes. Each destination goes by type to its own delete call, and the
        /// Where drops any other type.
        /// </summary>
        private void DeleteDestinations()
        {
            foreach (Destination destination in rgvDestinations.SelectedItems.Cast<Destination>().Where(d => d.Type == DestinationType.Common || d.Type == DestinationType.Speaker || d.Type == DestinationType.Http).ToList<Destination>())
            {
                if (destination.Type == DestinationType.Common)
                {
                    m_source.DeleteCommonDestination(destination.Id);
                }
                else if (destination.Type == DestinationType.Speaker)
                {
                    m_source.DeleteSpeakerDestination(destination.Id);
                }
                else if (destination.Type == DestinationType.Http)
                {
                    m_source.DeleteHttpDestination(destination.Id);
                }
            }
        }

        /// <summary>
        /// Creating is always allowed, whichever zone is shown.
        /// </summary>
        private void cbCreateCommonDestination_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {            
            e.CanExecute = true;
            e.Handled = true;
        }

        private void cbCreateCommonDestination_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            CreateCommonDestination();
        }

        public void CreateCommonDestination()
        {
            m_source.AddCommonDestination();
        }

        private void cbCreateHttpDestination_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void cbCreateHttpDestination_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            CreateHttpDestination();
        }

        public void CreateHttpDestination()
        {
            m_source.AddHttpDestination();
        }

        /// <summary>
        /// Focuses the grid if it does not have focus, then aligns the selection with the row under
        /// the pointer.
        /// </summary>
        private void rgvDestinations_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!rgvDestinations.IsFocused)
            {
                rgvDestinations.Focus();
            }

            CheckItemForContextMenu(e);
        }

        /// <summary>
        /// Walks up the visual tree from the clicked element to its row. Right-clicking an
        /// unselected row clears the selection and selects only that row. Right-clicking a row that
        /// is already selected keeps a multi-selection, so the commands act on all of it. Clicks
        /// outside any row leave both the selection and the event untouched.
        /// </summary>
        private void CheckItemForContextMenu(MouseButtonEventArgs e)
        {
            GridViewRow row = ZaldeDex.Common.VisualTree.VisualUpwardSearch<GridViewRow>(e.OriginalSource as DependencyObject);
            if (row != null)
            {
                if (!row.IsSelected)
                {
                    (rgvDestinations.SelectedItems as ObservableCollection<object>).Clear();
                }

                row.IsSelected = true;
                e.Handled = true;
            }
        }

        private void cbDeleteDestinationFromZone_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {            
            e.CanExecute = !m_source.DefaultZoneSelected;
            e.Handled = true;
        }

        /// <summary>
        /// Does nothing on an empty selection; otherwise passes a list of the selected destinations
        /// to the source.
        /// </summary>
        private void cbDeleteDestinationFromZone_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if ((rgvDestinations.SelectedItems as ObservableCollection<object>).Count > 0)
            {
                m_source.RemovedestinationsFromZone((rgvDestinations.SelectedItems as ObservableCollection<object>).Cast<Destination>().ToList<Destination>());
            }
        }        

        /// <summary>
        /// Takes the layout snapshot first, then clears the information controls registered in the
        /// constructor.
        /// </summary>
        private void DestinationsControl_BeforeDispose()
        {
            SaveSettings();
            InformationController.Instance.ClearControls();
        }

        /// <summary>
        /// Records each grid column's unique name, display position and visibility, then appends
        /// the column filters. The result is a snapshot that LoadSettings can apply back.
        /// </summary>
        public DestinationsConfiguration SaveSettings()
        {
            DestinationsConfiguration configuration = new DestinationsConfiguration();

            foreach (GridViewColumn column in rgvDestinations.Columns)
            {
                DestinationConfiguration destinationConfiguration = new DestinationConfiguration();
                destinationConfiguration.Name = column.UniqueName;
                destinationConfiguration.Index = column.DisplayIndex;
                destinationConfiguration.IsVisible = column.IsVisible;
                configuration.DestinationsConfigurations.Add(destinationConfiguration);
            }
            configuration.FilterSettings.AddRange(GetFilterSettings());

            return configuration;
        }

        /// <summary>
        /// Columns are restored before filters.
        /// </summary>
        public void LoadSettings(DestinationsConfiguration configuration)
        {
            LoadSettings(configuration.DestinationsConfigurations);
            LoadFilterSettings(configuration.FilterSettings);
        }

        /// <summary>
        /// Applies a saved layout only if it looks complete: the number of distinct indices must
        /// equal the column count and the smallest index must be 0. With 13 columns, indices 0 to
        /// 12 pass. A duplicate index leaves only 12 groups, and the whole layout is then ignored.
        /// Columns without a matching named entry keep their current position and visibility.
        /// </summary>
        private void LoadSettings(List<DestinationConfiguration> configuration)
        {
            if (configuration.GroupBy(c => c.Index).Count() == rgvDestinations.Columns.Count)
            {
                if (configuration.Min(c => c.Index) == 0)
                {
                    foreach (GridViewColumn column in rgvDestinations.Columns)
                    {
                        DestinationConfiguration destinationConfiguration = configuration.FirstOrDefault(c => c.Name == column.UniqueName);
                        if (destinationConfiguration != null && !string.IsNullOrEmpty(destinationConfiguration.Name))
                        {
                            column.DisplayIndex = destinationConfiguration.Index;
                            column.IsVisible = destinationConfiguration.IsVisible;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the same name, position and visibility list as SaveSettings, sorted ascending by
        /// display position so the dialog lists the columns in the order they appear on screen.
        /// </summary>
        private List<DestinationConfiguration> GetSettings()
        {
            List<DestinationConfiguration> configuration = new List<DestinationConfiguration>();
            foreach (GridViewColumn column in rgvDestinations.Columns)
            {
                configuration.Add(new DestinationConfiguration()
                {
                    Name = column.UniqueName,
                    Index = column.DisplayIndex,
                    IsVisible = column.IsVisible,
                });
            }

            configuration.Sort((a, b) => { return a.Index == b.Index ? 0 : (a.Index >= b.Index ? 1 : -1); });

            return configuration;
        }

        private void cbColumnsSettings_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.Handled = true;
            e.CanExecute = true;
        }

        /// <summary>
        /// A column header that is not a string reaches the dialog as null through the as cast. The
        /// dialog's result goes through the same checking loader, so an incomplete result is
        /// ignored.
        /// </summary>
        private void cbColumnsSettings_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DestinationsSettings destinationSettings = new DestinationsSettings();
            foreach (DestinationConfiguration DestinationConfiguration in GetSettings())
            {
                destinationSettings.AddColumnSetting(DestinationConfiguration.Name, rgvDestinations.Columns[DestinationConfiguration.Name].Header as string, DestinationConfiguration.IsVisible);
            }

            if (destinationSettings.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                LoadSettings(destinationSettings.GetSettings());
            }
        }

        /// <summary>
        /// Stores one setting per column filter descriptor in the grid. Each holds its selected
        /// distinct values, the operator joining its two field filters, and each field filter only
        /// when it is active. An inactive field filter stays null, and LoadFilterSettings then
        /// leaves that filter as it is.
        /// </summary>
        private List<FilterSetting> GetFilterSettings()
        {
            List<FilterSetting> filterSettings = new List<FilterSetting>();

            foreach (var filterDescriptor in rgvDestinations.FilterDescriptors.OfType<IColumnFilterDescriptor>())
            {
                FilterSetting filterSetting = new FilterSetting();
                filterSetting.UniqueColumnName = filterDescriptor.Column.UniqueName;
                filterSetting.DistinctValues.AddRange(filterDescriptor.DistinctFilter.DistinctValues);
                filterSetting.Operator = filterDescriptor.FieldFilter.LogicalOperator;
                if (filterDescriptor.FieldFilter.Filter1.IsActive)
                {
                    filterSetting.Filter1 = new FilterDescription();
                    filterSetting.Filter1.Operator = filterDescriptor.FieldFilter.Filter1.Operator;
                    filterSetting.Filter1.Value = filterDescriptor.FieldFilter.Filter1.Value;
                }
                if (filterDescriptor.FieldFilter.Filter2.IsActive)
                {
                    filterSetting.Filter2 = new FilterDescription();
                    filterSetting.Filter2.Operator = filterDescriptor.FieldFilter.Filter2.Operator;
                    filterSetting.Filter2.Value = filterDescriptor.FieldFilter.Filter2.Value;
                }

                filterSettings.Add(filterSetting);
            }

            return filterSettings;
        }

        /// <summary>
        /// Notifications are suspended while the descriptors are rebuilt, so changes are not
        /// reported one at a time; resuming reports them together. Settings that name a missing
        /// column are skipped. Distinct values are added to those the descriptor already holds
        /// rather than replacing them.
        /// </summary>
        private void LoadFilterSettings(List<FilterSetting> filterSettings)
        {            
            rgvDestinations.FilterDescriptors.SuspendNotifications();

            foreach (var filterSetting in filterSettings)
            {                
                GridViewColumn column = rgvDestinations.Columns[filterSetting.UniqueColumnName];
                if (column != null)
                {
                    var filterDescriptor = column.ColumnFilterDescriptor;
                    filterDescriptor.FieldFilter.LogicalOperator = filterSetting.Operator;

                    if (filterSetting.Filter1 != null)
                    {
                        filterDescriptor.FieldFilter.Filter1.Operator = filterSetting.Filter1.Operator;
                        filterDescriptor.FieldFilter.Filter1.Value = filterSetting.Filter1.Value;
                    }
                    if (filterSetting.Filter2 != null)
                    {
                        filterDescriptor.FieldFilter.Filter2.Operator = filterSetting.Filter2.Operator;
                        filterDescriptor.FieldFilter.Filter2.Value = filterSetting.Filter2.Value;
                    }
                    foreach (var distinctValue in filterSetting.DistinctValues)
                    {
                        filterDescriptor.DistinctFilter.AddDistinctValue(distinctValue);
                    }
                }
            }
            rgvDestinations.FilterDescriptors.ResumeNotifications();
        }
        #endregion
    }
}
