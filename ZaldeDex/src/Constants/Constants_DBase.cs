/*
 * Maps database tables and their columns to C# members so that callers refer to table and column
 * names through types rather than typed-in text. Each table is a class whose TableName is its own
 * simple type name. Each column is a nested class whose ColumnName is that nested type's name and
 * whose ColumnType gives the CLR type its values take: string, decimal or bool. Some column
 * classes also carry Minimum and Maximum constants, the name of an enumeration, or the fixed
 * string values the column may hold. Parameter holds literal key strings. Nothing here runs beyond
 * static field initialization, so the names and types themselves are the whole contract with
 * callers.
 */
using System;


namespace ZaldeDex.Constants
{
	/// <summary>
	/// Describes the speaker table. Because callers use these nested classes instead of writing
	/// column names by hand, a column that does not exist fails at compile time rather than at
	/// query time. Having no declared constructor, this class keeps the public default one, unlike
	/// ELLELIX_SRVT_SPEAKERS_INFO.
	/// </summary>
	public class ELLELIX_SRVT_SPEAKERS
	{
		/// <summary>
		/// Every table and column name in this file is the simple name of its own class, so
		/// renaming a class renames the table or column it maps to. Here the result is
		/// "ELLELIX_SRVT_SPEAKERS".
		/// </summary>
		public static readonly string TableName = typeof(ELLELIX_SRVT_SPEAKERS).Name;

		/// <summary>
		/// Both this table and ELLELIX_SRVT_SPEAKERS_INFO have a decimal column named SpeakerId.
		/// </summary>
		public class SpeakerId
		{
			/// <summary>
			/// Type.Name leaves out the enclosing class, so this yields "SpeakerId", not
			/// "ELLELIX_SRVT_SPEAKERS+SpeakerId".
			/// </summary>
			public static readonly string ColumnName = typeof(SpeakerId).Name;
			/// <summary>
			/// Numeric columns in this file are typed decimal, not int, so code that reads or fills
			/// them works with decimal values and must convert wherever it needs an integer.
			/// </summary>
			public static readonly System.Type ColumnType = typeof (decimal);
		}


		// extends TABLE ELLELIX_SRVT_SPEAKERS
		public class pName
		{
			/// <summary>
			/// The lowercase p prefix becomes part of the column name, since the name is taken from
			/// the class exactly as written.
			/// </summary>
			public static readonly string ColumnName = typeof(pName).Name;
			public static readonly System.Type ColumnType = typeof (string);
		}

		public class MsgbChannId
		{
			public static readonly string ColumnName = typeof(MsgbChannId).Name;
			public static readonly System.Type ColumnType = typeof (decimal);
		}

		/// <summary>
		/// Each Flags_ entry is its own bool column, one per flag, rather than a bit inside a
		/// shared value.
		/// </summary>
		public class Flags_MUTE
		{
			public static readonly string ColumnName = typeof(Flags_MUTE).Name;
			public static readonly System.Type ColumnType = typeof (bool);
		}

		public class Volume
		{
			public static readonly string ColumnName = typeof(Volume).Name;
			public static readonly System.Type ColumnType = typeof (decimal);
		}

		public class UniKey_Serial
		{
			public static readonly string ColumnName = typeof(UniKey_Serial).Name;
			public static readonly System.Type ColumnType = typeof (string);
		}

		public class UniKey_Mac
		{
			public static readonly string ColumnName = typeof(UniKey_Mac).Name;
			public static readonly System.Type ColumnType = typeof (string);
		}

		public class DevType
		{
			public static readonly string ColumnName = typeof(DevType).Name;
			public static readonly System.Type ColumnType = typeof (string);
		}

		public class Delay
		{
			public static readonly string ColumnName = typeof(Delay).Name;
			public static readonly System.Type ColumnType = typeof (decimal);

			/// <summary>
			/// Minimum and Maximum are const, so their values are copied into calling assemblies at
			/// compile time and changing them means rebuilding those callers. The static readonly
			/// fields beside them are read at run time instead.
			/// </summary>
			public const decimal Minimum = 40;
			public const decimal Maximum = 10000;
		}

		public class CptDelay
		{
			public static readonly string ColumnName = typeof(CptDelay).Name;
			public static readonly System.Type ColumnType = typeof (decimal);

			/// <summary>
			/// CptDelay repeats Delay's bounds as separate constants, so changing one pair leaves
			/// the other as it was.
			/// </summary>
			public const decimal Minimum = 40;
			public const decimal Maximum = 10000;
		}

		public class Flags_RESET_REQ
		{
			public static readonly string ColumnName = typeof(Flags_RESET_REQ).Name;
			public static readonly System.Type ColumnType = typeof (bool);
		}

		public class Flags_BLINK_REQ
		{
			public static readonly string ColumnName = typeof(Flags_BLINK_REQ).Name;
			public static readonly System.Type ColumnType = typeof (bool);
		}

		public class Flags_SYNC_NOW
		{
			public static readonly string ColumnName = typeof(Flags_SYNC_NOW).Name;
			public static readonly System.Type ColumnType = typeof (bool);
		}

		public class Flags_FORMAT_REQ
		{
			public static readonly string ColumnName = typeof(Flags_FORMAT_REQ).Name;
			public static readonly System.Type ColumnType = typeof (bool);
		}

		public class MaxGain
		{
			public static readonly string ColumnName = typeof(MaxGain).Name;
			public static readonly System.Type ColumnType = typeof (decimal);
		}

		public class ConParams_Format_SamplesPerSec
		{
			public static readonly string ColumnName = typeof(ConParams_Format_SamplesPerSec).Name;
			public static readonly System.Type ColumnType = typeof (string);

			/// <summary>
			/// EnumName names the enumeration that this string column's values come from. The
			/// playback and capture sample-rate columns both name the same enumeration.
			/// </summary>
			public const string EnumName = "ELLELIX_SRV_SAMPLES_PER_SEC";
		}



		public class CptConPars_Format_SamplesPerSec
		{
			public static readonly string ColumnName = typeof(CptConPars_Format_SamplesPerSec).Name;
			public static readonly System.Type ColumnType = typeof (string);

			/// <summary>
			/// Unlike the bit-rate EnumName fields, which are static readonly, both sample-rate
			/// EnumName fields are const, so they can be used in switch labels and attribute
			/// arguments.
			/// </summary>
			public const string EnumName = "ELLELIX_SRV_SAMPLES_PER_SEC";
		}


		// CAPTURE!
		public class CptConPars_Format_Channels
		{
			/// <summary>
			/// The capture channel count is stored as a string, like the playback one, so any
			/// numeric use has to parse it first.
			/// </summary>
			public static readonly string ColumnName = typeof(CptConPars_Format_Channels).Name;
			public static readonly System.Type ColumnType = typeof (string);
		}



		public class Coding // PLAYBACK
		{
			public static readonly string ColumnName = typeof(Coding).Name;
			public static readonly System.Type ColumnType = typeof (string);
		}

		public class CptCoding // CAPTURE
		{
			public static readonly string ColumnName = typeof(CptCoding).Name;
			public static readonly System.Type ColumnType = typeof (string);
		}

		public class ConParams_Format_BitsPerSample // PLAYBACK
		{
			public static readonly string ColumnName = typeof(ConParams_Format_BitsPerSample).Name;
			/// <summary>
			/// Bits per sample is kept as text, so comparing two values compares strings, not
			/// numbers, unless the caller parses them.
			/// </summary>
			public static readonly System.Type ColumnType = typeof (string);
		}



		public class ConParams_Format_Channels
		{
			public static readonly string ColumnName = typeof(ConParams_Format_Channels).Name;
			public static readonly System.Type ColumnType = typeof (string);
		}

		public class ConParams_BitRate
		{
			public static readonly string ColumnName = typeof(ConParams_BitRate).Name;
			public static readonly System.Type ColumnType = typeof (string);

			// ENUM
			// 2015-02-10 - restrictions for bitrates depending on Codec type taken from HW team
			// 8, 16, 24, 40, 144
			public static readonly string EnumName = "ELLELIX_SRV_BIT_RATE";
			/// <summary>
			/// Each bit-rate class creates its own array, so the two restriction lists have equal
			/// contents but are different objects, and a reference comparison between them is
			/// false.
			/// </summary>
			public static readonly int[] EnumRestrictions = {8, 16, 24, 40, 144};
		}

		public class CptConPars_BitRate
		{
			public static readonly string ColumnName = typeof(CptConPars_BitRate).Name;
			public static readonly System.Type ColumnType = typeof (string);

			// same values as ConParams_BitRate
			public static readonly string EnumName = "ELLELIX_SRV_BIT_RATE";
			/// <summary>
			/// Nothing in the code ties this array to ConParams_BitRate.EnumRestrictions, so any
			/// edit to one has to be repeated in the other by hand.
			/// </summary>
			public static readonly int[] EnumRestrictions = {8, 16, 24, 40, 144};
		}

		public class HwRevision
		{
			/// <summary>
			/// The hardware revision is a string column with no listed values or enumeration.
			/// </summary>
			public static readonly string ColumnName = typeof(HwRevision).Name;
			public static readonly System.Type ColumnType = typeof (string);
		}

		public class Flags_BRIDGED
		{
			public static readonly string ColumnName = typeof(Flags_BRIDGED).Name;
			public static readonly System.Type ColumnType = typeof (bool);
		}

		public class Flags_NO_MULTICAST
		{
			public static readonly string ColumnName = typeof(Flags_NO_MULTICAST).Name;
			public static readonly System.Type ColumnType = typeof (bool);
		}

		public class Flags_AUDIO_SOURCE
		{
			public static readonly string ColumnName = typeof(Flags_AUDIO_SOURCE).Name;
			public static readonly System.Type ColumnType = typeof (bool);
		}

		public class Flags_ENABLE_TELNET
		{
			public static readonly string ColumnName = typeof(Flags_ENABLE_TELNET).Name;
			public static readonly System.Type ColumnType = typeof (bool);
		}

		public class Flags_RELAY_ON_TRANSMIT
		{
			public static readonly string ColumnName = typeof(Flags_RELAY_ON_TRANSMIT).Name;
			public static readonly System.Type ColumnType = typeof (bool);
		}



		public class Channel
		{
			/// <summary>
			/// Channel is a decimal column with no bounds defined here.
			/// </summary>
			public static readonly string ColumnName = typeof(Channel).Name;
			public static readonly System.Type ColumnType = typeof (decimal);
		}

		public class RtpStream_Enable
		{
			public static readonly string ColumnName = typeof(RtpStream_Enable).Name;
			public static readonly System.Type ColumnType = typeof (bool);
		}

		public class RtpStream_RawUdp
		{
			public static readonly string ColumnName = typeof(RtpStream_RawUdp).Name;
			public static readonly System.Type ColumnType = typeof (bool);
		}

		public class RtpStream_DstIpAddr
		{
			public static readonly string ColumnName = typeof(RtpStream_DstIpAddr).Name;
			/// <summary>
			/// Addresses in the RtpStream_ columns are strings while ports are decimal, so building
			/// an endpoint means parsing the address text and converting the port to an integer.
			/// </summary>
			public static readonly System.Type ColumnType = typeof (string);
		}

		public class RtpStream_DstPort
		{
			public static readonly string ColumnName = typeof(RtpStream_DstPort).Name;
			public static readonly System.Type ColumnType = typeof (decimal);
		}

		public class RtpStream_SrcIpAddr
		{
			public static readonly string ColumnName = typeof(RtpStream_SrcIpAddr).Name;
			public static readonly System.Type ColumnType = typeof (string);
		}

		public class RtpStream_SrcPort
		{
			public static readonly string ColumnName = typeof(RtpStream_SrcPort).Name;
			public static readonly System.Type ColumnType = typeof (decimal);
		}

		public class RtpStream_Priority
		{
			public static readonly string ColumnName = typeof(RtpStream_Priority).Name;
			public static readonly System.Type ColumnType = typeof (decimal);

			/// <summary>
			/// The bounds here are 0 and 9, but CapturePriority's are 0 and 10. A value of 10
			/// equals CapturePriority.Maximum yet exceeds RtpStream_Priority.Maximum, so each
			/// column must be checked against its own constants.
			/// </summary>
			public const decimal Minimum = 0;
			public const decimal Maximum = 9;
		}

		public class CapturePriority
		{
			public static readonly string ColumnName = typeof(CapturePriority).Name;
			public static readonly System.Type ColumnType = typeof (decimal);

			public const decimal Minimum = 0;
			public const decimal Maximum = 10;
		}

		public class RtpStream_DropoutTout
		{
			public static readonly string ColumnName = typeof(RtpStream_DropoutTout).Name;
			public static readonly System.Type ColumnType = typeof (decimal);
		}

		/// <summary>
		/// SdOffline_Enable, SdOffline_Priority and SdOffline_Playlist form one group. Unlike the
		/// RtpStream_ priority, SdOffline_Priority has no bounds defined.
		/// </summary>
		public class SdOffline_Enable
		{
			public static readonly string ColumnName = typeof(SdOffline_Enable).Name;
			public static readonly System.Type ColumnType = typeof (bool);
		}

		public class SdOffline_Priority
		{
			public static readonly string ColumnName = typeof(SdOffline_Priority).Name;
			public static readonly System.Type ColumnType = typeof (decimal);
		}

		public class SdOffline_Playlist
		{
			public static readonly string ColumnName = typeof(SdOffline_Playlist).Name;
			public static readonly System.Type ColumnType = typeof (string);

			/// <summary>
			/// Like the bit-rate EnumName, this one is static readonly rather than const, so it
			/// cannot be used where C# requires a constant.
			/// </summary>
			public static readonly string EnumName = "ELLELIX_SRV_SD_PLAYLIST_ID";
		}


        /// <summary>
        /// The line input and the external microphone each have parallel ACTIVE and MUTE bool
        /// columns. Only the external microphone also has a POWER flag.
        /// </summary>
        public class Inputs_LineIn_Flags_ACTIVE
		{
			public static readonly string ColumnName = typeof(Inputs_LineIn_Flags_ACTIVE).Name;
			public static readonly System.Type ColumnType = typeof (bool);
		}

        public class Inputs_ExtMic_Flags_ACTIVE
        {
            public static readonly string ColumnName = typeof(Inputs_ExtMic_Flags_ACTIVE).Name;
            public static readonly System.Type ColumnType = typeof(bool);
        }

		public class Inputs_ExtMic_Flags_POWER
		{
			public static readonly string ColumnName = typeof(Inputs_ExtMic_Flags_POWER).Name;
			public static readonly System.Type ColumnType = typeof (bool);
		}

        public class Inputs_LineIn_Flags_MUTE
		{
			public static readonly string ColumnName = typeof(Inputs_LineIn_Flags_MUTE).Name;
			public static readonly System.Type ColumnType = typeof (bool);
		}

        public class Inputs_ExtMic_Flags_MUTE
        {
            public static readonly string ColumnName = typeof(Inputs_ExtMic_Flags_MUTE).Name;
            public static readonly System.Type ColumnType = typeof(bool);
        }

        // Gain of External MIC - diference compared with BMS is the range, default value, voice activity logic!
        public class Inputs_ExtMic_Gain
        {
            public static readonly string ColumnName = typeof(Inputs_ExtMic_Gain).Name;
            /// <summary>
            /// Mute is a static readonly decimal, not a const, so it is read at run time and cannot
            /// be a switch label. Inputs_LineIn_Gain defines the same value separately.
            /// </summary>
            public static readonly decimal Mute = -10000;
            public static readonly System.Type ColumnType = typeof(decimal);
        }

		// Gain of external signal - diference compared with BMS it is the range, default value. behavior.
		public class Inputs_LineIn_Gain
		{
			public static readonly string ColumnName = typeof(Inputs_LineIn_Gain).Name;
			/// <summary>
			/// Comparing a stored gain with Mute uses decimal equality, which ignores scale, so a
			/// stored -10000.0 still equals Mute's -10000.
			/// </summary>
			public static readonly decimal Mute = -10000;
			public static readonly System.Type ColumnType = typeof (decimal);
		}

    }


    /// <summary>
    /// Describes a second speaker table. The private constructor prevents instances, so this class
    /// is used only through its static fields and nested classes.
    /// </summary>
    public class ELLELIX_SRVT_SPEAKERS_INFO
    {
        private ELLELIX_SRVT_SPEAKERS_INFO() { }
        public static readonly string TableName = typeof(ELLELIX_SRVT_SPEAKERS_INFO).Name;

        public class State
        {
            public static readonly string ColumnName = typeof(State).Name;
            /// <summary>
            /// ColumnType must be written as System.Type here because the nested enum below is
            /// named Type, and inside State the bare name Type refers to that enum.
            /// </summary>
            public static readonly System.Type ColumnType = typeof(string);

            /// <summary>
            /// The column holds the strings LOGGED, TRANSMITTING or IDLE. The enum adds Not_In_Db =
            /// 0, which has no matching string, and its member names differ in case, so Logged
            /// matches LOGGED only under a case-insensitive comparison.
            /// </summary>
            public enum Type
            {// csharp counting 
                Not_In_Db = 0,
                Logged = 1,
                Transmitting = 2,
                Idle = 3
            }
            public const string LOGGED = "LOGGED";
            public const string TRANSMITTING = "TRANSMITTING";
            public const string IDLE = "IDLE";
        }


        // capture status - 2015-03-17 
        // it can be following values: ONLINE, IDLE, SPEAKER_RECEPTION
        public class CaptState
        {
            public static readonly string ColumnName = typeof(CaptState).Name;
            public static readonly System.Type ColumnType = typeof(string);

            /// <summary>
            /// Here Idle is numbered 1, whereas State.Type numbers Idle as 3, so casting a value
            /// from one enum to the other by number gives the wrong member.
            /// </summary>
            public enum Type
            {// csharp counting 
                Online = 0,
                Idle = 1,
                Speaker_Reception = 2,
            }
            /// <summary>
            /// These strings match the enum member names only when case is ignored. For example,
            /// Speaker_Reception corresponds to SPEAKER_RECEPTION.
            /// </summary>
            public const string ONLINE = "ONLINE";
            public const string IDLE = "IDLE";
            public const string SPEAKER_RECEPTION = "SPEAKER_RECEPTION";
        }

        // extends TABLE ELLELIX_SRVT_SPEAKERS_INFO
        #region SessionId
        public class SpeakerId
        {
            /// <summary>
            /// This gives the same column name, "SpeakerId", as ELLELIX_SRVT_SPEAKERS.SpeakerId,
            /// because Name leaves out the enclosing class.
            /// </summary>
            public static readonly string ColumnName = typeof(SpeakerId).Name;
            public static readonly System.Type ColumnType = typeof(decimal);
        }
        // extends TABLE ELLELIX_SRVT_SPEAKERS_INFO
        public class SessionId
        {
            public static readonly string ColumnName = typeof(SessionId).Name;
            public static readonly System.Type ColumnType = typeof(decimal);
            /// <summary>
            /// None is the SessionId value -1. Being const, it is compiled into any caller that
            /// compares against it.
            /// </summary>
            public const decimal None = -1;
        }
        #endregion


        // SD status in emergency
        public class SdCardState
        {
            /// <summary>
            /// SdCardState is a string column with no values or enumeration defined here, unlike
            /// SdSyncState below.
            /// </summary>
            public static readonly string ColumnName = typeof(SdCardState).Name;
            public static readonly System.Type ColumnType = typeof(string);
        }

        // SD synchronization state = emergency
        public class SdSyncState
        {
            public static readonly string ColumnName = typeof(SdSyncState).Name;
            public static readonly System.Type ColumnType = typeof(string);

            /// <summary>
            /// Only these four sync-state strings are defined. There is no enum paired with them,
            /// so code handling this column works with the text directly.
            /// </summary>
            public const string PROCESSING = "PROCESSING";
            public const string COLLECTING = "COLLECTING";
            public const string BUSY = "BUSY";
            public const string DONE = "DONE";

        }

        // SD synchronization totals bytes
        public class SdSyncBytesTotal
        {
            /// <summary>
            /// Both byte counts are decimal. Set against SdSyncBytesSent, the total gives a
            /// fraction of progress: for example, 2500 sent out of 10000 total is 25 percent.
            /// </summary>
            public static readonly string ColumnName = typeof(SdSyncBytesTotal).Name;
            public static readonly System.Type ColumnType = typeof(decimal);
        }

        // SD synchronization sent bytes
        public class SdSyncBytesSent
        {
            public static readonly string ColumnName = typeof(SdSyncBytesSent).Name;
            public static readonly System.Type ColumnType = typeof(decimal);
        }

        public class pResSpkState
        {
            public static readonly string ColumnName = typeof(pResSpkState).Name;
            public static readonly System.Type ColumnType = typeof(string);
        }

        public class PowerSupply
        {
            public static readonly string ColumnName = typeof(PowerSupply).Name;
            public static readonly System.Type ColumnType = typeof(string);
        }
        // impedance left
        public class ImpedLeft
        {
            /// <summary>
            /// ImpedLeft and ImpedRight are separate decimal columns, one per side.
            /// </summary>
            public static readonly string ColumnName = typeof(ImpedLeft).Name;
            public static readonly System.Type ColumnType = typeof(decimal);
        }


        // impedance right
        public class ImpedRight
        {
            public static readonly string ColumnName = typeof(ImpedRight).Name;
            public static readonly System.Type ColumnType = typeof(decimal);
        }

        // MaxAvailGain
        public class MaxAvailGain
        {
            public static readonly string ColumnName = typeof(MaxAvailGain).Name;
            public static readonly System.Type ColumnType = typeof(decimal);
        }

        // MulticastAddress
        public class pMulticastAddress
        {
            /// <summary>
            /// The p prefix is part of this column's name, while the matching port column,
            /// MulticastPort, has none. The address is text and the port is decimal.
            /// </summary>
            public static readonly string ColumnName = typeof(pMulticastAddress).Name;
            public static readonly System.Type ColumnType = typeof(string);
        }

        // MulticastPort
        public class MulticastPort
        {
            public static readonly string ColumnName = typeof(MulticastPort).Name;
            public static readonly System.Type ColumnType = typeof(decimal);
        }

        // Licence flag!
        public class Flags_LICENCE
        {
            public static readonly string ColumnName = typeof(Flags_LICENCE).Name;
            public static readonly System.Type ColumnType = typeof(bool);
        }
    }
}
#region 2015-01-13
namespace ZaldeDex.Constants
{
    /// <summary>
    /// Unlike the column classes, these values are literals that happen to equal their member
    /// names. Renaming a member does not change its string, so name and value can drift apart.
    /// </summary>
    public class Parameter
    {
        // literars
        public const string SessionId = "SessionId";

        public const string PlayListId = "PlayListId";

        public const string TaskId = "TaskId";

        /// <summary>
        /// TaskIds and TaskId differ by a single trailing letter, so the two keys are easy to
        /// confuse.
        /// </summary>
        public const string TaskIds = "TaskIds";

        public const string SequenceId = "SequenceId";

        public const string SchedulerId = "SchedulerId";

        public const string SelectedDate = "SelectedDate";

        public const string Ret_Duration = "Ret_Duration";

        public const string Ret_DurationGV = "Ret_DurationGV";

        public const string ActionId = "ActionId";

        public const string Action = "Action";

        public const string SchedCmd = "SchedCmd";

        public const string TimeConditionId = "TimeConditionId";
    }
}

#region file SRVT_SCHEDULE_TASKS.cs
namespace ZaldeDex.Constants
{
    /// <summary>
    /// Each nested class describes one column of this table, with the same ColumnName and
    /// ColumnType fields that the speaker tables use.
    /// </summary>
    public class SCHED_TASKS : BasicTable
    {
        /// <summary>
        /// Unlike ELLELIX_SRVT_SPEAKERS_INFO, this class can be instantiated, and it derives from
        /// BasicTable.
        /// </summary>
        public SCHED_TASKS() { }
        public static readonly string TableName = typeof(SCHED_TASKS).Name;


        public class Type
        {
            /// <summary>
            /// Because this nested class is named Type, every ColumnType in SCHED_TASKS spells out
            /// System.Type. The qualified typeof(SCHED_TASKS.Type) still yields just "Type" as the
            /// column name.
            /// </summary>
            public static readonly string ColumnName = typeof(SCHED_TASKS.Type).Name;
            public static readonly System.Type ColumnType = typeof(string);

            // type ENUM
            public const string NETSPK_CTRL_SCHEDULER_CMD = "NETSPK_CTRL_SCHEDULER_CMD";
            /// <summary>
            /// Type holds one of three string values, all sharing the NETSPK_CTRL_ prefix. There is
            /// no enum for them.
            /// </summary>
            public const string NETSPK_CTRL_SYNC_ACTION = "NETSPK_CTRL_SYNC_ACTION";
            public const string NETSPK_CTRL_OFFLINE_ACTION = "NETSPK_CTRL_OFFLINE_ACTION";
        }

        public class Id
        {
            public static readonly string ColumnName = typeof(Id).Name;
            public static readonly System.Type ColumnType = typeof(decimal);
        }

        public class Name
        {
            /// <summary>
            /// Inside this class, typeof(Name) refers to the nested class itself, and the trailing
            /// .Name is the System.Type property, so the result is "Name".
            /// </summary>
            public static readonly string ColumnName = typeof(Name).Name;
            public static readonly System.Type ColumnType = typeof(string);
        }

        public class Reference
        {
            public static readonly string ColumnName = typeof(Reference).Name;
            public static readonly System.Type ColumnType = typeof(decimal);
        }

        public class Sched 
        {
            public static readonly string ColumnName = typeof(Sched).Name;
            public static readonly System.Type ColumnType = typeof(string);
            /// <summary>
            /// SchedType numbers the schedule kinds from NONE = 0 to ONCE = 4, while the Sched
            /// column itself stores a string.
            /// </summary>
            public enum SchedType
            {
                NONE = 0,
                DAILY = 1,
                WEEKLY = 2,
                MONTHLY = 3,
                ONCE = 4
            }
        }

        public class Hour 
        {
            public static readonly string ColumnName = typeof(Hour).Name;
            public static readonly System.Type ColumnType = typeof(decimal);
        }

        public class Min
        {
            public static readonly string ColumnName = typeof(Min).Name;
            public static readonly System.Type ColumnType = typeof(decimal);
        }

        public class Year
        {
            public static readonly string ColumnName = typeof(Year).Name;
            public static readonly System.Type ColumnType = typeof(decimal);
        }

        public class Month
        {
            public static readonly string ColumnName = typeof(Month).Name;
            public static readonly System.Type ColumnType = typeof(decimal);
        }

        public class Day
        {
            public static readonly string ColumnName = typeof(Day).Name;
            public static readonly System.Type ColumnType = typeof(decimal);
        }

        public class Weeks
        {
            public static readonly string ColumnName = typeof(Weeks).Name;
            public static readonly System.Type ColumnType = typeof(decimal);
        }

        /// <summary>
        /// The seven MaskOfDays_ columns hold one bool per weekday. For example, a task that runs
        /// on Monday and Friday sets only MONDAY_MASK and FRIDAY_MASK to true.
        /// </summary>
        public class MaskOfDays_SUNDAY_MASK
        {
            public static readonly string ColumnName = typeof(MaskOfDays_SUNDAY_MASK).Name;
            public static readonly System.Type ColumnType = typeof(bool);
        }

        public class MaskOfDays_MONDAY_MASK
        {
            public static readonly string ColumnName = typeof(MaskOfDays_MONDAY_MASK).Name;
            public static readonly System.Type ColumnType = typeof(bool);
        }

        public class MaskOfDays_TUESDAY_MASK
        {
            public static readonly string ColumnName = typeof(MaskOfDays_TUESDAY_MASK).Name;
            public static readonly System.Type ColumnType = typeof(bool);
        }

        public class MaskOfDays_WEDNESDAY_MASK
        {
            public static readonly string ColumnName = typeof(MaskOfDays_WEDNESDAY_MASK).Name;
            public static readonly System.Type ColumnType = typeof(bool);
        }

        public class MaskOfDays_THURSDAY_MASK
        {
            public static readonly string ColumnName = typeof(MaskOfDays_THURSDAY_MASK).Name;
            public static readonly System.Type ColumnType = typeof(bool);
        }

        public class MaskOfDays_FRIDAY_MASK
        {
            public static readonly string ColumnName = typeof(MaskOfDays_FRIDAY_MASK).Name;
            public static readonly System.Type ColumnType = typeof(bool);
        }

        public class MaskOfDays_SATURDAY_MASK
        {
            public static readonly string ColumnName = typeof(MaskOfDays_SATURDAY_MASK).Name;
            public static readonly System.Type ColumnType = typeof(bool);
        }

        public class DayOfMonth
        {
            public static readonly string ColumnName = typeof(DayOfMonth).Name;
            public static readonly System.Type ColumnType = typeof(decimal);
        }

        public class Days
        {
            public static readonly string ColumnName = typeof(Days).Name;
            public static readonly System.Type ColumnType = typeof(decimal);
        }

        public class Flags_MONTHLY_BY_ORDINAL
        {
            public static readonly string ColumnName = typeof(Flags_MONTHLY_BY_ORDINAL).Name;
            public static readonly System.Type ColumnType = typeof(bool);
        }

        public class DayOfWeek
        {
            /// <summary>
            /// The qualification makes it plain that this is the nested class and not
            /// System.DayOfWeek, which using System brings into scope. Inside this class the nested
            /// type would win the name lookup either way.
            /// </summary>
            public static readonly string ColumnName = typeof(SCHED_TASKS.DayOfWeek).Name;
            public static readonly System.Type ColumnType = typeof(string);
        }

        public class Ordinal
        {
            public static readonly string ColumnName = typeof(Ordinal).Name;
            public static readonly System.Type ColumnType = typeof(string);
            /// <summary>
            /// OrdinalType numbers first to fourth as 1 to 4 and LAST as -1, so sorting by numeric
            /// value puts LAST before NR_1ST. The Ordinal column itself stores a string.
            /// </summary>
            public enum OrdinalType
            {
                NR_1ST = 1,
                NR_2ND = 2,
                NR_3RD = 3,
                NR_4TH = 4,
                LAST = -1
            }
        }

    }

        #endregion
    #endregion
}
