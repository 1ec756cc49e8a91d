/*
 * Describes one table as constants: the table name, plus one nested class per column holding that
 * column's name and its .NET type. Each name comes from typeof(...).Name on its own class, so
 * renaming a class changes the table or column name it yields. Callers use these values without
 * creating objects.
 */
using System;

namespace ZaldeDex.Constants
{
    public class DB_TIME_CONDITIONS : BasicTable
    {
        /// <summary>
        /// Private constructor, so the class is reached only through its static members.
        /// </summary>
        DB_TIME_CONDITIONS() {}

        public static readonly string TableName = typeof(DB_TIME_CONDITIONS).Name;

        public class Id
        {
            public static readonly string ColumnName = typeof(Id).Name;
            public static readonly Type ColumnType = typeof(decimal);
        }

        public class Name
        {
            public static readonly string ColumnName = typeof(Name).Name;
            public static readonly Type ColumnType = typeof(string);
        }

        public class Owner_Type
        {
            public static readonly string ColumnName = typeof(Owner_Type).Name;
            public static readonly Type ColumnType = typeof(string);
        }

        public class Owner_Id
        {
            public static readonly string ColumnName = typeof(Owner_Id).Name;
            public static readonly Type ColumnType = typeof(decimal);
        }

        public class pp
        {
            public static readonly string ColumnName = typeof(pp).Name;
            public static readonly Type ColumnType = typeof(decimal);
        }
    }
}
