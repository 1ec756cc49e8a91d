/*
 * A speaker node in the zone tree that tracks a connection state and a synchronisation state and
 * turns them into an icon, a localized tooltip and a group state. Setting State picks the icon
 * base and raises notices for ToolTip and IconPath. Setting SyncState derives SyncInProgress,
 * which decides whether SyncProgress appears in the tooltip as a percentage. UpdateGroupState maps
 * State onto the group state that a Zone reads after it asks its items to update. The tooltip text
 * is rebuilt on each read from text keys kept in two lookup tables.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

using CommonUtils.General;

using ZaldeDex.Constants;
using ZaldeDex.Common;
using ZaldeDex.Entities;
using ZaldeDex;

namespace ZaldeDex.Zones
{
    public class Speaker : HierarchicalItem
    {
        public enum SpeakerState
        {
            Idle,
            NotInDb,
            Logged,
            Transmitting
        };

        public enum SpeakerSyncState
        {
            Idle,
            Busy,
            Changed,
            Pending,
            Waiting,
            Processing,
            Collecting,
            Error,
            Done
        };

        /// <summary>
        /// The full constructor runs Initialize, so a speaker built this way starts with State and
        /// SyncState Idle and ChannelId -1.
        /// </summary>
        public Speaker(string title, decimal id, int volume, bool muted) :
            base(title, Type.SPEAKER, id, volume, muted)
        {
            Initialize();
        }

        /// <summary>
        /// The title-only constructor passes id -1, volume 4096 and not muted, and does not call
        /// Initialize itself. State and SyncState keep their enum default, Idle, and ChannelId
        /// keeps 0.
        /// </summary>
        public Speaker(string title) :
            base(title, Type.SPEAKER, -1, 4096, false)
        {
        }

        /// <summary>
        /// IconPathBase is first set to "logged", but the State assignment below replaces it with
        /// "offline", because Idle falls to the default case of the State setter.
        /// </summary>
        protected override void Initialize()
        {
            IconPathBase = "logged";
            State = SpeakerState.Idle;
            SyncState = SpeakerSyncState.Idle;
            ChannelId = -1;
        }

        public SpeakerState State
        {
            get { return m_state; }
            // Only Logged and Transmitting have their own icons. Idle and NotInDb both get the
            // offline icon. ToolTip and IconPath are notified on every set, even when the value is
            // unchanged.
            set 
            { 
                m_state = value;
                switch (m_state)
                {
                    case SpeakerState.Logged:
                        IconPathBase = "logged"; 
                        break;
                    case SpeakerState.Transmitting:
                        IconPathBase = "transmitt_green";
                        break;
                    default: 
                        IconPathBase = "offline"; 
                        break;
                }
                NotifyPropertyChanged("ToolTip");
                NotifyPropertyChanged("IconPath");
            }
        }

        public SpeakerSyncState SyncState
        {
            get { return m_syncState; }
            // SyncInProgress is true only for Processing and Collecting. Busy shares their tooltip
            // text, but it shows no percentage because SyncInProgress stays false.
            set 
            { 
                m_syncState = value;

                if (m_syncState == SpeakerSyncState.Processing ||
                    m_syncState == SpeakerSyncState.Collecting)
                {
                    SyncInProgress = true;
                }
                else
                {
                    SyncInProgress = false;
                }

                NotifyPropertyChanged("ToolTip");
            }
        }

        public bool SyncInProgress
        {
            get { return m_syncInProgress; }
            // Notices are raised only on a real change. Repeated sets to the same value are
            // silent.
            set 
            { 
                if (m_syncInProgress != value)
                {
                    m_syncInProgress = value;
                    NotifyPropertyChanged("SyncInProgress");
                    NotifyPropertyChanged("ToolTip");
                }
            }
            
            
        }

        public double SyncProgress
        {
            get { return m_syncProgress; }
            // The value is compared exactly as a double, and notices are raised only when it
            // differs.
            set 
            { 
                if (m_syncProgress != value)
                {
                    m_syncProgress = value;
                    NotifyPropertyChanged("SyncProgress");
                    NotifyPropertyChanged("ToolTip");
                }
            }
        }

        /// <summary>
        /// This is -1 after the full constructor and 0 after the title-only one. Nothing here reads
        /// it.
        /// </summary>
        public decimal ChannelId { get; set; }

        private SpeakerState m_state;
        private SpeakerSyncState m_syncState;
        private bool m_syncInProgress = false;
        private double m_syncProgress = 0;

        public override string ToolTip
        {
            get
            {
                // Volume is stored in absolute units and shown as a percentage. InitLngStates
                // rebuilds both lookup tables on every read, so they are filled before the
                // indexers below use them.
                int volume = VolumeConverter.AbsoluteToPercentage(Volume);
                InitLngStates();
                // Builds three lines: state, sync state and volume. Progress is rounded by adding
                // 0.5 and truncating, so 42.5 shows as [43%] and 42.4 shows as [42%]. The muted
                // marker is appended only when Muted is true.
                string toolTip =
                    CommonUtils.National.GetText("ZONES_TOOLTIP_STATE") + ": " + CommonUtils.National.GetText(lngState[State]) + "\n" +
                    CommonUtils.National.GetText("ZONES_TOOLTIP_SYNC") + ": " + CommonUtils.National.GetText(lngSyncState[SyncState]) +
                        (SyncInProgress ? (" [" + ((int)(SyncProgress + 0.5)) + "%]") : "") + "\n" +
                    CommonUtils.National.GetText("ZONES_TOOLTIP_VOLUME") + ": " + volume + "%" + (Muted ? " [" + CommonUtils.National.GetText("ZONES_TOOLTIP_MUTED") + "]" : "");

                return toolTip;
            }
        }

        Dictionary<SpeakerState, string> lngState;
        Dictionary<SpeakerSyncState, string> lngSyncState;

        /// <summary>
        /// Every member of both enums has an entry here, so the lookups in ToolTip find a key. A
        /// new enum member needs an entry, or the Dictionary indexer throws KeyNotFoundException.
        /// Processing, Collecting and Busy share one text key.
        /// </summary>
        private void InitLngStates()
        {
            lngState = new Dictionary<SpeakerState, string>();
            lngState.Add(SpeakerState.Logged, "ZONES_TOOLTIP_STATE_LOGGED");
            lngState.Add(SpeakerState.Idle, "ZONES_TOOLTIP_STATE_IDLE");
            lngState.Add(SpeakerState.Transmitting, "ZONES_TOOLTIP_STATE_TRANS");
            lngState.Add(SpeakerState.NotInDb, "ZONES_TOOLTIP_STATE_NOTINDB");

            lngSyncState = new Dictionary<SpeakerSyncState, string>();
            lngSyncState.Add(SpeakerSyncState.Done, "ZONES_TOOLTIP_STATESYNC_DONE");
            lngSyncState.Add(SpeakerSyncState.Idle, "ZONES_TOOLTIP_STATESYNC_IDLE");
            lngSyncState.Add(SpeakerSyncState.Changed, "ZONES_TOOLTIP_STATESYNC_CHANGED");
            lngSyncState.Add(SpeakerSyncState.Pending, "ZONES_TOOLTIP_STATESYNC_PENDING");
            lngSyncState.Add(SpeakerSyncState.Processing, "ZONES_TOOLTIP_STATESYNC_PROCESS");
            lngSyncState.Add(SpeakerSyncState.Collecting, "ZONES_TOOLTIP_STATESYNC_PROCESS");
            lngSyncState.Add(SpeakerSyncState.Busy, "ZONES_TOOLTIP_STATESYNC_PROCESS");
            lngSyncState.Add(SpeakerSyncState.Waiting, "ZONES_TOOLTIP_STATESYNC_WAITING");
            lngSyncState.Add(SpeakerSyncState.Error, "ZONES_TOOLTIP_STATESYNC_ERROR");
        }


        /// <summary>
        /// A plain stored value. Unlike Zone, setting it changes no icon and raises no notice.
        /// </summary>
        public override GroupStateEnum GroupState
        {
            get { return m_groupState; }
            set { m_groupState = value; }
        }

        /// <summary>
        /// Idle and NotInDb both become Error, so a Zone holding such a speaker rolls up to Error
        /// and shows the red group icon.
        /// </summary>
        public override void UpdateGroupState()
        {
            switch (State)
            {
                case SpeakerState.Logged: m_groupState = GroupStateEnum.Logged; break;
                case SpeakerState.Transmitting: m_groupState = GroupStateEnum.Transmitting; break;
                default: m_groupState = GroupStateEnum.Error; break;
            }
        }

    }

}
