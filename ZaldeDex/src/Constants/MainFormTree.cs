/*
 * Holds string constants whose values equal their names; because they are const, they are compiled
 * into callers. The sessions, zones, offline and scheduler entries each come as a plain key and a
 * _WPF key, so the two forms are always distinct strings.
 */
using Telerik.Windows.Controls;

namespace ZaldeDex.Constants
{
    public class MainFormTree
    {
        public const string TREE_SESSIONS = "TREE_SESSIONS";
        public const string TREE_SESSIONS_WPF = "TREE_SESSIONS_WPF";
        public const string TREE_SPEAKERS = "TREE_SPEAKERS";
        public const string TREE_ZONES = "TREE_ZONES";
        public const string TREE_ZONES_WPF = "TREE_ZONES_WPF";
        public const string TREE_USERS = "TREE_USERS";
        public const string TREE_SOURCES = "TREE_SOURCES";
        public const string TREE_ADMIN = "TREE_ADMIN";
        public const string TREE_OFFLINE = "TREE_OFFLINE";
        public const string TREE_OFFLINE_WPF = "TREE_OFFLINE_WPF";
        /// <summary>
        /// The value is spelled SHEDULER, as is its _WPF partner, and any code comparing against it
        /// must use that exact text.
        /// </summary>
        public const string TREE_SHEDULER = "TREE_SHEDULER";
        public const string TREE_SHEDULER_WPF = "TREE_SHEDULER_WPF";
        public const string TREE_SITES = "TREE_SITES";
    }
}
