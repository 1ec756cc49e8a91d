/*
 * Maps the Wrapper's DbMode values onto bit flags so that features can be enabled for sets of
 * modes. The combined masks are Database = 7, All = 31 and Connected = 5.
 */
using System.Collections.Generic;

using Wrapper;

namespace CommonAppAPI
{
    public class AppMode
    {
        public const int Online = 1;
        public const int Offline = 2;
        public const int OfflineConnected = 4;
        public const int Login = 8;
        public const int OfflineTrace = 16;

        public const int Database = Online | Offline | OfflineConnected;
        public const int All = Database | Login | OfflineTrace;

        public const int Connected = OfflineConnected | Online;

        static Dictionary<DbMode, int> m_AppModeDefs;
    
        static AppMode()
        {
            m_AppModeDefs = new Dictionary<DbMode, int>();
            m_AppModeDefs.Add(DbMode.ONLINE, Online);
            m_AppModeDefs.Add(DbMode.OFFLINE, Offline);
            m_AppModeDefs.Add(DbMode.OFFLINE_CONNECTED, OfflineConnected);
            m_AppModeDefs.Add(DbMode.OFFLINE_TRACE, OfflineTrace);
            // DbMode.NONE counts as the Login mode.
            m_AppModeDefs.Add(DbMode.NONE, Login);
        }

        /// <summary>
        /// For a DbMode with no entry, TryGetValue writes 0, so the result is 0 and no flag is set.
        /// </summary>
        public static int GetMode(DbMode mode)
        {
            int appMode = -1;
            m_AppModeDefs.TryGetValue(mode, out appMode);
            return appMode;
        }
    }
}
