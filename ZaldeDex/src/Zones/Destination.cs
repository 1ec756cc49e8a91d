/*
 * Defines the destination types used by the zones screen. Destination is a grid row built by one
 * of three factories, each of which creates the row and then calls the matching Update overload.
 * BasicDestination and CommonDestination represent destinations as zone members, and zones read
 * their State. The remaining classes hold grid counts, the saved grid layout, drag visuals and
 * proxy choices. Their setters raise OnPropertyChanged with the property's own name so that bound
 * views refresh.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZaldeDex.Common;
using ZaldeDex.Constants;
using ZaldeDex.Entities;

namespace ZaldeDex.Zones
{
	/// <summary>
	/// One row of the destinations grid: a speaker, a common (RTP) destination or a web stream of the selected zone,
	/// with the runtime state DestinationsSource copies from the info tables.
	/// </summary>
	public class Destination : ANotifyPropertyChanged
	{
		/// <summary>
		/// String fields start empty rather than null, so the grid shows blank cells for fields an
		/// Update overload never sets.
		/// </summary>
		private string m_name = string.Empty;
		private string m_state = string.Empty;
		private string m_address = string.Empty;
		private bool m_isMulticast;
		private string m_multicastAddressPort = string.Empty;
		private string m_serialNumber = string.Empty;
		private string m_mac = string.Empty;
		private string m_codec = string.Empty;
		private string m_port = string.Empty;
		private string m_delay = string.Empty;
		private string m_bitrate = string.Empty;
		private string m_playingFiles = string.Empty;
		private string m_playingFilesToolTip = string.Empty;
		private decimal m_sessionId;
		private string m_captState = string.Empty;
		private bool m_licence;
		private int m_synchronizationProgress;
		private bool m_isSynchronizing;
		private bool m_showSynchronizationProgress;
		private string m_expander = string.Empty;
		private decimal m_expanderId = -2;
		private bool m_detected;

		/// <summary>
		/// The constructor is private, so rows come only from the Create methods, which set Id and
		/// Name from the row straight away. Type is fixed here, and no Update overload changes it.
		/// </summary>
		private Destination(DestinationType type, AEntity entity)
		{
			Type = type;
			Entity = entity;
		}

		/// <summary>
		/// The same pattern holds for all three factories: create the row with its kind, then copy
		/// the fields through the Update overload for that kind.
		/// </summary>
		public static Destination CreateSpeaker(ELLELIX_SRVT_SPEAKERS_Entity speaker)
		{
			Destination destination = new Destination(DestinationType.Speaker, speaker);
			destination.Update(speaker);
			return destination;
		}

		public static Destination CreateCommon(ELLELIX_SRVT_COMMON_DSTS_Entity common)
		{
			Destination destination = new Destination(DestinationType.Common, common);
			destination.Update(common);
			return destination;
		}

		public static Destination CreateHttp(ELLELIX_SRVT_HTTP_DESTS_Entity http)
		{
			Destination destination = new Destination(DestinationType.Http, http);
			destination.Update(http);
			return destination;
		}

		/// <summary>Copies the speaker row's fields (the row may be a new one for the same speaker).</summary>
		public void Update(ELLELIX_SRVT_SPEAKERS_Entity speaker)
		{
			// Entity is replaced on every Update, so it always refers to the last row passed in.
			Entity = speaker;
			// The speaker's id comes from SpeakerId, while common and web stream rows use Id.
			Id = speaker.SpeakerId;
			Name = speaker.Name;
			SerialNumber = speaker.SerialNumber;
			MAC = speaker.MAC;
			Codec = speaker.Coding;
			// Delay is turned into text, whereas Bitrate is copied as given.
			Delay = speaker.Delay.ToString();
			Bitrate = speaker.BitRate;
		}

		public void Update(ELLELIX_SRVT_COMMON_DSTS_Entity common)
		{
			Entity = common;
			Id = common.Id;
			Name = common.Name;
			Codec = common.Codec;
			Address = common.Address;
			// Port is stored as text so it can bind like the other string columns.
			Port = common.Port.ToString();
		}

		/// <summary>
		/// A web stream row supplies only Id and Name. Codec, Address, Port and the speaker fields
		/// keep their earlier values, or the empty string on a new row.
		/// </summary>
		public void Update(ELLELIX_SRVT_HTTP_DESTS_Entity http)
		{
			Entity = http;
			Id = http.Id;
			Name = http.Name;
		}

		/// <summary>The row the destination was read from (matched by reference when its fields can no longer be read).</summary>
		public AEntity Entity { get; private set; }

		public DestinationType Type { get; private set; }

		public decimal Id { get; private set; }

		public string Name { get { return m_name; } set { m_name = value; OnPropertyChanged("Name"); } }
		public string State { get { return m_state; } set { m_state = value; OnPropertyChanged("State"); } }
		public string Address { get { return m_address; } set { m_address = value; OnPropertyChanged("Address"); } }
		public bool IsMulticast { get { return m_isMulticast; } set { m_isMulticast = value; OnPropertyChanged("IsMulticast"); } }
		public string MulticastAddressPort { get { return m_multicastAddressPort; } set { m_multicastAddressPort = value; OnPropertyChanged("MulticastAddressPort"); } }
		/// <summary>
		/// SerialNumber and MAC map null to the empty string. The other string setters store null
		/// as given.
		/// </summary>
		public string SerialNumber { get { return m_serialNumber; } set { m_serialNumber = value ?? string.Empty; OnPropertyChanged("SerialNumber"); } }
		public string MAC { get { return m_mac; } set { m_mac = value ?? string.Empty; OnPropertyChanged("MAC"); } }
		public string Codec { get { return m_codec; } set { m_codec = value; OnPropertyChanged("Codec"); } }
		public string Port { get { return m_port; } set { m_port = value; OnPropertyChanged("Port"); } }
		public string Delay { get { return m_delay; } set { m_delay = value; OnPropertyChanged("Delay"); } }
		public string Bitrate { get { return m_bitrate; } set { m_bitrate = value; OnPropertyChanged("Bitrate"); } }
		public string PlayingFiles { get { return m_playingFiles; } set { m_playingFiles = value; OnPropertyChanged("PlayingFiles"); } }
		public string PlayingFilesToolTip { get { return m_playingFilesToolTip; } set { m_playingFilesToolTip = value; OnPropertyChanged("PlayingFilesToolTip"); } }
		public decimal SessionId { get { return m_sessionId; } set { m_sessionId = value; OnPropertyChanged("SessionId"); } }
		public string CaptState { get { return m_captState; } set { m_captState = value; OnPropertyChanged("CaptState"); } }
		public bool Licence { get { return m_licence; } set { m_licence = value; OnPropertyChanged("Licence"); } }
		public int SynchronizationProgress { get { return m_synchronizationProgress; } set { m_synchronizationProgress = value; OnPropertyChanged("SynchronizationProgress"); } }
		public bool IsSynchronizing { get { return m_isSynchronizing; } set { m_isSynchronizing = value; OnPropertyChanged("IsSynchronizing"); } }
		public bool ShowSynchronizationProgress { get { return m_showSynchronizationProgress; } set { m_showSynchronizationProgress = value; OnPropertyChanged("ShowSynchronizationProgress"); } }
		/// <summary>Name of the proxy (expander) the speaker was detected behind; empty when none.</summary>
		public string Expander { get { return m_expander; } set { m_expander = value; OnPropertyChanged("Expander"); } }
		/// <summary>Id of that proxy; -2 when none.</summary>
		public decimal ExpanderId { get { return m_expanderId; } set { m_expanderId = value; OnPropertyChanged("ExpanderId"); } }
		public bool Detected { get { return m_detected; } set { m_detected = value; OnPropertyChanged("Detected"); } }

		/// <summary>
		/// Returning Name lets a list that shows the object without a template display the
		/// destination's name.
		/// </summary>
		public override string ToString()
		{
			return Name;
		}
	}

	/// <summary>A destination as a member of zones (zone tree, NetMike destinations).</summary>
	public class BasicDestination : ANotifyPropertyChanged
	{
		/// <summary>
		/// IsChecked is nullable, so a third, null value can be set besides true and false.
		/// </summary>
		private bool? m_isChecked = false;
		private BasicDestinationState m_state = BasicDestinationState.Idle;
		private List<ZoneItem> m_zones;

		public BasicDestination(DestinationType type)
		{
			Type = type;
		}

		public DestinationType Type { get; private set; }

		public decimal Id { get; set; }

		/// <summary>The zones the destination belongs to.</summary>
		public List<ZoneItem> Zones
		{
			// The list is created on first access and the same instance is returned afterwards, so
			// the getter never yields null.
			get { return m_zones ?? (m_zones = new List<ZoneItem>()); }
		}

		public bool? IsChecked
		{
			get { return m_isChecked; }
			set { m_isChecked = value; OnPropertyChanged("IsChecked"); }
		}

		/// <summary>The state a zone rolls up (ZoneItem.UpdateState); set from the info rows.</summary>
		public virtual BasicDestinationState State
		{
			get { return m_state; }
			set { m_state = value; OnPropertyChanged("State"); }
		}
	}

	/// <summary>A common (RTP) destination as a zone member, with its runtime info.</summary>
	public class CommonDestination : BasicDestination
	{
		private ELLELIX_SRVT_COMMON_DSTS_INFO_Entity m_destinationInfo;

		/// <summary>
		/// Id is copied once from the row. The Destination row cannot be replaced after
		/// construction.
		/// </summary>
		public CommonDestination(ELLELIX_SRVT_COMMON_DSTS_Entity destination) : base(DestinationType.Common)
		{
			Destination = destination;
			Id = destination.Id;
		}

		public ELLELIX_SRVT_COMMON_DSTS_Entity Destination { get; private set; }

		public ELLELIX_SRVT_COMMON_DSTS_INFO_Entity DestinationInfo
		{
			get { return m_destinationInfo; }
			// State is also notified because its getter is computed from DestinationInfo.
			set { m_destinationInfo = value; OnPropertyChanged("DestinationInfo"); OnPropertyChanged("State"); }
		}

		/// <summary>Transmitting while the info row says so; Idle otherwise (also without info).</summary>
		public override BasicDestinationState State
		{
			// The value comes only from DestinationInfo; the field the base class stores is not
			// read here.
			get
			{
				// With no info row the result is Idle, with an info row in state Transmitting it
				// is Transmitting, and any other info state gives Idle.
				if (m_destinationInfo != null && m_destinationInfo.State == ELLELIX_SRVT_COMMON_DSTS_INFO.State.Type.Transmitting)
				{
					return BasicDestinationState.Transmitting;
				}
				return BasicDestinationState.Idle;
			}
		}
	}

	/// <summary>A selected destination handed to the properties views (id and kind).</summary>
	public class DestinationParameter
	{
		/// <summary>
		/// Id and Type are set only here, so the parameter cannot change once it is handed over.
		/// </summary>
		public DestinationParameter(decimal id, DestinationType type)
		{
			Id = id;
			Type = type;
		}

		public decimal Id { get; private set; }
		public DestinationType Type { get; private set; }
	}

	/// <summary>Counts shown under the destinations grid.</summary>
	public class DestinationsInformation : ANotifyPropertyChanged
	{
		private int m_total;
		private int m_filtered;
		private int m_selected;

		public int Total { get { return m_total; } set { m_total = value; OnPropertyChanged("Total"); } }
		public int Filtered { get { return m_filtered; } set { m_filtered = value; OnPropertyChanged("Filtered"); } }
		public int Selected { get { return m_selected; } set { m_selected = value; OnPropertyChanged("Selected"); } }
	}

	public class DestinationsDataContext
	{
		/// <summary>
		/// Both objects are created once and have private setters, so bindings keep pointing at the
		/// same instances while only their contents change.
		/// </summary>
		public DestinationsDataContext()
		{
			Destinations = new ObservableCollection<Destination>();
			Information = new DestinationsInformation();
		}

		public ObservableCollection<Destination> Destinations { get; private set; }
		public DestinationsInformation Information { get; private set; }
	}

	/// <summary>Saved layout of the destinations grid: column order/visibility and filters.</summary>
	[Serializable]
	public class DestinationsConfiguration
	{
		/// <summary>
		/// A new configuration starts with empty lists rather than null, though the public setters
		/// can still replace them.
		/// </summary>
		public DestinationsConfiguration()
		{
			DestinationsConfigurations = new List<DestinationConfiguration>();
			FilterSettings = new List<FilterSetting>();
		}

		public List<DestinationConfiguration> DestinationsConfigurations { get; set; }
		public List<FilterSetting> FilterSettings { get; set; }
	}

	/// <summary>What the drag visual shows while destinations are dragged onto a zone.</summary>
	public class DestinationsDragDropVisualEffectData : ANotifyPropertyChanged
	{
		private string m_text = string.Empty;
		private bool m_isDropEnabled;

		public DestinationsDragDropVisualEffectData()
		{
			// The name collection is created once. Callers change its contents, so bound views see
			// additions and removals.
			DestinationsNames = new ObservableCollection<string>();
		}

		public string Text { get { return m_text; } set { m_text = value; OnPropertyChanged("Text"); } }
		public ObservableCollection<string> DestinationsNames { get; private set; }
		public bool IsDropEnabled { get { return m_isDropEnabled; } set { m_isDropEnabled = value; OnPropertyChanged("IsDropEnabled"); } }
	}

	/// <summary>What the drag visual shows while a zone is dragged.</summary>
	public class DragDropVisualEffect<T> : ANotifyPropertyChanged
	{
		private T m_data;
		private bool m_isDropEnabled;

		public T Data { get { return m_data; } set { m_data = value; OnPropertyChanged("Data"); } }
		public bool IsDropEnabled { get { return m_isDropEnabled; } set { m_isDropEnabled = value; OnPropertyChanged("IsDropEnabled"); } }
	}

	public class DestsProperties
	{
		/// <summary>An entry of the proxy / session / web stream choices of the speakers' properties.</summary>
		public class ProxyData : ANotifyPropertyChanged
		{
			private string m_name;

			/// <summary>
			/// Name can change and raises a notification, while Id and ChannelId stay fixed from
			/// construction.
			/// </summary>
			public ProxyData(decimal id, string name, decimal channelId)
			{
				Id = id;
				m_name = name;
				ChannelId = channelId;
			}

			public decimal Id { get; private set; }
			public string Name { get { return m_name; } set { m_name = value; OnPropertyChanged("Name"); } }
			public decimal ChannelId { get; private set; }

			/// <summary>
			/// ToString returns the name, so a combo box or list that shows the entry without a
			/// template displays it.
			/// </summary>
			public override string ToString()
			{
				return m_name;
			}
		}
	}
}
