/*
 * Loads and saves one key's configuration from seven database-backed data views. Init registers
 * the views under the constants below. DbDataChanged reads them back, builds a zone tree with
 * speaker and common destinations attached, and fills the bound m_data with the key's name,
 * action, playlist, volume and selected destinations. Save writes the edited values onto the
 * cached key and diffs the selection against m_currentGroupRecords. UpdateZoneRecords then applies
 * the additions and removals before the key is saved and its virtual zone is created or removed as
 * the action requires. Save therefore needs DbDataChanged to have loaded a key first.
 */
#region Imported Types
using ZaldeDex.Entities;
using ZaldeDex.Statistic;
using ZaldeDex.Zones;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TracePrintGenerated;
using Wrapper;
using ELLELIX_SRVT_GROUPS_RECS_Type = ZaldeDex.Constants.ELLELIX_SRVT_GROUPS_RECS.Type;
#endregion


namespace ZaldeDex.Sources.NetMike
{
    public class NetMikeButtonSource : DbWpfCommonSource

    {
        #region Const field definitions

        /// <summary>
        /// Names under which Init registers each data view and by which DbDataChanged and
        /// InitializePlaylists fetch it back with GetDataView, so a registration and its lookup
        /// must use the same constant.
        /// </summary>
        public const String GroupsParameter = "GroupsParameter";
        public const String GroupsRecordsParameter = "GroupsRecordsParameter";
        public const String SpeakersParameter = "SpeakersParameter";
        public const String CommonsParameter = "CommonsParameter";
        public const String PlaylistsParameter = "PlaylistsParameter";
        public const String KeysParameter = "KeysParameter";
        public const String MikeParameter = "MikeParameter";
        #endregion

        #region Private fields

        /// <summary>
        /// Group records of the key's zone as last loaded, the baseline Save diffs against; only
        /// replaced when the loaded key has a playlist or set-volume action, otherwise it keeps its
        /// earlier contents, empty at first.
        /// </summary>
        List<ELLELIX_SRVT_GROUPS_RECS_Entity> m_currentGroupRecords = new List<ELLELIX_SRVT_GROUPS_RECS_Entity>();
        /// <summary>
        /// Bound settings object read and written by every load and save; it stays null unless the
        /// view's DataContext is a NetMikeButtonSettingData.
        /// </summary>
        NetMikeButtonSettingData m_data;
        /// <summary>
        /// First row of the keys view, or null when there is none; Save changes this same entity
        /// before saving.
        /// </summary>
        ELLELIX_SRVT_KEYS_Entity m_key;

        #endregion

        #region Events

        /// <summary>
        /// Starts with an empty handler so raising it needs no null check; raised once a playlist
        /// key's playlist and volume are restored.
        /// </summary>
        public event Action PlaylistSelected = () => { };

        #endregion

        #region Ctor
        public NetMikeButtonSource(DbWpfView view) : base(view)
        {
            m_data = view.DataContext as NetMikeButtonSettingData;
          
        }
        #endregion

       
        #region Methods - public

        /// <summary>
        /// Base Init runs first; each Int32 is then registered as the view stored under the
        /// matching constant, so arguments go in mike, groups, group records, speakers, commons,
        /// playlists, keys order.
        /// </summary>
        public void Init(Int32 mikePar, Int32 groupsPar, Int32 groupsRecordsPar, Int32 speakersPar, Int32 commonsPar, Int32 playlistsPar, Int32 keysPar)
        {
            Init();


            AddDataView(mikePar, MikeParameter, true);
            AddDataView(groupsPar, GroupsParameter, true);
            AddDataView(groupsRecordsPar, GroupsRecordsParameter, true);
            AddDataView(speakersPar, SpeakersParameter, true);
            AddDataView(commonsPar, CommonsParameter, true);
            AddDataView(playlistsPar, PlaylistsParameter, true);
            AddDataView(keysPar, KeysParameter, true);
        }

        public override void DbDataChanged(SetDataEvent e)
        {
            // Only a null event leads to the rebuild below; any non-null event returns without
            // touching m_data.
            if (e != null)
                return;

            m_key = AEntity.CreateFirstEntity<ELLELIX_SRVT_KEYS_Entity>(GetDataView(KeysParameter));

            // Configuration can be changed only if the key is in DB
            m_data.CanBeConfigured = m_key != null;

            List<ELLELIX_SRVT_GROUPS_Entity> groups         = AEntity.CreateEntities<ELLELIX_SRVT_GROUPS_Entity>(GetDataView(GroupsParameter));
            List<ELLELIX_SRVT_GROUPS_RECS_Entity> groupsRec = AEntity.CreateEntities<ELLELIX_SRVT_GROUPS_RECS_Entity>(GetDataView(GroupsRecordsParameter));
            List<ELLELIX_SRVT_SPEAKERS_Entity> speakers     = AEntity.CreateEntities<ELLELIX_SRVT_SPEAKERS_Entity>(GetDataView(SpeakersParameter));
            List<ELLELIX_SRVT_COMMON_DSTS_Entity> commons   = AEntity.CreateEntities<ELLELIX_SRVT_COMMON_DSTS_Entity>(GetDataView(CommonsParameter));
            List<ELLELIX_SRVT_MIKES_Entity> mic             = AEntity.CreateEntities<ELLELIX_SRVT_MIKES_Entity>(GetDataView(MikeParameter));

            // Zones keyed by id: the root plus one entry per group under its GroupId, where a
            // repeated GroupId keeps the last group read.
            Dictionary<decimal, ZoneItem> zones = new Dictionary<decimal, ZoneItem>();


            // creating zone structure
            m_data.RootZone = new ZoneItem("Root zone", -1);
            zones[m_data.RootZone.Id] = m_data.RootZone;
            
            foreach (var group in groups)
            {
                zones[group.GroupId] = new ZoneItem(group, false, true);
            }

            // Parents are linked in a second pass so a parent may come after its children in the
            // group list; a zone whose ParentId matches no key stays unattached.
            foreach (var zone in zones.Values)
            {
                ZoneItem parent;
                if (zones.TryGetValue(zone.ParentId, out parent))
                    parent.AddChildZone(zone);
            }


            // creating speakers or commons in group
            foreach (ELLELIX_SRVT_GROUPS_RECS_Entity groupRecord in groupsRec)
            {
                // Only SPEAKER records (matched on SpeakerId) and COMMON_DST records (matched on
                // Id) attach destinations here, and other record types are skipped. A record whose
                // entity or zone is missing is dropped, and a kept one is linked both ways, zone
                // to destination and destination to zone.
                switch (groupRecord.Type)
                {
                    case ELLELIX_SRVT_GROUPS_RECS_Type.ValueType.SPEAKER:
                        var speakerEntity = speakers.FirstOrDefault(s => s.SpeakerId == groupRecord.Id);
                        var speakerDestination = speakerEntity != null ? new SpeakerDestination(speakerEntity) : null;

                        ZoneItem zoneSpeaker;
                        if (speakerDestination != null && zones.TryGetValue(groupRecord.GroupId, out zoneSpeaker))
                        {
                            zoneSpeaker.Destinations.Add(speakerDestination);
                            speakerDestination.Zones.Add(zoneSpeaker);
                        }
                        break;

                    case ELLELIX_SRVT_GROUPS_RECS_Type.ValueType.COMMON_DST:
                        var commonEntity = commons.FirstOrDefault(c => c.Id == groupRecord.Id);
                        var commonDestination = commonEntity != null ? new CommonDestination(commonEntity) : null;

                        ZoneItem zoneCommon;
                        if (commonDestination != null && zones.TryGetValue(groupRecord.GroupId, out zoneCommon))
                        {
                            zoneCommon.Destinations.Add(commonDestination);
                            commonDestination.Zones.Add(zoneCommon);
                        }
                        break;
                }
            }

            foreach (var zone in zones.Values)
            {
                zone.RefreshChildren();
            }

            // Clearing DataContext before assigning the same object again makes WPF re-evaluate
            // every binding, which reassigning the unchanged reference alone would not do.
            m_View.DataContext = null;
            m_View.DataContext = m_data;

            // Must run before the key is restored, because the playlist lookup below searches
            // m_data.Playlists.
            InitializePlaylists();

            // With no key row, name, action, volume and destinations keep whatever m_data already
            // held.
            if (m_key != null)
            {
                m_data.Name = m_key.Name;
                // Volume control is enabled only when the first mike row's DevType is SIP_MIKE.
                m_data.VolumeEnabled = mic.FirstOrDefault().DevType == "SIP_MIKE";
                m_data.SelectedAction = m_key.Action;

                
                // Parameter layout follows the action: playlist keys hold the playlist id in
                // Parameter2 and volume in Parameter3, set-volume keys hold volume in Parameter2,
                // and both hold their zone's group id in Parameter1.
                if (m_key.Action == ELLELIX_SRV_E_KEY_ACTION.ELLELIX_SRV_E_KEY_ACTION_PLAYLIST)
                {
                    m_data.SelectedPlaylist = m_data.Playlists.FirstOrDefault(playlist => playlist.Item1 == m_key.Parameter2);
                    m_data.Volume = m_key.Parameter3;
                    PlaylistSelected();
                }

                if (m_key.Action == ELLELIX_SRV_E_KEY_ACTION.ELLELIX_SRV_E_KEY_ACTION_SET_VOLUME)
                {
                    m_data.Volume = m_key.Parameter2;
                }

                m_data.SelectedDestinations.Clear();

                // Rebuilds the selection from the records whose GroupId is Parameter1, giving each
                // a Destination with the record's Id and the name of its zone, common entry or
                // speaker. A record whose target is missing is left out, so (GROUP, Id 4) becomes
                // a Zone destination only if zone 4 is in the tree.
                if (m_key.Action == ELLELIX_SRV_E_KEY_ACTION.ELLELIX_SRV_E_KEY_ACTION_PLAYLIST
                 || m_key.Action == ELLELIX_SRV_E_KEY_ACTION.ELLELIX_SRV_E_KEY_ACTION_SET_VOLUME)
                {

                    var zoneId = m_key.Parameter1;
                    m_currentGroupRecords = groupsRec.Where(gr => gr.GroupId == zoneId).ToList();

                    // Destinations in zone of NetMic
                    foreach (var groupRecord in m_currentGroupRecords)
                    {
                        Destination destination = null;
                        switch (groupRecord.Type)
                        {
                            case ELLELIX_SRVT_GROUPS_RECS_Type.ValueType.GROUP:
                                ZoneItem zone = null;
                                if (zones.TryGetValue(groupRecord.Id, out zone))
                                {
                                    destination = new Destination(groupRecord.Id, zone.Name, DestinationType.Zone);
                                }
                                break;

                            case ELLELIX_SRVT_GROUPS_RECS_Type.ValueType.COMMON_DST:
                                var commonEntity = commons.FirstOrDefault(c => c.Id == groupRecord.Id);
                                if (commonEntity != null)
                                {
                                    destination = new Destination(groupRecord.Id, commonEntity.Name, DestinationType.Rtp);
                                }
                                break;

                            case ELLELIX_SRVT_GROUPS_RECS_Type.ValueType.SPEAKER:
                                var speakerEntity = speakers.FirstOrDefault(s => s.SpeakerId == groupRecord.Id);
                                if (speakerEntity != null)
                                {
                                    destination = new Destination(groupRecord.Id, speakerEntity.Name, DestinationType.Speaker);
                                }
                                break;
                        }

                        if (destination != null)
                            m_data.SelectedDestinations.Add(destination);
                    }
                }

                // Also true for any other action, since the list was cleared above and not
                // refilled.
                m_data.DestinationsNotSelected = m_data.SelectedDestinations.Count == 0;
            }
        }

        /// <summary>
        /// Fills the list with (PlaylistId, Name) pairs; DbDataChanged matches Item1 against the
        /// key's Parameter2.
        /// </summary>
        private void InitializePlaylists()
        {
            m_data.Playlists.Clear();
            foreach (ELLELIX_SEST_PLAY_LISTS_Entity playlistEntity in AEntity.CreateEntities<ELLELIX_SEST_PLAY_LISTS_Entity>(GetDataView(PlaylistsParameter)))
            {
                m_data.Playlists.Add(new Tuple<decimal, string>(playlistEntity.PlaylistId, playlistEntity.Name));
            }
        }

        /// <summary>
        /// Name and action go onto m_key first because every branch below reads m_key.Action.
        /// </summary>
        public void Save()
        {
            m_key.Name = m_data.Name;
            m_key.Action = m_data.SelectedAction;


            var newDestinations = m_data.SelectedDestinations;

            List<Destination> destinationsToAdd = new List<Destination>();
            List<ELLELIX_SRVT_GROUPS_RECS_Entity> recordsToRemove = new List<ELLELIX_SRVT_GROUPS_RECS_Entity>();

            // For any action other than playlist, set-volume or none, both lists stay empty.
            if (m_key.Action == ELLELIX_SRV_E_KEY_ACTION.ELLELIX_SRV_E_KEY_ACTION_PLAYLIST || 
                m_key.Action == ELLELIX_SRV_E_KEY_ACTION.ELLELIX_SRV_E_KEY_ACTION_SET_VOLUME)
            {
                // Matches on type and Id via CompareDestinationAndGroupRecord: records speaker 5
                // and common 7 with selection speaker 5 and zone 3 add zone 3 and remove common 7.
                destinationsToAdd = newDestinations.Where(destination => 
                    !m_currentGroupRecords.Any(gr => CompareDestinationAndGroupRecord(destination, gr)))
                    .ToList();

                // Records of any type other than these three are never removed.
                var destinationsRecordsToRemove = m_currentGroupRecords.Where(gr =>
                        gr.Type == ELLELIX_SRVT_GROUPS_RECS_Type.ValueType.COMMON_DST ||
                        gr.Type == ELLELIX_SRVT_GROUPS_RECS_Type.ValueType.SPEAKER ||
                        gr.Type == ELLELIX_SRVT_GROUPS_RECS_Type.ValueType.GROUP).Where(gr =>
                    !newDestinations.Any(destination => CompareDestinationAndGroupRecord(destination, gr)));
                recordsToRemove.AddRange(destinationsRecordsToRemove);
            }
            else if (m_key.Action == ELLELIX_SRV_E_KEY_ACTION.ELLELIX_SRV_E_KEY_ACTION_NONE)
            {
                // Action none removes every loaded record of the zone and adds nothing.
                recordsToRemove.AddRange(m_currentGroupRecords);
            }

            // Set parameters according to action
            if (m_key.Action == ELLELIX_SRV_E_KEY_ACTION.ELLELIX_SRV_E_KEY_ACTION_PLAYLIST)
            {
                // A missing playlist stores 0; volume is floored, so 37.8 is stored as 37, and a
                // disabled volume stores 0.
                m_key.Parameter2 = m_data.SelectedPlaylist != null ? m_data.SelectedPlaylist.Item1 : 0;
                m_key.Parameter3 = m_data.VolumeEnabled ? decimal.Floor(m_data.Volume) : 0;
            }
            else if (m_key.Action == ELLELIX_SRV_E_KEY_ACTION.ELLELIX_SRV_E_KEY_ACTION_SET_VOLUME)
            {
                m_key.Parameter2 = m_data.VolumeEnabled ? decimal.Floor(m_data.Volume) : 0;
                m_key.Parameter3 = 0;
            }
            else
            {
                m_key.Parameter2 = 0;
                m_key.Parameter3 = 0;
            }

            // Runs after CreateZone: stores the GroupId of zoneRow's first row in Parameter1, and
            // only then calls UpdateZoneRecords, which uses Parameter1 as the parent of added
            // destinations. A null task or missing zoneRow ends without updating records or
            // saving.
            DbXmlTaskDone doneCreate = task =>
            {
                if (task == null)
                    return;

                var newZoneRow = task.GetVar("zoneRow") as DbXmlDataRow;
                if (newZoneRow == null)
                    return;


                var newZone = new ELLELIX_SRVT_GROUPS_Entity(newZoneRow.GetRow(0));
                m_key.Parameter1 = newZone.GroupId;


                UpdateZoneRecords(destinationsToAdd, recordsToRemove, SaveDB);
            };

            
            // Record removal comes first here, because RemoveVirtualZoneAndSave runs only as
            // UpdateZoneRecords' completion callback.
            if (m_key.Action == ELLELIX_SRV_E_KEY_ACTION.ELLELIX_SRV_E_KEY_ACTION_NONE)
            {
                // remove virtual group with all its related entities (defined in procedure RemoveZone directly in DB)
                UpdateZoneRecords(destinationsToAdd, recordsToRemove, RemoveVirtualZoneAndSave);
            }
            else
            {
                // When Parameter1 is valid, only save key. Otherwise create zone and then save key to DB
                if (m_key.Parameter1  > 0)
                {
                    UpdateZoneRecords(destinationsToAdd, recordsToRemove, SaveDB);
                }
                else
                {
                    // doneCreate continues the save once the new virtual zone's row is returned.
                    DbXmlExecutor.Execute("CreateZone", doneCreate, "Virtual zone", -1, ELLELIX_SRV_E_GROUP_TYPE.ELLELIX_SRV_E_GROUP_TYPE_VIRTUAL.ToString());
                }
            }

            LogNetMicButtonAction(m_key.Action);
        }

        private void SaveDB()
        {
            DbMain.CheckSaved(false);
        }

        private void RemoveVirtualZoneAndSave()
        {
            // Parameter1 is reset to 0 before saving so the key no longer points at the removed
            // zone, and a later Save with another action creates a new one.
            DbXmlExecutor.Execute("RemoveZone", task =>
            {
                m_key.Parameter1 = 0;
                SaveDB();
            }, m_key.Parameter1);
        }

        /// <summary>
        /// Maps m_key.Action to a feature name for the statistics monitor; any other action passes
        /// null to TrackFeature.
        /// </summary>
        private void LogNetMicButtonAction(ELLELIX_SRV_E_KEY_ACTION action)
        {
            String functionalityName = null;
            switch (m_key.Action)
            {
                case ELLELIX_SRV_E_KEY_ACTION.ELLELIX_SRV_E_KEY_ACTION_NONE:
                    functionalityName = Features.Control_Panel_NetMic_Button_Action.None;
                    break;

                case ELLELIX_SRV_E_KEY_ACTION.ELLELIX_SRV_E_KEY_ACTION_PLAYLIST:
                    functionalityName = Features.Control_Panel_NetMic_Button_Action.Playlist;
                    break;

                case ELLELIX_SRV_E_KEY_ACTION.ELLELIX_SRV_E_KEY_ACTION_SET_VOLUME:
                    functionalityName = Features.Control_Panel_NetMic_Button_Action.Destination;
                    break;
            }
            StatisticsManager.Instance.Monitor.TrackFeature(functionalityName);
        }

        #endregion

        #region Methods - private
        /// <summary>
        /// Ids must be equal and types must pair COMMON_DST with Rtp, SPEAKER with Speaker and
        /// GROUP with Zone, the same pairing DbDataChanged and UpdateZoneRecords use, so all three
        /// must change together.
        /// </summary>
        private bool CompareDestinationAndGroupRecord(Destination destination, ELLELIX_SRVT_GROUPS_RECS_Entity groupRecord)
        {
            return
                    (
                    groupRecord.Type == ELLELIX_SRVT_GROUPS_RECS_Type.ValueType.COMMON_DST &&
                     destination.Type == DestinationType.Rtp &&
                     groupRecord.Id == destination.Id
                    )
                 || (
                     groupRecord.Type == ELLELIX_SRVT_GROUPS_RECS_Type.ValueType.SPEAKER &&
                     destination.Type == DestinationType.Speaker &&
                     groupRecord.Id == destination.Id
                    )
                 || (
                     groupRecord.Type == ELLELIX_SRVT_GROUPS_RECS_Type.ValueType.GROUP &&
                     destination.Type == DestinationType.Zone &&
                     groupRecord.Id == destination.Id
                    );
        }

        private bool CompareZoneAndGroupRecord(ZoneItem zone, ELLELIX_SRVT_GROUPS_RECS_Entity groupRecord)
        {
            return
                groupRecord.Type == ELLELIX_SRVT_GROUPS_RECS_Type.ValueType.GROUP &&
                groupRecord.Id == zone.Id;
        }

        /// <summary>
        /// Builds two arrays for one UpdateDestinations call: additions carry session destination
        /// type names with Parameter1 as parent, while removals keep each record's own type name
        /// and GroupId. Destinations of other types are skipped, and afterUpdate runs from the
        /// call's callback, ignoring its argument.
        /// </summary>
        private void UpdateZoneRecords(List<Destination> destinationsToAdd, List<ELLELIX_SRVT_GROUPS_RECS_Entity> recordsToRemove, Action afterUpdate)
        {
            DbXmlArray destinationsXmlArray = new DbXmlArray();
            foreach (Destination destination in destinationsToAdd)
            {
                ELLELIX_SES_E_SESSION_DEST_TYPE type;
                if (destination.Type == DestinationType.Rtp)
                    type = ELLELIX_SES_E_SESSION_DEST_TYPE.ELLELIX_SES_E_SESSION_DEST_TYPE_COMMON_RTP;
                else if (destination.Type == DestinationType.Speaker)
                    type = ELLELIX_SES_E_SESSION_DEST_TYPE.ELLELIX_SES_E_SESSION_DEST_TYPE_SPEAKER;
                else if (destination.Type == DestinationType.Zone)
                    type = ELLELIX_SES_E_SESSION_DEST_TYPE.ELLELIX_SES_E_SESSION_DEST_TYPE_GROUP;
                else
                    continue;

                DbXmlDestination dbDestination = new DbXmlDestination
                {
                    Id = destination.Id,
                    Type = type.ToString(),
                    ParentGroupId = m_key.Parameter1
                };
                destinationsXmlArray.Add(dbDestination);
            }
            DbXmlArray groupRecordsXmlArray = new DbXmlArray();
            foreach (ELLELIX_SRVT_GROUPS_RECS_Entity groupRecord in recordsToRemove)
            {
                DbXmlDestination dbDestination = new DbXmlDestination
                {
                    Id = groupRecord.Id,
                    Type = groupRecord.Type.ToString(),
                    ParentGroupId = groupRecord.GroupId
                };
                groupRecordsXmlArray.Add(dbDestination);
            }
            DbXmlExecutor.Execute("UpdateDestinations", X => afterUpdate(), destinationsXmlArray, groupRecordsXmlArray);
        }


        #endregion

        protected override void Exit()
        {

        }
    }
}
