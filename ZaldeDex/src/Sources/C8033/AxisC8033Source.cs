/*
 * Binds one speaker's database records to a WPF property editor. AxisC8033Data wraps a speakers
 * entity and a speakers-info entity and exposes their fields as bindable properties. It falls back
 * to fixed values when no entity is loaded and raises change notifications for the properties a
 * write or refresh can affect. AxisC8033Source registers the data views, fills the choice lists in
 * Init and makes the data object the view's DataContext. On each DbDataChanged it either swaps in
 * fresh entities or re-announces the affected properties, then looks up the IP address by serial
 * number in the scanner view, which Init registers like the other views it reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZaldeDex.Common;
using ZaldeDex.Entities;
using CommonUtils;
using System.Collections.ObjectModel;
using System.Data;
using ZaldeDex.Constants;
using Wrapper;


namespace ZaldeDex.Sources.C8033
{
    /// <summary>
    /// Bindable view over the current speaker entity. Setters write straight into the object last
    /// passed to NetSpeaker rather than into a copy, so edits here change that entity. Getters
    /// return a default when no entity is set.
    /// </summary>
    public class AxisC8033Data: ANotifyPropertyChanged
    {
        public enum HwRevisionType
        {
            AXIS_C8033 = 0,
            AXIS_C8210 = 1
        }

        /// <summary>
        /// Null until DbDataChanged finds a speaker row; the HasNetSpeaker checks guard reads and
        /// writes against that null.
        /// </summary>
        private ELLELIX_SRVT_SPEAKERS_Entity m_speaker = null;
        /// <summary>
        /// Names passed to OnPropertyChanged. Each must match the spelling of the property it
        /// refers to, or bindings on that property are not refreshed; for example,
        /// FrequencyProperty names SamplingFrequency, not a property called Frequency.
        /// </summary>
        public const string StateProperty = "State";
        public const string NameProperty = "Name";
        public const string SerialNumberProperty = "SerialNumber";
        public const string MACProperty = "MAC";
        public const string IPAddressProperty = "IPAddress";
        public const string DelayProperty = "Delay";
        public const string PriorityProperty = "Priority";
        public const string FrequencyProperty = "SamplingFrequency";
        public const string AudioSourceProperty = "AudioSource";
        public const string MicrophonePowerProperty = "MicrophonePower";
        public const string MicrophonePowerEnabledProperty = "MicrophonePowerEnabled";
        public const string InputGainProperty = "InputGain";
        public const string AudioCodecProperty = "AudioCodec";
        public const string BitrateProperty = "Bitrate";
        public const string ChannelProperty = "Channel";
        /// <summary>
        /// Only raised from inside this class, by UpdateHwRevision, NetSpeaker and HwRevision; the
        /// properties they name are derived from HwRevision and have no setter.
        /// </summary>
        private const string Is8033Property = "Is8033";
        private const string Is8210Property = "Is8210";
        public const string BridgeNameProperty = "BridgeName";
        public const string HwRevisionProperty = "HwRevision";

        /// <summary>
        /// Source of the connection state that State reads; it is replaced only through
        /// NetSpeakerInfo.
        /// </summary>
        private ELLELIX_SRVT_SPEAKERS_INFO_Entity m_netSpeakerInfo = null;
        private string m_serialNumber = string.Empty;
        private string m_mac = string.Empty;


        /// <summary>
        /// Creates the choice collections empty; AxisC8033Source.Init fills them afterwards, and
        /// since their setters are private the same instances stay bound for the object's lifetime.
        /// </summary>
        public AxisC8033Data()
        {
            Bitrates = new ObservableCollection<KeyValuePair<string, int>>();
            Frequencies = new ObservableCollection<KeyValuePair<string, int>>();
            Qualities = new ObservableCollection<KeyValuePair<string, string>>();
            AudioSources = new ObservableCollection<KeyValuePair<int, string>>();
            InputGains = new ObservableCollection<KeyValuePair<decimal, string>>();
            AudioCodecs = new ObservableCollection<KeyValuePair<string, string>>();
            Channels = new ObservableCollection<KeyValuePair<string, string>>();
        }

        /// <summary>
        /// Re-raises a notification without changing any value, so bindings re-read the entity
        /// already held after a row-level database event.
        /// </summary>
        public void UpdateName()
        {
            OnPropertyChanged(NameProperty);
        }

        /// <summary>
        /// Covers all four properties whose getters read HwRevision, so the heading text and both
        /// visibility flags refresh together.
        /// </summary>
        public void UpdateHwRevision()
        {
            OnPropertyChanged(HwRevisionProperty);
            OnPropertyChanged(BridgeNameProperty);
            OnPropertyChanged(Is8210Property);
            OnPropertyChanged(Is8033Property);
        }

        public void UpdateState()
        {
            OnPropertyChanged(StateProperty);
        }

        public ELLELIX_SRVT_SPEAKERS_Entity NetSpeaker
        {
            get
            {
                return m_speaker;
            }
            set
            {
                // A new entity changes every speaker-backed value at once, so all of them are
                // announced; State and IPAddress are left out because they come from
                // NetSpeakerInfo and the scanner view.
                m_speaker = value;
                OnPropertyChanged(NameProperty);
                OnPropertyChanged(SerialNumberProperty);
                OnPropertyChanged(MACProperty);
                OnPropertyChanged(DelayProperty);
                OnPropertyChanged(PriorityProperty);
                OnPropertyChanged(BitrateProperty);
                OnPropertyChanged(FrequencyProperty);
                OnPropertyChanged(AudioSourceProperty);
                OnPropertyChanged(MicrophonePowerEnabledProperty);
                OnPropertyChanged(MicrophonePowerProperty);
                OnPropertyChanged(InputGainProperty);
                OnPropertyChanged(AudioCodecProperty);
                OnPropertyChanged(BitrateProperty);
                OnPropertyChanged(ChannelProperty);
                OnPropertyChanged(HwRevisionProperty);
                OnPropertyChanged(BridgeNameProperty);
                OnPropertyChanged(Is8210Property);
                OnPropertyChanged(Is8033Property);
            }
        }

        public ELLELIX_SRVT_SPEAKERS_INFO_Entity NetSpeakerInfo
        {
            get
            {
                return m_netSpeakerInfo;
            }
            set
            {
                // State is the only property that reads this entity, so it is the only one
                // re-announced.
                m_netSpeakerInfo = value;
                OnPropertyChanged(StateProperty);
            }
        }
        /// <summary>
        /// If the information about the speaker (item in the ELLELIX_SRVT_SPEAKERS_INFO table) exists
        /// </summary>
        public bool HasNetSpeakerInfo
        {
            get
            {
                return m_netSpeakerInfo != null;
            }
        }
        /// <summary>
        /// Current state of the netmike connection
        /// </summary>
        public string State
        {
            get
            {
                // Stays empty when no info entity is loaded, when State holds a value not listed
                // below, or when a logged speaker has a capture state other than the two handled.
                string state = string.Empty;

                if(HasNetSpeakerInfo)
                {
                    switch(m_netSpeakerInfo.State)
                    {
                        case ELLELIX_SRVT_SPEAKERS_INFO.State.Type.Not_In_Db:
                            state = National.GetText("NETMIKE_STATE_NOTINDB"); break;
                        case ELLELIX_SRVT_SPEAKERS_INFO.State.Type.Idle:
                            state = National.GetText("NETMIKE_STATE_IDLE"); break;
                        case ELLELIX_SRVT_SPEAKERS_INFO.State.Type.Logged:
                            // A logged speaker is described by its capture state rather than by
                            // the login itself.
                            switch(m_netSpeakerInfo.CaptState)
                            {
                                case ELLELIX_SRVT_SPEAKERS_INFO.CaptState.Type.Speaker_Reception:
                                    state = National.GetText("NET_C8033_STATE_RECV"); break;
                                case ELLELIX_SRVT_SPEAKERS_INFO.CaptState.Type.Idle:
                                    state = National.GetText("NETMIKE_CAPT_STATE_IDLE"); break;
                                default:
                                    break;
                            }
                            break;
                        case ELLELIX_SRVT_SPEAKERS_INFO.State.Type.Transmitting:
                            // While transmitting, reception produces a combined text; any other
                            // capture state shows the plain transmitting text.
                            switch(m_netSpeakerInfo.CaptState)
                            {
                                case ELLELIX_SRVT_SPEAKERS_INFO.CaptState.Type.Speaker_Reception:
                                    state = National.GetText("NET_C8033_STATE_TRANS_RECV"); break;
                                default:
                                    state = National.GetText("NETMIKE_STATE_TRANS"); break;
                            }
                            break;
                    }
                }
                return state;
            }
        }
        /// <summary>
        /// If the information about the speaker (item in the ELLELIX_SRVT_SPEAKERS table) exists
        /// </summary>
        public bool HasNetSpeaker
        {
            get
            {
                return m_speaker != null;
            }
        }
        /// <summary>
        /// The name of the speaker
        /// </summary>
        public string Name
        {
            get
            {
                if (!HasNetSpeaker)
                    return string.Empty;
                return m_speaker.Name;
            }
            set
            {
                // Without an entity the write is dropped, but the notification still fires so the
                // binding re-reads the empty getter value; SerialNumber, MAC, Delay, Priority and
                // SamplingFrequency follow the same pattern.
                if(HasNetSpeaker)
                    m_speaker.Name = value;
                OnPropertyChanged(NameProperty);
            }
        }
        /// <summary>
        /// Serial number of the speaker
        /// </summary>
        public string SerialNumber
        {
            get
            {
                if (!HasNetSpeaker)
                    return string.Empty;
                return m_speaker.SerialNumber;
            }
            set
            {
                if (HasNetSpeaker)
                    m_speaker.SerialNumber = value;
                OnPropertyChanged(SerialNumberProperty);
            }
        }
        /// <summary>
        /// MAC address of the speaker
        /// </summary>
        public string MAC
        {
            get
            {
                if (!HasNetSpeaker)
                    return string.Empty;
                return m_speaker.MAC;
            }
            set
            {
                if (HasNetSpeaker)
                    m_speaker.MAC = value;
                OnPropertyChanged(MACProperty);
            }
        }
        /// <summary>
        /// IP address of the speaker
        /// </summary>
        string _ipAddress;
        /// <summary>
        /// Not stored in the entity: DbDataChanged sets it from the scanner view, and it keeps its
        /// last value when no scanner row matches.
        /// </summary>
        public string IPAddress
        {
            get
            {
                return _ipAddress;
            }
            set
            {
                _ipAddress = value;
                OnPropertyChanged(IPAddressProperty);
            }
        }
        /// <summary>
        /// Delay of the speaker as set by the operator
        /// </summary>
        public decimal Delay
        {
            get
            {
                // Without an entity Delay reads 40, the same as MinimumDelay, so the default lies
                // inside the Minimum/Maximum range; the setter stores any value without checking
                // that range.
                if (!HasNetSpeaker)
                    return new decimal(40);
                return m_speaker.CptDelay;
            }
            set
            {
                if (HasNetSpeaker)
                    m_speaker.CptDelay = value;
                OnPropertyChanged(DelayProperty);
            }
        }
        /// <summary>
        /// The minimum value for the Delay
        /// </summary>
        public decimal MinimumDelay
        {
            get
            {
                return new decimal(40);
            }
        }
        /// <summary>
        /// The maximum value for the Delay
        /// </summary>
        public decimal MaximumDelay
        {
            get
            {
                return new decimal(10000);
            }
        }
        /// <summary>
        /// Priority of the speaker
        /// </summary>
        public decimal Priority
        {
            get
            {
                // The default of 10 equals MaximumPriority; as with Delay, the setter stores any
                // value without checking MinimumPriority or MaximumPriority.
                if (!HasNetSpeaker)
                    return new decimal(10);
                return m_speaker.CapturePriority;
            }
            set
            {
                if (HasNetSpeaker)
                    m_speaker.CapturePriority = value;
                OnPropertyChanged(PriorityProperty);
            }
        }
        /// <summary>
        /// The minimum value for the Priority
        /// </summary>
        public decimal MinimumPriority
        {
            get
            {
                return new decimal(0);
            }
        }
        /// <summary>
        /// The maximum value for the Priority
        /// </summary>
        public decimal MaximumPriority
        {
            get
            {
                return new decimal(10);
            }
        }

        /*Audio options*/
        /// <summary>
        /// The collection of possible frequencies
        /// </summary>
        public ObservableCollection<KeyValuePair<string, int>> Frequencies
        {
            // Keys are the enum item names and values their numbers, filled by
            // InitalizeFrequencies.
            get;
            private set;
        }
        /// <summary>
        /// The collection of possible qualities
        /// </summary>
        public ObservableCollection<KeyValuePair<string, string>> Qualities
        {
            get;
            private set;
        }
        public string SamplingFrequency
        {
            get
            {
                if (!HasNetSpeaker)
                    return "";
                return m_speaker.CptFreq;
            }
            set
            {
                if (HasNetSpeaker)
                    m_speaker.CptFreq = value;
                OnPropertyChanged(FrequencyProperty);
            }
        }
        /// <summary>
        /// Keys 0 and 1 are the same codes AudioSource reads and writes, filled by
        /// InitializeAudioSources.
        /// </summary>
        public ObservableCollection<KeyValuePair<int, string>> AudioSources
        {
            get;
            private set;
        }
        public int AudioSource
        {
            get
            {
                if (HasNetSpeaker)
                {
                    // Line-in wins whenever its flag is set, even when the microphone flag is set
                    // too; only the microphone flag on its own yields 1.
                    if (m_speaker.Inputs_LineIn_Flags_ACTIVE || (!m_speaker.Inputs_LineIn_Flags_ACTIVE && !m_speaker.Inputs_ExtMic_Flags_ACTIVE)) //special case for C8210 which has no input selected before first logging
                    {
                        return 0;
                    }
                    else if (m_speaker.Inputs_ExtMic_Flags_ACTIVE)
                    {
                        return 1;
                    }
                }
                return 0;
            }
            set
            {
                // Choosing line-in also clears the microphone's active and power flags, while
                // choosing the microphone leaves power untouched. Any value other than 0 or 1
                // changes nothing but still raises the notifications.
                if (HasNetSpeaker && value == 0)
                {
                    m_speaker.Inputs_LineIn_Flags_ACTIVE = true;
                    m_speaker.Inputs_ExtMic_Flags_ACTIVE = false;
                    m_speaker.Inputs_ExtMic_Flags_POWER = false;
                }
                else if (HasNetSpeaker && value == 1)
                {
                    m_speaker.Inputs_LineIn_Flags_ACTIVE = false;
                    m_speaker.Inputs_ExtMic_Flags_ACTIVE = true;
                }
                // MicrophonePowerEnabled and InputGain both read AudioSource, so they are
                // re-announced with it.
                OnPropertyChanged(AudioSourceProperty);
                OnPropertyChanged(MicrophonePowerEnabledProperty);
                OnPropertyChanged(InputGainProperty);
            }
        }
        public bool MicrophonePower
        {
            get
            {
                return HasNetSpeaker && m_speaker.Inputs_ExtMic_Flags_POWER;
            }
            set
            {
                // The notification fires only when an entity took the value; AudioCodec, Bitrate,
                // Channel, InputGain and HwRevision use the same pattern.
                if (HasNetSpeaker)
                {
                    m_speaker.Inputs_ExtMic_Flags_POWER = value;
                    OnPropertyChanged(MicrophonePowerProperty);
                }
            }
        }
        public bool MicrophonePowerEnabled
        {
            get
            {
                // True only when an entity is loaded and the microphone source is selected.
                return HasNetSpeaker && AudioSource == 1;
            }
        }
        /// <summary>
        /// Keys are the raw gain values stored in the entity, plus one mute entry; labels show each
        /// value divided by 100 (see InitializeInputGains).
        /// </summary>
        public ObservableCollection<KeyValuePair<decimal, string>> InputGains
        {
            get;
            private set;
        }
        public decimal InputGain
        {
            get
            {
                if (HasNetSpeaker)
                {
                    // The gain returned belongs to whichever input AudioSource selects, so
                    // switching the source changes what this reads without touching either stored
                    // gain.
                    if (AudioSource == 0)
                    {
                        // A muted input reports the Mute marker instead of its gain; the gain
                        // itself stays in the entity, because the setter's mute path never
                        // overwrites it.
                        if (m_speaker.Inputs_LineIn_Flags_MUTE)
                        {
                            return ELLELIX_SRVT_SPEAKERS.Inputs_LineIn_Gain.Mute;
                        }
                        else
                        {
                            return m_speaker.Inputs_LineIn_Gain;
                        }
                    }
                    else
                    {
                        if (m_speaker.Inputs_ExtMic_Flags_MUTE)
                        {
                            return ELLELIX_SRVT_SPEAKERS.Inputs_LineIn_Gain.Mute;
                        }
                        else
                        {
                            return m_speaker.Inputs_ExtMic_Gain;
                        }
                    }
                }
                // Without an entity the gain reads as 0.
                return 0;
            }
            set
            {
                if (HasNetSpeaker)
                {
                    if (AudioSource == 0)
                    {
                        // Picking the Mute marker only sets the mute flag and keeps the previous
                        // gain, while any other value stores the gain and clears the flag. For
                        // example, setting 300 on line-in stores 300 and unmutes; setting Mute
                        // afterwards leaves Inputs_LineIn_Gain at 300.
                        if (value != ELLELIX_SRVT_SPEAKERS.Inputs_LineIn_Gain.Mute)
                        {
                            m_speaker.Inputs_LineIn_Gain = value;
                            m_speaker.Inputs_LineIn_Flags_MUTE = false;
                        }
                        else
                        {
                            m_speaker.Inputs_LineIn_Flags_MUTE = true;
                        }
                    }
                    else
                    {
                        if (value != ELLELIX_SRVT_SPEAKERS.Inputs_ExtMic_Gain.Mute)
                        {
                            m_speaker.Inputs_ExtMic_Gain = value;
                            m_speaker.Inputs_ExtMic_Flags_MUTE = false;
                        }
                        else
                        {
                            m_speaker.Inputs_ExtMic_Flags_MUTE = true;
                        }
                    }
                    OnPropertyChanged(InputGainProperty);
                }
            }
        }
        /// <summary>
        /// Keys PCM and MP2 are the strings stored in CptCoding.
        /// </summary>
        public ObservableCollection<KeyValuePair<string, string>> AudioCodecs
        {
            get;
            private set;
        }
        public string AudioCodec
        {
            get
            {
                if (HasNetSpeaker)
                {
                    return m_speaker.CptCoding;
                }
                return "";
            }
            set
            {
                if (HasNetSpeaker)
                {
                    m_speaker.CptCoding = value;
                    OnPropertyChanged(AudioCodecProperty);
                }
            }
        }
        /// <summary>
        /// Enum item names paired with their numbers, minus restricted values, filled by
        /// InitializeBitRates.
        /// </summary>
        public ObservableCollection<KeyValuePair<string, int>> Bitrates
        {
            get;
            private set;
        }
        public string Bitrate
        {
            get
            {
                if (HasNetSpeaker)
                {
                    return m_speaker.CptBitRate;
                }
                return "";
            }
            set
            {
                if (HasNetSpeaker)
                {
                    m_speaker.CptBitRate = value;
                    OnPropertyChanged(BitrateProperty);
                }
            }
        }
        /// <summary>
        /// Keys MONO and STEREO are the strings stored in CptChannel.
        /// </summary>
        public ObservableCollection<KeyValuePair<string, string>> Channels
        {
            get;
            private set;
        }
        public string Channel
        {
            get
            {
                if (HasNetSpeaker)
                {
                    return m_speaker.CptChannel;
                }
                return "";
            }
            set
            {
                if (HasNetSpeaker)
                {
                    m_speaker.CptChannel = value;
                    OnPropertyChanged(ChannelProperty);
                }
            }
        }
        #region HwRevision related Props
        public System.Windows.Visibility Is8033
        {
            get
            {
                // Any revision other than C8033, including HR_UNKNOWN when no entity is loaded,
                // gives Hidden rather than Collapsed, so the hidden element still occupies its
                // layout space.
                return (HwRevision == TracePrintGenerated.ELLELIX_E_DEV_HW_REVISION.HR_AXIS_C8033 ) 
                    ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            }
        }
        public System.Windows.Visibility Is8210
        {
            get
            {
                return (HwRevision == TracePrintGenerated.ELLELIX_E_DEV_HW_REVISION.HR_AXIS_C8210 ) 
                    ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            }
        }
        public string BridgeName
        {
            get
            {
                // Unknown revisions, including the no-entity case, give an empty string.
                if (HwRevision == TracePrintGenerated.ELLELIX_E_DEV_HW_REVISION.HR_AXIS_C8033)
                    return National.GetText("NET_C8033_PROPERTIES");
                else if (HwRevision == TracePrintGenerated.ELLELIX_E_DEV_HW_REVISION.HR_AXIS_C8210)
                    return National.GetText("NET_C8210_PROPERTIES");
                else
                    return "";
            }
        }

        public TracePrintGenerated.ELLELIX_E_DEV_HW_REVISION HwRevision
        {
            get
            {
                // Without an entity the revision reads HR_UNKNOWN, which makes both Is8033 and
                // Is8210 hidden and BridgeName empty.
                if (HasNetSpeaker)
                {
                    return m_speaker.HwRevision;
                }
                else
                    return TracePrintGenerated.ELLELIX_E_DEV_HW_REVISION.HR_UNKNOWN;
            }
            set
            {
                // A write without an entity is dropped and raises nothing.
                if (HasNetSpeaker)
                {
                    m_speaker.HwRevision = value;
                    OnPropertyChanged(HwRevisionProperty);
                    OnPropertyChanged(BridgeNameProperty);
                    OnPropertyChanged(Is8210Property);
                    OnPropertyChanged(Is8033Property);
                }
            }
        }
	
        #endregion
    }
    /// <summary>
    /// Links the data views of a DbWpfView to one AxisC8033Data instance: Init registers the views
    /// and fills the choice lists, and DbDataChanged carries database updates into the data object.
    /// </summary>
    public class AxisC8033Source: DbWpfCommonSource
    {
        private const string NetSpeakersParameter = "NetSpeakersParameter";
        private const string NetSpeakersInfoParameter = "NetSpeakersInfoParameter";
        /*Parameter that contains the records from the scanner table, matched to the current speaker by its serial number*/
        private const string BonjourParameter = "BonjourParameter";
        public const int ButtonLowKeyIndex = 8;
        public const int ButtonsHighKeyIndex = 19;

        /*Data view model*/
        private AxisC8033Data m_data = new AxisC8033Data();
        /// <summary>
        /// Same instance the view uses as DataContext; it is created with the source and never
        /// replaced.
        /// </summary>
        public AxisC8033Data Data
        {
            get
            {
                return m_data;
            }
        }

        public AxisC8033Source(DbWpfView view)
            : base(view)
        {
            // From this point the view's bindings see the empty collections and fallback values
            // until Init and the first DbDataChanged fill them.
            view.DataContext = m_data;
        }
        /// <summary>
        /// The three parameter arguments are indices from the view's AddNeededPar; a negative
        /// bonjourPar registers no scanner view. Calling Init a second time would append every
        /// choice list again, since the Initialize methods only add.
        /// </summary>
        public void Init(int netSpeakersPar, int netSpeakersInfoPar, int bonjourPar)
        {
            base.Init();
            // The Name and HwRevision columns assigned here match what DbDataChanged refreshes on
            // a speakers-row event, as State and CaptState do for an info-row event.
            AddDataView(netSpeakersPar, NetSpeakersParameter, true,
                    new DbAssignColumn(ELLELIX_SRVT_SPEAKERS.pName.ColumnName, ELLELIX_SRVT_SPEAKERS.pName.ColumnType),
                    new DbAssignColumn(ELLELIX_SRVT_SPEAKERS.HwRevision.ColumnName, ELLELIX_SRVT_SPEAKERS.HwRevision.ColumnType));
            AddDataView(netSpeakersInfoPar, NetSpeakersInfoParameter, true,
                    new DbAssignColumn(ELLELIX_SRVT_SPEAKERS_INFO.State.ColumnName, ELLELIX_SRVT_SPEAKERS_INFO.State.ColumnType),
                    new DbAssignColumn(ELLELIX_SRVT_SPEAKERS_INFO.CaptState.ColumnName, ELLELIX_SRVT_SPEAKERS_INFO.CaptState.ColumnType));
            // The scanner view is optional, and IpAddr is the only column assigned for it.
            if (bonjourPar >= 0)
                AddDataView(bonjourPar, BonjourParameter, true, new DbAssignColumn(ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.IpAddr.ColumnName, ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.IpAddr.ColumnType));

            // The list fillers read enums through their own DbAccessor and do not use the views
            // registered above.
            InitializeBitRates();
            InitalizeFrequencies(); 
            InitializeAudioSources();
            InitializeInputGains();
            InitializeAudioCodecs();
            InitializeChannels();
        }
        private void InitializeBitRates()
        {
            // Reads the bit-rate enum from the database and adds each item whose value is not
            // listed in EnumRestrictions, in the order Items returns them.
            DbEnum enumInst = (new DbAccessor()).GetEnumByName(ELLELIX_SRVT_SPEAKERS.CptConPars_BitRate.EnumName);
            foreach(DbEnumItem item in enumInst.Items)
            {
                if (!ELLELIX_SRVT_SPEAKERS.ConParams_BitRate.EnumRestrictions.Contains(item.Value))
                    m_data.Bitrates.Add(new KeyValuePair<string, int>(item.Name, item.Value));
            }
        }

        private void InitalizeFrequencies()
        {
            // Only three sampling rates are offered, each keyed by its enum item name and paired
            // with the number the database enum assigns to it.
            DbEnum timeScaleEnum = (new DbAccessor()).GetEnumByName("ELLELIX_SRV_SAMPLES_PER_SEC");
            m_data.Frequencies.Add(new KeyValuePair<string, int>("FREQ_32000", timeScaleEnum.GetValue("FREQ_32000")));
            m_data.Frequencies.Add(new KeyValuePair<string, int>("FREQ_44100", timeScaleEnum.GetValue("FREQ_44100")));
            m_data.Frequencies.Add(new KeyValuePair<string, int>("FREQ_48000", timeScaleEnum.GetValue("FREQ_48000")));
        }

        private void InitializeAudioSources()
        {
            // Codes 0 and 1 must match the values AudioSource maps to line-in and microphone.
            m_data.AudioSources.Add(new KeyValuePair<int,string>(0, National.GetText("NET_C8033_AUDIO_SOURCE_LINE_IN")));
            m_data.AudioSources.Add(new KeyValuePair<int, string>(1, National.GetText("NET_C8033_AUDIO_SOURCE_EXT_MIC")));
        }

        private void InitializeInputGains()
        {
            // The mute entry at -10000 comes first, then gains from -1200 upward in steps of 75
            // for as long as they stay at or below 5525. The last one added is 5475, since 5550
            // would pass the limit, giving 90 gain entries plus mute. Each label is the value
            // divided by 100, so -1200 shows -12 and -1125 shows -11.25, with the current
            // culture's decimal separator.
            m_data.InputGains.Add(new KeyValuePair<decimal, string>(-10000m, National.GetText("SPKS_PROP_MUTE")));
            for (decimal i = -1200m; i <= 5525m; i += 75m)
            {
                m_data.InputGains.Add(new KeyValuePair<decimal, string>(i, (i / 100).ToString()));
            }
        }

        private void InitializeAudioCodecs()
        {
            // PCM gets a translated label, while MP2 shows its key unchanged.
            m_data.AudioCodecs.Add(new KeyValuePair<string, string>("PCM", National.GetText("NET_C8033_AUDIO_CODEC_PCM")));
            m_data.AudioCodecs.Add(new KeyValuePair<string, string>("MP2", "MP2"));
        }

        private void InitializeChannels()
        {
            m_data.Channels.Add(new KeyValuePair<string, string>("MONO", National.GetText("NET_C8033_AUDIO_CHANNELS_MONO")));
            m_data.Channels.Add(new KeyValuePair<string, string>("STEREO", National.GetText("NET_C8033_AUDIO_CHANNELS_STEREO")));
        }

        /// <summary>
        /// A null event means a full data load, and the first row of each view becomes the new
        /// entity. A non-null event is a single row change, for which only notifications are raised
        /// against the entities already held. In both cases the scanner rows are searched
        /// afterwards.
        /// </summary>
        public override void DbDataChanged(SetDataEvent e)
        {
            if (e == null) //database data arrived, so we have to cache it wherever we need
            {
                ELLELIX_SRVT_SPEAKERS_Entity speaker  = AEntity.CreateFirstEntity<ELLELIX_SRVT_SPEAKERS_Entity>(GetDataView(NetSpeakersParameter));
                ELLELIX_SRVT_SPEAKERS_INFO_Entity speakerInfo = AEntity.CreateFirstEntity<ELLELIX_SRVT_SPEAKERS_INFO_Entity>(GetDataView(NetSpeakersInfoParameter));
                // A null result leaves the previous entity in place rather than clearing it, so
                // the editor keeps showing the last loaded speaker.
                if (speaker != null)
                {
                    m_data.NetSpeaker = speaker;
                }
                if (speakerInfo != null)
                {
                    m_data.NetSpeakerInfo = speakerInfo;
                }
            }
            else
            {
                // Speaker-row events refresh only Name and the revision-derived properties; other
                // fields such as Delay or AudioCodec are not re-announced here.
                if (e.m_Row.Table.TableName == ELLELIX_SRVT_SPEAKERS.TableName)
                {
                    m_data.UpdateName();
                    m_data.UpdateHwRevision();
                }
                else if (e.m_Row.Table.TableName == ELLELIX_SRVT_SPEAKERS_INFO.TableName)
                {
                    // Info-row events of any type other than eData raise nothing.
                    if( e.m_Type == SetDataEventType.eData )
                    {
                        m_data.UpdateState();
                    }
                }

            }
            // Runs after both branches, so the IP address is refreshed on every event, not only on
            // full loads.
            DataView bonjourView = GetDataView(BonjourParameter);
            if (bonjourView != null)
            {
                foreach (DataRowView record in bonjourView)
                {
                    // The first row whose serial text equals SerialNumber exactly, with a
                    // case-sensitive comparison, wins; with no match IPAddress keeps its previous
                    // value.
                    if (record[ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.Serial.ColumnName].ToString() == m_data.SerialNumber)
                    {
                        m_data.IPAddress = NetIpAddress.ToString(record[ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.IpAddr.ColumnName]);
                        break;
                    }
                }
            }
        }
        protected override void Exit()
        {

        }
    }
}
