/*
 * Holds localization keys as string constants grouped by area: source types, sessions, playlists,
 * scheduler, destinations, zones and network microphone states. Nearly every value equals its
 * constant name, so a key found in resource data can be found here by name. The four keys ending
 * in _Prefix end in an underscore and are stems for building keys. All members are const, so their
 * text is compiled into calling code, and a changed value reaches callers only after they are
 * rebuilt.
 */
namespace ZaldeDex.Constants
{
    /// <summary>
    /// Contains constants of localization keys
    /// </summary>
    public class LocalizationKey
    {
        // ENUMS
        public const string SRCS_ENUM_INPUT_HW = "SRCS_ENUM_INPUT_HW";
        /// <summary>
        /// These SRCS_ENUM_INPUT_ keys do not follow the source type text in
        /// ELLELIX_SEST_SESSIONS_SOURCES one for one. For example, "SRCS_ENUM_INPUT_" + "RADIO"
        /// gives SRCS_ENUM_INPUT_RADIO, but "PLAY_LIST" or "GEN_VIEW" gives no key listed here, so
        /// any mapping between them has to be written out case by case.
        /// </summary>
        public const string SRCS_ENUM_INPUT_MP3PLAYLIST = "SRCS_ENUM_INPUT_MP3PLAYLIST";
        public const string SRCS_ENUM_INPUT_VIRTUAL = "SRCS_ENUM_INPUT_VIRTUAL";
        public const string SRCS_ENUM_INPUT_PORT = "SRCS_ENUM_INPUT_PORT";
        public const string SRCS_ENUM_INPUT_RADIO = "SRCS_ENUM_INPUT_RADIO";
        public const string SRCS_ENUM_INPUT_USER = "SRCS_ENUM_INPUT_USER";
        public const string SRCS_ENUM_INPUT_GENVIEW = "SRCS_ENUM_INPUT_GENVIEW";
        public const string SRCS_ENUM_INPUT_ALL = "SRCS_ENUM_INPUT_ALL";
        public const string SRCS_ENUM_INPUT_COMMON = "SRCS_ENUM_INPUT_COMMON";
        public const string SRCS_ENUM_INPUT_NETMIKE = "SRCS_ENUM_INPUT_NETMIKE";
        public const string SRCS_ENUM_INPUT_SIPMIKE = "SRCS_ENUM_INPUT_SIPMIKE";
        public const string SRCS_ENUM_INPUT_BRIDGE = "SRCS_ENUM_INPUT_BRIDGE";
        public const string SRCS_ENUM_INPUT_NETSTREAMER = "SRCS_ENUM_INPUT_NETSTREAMER";

        public const string SPKS_TREE_ROOTZONENAME = "SPKS_TREE_ROOTZONENAME";
        
        public const string NEW_SESSION = "NEW_SESSION";

        //sessions
        public const string SESS_REMOVESESSION = "SESS_REMOVESESSION";
        /// <summary>
        /// This caption key and SESS_REMOVESESSION are two separate entries, so each needs its own
        /// translation.
        /// </summary>
        public const string SESS_REMOVESESSION_CAPTION = "SESS_REMOVESESSION_CAPTION";

        //ACTION DIALOG DOCKED
        public const string DLG_NAME_ALREADY_EXISTS = "DLG_NAME_ALREADY_EXISTS";
        public const string DLG_NAME_ACTION_EMPTY_NAME = "DLG_NAME_ACTION_EMPTY_NAME";

        public const string NEW_OFFLINE = "NEW_OFFLINE";
        public const string OFFLINE_ACTION_SPEAKER = "OFFLINE_ACTION_SPEAKER";
        public const string OFFLINE_ACTION_SYNCHRONIZATION_PROGRESS = "OFFLINE_ACTION_SYNCHRONIZATION_PROGRESS";
        public const string SPKS_PROP_SYNC_STATE = "SPKS_PROP_SYNC_STATE";
        /// <summary>
        /// SPKS_PROP_SYNC_Prefix + "STATE" equals SPKS_PROP_SYNC_STATE, so that key can also be
        /// built from the prefix, and renaming either one breaks the match.
        /// </summary>
        public const string SPKS_PROP_SYNC_Prefix = "SPKS_PROP_SYNC_";

        public const string COMMON_APP_NAME = "COMMON_APP_NAME";

        //sessions forms
        public const string SESSIONS_NEED_SAVE_DB_HEADER = "SESSIONS_NEED_SAVE_DB_HEADER";
        public const string SESSIONS_NEED_SAVE_DB_TEXT1 = "SESSIONS_NEED_SAVE_DB_TEXT1";

        //playlist - USER VISIBLE
        public const string PLAYLIST_ADD_FILES = "PLAYLIST_ADD_FILES";
        public const string PLAYLIST_ADD_URL = "PLAYLIST_ADD_URL";
        public const string PLAYLIST_REMOVE_FILES = "PLAYLIST_REMOVE_FILES";
        public const string PLAYLIST_REMOVE_PLAYLIST = "PLAYLIST_REMOVE_PLAYLIST";
        public const string PLAYLIST_MOVE_FILE_UP = "PLAYLIST_MOVE_FILE_UP";
        public const string PLAYLIST_MOVE_FILE_DOWN = "PLAYLIST_MOVE_FILE_DOWN";
        
        /// <summary>
        /// These five keys match the five GenTag_Type values of ELLELIX_SEST_GEN_VIEWS in number,
        /// but most end in plural forms. Appending a tag value such as "ALBUM" to
        /// "SRCS_ENUM_INPUT_GENVIEW_" therefore gives no key here; only "MANUAL" lines up.
        /// </summary>
        public const string SRCS_ENUM_INPUT_GENVIEW_ALBUMS = "SRCS_ENUM_INPUT_GENVIEW_ALBUMS";
        public const string SRCS_ENUM_INPUT_GENVIEW_ARTISTS = "SRCS_ENUM_INPUT_GENVIEW_ARTISTS";
        public const string SRCS_ENUM_INPUT_GENVIEW_DIRS = "SRCS_ENUM_INPUT_GENVIEW_DIRS";
        public const string SRCS_ENUM_INPUT_GENVIEW_GENRES = "SRCS_ENUM_INPUT_GENVIEW_GENRES";
        public const string SRCS_ENUM_INPUT_GENVIEW_MANUAL = "SRCS_ENUM_INPUT_GENVIEW_MANUAL";

        //MP3_playlist file state
        public const string MP3_PLAYLIST_FILE_EXTENSION_Prefix = "MP3_PLAYLIST_FILE_EXTENSION_";
        /// <summary>
        /// These MP3_PLAYLIST_FILE_ keys share a leading text with
        /// MP3_PLAYLIST_FILE_EXTENSION_Prefix above, but none of them is that prefix plus a suffix.
        /// </summary>
        public const string MP3_PLAYLIST_FILE_PRIORITY = "MP3_PLAYLIST_FILE_PRIORITY";
        public const string MP3_PLAYLIST_FILE_DURATION = "MP3_PLAYLIST_FILE_DURATION";
        public const string MP3_PLAYLIST_FILE_FILENAME = "MP3_PLAYLIST_FILE_FILENAME";

        //admin
        public const string SETTINGS_ADMINISTRATION_FILE_MANAGER = "SETTINGS_ADMINISTRATION_FILE_MANAGER";
        public const string SHOW_PASSWORD = "SHOW_PASSWORD";

        public const string COMMON_UNTITLED = "COMMON_UNTITLED";

        public const string SCHED_ACTION_PLAY_FROMBEGININGITEM = "SCHED_ACTION_PLAY_FROMBEGININGITEM";

        /// <summary>
        /// A suffix is appended to form the full key, e.g. appending "X" gives
        /// "ELLELIX_SES_GEN_DIR_STATE_X".
        /// </summary>
        public const string ELLELIX_SES_GEN_DIR_STATE_Prefix = "ELLELIX_SES_GEN_DIR_STATE_";

        //scheduler

        public const string SCHED_Prefix = "SCHED_";

        /// <summary>
        /// SCHED_Prefix + "1ST" gives exactly this key, and the same holds for 2ND, 3RD, 4TH and
        /// LAST. The five ordinal keys can therefore be built from the prefix and a suffix, as long
        /// as both texts stay unchanged.
        /// </summary>
        public const string SCHED_1ST = "SCHED_1ST";
        public const string SCHED_2ND = "SCHED_2ND";
        public const string SCHED_3RD = "SCHED_3RD";
        public const string SCHED_4TH = "SCHED_4TH";
        public const string SCHED_LAST = "SCHED_LAST";

        //CONTEXT MENU

        public const string NEW_SCHEDULER = "NEW_SCHEDULER";
        public const string SCHED_CREATE_SCHEDULER = "SCHED_CREATE_SCHEDULER";
        public const string SCHED_COPY_SCHEDULER = "SCHED_COPY_SCHEDULER";
        public const string SCHED_DELETE_SCHEDULER = "SCHED_DELETE_SCHEDULER";

        public const string SRCS_RENAME_SOURCE = "SRCS_RENAME_SOURCE";
        public const string SCHED_COPY_OF = "SCHED_COPY_OF";

        public const string CONTEXT_HELP = "CONTEXT_HELP";

        public const string SESS_RENAME_CAPTION = "SESS_RENAME_CAPTION";
        public const string SESS_RENAME = "SESS_RENAME";

        public const string SPKS_PROP_BTNMODE_ENUM_INACTIVE = "SPKS_PROP_BTNMODE_ENUM_INACTIVE";
        public const string SPKS_PROP_BTNMODE_ENUM_CHANNEL = "SPKS_PROP_BTNMODE_ENUM_CHANNEL";
        public const string SPKS_PROP_BTNMODE_ENUM_VOLUME = "SPKS_PROP_BTNMODE_ENUM_VOLUME";

        public const string DESTINATIONS_TYPE = "DESTINATIONS_TYPE";
        public const string DESTINATIONS_NAME = "DESTINATIONS_NAME";
        public const string DESTINATIONS_STATUS = "DESTINATIONS_STATUS";
        public const string DESTINATIONS_SERIAL_NUMBER = "DESTINATIONS_SERIAL_NUMBER";
        public const string DESTINATIONS_MAC = "DESTINATIONS_MAC";
        public const string DESTINATIONS_SYNCHRONIZATION_PROGRESS = "DESTINATIONS_SYNCHRONIZATION_PROGRESS";
        public const string DESTINATIONS_CODEC = "DESTINATIONS_CODEC";
        public const string DESTINATIONS_IS_MULTICAST = "DESTINATIONS_IS_MULTICAST";
        public const string DESTINATIONS_MULTICAST_ADDRESS = "DESTINATIONS_MULTICAST_ADDRESS";

        public const string DESTINATIONS_ADDRESS = "DESTINATIONS_ADDRESS";
        public const string DESTINATIONS_PORT = "DESTINATIONS_PORT";

        public const string DEST_NEW_NAME = "DEST_NEW_NAME";
        public const string HTTP_DEST_NEW_NAME = "HTTP_DEST_NEW_NAME";

        public const string DESTINATIONS_CANNOT_EDIT_MESSAGE = "DESTINATIONS_CANNOT_EDIT_MESSAGE";

        public const string DESTINATION_DELAY = "DESTINATION_DELAY";
        public const string DESTINATION_BITRATE = "DESTINATION_BITRATE";
        public const string DESTINATION_PLAYING_FILES = "DESTINATION_PLAYING_FILES";

        public const string DESTINATION_EXPANDER = "DESTINATION_EXPANDER";

        public const string DESTINATION_IMPED_LEFT = "DESTINATION_IMPED_LEFT";
        public const string DESTINATION_IMPED_RIGHT = "DESTINATION_IMPED_RIGHT";

        /// <summary>
        /// Only some of these four keys can be built from the destination type text in
        /// ELLELIX_SEST_SESSIONS_DESTS. "DESTINATION_TYPE_" + "SPEAKER" or + "HTTP" gives a key
        /// here, but "COMMON_DST" and "LOCAL_HW" do not, and GROUP has no key.
        /// </summary>
        public const string DESTINATION_TYPE_SPEAKER = "DESTINATION_TYPE_SPEAKER";
        public const string DESTINATION_TYPE_COMMON = "DESTINATION_TYPE_COMMON";
        public const string DESTINATION_TYPE_NETMIKE = "DESTINATION_TYPE_NETMIKE";
        public const string DESTINATION_TYPE_HTTP = "DESTINATION_TYPE_HTTP";

        public const string YES = "YES";
        public const string NO = "NO";

        public const string ZONES_MENU_DELETE_FROM_DB = "ZONES_MENU_DELETE_FROM_DB";

        public const string ZONES_NEW_ZONE = "ZONES_NEW_ZONE";
        public const string ZONES_ALL_ZONES = "ZONES_ALL_ZONES";
        /// <summary>
        /// PART1, PART2 and PART3 are three separate keys rather than one, so each needs its own
        /// translation entry alongside the caption.
        /// </summary>
        public const string ZONES_MENU_DELETE_TEXT_PART1 = "ZONES_MENU_DELETE_TEXT_PART1";
        public const string ZONES_MENU_DELETE_TEXT_PART2 = "ZONES_MENU_DELETE_TEXT_PART2";
        public const string ZONES_MENU_DELETE_TEXT_PART3 = "ZONES_MENU_DELETE_TEXT_PART3";
        public const string ZONES_MENU_DELETE_TEXT_CAPTION = "ZONES_MENU_DELETE_TEXT_CAPTION";

        public const string SPKS_CREATE_DEST = "SPKS_CREATE_DEST";
        public const string SPKS_CREATE_HTTP_DEST = "SPKS_CREATE_HTTP_DEST";

        public const string ZONES_MENU_DELETE_FROM_ZONE = "ZONES_MENU_DELETE_FROM_ZONE";
        /// <summary>
        /// The ZONES_DELETE_ keys come in COMMON, SPEAKER and HTTP forms, the same words as the
        /// DESTINATION_TYPE_ keys, plus a plain ZONES_DELETE_DESTINATION.
        /// </summary>
        public const string ZONES_DELETE_COMMON_DESTINATION = "ZONES_DELETE_COMMON_DESTINATION";
        public const string ZONES_DELETE_SPEAKER_DESTINATION = "ZONES_DELETE_SPEAKER_DESTINATION";
        public const string ZONES_DELETE_HTTP_DESTINATION = "ZONES_DELETE_HTTP_DESTINATION";
        public const string ZONES_DELETE_DESTINATION = "ZONES_DELETE_DESTINATION";
        public const string ZONES_DESTINATIONS_TO_MOVE = "ZONES_DESTINATIONS_TO_MOVE";

        public const string ZONES_NAME_EXISTS = "ZONES_NAME_EXISTS";
        public const string ZONES_NAME_EMPTY = "ZONES_NAME_EMPTY";

        public const string ZONES_DO_NOT_USE_PROXY = "ZONES_DO_NOT_USE_PROXY";
        public const string ZONES_PROXY_NO_ACTIVE_SPEAKER = "ZONES_PROXY_NO_ACTIVE_SPEAKER";
        /// <summary>
        /// The singular and plural forms are separate keys, so each needs its own entry.
        /// </summary>
        public const string ZONES_PROXY_NO_ACTIVE_SPEAKERS = "ZONES_PROXY_NO_ACTIVE_SPEAKERS";

        // ZONES DESTINATIONS SETTINGS

        public const string ZONES_DESTINATIONS_SETTINGS = "ZONES_DESTINATIONS_SETTINGS";
        public const string ZONES_DESTINATIONS_SETTINGS_NAME = "ZONES_DESTINATIONS_SETTINGS_NAME";
        public const string ZONES_DESTINATIONS_SETTINGS_VISIBILITY = "ZONES_DESTINATIONS_SETTINGS_VISIBILITY";

        // ZONES pStates

        public const string ZONES_GLOBAL_STATE_MUTED = "ZONES_GLOBAL_STATE_MUTED";
        /// <summary>
        /// The ZONES_GLOBAL_STATE_ keys and the ZONES_TOOLTIP_STATE_ keys below are separate sets,
        /// so a state shown in both places needs an entry under each key.
        /// </summary>
        public const string ZONES_GLOBAL_STATE_READY_CONNECTED = "ZONES_GLOBAL_STATE_READY_CONNECTED";
        public const string ZONES_GLOBAL_STATE_READY_NOT_CONNECTED = "ZONES_GLOBAL_STATE_READY_NOT_CONNECTED";
        public const string ZONES_GLOBAL_STATE_READY_CONNECTED_MISSING_LICENCE = "ZONES_GLOBAL_STATE_READY_CONNECTED_MISSING_LICENCE";
        public const string ZONES_GLOBAL_STATE_SYNCHRONIZING = "ZONES_GLOBAL_STATE_SYNCHRONIZING";
        public const string ZONES_GLOBAL_STATE_TRANSMITTING = "ZONES_GLOBAL_STATE_TRANSMITTING";

        //  Proxies


        public const string SETTINGS_PROXIES = "SETTINGS_PROXIES";

        //zones main page state

        public const string ZONES_TOOLTIP_STATE_NO_LICENCE = "ZONES_TOOLTIP_STATE_NO_LICENCE";
        public const string ZONES_TOOLTIP_STATE_LOGGED = "ZONES_TOOLTIP_STATE_LOGGED";
        public const string ZONES_TOOLTIP_STATE_IDLE = "ZONES_TOOLTIP_STATE_IDLE";
        public const string ZONES_TOOLTIP_STATE_TRANS = "ZONES_TOOLTIP_STATE_TRANS";
        public const string ZONES_TOOLTIP_STATE_NOT_TRANS = "ZONES_TOOLTIP_STATE_NOT_TRANS";
        /// <summary>
        /// Unlike the keys around it, this value differs from its constant name: code refers to
        /// ZONES_TOOLTIP_STATE_RECV, but the lookup text is "NET_C8033_STATE_RECV", so the resource
        /// entry must carry that text. The next line works the same way.
        /// </summary>
        public const string ZONES_TOOLTIP_STATE_RECV = "NET_C8033_STATE_RECV";
        public const string ZONES_TOOLTIP_STATE_TRANS_RECV = "NET_C8033_STATE_TRANS_RECV";
        
        //ststus messages
        public const string EVENT_LIST_EMPTY_LICENCES = "EVENT_LIST_EMPTY_LICENCES";
        public const string EVENT_LIST_EMPTY_LICENCES_IN_WEEK = "EVENT_LIST_EMPTY_LICENCES_IN_WEEK";
        public const string EVENT_LIST_MAXIMUM_SPEAKERS_COUNT_REACHED = "EVENT_LIST_MAXIMUM_SPEAKERS_COUNT_REACHED";
        public const string EVENT_LIST_MAXIMUM_SPEAKER_RTP_CNT_REACHED = "EVENT_LIST_MAXIMUM_SPEAKER_RTP_CNT_REACHED";

        /// <summary>
        /// Both NETMIKE_ and NET_MIC_ spellings appear from here on. Each value must match its
        /// resource entry character for character, so neither spelling can be changed without
        /// changing the entries as well.
        /// </summary>
        public const string NETMIKE_STATE_LOGGED = "NETMIKE_STATE_LOGGED";
        public const string NET_MIC_SELECT_FILE = "NET_MIC_SELECT_FILE";
        public const string NETMIKE_STATE_IDLE = "NETMIKE_STATE_IDLE";
        public const string NETMIKE_STATE_TRANS = "NETMIKE_STATE_TRANS";
        public const string NETMIKE_STATE_NOTINDB = "NETMIKE_STATE_NOTINDB";

        public const string NETMIKE_CAPT_STATE_IDLE = "NETMIKE_CAPT_STATE_IDLE";
        public const string NETMIKE_CAPT_STATE_ONLINE = "NETMIKE_CAPT_STATE_ONLINE";
        public const string NETMIKE_CAPT_STATE_PLAYING = "NETMIKE_CAPT_STATE_PLAYING";
        public const string NET_MIC_ACTION_NONE = "NET_MIC_ACTION_NONE";
        public const string NET_MIC_ACTION_ZONE = "NET_MIC_ACTION_ZONE";
        public const string NET_MIC_ACTION_PLAYLIST = "NET_MIC_ACTION_PLAYLIST";
        public const string NET_MIC_BUTONS_NOZONEINFO_ACTIVE = "NET_MIC_BUTONS_NOZONEINFO_ACTIVE";
        public const string NET_MIC_BUTONS_NOZONEINFO_INACTIVE = "NET_MIC_BUTONS_NOZONEINFO_INACTIVE";
    }
}
