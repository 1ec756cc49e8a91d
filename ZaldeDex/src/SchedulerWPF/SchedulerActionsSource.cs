/*
 * Loads one scheduling sequence, its actions, the sessions and every kind of audio source from
 * named database views, and turns them into two models: the Actions object handed to the tab view
 * and the SchedulerActionsData set as the view's data context. Init registers thirteen data views
 * with their column lists. DbDataChanged(null) reads them back by the same names, resolves each
 * session source to an IAudioSource, builds per-source playlists and per-session source lists, and
 * filters the sequence's actions. Only sessions in m_selectedSessions reach the scheduler action
 * map and the test-action tree, so the selection must be set through InitializeSelectedSessions or
 * UpdateSelectedSession before a rebuild. Play actions on playlists and generated views get their
 * durations from callbacks of database tasks.
 */
using System;
using System.Collections.Generic;
using System.Data;

using CommonUtils;
using Utils = ZaldeDex.Common.Utils;

using ZaldeDex.Common;
using ZaldeDex.Constants;
using ZaldeDex.AudioSources;
using ZaldeDex.Entities;
using ZaldeDex.Scheduler;
using ZaldeDex.Sessions;

using Wrapper;

namespace ZaldeDex.SchedulerWPF
{
    /// <summary>
    /// Rebuilds its models only when DbDataChanged gets a null event; any other event leaves all
    /// state as it was.
    /// </summary>
    public class SchedulerActionsSource : DbWpfCommonSource
    {
        /// <summary>
        /// Keys that pair each AddDataView registration in the Initialize methods with the
        /// GetDataView lookup in DbDataChanged; both sides must use the same constant for a view to
        /// be found again.
        /// </summary>
        public const string SequencesParameter = "Sequences";
        public const string SequencesActionsParameter = "SequencesActions";
        public const string SessionsParameter = "Sessions";
        public const string SessionsSourcesParameter = "SessionsSources";
        public const string PlaylistsSourcesParameter = "PlaylistsSources";
        public const string PlaylistsFilesParameter = "PlaylistsFiles";
        public const string GeneratedViewsParameter = "GeneratedViews";
        public const string GeneratedFilesParameter = "GeneratedFiles";
        public const string HardwareSourcesParameter = "HardwareSources";
        public const string VirtualInputSourcesParameter = "VirtualInputSources";
        public const string UserSourcesParameter = "UserSources";
        public const string PortSourcesParameter = "PortSources";
        public const string RadioSourcesParameter = "RadioSources";

        private SchedulerActionsTabView m_tabView;

        /// <summary>
        /// The same instance is given to the tab view in Init, and DbDataChanged only replaces its
        /// properties, so the tab view sees each rebuild without being handed a new object.
        /// </summary>
        private Actions m_actions = new Actions();

        /// <summary>
        /// Set only when the sequences view holds exactly one row; otherwise the previous value
        /// stays.
        /// </summary>
        private ELLELIX_SRVT_SEQUENCES_Entity m_sequence;
        /// <summary>
        /// Rebuilt from all playlist rows on each rebuild, before the single-sequence check, so it
        /// is refreshed even when that check returns early.
        /// </summary>
        private List<PlaylistInfo> m_playlistsInfo = new List<PlaylistInfo>();

        /// <summary>
        /// Session id to its source ids, in the order the session-source rows were read. The same
        /// dictionary is handed to m_actions.SessionSourceIds, so the Clear and refill in
        /// DbDataChanged also change what m_actions holds.
        /// </summary>
        private Dictionary<decimal, LinkedList<decimal>> m_sourcesIds = new Dictionary<decimal, LinkedList<decimal>>();
        /// <summary>
        /// Actions of the loaded sequence that passed the source or session-command filter, in row
        /// order; GetSchedulerActions groups these by session.
        /// </summary>
        private List<DbAssignSchedulerContainer.SchedAction> m_schedulerActions = new List<DbAssignSchedulerContainer.SchedAction>();

        private SchedulerActionData m_data = new SchedulerActionData();

        /// <summary>
        /// Set as the view's DataContext in the constructor; its Sessions and TestActions
        /// collections are cleared and refilled in place on each rebuild.
        /// </summary>
        private SchedulerActionsData m_actionsData = new SchedulerActionsData(); // sessions

        private SchedulerSessionData m_sessionsData; // session selection

        // holds selected sessions
        private Dictionary<decimal, SchedulerSessionItemData> m_selectedSessions = new Dictionary<decimal, SchedulerSessionItemData>();

        public SchedulerSessionData SessionsData { get { return m_sessionsData; } set { m_sessionsData = value; } }

        public SchedulerActionsSource(DbWpfView view) : base(view)
        {
            // The view binds to this instance itself, so the in-place refills in DbDataChanged
            // reach the view without reassigning the data context.
            view.DataContext = m_actionsData;
        }

        /// <summary>
        /// Each integer is passed straight to AddDataView together with the matching parameter
        /// name. base.Init runs first, and the tab view receives m_actions before any data view is
        /// registered.
        /// </summary>
        public void Init(SchedulerActionsTabView tabView, int sequencesPar, int sequencesActionsPar, int sessionsPar, int sessionSourcesPar, int playlistsPar, int playlistsFilesPar, int generatedPar, int generatedFilesPar, int hardwarePar, int virtualInputPar, int userPar, int portPar, int radioPar)
        {
            base.Init();

            m_tabView = tabView;

            m_tabView.Actions = m_actions;

            InitializeSequences(sequencesPar);
            InitializeSequencesActions(sequencesActionsPar);
            InitializeSessions(sessionsPar);
            InitializeSessionsSources(sessionSourcesPar);
            InitializePlaylistsSources(playlistsPar);
            InitializePlaylistsFiles(playlistsFilesPar);
            InitializeGeneratedViews(generatedPar);
            InitializeGeneratedViewFiles(generatedFilesPar);
            InitializeHardwareSources(hardwarePar);
            InitializeVirtualInputSources(virtualInputPar);
            InitializeUserSources(userPar);
            InitializePortSources(portPar);
            InitializeRadioSources(radioPar);
        }

        private void InitializeSequences(int sequencesPar)
        {
            AddDataView(sequencesPar, SequencesParameter, true, new DbAssignColumn[] {
                new DbAssignColumn(ELLELIX_SRVT_SEQUENCES.pName.ColumnName, ELLELIX_SRVT_SEQUENCES.pName.ColumnType),
            });
        }

        /// <summary>
        /// Rows of any sequence may arrive; DbDataChanged keeps only those whose SequenceId matches
        /// the loaded sequence. CmdPar4 is the field copied into durations for timing, area-event,
        /// stop and pause commands.
        /// </summary>
        private void InitializeSequencesActions(int schedulerActionsPar)
        {
            AddDataView(schedulerActionsPar, SequencesActionsParameter, true, new DbAssignColumn[] {
                new DbAssignColumn(ELLELIX_SRVT_SEQUENCES_ACTIONS.SequenceId.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.SequenceId.ColumnType),
                new DbAssignColumn(ELLELIX_SRVT_SEQUENCES_ACTIONS.ActionId.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.ActionId.ColumnType),
                new DbAssignColumn(ELLELIX_SRVT_SEQUENCES_ACTIONS.Delta.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.Delta.ColumnType),
                new DbAssignColumn(ELLELIX_SRVT_SEQUENCES_ACTIONS.Cmd.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.Cmd.ColumnType),
                new DbAssignColumn(ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar1.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar1.ColumnType),
                new DbAssignColumn(ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar2.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar2.ColumnType),
                new DbAssignColumn(ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar3.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar3.ColumnType),
                new DbAssignColumn(ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar4.ColumnName, ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar4.ColumnType),
            });
        }

        private void InitializeSessions(int sessionsPar)
        {
            AddDataView(sessionsPar, SessionsParameter, true, new DbAssignColumn[] {
                new DbAssignColumn(ELLELIX_SEST_SESSIONS.SessionId.ColumnName, ELLELIX_SEST_SESSIONS.SessionId.ColumnType),
                new DbAssignColumn(ELLELIX_SEST_SESSIONS.pName.ColumnName, ELLELIX_SEST_SESSIONS.pName.ColumnType),
            });
            return;
        }

        private void InitializeSessionsSources(int sessionSourcesPar)
        {
            // Each row links a SessionId to a SourceId; Type selects which source table the Id
            // column points into, which the switches in DbDataChanged rely on.
            AddDataView(sessionSourcesPar, SessionsSourcesParameter, true, new DbAssignColumn[] {
                new DbAssignColumn(ELLELIX_SEST_SESSIONS_SOURCES.SessionId.ColumnName, ELLELIX_SEST_SESSIONS_SOURCES.SessionId.ColumnType),
                new DbAssignColumn(ELLELIX_SEST_SESSIONS_SOURCES.SourceId.ColumnName, ELLELIX_SEST_SESSIONS_SOURCES.SourceId.ColumnType),
                new DbAssignColumn(ELLELIX_SEST_SESSIONS_SOURCES.Id.ColumnName, ELLELIX_SEST_SESSIONS_SOURCES.Id.ColumnType),
                new DbAssignColumn(ELLELIX_SEST_SESSIONS_SOURCES.Type.ColumnName, ELLELIX_SEST_SESSIONS_SOURCES.Type.ColumnType),
            });
        }

        private void InitializePlaylistsSources(int playlistsPar)
        {
            AddDataView(playlistsPar, PlaylistsSourcesParameter, true, new DbAssignColumn[] {
                new DbAssignColumn(ELLELIX_SEST_PLAY_LISTS.PlayListId.ColumnName, ELLELIX_SEST_PLAY_LISTS.PlayListId.ColumnType),
                new DbAssignColumn(ELLELIX_SEST_PLAY_LISTS.pName.ColumnName, ELLELIX_SEST_PLAY_LISTS.pName.ColumnType),
            });
        }

        // (Playlist->PlaylistItem)
        private void InitializePlaylistsFiles(int playlistsFilesPar)
        {
            // Files are grouped per playlist in DbDataChanged, and the id, priority and file name
            // of each are copied into one PlaylistItem.
            AddDataView(playlistsFilesPar, PlaylistsFilesParameter, true, new DbAssignColumn[] {
                new DbAssignColumn(ELLELIX_SEST_PLAY_LISTS_FILES.PlayListId.ColumnName, ELLELIX_SEST_PLAY_LISTS_FILES.PlayListId.ColumnType),
                new DbAssignColumn(ELLELIX_SEST_PLAY_LISTS_FILES.FileId.ColumnName, ELLELIX_SEST_PLAY_LISTS_FILES.FileId.ColumnType),
                new DbAssignColumn(ELLELIX_SEST_PLAY_LISTS_FILES.Priority.ColumnName, ELLELIX_SEST_PLAY_LISTS_FILES.Priority.ColumnType),
                new DbAssignColumn(ELLELIX_SEST_PLAY_LISTS_FILES.pFileName.ColumnName, ELLELIX_SEST_PLAY_LISTS_FILES.pFileName.ColumnType),
            });
        }

        private void InitializeGeneratedViews(int generatedPar)
        {
            AddDataView(generatedPar, GeneratedViewsParameter, true, new DbAssignColumn[] {
                new DbAssignColumn(ELLELIX_SEST_GEN_VIEWS.GenViewId.ColumnName, ELLELIX_SEST_GEN_VIEWS.GenViewId.ColumnType),
                new DbAssignColumn(ELLELIX_SEST_GEN_VIEWS.pName.ColumnName, ELLELIX_SEST_GEN_VIEWS.pName.ColumnType),
                new DbAssignColumn(ELLELIX_SEST_GEN_VIEWS.GenTag_Type.ColumnName, ELLELIX_SEST_GEN_VIEWS.GenTag_Type.ColumnType),
            });
        }

        private void InitializeGeneratedViewFiles(int generatedFilesPar)
        {
            AddDataView(generatedFilesPar, GeneratedFilesParameter, true, new DbAssignColumn[] {
                new DbAssignColumn(ELLELIX_SEST_GEN_VIEW_FILES.pDescription.ColumnName, ELLELIX_SEST_GEN_VIEW_FILES.pDescription.ColumnType),
                new DbAssignColumn(ELLELIX_SEST_GEN_VIEW_FILES.Duration.ColumnName, ELLELIX_SEST_GEN_VIEW_FILES.Duration.ColumnType),
            });
        }

        private void InitializeHardwareSources(int hardwarePar)
        {
            AddDataView(hardwarePar, HardwareSourcesParameter, true, new DbAssignColumn[] {
                new DbAssignColumn(ELLELIX_SEST_HW_SOURCES.HwSourceId.ColumnName, ELLELIX_SEST_HW_SOURCES.HwSourceId.ColumnType),
                new DbAssignColumn(ELLELIX_SEST_HW_SOURCES.pName.ColumnName, ELLELIX_SEST_HW_SOURCES.pName.ColumnType),
                new DbAssignColumn(ELLELIX_SEST_HW_SOURCES.Flags_RECORD.ColumnName, ELLELIX_SEST_HW_SOURCES.Flags_RECORD.ColumnType),
            });
        }

        private void InitializeVirtualInputSources(int virtualInputPar)
        {
            AddDataView(virtualInputPar, VirtualInputSourcesParameter, true, new DbAssignColumn[] {
                new DbAssignColumn(ELLELIX_SRVT_VIRTUAL_INPUTS.VirtualInputId.ColumnName, ELLELIX_SRVT_VIRTUAL_INPUTS.VirtualInputId.ColumnType),
                new DbAssignColumn(ELLELIX_SRVT_VIRTUAL_INPUTS.pName.ColumnName, ELLELIX_SRVT_VIRTUAL_INPUTS.pName.ColumnType),
            });
        }

        private void InitializeUserSources(int userPar)
        {
            AddDataView(userPar, UserSourcesParameter, true, new DbAssignColumn[] {
                new DbAssignColumn(ELLELIX_SRVT_USERS.UserId.ColumnName, ELLELIX_SRVT_USERS.UserId.ColumnType),
                new DbAssignColumn(ELLELIX_SRVT_USERS.pName.ColumnName, ELLELIX_SRVT_USERS.pName.ColumnType),
            });
        }

        private void InitializePortSources(int portPar)
        {
            AddDataView(portPar, PortSourcesParameter, true, new DbAssignColumn[] {
                new DbAssignColumn(ELLELIX_SRVT_PORTS.PortId.ColumnName, ELLELIX_SRVT_PORTS.PortId.ColumnType),
                new DbAssignColumn(ELLELIX_SRVT_PORTS.pName.ColumnName, ELLELIX_SRVT_PORTS.pName.ColumnType),
            });
        }

        private void InitializeRadioSources(int radioPar)
        {
            // Radio rows are resolved the same way as the other source tables, by Id, in the
            // session-source switch.
            AddDataView(radioPar, RadioSourcesParameter, true, new DbAssignColumn[] {
                new DbAssignColumn(NET_MEDIA_RADIO.Id.ColumnName, NET_MEDIA_RADIO.Id.ColumnType),
                new DbAssignColumn(NET_MEDIA_RADIO.Key_Name.ColumnName, NET_MEDIA_RADIO.Key_Name.ColumnType),
            });
        }

        /// <summary>
        /// Does all of its work only for a null event, which is how UpdateSelectedSession triggers
        /// a full rebuild from the views already loaded; any other event is ignored here.
        /// </summary>
        public override void DbDataChanged(SetDataEvent e)
        {
            if (e == null)
            {
                // Session data
                DataView SessionsAllDV = GetDataView(SessionsParameter);
                // SessionsAllDV lists every session; SessionsDV holds only the rows that link
                // sessions to sources.
                DataView SessionsDV = GetDataView(SessionsSourcesParameter);
        
                // Playlist data
                DataView PlaylistsDV = GetDataView(PlaylistsSourcesParameter);
                DataView PlaylistsFilesDV = GetDataView(PlaylistsFilesParameter);

                // Sequences
                DataView SequencesDV = GetDataView(SequencesParameter);
                DataView SchedulerActionsDV = GetDataView(SequencesActionsParameter);

                // Sources data
                DataView GenViewDV = GetDataView(GeneratedViewsParameter);
                DataView GenViewFilesDV = GetDataView(GeneratedFilesParameter);
                DataView HardwareDV = GetDataView(HardwareSourcesParameter);
                DataView VirtualInputDV = GetDataView(VirtualInputSourcesParameter);
                DataView UserDV = GetDataView(UserSourcesParameter);
                DataView PortDV = GetDataView(PortSourcesParameter);
                DataView RadioDV = GetDataView(RadioSourcesParameter);

                IndicesFiller.Fill<SCHAIndices>(SchedulerActionsDV.Table);

                // These three maps are filled with Add, keyed by SessionId or SourceId, so a
                // repeated key throws ArgumentException and aborts the rebuild.
                Dictionary<decimal, string> sessionNames = new Dictionary<decimal, string>();
                Dictionary<decimal, string> sourceNames = new Dictionary<decimal, string>();
                Dictionary<decimal, string> sourceTypes = new Dictionary<decimal,string>();
                // Per-type lookup tables keyed by each table's own id; the session-source Id
                // column is matched against them.
                Dictionary<decimal, ELLELIX_SEST_HW_SOURCES_Entity> hwMap = ELLELIX_SEST_HW_SOURCES_Entity.GetAllById(HardwareDV);
                Dictionary<decimal, ELLELIX_SRVT_VIRTUAL_INPUTS_Entity> virtMap = ELLELIX_SRVT_VIRTUAL_INPUTS_Entity.GetAllById(VirtualInputDV);
                Dictionary<decimal, ELLELIX_SRVT_USERS_Entity> userMap = ELLELIX_SRVT_USERS_Entity.GetAllById(UserDV);
                Dictionary<decimal, ELLELIX_SRVT_PORTS_Entity> portMap = ELLELIX_SRVT_PORTS_Entity.GetAllById(PortDV);
                Dictionary<decimal, NET_MEDIA_RADIO_Entity> radioMap = NET_MEDIA_RADIO_Entity.GetAllById(RadioDV);
                Dictionary<decimal, ELLELIX_SEST_PLAY_LISTS_Entity> playListMap = ELLELIX_SEST_PLAY_LISTS_Entity.GetAllById(PlaylistsDV);
                Dictionary<decimal, ELLELIX_SEST_GEN_VIEWS_Entity> genViewMap = ELLELIX_SEST_GEN_VIEWS_Entity.GetAllById(GenViewDV);

                Dictionary<decimal, IAudioSource> sourcesMap = new Dictionary<decimal, IAudioSource>();

                // Read once and walked twice: first to create audio sources and names, then to
                // build playlists, types and per-session lists.
                List<ELLELIX_SEST_SESSIONS_SOURCES_Entity> srcIds = ELLELIX_SEST_SESSIONS_SOURCES_Entity.GetAll(SessionsDV);
                foreach (ELLELIX_SEST_SESSIONS_SOURCES_Entity row in srcIds)
                {
                    DataRow setRow = null;
                    // The Id is looked up with the dictionary indexer, so a session source whose
                    // referenced row is absent from its view throws KeyNotFoundException. A Type
                    // outside these seven cases leaves setRow null, and that source gets no name
                    // and no IAudioSource.
                    switch (row.Type)
                    {
                        case ELLELIX_SEST_SESSIONS_SOURCES.Type.ValueType.HW:
                            setRow = hwMap[row.Id].Row;
                            break;
                        case ELLELIX_SEST_SESSIONS_SOURCES.Type.ValueType.VIRTUAL_INPUT:
                            setRow = virtMap[row.Id].Row;
                            break;
                        case ELLELIX_SEST_SESSIONS_SOURCES.Type.ValueType.USER:
                            setRow = userMap[row.Id].Row;
                            break;
                        case ELLELIX_SEST_SESSIONS_SOURCES.Type.ValueType.PORT:
                            setRow = portMap[row.Id].Row;
                            break;
                        case ELLELIX_SEST_SESSIONS_SOURCES.Type.ValueType.RADIO:
                            setRow = radioMap[row.Id].Row;
                            break;
                        case ELLELIX_SEST_SESSIONS_SOURCES.Type.ValueType.PLAY_LIST:
                            setRow = playListMap[row.Id].Row;
                            break;
                        case ELLELIX_SEST_SESSIONS_SOURCES.Type.ValueType.GEN_VIEW:
                            setRow = genViewMap[row.Id].Row;
                            break;
                    }
                    if (setRow != null)
                    {
                        // The factory is chosen by the source type and builds the source from the
                        // raw row; the result supplies the display name here and the Type and Id
                        // used later for PLAY durations.
                        IAudioSource src = AudioSourceFactoryManager.Instance.GetFactory(row.Type).CreateSource(setRow);
                        sourceNames.Add(row.SourceId, src.Name);
                        sourcesMap.Add(row.SourceId, src);
                    }
                }

                // iterate all sessions and store names
                foreach (ELLELIX_SEST_SESSIONS_Entity row in ELLELIX_SEST_SESSIONS_Entity.GetAll(SessionsAllDV))
                {
                    // A session without a name gets the localized untitled text passed as the
                    // default.
                    var sessionName = Utils.GetValueFromDBObject<string>(row.pName, National.GetText("COMMON_UNTITLED"));
                    sessionNames.Add(row.SessionId, sessionName);
                }

                ELLELIX_SEST_GEN_VIEWS_Entity.GetAll(GenViewDV);

                // Generated-view files grouped so they can be fetched with the session source's Id
                // in the second pass.
                Dictionary<decimal, List<ELLELIX_SEST_GEN_VIEW_FILES_Entity>> genViewFiles = ELLELIX_SEST_GEN_VIEW_FILES_Entity.GetAllGroupedBy(GenViewFilesDV);

                Dictionary<decimal, Actions.Playlist> playLists = new Dictionary<decimal, Actions.Playlist>();
                Dictionary<decimal, List<ELLELIX_SEST_PLAY_LISTS_FILES_Entity>> playlistsFiles = ELLELIX_SEST_PLAY_LISTS_FILES_Entity.GetAllGroupedBy(PlaylistsFilesDV);

                // Cleared rather than replaced, because m_actions may still hold this same
                // dictionary from the previous rebuild.
                m_sourcesIds.Clear();

                foreach (ELLELIX_SEST_SESSIONS_SOURCES_Entity row in srcIds)
                {
                    switch (row.Type)
                    {
                        // A playlist source always gets a Playlist, empty when it has no files; a
                        // playlist with two file rows yields two items in the same order.
                        case ELLELIX_SEST_SESSIONS_SOURCES.Type.ValueType.PLAY_LIST:
                            List<ELLELIX_SEST_PLAY_LISTS_FILES_Entity> listFiles;
                            if (!playlistsFiles.TryGetValue(row.Id, out listFiles))
                            {
                                listFiles = new List<ELLELIX_SEST_PLAY_LISTS_FILES_Entity>();
                            }
                            Actions.Playlist pl = new Actions.Playlist();
                            foreach (ELLELIX_SEST_PLAY_LISTS_FILES_Entity file in listFiles)
                            {
                                Actions.PlaylistItem plItem = new Actions.PlaylistItem {fileId = file.FileId, priority = file.Priority, fileName = file.FileName};
                                pl.Items.Add(plItem);
                            }
                            // Indexer assignment, so a repeated SourceId keeps the last playlist
                            // instead of throwing.
                            playLists[row.SourceId] = pl;
                            break;

                        // Unlike playlists, a generated view with no files gets no entry in
                        // playLists at all.
                        case ELLELIX_SEST_SESSIONS_SOURCES.Type.ValueType.GEN_VIEW:
                            if (genViewFiles.ContainsKey(row.Id))
                            {
                                Actions.Playlist genPl = new Actions.Playlist();
                                foreach (ELLELIX_SEST_GEN_VIEW_FILES_Entity file in genViewFiles[row.Id])
                                {
                                    Actions.PlaylistItem plItem = new Actions.PlaylistItem {fileId = file.GenViewFileId, fileName = file.Description};
                                    genPl.Items.Add(plItem);
                                }
                                playLists[row.SourceId] = genPl;
                            }
                            break;
                    }
                    // Recorded for every row, including types the first pass skipped; Add throws
                    // on a repeated SourceId.
                    sourceTypes.Add(row.SourceId, row.Type.ToString());


                    // Example: rows (session 1, source 10), (session 2, source 20), (session 1,
                    // source 11) give 1 -> [10, 11] and 2 -> [20].
                    LinkedList<decimal> srcs;
                    if (!m_sourcesIds.TryGetValue(row.SessionId, out srcs))
                    {
                        srcs = new LinkedList<decimal>();
                        m_sourcesIds.Add(row.SessionId, srcs);
                    }
                    srcs.AddLast(row.SourceId);
                }

                // scheduler
                m_playlistsInfo.Clear();
                foreach (ELLELIX_SEST_PLAY_LISTS_Entity playList in ELLELIX_SEST_PLAY_LISTS_Entity.GetAll(PlaylistsDV))
                {
                    m_playlistsInfo.Add(new PlaylistInfo(playList));
                }

                // Zero or several sequence rows stop the rebuild here: m_sequence,
                // m_schedulerActions, the remaining m_actions properties and m_actionsData keep
                // their previous contents, while m_sourcesIds, and with it
                // m_actions.SessionSourceIds, and m_playlistsInfo are already refreshed.
                if (SequencesDV.Count != 1)
                {
                    return;
                }

                m_sequence = new ELLELIX_SRVT_SEQUENCES_Entity(SequencesDV[0].Row);

                m_schedulerActions.Clear();

                foreach (ELLELIX_SRVT_SEQUENCES_ACTIONS_Entity row in ELLELIX_SRVT_SEQUENCES_ACTIONS_Entity.GetAll(SchedulerActionsDV))
                {
                    IAudioSource src = null;
                    // Only actions of the loaded sequence are considered; src stays null unless
                    // the source lookup below succeeds.
                    if (row.SequenceId == m_sequence.SequenceId)
                    {
                        DbAssignSchedulerContainer.SchedAction action = new DbAssignSchedulerContainer.SchedAction(row.Row);

                        bool activatesSession = false;
                        // Activation and deactivation both count as session commands, which are
                        // kept even without a resolvable source.
                        if (action.Cmd == SessionCmd.DEACTIVATE_SESSION)
                        {
                            activatesSession = true;
                        }
                        if (action.Cmd == SessionCmd.ACTIVATE_SESSION)
                        {
                            activatesSession = true;
                        }
                        // Any other command is kept only when its SourceId is zero or more and was
                        // resolved to an IAudioSource in the first pass; the PLAY branch relies on
                        // this for src not being null.
                        if ((action.SourceId > -1 && sourcesMap.TryGetValue(action.SourceId, out src))||(activatesSession))
                        {
                            m_schedulerActions.Add(action);
                            switch (action.Cmd)
                            {
                                case SessionCmd.PLAY:
                                    // Needed to get duration
                                    switch (src.Type)
                                    {
                                        case ELLELIX_SEST_SESSIONS_SOURCES.Type.ValueType.PLAY_LIST:
                                            // get overall duration for playlist (call database and recompute duration)
                                            ComputePlaylistDuration(src.Id,
                                            delegate(DbXmlTask task) 
                                            {
                                                 decimal duration = (decimal)task.GetVar("Ret_Duration", true);
                                                 action.duration = duration;
                                                 action.overallDuration = duration;
                                            });
                                            break;
                                        case ELLELIX_SEST_SESSIONS_SOURCES.Type.ValueType.GEN_VIEW:
                                            // get overall duration for generated view (call database and recompute duration)
                                            ComputeGenViewDuration(src.Id,
                                            delegate(DbXmlTask task)
                                            {
                                                // The generated-view result is scaled by 1000, so a
                                                // returned 12.5 becomes 12500; the playlist result
                                                // above is used unscaled.
                                                decimal duration = (decimal)task.GetVar("Ret_DurationGV", true) * (decimal)1000;
                                                action.duration = duration;
                                                action.overallDuration = duration;
                                            });
                                            break;
                                    }
                                    // A PLAY on any other source type gets no duration from this
                                    // method.
                                    break;
                                // For these four commands CmdPar4 is copied into both duration
                                // fields, with no database call.
                                case SessionCmd.SET_TIMING:
                                case SessionCmd.PLAY_AREA_EVENT:
                                case SessionCmd.STOP:
                                case SessionCmd.PAUSE:
                                    {
                                        // ms
                                        decimal durationFromDB = action.CmdPar4;
                                        action.duration = durationFromDB;
                                        action.overallDuration = durationFromDB;
                                        break;
                                    }
                            }
                        }
                    }
                }

                // Passed on empty; nothing in this method adds entries to it.
                Dictionary<decimal, Actions.DeviceSources> sourcelist = new Dictionary<decimal, Actions.DeviceSources>();

                // m_actions keeps its instance and only its properties are replaced;
                // AutoCreateSchedActivation is set to true on each rebuild.
                m_actions.SchedulerId = m_sequence.SequenceId;
                m_actions.AutoCreateSchedActivation = true;
                m_actions.SessionSourceIds = m_sourcesIds;
                m_actions.SessionNames = sessionNames;
                m_actions.SourceNames = sourceNames;
                m_actions.SourceTypes = sourceTypes;
                m_actions.SourcePlaylist = playLists;
                m_actions.SiteDeviceSourcelist = sourcelist;
                // This reads m_selectedSessions, so the selection must be set before DbDataChanged
                // runs. Otherwise every session gets no list, and is skipped further down.
                m_actions.SchedActions = GetSchedulerActions();

                // Build actions data for scheduler view (overkill, could just be a list but we separate these methods for now)
                m_actionsData.TestActions.Clear();
                // Both collections are cleared in place so the bound view keeps the same
                // collection objects.
                m_actionsData.Sessions.Clear();
                foreach (decimal sessionId in sessionNames.Keys)
                {
                    var sessionName = sessionNames[sessionId];
                    // GetSchedulerActions creates a key in SchedActions only for selected
                    // sessions. Any other session is skipped.
                    List<DbAssignSchedulerContainer.SchedAction> actionsForScheduler;
                    // The decimal id is cast to int to match the GetSchedulerActions keys; the
                    // cast drops any fraction, so session 7 finds key 7.
                    if (!m_actions.SchedActions.TryGetValue((int)sessionId, out actionsForScheduler))
                    {
                        continue;
                    }
                    // session
                    SchedulerActionsSessionData sessionData = new SchedulerActionsSessionData();
                    sessionData.Id = sessionId;
                    sessionData.Name = sessionName;
                    m_actionsData.Sessions.Add(sessionData);

                    
                    // m_sourcesIds only gets keys from session-source rows, so a session
                    // without sources gets an empty source list here.
                    LinkedList<decimal> sessionSources;
                    if (!m_sourcesIds.TryGetValue(sessionId, out sessionSources))
                    {
                        sessionSources = new LinkedList<decimal>();
                    }
                    foreach (decimal sourceId in sessionSources)
                    {
                        // source
                        SchedulerActionsSourceData sourceData = new SchedulerActionsSourceData();
                        sourceData.Id = sourceId;
                        // The indexer requires a name from the first pass; a source whose type was
                        // not resolved there throws KeyNotFoundException.
                        sourceData.Name = sourceNames[sourceId];
                        sessionData.Sources.Add(sourceData);

                        // The action list is scanned once per source, so a session command is
                        // added once for each source of its session: with three sources an
                        // activation appears three times in SessionsActions and three times in
                        // TestActions, each test name carrying a different source name, and a
                        // session without sources shows none.
                        foreach (DbAssignSchedulerContainer.SchedAction setAction in actionsForScheduler)
                        {
                            if (setAction.Cmd == SessionCmd.ACTIVATE_SESSION || setAction.Cmd == SessionCmd.DEACTIVATE_SESSION)
                            {
                                if (setAction.SessionId == sessionData.Id)
                                {
                                    // selection item test action
                                    SchedulerActionsActionData selItemData = new SchedulerActionsActionData();
                                    selItemData.Name = setAction.GetLocalizedCmd();
                                    sessionData.SessionsActions.Add(selItemData);

                                    SchedulerActionsActionData actionData = new SchedulerActionsActionData();
                                    actionData.ActionId = setAction.ActionId;
                                    // Test names join session name, source name and localized
                                    // command, in the form "session - source - command".
                                    actionData.Name = string.Format("{0} - {1} - {2}", sessionData.Name, sourceData.Name, setAction.GetLocalizedCmd());
                                    // The command is mapped to the column's enum by its name,
                                    // ignoring case; a name with no matching member makes
                                    // Enum.Parse throw ArgumentException.
                                    actionData.Cmd = (ELLELIX_SRVT_SEQUENCES_ACTIONS.Cmd.ValueType)System.Enum.Parse(typeof(ELLELIX_SRVT_SEQUENCES_ACTIONS.Cmd.ValueType), setAction.Cmd.ToString(), true /*ignoreCase*/ );
                                    m_actionsData.TestActions.Add(actionData);
                                }
                            }
                            else
                            {
                                // Other commands match by source id only, so each source collects
                                // the actions that target it.
                                if (setAction.SourceId == sourceId)
                                {
                                    // source item test action
                                    SchedulerActionsActionData sourceItemData = new SchedulerActionsActionData();
                                    sourceItemData.Name = setAction.GetLocalizedCmd();
                                    sourceData.Actions.Add(sourceItemData);

                                    SchedulerActionsActionData actionData = new SchedulerActionsActionData();
                                    actionData.ActionId = setAction.ActionId;
                                    actionData.Name = string.Format("{0} - {1} - {2}", sessionData.Name, sourceData.Name, setAction.GetLocalizedCmd());
                                    actionData.Cmd = (ELLELIX_SRVT_SEQUENCES_ACTIONS.Cmd.ValueType)System.Enum.Parse(typeof(ELLELIX_SRVT_SEQUENCES_ACTIONS.Cmd.ValueType), setAction.Cmd.ToString(), true /*ignoreCase*/ );
                                    m_actionsData.TestActions.Add(actionData);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Leaves all state untouched.
        /// </summary>
        protected override void Exit()
        {
        }

        // <sessionId, actions>
        public Dictionary<int, List<DbAssignSchedulerContainer.SchedAction>> GetSchedulerActions()
        {
            // Example: selected sessions 3 and 5 with actions for sessions 3 and 4 give {3:
            // [actions of 3], 5: []}, and the actions of session 4 are dropped. Only items with
            // IsSelected true get a key, and a new dictionary is built on each call.
            Dictionary<int, List<DbAssignSchedulerContainer.SchedAction> > schedulerActions = new Dictionary<int, List<DbAssignSchedulerContainer.SchedAction>>();

            // fill session that are selected for scheduling, without any action yet
            foreach (SchedulerSessionItemData data in m_selectedSessions.Values)
            {
                if (data.IsSelected)
                {
                    schedulerActions[(int)data.SessionId] = new List<DbAssignSchedulerContainer.SchedAction>();
                } 
            }

            foreach (DbAssignSchedulerContainer.SchedAction action in m_schedulerActions)
            {
                // Cast to int truncates, matching the int keys built above; actions keep their
                // order from m_schedulerActions.
                int sesId = (int)action.sessionId;
                List<DbAssignSchedulerContainer.SchedAction> list;
                if (schedulerActions.TryGetValue(sesId, out list))
                {
                    list.Add(action);
                }
             }

             return schedulerActions;
        }


        public void UpdateSelectedSession(List<SchedulerSessionItemData> sessions)
        {
            // Replaces the selection and then rebuilds from the views already loaded; the order
            // matters because the rebuild reads the selection.
            InitializeSelectedSessions(sessions);
            DbDataChanged(null);
        }

        public void InitializeSelectedSessions(List<SchedulerSessionItemData> sessions)
        {
            // A repeated SessionId keeps the last item given. This only stores the selection;
            // nothing is rebuilt until DbDataChanged(null) runs.
            m_selectedSessions.Clear();
            foreach (SchedulerSessionItemData session in sessions)
            {
                m_selectedSessions[session.SessionId] = session;
            }
        }

        public static void ComputePlaylistDuration(decimal playlistId, DbXmlTaskDone del)
        {
            // Runs the named database task with the playlist id; the result arrives through the
            // delegate, which in DbDataChanged reads Ret_Duration from the task.
            DbXmlExecutor.Execute("ComputePlaylistDuration", del, playlistId);
        }

        public static void ComputeGenViewDuration(decimal genViewId, DbXmlTaskDone del)
        {
            // Works like ComputePlaylistDuration for a generated view; the callback in
            // DbDataChanged reads Ret_DurationGV and scales it by 1000.
            DbXmlExecutor.Execute("ComputeGenViewDuration", del, genViewId);
        }
    }
}
