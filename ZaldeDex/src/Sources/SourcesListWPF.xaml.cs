/*
 * Code-behind for a WPF view that lists sources grouped and sorted by kind and filtered by a combo
 * box of source types, and that publishes the current selection as named parameters. Init must run
 * before anything else. It fills the filter combo, registers the tables the list needs, and
 * creates a SourcesSource whose data feeds the ListView with grouping, sorting and a filter
 * predicate. It then restores the last chosen filter from an XML file, and that file is written
 * back before disposal. Selection changes publish ids and names inside ProvidedUpdateBegin/End,
 * while the context menu and drag gestures hand the selected SourcesListItemWPF objects to
 * listeners or drop targets.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Data;
using System.ComponentModel;
using CommonUtils;

using Wrapper;
using ZaldeDex.Sessions;
using ZaldeDex.Sources.EventArg;
using ZaldeDex.Sources.Source;
using ZaldeDex.Language;
using ZaldeDex.Constants;

namespace ZaldeDex.Sources
{
  /// <summary>
  /// Interaction logic for SourcesListWPF.xaml
  /// </summary>
  public partial class SourcesListWPF : DbWpfView
  {

    #region Delegats and Events
    /// <summary>
    /// Raised through OnInsertSources, carrying the items that were selected when the insert menu
    /// entry was clicked.
    /// </summary>
    public delegate void InsertSourcesDelegate(object sender, SourcesEventArgs args);
    public event InsertSourcesDelegate InsertSources;
    #endregion

    #region Fields and Properties

    #region ParameterStrings
    /// <summary>
    /// Names under which SetProvidedPars publishes the selection.
    /// </summary>
    public const string ParameterHwSourceId = "HwSourceId";
    public const string ParameterPlayListId = "PlayListId";
    public const string ParameterVirtualInputId = "VirtualInputId";
    public const string ParameterUserId = "UserId";
    public const string ParameterPortId = "PortId";
    public const string ParameterRadioId = "RadioId";
    public const string ParameterId = "Id";
    public const string ParameterpName = "pName";
    public const string ParameterSourceType = "SourceType";
    public const string ParameterSelectedItems = "SelectedItems";
    public const string ParameterCommonSrcId = "CommonSrcId";

    #endregion

    private SourceListWPFCfg m_cfg = new SourceListWPFCfg(); // Konfigurationsstruktur für die SourceList; wird aus einer XML-Datei geladen bzw. gespeichert
    /// <summary>
    /// Set in Init, and used by LoadConfiguration and SaveConfiguration, so neither method should
    /// run before Init.
    /// </summary>
    private string m_configurationPath = string.Empty;

    private SourcesSource m_source;
    private SourcesListItemWPF m_oldSourceListItem;
    /// <summary>
    /// Guards cmbSources_SelectionChanged. The default selection made during Init happens before
    /// this flag is set, so it is not passed to m_source.
    /// </summary>
    private bool m_initDone = false;
    /// <summary>
    /// Filter entries in combo order. The All entry is always appended last, and Init selects it as
    /// the default.
    /// </summary>
    private List<FilterItem> m_sourcesTypes = new List<FilterItem>();

    private DbAccessor m_accessor;

    #endregion

    #region Constructor
    public SourcesListWPF()
    {
      // Localizes right after the XAML loads, so the label and menu headers show translated text
      // before Init.
      InitializeComponent();
      this.Localize();
    }
    #endregion

    #region Public Methods

    #region Localization
    public void Localize()
    {
      lblSources.Content = National.GetText("TREE_SOURCES");

      // Each context menu item's Tag holds its text key. A Tag that is not a string passes null to
      // National.GetText.
      foreach (MenuItem item in cmSources.Items)
      {
        item.Header = National.GetText(item.Tag as string);
      }
    }

    #endregion

    #region IView Members

    public override void Init()
    {
      // Order matters: the filter list must be filled before InitializeSourceListSource, because
      // it is passed into SourcesSource.Init.
      base.Init();

      InitializeSources();
      InitializeSourceListSource();

      // default Quellensuche auf All stellen
      cmbSources.SelectedItem = m_sourcesTypes.Last();

      m_accessor = this.Accessor;
      m_initDone = true;

      // Loading happens after m_initDone is set, so a restored filter does reach m_source.SetType.
      m_configurationPath = AdminMain.m_ConfigStorage.GetConfigFilePath("sessionSourceList.xml");
      LoadConfiguration();


    }

    #endregion

    #region Configuration

    public void LoadConfiguration()
    {
      // If Deserialize fails, the default All filter stays. It also stays when no combo entry
      // matches the saved type and subtype pair, for example a saved GenView entry when generated
      // playlists are disabled.
      if (Serializer.Deserialize<SourceListWPFCfg>(m_configurationPath, ref m_cfg))
      {
        foreach (FilterItem filterItem in cmbSources.Items)
        {
          if (filterItem.SrcType == m_cfg.m_SelectedSourceType && filterItem.SubType == m_cfg.m_SelectedSubType)
          {
            cmbSources.SelectedItem = filterItem;
            break;
          }
        }
      }
    }

    private void SaveConfiguration()
    {
      // Stores the type and subtype pair that LoadConfiguration matches on.
      FilterItem filterItem = cmbSources.SelectedItem as FilterItem;
      m_cfg.m_SelectedSourceType = filterItem.SrcType;
      m_cfg.m_SelectedSubType = filterItem.SubType;
      Serializer.Serialize(m_cfg.GetType(), m_configurationPath, m_cfg);
    }

    #endregion

    #endregion

    #region Private Methods

    #region Init

    /// <summary>
    /// Each FilterItem pairs a SourceType with a text key. GenView entries are added only when
    /// generated playlists are enabled: the first has no subtype, and the others carry a GenTag
    /// name as their subtype.
    /// </summary>
    private void InitializeSources()
    {
      m_sourcesTypes.Add(new FilterItem(SourceType.HWInput, "SRCS_ENUM_INPUT_HW"));
      m_sourcesTypes.Add(new FilterItem(SourceType.MP3PlayList, "SRCS_ENUM_INPUT_MP3PLAYLIST"));
      m_sourcesTypes.Add(new FilterItem(SourceType.Port, "SRCS_ENUM_INPUT_PORT"));
      m_sourcesTypes.Add(new FilterItem(SourceType.Radio, "SRCS_ENUM_INPUT_RADIO"));
      m_sourcesTypes.Add(new FilterItem(SourceType.Common, "SRCS_ENUM_INPUT_COMMON"));
      m_sourcesTypes.Add(new FilterItem(SourceType.SipMike, "SRCS_ENUM_INPUT_SIPMIKE"));
      m_sourcesTypes.Add(new FilterItem(SourceType.Bridge, "SRCS_ENUM_INPUT_BRIDGE"));

      if (AdminMain.GeneratedPlaylistsEnabled)
      {
        m_sourcesTypes.Add(new FilterItem(SourceType.GenView, "SRCS_ENUM_INPUT_GENVIEW"));
        m_sourcesTypes.Add(new FilterItem(SourceType.GenView, FileList.GenTag.ALBUM.ToString(), "SRCS_ENUM_INPUT_GENVIEW_ALBUMS"));
        m_sourcesTypes.Add(new FilterItem(SourceType.GenView, FileList.GenTag.ARTIST.ToString(), "SRCS_ENUM_INPUT_GENVIEW_ARTISTS"));
        m_sourcesTypes.Add(new FilterItem(SourceType.GenView, FileList.GenTag.DIR.ToString(), "SRCS_ENUM_INPUT_GENVIEW_DIRS"));
        m_sourcesTypes.Add(new FilterItem(SourceType.GenView, FileList.GenTag.GENRE.ToString(), "SRCS_ENUM_INPUT_GENVIEW_GENRES"));
        m_sourcesTypes.Add(new FilterItem(SourceType.GenView, FileList.GenTag.MANUAL.ToString(), "SRCS_ENUM_INPUT_GENVIEW_MANUAL"));
      }

      m_sourcesTypes.Add(new FilterItem(SourceType.All, "SRCS_ENUM_INPUT_ALL"));

      foreach (FilterItem item in m_sourcesTypes)
      {
        cmbSources.Items.Add(item);
      }
    }

    /// <summary>
    /// Initializes the source list source.
    /// </summary>
    private void InitializeSourceListSource()
    {
      // cross table
      int sessionSourcesIndex = AddNeededPar("ELLELIX_SEST_SESSIONS_SOURCES", "Par(SessionId)", NetSpkTable.Join("SessionId", "Id", "Type"));

      // inputs
      int hwSourcesIndex = AddNeededPar("ELLELIX_SEST_HW_SOURCES", "", "");
      int playListsIndex = AddNeededPar("ELLELIX_SEST_PLAY_LISTS", "", "pName");
      int virtualInputsIndex = AddNeededPar("ELLELIX_SRVT_VIRTUAL_INPUTS", "", "pName");
      int virtualInputsUserIndex = AddNeededPar("ELLELIX_SRVT_VIRTUAL_INPUTS_USERS", "", "UserId");
      int portsIndex = AddNeededPar("ELLELIX_SRVT_PORTS", "", "pName");
      int radioIndex = AddNeededPar("MEDIA_NET_SOURCE", "", "Key_Name");
      int usersIndex = AddNeededPar("ELLELIX_SRVT_USERS", "", NetSpkTable.Join("UserId", "pName"));
      int commonSource = AddNeededPar("ELLELIX_SRVT_COMMON_SRCS", string.Empty, "pName");

      // Mikes and speakers request the name column plus extra columns, joined into one
      // comma-separated column list.
      int mikesIndex = AddNeededPar(ELLELIX_SRVT_MIKES.TableName, string.Empty, string.Concat(ELLELIX_SRVT_MIKES.pName.ColumnName+ ",DevType"));
      int speakersIndex = AddNeededPar(ELLELIX_SRVT_SPEAKERS.TableName, string.Empty, string.Concat(ELLELIX_SRVT_SPEAKERS.pName.ColumnName + ",DevType,Flags_AUDIO_SOURCE"));

      // Requests only generated views whose GenTag_Type is one of five tags, ordered by tag. The
      // filter expands to GenTag_Type='ALBUM' OR ... OR GenTag_Type='MANUAL'.
      int genViewsIndex = AddNeededPar("ELLELIX_SEST_GEN_VIEWS", "", NetSpkTable.Join("GenViewId", "pName", "GenTag_Type"), string.Format("{0}='{1}' OR {2}='{3}' OR {4}='{5}' OR {6}='{7}' OR {8}='{9}'", "GenTag_Type", "ALBUM",
                                                                                                                                                                       "GenTag_Type", "ARTIST",
                                                                                                                                                                       "GenTag_Type", "DIR",
                                                                                                                                                                       "GenTag_Type", "GENRE",
                                                                                                                                                                       "GenTag_Type", "MANUAL"),
                                                                                                                                          string.Format("{0} ASC", "GenTag_Type"));


      // The view counts as the session view only when its parameter is the string SESSIONS.
      bool isSessionView = ((m_Parameter is string) && (m_Parameter.ToString() == "SESSIONS"));

      m_source = new SourcesSource(this);
      // Each index returned by AddNeededPar identifies one registered table. SourcesSource uses
      // these indexes, together with the config and the filter list, to build the entries.
      m_source.Init(m_cfg, hwSourcesIndex,
                           playListsIndex,
                           virtualInputsIndex,
                           virtualInputsUserIndex,
                           usersIndex,
                           sessionSourcesIndex,
                           portsIndex,
                           radioIndex,
                           genViewsIndex,
                           isSessionView,
                           m_sourcesTypes,
                           commonSource,
                           mikesIndex,
                           speakersIndex);

      AddSource(m_source);

      // Grouping, sorting and filtering are set on the default collection view of
      // SourcesSource.Data, so every control sharing that view sees the same order.
      lvSources.ItemsSource = m_source.Data as System.Collections.IEnumerable;
      
      ICollectionView view = CollectionViewSource.GetDefaultView(lvSources.ItemsSource) as ICollectionView;

      PropertyGroupDescription groupDescription = new PropertyGroupDescription("Group");
      view.GroupDescriptions.Add(groupDescription);

      // Sorting by GroupIndex first keeps groups in the fixed rank from SourcesListItemWPF;
      // entries within a group then sort alphabetically by Text.
      view.SortDescriptions.Add(new SortDescription("GroupIndex", ListSortDirection.Ascending));
      view.SortDescriptions.Add(new SortDescription("Text", ListSortDirection.Ascending));
      view.Filter = new Predicate<object>(FilterSources);
    }

    #endregion

    /// <summary>
    /// Source types act as bit flags. A non-GenView entry passes when all of its type bits are in
    /// the selected filter's type, so a combined All value admits each type it contains. A GenView
    /// entry passes when the filter includes GenView and either the filter has no subtype or the
    /// subtypes match. For example, GenView/ALBUM admits only entries whose SubType is ALBUM.
    /// </summary>
    private bool FilterSources(object obj)
    {
      SourcesListItemWPF item = obj as SourcesListItemWPF;
      FilterItem filterItem = cmbSources.SelectedItem as FilterItem;

      if (item.SrcType == SourceType.GenView)
      {
        return ((filterItem.SrcType & SourceType.GenView) == SourceType.GenView) && ((filterItem.SubType == string.Empty) || (filterItem.SubType == item.SubType));
      }
      else
      {
        return ((filterItem.SrcType & item.SrcType) == item.SrcType);
      }
    }

    #region Context Menu entries

    private void miInsertSource_Click(object sender, RoutedEventArgs e)
    {
      // Copies the selection into the event args in selection order and raises InsertSources.
      // Nothing is raised when the selection is empty.
      if (lvSources.SelectedItems.Count > 0)
      {
        SourcesEventArgs args = new SourcesEventArgs();
        foreach (SourcesListItemWPF item in lvSources.SelectedItems)
        {
          args.Sources.Add(item);
        }
        OnInsertSources(args);
      }
    }

    private void miCreateSession_Click(object sender, RoutedEventArgs e)
    {
      SessionManager.Instance.CreateSession(this.Accessor);
    }

    #endregion

    #endregion

    #region Event handlers

    private void DbWpfView_BeforeDispose()
    {
      // Writes the current filter to disk before the view is disposed.
      SaveConfiguration();
    }

    /// <summary>
    /// Resets every published id to -1 and pName to a fixed string, so values from the previous
    /// selection do not linger. CommonSrcId is reset as an int, while the other ids are reset as
    /// decimals.
    /// </summary>
    private void ClearProvidedPars()
    {
      SetProvidedPar(ParameterHwSourceId, (decimal)-1);
      SetProvidedPar(ParameterPlayListId, (decimal)-1);
      SetProvidedPar(ParameterVirtualInputId, (decimal)-1);
      SetProvidedPar(ParameterUserId, (decimal)-1);
      SetProvidedPar(ParameterPortId, (decimal)-1);
      SetProvidedPar(ParameterRadioId, (decimal)-1);
      SetProvidedPar(ParameterId, (decimal)-1);
      SetProvidedPar(ParameterpName, "TNETENNBA");
      SetProvidedPar(ParameterCommonSrcId, (int)-1);
    }

    private void SetProvidedPars()
    {

      // Publishes inside ProvidedUpdateBegin/End so consumers see one batched update.
      // SelectedItems is always published, but ids are published only for a single selection.
      if (lvSources.SelectedItems.Count > 0)
      {
        this.ProvidedUpdateBegin();

        SetProvidedPar(SourcesListWPF.ParameterSelectedItems, lvSources.SelectedItems);

        SourcesListItemWPF item = lvSources.SelectedItems[0] as SourcesListItemWPF;
        if (item != null)
        {
          if (lvSources.SelectedItems.Count == 1)
          {
            // Clearing first keeps the ids of other source types at -1. Only the matching id and
            // Id receive the row's column 0. For example, selecting a Port with id 5 sets PortId=5
            // and Id=5 and leaves every other id at -1.
            ClearProvidedPars();
            SetProvidedPar(ParameterSourceType, item.SrcType);
            SetProvidedPar(ParameterpName, item.Text.ToString());
            string nameOfParID = String.Empty;
            switch (item.SrcType)
            {
              case SourceType.HWInput:
                nameOfParID = SourcesListWPF.ParameterHwSourceId;
                break;
              case SourceType.MP3PlayList:
                nameOfParID = SourcesListWPF.ParameterPlayListId;
                break;
              case SourceType.VirtualInput:
                nameOfParID = SourcesListWPF.ParameterVirtualInputId;
                break;
              case SourceType.User:
                nameOfParID = SourcesListWPF.ParameterUserId;
                break;
              case SourceType.Port:
                nameOfParID = SourcesListWPF.ParameterPortId;
                break;
              case SourceType.Radio:
                nameOfParID = SourcesListWPF.ParameterRadioId;
                break;
              case SourceType.GenView:
                nameOfParID = "GenViewId";
                break;
              case SourceType.Common:
                nameOfParID = SourcesListWPF.ParameterCommonSrcId;
                break;
              case SourceType.NetMike:
              case SourceType.SipMike:
                nameOfParID = ELLELIX_SRVT_MIKES.MikeId.ColumnName;
                break;
              case SourceType.NetStreamer:
                nameOfParID = ELLELIX_SRVT_MIKES.MikeId.ColumnName;
                break;
              case SourceType.Bridge:
                nameOfParID = ELLELIX_SRVT_SPEAKERS.SpeakerId.ColumnName;
                break;
              default:
                // Any type without a case, such as All or None, throws.
                throw new Exception("Unknown source type");
            }
            // Reads column 0 directly, with none of the detached or deleted row handling that
            // SourcesListItemWPF.Id has.
            decimal selectedId = (decimal)item.Data[0];
            SetProvidedPar(nameOfParID, selectedId);
            SetProvidedPar(ParameterId, selectedId);
          }
          else
          {
            // With several entries selected, only SelectedItems carries them; the type becomes
            // None and all ids are cleared.
            ClearProvidedPars();
            SetProvidedPar(ParameterSourceType, SourceType.None);
            SetProvidedPar(ParameterpName, "TNETENNBA");
          }
        }

        ProvidedUpdateEnd();
      }
      else
      {
        // An empty selection still publishes: ids are cleared and the type becomes None.
        ProvidedUpdateBegin();
        ClearProvidedPars();
        SetProvidedPar(ParameterSourceType, SourceType.None);
        ProvidedUpdateEnd();
      }
    }

    protected void OnInsertSources(SourcesEventArgs args)
    {
      if (InsertSources != null)
      {
        InsertSources(this, args);
      }
    }

    #endregion

    private void cmbSources_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // Ignores changes before Init completes. After that, it tells SourcesSource the new type and
      // subtype, while the list view re-filters through FilterSources.
      if (m_initDone)
      {
        FilterItem filterItem = cmbSources.SelectedItem as FilterItem;
        m_source.SetType(filterItem.SrcType, filterItem.SubType);
      }
    }

    private void lvSources_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // Every change is published: one item, several items or none (SetProvidedPars).
      SetProvidedPars();
      // Keeps the first selected entry, or null when nothing is selected.
      m_oldSourceListItem = lvSources.SelectedItem as SourcesListItemWPF;
    }

    private Point m_mouseStartPoint;

    private void lvSources_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      // Records the press point used for the drag distance check. A press on the scrollbar
      // disables dragging, so scrolling does not start a drag.
      m_mouseStartPoint = e.GetPosition(null);
      this.CanDrag = !lvSources.IsMouseOverScrollbar();
    }

    private void lvSources_PreviewMouseMove(object sender, MouseEventArgs e)
    {
      if(!this.CanDrag)
      {
        return;
      }

      Point mousePos = e.GetPosition(null);
      Vector diff = m_mouseStartPoint - mousePos;

      if (e.LeftButton == MouseButtonState.Pressed)
      {
        // A drag starts only while the left button is held and the pointer has moved past the
        // system minimum distance on either axis. The selected entries go out as a List<object>
        // under the format key "data", with the Copy effect.
        if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
            Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
        {

          ListView list = sender as ListView;
          if (list.SelectedItems.Count > 0)
          {
            List<Object> items = new List<object>();
            foreach (SourcesListItemWPF item in list.SelectedItems)
            {
              items.Add(item);
            }
            DataObject dragData = new DataObject("data", items);
            DragDrop.DoDragDrop(list, dragData, DragDropEffects.Copy);
          }
        }
      }
    }

    /// <summary>
    /// Set on each left-button press and read by the mouse-move handler.
    /// </summary>
    public bool CanDrag 
    {
      get; private set;
    }
  }
}
