/*
 * Holds the shared state for editing one scheduler's actions: the scheduler id, the
 * auto-activation flag, lookup dictionaries for sessions, sources, source types, playlists and
 * device sources keyed by decimal ids, and the action lists keyed by int. Listeners subscribe to
 * OnChange. Replacing SchedActions raises it with both arguments null, while NotifyChange raises
 * it for one action id and row. Deleting an action goes through the DeleteSchedulerAction delegate
 * field, which the owner assigns. The nested Playlist and DeviceSources holders start with empty
 * Items lists.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace ZaldeDex.Scheduler
{
    public class Actions
    {
        

        /// <summary>
        /// Starts at -1 until the owner assigns a scheduler.
        /// </summary>
        public decimal SchedulerId
        {
            get { return schedulerId; }
            set { schedulerId = value; }
        }

        public bool AutoCreateSchedActivation
        {
            get { return autoCreateSchedActivation; }
            set { autoCreateSchedActivation = value; }
        }

        /// <summary>
        /// A call with a null actionId and a null row means the whole action set was replaced, as
        /// raised by the SchedActions setter.
        /// </summary>
        public delegate void ActionsChangedDelegate(decimal? actionId, DataRow dataRow);
        public delegate void DeleteSchedulerActionDelegate(decimal actionId, bool setActive);
        /// <summary>
        /// A plain delegate field rather than an event, so the owner assigns a single target; this
        /// class never invokes it.
        /// </summary>
        public DeleteSchedulerActionDelegate DeleteSchedulerAction;
        public event ActionsChangedDelegate OnChange;

        private Dictionary<decimal, LinkedList<decimal>> m_sessionSourceIds;
        private Dictionary<decimal, string> m_sessionNames;
        private Dictionary<decimal, string> m_sourceNames;
        private Dictionary<decimal, string> m_sourceTypes;
        /// <summary>
        /// Keyed by int, unlike the other lookups, which use decimal ids.
        /// </summary>
        private Dictionary<int, List<DbAssignSchedulerContainer.SchedAction>> m_schedulerActions;


        private decimal schedulerId = -1;
        private bool autoCreateSchedActivation = true;

        public Dictionary<int, List<DbAssignSchedulerContainer.SchedAction>> SchedActions
        {
            get { return m_schedulerActions; }
            set 
            { 
                // The field is stored before OnChange is raised, so handlers that read
                // SchedActions see the new dictionary.
                m_schedulerActions = value;
                if (OnChange != null)
                {
                    OnChange(null,null);
                }
            }
        }

        public Dictionary<decimal, LinkedList<decimal>> SessionSourceIds
        {
            get { return m_sessionSourceIds; }
            set { m_sessionSourceIds = value; }
        }

        public Dictionary<decimal, string> SessionNames
        {
            get { return m_sessionNames; }
            set { m_sessionNames = value; }
        }

        public Dictionary<decimal, string> SourceNames
        {
            get { return m_sourceNames; }
            set { m_sourceNames = value; }
        }

        public Dictionary<decimal, string> SourceTypes
        {
            get { return m_sourceTypes; }
            set { m_sourceTypes = value; }
        }


        public Dictionary<decimal, Playlist> SourcePlaylist
        {
            get;
            set;
        }

        public Dictionary<decimal, DeviceSources> SiteDeviceSourcelist
        {
            get;
            set;
        }


        public class Playlist
        {
            public Playlist()
            {
                this.Items = new List<PlaylistItem>();
            }
            
            public List<PlaylistItem> Items { get; set; }
        }

        public class PlaylistItem
        {
            public System.Decimal fileId;
            public System.Decimal priority;
            public System.String fileName;
        }

        public class DeviceSources
        {
            public DeviceSources()
            {
                this.Items = new List<DeviceSourceItem>();
            }
            public List<DeviceSourceItem> Items { get; set; }
        }

        public class DeviceSourceItem
        {
            public decimal id;
            public decimal devId;
            public String name;
        }

        /// <summary>
        /// Lets code outside this class raise OnChange, because C# only allows an event to be
        /// invoked from inside its declaring class.
        /// </summary>
        public void NotifyChange(decimal? actionId, DataRow dataRow)
        {
            if (OnChange != null) { OnChange(actionId, dataRow); }
        }
    }
}
