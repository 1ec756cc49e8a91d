/*
 * Builds the WPF data for the speaker assignments of one offline action.
 * OfflineActionSpeakersSource registers four parameter views and sets the view's DataContext to an
 * object whose Speakers collection the view binds to. A full refresh rebuilds that collection when
 * exactly one action is selected and clears it otherwise. Row-level changes only update existing
 * items: link rows change Assigned, and speaker info rows change sync progress and status. Each
 * item raises PropertyChanged from its setters, so bound controls update without the collection
 * being rebuilt.
 */
using System.ComponentModel;
using System.Data;
using System.Linq;
using ZaldeDex.Constants;
using ZaldeDex.Entities;
using CommonUtils;
using Wrapper;

namespace ZaldeDex.Offline.Source
{
    /// <summary>
    /// One row of the speaker list. Name, Assigned and both sync properties notify on every set,
    /// even when the value is unchanged. SpeakerId and ActionId do not notify and are set once when
    /// the item is created.
    /// </summary>
    public class OfflineActionSpeakersItemSourceData : INotifyPropertyChanged
    {
        private string m_name = string.Empty;
        private bool m_assigned;
        private double m_synchronizationProgress;
        private string m_synchronizationStatus = string.Empty;

        public decimal SpeakerId { get; set; }

        public decimal ActionId { get; set; }

        public string Name
        {
            get { return m_name; }
            set
            {
                m_name = value;
                OnPropertyChanged("Name");
            }
        }

        public bool Assigned
        {
            get { return m_assigned; }
            set
            {
                m_assigned = value;
                OnPropertyChanged("Assigned");
            }
        }

        public double SynchronizationProgress
        {
            get { return m_synchronizationProgress; }
            set
            {
                m_synchronizationProgress = value;
                OnPropertyChanged("SynchronizationProgress");
            }
        }

        public string SynchronizationStatus
        {
            get { return m_synchronizationStatus; }
            set
            {
                m_synchronizationStatus = value;
                OnPropertyChanged("SynchronizationStatus");
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // Copying the delegate first means an unsubscribe between the null check and the call
            // cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion
    }

    public class OfflineActionSpeakersSource : DbWpfCommonSource
    {
        /// <summary>
        /// Names under which Init registers the views; every GetDataView call must use the same
        /// strings.
        /// </summary>
        public const string ParameterActions = "Actions";
        public const string ParameterSpeakers = "Speakers";
        public const string ParameterActionsSpeakers = "ActionsSpeakers";
        public const string ParameterSpeakersInfo = "SpeakersInfo";

        private OfflineActionSpeakersSourceData m_data = new OfflineActionSpeakersSourceData();

        public OfflineActionSpeakersSource(DbWpfView view)
            : base(view)
        {
            // Set in the constructor so bindings see m_data from the start. The shown code only
            // clears and refills Speakers, never replaces it, so existing bindings stay valid.
            view.DataContext = m_data;
        }

        public void Init(int actionsPar, int speakersPar, int actionsSpeakersPar, int speakersInfoPar)
        {
            base.Init();


            AddDataView(actionsPar, ParameterActions, true, new[] {
					new DbAssignColumn(ELLELIX_SRVT_OFFLINE_ACTIONS.pName.ColumnName, ELLELIX_SRVT_OFFLINE_ACTIONS.pName.ColumnType),
                    new DbAssignColumn(ELLELIX_SRVT_OFFLINE_ACTIONS.ActionType.ColumnName, ELLELIX_SRVT_OFFLINE_ACTIONS.ActionType.ColumnType)});

            AddDataView(speakersPar, ParameterSpeakers, true, new[] {
					new DbAssignColumn(ELLELIX_SRVT_SPEAKERS.pName.ColumnName, ELLELIX_SRVT_SPEAKERS.pName.ColumnType)});

            AddDataView(actionsSpeakersPar, ParameterActionsSpeakers, true, new[] {
					new DbAssignColumn(ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS.ActionId.ColumnName, ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS.ActionId.ColumnType),
					new DbAssignColumn(ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS.RecordId.ColumnName, ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS.RecordId.ColumnType),
					new DbAssignColumn(ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS.SpeakerId.ColumnName, ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS.SpeakerId.ColumnType)});

            AddDataView(speakersInfoPar, ParameterSpeakersInfo, true, new[] {
					new DbAssignColumn(ELLELIX_SRVT_SPEAKERS_INFO.SdSyncState.ColumnName, ELLELIX_SRVT_SPEAKERS_INFO.SdSyncState.ColumnType),
					new DbAssignColumn(ELLELIX_SRVT_SPEAKERS_INFO.SdSyncBytesTotal.ColumnName, ELLELIX_SRVT_SPEAKERS_INFO.SdSyncBytesTotal.ColumnType),
					new DbAssignColumn(ELLELIX_SRVT_SPEAKERS_INFO.SdSyncBytesSent.ColumnName, ELLELIX_SRVT_SPEAKERS_INFO.SdSyncBytesSent.ColumnType)});
        }

        /// <summary>
        /// A null event is a full refresh: one selected action fills the list, while none or
        /// several clear it. A row event from any table other than the two checked here is ignored.
        /// </summary>
        public override void DbDataChanged(SetDataEvent e)
        {
            if (e == null)
            {
                DataView actions = GetDataView(ParameterActions);
                if (actions.Count == 1)
                {
                    // we have one action selected
                    FillUserInputs(actions[0]);
                }
                else
                {
                    ClearUserInputs();
                }
            }
            else
            {
                string tableName = e.m_Row.Table.TableName;

                if (tableName == ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS.TableName)
                {
                    // update assingment of the speakers to the action
                    UpdateSpeakersActions(e.m_Row);
                }

                if (tableName == ELLELIX_SRVT_SPEAKERS_INFO.TableName)
                {
                    // update just one speaker
                    UpdateSpeakerInformation(e.m_Row);
                }
            }
        }

        protected override void Exit()
        {
        }

        /// <summary>
        /// Only Modified info rows are applied; added or deleted info rows change nothing. A
        /// speaker not in the list is skipped.
        /// </summary>
        private void UpdateSpeakerInformation(DataRow row)
        {
            var speakerInfo = new ELLELIX_SRVT_SPEAKERS_INFO_Entity(row);

            switch (row.RowState)
            {
                case DataRowState.Modified:
                    OfflineActionSpeakersItemSourceData speakerItem = m_data.Speakers.FirstOrDefault(speaker => speaker.SpeakerId == speakerInfo.SpeakerId);
                    if (speakerItem != null)
                    {
                        speakerItem.SynchronizationProgress = speakerInfo.SynchronizationProgress;
                        speakerItem.SynchronizationStatus = GetLocalizedSynchronizationStatus(speakerInfo);
                    }
                    break;
            }
        }

        /// <summary>
        /// Added, Unchanged and Modified link rows mark the speaker assigned, and Deleted rows
        /// unmark it. A Detached row triggers a full recomputation from the link view instead of
        /// being read.
        /// </summary>
        private void UpdateSpeakersActions(DataRow row)
        {
            var offlineActionSpeakers = new ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS_Entity(row);

            switch (row.RowState)
            {
                case DataRowState.Added:
                    AddSpeakerAssignment(offlineActionSpeakers);
                    break;

                case DataRowState.Detached:
                    UpdateSpeakersAssignments();
                    break;

                case DataRowState.Unchanged:
                case DataRowState.Modified:
                    AddSpeakerAssignment(offlineActionSpeakers);
                    break;

                case DataRowState.Deleted:
                    DeleteSpeakerAssignment(offlineActionSpeakers);
                    break;
            }
        }

        /// <summary>
        /// A speaker counts as assigned when any row in the link view carries its SpeakerId.
        /// </summary>
        private void UpdateSpeakersAssignments()
        {
            var actionsSpeakers = ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS_Entity.GetAll(GetDataView(ParameterActionsSpeakers));

            foreach (OfflineActionSpeakersItemSourceData itemData in m_data.Speakers)
            {
                itemData.Assigned = actionsSpeakers.FirstOrDefault(a => a.SpeakerId == itemData.SpeakerId) != null;
            }
        }

        private void AddSpeakerAssignment(ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS_Entity speakerAssignment)
        {
            OfflineActionSpeakersItemSourceData speaker = m_data.Speakers.FirstOrDefault(speaker1 => speaker1.SpeakerId == speakerAssignment.SpeakerId);
            if (speaker != null)
            {
                speaker.Assigned = true;
            }
        }

        private void DeleteSpeakerAssignment(ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS_Entity speakerAssignment)
        {
            // A deleted DataRow's current values cannot be read, so the entity is switched to the
            // Original version before SpeakerId is taken.
            speakerAssignment.RowVersion = DataRowVersion.Original;
            OfflineActionSpeakersItemSourceData speaker = m_data.Speakers.FirstOrDefault(speaker1 => speaker1.SpeakerId == speakerAssignment.SpeakerId);
            if (speaker != null)
            {
                speaker.Assigned = false;
            }
        }

        private void ClearUserInputs()
        {
            m_data.Speakers.Clear();
        }

        /// <summary>
        /// Returns false and leaves the collection as it is when a view or the action row is
        /// missing. Otherwise it creates one item per speaker. For example, speakers 1 and 2 with a
        /// single link row for speaker 2 give item 1 unassigned and item 2 assigned. Speakers
        /// without an info row keep an empty status and progress 0.
        /// </summary>
        bool FillUserInputs(DataRowView actionDataRowView)
        {
            DataView actionsSpeakersView = GetDataView(ParameterActionsSpeakers);
            DataView speakersView = GetDataView(ParameterSpeakers);
            DataView speakersInfoView = GetDataView(ParameterSpeakersInfo); 

            if (actionsSpeakersView == null || speakersView == null || actionDataRowView == null)
            {
                return false;
            }

            var offlineAction = new ELLELIX_SRVT_OFFLINE_ACTIONS_Entity(actionDataRowView.Row);
            var actionsSpeakers = ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS_Entity.GetAll(actionsSpeakersView);
            var speakersInfos = ELLELIX_SRVT_SPEAKERS_INFO_Entity.GetAll(speakersInfoView);
            m_data.Speakers.Clear();

            foreach (DataRowView speakerItem in speakersView)
            {
                var speaker = new ELLELIX_SRVT_SPEAKERS_Entity(speakerItem.Row);
                var item = new OfflineActionSpeakersItemSourceData
                {
                    SpeakerId = speaker.SpeakerId,
                    ActionId = offlineAction.ActionId,
                    Name = speaker.Name,
                    Assigned = actionsSpeakers.FirstOrDefault(a => a.SpeakerId == speaker.SpeakerId) != null
                };
                ELLELIX_SRVT_SPEAKERS_INFO_Entity speakerInfo = speakersInfos.FirstOrDefault(si => si.SpeakerId == speaker.SpeakerId);
                if (speakerInfo != null)
                {
                    item.SynchronizationStatus = GetLocalizedSynchronizationStatus(speakerInfo);
                    item.SynchronizationProgress = speakerInfo.SynchronizationProgress;
                }

                m_data.Speakers.Add(item);
            }

            return true;
        }

        string GetLocalizedSynchronizationStatus(ELLELIX_SRVT_SPEAKERS_INFO_Entity speakerInfo)
        {
            // The text key is the prefix followed by SdSyncState, so a state value S is looked up
            // as "SPKS_PROP_SYNC_S".
            string localizedStatus = National.GetText(string.Format("{0}{1}", "SPKS_PROP_SYNC_", speakerInfo.SdSyncState));
            return localizedStatus;
        }
    }

    /// <summary>
    /// The object the view binds to as its DataContext; Speakers is created once in the
    /// constructor.
    /// </summary>
    public class OfflineActionSpeakersSourceData
    {
        public OfflineActionSpeakersSourceData()
        {
            this.Speakers = new System.Collections.ObjectModel.ObservableCollection<OfflineActionSpeakersItemSourceData>();
        }

        public System.Collections.ObjectModel.ObservableCollection<OfflineActionSpeakersItemSourceData> Speakers { get; set; }
    }
}
