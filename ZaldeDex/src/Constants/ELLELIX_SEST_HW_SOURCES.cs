/*
 * Names the ELLELIX_SEST_HW_SOURCES table and its columns, each taken from a nested class name
 * through typeof(...).Name. HwSourceId is typed decimal, pName string and Flags_RECORD bool.
 */
using System;

namespace ZaldeDex.Constants
{
    public class ELLELIX_SEST_HW_SOURCES
    {
        /// <summary>
        /// The constructor is public, but every member is static, so creating an instance gives no
        /// extra access.
        /// </summary>
        public ELLELIX_SEST_HW_SOURCES() { }
        
        public static readonly string TableName = typeof(ELLELIX_SEST_HW_SOURCES).Name;
        
        public class HwSourceId
        {
            public static readonly string ColumnName = typeof(HwSourceId).Name;
            public static readonly Type ColumnType = typeof(decimal);
        }

        public class pName
        {
            public static readonly string ColumnName = typeof(pName).Name;
            public static readonly Type ColumnType = typeof(string);
        }

        public class Flags_PLAYBACK
        {
            public static readonly string ColumnName = typeof(Flags_PLAYBACK).Name;
        }

        public class Flags_RECORD
        {
            public static readonly string ColumnName = typeof(Flags_RECORD).Name;
            public static readonly Type ColumnType = typeof(bool);
        }
    }
}
