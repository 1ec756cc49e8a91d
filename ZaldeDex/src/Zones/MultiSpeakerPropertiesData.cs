/*
 * Backs a speaker-properties view with one bindable model that edits either a single speaker or,
 * in multi-select mode, several speakers at once. InitSpeakerData must run after the DataViews and
 * SelectedSpeakerIds are set. It loads the matching speaker and info rows, fills the option
 * collections, and then either copies the first speaker's values into the fields or blanks them.
 * In single mode each editable setter writes straight through to speakerEntity or to the speaker's
 * rows in KeysDv. In multi-select mode setters only count a change, and flags recorded through
 * AddPropertyMask tell ApplyChanges which fields to copy to every selected speaker.
 */
using CommonUtils;
using ZaldeDex.Constants;
using ZaldeDex.Entities;
using static ZaldeDex.Speakers.SpeakerAudio;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using TracePrintGenerated;
using Wrapper;

namespace ZaldeDex.Zones
{
    /// <summary>
    /// Bound controls rely on PropertyChanged. The load methods assign the private fields directly
    /// and then raise one notification per property through UpdateUI. The setters raise their own
    /// notification after each accepted change.
    /// </summary>
    public class MultiSpeakerPropertiesData : INotifyPropertyChanged
    {
        #region Constants

        /// <summary>
        /// Used in two ways. As a speaker's MsgbChannId it means the speaker has no proxy channel.
        /// As both Id and ChannelId of the first Proxies entry it marks the "do not use proxy"
        /// choice. SelectedProxy and ApplyChanges translate between the two meanings.
        /// </summary>
        private const decimal NoProxyChannel = -1;
        
        #endregion
        #region Speaker Property Flags
        /// <summary>
        /// Each member is a distinct bit, so several can be OR'd together in _mask. ApplyChanges
        /// walks Enum.GetValues and tests every member against the mask. Unknown is 0, so (_mask
        /// &amp; Unknown) == Unknown always holds, but the switch has no case for it and nothing
        /// happens.
        /// </summary>
        [Flags]
        public enum SpeakerPropertyFlags
        {
            Unknown                 = 0x00000000,
            AudioParDelay           = 0x00000001,
            AudioParChannels        = 0x00000002,
            AudioParBitRate         = 0x00000004,
            AudioParVolume          = 0x00000008,
            AdvParMulticast         = 0x00000010,
            AdvParAudioChannel      = 0x00000020,
            Proxy                   = 0x00000040,
            MuteSpeakers            = 0x00000080,
            PriorityLogEntry        = 0x00000100,
            PriorityPowerOff        = 0x00000200,
            PriorityRTPStream       = 0x00000400,
            RTPDestAddress          = 0x00000800,
            RTPDestPort             = 0x00001000,
            RTPSourceAddress        = 0x00002000,
            RTPSourcePort           = 0x00004000,
            RTPPowerOff             = 0x00008000,
            RTPRawUDP               = 0x00010000
        }
        #endregion

        /// <summary>
        /// Collects the flags of properties edited in multi-select mode. Zero means nothing is
        /// pending; ApplyChanges returns at once, and RemovePropertyMask resets the change counter.
        /// </summary>
        SpeakerPropertyFlags _mask;

        /// <summary>
        /// Chooses between the two paths. When false, setters write to speakerEntity. When true,
        /// setters only count a change, and InitSpeakerData blanks the fields instead of loading
        /// one speaker.
        /// </summary>
        private bool _multiSelectMode;
        /// <summary>
        /// Counts accepted setter calls and AddPropertyMask calls made in multi-select mode since
        /// the last reset. MultiSelectModeButtonEnabled is true only while it is above zero.
        /// </summary>
        private int _multiSelectModeChangesCounter;

        private string _name;
        private string _assignedConnection;
        private string _sdCardState;
        private string _sdCardSyncState;
        private int _sdCardProgress;
        private string _serialNumber;
        private string _macAddress;
        private decimal _volume;
        private bool _muted;
        private string _powerSupply;
        private string _imped;
        private string _impedLeft;
        private string _impedRight;
        /// <summary>
        /// -1 matches none of the keys SetMaxGain can add to MaxGainEnum, so a bound selector shows
        /// no selection until a listed gain is chosen.
        /// </summary>
        private decimal _maxGain = -1;
        private decimal _soundPathDelay;
        private string _freq;
        private string _bits;
        private string _channel;
        private string _bitRate;
        private bool _isC80033;
        private bool _isAudioSource;
        private bool _multicast;
        private bool _remoteControler;
        private bool _telnet;
        private bool _rele;
        private decimal _audioChannel;
        private string _buttonMode;
        private bool _isMonoMode;
        /// <summary>
        /// Keyed by the speaker id after it is truncated to int in InitSpeakerRows. An id is
        /// present only when the id exists in both SpeakersDV and SpeakersInfoDv, so this
        /// dictionary and the info dictionary always hold the same keys.
        /// </summary>
        private Dictionary<decimal, ELLELIX_SRVT_SPEAKERS_Entity> _selectedSpeakerRows;
        private Dictionary<decimal, ELLELIX_SRVT_SPEAKERS_INFO_Entity> _selectedSpeakerInfoRows;
        /// <summary>
        /// Target of every single-mode setter write. Set to the first selected speaker by
        /// InitSpeakerProps and replaced by UpdateSpeaker. ApplyChanges declares a local of the
        /// same name, so this field is not touched there.
        /// </summary>
        private ELLELIX_SRVT_SPEAKERS_Entity speakerEntity;
        private ELLELIX_SRVT_SPEAKERS_INFO_Entity speakerInfoEntity;
        /// <summary>
        /// Backing field for SelectedProxy. Single-mode writes to the speaker go through the
        /// property, not through this field.
        /// </summary>
        private ZaldeDex.Zones.DestsProperties.ProxyData m_selectedProxy;
        // проверка возможности смены прокси текущей колонки/колонок и сообщение с причиной
        private bool m_proxySelectionEnabled = true;
        private string m_proxySelectionStatus = string.Empty;

        private decimal _priorityPowerOff;
        private decimal _priorityRTPStream;
        private string _rtpSourceAddress;
        private decimal _rtpSourcePort;
        private string _rtpDestAddress;
        private decimal _rtpDestPort;
        /// <summary>
        /// Default dropout timeout. InitSpeakerProps replaces it with the stored value, and
        /// ResetSpeakerProps leaves it as it is.
        /// </summary>
        private decimal _rtpPowerOff = 0x1F4;
        private bool _rtpRawUDP;
        private string _onInputAction;
        private decimal _priorityLogEntry;
        private decimal _session;
        private decimal _httpDestination;
        private decimal _turnOffAfter;

        /// <summary>
        /// InitializeMembers runs first so every collection exists before a view binds to it.
        /// Proxies is created here and only filled later by InitializeProxies.
        /// </summary>
        public MultiSpeakerPropertiesData()
        {
            InitializeMembers();
            Proxies = new System.Collections.ObjectModel.ObservableCollection<ZaldeDex.Zones.DestsProperties.ProxyData>();
        }

        /// <summary>
        /// Creates the empty option collections. Sessions and HttpDestinations each start with one
        /// entry of Id 0 labelled with the localized "none" text. UpdateSessions and
        /// UpdateHttpDestinations skip Id 0, so that entry is never renamed or removed.
        /// </summary>
        private void InitializeMembers()
        {
            _selectedSpeakerRows = new Dictionary<decimal, ELLELIX_SRVT_SPEAKERS_Entity>();
            _selectedSpeakerInfoRows = new Dictionary<decimal, ELLELIX_SRVT_SPEAKERS_INFO_Entity>();
            BitRateEnum = new System.Collections.ObjectModel.ObservableCollection<KeyValuePair<string, int>>();
            ChannelsEnum = new System.Collections.ObjectModel.ObservableCollection<KeyValuePair<string, int>>();
            MaxGainEnum = new System.Collections.ObjectModel.ObservableCollection<KeyValuePair<decimal, string>>();
            FreqEnum = new System.Collections.ObjectModel.ObservableCollection<KeyValuePair<string, int>>();
            BitsEnum = new System.Collections.ObjectModel.ObservableCollection<KeyValuePair<string, int>>();
            ButtonModeEnum = new System.Collections.ObjectModel.ObservableCollection<KeyValuePair<string, string>>();
            Sessions = new System.Collections.ObjectModel.ObservableCollection<ZaldeDex.Zones.DestsProperties.ProxyData>();
            HttpDestinations = new System.Collections.ObjectModel.ObservableCollection<ZaldeDex.Zones.DestsProperties.ProxyData>();
            OnInputActions = new System.Collections.ObjectModel.ObservableCollection<KeyValuePair<string, string>>();
            HttpDestinations.Add(new ZaldeDex.Zones.DestsProperties.ProxyData(0M, National.GetText("COMMON_NONE"), 0M));
            Sessions.Add(new ZaldeDex.Zones.DestsProperties.ProxyData(0M, National.GetText("COMMON_NONE"), 0M));
        }

        /// <summary>
        /// Order matters. The rows must be loaded before CheckForHwVer reads the first one.
        /// _isMonoMode must be known before ChannelsEnum is filled. Proxies must be filled before
        /// InitSpeakerProps calls SetSpeakerProxy, which picks its selection from Proxies. In
        /// single mode at least one selected id must be found in both views, or First() in
        /// InitSpeakerProps throws.
        /// </summary>
        public void InitSpeakerData()
        {
            InitSpeakerRows();
            CheckForHwVer();

            DbAccessor dbAccessor = new DbAccessor();

            // Frequency and bit depth each offer one fixed option. The backing field is set
            // directly, so nothing is written to an entity and no change is counted.
            FreqEnum.Clear();
            FreqEnum.Add(new KeyValuePair<string, int>("FREQ_44100", 44100));
            _freq = FreqEnum[0].Key;

            BitsEnum.Clear();
            BitsEnum.Add(new KeyValuePair<string, int>("BITS_16", 16));
            _bits = BitsEnum[0].Key;

            // Only the bit rates read from the database enum pass this filter. Every value below
            // 32 and the exact values 40 and 144 are skipped. For example 32 and 128 are added,
            // while 24, 40 and 144 are not.
            DbEnum audioBitRate = dbAccessor.GetEnumByName("ELLELIX_SRV_BIT_RATE");
            BitRateEnum.Clear();
            audioBitRate.Items.ForEach(item =>
            {
                if (item.Value < 32 || item.Value == 40 || item.Value == 144)
                    return;
                BitRateEnum.Add(new KeyValuePair<string, int>(item.Name, item.Value));
            });

            // Stereo is offered only when the first speaker is not mono-only hardware, and it is
            // added before mono so it comes first. A name missing from the database enum is simply
            // left out. A mono-only speaker therefore sees just MONO.
            DbEnum audioChannels = dbAccessor.GetEnumByName("ELLELIX_SRV_CHANNELS");
            ChannelsEnum.Clear();
            if (!_isMonoMode)
            {
                DbEnumItem stereoItem = audioChannels.Items.FirstOrDefault(ch => ch.Name == "STEREO");
                if (stereoItem != null)
                    ChannelsEnum.Add(new KeyValuePair<string, int>(stereoItem.Name, stereoItem.Value));
            }
            DbEnumItem monoItem = audioChannels.Items.FirstOrDefault(ch => ch.Name == "MONO");
            if (monoItem != null)
                ChannelsEnum.Add(new KeyValuePair<string, int>(monoItem.Name, monoItem.Value));

            // These keys are the exact values that GetButtonMode returns and SetButtonMode expands
            // into key actions. Only the display text is localized.
            ButtonModeEnum.Clear();
            ButtonModeEnum.Add(new KeyValuePair<string, string>("NONE", National.GetText("SPKS_PROP_BTNMODE_ENUM_INACTIVE")));
            ButtonModeEnum.Add(new KeyValuePair<string, string>("CHANNEL", National.GetText("SPKS_PROP_BTNMODE_ENUM_CHANNEL")));
            ButtonModeEnum.Add(new KeyValuePair<string, string>("VOLUME", National.GetText("SPKS_PROP_BTNMODE_ENUM_VOLUME")));
            // These keys are the Action strings stored in the speaker's key-2 row. SetLogicInput,
            // the OnInputAction setter and the Is*Enabled properties test for them.
            OnInputActions.Clear();
            OnInputActions.Add(new KeyValuePair<string, string>("NONE", National.GetText("SPKS_ON_INPUT_NONE")));
            OnInputActions.Add(new KeyValuePair<string, string>("ENABLE_SESSION", National.GetText("SPKS_ON_INPUT_ENABLE_SESSION")));
            OnInputActions.Add(new KeyValuePair<string, string>("DISABLE_SESSION", National.GetText("SPKS_ON_INPUT_DISABLE_SESSION")));
            OnInputActions.Add(new KeyValuePair<string, string>("TOGGLE_SESSION", National.GetText("SPKS_ON_INPUT_TOGGLE_SESSION")));
            OnInputActions.Add(new KeyValuePair<string, string>("HTTP_CMD", National.GetText("SPKS_ON_INPUT_HTTP_CMD")));
            OnInputActions.Add(new KeyValuePair<string, string>("SD_PLAY", National.GetText("OFFLINE_ACTION_TYPE_ON_SD_PLAY")));


            InitializeProxies();
            UpdateHttpDestinations();
            UpdateSessions();

            // The single path copies the first speaker into the fields. The multi path clears the
            // fields so that no one speaker's value appears to apply to all.
            if (!_multiSelectMode)
                InitSpeakerProps();
            else
                ResetSpeakerProps();
        }

        /// <summary>
        /// Sorting by SpeakerId is what makes Find look up rows by id. Each selected id is
        /// truncated to int, so 12.7 looks up 12. An id missing from either view is silently
        /// skipped. A duplicate id in SelectedSpeakerIds would make Dictionary.Add throw, because
        /// both dictionaries use the id as key.
        /// </summary>
        private void InitSpeakerRows()
        {
            SpeakersDV.Sort = "SpeakerId ASC";
            SpeakersInfoDv.Sort = "SpeakerId ASC";
            _selectedSpeakerRows.Clear();
            _selectedSpeakerInfoRows.Clear();
            foreach (decimal tmpSpeaker in SelectedSpeakerIds)
            {
                int id = (int) tmpSpeaker;
                int indexSpeaker = SpeakersDV.Find(id);
                int indexSpeakerInfo = SpeakersInfoDv.Find(id);
                if (indexSpeaker > -1 && indexSpeakerInfo > -1)
                {
                    _selectedSpeakerRows.Add(id, new ELLELIX_SRVT_SPEAKERS_Entity(SpeakersDV[indexSpeaker].Row));
                    _selectedSpeakerInfoRows.Add(id, new ELLELIX_SRVT_SPEAKERS_INFO_Entity(SpeakersInfoDv[indexSpeakerInfo].Row));
                }
            }
        }

        /// <summary>
        /// Reads the first entry the dictionary enumerates. On an empty selection FirstOrDefault
        /// yields a pair with a null Value, so both results fall back to false. Mono-only mode
        /// covers hardware revisions Q and R. The C80033 check compares the DevType string with the
        /// enum member's name.
        /// </summary>
        private void CheckForHwVer()
        {
            var first = _selectedSpeakerRows.FirstOrDefault();
            _isMonoMode = first.Value != null && 
                          (first.Value.HwRevision == ELLELIX_E_DEV_HW_REVISION.ELLELIX_E_DEV_HW_REV_Q || first.Value.HwRevision == ELLELIX_E_DEV_HW_REVISION.ELLELIX_E_DEV_HW_REV_R);
            SetC80033(first.Value != null && first.Value.DevType == ELLELIX_E_DEV_TYPE.ELLELIX_E_DT_C80033.ToString());
        }

        /// <summary>
        /// Copies the first selected speaker into the backing fields without going through the
        /// setters, so no change is counted and nothing is written back, apart from the clamps
        /// below. Throws InvalidOperationException if the dictionaries are empty.
        /// </summary>
        private void InitSpeakerProps()
        {
            speakerEntity = _selectedSpeakerRows.First().Value;
            speakerInfoEntity = _selectedSpeakerInfoRows.First().Value;
            _name = speakerEntity.Name;
            _assignedConnection = GetAssignedConnection(speakerEntity.SpeakerId);
            // The localization key is the prefix with the raw state value appended. A state that
            // has no text entry gets whatever National.GetText returns for an unknown key.
            _sdCardState = National.GetText("SPKS_PROP_DETECTED_PARAMS_SD_CARD_STATE_" + speakerInfoEntity.SdCardState);
            _sdCardSyncState = National.GetText("SPKS_PROP_SYNC_" + speakerInfoEntity.SdSyncState);
            _sdCardProgress = speakerInfoEntity.SynchronizationProgress;
            _serialNumber = speakerEntity.SerialNumber;
            _macAddress = speakerEntity.MAC;
            _volume = speakerEntity.Volume;
            _muted = speakerEntity.Muted;
            _powerSupply = National.GetText("SPKS_PROP_DETECTED_PARAMS_POWER_" + speakerInfoEntity.PowerSupply);
            // The delay is clamped into 40..10000 and written back to the entity itself, so a
            // stored 25 becomes 40 and 12000 becomes 10000 before the field is set.
            if (speakerEntity.Delay < 40)
                speakerEntity.Delay = 40;
            if (speakerEntity.Delay > 10000)
                speakerEntity.Delay = 10000;
            _soundPathDelay = speakerEntity.Delay;
            SetImped(speakerInfoEntity.ImpLeft, speakerInfoEntity.ImpRight);
            SetMaxGain(speakerEntity.MaxGain, speakerInfoEntity.MaxAvailGain);
            _channel = speakerEntity.Channel;
            // A MONO channel always forces BridgedFlag on. This matches the Channel setter and
            // ApplyChanges, where BridgedFlag follows whether the channel is mono.
            if (speakerEntity.Channel.ToUpper() == "MONO" && !speakerEntity.BridgedFlag)
            {
                speakerEntity.BridgedFlag = true;
            }
            _bitRate = speakerEntity.BitRate;
            _isAudioSource = speakerEntity.AudioSource;
            _multicast = speakerEntity.MulticastFlag;
            _remoteControler = GetRemoteControllerState(speakerEntity.SpeakerId);
            _telnet = speakerEntity.TelnetFlag;
            _rele = speakerEntity.ReleFlag;
            _audioChannel = speakerEntity.AudioChannel;
            _buttonMode = GetButtonMode(speakerEntity.SpeakerId);
            _isAudioSource = speakerEntity.AudioSource;
            _priorityPowerOff = speakerEntity.SdOfflinePriority;
            _priorityRTPStream = speakerEntity.RtpStreamPriority;
            _rtpDestAddress = speakerEntity.RtpStreamDstIpAddr;
            _rtpDestPort = speakerEntity.RtpStreamDstPort;
            _rtpSourceAddress = speakerEntity.RtpStreamSrcIpAddr;
            _rtpSourcePort = speakerEntity.RtpStreamSrcPort;
            _rtpPowerOff = speakerEntity.RtpStreamDropoutTout;
            _rtpRawUDP = speakerEntity.RtpStreamRawUdp;
            // Key 2 of the speaker holds the input action. The two-column sort is required for the
            // composite Find on (DeviceId, KeyId). Without a key-2 row the input fields keep their
            // previous values.
            KeysDv.Sort = "DeviceId, KeyId";
            int keyIndex = KeysDv.Find(new object[] { speakerEntity.SpeakerId, 2 });
            if (keyIndex > -1)
            {
                DataRow keyId = KeysDv[keyIndex].Row;
                _onInputAction = keyId["Action"].ToString();
                SetLogicInput(keyId);
            }
            // The proxy selection is resolved after the fields are loaded. UpdateUI comes last so
            // every bound property refreshes once.
            SetSpeakerProxy();
            UpdateUI();
        }

        /// <summary>
        /// Returns true when the speaker has no proxy channel. Otherwise it returns true only when
        /// exactly one joined row has the speaker's channel id, a TCPSRV link type and an app of
        /// SPEAKER configuration. A channel id that matches no such row gives false.
        /// </summary>
        private bool IsSpeakerInActiveMode(ELLELIX_SRVT_SPEAKERS_Entity speaker,
            List<MSGBT_CHAN_Entity> channels,
            List<MSGBT_APP_Entity> apps)
        {
            if (speaker.MsgbChannId == NoProxyChannel)
            {
                return true;
            }

            return (from channel in channels
                    join app in apps on channel.AppId equals app.HeadId
                    where channel.Id == speaker.MsgbChannId && 
                    channel.Cfg_LLType == MSGBT_CHAN.Cfg_LLType.ValueType.TCPSRV &&
                    app.ConfigurationType == MSGBT_APP.Cfg_Type.ValueType.SPEAKER
                    select channel).Count() == 1;
        }

        /// <summary>
        /// Проверяет, работают ли все колонки с одного прокси
        /// </summary>
        /// <param name="speakers">список всех колонок</param>
        /// <param name="channels">список всех каналов</param>
        /// <param name="apps">список всех приложений</param>
        /// <returns>true, если спикеры активны (работают через прокси), false - для активного спикера не сконфигурирован прокси</returns>
        private bool IsSpeakerInActiveMode(List<ELLELIX_SRVT_SPEAKERS_Entity> speakers, 
                                   List<MSGBT_CHAN_Entity> channels, 
                                   List<MSGBT_APP_Entity> apps)
        {
            // The speakers with a real channel id give the expected count. The join below counts
            // the speakers whose channel is TCPSRV and belongs to a SPEAKER app. Example: three
            // speakers, one without a proxy and two on qualifying channels, gives 2 == 2 and true.
            // If one of the two sits on a non-TCPSRV channel, 1 != 2 and the result is false. A
            // selection where no speaker has a proxy gives 0 == 0.
            List<ELLELIX_SRVT_SPEAKERS_Entity> activeSpeakers = (from speaker in speakers
                                                              where speaker.MsgbChannId != NoProxyChannel
                                                              select speaker).ToList();
            return (from speaker in speakers
                    join channel in channels on speaker.MsgbChannId equals channel.Id
                    join app in apps on channel.AppId equals app.HeadId
                    where channel.Cfg_LLType == MSGBT_CHAN.Cfg_LLType.ValueType.TCPSRV &&
                    app.ConfigurationType == MSGBT_APP.Cfg_Type.ValueType.SPEAKER
                    select channel).Count() == activeSpeakers.Count;
        }

        /// <summary>
        /// Lists every TCPSRV channel that has a proxy and at least one app, paired with that
        /// proxy's row. Unlike the active-mode checks, it does not filter on app type. A proxy
        /// reached through several channels appears once per channel.
        /// </summary>
        private List<KeyValuePair<MSGBT_CHAN_Entity, ELLELIX_SRVT_PROXIES_Entity>> GetAvailableProxies(List<MSGBT_CHAN_Entity> channels, 
                                                                                                    List<MSGBT_APP_Entity> apps,
                                                                                                    List<ELLELIX_SRVT_PROXIES_Entity> proxies)
        {
            var elements = from channel in channels
                                            join app in apps on channel.AppId equals app.HeadId
                                            join proxy in proxies on channel.ProxyId equals proxy.ProxyId
                                            where channel.ProxyId != NoProxyChannel &&
                                                  channel.Cfg_LLType == MSGBT_CHAN.Cfg_LLType.ValueType.TCPSRV
                                            select new { Channel = channel, Proxy = proxy };

            List<KeyValuePair<MSGBT_CHAN_Entity, ELLELIX_SRVT_PROXIES_Entity>> result = new List<KeyValuePair<MSGBT_CHAN_Entity, ELLELIX_SRVT_PROXIES_Entity>>();
            elements.ToList().ForEach(item => result.Add(new KeyValuePair<MSGBT_CHAN_Entity, ELLELIX_SRVT_PROXIES_Entity>(item.Channel, item.Proxy)));
            return result;
        }

        /// <summary>
        /// Returns the proxy row behind the speaker's own channel when that channel is TCPSRV and
        /// belongs to a SPEAKER app. Returns null when the speaker has no proxy channel or no row
        /// qualifies.
        /// </summary>
        private ELLELIX_SRVT_PROXIES_Entity GetSelectedProxy(ELLELIX_SRVT_SPEAKERS_Entity speaker,
                                                          List<MSGBT_CHAN_Entity> channels, 
                                                          List<MSGBT_APP_Entity> apps,
                                                          List<ELLELIX_SRVT_PROXIES_Entity> proxies)
        {
            return (from i in ((from channel in channels
                                join app in apps on channel.AppId equals app.HeadId
                                join proxy in proxies on channel.ProxyId equals proxy.ProxyId
                                where channel.Id == speaker.MsgbChannId &&
                                      channel.Cfg_LLType == MSGBT_CHAN.Cfg_LLType.ValueType.TCPSRV &&
                                      app.ConfigurationType == MSGBT_APP.Cfg_Type.ValueType.SPEAKER
                                select new { Channel = channel, Proxy = proxy }))
                    select i.Proxy).FirstOrDefault();
        }

        /// <summary>
        /// Заполнение коллекции прокси
        /// </summary>
        private void InitializeProxies()
        {
            // The discarded First() call throws on an empty selection. The empty catch then
            // swallows it before Proxies.Clear runs, so the list keeps its previous contents. The
            // same catch also swallows any failure while building the entity lists.
            try
            {
                _ = _selectedSpeakerRows.First().Value;
                List<MSGBT_CHAN_Entity> channels = AEntity.CreateEntities<MSGBT_CHAN_Entity>(ChannelsDv);
                List<MSGBT_APP_Entity> apps = AEntity.CreateEntities<MSGBT_APP_Entity>(AppView);
                List<ELLELIX_SRVT_PROXIES_Entity> proxies = AEntity.CreateEntities<ELLELIX_SRVT_PROXIES_Entity>(ProxiesView);
                List<KeyValuePair<MSGBT_CHAN_Entity, ELLELIX_SRVT_PROXIES_Entity>> availableProxies = GetAvailableProxies(channels, apps, proxies);

                Proxies.Clear();
                // добавляем прокси, который не выбран
                Proxies.Add(new ZaldeDex.Zones.DestsProperties.ProxyData(NoProxyChannel, National.GetText("ZONES_DO_NOT_USE_PROXY"), NoProxyChannel));
                // заполняем прокси из проектного дерева
                foreach (KeyValuePair<MSGBT_CHAN_Entity, ELLELIX_SRVT_PROXIES_Entity> item in availableProxies)
                {
                    // Each entry carries the proxy id for display and matching, and the channel id
                    // that is written to MsgbChannId when the entry is chosen.
                    ZaldeDex.Zones.DestsProperties.ProxyData proxyItem = new ZaldeDex.Zones.DestsProperties.ProxyData(item.Value.ProxyId, item.Value.Name, item.Key.Id);
                    Proxies.Add(proxyItem);
                }
            }
            catch {}
        }

        /// <summary>
        /// Works on the first selected speaker only. When the speaker qualifies, the assignment
        /// goes through the SelectedProxy setter, so in single mode it also writes the entry's
        /// ChannelId back to speakerEntity.MsgbChannId unless IsChangingFromDB is set. A matched
        /// proxy that is not in Proxies yields a null selection. Any exception is swallowed.
        /// </summary>
        private void SetSpeakerProxy()
        {
            try
            {
                ELLELIX_SRVT_SPEAKERS_Entity speaker = _selectedSpeakerRows.First().Value;
                List<MSGBT_CHAN_Entity> channels = AEntity.CreateEntities<MSGBT_CHAN_Entity>(ChannelsDv);
                List<MSGBT_APP_Entity> apps = AEntity.CreateEntities<MSGBT_APP_Entity>(AppView);
                List<ELLELIX_SRVT_PROXIES_Entity> proxies = AEntity.CreateEntities<ELLELIX_SRVT_PROXIES_Entity>(ProxiesView);
                ELLELIX_SRVT_PROXIES_Entity selectedProxy = GetSelectedProxy(speaker, channels, apps, proxies);
                
                // если колонка активна (работает через прокси), то отображаем выбранный прокси в списке
                if (IsSpeakerInActiveMode(speaker, channels, apps))
                {
                    // A speaker with no resolvable proxy gets the first entry, the "do not use
                    // proxy" choice. Otherwise the entry whose Id equals the proxy id is selected.
                    SelectedProxy = selectedProxy == null ? Proxies.First() : Proxies.FirstOrDefault(p => p.Id == selectedProxy.ProxyId);
                    ProxySelectionEnabled = true;
                    ProxySelectionStatus = string.Empty;
                }
                else
                {
                    // иначе блокируем и отображаем причину
                    ProxySelectionEnabled = false;
                    ProxySelectionStatus = National.GetText("ZONES_PROXY_NO_ACTIVE_SPEAKER");
                }
            }
            catch { }
        }

        /// <summary>
        /// устанавливаются общие параметры для колонок (самый общий прокси)
        /// </summary>
        private void SetSpeakersProxy()
        {
            try
            {
                // As in InitializeProxies, First() only forces the catch when nothing is selected.
                // When all selected speakers pass the group check, the list shows the "do not use
                // proxy" entry, because one common proxy is not worked out. The proxy list built
                // on the next lines is not used afterwards.
                _ = _selectedSpeakerRows.First().Value;
                List<MSGBT_CHAN_Entity> channels = AEntity.CreateEntities<MSGBT_CHAN_Entity>(ChannelsDv);
                List<MSGBT_APP_Entity> apps = AEntity.CreateEntities<MSGBT_APP_Entity>(AppView);
                AEntity.CreateEntities<ELLELIX_SRVT_PROXIES_Entity>(ProxiesView);

                // если все колонки работают через прокси, на отображаем выбранный
                // прокси в списке
                if (IsSpeakerInActiveMode(_selectedSpeakerRows.Values.ToList(), channels, apps))
                {
                    SelectedProxy = Proxies.First();
                    ProxySelectionEnabled = true;
                    ProxySelectionStatus = string.Empty;
                }
                else
                {
                    ProxySelectionEnabled = false;
                    ProxySelectionStatus = National.GetText("ZONES_PROXY_NO_ACTIVE_SPEAKERS");
                }
            }
            catch { }
        }

        /// <summary>
        /// Refreshes the model from an updated speaker entity and makes it the new write target.
        /// Only the speaker-table fields are covered here; SD card, power, impedance, max gain,
        /// proxy and RTP address, port and timeout values keep their cached values. The delay is
        /// clamped the same way as in InitSpeakerProps.
        /// </summary>
        internal void UpdateSpeaker(ELLELIX_SRVT_SPEAKERS_Entity speaker)
        {
            speakerEntity = speaker;
            _name = speakerEntity.Name;
            _assignedConnection = GetAssignedConnection(speakerEntity.SpeakerId);
            _serialNumber = speakerEntity.SerialNumber;
            _macAddress = speakerEntity.MAC;
            _volume = speakerEntity.Volume;
            _muted = speakerEntity.Muted;
            if (speakerEntity.Delay < 40)
                speakerEntity.Delay = 40;
            if (speakerEntity.Delay > 10000)
                speakerEntity.Delay = 10000;
            _soundPathDelay = speakerEntity.Delay;
            _channel = speakerEntity.Channel;
            if (speakerEntity.Channel.ToUpper() == "MONO" && !speakerEntity.BridgedFlag)
            {
                speakerEntity.BridgedFlag = true;
            }
            _bitRate = speakerEntity.BitRate;
            _isAudioSource = speakerEntity.AudioSource;
            _multicast = speakerEntity.MulticastFlag;
            _remoteControler = GetRemoteControllerState(speakerEntity.SpeakerId);
            _telnet = speakerEntity.TelnetFlag;
            _rele = speakerEntity.ReleFlag;
            _audioChannel = speakerEntity.AudioChannel;
            _buttonMode = GetButtonMode(speakerEntity.SpeakerId);
            _priorityRTPStream = speakerEntity.RtpStreamPriority;
            _priorityPowerOff = speakerEntity.SdOfflinePriority;
            KeysDv.Sort = "DeviceId, KeyId";
            int keyIndex = KeysDv.Find(new object[] { speakerEntity.SpeakerId, 2 });
            if (keyIndex > -1)
            {
                DataRow keyId = KeysDv[keyIndex].Row;
                // Unlike InitSpeakerProps, this goes through the OnInputAction setter. When the
                // stored action differs from the cached one, the setter's reset rules run against
                // the same key row before SetLogicInput reads its parameters.
                OnInputAction = keyId["Action"].ToString();
                SetLogicInput(keyId);
            }
            UpdateUI();
        }

        /// <summary>
        /// Refreshes only the detected values. It still reads speakerEntity.MaxGain, so it needs
        /// speakerEntity to be set already, by InitSpeakerProps or UpdateSpeaker.
        /// </summary>
        internal void UpdateSpeakerInformation(ELLELIX_SRVT_SPEAKERS_INFO_Entity speakerInfo)
        {
            speakerInfoEntity = speakerInfo;
            _sdCardState = National.GetText("SPKS_PROP_DETECTED_PARAMS_SD_CARD_STATE_" + speakerInfoEntity.SdCardState);
            _sdCardSyncState = National.GetText("SPKS_PROP_SYNC_" + speakerInfoEntity.SdSyncState);
            _sdCardProgress = speakerInfoEntity.SynchronizationProgress;
            _powerSupply = National.GetText("SPKS_PROP_DETECTED_PARAMS_POWER_" + speakerInfoEntity.PowerSupply);
            SetImped(speakerInfoEntity.ImpLeft, speakerInfoEntity.ImpRight);
            SetMaxGain(speakerEntity.MaxGain, speakerInfoEntity.MaxAvailGain);
            UpdateUI();
        }

        /// <summary>
        /// Reads speakerEntity's id, so like UpdateSpeakerInformation it needs a loaded speaker.
        /// </summary>
        internal void UpdateDetectedSpeaker()
        {
            _assignedConnection = GetAssignedConnection(speakerEntity.SpeakerId);
            UpdateUI();
        }

        /// <summary>
        /// Syncs Sessions with SessionsView in two passes: first add new rows and rename existing
        /// ones, then remove entries no row matches. Entries are updated in place, so bound
        /// selections keep their object. The Id 0 "none" entry is skipped in the second pass.
        /// </summary>
        internal void UpdateSessions()
        {
            foreach (DataRowView rowView in SessionsView)
            {
                ZaldeDex.Zones.DestsProperties.ProxyData session = Sessions.FirstOrDefault(x => x.Id == (decimal)rowView.Row["SessionId"]);
                if (session == null)
                    Sessions.Add(new ZaldeDex.Zones.DestsProperties.ProxyData((decimal)rowView.Row["SessionId"], (string)rowView.Row["pName"], 0M));
                else
                    session.Name = (string)rowView.Row["pName"];
            }
            // isExist stays true when no row matches, and then the entry is removed. i-- rechecks
            // the slot the next entry shifts into. Example: entries [0, 5, 7] with only 5 in the
            // view: i=0 is skipped, i=1 is kept, i=2 is removed and i drops to 1, so the loop ends
            // with [0, 5].
            for (int i = 0; i < Sessions.Count; i++)
            {
                ZaldeDex.Zones.DestsProperties.ProxyData proxy = Sessions[i];
                bool isExist = true;
                if (proxy.Id == 0M)
                    continue;
                foreach (DataRowView rowView in SessionsView)
                {
                    if ((decimal)rowView.Row["SessionId"] != proxy.Id)
                        continue;
                    isExist = false;
                    break;
                }
                if (isExist)
                {
                    Sessions.Remove(proxy);
                    i--;
                }
            }
        }

        /// <summary>
        /// Same two-pass sync as UpdateSessions, keyed by HttpDestId. Here a DBNull or non-string
        /// name becomes the empty string instead of failing the cast.
        /// </summary>
        internal void UpdateHttpDestinations()
        {
            foreach (DataRowView rowView in HttpDestsView)
            {
                var destination = HttpDestinations.FirstOrDefault(x => x.Id == (decimal)rowView.Row["HttpDestId"]);
                var name = rowView.Row["pName"] as string;
                if (name == null) name = "";
                if (destination == null)
                    HttpDestinations.Add(new ZaldeDex.Zones.DestsProperties.ProxyData((decimal)rowView.Row["HttpDestId"], name, 0M));
                else
                    destination.Name = name;
            }
            for (int i = 0; i < HttpDestinations.Count; i++)
            {
                var proxy = HttpDestinations[i];
                bool isExist = true;

                if (proxy.Id == 0M)
                    continue;

                foreach (DataRowView rowView in HttpDestsView)
                {
                    if ((decimal)rowView.Row["HttpDestId"] != proxy.Id)
                        continue;
                    isExist = false;
                    break;
                }
                if (isExist)
                {
                    HttpDestinations.Remove(proxy);
                    i--;
                }
            }
        }

        /// <summary>
        /// Re-runs UpdateSpeaker on the current entity so that the key-derived fields (remote
        /// control, button mode, input action and its parameters) reload after the key rows change.
        /// </summary>
        internal void UpdateKeys()
        {
            UpdateSpeaker(speakerEntity);
        }

        /// <summary>
        /// Blanks the per-speaker values for multi-select mode. Null strings make the selectors
        /// show no choice, and ApplyChanges skips a null bit rate or channel. The delay falls to
        /// 40, the clamp's lower bound, and the input action to NONE. Volume, Muted, the priorities
        /// and the RTP values keep their current values. The proxy state comes from the group
        /// check.
        /// </summary>
        private void ResetSpeakerProps()
        {
            _name = null;
            _assignedConnection = null;
            _sdCardState = null;
            _sdCardSyncState = null;
            _sdCardProgress = 0;
            _serialNumber = null;
            _macAddress = null;
            _powerSupply = null;
            _imped = null;
            _impedLeft = null;
            _impedRight = null;
            _maxGain = -1;
            _freq = null;
            _bits = null;
            _channel = null;
            _bitRate = null;
            _soundPathDelay = 40;
            _isAudioSource = false;
            _multicast = false;
            _remoteControler = false;
            _telnet = false;
            _rele = false;
            _audioChannel = 0;
            _buttonMode = null;
            _onInputAction = "NONE";
            ResetLogic();
            SetSpeakersProxy();
            UpdateUI();
        }

        /// <summary>
        /// The gate shared by the editable setters. In multi-select mode it counts one change,
        /// refreshes the button state and returns true, and the caller then skips writing to
        /// speakerEntity. In single mode it returns false.
        /// </summary>
        private bool CheckSetMultiselectMode()
        {
            if (_multiSelectMode)
            {
                _multiSelectModeChangesCounter++;
                NotifyPropertyChanged("MultiSelectModeButtonEnabled");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Called when the mask becomes empty and from the save callback in ApplyChanges, which
        /// disables the multi-select apply button again.
        /// </summary>
        private void ResetMultiselectModeCounter()
        {
            _multiSelectModeChangesCounter = 0;
            NotifyPropertyChanged("MultiSelectModeButtonEnabled");
        }

        /// <summary>
        /// Switching the mode zeroes the change counter. IsC80033 is refreshed because its getter
        /// depends on the mode. The fields are not reloaded here; InitSpeakerData has to run
        /// afterwards to take the matching single or multi path.
        /// </summary>
        public bool MultiSelectMode
        {
            get { return _multiSelectMode; }
            set
            {
                if (value != _multiSelectMode)
                {
                    _multiSelectMode = value;
                    _multiSelectModeChangesCounter = 0;
                    NotifyPropertyChanged("MultiSelectMode");
                    NotifyPropertyChanged("MultiSelectModeButtonEnabled");
                    NotifyPropertyChanged("IsC80033");
                }
            }
        }

        /// <summary>
        /// True only in multi-select mode after at least one counted change. For example, one
        /// Volume edit makes the counter 1 and enables the button.
        /// </summary>
        public bool MultiSelectModeButtonEnabled
        {
            get { return _multiSelectMode && _multiSelectModeChangesCounter > 0; }
        }

        /// <summary>
        /// This class re-sorts these views in place before each Find or FindRows, so their Sort
        /// property does not stay as the caller set it.
        /// </summary>
        public DataView SpeakersDV { get; set; }

        public DataView SpeakersInfoDv { get; set; }

        public DataView DetectedSpeakersDv { get; set; }

        public DataView ChannelsDv { get; set; }

        public DataView KeysDv { get; set; }

        public DataView ProxiesView { get; set; }

        public DataView AppView { get; set; }

        public DataView HttpDestsView { get; set; }

        public DataView SessionsView { get; set; }

        public List<decimal> SelectedSpeakerIds { get; set; }

        /// <summary>
        /// Starts from the localized "none" text. It finds the detected-speaker row for the id,
        /// reads its ChanId, and then looks up that channel's Name. If either lookup misses, the
        /// "none" text is returned. Both views are re-sorted so Find can search by id.
        /// </summary>
        private string GetAssignedConnection(decimal id)
        {
            string connection = National.GetText("SPKS_CONN_PROP_ASSIGNED_CON_NONE");
            DetectedSpeakersDv.Sort = "SpeakerId ASC";
            ChannelsDv.Sort = "Id ASC";
            if (DetectedSpeakersDv.Count > 0)
            {
                if (DetectedSpeakersDv.Find(id) != -1)
                {
                    decimal channelId = (decimal) DetectedSpeakersDv[DetectedSpeakersDv.Find(id)]["ChanId"];
                    if (ChannelsDv.Count > 0)
                        if (ChannelsDv.Find(channelId) != -1)
                            connection = ChannelsDv[ChannelsDv.Find(channelId)]["Name"].ToString();
                }
            }
            return connection;
        }

        /// <summary>
        /// Readings below 222 are shown as the value divided by 10 with one decimal, in the current
        /// culture. Readings of 222 and above are not shown as numbers. When at least one side is
        /// 222 or above, a single Imped text is used and the per-side texts are cleared. Examples:
        /// left 80 with right 222 gives Imped "8.0 Ohm". Left 80 with right 60 gives ImpedLeft "8.0
        /// Ohm" and ImpedRight "6.0 Ohm", and Imped becomes null.
        /// </summary>
        private void SetImped(decimal impedLeft, decimal impedRight)
        {
            if (impedRight >= 222)
            {
                _impedLeft = null;
                _impedRight = null;
                if (impedLeft < 222)
                    _imped = string.Format("{0:0.0} Ohm", impedLeft / 10);
                else
                    _imped = National.GetText("SPKS_PROP_DETECTED_PARAMS_IMPED_STATE");
            }
            if (impedRight < 222 && impedLeft >= 222)
            {
                _impedLeft = null;
                _impedRight = null;
                _imped = string.Format("{0:0.0} Ohm", impedRight / 10);
            }
            if (impedLeft < 222 && impedRight < 222)
            {
                _imped = null;
                if (impedLeft < 222)
                    _impedLeft = string.Format("{0:0.0} Ohm", impedLeft / 10);
                else
                    _impedLeft = National.GetText("SPKS_PROP_DETECTED_PARAMS_IMPED_STATE");
                if (impedRight < 222)
                    _impedRight = string.Format("{0:0.0} Ohm", impedRight / 10);
                else
                    _impedRight = National.GetText("SPKS_PROP_DETECTED_PARAMS_IMPED_STATE");
            }
        }

        /// <summary>
        /// Offers the fixed gain steps from highest to lowest, each only if it does not exceed
        /// maxAvailGain. For example an available gain of 10 gives 10, -15 and -65. The stored gain
        /// is selected only when it is within the limit and equals a listed key; otherwise MaxGain
        /// stays -1. For example a stored 30 with an available 10 gives -1.
        /// </summary>
        private void SetMaxGain(decimal maxGain, decimal maxAvailGain)
        {
            MaxGainEnum.Clear();
            _maxGain = -1;
            if (30 <= maxAvailGain)
                MaxGainEnum.Add(new KeyValuePair<decimal, string>(30, National.GetText(ZaldeDex.Speakers.SpeakerAudio.MaxGain.SPKS_PROP_MAX_GAIN_MAX.ToString())));
            if (10 <= maxAvailGain)
                MaxGainEnum.Add(new KeyValuePair<decimal, string>(10, National.GetText(ZaldeDex.Speakers.SpeakerAudio.MaxGain.SPKS_PROP_MAX_GAIN_NPOE8S4M.ToString())));
            if (-15 <= maxAvailGain)
                MaxGainEnum.Add(new KeyValuePair<decimal, string>(-15, National.GetText(ZaldeDex.Speakers.SpeakerAudio.MaxGain.SPKS_PROP_MAX_GAIN_POE8S4M.ToString())));
            if (-65 <= maxAvailGain)
                MaxGainEnum.Add(new KeyValuePair<decimal, string>(-65, National.GetText(ZaldeDex.Speakers.SpeakerAudio.MaxGain.SPKS_PROP_MAX_GAIN_NAPOE4S.ToString())));
            if (maxGain <= maxAvailGain)
            {
                foreach (var maxGainData in MaxGainEnum)
                {
                    if (maxGain == maxGainData.Key)
                    {
                        _maxGain = maxGainData.Key;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Reads key 0's Action and matches by substring, checking NONE first, then CHANNEL, then
        /// VOLUME. For example "CHANNEL_DOWN" gives "CHANNEL". Returns null when the key row is
        /// missing or no name matches.
        /// </summary>
        private string GetButtonMode(decimal speakerId)
        {
            string mode = null;
            KeysDv.Sort = "DeviceId ASC, KeyId ASC";
            if (KeysDv.Find(new object[] {speakerId, 0}) != -1)
            {
                string modeString = KeysDv[KeysDv.Find(new object[] { speakerId, 0 })]["Action"].ToString();
                if (modeString.IndexOf("NONE") != -1)
                    mode = "NONE";
                else if (modeString.IndexOf("CHANNEL") != -1)
                    mode = "CHANNEL";
                else if (modeString.IndexOf("VOLUME") != -1)
                    mode = "VOLUME";
            }
            return mode;
        }

        /// <summary>
        /// Sorting by DeviceId alone lets FindRows return every key row of the device. Key 0 gets
        /// the mode with "_DOWN" and key 1 gets it with "_UP", so VOLUME becomes VOLUME_DOWN and
        /// VOLUME_UP. NONE is written unchanged to both. The KeyId column must hold decimals for
        /// the casts.
        /// </summary>
        private void SetButtonMode(decimal speakerId, string mode)
        {
            decimal[] keyIds = { 0, 1 };
            KeysDv.Sort = "DeviceId ASC";
            DataRowView[] rows = KeysDv.FindRows(speakerId);
            if (rows.Length > 0)
            {
                foreach (DataRowView row in rows)
                {
                    if (keyIds.Contains((decimal)row["KeyId"]))
                    {
                        if ((decimal)row["KeyId"] == 0M)
                        {
                            row["Action"] = mode == "NONE" ? "NONE" : string.Concat(mode, "_DOWN");
                        }
                        else if ((decimal)row["KeyId"] == 1M)
                        {
                            row["Action"] = mode == "NONE" ? "NONE" : string.Concat(mode, "_UP");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns key 2's Flags_DISABLE value as it is, or false when the device has no key-2 row.
        /// </summary>
        private bool GetRemoteControllerState(decimal speakerId)
        {
            bool state = false;
            KeysDv.Sort = "DeviceId ASC, KeyId ASC";
            if (KeysDv.Find(new object[] { speakerId, 2 }) != -1)
            {
                state = (bool)KeysDv[KeysDv.Find(new object[] { speakerId, 2 })]["Flags_DISABLE"];
            }
            return state;
        }

        /// <summary>
        /// Writes the same flag to every existing row among keys 2 to 7 of the device. Key 2 is
        /// also the row that holds the input action and its parameters.
        /// </summary>
        private void SetRemoteControllerState(decimal speakerId, bool value)
        {
            decimal[] keyIds = {2, 3, 4, 5, 6, 7};
            KeysDv.Sort = "DeviceId ASC";
            DataRowView[] rows = KeysDv.FindRows(speakerId);
            if (rows.Length > 0)
            {
                foreach (DataRowView row in rows)
                {
                    if (keyIds.Contains((decimal)row["KeyId"]))
                    {
                        row["Flags_DISABLE"] = value;
                    }
                }
            }
        }

        /// <summary>
        /// The load methods set the backing fields directly, so this is what makes bound controls
        /// re-read them.
        /// </summary>
        private void UpdateUI()
        {
            NotifyPropertyChanged("Name");
            NotifyPropertyChanged("AssignedConnection");
            NotifyPropertyChanged("SDCardState");
            NotifyPropertyChanged("SDCardSyncState");
            NotifyPropertyChanged("SDCardProgress");
            NotifyPropertyChanged("SerialNumber");
            NotifyPropertyChanged("MacAddress");
            NotifyPropertyChanged("Volume");
            NotifyPropertyChanged("Muted");
            NotifyPropertyChanged("PowerSupply");
            NotifyPropertyChanged("Imped");
            NotifyPropertyChanged("ImpedLeft");
            NotifyPropertyChanged("ImpedRight");
            NotifyPropertyChanged("MaxGain");
            NotifyPropertyChanged("SoundPathDelay");
            NotifyPropertyChanged("Freq");
            NotifyPropertyChanged("Bits");
            NotifyPropertyChanged("Channel");
            NotifyPropertyChanged("BitRate");
            NotifyPropertyChanged("Multicast");
            NotifyPropertyChanged("RemoteControler");
            NotifyPropertyChanged("Telnet");
            NotifyPropertyChanged("Rele");
            NotifyPropertyChanged("AudioChannel");
            NotifyPropertyChanged("ButtonMode");
            NotifyPropertyChanged("IsAudioSource");
            NotifyPropertyChanged("IsC8033");
            NotifyPropertyChanged("PriorityPowerOff");
            NotifyPropertyChanged("PriorityRTPStream");
            NotifyPropertyChanged("RtpSourceAddress");
            NotifyPropertyChanged("RtpSourcePort");
            NotifyPropertyChanged("RtpDestAddress");
            NotifyPropertyChanged("RtpDestPort");
            NotifyPropertyChanged("RtpPowerOff");
            NotifyPropertyChanged("RtpRawUDP");
            NotifyPropertyChanged("OnInputAction");
            NotifyPropertyChanged("IsSessionEnabled");
            NotifyPropertyChanged("IsTurnOffAfterEnabled");
            NotifyPropertyChanged("IsHttpEnabled");
            NotifyPropertyChanged("IsSdPlayEnabled");
            NotifyPropertyChanged("Session");
            NotifyPropertyChanged("HttpDestination");
            NotifyPropertyChanged("PriorityLogEntry");
            NotifyPropertyChanged("TurnOffAfter");
        }

        /// <summary>
        /// Records which properties ApplyChanges must copy. Calling this in multi-select mode also
        /// counts a change, which enables the apply button.
        /// </summary>
        internal void AddPropertyMask(SpeakerPropertyFlags changedProp)
        {
            _mask |= changedProp;
            CheckSetMultiselectMode();
        }

        /// <summary>
        /// Clears only the given bits. For example, with a mask of AudioParVolume | MuteSpeakers,
        /// removing AudioParVolume leaves MuteSpeakers pending, and the counter is kept. Only an
        /// empty mask resets the counter.
        /// </summary>
        internal void RemovePropertyMask(SpeakerPropertyFlags changedProp)
        {
            _mask &= ~changedProp;
            if (_mask == 0)
                ResetMultiselectModeCounter();
        }

        /// <summary>
        /// Copies every masked field to every selected speaker and then calls DbMain.CheckSaved.
        /// Properties whose setters write only in single mode and have no flag here, such as Name,
        /// MaxGain, Telnet, Rele or ButtonMode, are not copied.
        /// </summary>
        internal void ApplyChanges()
        {
            if (_mask == 0)
                return;

            // The loop runs over a copy of the dictionary's values.
            foreach (var selectedSpeakerRow in new List<ELLELIX_SRVT_SPEAKERS_Entity>(_selectedSpeakerRows.Values))
            {
                // This local shadows the field, so every case below writes to the speaker of the
                // current iteration.
                ELLELIX_SRVT_SPEAKERS_Entity speakerEntity = selectedSpeakerRow;
                foreach (var propFlag in Enum.GetValues(typeof(SpeakerPropertyFlags)))
                {
                    var prop = (SpeakerPropertyFlags)propFlag;
                    if ((_mask & prop) == prop)
                    {
                        switch (prop)
                        {
                            case SpeakerPropertyFlags.AudioParBitRate:
                                // Here continue moves on to the next flag in the inner loop. A
                                // null bit rate or channel, left by ResetSpeakerProps, means no
                                // value was chosen, so that flag is skipped for every speaker.
                                if (_bitRate == null)
                                    continue;
                                speakerEntity.BitRate = _bitRate;
                                break;
                            case SpeakerPropertyFlags.AudioParDelay:
                                speakerEntity.Delay = _soundPathDelay;
                                break;
                            case SpeakerPropertyFlags.AudioParChannels:
                                if (_channel == null)
                                    continue;
                                speakerEntity.Channel = _channel;
                                // The bridged flag follows the new channel, the same rule as the
                                // single-mode Channel setter.
                                speakerEntity.BridgedFlag = _channel.ToUpper() == "MONO";
                                break;
                            case SpeakerPropertyFlags.AudioParVolume:
                                speakerEntity.Volume = _volume;
                                break;
                            case SpeakerPropertyFlags.AdvParMulticast:
                                speakerEntity.MulticastFlag = _multicast;
                                break;
                            case SpeakerPropertyFlags.AdvParAudioChannel:
                                speakerEntity.AudioChannel = _audioChannel;
                                break;
                            case SpeakerPropertyFlags.Proxy:
                                // A "do not use proxy" choice writes -1. Any other entry writes
                                // the channel id it carries. SelectedProxy must be non-null when
                                // this flag is set.
                                speakerEntity.MsgbChannId = SelectedProxy.Id != NoProxyChannel ? SelectedProxy.ChannelId : NoProxyChannel;
                                break;
                            case SpeakerPropertyFlags.MuteSpeakers:
                                speakerEntity.Muted = _muted;
                                break;
                            case SpeakerPropertyFlags.PriorityLogEntry:
                                // Searches the whole key table, not the sorted view, for the
                                // speaker's key-2 row. First throws if a selected speaker has no
                                // such row. The writes match the PriorityLogEntry setter: a
                                // positive priority enables SD_PLAY with Par1 1 and Par2 set to
                                // the priority, and zero or less disables the key with NONE and
                                // zeroed parameters.
                                DataRow row = KeysDv.Table.Rows.Cast<DataRow>().First(x => ((decimal)x[ELLELIX_SRVT_KEYS.DeviceId.ColumnName] == speakerEntity.SpeakerId)
                                                                                        && ((decimal)x[ELLELIX_SRVT_KEYS.KeyId.ColumnName] == 2M));
                                if (_priorityLogEntry > 0)
                                {
                                    row[ELLELIX_SRVT_KEYS.Flags_DISABLE.ColumnName] = false;
                                    row[ELLELIX_SRVT_KEYS.Action.ColumnName] = "SD_PLAY";
                                    row[ELLELIX_SRVT_KEYS.Par1.ColumnName] = 1;
                                    row[ELLELIX_SRVT_KEYS.Par2.ColumnName] = _priorityLogEntry;
                                }
                                else
                                {
                                    row[ELLELIX_SRVT_KEYS.Flags_DISABLE.ColumnName] = true;
                                    row[ELLELIX_SRVT_KEYS.Action.ColumnName] = "NONE";
                                    row[ELLELIX_SRVT_KEYS.Par1.ColumnName] = 0;
                                    row[ELLELIX_SRVT_KEYS.Par2.ColumnName] = 0;
                                }
                                break;
                            case SpeakerPropertyFlags.PriorityPowerOff:
                                // The same rule as the PriorityPowerOff setter. A positive
                                // priority enables offline playback with playlist USER_0; zero or
                                // less disables it, zeroes the priority and sets the OFFLINE
                                // playlist.
                                if (_priorityPowerOff > 0)
                                {
                                    speakerEntity.SdOfflineEnable = true;
                                    speakerEntity.SdOfflinePriority = _priorityPowerOff;
                                    speakerEntity.SdOfflinePlaylist = "USER_0";
                                }
                                else
                                {
                                    speakerEntity.SdOfflineEnable = false;
                                    speakerEntity.SdOfflinePriority = 0;
                                    speakerEntity.SdOfflinePlaylist = "OFFLINE";
                                }
                                break;
                            case SpeakerPropertyFlags.PriorityRTPStream:
                                // A positive priority enables the RTP stream at that priority.
                                // Zero or less disables it and stores 0.
                                if (_priorityRTPStream > 0)
                                {
                                    speakerEntity.RtpStreamEnable = true;
                                    speakerEntity.RtpStreamPriority = _priorityRTPStream;
                                }
                                else
                                {
                                    speakerEntity.RtpStreamEnable = false;
                                    speakerEntity.RtpStreamPriority = 0;
                                }
                                break;
                            case SpeakerPropertyFlags.RTPDestAddress:
                                speakerEntity.RtpStreamDstIpAddr = _rtpDestAddress;
                                break;
                            case SpeakerPropertyFlags.RTPDestPort:
                                speakerEntity.RtpStreamDstPort = _rtpDestPort;
                                break;
                            case SpeakerPropertyFlags.RTPSourceAddress:
                                speakerEntity.RtpStreamSrcIpAddr = _rtpSourceAddress;
                                break;
                            case SpeakerPropertyFlags.RTPSourcePort:
                                speakerEntity.RtpStreamSrcPort = _rtpSourcePort;
                                break;
                            case SpeakerPropertyFlags.RTPPowerOff:
                                speakerEntity.RtpStreamDropoutTout = _rtpPowerOff;
                                break;
                            case SpeakerPropertyFlags.RTPRawUDP:
                                speakerEntity.RtpStreamRawUdp = _rtpRawUDP;
                                break;
                        }
                    }
                }
            }
            // The callback given to DbMain.CheckSaved resets the change counter, which disables
            // the apply button again.
            DbMain.CheckSaved(false, false, a => ResetMultiselectModeCounter());
        }

        /// <summary>
        /// Only sets ResetFlag on each selected speaker entity; any device action depends on that
        /// flag being saved and read elsewhere.
        /// </summary>
        internal void ResetSpeakers()
        {
            foreach (ELLELIX_SRVT_SPEAKERS_Entity speakerEntry in _selectedSpeakerRows.Values)
            {
                speakerEntry.ResetFlag = true;
            }
        }

        /// <summary>
        /// Unlike the other commands, this flags only speakerEntity, not every selected speaker.
        /// </summary>
        internal void BlinkSpeaker()
        {
            speakerEntity.BlinkFlag = true;
        }

        internal void SyncSDCards()
        {
            foreach (ELLELIX_SRVT_SPEAKERS_Entity speakerEntry in _selectedSpeakerRows.Values)
            {
                speakerEntry.SyncSDCardFlag = true;
            }
        }

        internal void FormatSDCards()
        {
            foreach (ELLELIX_SRVT_SPEAKERS_Entity speakerEntry in _selectedSpeakerRows.Values)
            {
                speakerEntry.FormatSDCardFlag = true;
            }
        }

        /// <summary>
        /// This is the pattern of the editable setters. The field and the notification always
        /// change. The entity is written only in single mode, because CheckSetMultiselectMode
        /// returns true in multi-select mode. Multi-select edits reach the speakers only through
        /// ApplyChanges.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (value != _name)
                {
                    _name = value;
                    if (!CheckSetMultiselectMode())
                    {
                        speakerEntity.Name = value;
                    }
                    NotifyPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Display-only values: the setters update the cached text and notify, and never write to
        /// an entity. Data changes arrive through the load and update methods instead.
        /// </summary>
        public string AssignedConnection
        {
            get { return _assignedConnection; }
            set
            {
                // Not for set
                if (value != _assignedConnection)
                {
                    _assignedConnection = value;
                    NotifyPropertyChanged("AssignedConnection");
                }
            }
        }

        public string SDCardState
        {
            get { return _sdCardState; }
            set
            {
                // Not for set
                if (value != _sdCardState)
                {
                    _sdCardState = value;
                    NotifyPropertyChanged("SDCardState");
                }
            }
        }

        public string SDCardSyncState
        {
            get { return _sdCardSyncState; }
            set
            {
                // Not for set
                if (value != _sdCardSyncState)
                {
                    _sdCardSyncState = value;
                    NotifyPropertyChanged("SDCardSyncState");
                }
            }
        }

        public int SDCardProgress
        {
            get { return _sdCardProgress; }
            set
            {
                // Not for set
                if (value != _sdCardProgress)
                {
                    _sdCardProgress = value;
                    NotifyPropertyChanged("SDCardProgress");
                }
            }
        }

        public string SerialNumber
        {
            get { return _serialNumber; }
            set
            {
                // Not for set
                if (value != _serialNumber)
                {
                    _serialNumber = value;
                    NotifyPropertyChanged("SerialNumber");
                }
            }
        }

        public string MacAddress
        {
            get { return _macAddress; }
            set
            {
                // Not for set
                if (value != _macAddress)
                {
                    _macAddress = value;
                    NotifyPropertyChanged("MacAddress");
                }
            }
        }

        public decimal Volume
        {
            get { return _volume; }
            set
            {
                if (value != _volume)
                {
                    // Math.Round without a mode rounds halves to even, so 12.5 is stored as 12 and
                    // 13.5 as 14. The inequality test uses the unrounded value, so 12.4 over a
                    // stored 12 still passes, stores 12 and notifies.
                    _volume = Math.Round(value);
                    if (!CheckSetMultiselectMode())
                    {
                        speakerEntity.Volume = Math.Round(value);
                    }
                    NotifyPropertyChanged("Volume");
                }
            }
        }

        public bool Muted
        {
            get { return _muted; }
            set
            {
                if (value != _muted)
                {
                    _muted = value;
                    if (!CheckSetMultiselectMode())
                    {
                        speakerEntity.Muted = value;
                    }
                    NotifyPropertyChanged("Muted");
                }
            }
        }

        public string PowerSupply
        {
            get { return _powerSupply; }
            set
            {
                // Not for set
                if (value != _powerSupply)
                {
                    _powerSupply = value;
                    NotifyPropertyChanged("PowerSupply");
                }
            }
        }

        public string Imped
        {
            get { return _imped; }
            set
            {
                // Not for set
                if (value != _imped)
                {
                    _imped = value;
                    NotifyPropertyChanged("Imped");
                }
            }
        }

        public string ImpedLeft
        {
            get { return _impedLeft; }
            set
            {
                // Not for set
                if (value != _impedLeft)
                {
                    _impedLeft = value;
                    NotifyPropertyChanged("ImpedLeft");
                }
            }
        }

        public string ImpedRight
        {
            get { return _impedRight; }
            set
            {
                // Not for set
                if (value != _impedRight)
                {
                    _impedRight = value;
                    NotifyPropertyChanged("ImpedRight");
                }
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<KeyValuePair<decimal, string>> MaxGainEnum { get; set; }

        /// <summary>
        /// Accepts any value, including -1 or a gain not in MaxGainEnum, and in single mode writes
        /// it to the entity as is.
        /// </summary>
        public decimal MaxGain
        {
            get { return _maxGain; }
            set
            {
                if (value != _maxGain)
                {
                    _maxGain = value;
                    if (!CheckSetMultiselectMode())
                    {
                        speakerEntity.MaxGain = value;
                    }
                    NotifyPropertyChanged("MaxGain");
                }
            }
        }

        /// <summary>
        /// The setter does not clamp; only the load paths force the delay into 40..10000.
        /// </summary>
        public decimal SoundPathDelay
        {
            get { return _soundPathDelay; }
            set
            {
                if (value != _soundPathDelay)
                {
                    _soundPathDelay = value;
                    if (!CheckSetMultiselectMode())
                    {
                        speakerEntity.Delay = value;
                    }
                    NotifyPropertyChanged("SoundPathDelay");
                }
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<KeyValuePair<string, int>> FreqEnum { get; set; }

        public string Freq
        {
            get { return _freq; }
            set
            {
                // A null value is ignored, so a selector that clears its selection does not
                // overwrite the choice. The same guard is used by Bits, Channel, BitRate and
                // ButtonMode.
                if (value != _freq && value != null)
                {
                    _freq = value;
                    if (!CheckSetMultiselectMode())
                    {
                        speakerEntity.Freq = value;
                    }
                    NotifyPropertyChanged("Freq");
                }
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<KeyValuePair<string, int>> BitsEnum { get; set; }

        public string Bits
        {
            get { return _bits; }
            set
            {
                if (value != _bits && value != null)
                {
                    _bits = value;
                    if (!CheckSetMultiselectMode())
                    {
                        speakerEntity.Bits = value;
                    }
                    NotifyPropertyChanged("Bits");
                }
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<KeyValuePair<string, int>> ChannelsEnum { get; set; }

        public string Channel
        {
            get { return _channel; }
            set
            {
                if (value != _channel && value != null)
                {
                    _channel = value;
                    if (!CheckSetMultiselectMode())
                    {
                        // The mono test here is case-insensitive by lowering the value; the load
                        // paths upper-case it instead.
                        speakerEntity.Channel = value;
                        speakerEntity.BridgedFlag = value.ToLower() == "mono";
                    }
                    NotifyPropertyChanged("Channel");
                }
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<KeyValuePair<string, int>> BitRateEnum { get; set; }

        public string BitRate
        {
            get { return _bitRate; }
            set
            {
                if (value != _bitRate && value != null)
                {
                    _bitRate = value;
                    if (!CheckSetMultiselectMode())
                    {
                        speakerEntity.BitRate = value;
                    }
                    NotifyPropertyChanged("BitRate");
                }
            }
        }

        /// <summary>
        /// Unlike the IsC80033 setter, this always notifies, even when the value does not change.
        /// </summary>
        public void SetC80033(bool value)
        {
            _isC80033 = value;
            NotifyPropertyChanged("IsC80033");
        }

        public bool IsC80033
        {
            // Reads false in multi-select mode whatever the hardware check found, so C80033-only
            // controls stay off for a group.
            get { return _isC80033 && !_multiSelectMode; }
            set
            {
                if (value != _isC80033)
                {
                    _isC80033 = value;
                    NotifyPropertyChanged("IsC80033");
                }
            }
        }

        /// <summary>
        /// SpeakerPropertyFlags has no AudioSource member, so ApplyChanges never copies this flag.
        /// In multi-select mode only the removal calls below reach the selected speakers, and they
        /// run immediately, not on apply.
        /// </summary>
        public bool IsAudioSource
        {
            get { return _isAudioSource; }
            set
            {
                if (value != _isAudioSource)
                {
                    _isAudioSource = value;
                    if (!CheckSetMultiselectMode())
                    {
                        speakerEntity.AudioSource = value;
                    }
                    // Runs in both modes, only when the flag is switched off, using the ids of
                    // the selected speakers in multi-select mode and speakerEntity's id otherwise.
                    if (!value)
                    {
                        if (_multiSelectMode)
                        {
                            foreach (ELLELIX_SRVT_SPEAKERS_Entity speakerEntry in _selectedSpeakerRows.Values)
                                DbXmlExecutor.Execute("RemoveBridgeSpeakerFromSessions", (DbXmlTaskDone)null, speakerEntry.SpeakerId);
                        }
                        else
                            DbXmlExecutor.Execute("RemoveBridgeSpeakerFromSessions", (DbXmlTaskDone)null, speakerEntity.SpeakerId);
                    }
                    NotifyPropertyChanged("IsAudioSource");
                }
            }
        }

        public bool Multicast
        {
            get { return _multicast; }
            set
            {
                if (value != _multicast)
                {
                    _multicast = value;
                    if (!CheckSetMultiselectMode())
                    {
                        speakerEntity.MulticastFlag = value;
                    }
                    NotifyPropertyChanged("Multicast");
                }
            }
        }

        /// <summary>
        /// In single mode this writes Flags_DISABLE to keys 2 to 7 of the speaker instead of to the
        /// speaker entity.
        /// </summary>
        public bool RemoteControler
        {
            get { return _remoteControler; }
            set
            {
                if (value != _remoteControler)
                {
                    _remoteControler = value;
                    if (!CheckSetMultiselectMode())
                    {
                        SetRemoteControllerState(speakerEntity.SpeakerId, value);
                    }
                    NotifyPropertyChanged("RemoteControler");
                }
            }
        }

        public bool Telnet
        {
            get { return _telnet; }
            set
            {
                if (value != _telnet)
                {
                    _telnet = value;
                    if (!CheckSetMultiselectMode())
                    {
                        speakerEntity.TelnetFlag = value;
                    }
                    NotifyPropertyChanged("Telnet");
                }
            }
        }

        public bool Rele
        {
            get { return _rele; }
            set
            {
                if (value != _rele)
                {
                    _rele = value;
                    if (!CheckSetMultiselectMode())
                    {
                        speakerEntity.ReleFlag = value;
                    }
                    NotifyPropertyChanged("Rele");
                }
            }
        }

        public decimal AudioChannel
        {
            get { return _audioChannel; }
            set
            {
                if (value != _audioChannel)
                {
                    _audioChannel = value;
                    if (!CheckSetMultiselectMode())
                    {
                        speakerEntity.AudioChannel = value;
                    }
                    NotifyPropertyChanged("AudioChannel");
                }
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<KeyValuePair<string, string>> ButtonModeEnum { get; set; }

        public string ButtonMode
        {
            get { return _buttonMode; }
            set
            {
                if (value != _buttonMode && value != null)
                {
                    _buttonMode = value;
                    if (!CheckSetMultiselectMode())
                    {
                        // In single mode this rewrites the speaker's key 0 and key 1 actions
                        // through SetButtonMode.
                        SetButtonMode(speakerEntity.SpeakerId, value);
                    }
                    NotifyPropertyChanged("ButtonMode");
                }
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<ZaldeDex.Zones.DestsProperties.ProxyData> Proxies { get; set; }

        // выбранный прокси 
        public ZaldeDex.Zones.DestsProperties.ProxyData SelectedProxy 
        {
            get
            {
                return m_selectedProxy;
            }
            set
            {
                if (!IsChangingFromDB)
                {
                    if (!CheckSetMultiselectMode())
                    {
                        speakerEntity.MsgbChannId = value.Id != NoProxyChannel ? value.ChannelId : NoProxyChannel;
                    }
                }
                m_selectedProxy = value;
                NotifyPropertyChanged("SelectedProxy");
            }
        }

        /// <summary>
        /// Both status properties notify on every assignment, with no equality check.
        /// </summary>
        public bool ProxySelectionEnabled
        {
            get { return m_proxySelectionEnabled; }
            set
            {
                m_proxySelectionEnabled = value;
                NotifyPropertyChanged("ProxySelectionEnabled");
            }
        }

        public string ProxySelectionStatus
        {
            get { return m_proxySelectionStatus; }
            set
            {
                m_proxySelectionStatus = value;
                NotifyPropertyChanged("ProxySelectionStatus");
            }
        }

        public decimal PriorityPowerOff
        {
            get { return _priorityPowerOff; }
            set
            {
                if (value != _priorityPowerOff)
                {
                    _priorityPowerOff = value;
                    if (!CheckSetMultiselectMode())
                    {
                        // Positive priority turns offline SD playback on with playlist USER_0.
                        // Zero or less turns it off with the OFFLINE playlist, the same rule
                        // ApplyChanges uses.
                        if (value > 0)
                        {
                            speakerEntity.SdOfflineEnable = true;
                            speakerEntity.SdOfflinePriority = value;
                            speakerEntity.SdOfflinePlaylist = "USER_0";
                        }
                        else
                        {
                            speakerEntity.SdOfflineEnable = false;
                            speakerEntity.SdOfflinePriority = 0;
                            speakerEntity.SdOfflinePlaylist = "OFFLINE";
                        }
                    }
                    NotifyPropertyChanged("PriorityPowerOff");
                }
            }
        }

        public decimal PriorityRTPStream
        {
            get { return _priorityRTPStream; }
            set
            {
                if (value != _priorityRTPStream)
                {
                    _priorityRTPStream = value;
                    if (!CheckSetMultiselectMode())
                    {
                        // Positive priority enables the RTP stream. Zero or less disables it and
                        // stores priority 0.
                        if (value > 0)
                        {
                            speakerEntity.RtpStreamEnable = true;
                            speakerEntity.RtpStreamPriority = value;
                        }
                        else
                        {
                            speakerEntity.RtpStreamEnable = false;
                            speakerEntity.RtpStreamPriority = 0;
                        }
                    }
                    NotifyPropertyChanged("PriorityRTPStream");
                }
            }
        }

        /// <summary>
        /// The RTP address, port, timeout and raw-UDP setters follow the plain write-through
        /// pattern. In multi-select mode their values reach the speakers through the matching RTP
        /// flags in ApplyChanges.
        /// </summary>
        public string RtpSourceAddress
        {
            get { return _rtpSourceAddress; }
            set
            {
                if (value != _rtpSourceAddress)
                {
                    _rtpSourceAddress = value;
                    if (!CheckSetMultiselectMode())
                    {
                        speakerEntity.RtpStreamSrcIpAddr = value;
                    }
                    NotifyPropertyChanged("RtpSourceAddress");
                }
            }
        }

        public decimal RtpSourcePort
        {
            get { return _rtpSourcePort; }
            set
            {
                if (value != _rtpSourcePort)
                {
                    _rtpSourcePort = value;
                    if (!CheckSetMultiselectMode())
                    {
                        speakerEntity.RtpStreamSrcPort = value;
                    }
                    NotifyPropertyChanged("RtpSourcePort");
                }
            }
        }

        public string RtpDestAddress
        {
            get { return _rtpDestAddress; }
            set
            {
                if (value != _rtpDestAddress)
                {
                    _rtpDestAddress = value;
                    if (!CheckSetMultiselectMode())
                    {
                        speakerEntity.RtpStreamDstIpAddr = value;
                    }
                    NotifyPropertyChanged("RtpTargetAddress");
                }
            }
        }

        public decimal RtpDestPort
        {
            get { return _rtpDestPort; }
            set
            {
                if (value != _rtpDestPort)
                {
                    _rtpDestPort = value;
                    if (!CheckSetMultiselectMode())
                    {
                        speakerEntity.RtpStreamDstPort = value;
                    }
                    NotifyPropertyChanged("RtpTargetPort");
                }
            }
        }

        public decimal RtpPowerOff
        {
            get { return _rtpPowerOff; }
            set
            {
                if (value != _rtpPowerOff)
                {
                    _rtpPowerOff = value;
                    if (!CheckSetMultiselectMode())
                    {
                        speakerEntity.RtpStreamDropoutTout = value;
                    }
                    NotifyPropertyChanged("RtpPowerOff");
                }
            }
        }

        public bool RtpRawUDP
        {
            get { return _rtpRawUDP; }
            set
            {
                if (value != _rtpRawUDP)
                {
                    _rtpRawUDP = value;
                    if (!CheckSetMultiselectMode())
                    {
                        speakerEntity.RtpStreamRawUdp = value;
                    }
                    NotifyPropertyChanged("RtpRawUDP");
                }
            }
        }

        /// <summary>
        /// Zeroes all cached key-2 parameters, so fields that do not belong to the current action
        /// read 0.
        /// </summary>
        private void ResetLogic()
        {
            _priorityLogEntry = 0;
            _session = 0;
            _httpDestination = 0;
            _turnOffAfter = 0;
        }

        /// <summary>
        /// Par1 and Par2 mean different things per action. For the three session actions Par1 is
        /// the session and Par2 is the turn-off-after value. For HTTP_CMD Par1 is the destination.
        /// For SD_PLAY Par2 is the priority. Any other action leaves all four at 0. The columns
        /// must hold decimals for the casts.
        /// </summary>
        private void SetLogicInput(DataRow keyId)
        {
            _onInputAction = keyId["Action"].ToString();
            ResetLogic();
            switch (OnInputAction)
            {
                case "TOGGLE_SESSION":
                case "ENABLE_SESSION":
                case "DISABLE_SESSION":
                    _session = (decimal) keyId["Par1"];
                    _turnOffAfter = (decimal) keyId["Par2"];
                    break;
                case "HTTP_CMD":
                    _httpDestination = (decimal) keyId["Par1"];
                    break;
                case "SD_PLAY":
                    _priorityLogEntry = (decimal)keyId["Par2"];
                    break;
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<KeyValuePair<string, string>> OnInputActions { get; set; }

        /// <summary>
        /// Unlike the other editable setters, this has no multi-select branch; it always edits
        /// speakerEntity's key-2 row. With no such row, only the dependent notifications are raised
        /// and the cached action stays unchanged.
        /// </summary>
        public string OnInputAction
        {
            get { return _onInputAction; }
            set
            {
                if (_onInputAction != value)
                {
                    KeysDv.Sort = "DeviceId, KeyId";
                    int keyIndex = KeysDv.Find(new object[] { speakerEntity.SpeakerId, 2 });
                    if (keyIndex > -1)
                    {
                        DataRow keyId = KeysDv[keyIndex].Row;
                        // Switching between two SESSION actions keeps the parameters, so
                        // ENABLE_SESSION to TOGGLE_SESSION keeps the session. Any other switch
                        // clears the cached parameters. Session and HTTP targets get Flags_DISABLE
                        // set and Par1 zeroed. Leaving SD_PLAY for another action sets Par1 to 1.
                        // Par2 is always zeroed.
                        if (!value.Contains("SESSION") || !_onInputAction.Contains("SESSION"))
                        {
                            ResetLogic();
                            if (value == "TOGGLE_SESSION" || value == "ENABLE_SESSION" || value == "DISABLE_SESSION" || value == "HTTP_CMD")
                            {
                                keyId[ELLELIX_SRVT_KEYS.Flags_DISABLE.ColumnName] = true;
                                keyId[ELLELIX_SRVT_KEYS.Par1.ColumnName] = 0M;
                            }
                            else if (_onInputAction == "SD_PLAY")
                            {
                                keyId[ELLELIX_SRVT_KEYS.Par1.ColumnName] = 1M;
                            }
                            if ((decimal)keyId[ELLELIX_SRVT_KEYS.Par2.ColumnName] != 0M)
                                keyId[ELLELIX_SRVT_KEYS.Par2.ColumnName] = 0M;
                        }
                        // Protect from '_mask' modification
                        if (keyId[ELLELIX_SRVT_KEYS.Action.ColumnName].ToString() != value)
                            keyId[ELLELIX_SRVT_KEYS.Action.ColumnName] = value;
                        _onInputAction = value;
                        NotifyPropertyChanged("OnInputAction");
                    }
                    // These are raised even when no key row exists, because the dependent
                    // properties are computed from the action.
                    NotifyPropertyChanged("IsSessionEnabled");
                    NotifyPropertyChanged("IsTurnOffAfterEnabled");
                    NotifyPropertyChanged("IsHttpEnabled");
                    NotifyPropertyChanged("IsSdPlayEnabled");
                    NotifyPropertyChanged("Session");
                    NotifyPropertyChanged("HttpDestination");
                    NotifyPropertyChanged("PriorityLogEntry");
                    NotifyPropertyChanged("TurnOffAfter");
                }
            }
        }

        /// <summary>
        /// Derived from OnInputAction; the OnInputAction setter and UpdateUI raise its
        /// notification.
        /// </summary>
        public bool IsSessionEnabled
        {
            get 
            {
                return OnInputAction == "TOGGLE_SESSION" || OnInputAction == "DISABLE_SESSION" || OnInputAction == "ENABLE_SESSION";
            }
        }

        /// <summary>
        /// Only ENABLE_SESSION uses the turn-off-after value, even though all three session actions
        /// store it in Par2.
        /// </summary>
        public bool IsTurnOffAfterEnabled
        {
            get { return OnInputAction == "ENABLE_SESSION"; }
        }

        public bool IsHttpEnabled
        {
            get { return OnInputAction == "HTTP_CMD"; }
        }

        public bool IsSdPlayEnabled
        {
            get { return OnInputAction == "SD_PLAY"; }
        }

        /// <summary>
        /// There is no equality check, so assigning the current value still counts a change in
        /// multi-select mode. The row writes follow the same positive-or-not rule as the
        /// PriorityLogEntry case in ApplyChanges.
        /// </summary>
        public decimal PriorityLogEntry
        {
            get { return _priorityLogEntry; }
            set
            {
                _priorityLogEntry = value;
                if (!CheckSetMultiselectMode())
                {
                    KeysDv.Sort = "DeviceId, KeyId";
                    int keyIndex = KeysDv.Find(new object[] { speakerEntity.SpeakerId, 2 });
                    if (keyIndex > -1)
                    {
                        DataRow keyId = KeysDv[keyIndex].Row;
                        if (value > 0)
                        {
                            keyId[ELLELIX_SRVT_KEYS.Flags_DISABLE.ColumnName] = false;
                            keyId[ELLELIX_SRVT_KEYS.Action.ColumnName] = "SD_PLAY";
                            keyId[ELLELIX_SRVT_KEYS.Par1.ColumnName] = 1;
                            keyId[ELLELIX_SRVT_KEYS.Par2.ColumnName] = value;
                        }
                        else
                        {
                            keyId[ELLELIX_SRVT_KEYS.Flags_DISABLE.ColumnName] = true;
                            keyId[ELLELIX_SRVT_KEYS.Action.ColumnName] = "NONE";
                            keyId[ELLELIX_SRVT_KEYS.Par1.ColumnName] = 0;
                            keyId[ELLELIX_SRVT_KEYS.Par2.ColumnName] = 0;
                        }
                    }
                }
                NotifyPropertyChanged("PriorityLogEntry");
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<ZaldeDex.Zones.DestsProperties.ProxyData> Sessions { get; set; }

        /// <summary>
        /// Writes Par1 of key 2, the same column HttpDestination uses. Which meaning applies
        /// depends on the stored action.
        /// </summary>
        public decimal Session
        {
            get { return _session; }
            set
            {
                _session = value;
                if (!CheckSetMultiselectMode())
                {
                    KeysDv.Sort = "DeviceId, KeyId";
                    int keyIndex = KeysDv.Find(new object[] { speakerEntity.SpeakerId, 2 });
                    if (keyIndex > -1)
                    {
                        KeysDv[keyIndex].Row[ELLELIX_SRVT_KEYS.Par1.ColumnName] = _session;
                    }
                }
                NotifyPropertyChanged("Session");
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<ZaldeDex.Zones.DestsProperties.ProxyData> HttpDestinations { get; set; }

        public decimal HttpDestination
        {
            get { return _httpDestination; }
            set
            {
                _httpDestination = value;
                if (!CheckSetMultiselectMode())
                {
                    KeysDv.Sort = "DeviceId, KeyId";
                    int keyIndex = KeysDv.Find(new object[] { speakerEntity.SpeakerId, 2 });
                    if (keyIndex > -1)
                    {
                        KeysDv[keyIndex].Row[ELLELIX_SRVT_KEYS.Par1.ColumnName] = _httpDestination;
                    }
                }
                NotifyPropertyChanged("HttpDestination");
            }
        }

        /// <summary>
        /// Writes Par2 of key 2, the column SD_PLAY uses for its priority.
        /// </summary>
        public decimal TurnOffAfter
        {
            get { return _turnOffAfter; }
            set
            {
                _turnOffAfter = value;
                if (!CheckSetMultiselectMode())
                {
                    KeysDv.Sort = "DeviceId, KeyId";
                    int keyIndex = KeysDv.Find(new object[] { speakerEntity.SpeakerId, 2 });
                    if (keyIndex > -1)
                    {
                        KeysDv[keyIndex].Row[ELLELIX_SRVT_KEYS.Par2.ColumnName] = _turnOffAfter;
                    }
                }
                NotifyPropertyChanged("TurnOffAfter");
            }
        }

        /// <summary>
        /// Only the SelectedProxy setter reads this; while it is true, proxy assignments neither
        /// write to the speaker nor count as changes.
        /// </summary>
        public bool IsChangingFromDB
        {
            get; set;
        }

        #region INotifyPropertyChanged Implementation
        // ReSharper disable once InconsistentNaming
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when there are no subscribers; otherwise raises the event with the given
        /// property name.
        /// </summary>
        private void NotifyPropertyChanged(String name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }
}
