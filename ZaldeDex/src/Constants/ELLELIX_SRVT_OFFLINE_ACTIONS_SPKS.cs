using System;

namespace ZaldeDex.Constants
{
    /// <summary>
    /// ActionId here has the same column name and decimal type as in ELLELIX_SRVT_OFFLINE_ACTIONS, so
    /// the values compare without conversion.
    /// </summary>
    public class ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS
    {
        public ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS() { }

        public static readonly string TableName = typeof(ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS).Name;
        
        public class ActionId
        {
            public static readonly string ColumnName = typeof(ActionId).Name;
            public static readonly Type ColumnType = typeof(decimal);
        }

        public class RecordId
        {
            public static readonly string ColumnName = typeof(RecordId).Name;
            public static readonly Type ColumnType = typeof(decimal);
        }

        public class SpeakerId
        {
            public static readonly string ColumnName = typeof(SpeakerId).Name;
            public static readonly Type ColumnType = typeof(decimal);
        }
    }
}
