/*
 * Names the ELLELIX_SEST_SESSIONS_SOURCES table and its decimal Id, SessionId and SourceId
 * columns, each name taken from the nested class name. The nested Type class holds text constants
 * for its column and also the ValueType enum. For HW through COMMON_SRC, an enum member's name
 * turned into a string gives the same text as the matching constant.
 */
using System;

namespace ZaldeDex.Constants
{
    public class ELLELIX_SEST_SESSIONS_SOURCES : BasicTable
    {
        private ELLELIX_SEST_SESSIONS_SOURCES() { }

        public static readonly string TableName = typeof(ELLELIX_SEST_SESSIONS_SOURCES).Name;

        public class Id
        {
            public static readonly string ColumnName = typeof(Id).Name;
            public static readonly System.Type ColumnType = typeof(decimal);
        }

        public class SessionId
        {
            public static readonly string ColumnName = typeof(SessionId).Name;
            public static readonly System.Type ColumnType = typeof(decimal);
        }

        public class SourceId
        {
            public static readonly string ColumnName = typeof(SourceId).Name;
            public static readonly System.Type ColumnType = typeof(decimal);
        }

        public class Type
        {
            public const string HW = "HW";
            public const string REMOTE_PLAY_LIST = "REMOTE_PLAY_LIST";
            public const string LOCAL_PLAY_LIST = "LOCAL_PLAY_LIST";
            public const string PLAY_LIST = "PLAY_LIST";
            public const string GEN_VIEW = "GEN_VIEW";
            public const string VIRTUAL_INPUT = "VIRTUAL_INPUT";
            public const string PORTS = "PORTS";
            public const string PORT = "PORT";
            public const string RADIOS = "RADIOS";
            public const string RADIO = "RADIO";
            public const string FREE_RIDE = "FREE_RIDE";
            public const string USER = "USER";

            public const string COMMON_SRC = "COMMON_SRC";
            public const string MIKE = "MIKE";
            public const string SPEAKER = "SPEAKER";

            private Type() { }

            public static readonly string ColumnName = typeof(Type).Name;
            public static readonly System.Type ColumnType = typeof(string);

            /// <summary>
            /// Members are numbered from 0 in order, so HW is 0 and BRIDGE is 13, and inserting a
            /// member shifts every later value. BRIDGE has no string constant, and MIKE and SPEAKER
            /// have no enum member, so parsing "MIKE" into ValueType throws, and BRIDGE has no
            /// constant to compare with.
            /// </summary>
            public enum ValueType
            {
                HW,
                REMOTE_PLAY_LIST,
                LOCAL_PLAY_LIST,
                PLAY_LIST,
                GEN_VIEW,
                VIRTUAL_INPUT,
                PORTS,
                PORT,
                RADIOS,
                RADIO,
                FREE_RIDE,
                USER,
                COMMON_SRC,
                BRIDGE,
            }
        }
    }
}
