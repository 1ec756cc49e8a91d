/*
 * Names the ELLELIX_SRVT_OFFLINE_ACTIONS table and its columns, each read from the nested class
 * name through typeof(...).Name and paired with a ColumnType. ActionId, Id, TaskId and SyncTaskId
 * are decimal, pName and ActionType are strings, and Flags_SYNC_NOW is bool.
 */
using System;

namespace ZaldeDex.Constants
{
    public class ELLELIX_SRVT_OFFLINE_ACTIONS
    {
        public ELLELIX_SRVT_OFFLINE_ACTIONS() { }

        public static readonly string TableName = typeof(ELLELIX_SRVT_OFFLINE_ACTIONS).Name;
        
        public class ActionId
        {
            public static readonly string ColumnName = typeof(ActionId).Name;
            public static readonly Type ColumnType = typeof(decimal);
        }

        public class Id
        {
            public static readonly string ColumnName = typeof(Id).Name;
            public static readonly Type ColumnType = typeof(decimal);
        }

        public class TaskId
        {
            public static readonly string ColumnName = typeof(TaskId).Name;
            public static readonly Type ColumnType = typeof(decimal);
        }
        public class SyncTaskId
        {
            public static readonly string ColumnName = typeof(SyncTaskId).Name;

            public static readonly Type ColumnType = typeof(decimal);
        }

        public class pName
        {
            public static readonly string ColumnName = typeof(pName).Name;
            public static readonly Type ColumnType = typeof(string);
        }

        /// <summary>
        /// Unlike the Type classes of the session tables, ActionType lists no value constants, so
        /// its allowed text is not defined here.
        /// </summary>
        public class ActionType
        {
            public static readonly string ColumnName = typeof(ActionType).Name;
            public static readonly Type ColumnType = typeof(string);
        }

        public class Flags_SYNC_NOW
        {
            public static readonly string ColumnName = typeof(Flags_SYNC_NOW).Name;
            public static readonly Type ColumnType = typeof(bool);
        }
    }
}
