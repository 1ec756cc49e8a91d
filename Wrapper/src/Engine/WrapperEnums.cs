/*
 * Shared vocabulary of the wrapper: the modes it runs in, the parts it can start, the
 * notifications it raises, the states of its database connection, save and sync steps, the operand
 * and operator kinds of the script expression parser, and the array and structure shapes that
 * script values take. WrapperMain reads DbMode and WrapperComponent to choose what to start and
 * which tabs to show, and it sends WrapperInfoEvent values through WrapperInfoEventDel. Aliases
 * share numeric values with the first spelling, so a comparison against any one spelling also
 * matches its aliases.
 */
using System;
using System.Data;
using System.Xml.Serialization;

namespace Wrapper
{
    /// <summary>
    /// Mode of the wrapper. The files spell its members three ways; aliases carry equal values.
    /// The bits of Online, Offline, OfflineConnected, Uninitialized (Login/NONE) and OfflineTrace
    /// are those of CommonAppAPI.AppMode. True/False serve DeviceConnection.m_AutoLogin. XML (settings) uses the
    /// first spelling of each value.
    /// </summary>
    public enum DbMode
    {
        /// <summary>
        /// False is the only member with value 0, so an unset DbMode field reads as False. The enum
        /// is not [Flags], although each distinct value is a single bit.
        /// </summary>
        False = 0,
        Online = 1,
        [XmlIgnore]
        ONLINE = Online,
        Offline = 2,
        [XmlIgnore]
        OFFLINE = Offline,
        [XmlIgnore]
        DESKTOP = Offline,
        OfflineConnected = 4,
        [XmlIgnore]
        OFFLINE_CONNECTED = OfflineConnected,
        Uninitialized = 8,
        [XmlIgnore]
        Login = Uninitialized,
        [XmlIgnore]
        NONE = Uninitialized,
        OfflineTrace = 16,
        [XmlIgnore]
        OFFLINE_TRACE = OfflineTrace,
        WrapperDisabled = 32,
        OnlinePreview = 64,
        ConnectedToOnline = 128,
        ConnectedToOffline = 256,
        DBONLY = 512,
        ENDUSER = 1024,
        /// <summary>
        /// True sits at 2048, above every mode bit, so it cannot clash with a real mode value.
        /// </summary>
        True = 2048,
    }

    /// <summary>Parts of the wrapper started by WrapperMain.Init (bit flags).</summary>
    [Flags]
    public enum WrapperComponent
    {
        None = 0,
        Db = 1,
        Trace = 2,
        Cti = 4,
        Audio = 8,
        /// <summary>
        /// All is 1|2|4|8 = 15. InitCore tests each bit with &amp;, and None (0) makes the mode
        /// WrapperDisabled instead of Uninitialized.
        /// </summary>
        All = Db | Trace | Cti | Audio,
    }

    /// <summary>Notifications sent through WrapperMain.InfoEventDelegate (WinForms and WPF spellings).</summary>
    public enum WrapperInfoEvent
    {
        WrapperInitialized,
        ModeInfo,
        ShowTraceDisplay,
        HideTraceDisplay,
        TabsToShow,
        /// <summary>
        /// MODE_CHANGED equals ModeInfo (1). LOGIN_SUCCEQDED restarts the numbering at 100, so the
        /// three members after it are 101 to 103, apart from the first five values (0 to 4).
        /// </summary>
        MODE_CHANGED = ModeInfo,
        LOGIN_SUCCEQDED = 100,
        SHOW_DEBUG_OUTPUT,
        NEW_RECEIVER_CONNECTED,
        USER_RIGHTS_CHANGED,
    }

    public enum WrapperOutputType
    {
        Text,
        Debug,
        Warning,
        Error,
        Optimize,
    }

    public enum LoginState
    {
        Logged,
        UnsuccesfullTryToLog,
    }

    public enum DeviceTrace
    {
        Disabled,
        Enabled,
    }

    public delegate void WrapperVoidDel();
    public delegate void WrapperBoolDel(bool value);
    public delegate void WrapperIntDel(int value);
    public delegate int WrapperRetIntDel();
    public delegate bool WrapperRetBoolDel();
    public delegate void WrapperDecimalDel(decimal value);
    public delegate void WrapperObjectDel(object value);
    public delegate void WrapperDataRowDel(DataRow row);
    public delegate void WrapperStringDel(string value);
    /// <summary>
    /// pars is a params array, so a call such as InfoEvent(WrapperInfoEvent.ModeInfo) hands
    /// handlers an empty array rather than null.
    /// </summary>
    public delegate void WrapperInfoEventDel(WrapperInfoEvent ev, params object[] pars);

    /// <summary>State of the connection state machine in DbMain.</summary>
    public enum DbState
    {
        /// <summary>
        /// NotConnected is 0, so a DbState that has never been assigned reads as not connected.
        /// </summary>
        NotConnected,
        SecureKey,
        Info,
        Scheme,
        Connected,
        BackupBegin,
        BackupInd,
        BackupEnd,
        RestoreReq,
        RestoreBegin,
        RestoreInd,
        RestoreCommit,
        RestoreEnd,
        GetBegin,
        GetInd,
        GetTranState,
        GetEnd,
        PutNul,
        PutLockTran,
        PutBegin,
        PutReq,
        PutCommit,
        PutEnd,
    }

    public enum DbDataSetType
    {
        Act,
        ActConnected,
        Stored,
        Changes,
        Online,
    }

    public enum DbConState
    {
        ReadPk,
        AddRowsAll,
        AddRowsSome,
        ReplaceRowsAll,
        ReplaceRowsSome,
        AddColumns,
        ReplaceColumns,
        SubscribeRows,
        SubscribeColumns,
        NotifyModify,
        NotifyDelete,
    }

    public enum DbCmdType
    {
        ReadPk,
        ReadRows,
        ReadColumns,
        NotifyModify,
        NotifyDelete,
    }

    public enum DbSaveAction
    {
        Insert,
        Update,
        Delete,
    }

    public enum DbSaveState
    {
        WaitCommands,
        BeginTran,
        Send,
        EndTran,
        Finished,
    }

    public enum DbSyncType
    {
        Canceled,
        Changes,
        Backup,
        Restore,
    }

    public enum DbChooseSyncTypeChanges
    {
        None,
        Changes,
        DiscardChanges,
    }

    public enum DbSchemeDiff
    {
        Same,
        Incompatible,
    }

    /// <summary>Events reported by DbExternal.m_Event.</summary>
    public enum EDbEvent
    {
        Command,
        NotifyInsert,
        NotifyModify,
        NotifyDelete,
        SyncIndKeys,
        SyncIndRecords,
        SyncIndRowKeys,
        SyncNotifyInsert,
        SyncNotifyUpdate,
        SyncNotifyDelete,
        SyncCommit,
    }

    public enum EDbLoadState
    {
        None,
        Some,
        Partial,
        All,
        Volatile,
        External,
    }

    public enum EDbPkAffect
    {
        One,
        Some,
        All,
    }

    public enum EDbStorageType
    {
        Nul,
        Db,
        Cfg,
    }

    public enum EDbSyncType
    {
        Backup,
        RestoreAndHoldOn,
        GetChanges,
        PutChanges,
    }

    public enum EDbExternalColumnType
    {
        Integer,
        Char,
        PChar,
        DateTime,
        TimeStamp,
        Image,
        Uuid,
    }

    public enum EDbExternalColumnFormat
    {
        Default,
        Unsigned,
        Hex,
        Bin,
        Bool,
        Enum,
        BitField,
        DateTime,
        IpAddr,
        MacAddr,
    }

    /// <summary>Operators and operand kinds of the DbXmlTask expression parser.</summary>
    public enum EOperator
    {
        /// <summary>
        /// Members take the default numbering from End = 0, through the operand kinds (Empty to
        /// Secured, 1 to 7), to the operators (LBracket = 8 to Has = 26).
        /// </summary>
        End,
        Empty,
        Object,
        String,
        Decimal,
        Array,
        Struct,
        Secured,
        LBracket,
        RBracket,
        Or,
        And,
        Not,
        Equals,
        NotEquals,
        Less,
        ELess,
        Greater,
        EGreater,
        Plus,
        Minus,
        UnaryMinus,
        Mul,
        Div,
        Mod,
        Len,
        Has,
    }

    /// <summary>Array value of a script variable.</summary>
    public interface IDbXmlArray
    {
        /// <summary>
        /// The index and Length are decimal, not int. A caller holding an int converts it
        /// implicitly.
        /// </summary>
        object Get(decimal index);
        void Set(decimal index, object value);
        decimal Length { get; }
    }

    /// <summary>Structure value of a script variable.</summary>
    public interface IDbXmlStruct
    {
        object Get(string name);
        void Set(string name, object value);
        /// <summary>
        /// Has tells whether a member exists. What Get returns for a missing name is up to each
        /// implementation.
        /// </summary>
        bool Has(string name);
    }

    public static class AppConsts
    {
        /// <summary>
        /// These are const, so their values are copied into every assembly that uses them. Changing
        /// a value needs those assemblies to be rebuilt.
        /// </summary>
        public const string DbFileName = "db.xml";
        public const string DbCacheDir = "DbCache";
    }
}
