/*
 * Runs named database commands through DbXmlExecutor and reports each finished task through a
 * matching static event. Initialize registers the session and source XML resources once. Each
 * public method passes a command name, a callback and positional arguments to
 * DbXmlExecutor.Execute. The callback wraps the finished task in DbXmlTaskEventArgs and hands it
 * to a private raiser, which fires the event only when it has subscribers. DbXmlSharedStruct
 * bundles a source's id and type into one IDbXmlStruct argument for AddSessionSource.
 */
using System;
using Wrapper;
using System.Collections;

namespace NetSpkSharedResources
{
    public class DbXmlSharedStruct : IDbXmlStruct
    {
        /// <summary>
        /// The constructor seeds the "Id" and "SourceType" keys, and Set never adds keys, so these
        /// stay the only members unless code with access to m_data adds more.
        /// </summary>
        private Hashtable m_data = new Hashtable();
        public DbXmlSharedStruct()
        {
            Id = 0;
            SourceType = String.Empty;
        }

        /// <summary>
        /// An unknown member gives null instead of throwing. For example, Get("Name") on a new
        /// instance returns null.
        /// </summary>
        public object Get(string member)
        {
            if (!m_data.ContainsKey(member))
            {
                return null;
            }
            return m_data[member];
        }

        /// <summary>
        /// Writes only to members that already exist and silently ignores others. Set("Name", x) on
        /// a new instance leaves Has("Name") false.
        /// </summary>
        public void Set(string member, object value)
        {
            if (m_data.ContainsKey(member))
            {
                m_data[member] = value;
            }
        }

        public bool Has(string member)
        {
            return m_data.ContainsKey(member);
        }

        /// <summary>
        /// The direct unboxing cast works because the setter only stores decimals. The
        /// constructor's Id = 0 also goes through the setter and is stored as 0M.
        /// </summary>
        public decimal Id
        {
            get
            {
                return (decimal)m_data["Id"];
            }
            set
            {
                m_data["Id"] = value;
            }
        }

        /// <summary>
        /// The "as" cast returns null rather than throwing if a non-string value was stored under
        /// this key.
        /// </summary>
        public string SourceType
        {
            get
            {
                return m_data["SourceType"] as string;
            }
            set
            {
                m_data["SourceType"] = value;
            }
        }
    }

    public class DbXmlTaskEventArgs : EventArgs
    {
        public DbXmlTaskEventArgs(DbXmlTask task)
        {
            Task = task;
        }

        public DbXmlTask Task { get; set; }
    }

    public sealed class XmlFunctionsManager
    {
        /// <summary>
        /// Static flag that makes repeated Initialize calls do nothing, so the resources are added
        /// only once per process.
        /// </summary>
        private static bool m_initialized = false;

        public delegate void DbXmlTaskDoneDelegate(DbXmlTaskEventArgs e);

        public static event DbXmlTaskDoneDelegate SessionAdded;
        public static event DbXmlTaskDoneDelegate SessionDeleted;
        public static event DbXmlTaskDoneDelegate SessionSourceAdded;
        public static event DbXmlTaskDoneDelegate SessionDestinationAdded;
        public static event DbXmlTaskDoneDelegate SessionActivated;
        public static event DbXmlTaskDoneDelegate PlaylistSourceAdded;
        public static event DbXmlTaskDoneDelegate Mp3FileAdded;
        public static event DbXmlTaskDoneDelegate Mp3FileDeleted;

        public static void Initialize()
        {
            if (!m_initialized)
            {
                m_initialized = true;
                // The resource names are the keys DbXmlExecutor receives for each embedded XML
                // resource.
                DbXmlExecutor.AddResource("Sessions.xml", XmlFunctionsResources.Sessions);
                DbXmlExecutor.AddResource("Sources.xml", XmlFunctionsResources.Sources);
            }
        }

        public static void AddSession(string name)
        {
            // Fills in defaults: priority 1, channel 0, listeningInHwId -1, a non-local database
            // and masterFadeTime 500.
            AddSession(name, 1M, 0M, -1M, false, 500M);
        }

        public static void AddSession(string name, decimal priority, decimal channel, decimal listeningInHwId, bool isLocalDb, decimal masterFadeTime)
        {
            // Execute receives the arguments in this order after the callback, so reordering
            // parameters changes what the InsertSession command gets.
            DbXmlExecutor.Execute("InsertSession", task => { OnSessionAdded(new DbXmlTaskEventArgs(task)); }, name, priority, channel, listeningInHwId, isLocalDb, masterFadeTime);
        }

        private static void OnSessionAdded(DbXmlTaskEventArgs e) 
        { 
            // With no subscribers, the finished task is dropped without notice.
            if(SessionAdded != null) 
            {
                SessionAdded(e);
            }
        }

        public static void AddSessionSource(decimal sessionId, decimal sourceId, string sourceType, bool isLocalDb = false)
        {
            // The source id and type travel as one struct argument between sessionId and isLocalDb
            // rather than as separate values.
            DbXmlSharedStruct param = new DbXmlSharedStruct();
            param.Id = sourceId;
            param.SourceType = sourceType;

            DbXmlExecutor.Execute("InsertSourceToSession", task => { OnSessionSourceAdded(new DbXmlTaskEventArgs(task)); }, sessionId, param, isLocalDb);
        }

        private static void OnSessionSourceAdded(DbXmlTaskEventArgs e)
        {
            if (SessionSourceAdded != null)
            {
                SessionSourceAdded(e);
            }
        }

        public static void DeleteSession(decimal sessionId, bool isLocalDb = false)
        {
            // The finished task is reported through SessionDeleted.
            DbXmlExecutor.Execute("DeleteSession", task => { OnSessionDeleted(new DbXmlTaskEventArgs(task)); }, sessionId, isLocalDb);
        }

        private static void OnSessionDeleted(DbXmlTaskEventArgs e)
        {
            if (SessionDeleted != null)
            {
                SessionDeleted(e);
            }
        }

        public static void AddSessionDestination(decimal sessionId, decimal destinationId, string destinationType, bool active, bool isLocalDb = false)
        {
            // The active flag is passed straight through, so a destination can be added to a
            // session already inactive.
            DbXmlExecutor.Execute("InsertDestinationToSession", task => { OnSessionDestinationAdded(new DbXmlTaskEventArgs(task)); }, sessionId, destinationId, destinationType, active, isLocalDb);
        }

        private static void OnSessionDestinationAdded(DbXmlTaskEventArgs e)
        {
            if (SessionDestinationAdded != null)
            {
                SessionDestinationAdded(e);
            }
        }

        public static void ActivateSession(decimal sessionId, bool active = true, bool isLocalDb = false)
        {
            // Passing active = false sends the same ActivateSession command with false, and
            // SessionActivated is still raised.
            DbXmlExecutor.Execute("ActivateSession", task => { OnSessionActivated(new DbXmlTaskEventArgs(task)); }, sessionId, active, isLocalDb);
        }

        private static void OnSessionActivated(DbXmlTaskEventArgs e)
        {
            if (SessionActivated != null)
            {
                SessionActivated(e);
            }
        }

        public static void AddPlaylistSource(string name, bool isLocalDb = false)
        {
            // Only the playlist name is sent; the new source's id comes back through the task in
            // PlaylistSourceAdded.
            DbXmlExecutor.Execute("InsertPlayList", task => { OnPlaylistSourceAdded(new DbXmlTaskEventArgs(task)); }, name, isLocalDb);
        }

        private static void OnPlaylistSourceAdded(DbXmlTaskEventArgs e)
        {
            if (PlaylistSourceAdded != null)
            {
                PlaylistSourceAdded(e);
            }
        }

        public static void AddMp3File(decimal playlistSourceId, string filename, decimal priority, bool isLocalDb = false)
        {
            // playlistSourceId selects the playlist the file joins, and priority is sent
            // unchanged.
            DbXmlExecutor.Execute("InsertMP3", task => { OnMp3FileAdded(new DbXmlTaskEventArgs(task)); }, playlistSourceId, filename, priority, isLocalDb);
        }

        private static void OnMp3FileAdded(DbXmlTaskEventArgs e)
        {
            if (Mp3FileAdded != null)
            {
                Mp3FileAdded(e);
            }
        }

        public static void DeleteMp3File(decimal playlistSourceId, decimal fileId, bool isLocalDb = false)
        {
            // The file is identified by both playlistSourceId and fileId, and Mp3FileDeleted
            // reports the finished task.
            DbXmlExecutor.Execute("DeleteMP3", task => { OnMp3FileDeleted(new DbXmlTaskEventArgs(task)); }, playlistSourceId, fileId, isLocalDb);
        }

        private static void OnMp3FileDeleted(DbXmlTaskEventArgs e)
        {
            if (Mp3FileDeleted != null)
            {
                Mp3FileDeleted(e);
            }
        }
    }
}
