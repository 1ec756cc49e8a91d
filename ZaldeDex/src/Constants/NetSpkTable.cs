/*
 * String constants used as names, most with a value equal to their identifier. Upper-case ELLELIX_
 * and MEDIA_ names come first, followed by mixed-case names, a few cached hash codes and a
 * comma-joining helper. Constants are compiled into the code that uses them, so changing a value
 * requires rebuilding those callers.
 */
using System;
namespace ZaldeDex.Constants
{  
	public class NetSpkTable
	{
		/// <summary>
		/// These values match their identifiers character for character, so nameof on the
		/// identifier gives the same text.
		/// </summary>
		public const string ELLELIX_SEST_HW_SOURCES = "ELLELIX_SEST_HW_SOURCES";

		public const string ELLELIX_SEST_PLAY_LISTS = "ELLELIX_SEST_PLAY_LISTS";

		public const string ELLELIX_SRVT_VIRTUAL_INPUTS = "ELLELIX_SRVT_VIRTUAL_INPUTS";

		public const string ELLELIX_SRVT_VIRTUAL_INPUTS_USERS = "ELLELIX_SRVT_VIRTUAL_INPUTS_USERS";

		public const string ELLELIX_SRVT_PORTS = "ELLELIX_SRVT_PORTS";

		public const string MEDIA_NET_SOURCE = "MEDIA_NET_SOURCE";

		public const string ELLELIX_SRVT_USERS = "ELLELIX_SRVT_USERS";

		public const string ELLELIX_SRVT_SPEAKERS = "ELLELIX_SRVT_SPEAKERS";
		public const string ELLELIX_SRVT_SPEAKERS_INFO = "ELLELIX_SRVT_SPEAKERS_INFO";

		public const string ELLELIX_SRVT_GROUPS = "ELLELIX_SRVT_GROUPS";

		public const string ELLELIX_SRVT_GROUPS_RECS = "ELLELIX_SRVT_GROUPS_RECS";

		public const string ELLELIX_SEST_SESSIONS = "ELLELIX_SEST_SESSIONS";

		public const string ELLELIX_SEST_SESSIONS_INFO = "ELLELIX_SEST_SESSIONS_INFO";

		public const string ELLELIX_SEST_SESSIONS_SOURCES_INFO = "ELLELIX_SEST_SESSIONS_SOURCES_INFO";
        
        public const string ELLELIX_SEST_SESSIONS_SOURCES = "ELLELIX_SEST_SESSIONS_SOURCES";
		/// <summary>
		/// Hash fields are filled once at type initialization from string.GetHashCode. String
		/// hashes are not guaranteed stable across processes or runtimes, so these values match
		/// only hashes computed in the same process.
		/// </summary>
		public static readonly int ELLELIX_SEST_SESSIONS_SOURCES_hash = ELLELIX_SEST_SESSIONS_SOURCES.GetHashCode();

		public const string ELLELIX_SEST_SESSIONS_DESTS = "ELLELIX_SEST_SESSIONS_DESTS";

		public const string ELLELIX_SEST_SESSIONS_SOURCES_VOL = "ELLELIX_SEST_SESSIONS_SOURCES_VOL";
        /// <summary>
        /// Declaration order among these fields does not matter, because each one reads a const
        /// that the compiler has already inlined.
        /// </summary>
        public static readonly int ELLELIX_SEST_SESSIONS_hash = ELLELIX_SEST_SESSIONS.GetHashCode();

		public const string ELLELIX_SEST_SESSIONS_VOL = "ELLELIX_SEST_SESSIONS_VOL";
		public static readonly int ELLELIX_SEST_SESSIONS_SOURCES_VOL_hash = ELLELIX_SEST_SESSIONS_SOURCES_VOL.GetHashCode();

		public static readonly int ELLELIX_SEST_SESSIONS_SOURCES_INFO_hash = ELLELIX_SEST_SESSIONS_SOURCES_INFO.GetHashCode();

		public static readonly int ELLELIX_SEST_SESSIONS_VOL_hash = ELLELIX_SEST_SESSIONS_VOL.GetHashCode();

		public static readonly int ELLELIX_SEST_SESSIONS_INFO_hash = ELLELIX_SEST_SESSIONS_INFO.GetHashCode();

		public const string ELLELIX_SEST_PLAY_LISTS_FILES = "ELLELIX_SEST_PLAY_LISTS_FILES";

		public const string ELLELIX_SEST_GEN_VIEWS = "ELLELIX_SEST_GEN_VIEWS";

		public const string ELLELIX_SEST_GEN_VIEW_FILES = "ELLELIX_SEST_GEN_VIEW_FILES";

		public const string ELLELIX_SRVT_OFFLINE_ACTIONS = "ELLELIX_SRVT_OFFLINE_ACTIONS";

		public const string ELLELIX_SRVT_COMMON_SRCS = "ELLELIX_SRVT_COMMON_SRCS";

		public const string ELLELIX_SRVT_COMMON_DSTS = "ELLELIX_SRVT_COMMON_DSTS";

		public const string ELLELIX_SRVT_HTTP_DESTS = "ELLELIX_SRVT_HTTP_DESTS";

		public const string ELLELIX_SRVT_COMMON_DSTS_INFO = "ELLELIX_SRVT_COMMON_DSTS_INFO";

		public const string ELLELIX_SEST_GEN_TAGS_ALBUMS = "ELLELIX_SEST_GEN_TAGS_ALBUMS";

		public const string ELLELIX_SEST_GEN_TAGS_ARTISTS = "ELLELIX_SEST_GEN_TAGS_ARTISTS";

		public const string ELLELIX_SEST_GEN_TAGS_DIRS = "ELLELIX_SEST_GEN_TAGS_DIRS";

		public const string ELLELIX_SEST_GEN_TAGS_GENRES = "ELLELIX_SEST_GEN_TAGS_GENRES";
        public static readonly int ELLELIX_SEST_SESSIONS_DESTS_hash = ELLELIX_SEST_SESSIONS_DESTS.GetHashCode();

		public const string AllColumns = "";
		
        public const string Id = "Id";

		public const string Type = "Type";

		public const string SessionId = "SessionId";

		/// <summary>
		/// Prefixes such as p and Flags_ are part of the value itself; no code here adds them.
		/// </summary>
		public const string pName = "pName";

		public const string FreeRideId = "FreeRideId";

		public const string UserId = "UserId";

		public const string Key_Name = "Key_Name";

		public const string HwSourceId = "HwSourceId";

		public const string Flags_RECORD = "Flags_RECORD";

		public const string PlayListId = "PlayListId";

		public const string VirtualInputId = "VirtualInputId";

		public const string PortId = "PortId";

		public const string RadioId = "RadioId";

		public const string SpeakerId = "SpeakerId";

		public const string State = "State";

		public const string ParentGroupId = "ParentGroupId";

		public const string GroupId = "GroupId";

		public const string RecId = "RecId";

		public const string Flags_ACTIVE = "Flags_ACTIVE";

		public const string Priority = "Priority";

		public const string pFileName = "pFileName";

		public const string PlayState = "PlayState";

		public const string ActFileId = "ActFileId";

		public const string pActFile = "pActFile";

		public const string ActDuration = "ActDuration";

		public const string pStateInfo = "pStateInfo";


		public const string Channel = "Channel";

		public const string MasterVolume = "MasterVolume";

		public const string MasterBalance = "MasterBalance";

		public const string MasterLevel = "MasterLevel";

		public const string Volume = "Volume";

		public const string Balance = "Balance";

		public const string Flags_MUTED = "Flags_MUTED";

		public const string Flags_SHUFFLE = "Flags_SHUFFLE";

		public const string Flags_REPEAT = "Flags_REPEAT";

		public const string Level = "Level";

		public const string ActFilePos = "ActFilePos";


		public const string DestId = "DestId";

        
        public const string GenViewId = "GenViewId";

		public const string GenTag_Type = "GenTag_Type";

		public const string pDescription = "pDescription";

		public const string Duration = "Duration";

		public const string CommonSrcId = "CommonSrcId";

		public const string CommonDstId = "CommonDstId";

		public const string HttpDestId = "HttpDestId";

		/// <summary>
		/// Unlike the other constants, this identifier's spelling differs from its value, so a
		/// search for Flags_AUDIO_SOURCE will not find FLAGS_AudioSource.
		/// </summary>
		public const string FLAGS_AudioSource="Flags_AUDIO_SOURCE";

		/// <summary>
		/// params lets callers pass names directly or as an existing array. A null element is
		/// written as an empty entry between commas.
		/// </summary>
		public static string Join(params string[] columns)
		{
			// Joins the given names with bare commas and no spaces. Join(Id, State) gives
			// "Id,State", one name gives itself, and no names give an empty string.
			return string.Join(",", columns);
		}
	}
}
