/*
 * Names the ELLELIX_SEST_SESSIONS_DESTS table and its columns, each taken from the nested class
 * name with typeof(...).Name and paired with a ColumnType. The nested Type class also holds text
 * values for its column.
 */
using System;

namespace ZaldeDex.Constants
{
    public class ELLELIX_SEST_SESSIONS_DESTS
    {
        private ELLELIX_SEST_SESSIONS_DESTS() { }

        public static readonly string TableName = typeof(ELLELIX_SEST_SESSIONS_DESTS).Name;

        public class SessionId
        {
            public static readonly string ColumnName = typeof(SessionId).Name;
            /// <summary>
            /// System.Type is written in full because inside this class the nested class named Type
            /// hides the System one.
            /// </summary>
            public static readonly System.Type ColumnType = typeof(decimal);
        }

        public class Id
        {
            public static readonly string ColumnName = typeof(Id).Name;
            public static readonly System.Type ColumnType = typeof(decimal);
        }

        public class Flags_ACTIVE
        {
            public static readonly string ColumnName = typeof(Flags_ACTIVE).Name;
            public static readonly System.Type ColumnType = typeof(bool);
        }

        public class Type
        {
            public const string LOCAL_HW = "LOCAL_HW";
            public const string SPEAKER = "SPEAKER";
            public const string COMMON_DST = "COMMON_DST";
            /// <summary>
            /// The constant is named HTTP_DST, but its value is "HTTP", so text read from the
            /// column matches this constant only as "HTTP".
            /// </summary>
            public const string HTTP_DST = "HTTP";
            public const string GROUP = "GROUP";

            public static readonly string ColumnName = typeof(Type).Name;
            public static readonly System.Type ColumnType = typeof(string);
        }
    }
}
