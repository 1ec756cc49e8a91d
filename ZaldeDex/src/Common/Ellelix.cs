namespace ZaldeDex.Common
{
    /// <summary>
    /// Table, column and enum names as plain string constants, for code that indexes rows by
    /// name. The typed classes in ZaldeDex.Constants give the same names.
    /// </summary>
    public static class Ellelix
    {
        public static class ELLELIX_SRVT_OFFLINE_ACTIONS
        {
            public const string TableName = "ELLELIX_SRVT_OFFLINE_ACTIONS";
            public const string ActionId = "ActionId";
            public const string ActionType = "ActionType";
            public const string Command = "Command";
            public const string Par1 = "Par1";
            public const string Flags_SCHEDULED = "Flags_SCHEDULED";
            /// <summary>
            /// The play list id: Par1 of a PLAY_LIST command holds a PlayListId of
            /// ELLELIX_SEST_PLAY_LISTS.
            /// </summary>
            public const string PlayListId = "PlayListId";
        }

        public static class ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS
        {
            public const string ActionId = "ActionId";
            public const string RecordId = "RecordId";
            public const string SpeakerId = "SpeakerId";
        }

        public static class ELLELIX_SRVT_SPEAKERS
        {
            public const string SpeakerId = "SpeakerId";
            public const string pName = "pName";
        }

        /// <summary>
        /// The enum of offline commands (Command column).
        /// </summary>
        public static class ELLELIX_SRV_OFFLINE_CMD
        {
            public const string TableName = "ELLELIX_SRV_OFFLINE_CMD";
        }

        /// <summary>
        /// Rows that pair an id with a named path (play lists): the name column.
        /// </summary>
        public static class id_pPath
        {
            public const string pName = "pName";
        }
    }
}
