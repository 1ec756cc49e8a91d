/*
 * Gives the ELLELIX_SEST_GEN_VIEWS table name and its column names as strings. Each string is read
 * from its class's own name through typeof(...).Name, so renaming a nested class changes the
 * column name it yields. Each column class pairs that name with a ColumnType.
 */
using System;

namespace ZaldeDex.Constants
{
    public class ELLELIX_SEST_GEN_VIEWS : BasicTable
    {
        private ELLELIX_SEST_GEN_VIEWS() { }

        public static readonly string TableName = typeof(ELLELIX_SEST_GEN_VIEWS).Name;

        public class GenViewId
        {
            public static readonly string ColumnName = typeof(GenViewId).Name;
            public static readonly Type ColumnType = typeof(decimal);
        }

        public class pName
        {
            public static readonly string ColumnName = typeof(pName).Name;
            public static readonly Type ColumnType = typeof(string);
        }

        public class GenTag_Type
        {
            /// <summary>
            /// These are the text values for the GenTag_Type column, kept beside its ColumnName and
            /// ColumnType. They are const, so callers compile the text in and only see a change
            /// when rebuilt.
            /// </summary>
            public const string ARTIST = "ARTIST";
            public const string ALBUM = "ALBUM";
            public const string GENRE = "GENRE";
            public const string MANUAL = "MANUAL";
            public const string DIR = "DIR";

            public static readonly string ColumnName = typeof(GenTag_Type).Name;
            public static readonly Type ColumnType = typeof(string);
        }
    }
}
