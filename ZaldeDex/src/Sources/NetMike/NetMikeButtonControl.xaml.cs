  /*
   * Implements a WPF editor for the settings of one button key on a network microphone, bound to a
   * single NetMikeButtonSettingData instance. Init reads the microphone and key ids from the
   * parent view, declares the tables it needs with their filters, and hands the resulting ids to a
   * NetMikeButtonSource, which Save calls into. The user picks an action, a playlist and a volume,
   * and drags zones, speakers or common destinations from the tree into a destination list that
   * holds no duplicates. The Save and Cancel commands raise Saved or Cancelled so that the hosting
   * form can close.
   */
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;
  using CommonUtils;
  using ZaldeDex.Common;
  using ZaldeDex.Constants;
  using ZaldeDex.Zones;
  using Telerik.Windows.DragDrop;
  using Wrapper;
  using DragEventArgs = Telerik.Windows.DragDrop.DragEventArgs;
  using DragDropEffects = System.Windows.DragDropEffects;
  using DataObject = System.Windows.DataObject;

  namespace ZaldeDex.Sources.NetMike
  {
    /// <summary>
    /// Interaction logic for NetMikeButtonControl.xaml
    /// </summary>
    public partial class NetMikeButtonControl : DbWpfView
    {
      /// <summary>
      /// Saved is raised only after m_source.Save() returns, and Cancelled is raised by the Cancel
      /// command without saving anything.
      /// </summary>
      public event EventHandler Saved;
      public event EventHandler Cancelled;

      /// <summary>
      /// These parameter names are read from the parent in Init and referenced as Par(...) in the
      /// key filter, so a host must set values under exactly these strings.
      /// </summary>
      public const string ButtonKeyIdProvidedParameter = "ButtonKeyId";
      public const string NetMikeIdProvidedParameter = "MikeId";
      /// <summary>
      /// Key of the drag payload. DragInitializeHandler writes it and DropHandler reads it, so both
      /// must use the same string.
      /// </summary>
      private const string DragDropNetMikeDestinationsData = "DragDropNetMikeDestinationsData";

      /// <summary>
      /// Readonly because it is set once as the DataContext, and the XAML bindings keep pointing at
      /// this object.
      /// </summary>
      private readonly NetMikeButtonSettingData m_data = new NetMikeButtonSettingData();
      private NetMikeButtonSource m_source;

      public NetMikeButtonControl()
      {
        InitializeComponent();

        // Drags start only from the zones-and-devices tree, and drops land on the destination list
        // or on label6, both of which go through DropHandler.
        DragDropManager.AddDragInitializeHandler(tvZonesAndDevices, DragInitializeHandler);
        DragDropManager.AddDragEnterHandler(lbDestinations, DragEnterHandler);
        DragDropManager.AddDragOverHandler(lbDestinations, DragOverHandler);
        DragDropManager.AddDropHandler(lbDestinations, DropHandler);
        DragDropManager.AddDropHandler(label6, DropHandler);

        DataContext = m_data;
      }

      #region Drag-drop
      private void DragInitializeHandler(object sender, DragInitializeEventArgs e)
      {
        e.AllowedEffects = DragDropEffects.All;
        var payloadInformation = DragDropPayloadManager.GeneratePayload(null);
        // The payload is the DataContext of the element where the drag began, which is the tree
        // item bound to a ZoneItem, SpeakerDestination or CommonDestination.
        var draggedData = ((RoutedEventArgs)e).OriginalSource as FrameworkElement;
        payloadInformation.SetData(DragDropNetMikeDestinationsData, draggedData.DataContext);
        e.Data = payloadInformation;
      }

      private void DragEnterHandler(object sender, DragEventArgs args)
      {
      }

      private void DragOverHandler(object sender, DragEventArgs args)
      {
      }

      private void DropHandler(object sender, DragEventArgs args)
      {
        // Data of any type other than the three below matches no branch, so nothing is added.
        var data = (args.Data as DataObject).GetData(DragDropNetMikeDestinationsData);

        var zone = data as ZoneItem;
        var speaker = data as SpeakerDestination;
        var rtp = data as CommonDestination;
        if (zone != null)
        {
          // Duplicates are checked by Id and Type together. Dropping zone 5 twice adds it once,
          // but a speaker that also has Id 5 is still added.
          if (!m_data.SelectedDestinations.Any(d => d.Id == zone.Id && d.Type == DestinationType.Zone))
          {
            m_data.SelectedDestinations.Add(new Destination(zone.Id, zone.Name, DestinationType.Zone));
          }
        }
        else if (speaker != null)
        {
          if (!m_data.SelectedDestinations.Any(d => d.Id == speaker.Id && d.Type == DestinationType.Speaker))
          {
            m_data.SelectedDestinations.Add(new Destination(speaker.Id, speaker.Speaker.Name, DestinationType.Speaker));
          }
        }
        else if (rtp != null)
        {
          if (!m_data.SelectedDestinations.Any(d => d.Id == rtp.Id && d.Type == DestinationType.Rtp))
          {
            m_data.SelectedDestinations.Add(new Destination(rtp.Id, rtp.Destination.Name, DestinationType.Rtp));
          }
        }

        // The flag is recomputed after every drop, including drops that added nothing.
        m_data.DestinationsNotSelected = m_data.SelectedDestinations.Count == 0;
      }
      #endregion

      public override void Init()
      {
        // base.Init runs first, and the provided parameters are registered before the needed ones
        // because the key filter below refers to them.
        base.Init();

        AddProvidedParFromParent(ButtonKeyIdProvidedParameter);
        AddProvidedParFromParent(NetMikeIdProvidedParameter);

        var idMike = AddNeededPar(ELLELIX_SRVT_MIKES.TableName, String.Format("Par{0}", NetMikeIdProvidedParameter), "");
        // Groups are limited to rows whose Type column equals ELLELIX_SRV_E_GROUP_TYPE_0.
        var idGroups = AddNeededPar(ELLELIX_SRVT_GROUPS.TableName, "", "", String.Format("{0}='{1}'", ELLELIX_SRVT_GROUPS.Type.ColumnName, TracePrintGenerated.ELLELIX_SRV_E_GROUP_TYPE.ELLELIX_SRV_E_GROUP_TYPE_0), "");
        var idGroupsRecs = AddNeededPar(ELLELIX_SRVT_GROUPS_RECS.TableName, "", "", "", "");
        var idSpeakers = AddNeededPar(ELLELIX_SRVT_SPEAKERS.TableName, "", "", "", "");
        var idCommonDsts = AddNeededPar(ELLELIX_SRVT_COMMON_DSTS.TableName, "", "", "", "");
        var idPlayList = AddNeededPar(ELLELIX_SEST_PLAY_LISTS.TableName, "", "", "", "");
        // This selects the single key row whose DeviceId matches the MikeId parameter and whose
        // KeyId matches the ButtonKeyId parameter.
        var idKey = AddNeededPar(ELLELIX_SRVT_KEYS.TableName, "", "", String.Format("{0}=Par({1}) AND {2}=Par({3})", ELLELIX_SRVT_KEYS.DeviceId.ColumnName, NetMikeIdProvidedParameter, ELLELIX_SRVT_KEYS.KeyId.ColumnName, ButtonKeyIdProvidedParameter), "");

        m_source = new NetMikeButtonSource(this);
        // The ids are passed by position, so their order must match the parameter order of
        // NetMikeButtonSource.Init.
        m_source.Init(idMike, idGroups, idGroupsRecs, idSpeakers, idCommonDsts, idPlayList, idKey);
        m_source.PlaylistSelected += m_source_PlaylistSelected;
        AddSource(m_source);
      }

      private void m_source_PlaylistSelected()
      {
        // Scrolls the list so the playlist the source has just selected is visible.
        lbPlaylists.ScrollIntoView(m_data.SelectedPlaylist);
      }

      void Save()
      {
        m_source.Save();
      }

      #region Commands

      private void cbSave_CanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
        e.Handled = true;
        // Saving needs CanBeConfigured. When the action is ELLELIX_SRV_E_KEY_ACTION_8, a playlist
        // must also be selected: action _8 with SelectedPlaylist null is disabled, while action _9
        // with no playlist is allowed.
        e.CanExecute = m_data.CanBeConfigured && (m_data.SelectedAction != TracePrintGenerated.ELLELIX_SRV_E_KEY_ACTION.ELLELIX_SRV_E_KEY_ACTION_8 || m_data.SelectedPlaylist != null);
      }

      private void cbSave_Executed(object sender, ExecutedRoutedEventArgs e)
      {
        Save();
        OnSaved();
      }

      private void cbCancel_CanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
        e.Handled = true;
        e.CanExecute = true;
      }

      private void cbCancel_Executed(object sender, ExecutedRoutedEventArgs e)
      {
        OnCancelled();
      }

      protected void OnSaved()
      {
        // If no one has subscribed, the event is simply skipped.
        if (Saved != null)
          Saved(this, EventArgs.Empty);
      }

      protected void OnCancelled()
      {
        if (Cancelled != null)
          Cancelled(this, EventArgs.Empty);
      }

      private void cbRemoveDestination_CanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
        e.CanExecute = true;
        e.Handled = true;
      }

      private void cbRemoveDestination_Executed(object sender, ExecutedRoutedEventArgs e)
      {
        // The removed item is the Destination bound to the row whose button raised the command. If
        // it is not in the list, Remove changes nothing, but the flag is still recomputed.
        var file = (e.OriginalSource as FrameworkElement).DataContext as Destination;
        m_data.SelectedDestinations.Remove(file);
        m_data.DestinationsNotSelected = m_data.SelectedDestinations.Count == 0;
      }
      #endregion

    }

    /// <summary>
    /// Holds the binding state for the control. Most setters raise PropertyChanged under the
    /// property's own name, and SelectedAction also sets the flags that decide which parts of the
    /// editor are in use.
    /// </summary>
    public class NetMikeButtonSettingData : ANotifyPropertyChanged
    {
      public NetMikeButtonSettingData()
      {
        Playlists = new ObservableCollection<Tuple<decimal, string>>();
        Actions = new ObservableCollection<Tuple<TracePrintGenerated.ELLELIX_SRV_E_KEY_ACTION, string>>();
        // The actions appear in this order (_0, _9, _8), each shown with its localized text.
        Actions.Add(new Tuple<TracePrintGenerated.ELLELIX_SRV_E_KEY_ACTION, string>(TracePrintGenerated.ELLELIX_SRV_E_KEY_ACTION.ELLELIX_SRV_E_KEY_ACTION_0, National.GetText("NET_MIC_ACTION_NONE")));
        Actions.Add(new Tuple<TracePrintGenerated.ELLELIX_SRV_E_KEY_ACTION, string>(TracePrintGenerated.ELLELIX_SRV_E_KEY_ACTION.ELLELIX_SRV_E_KEY_ACTION_9, National.GetText("NET_MIC_ACTION_ZONE")));
        Actions.Add(new Tuple<TracePrintGenerated.ELLELIX_SRV_E_KEY_ACTION, string>(TracePrintGenerated.ELLELIX_SRV_E_KEY_ACTION.ELLELIX_SRV_E_KEY_ACTION_8, National.GetText("NET_MIC_ACTION_PLAYLIST")));
      }
      #region Properties

      private bool m_canConfigure;
      public bool CanBeConfigured
      {
        get
        {
          return m_canConfigure;
        }
        set
        {
          m_canConfigure = value;
          OnPropertyChanged("CanBeConfigured");
        }
      }
      private ZoneItem m_rootZone;
      public ZoneItem RootZone
      {
        get
        {
          return m_rootZone;
        }
        set
        {
          m_rootZone = value;
          OnPropertyChanged("RootZone");
        }
      }

      private string m_name = String.Empty;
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

      private ObservableCollection<Destination> m_selectedDestinations = new ObservableCollection<Destination>();
      public ObservableCollection<Destination> SelectedDestinations
      {
        get
        {
          return m_selectedDestinations;
        }
      }

      private bool m_destinationsSelected;
      public bool DestinationsNotSelected
      {
        get
        {
          return m_destinationsSelected;
        }
        set
        {
          m_destinationsSelected = value;
          OnPropertyChanged("DestinationsNotSelected");
        }
      }
      public ObservableCollection<Tuple<TracePrintGenerated.ELLELIX_SRV_E_KEY_ACTION, string>> Actions { get; private set; }
      private TracePrintGenerated.ELLELIX_SRV_E_KEY_ACTION m_selectedAction;
      public TracePrintGenerated.ELLELIX_SRV_E_KEY_ACTION SelectedAction
      {
        get
        {
          return m_selectedAction;
        }
        // Setting the action also sets UsePlaylist, PlaylistAvailable, UseZones and UseVolume.
        // Zones apply to both _9 and _8, and the playlist applies only to _8.
        set
        {
          m_selectedAction = value;
          OnPropertyChanged("SelectedAction");
          UsePlaylist = m_selectedAction == TracePrintGenerated.ELLELIX_SRV_E_KEY_ACTION.ELLELIX_SRV_E_KEY_ACTION_8;
          // This reflects Playlists.Count at the moment the action is set. Adding playlists later
          // does not change it unless PlaylistAvailable is set directly.
          PlaylistAvailable = Playlists.Count > 0;
          UseZones = (m_selectedAction == TracePrintGenerated.ELLELIX_SRV_E_KEY_ACTION.ELLELIX_SRV_E_KEY_ACTION_9) || (m_selectedAction == TracePrintGenerated.ELLELIX_SRV_E_KEY_ACTION.ELLELIX_SRV_E_KEY_ACTION_8);
          // Volume is in use only when VolumeEnabled is true and the action is _9 or _8.
          UseVolume = VolumeEnabled && ((m_selectedAction == TracePrintGenerated.ELLELIX_SRV_E_KEY_ACTION.ELLELIX_SRV_E_KEY_ACTION_9) || (m_selectedAction == TracePrintGenerated.ELLELIX_SRV_E_KEY_ACTION.ELLELIX_SRV_E_KEY_ACTION_8));
        }
      }

      private bool m_usePlaylist;
      public bool UsePlaylist
      {
        get
        {
          return m_usePlaylist;
        }
        private set
        {
          m_usePlaylist = value;
          OnPropertyChanged("UsePlaylist");
        }
      }

      private bool m_playlistAvailable;
      public bool PlaylistAvailable
      {
        get
        {
          return m_playlistAvailable;
        }
        set
        {
          m_playlistAvailable = value;
          OnPropertyChanged("PlaylistAvailable");
        }
      }

      private bool m_useZones;
      public bool UseZones
      {
        get
        {
          return m_useZones;
        }
        set
        {
          m_useZones = value;
          OnPropertyChanged("UseZones");
        }
      }

      private bool m_UseVolume;
      public bool UseVolume
      {
        get
        {
          return m_UseVolume;
        }
        set
        {
          m_UseVolume = value;
          OnPropertyChanged("UseVolume");
        }
      }

      /// <summary>
      /// Starts at 4096 until something assigns another value.
      /// </summary>
      private decimal m_Volume = 4096;
      public decimal Volume
      {
        get
        {
          return m_Volume;
        }
        set
        {
          m_Volume = value;
          OnPropertyChanged("Volume");
        }
      }

      private bool m_VolumeEnabled;
      public bool VolumeEnabled
      {
        get
        {
          return m_VolumeEnabled;
        }
        // VolumeWidth has no setter, so it is announced here along with UseVolume.
        set
        {
          m_VolumeEnabled = value;
          OnPropertyChanged("VolumeEnabled");
          OnPropertyChanged("VolumeWidth");
          OnPropertyChanged("UseVolume");
        }
      }

      public GridLength VolumeWidth
      {
        get
        {
          // A width of 1* lets the volume column take space, and a width of 0 collapses it when
          // volume is disabled.
          return (VolumeEnabled ? new GridLength(1, GridUnitType.Star) : new GridLength(0));
        }
      }
      public ObservableCollection<Tuple<decimal, string>> Playlists { get; private set; }

      private Tuple<decimal, string> m_selectedPlaylist;
      public Tuple<decimal, string> SelectedPlaylist
      {
        get
        {
          return m_selectedPlaylist;
        }
        set
        {
          m_selectedPlaylist = value;
          OnPropertyChanged("SelectedPlaylist");
        }
      }
      #endregion
    }
  }
