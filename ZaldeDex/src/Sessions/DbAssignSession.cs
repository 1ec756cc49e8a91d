/*
 * Builds the session panel from database views and keeps it in step with later row events. A full
 * refresh, which is SetData called with null, first builds the source dictionaries by kind. If the
 * row counts differ from what is shown, it then creates one SessionProp with a MasterPot for each
 * session and one SessionPot for each session source. The mapper for each row is registered in a
 * dictionary keyed by the hash of its table name. Later Updated, Added and Deleted events look up
 * that dictionary and pass the row on, create a control or remove one. Layout is suspended during
 * a rebuild and resumed on the next Application.Idle, which also raises SetDataFinished.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZaldeDex.Sessions
{
    using System.Data;
    using System.Windows.Forms;
    using Wrapper;
    using ZaldeDex.Common;
    using ZaldeDex.Speakers;

    /// <summary>
    /// Represents a dynamic session controls assigner and data filler.
    /// </summary>
    public class DbAssignSession : DbAssignCommon
    {
        /// <summary>
        /// Hashes of the table names. SetData compares them with TableName.GetHashCode() of an
        /// event row, and tablesDict uses the same hashes as keys, so both must come from the same
        /// string hashing within the process.
        /// </summary>
        private static readonly int sessSrcsTableNameHashCode = "ELLELIX_SEST_SESSIONS_SOURCES".GetHashCode();
        private static readonly int sessTableNameHashCode = "ELLELIX_SEST_SESSIONS".GetHashCode();
        private static readonly int sessSrcsVolTableNameHashCode = "ELLELIX_SEST_SESSIONS_SOURCES_VOL".GetHashCode();
        private static readonly int sessSrcsInfoTableNameHashCode = "ELLELIX_SEST_SESSIONS_SOURCES_INFO".GetHashCode();
        private static readonly int sessVolTableNameHashCode = "ELLELIX_SEST_SESSIONS_VOL".GetHashCode();
        private static readonly int sessInfoTableNameHashCode = "ELLELIX_SEST_SESSIONS_INFO".GetHashCode();
        private static readonly int sessDestsTableNameHashCode = "ELLELIX_SEST_SESSIONS_DESTS".GetHashCode();

        /// <summary>
        /// Static, so it is shared by every instance. While it is false, FillIndicesHelpers fills
        /// the column index classes on each call.
        /// </summary>
        private static bool columnsIndicesFilled = false;
        /// <summary>
        /// Static flag set after the first GVFIndices fill, so the general view file column indices
        /// are filled once per process and not once per instance.
        /// </summary>
        private static bool gvfIndicesFilled = false;
        /// <summary>
        /// Speaker names keyed by SpeakerId and zone names keyed by GroupId. Both stay null until
        /// the first full refresh, and SetDestinationControlName queues controls while they are
        /// null.
        /// </summary>
        private static Dictionary<decimal, string> m_spkNamesDict = null;
        private static Dictionary<decimal, string> m_spkZoneNamesDict = null;
        /// <summary>
        /// Destination controls created before the name dictionaries existed. A full SetData drains
        /// this queue once the dictionaries are filled.
        /// </summary>
        private static LinkedList<DestinationControl> unnamedControls = new LinkedList<DestinationControl>();

        /// <summary>
        /// Destination rows grouped as session id, then destination id, then row. FillDestinations
        /// rebuilds it and RefreshDestinationList reads it for each MasterPot.
        /// </summary>
        private Dictionary<decimal, Dictionary<decimal, DataRow>> m_destinations = new Dictionary<decimal, Dictionary<decimal, DataRow>>();
        /// <summary>
        /// Maps a table name hash to the mapper dictionary for that table. FillTablesDictionaries
        /// fills it with seven entries on every rebuild, replacing the earlier ones.
        /// </summary>
        private Dictionary<int, SessionDbControlMapperDictionary> tablesDict = new Dictionary<int, SessionDbControlMapperDictionary>(2);
        /// <summary>
        /// Both handlers are attached to every SessionProp that CreateSessionProp builds.
        /// </summary>
        private SessionProp.SelectChangeEventHandler m_selectSessionHandler;
        private EventHandler m_selectPotHandler;
        private FlowLayoutPanel m_flowLayoutPanel;
        /// <summary>
        /// Raised from Application_Idle once a rebuild has been laid out. The constructor assigns
        /// it directly from the setDataLoaded argument.
        /// </summary>
        public event EventHandler SetDataFinished;

        /// <summary>
        /// Handles returned by AddPar in the constructor. SetData passes them to GetPar to fetch
        /// the matching DataView.
        /// </summary>
        private int m_sessPar;
        private int m_sessVolPar;
        private int m_sessSrcPar;
        private int m_sessSrcVolPar;
        private int m_hwPar;
        private int m_playlistPar;
        private int m_playlistFilesPar;
        private int m_userPar;
        private int m_virtualInputPar;
        private int m_portsPar;
        private int m_radiosPar;
        private int m_genViewPar;
        private int m_genViewFilesPar;
        private int m_sessInfoPar;
        private int m_sessSrcInfoPar;
        private int m_sessDestPar;
        private int m_spkPar;
        private int m_spkZonePar;

        /// <summary>
        /// One dictionary per SourcesNames value from Hws to GenViews, seven in all, each keyed by
        /// source id. FillSourceDictionary builds it lazily on the first full refresh and never
        /// rebuilds it.
        /// </summary>
        private Dictionary<decimal, SessionSource>[] m_sourceDictionary;

        /// <summary>
        /// Initializes a new instance of the <see cref="DbAssignSession"/> class.
        /// </summary>
        public DbAssignSession(DbBasicView view, FlowLayoutPanel flowLayoutPanel, EventHandler selectedSessionPotChanged, SessionProp.SelectChangeEventHandler sessionSelectionHandler, EventHandler setDataLoaded, 
                               int sessPar, int sessVolPar, int sessSrcPar, int sessSrcVolPar, int hwPar, int playlistPar, int playlistFilesPar, int userPar, int virtualPar, int ports, int radios, int genViewPar, int genViewFilesPar,
                               int sessInfoPar, int sessSrcInfoPar, int sessDestPar, int spkPar, int spkZonePar)
            : base(view)
        {
            // The check runs before any field is set, so a failed construction leaves no handlers
            // stored.
            if (flowLayoutPanel == null)
                throw new NullReferenceException("Parameter 'flowLayoutPanel' couldn't be null!");

            SetDataFinished = setDataLoaded;

            m_flowLayoutPanel = flowLayoutPanel;

            m_selectSessionHandler = sessionSelectionHandler;
            m_selectPotHandler = selectedSessionPotChanged;

            // Each AddPar call registers a parameter with the columns listed after it. The handle
            // it returns is kept so SetData can fetch the view later.
            m_sessDestPar = this.AddPar(sessDestPar, true,
                            new DbAssignColumn("Id", typeof(decimal)),
                            new DbAssignColumn("Flags_ACTIVE", typeof(bool))
                            );
            m_hwPar = this.AddPar(hwPar, true,
                            new DbAssignColumn("pName", typeof(string))
                            );

            m_playlistPar = this.AddPar(playlistPar, true,
                            new DbAssignColumn("pName", typeof(string))
                            );

            m_playlistFilesPar = this.AddPar(playlistFilesPar, true,
                            new DbAssignColumn("Priority", typeof(decimal)),
                            new DbAssignColumn("pFileName", typeof(string))
                            );

            m_genViewPar = this.AddPar(genViewPar, true,
                            new DbAssignColumn("pName", typeof(string))
                            );

            m_genViewFilesPar = this.AddPar(genViewFilesPar, true,
                            new DbAssignColumn("pDescription", typeof(string)),
                            new DbAssignColumn("Duration", typeof(decimal))
                            );

            m_userPar = this.AddPar(userPar, true,
                            new DbAssignColumn("pName", typeof(string))
                            );

            m_virtualInputPar = this.AddPar(virtualPar, true,
                            new DbAssignColumn("pName", typeof(string))
                            );

            m_portsPar = this.AddPar(ports, true,
                            new DbAssignColumn("pName", typeof(string))
                            );

            m_radiosPar = this.AddPar(radios, true,
                            new DbAssignColumn("Key_Name", typeof(string))
                            );

            m_sessInfoPar = this.AddPar(sessInfoPar, true,
                            new DbAssignColumn("State", typeof(string)),
                            new DbAssignColumn("pStateInfo", typeof(string))
                            );

            m_sessSrcInfoPar = this.AddPar(sessSrcInfoPar, true,
                            new DbAssignColumn("PlayState", typeof(string)),
                            new DbAssignColumn("ActFileId", typeof(decimal)),
                            new DbAssignColumn("pActFile", typeof(string)),
                            new DbAssignColumn("ActDuration", typeof(decimal)),
                            new DbAssignColumn("State", typeof(string)),
                            new DbAssignColumn("pStateInfo", typeof(string))
                            );

            m_spkPar = this.AddPar(spkPar, true,
                            new DbAssignColumn("SpeakerId", typeof(decimal)),
                            new DbAssignColumn("pName", typeof(string))
                            );

            m_spkZonePar = this.AddPar(spkZonePar, true,
                            new DbAssignColumn("GroupId", typeof(decimal)),
                            new DbAssignColumn("pName", typeof(string))
                            );

            m_sessPar = this.AddPar(sessPar, true,
                            new DbAssignColumn("pName", typeof(string)),
                            new DbAssignColumn("Priority", typeof(decimal)),
                            new DbAssignColumn("Channel", typeof(decimal)),
                            new DbAssignColumn("MasterVolume", typeof(decimal)),
                            new DbAssignColumn("MasterBalance", typeof(decimal)),
                            new DbAssignColumn("Flags_ACTIVE", typeof(bool))
                            );

            m_sessVolPar = this.AddPar(sessVolPar, true,
                            new DbAssignColumn("MasterLevel", typeof(decimal))
                            );

            m_sessSrcPar = this.AddPar(sessSrcPar, true,
                            new DbAssignColumn("Volume", typeof(decimal)),
                            new DbAssignColumn("Balance", typeof(decimal)),
							new DbAssignColumn("Flags_ACTIVE", typeof(bool)),
                            new DbAssignColumn("Flags_MUTED", typeof(bool)),
                            new DbAssignColumn("Flags_SHUFFLE", typeof(bool)),
                            new DbAssignColumn("Flags_REPEAT", typeof(bool))                            
                            );

            m_sessSrcVolPar = this.AddPar(sessSrcVolPar, true,
                            new DbAssignColumn("Level", typeof(decimal)),
                            new DbAssignColumn("ActFilePos", typeof(decimal))
                            );

            // Sets the provided SessionId parameter to -1 between ProvidedUpdateBegin and
            // ProvidedUpdateEnd. The same -1 is passed to SelectSessionById when a session row is
            // deleted.
            m_View.ProvidedUpdateBegin();
            m_View.SetProvidedPar("SessionId", -1m);
            m_View.ProvidedUpdateEnd();
        }

        /// <summary>
        /// The first seven values index both sourceNamesDv in SetData and m_sourceDictionary, so
        /// their order must match those arrays. Common, NetMike and Bridge have no dictionary
        /// there. _Count, which is 10, only sizes the factory array in FillSourceDictionary.
        /// </summary>
        internal enum SourcesNames
        {
            Hws,
            PlayLists,
            Users,
            VirtualInputs,
            Ports,
            Radios,
            GenViews,
            Common,
            NetMike,
            Bridge,
            _Count
        }

        /// <summary>
        /// Chooses the pot class from the Type column. A pot is created only when the row's Id is
        /// found in the source dictionary for that kind. An unknown type returns null at once. A
        /// known type whose source is missing leaves pot null, so null is returned without any
        /// config. For example, a "PORT" row with Id 12 gives a configured VirtualPot only if the
        /// Ports dictionary holds key 12.
        /// </summary>
        private SessionPot CreatePot(DataRow drv)
        {
            SessionPot pot = null;

            SessionSource source = null;
            string potType = drv[SSIndices.Type].ToString();
            switch (potType)
            {
                case "HW":
                    if (m_sourceDictionary[(int)SourcesNames.Hws].TryGetValue((decimal)drv[SSIndices.Id], out source))
                    {
                        pot = new Pots.HWPot();
                    }
                    break;

                case "REMOTE_PLAY_LIST":
                case "LOCAL_PLAY_LIST":
                case "PLAY_LIST":
                    if (m_sourceDictionary[(int)SourcesNames.PlayLists].TryGetValue((decimal)drv[SSIndices.Id], out source))
                    {
                        pot = new Pots.MP3PlayListPot();                        
                    }
                    break;

                // General view sources use the playlist pot class too, but they are looked up in
                // the GenViews dictionary.
                case "GEN_VIEW":
                    if (m_sourceDictionary[(int)SourcesNames.GenViews].TryGetValue((decimal)drv[SSIndices.Id], out source))
                    {
                        pot = new Pots.MP3PlayListPot();
                    }
                    break;

                case "VIRTUAL_INPUT":
                    if (m_sourceDictionary[(int)SourcesNames.VirtualInputs].TryGetValue((decimal)drv[SSIndices.Id], out source))
                    {
                        pot = new Pots.VirtualPot();
                    }
                    break;

                case "PORTS":
                case "PORT":
                    if (m_sourceDictionary[(int)SourcesNames.Ports].TryGetValue((decimal)drv[SSIndices.Id], out source))
                    {
                        pot = new Pots.VirtualPot();
                    }
                    break;

                case "RADIOS":
                case "RADIO":
                    if (m_sourceDictionary[(int)SourcesNames.Radios].TryGetValue((decimal)drv[SSIndices.Id], out source))
                    {
                        pot = new Pots.VirtualPot();
                    }
                    break;

                // FREE_RIDE and USER rows share the Users dictionary and get the user icon on top
                // of the plain VirtualPot.
                case "FREE_RIDE":
                case "USER":
                    if (m_sourceDictionary[(int)SourcesNames.Users].TryGetValue((decimal)drv[SSIndices.Id], out source))
                    {
                        pot = new Pots.VirtualPot();
                        (pot as Pots.VirtualPot).SetIcon(global::ZaldeDex.Properties.Resources.virtual_input_user_small_dark);
                    }
                    break;

                default:
                    return null;
            }

            // The config carries the session id, the row Id, the source id, the raw type string,
            // the matched source and the row. Cfg is assigned before Init runs.
            if (pot != null)
            {
                SessionPotConfig config = new SessionPotConfig((decimal)drv[SSIndices.SessionId],
                    (decimal)drv[SSIndices.Id], (decimal)drv[SSIndices.SourceId],
                    potType, source, drv, (DbBasicView)m_View);

                pot.Cfg = config;
                pot.Init();
            }

            return pot;
        }

        /// <summary>
        /// Returns true, which forces a rebuild, when the panel's control count minus one differs
        /// from the session row count. The comparison expects one panel control besides the session
        /// props. For example, 4 controls and 3 sessions pass the first test. Then false is
        /// returned only if the sources mapper exists and holds as many entries as there are source
        /// rows. On the first call tablesDict is empty, so the result is true.
        /// </summary>
        private bool DetectedChanges(DataView sessionDv, DataView sessionSourceDv)
        {
            if (m_flowLayoutPanel.Controls.Count - 1 != sessionDv.Count)
                return true;

            SessionDbControlMapperDictionary sessionPotMapper;
            if (tablesDict.TryGetValue(sessSrcsTableNameHashCode, out sessionPotMapper) && sessionPotMapper.Count == sessionSourceDv.Count)
                return false;

            return true;
        }

        /// <summary>
        /// A new T is made for each row. Its Row setter reads the id from column 0 and the name
        /// from column 1, and the object is stored by that id, so a duplicate id keeps the last
        /// row.
        /// </summary>
        private void FillSourceDictionary<T>(Dictionary<decimal, SessionSource> destination, DataView source)
            where T : SessionSource, new()
        {
            foreach (DataRowView dr in source)
            {
                T session = new T();
                session.Row = dr.Row;

                destination[session.Id] = session; // must be (decimal)dr[SSIndices.SourceId], but if source table is wrong, crashes all
            }
        }

        /// <summary>
        /// Uses the factory at the source's index to turn each file row into an IListFile. The file
        /// is added to the Files of the source with its ListId, keyed by FileId. A ListId with no
        /// entry in the dictionary throws KeyNotFoundException from the indexer.
        /// </summary>
        private void FillFilesDictionary(DataView dv, SourcesNames source, Func<DataRow, Sources.FileList.IListFile>[] factory)
        {
            Dictionary<decimal, SessionSource> destinationDict = m_sourceDictionary[(int)source];

            // Throws when no factory is registered for this source kind, before any file is added.
            if (factory.Length < (int)source || factory[(int)source] == null)
            {
                throw new Exception("Wrong use of function, or unsupported source type!");
            }

            foreach (DataRowView dr in dv)
            {
                Sources.FileList.IListFile file = factory[(int)source](dr.Row);

                (destinationDict[file.ListId] as SessionPlaylistsSources).Files[file.FileId] = file;
            }
        }

        /// <summary>
        /// A null view returns early and leaves the previous destination map untouched. Otherwise
        /// the map is cleared and rebuilt, and a repeated pair of session and destination ids keeps
        /// the last row. For example, rows (5, 10) and (5, 11) give m_destinations[5] with keys 10
        /// and 11.
        /// </summary>
        private void FillDestinations(DataView dv)
        {
            if (dv == null)
                return;

            m_destinations.Clear();

            foreach (DataRowView drv in dv)
            {
                decimal sessionId = (decimal)drv[SDIndices.SessionId];
                decimal destId = (decimal)drv[SDIndices.DestId];

                Dictionary<decimal, DataRow> destSetDict;

                if (!m_destinations.TryGetValue(sessionId, out destSetDict))
                {
                    m_destinations[sessionId] = destSetDict = new Dictionary<decimal, DataRow>();
                }

                destSetDict[destId] = drv.Row;
            }
        }

        /// <summary>
        /// Sets the data.
        /// </summary>
        /// <param name="e">The SetDataEvent arguments.</param>
        public override void SetData(SetDataEvent e)
        {
            // A null event means a full refresh from every view. A non-null event carries a single
            // changed row.
            if (e == null)
            {
                DataView sessionSourceDv = GetPar(m_sessSrcPar);
                DataView sessionSourceVolDv = GetPar(m_sessSrcVolPar);
                DataView sessionSourceInfoDv = GetPar(m_sessSrcInfoPar);
                DataView sessionDv = GetPar(m_sessPar);
                DataView sessionVolDv = GetPar(m_sessVolPar);
                DataView sessionInfoDv = GetPar(m_sessInfoPar);
                DataView sessionDestsDv = GetPar(m_sessDestPar);
                DataView spksNamesDv = GetPar(m_spkPar);
                DataView spkZonesNamesDv = GetPar(m_spkZonePar);
                DataView playlistFilesDv = GetPar(m_playlistFilesPar);
                DataView genViewFilesDv = GetPar(m_genViewFilesPar);

                // Fills the general view file column indices once, as soon as that view is
                // available. The flag is static, so other instances skip this step.
                if (!gvfIndicesFilled && genViewFilesDv != null)
                {
                    IndicesFiller.Fill<Sources.FileList.GVFIndices>(genViewFilesDv.Table);

                    gvfIndicesFilled = true;
                }

                // Positions must follow the SourcesNames order from Hws to GenViews, because
                // FillSourceDictionary indexes this array with those values.
                DataView[] sourceNamesDv = new DataView[] 
                                            {
                                                GetPar(m_hwPar),
                                                GetPar(m_playlistPar),
                                                GetPar(m_userPar),
                                                GetPar(m_virtualInputPar),
                                                GetPar(m_portsPar),
                                                GetPar(m_radiosPar),
                                                GetPar(m_genViewPar)
                                            };

                // Throws before anything is filled when a required view is null.
                CheckDataViewsNullReference(playlistFilesDv, genViewFilesDv, sourceNamesDv);
                // Builds the source dictionaries only when m_sourceDictionary is still null, so
                // later refreshes reuse the sources and files read the first time.
                FillSourceDictionary(playlistFilesDv, genViewFilesDv, sourceNamesDv);

                // When nothing changed, the method returns without touching the panel. In that
                // case no Idle handler is added and SetDataFinished is not raised.
                if (!DetectedChanges(sessionDv, sessionSourceDv))
                    return;

                // Stays hidden and suspended until Application_Idle, so the many controls added
                // during the rebuild don't each trigger a layout pass.
                m_flowLayoutPanel.SuspendLayout();
                m_flowLayoutPanel.Visible = false;
                
                // fills indices
                FillIndicesHelpers(sessionSourceDv, sessionSourceVolDv, sessionSourceInfoDv, sessionDv, sessionVolDv, sessionInfoDv, sessionDestsDv,
                    spksNamesDv, spkZonesNamesDv);

                // Must run before FillTablesDictionaries. CreateSessionProp calls
                // RefreshDestinationList, which reads m_destinations for each session.
                FillDestinations(sessionDestsDv);

                // Filling tables dictionaries
                FillTablesDictionaries(sessionSourceDv, sessionSourceVolDv, sessionDv, sessionVolDv, sessionSourceInfoDv, sessionInfoDv, sessionDestsDv);

                // fills dictionary with speakers and zones
                FillSpeakersAndZonesDictionary(spksNamesDv, spkZonesNamesDv);

                // Destination controls made during the rebuild were queued if the name
                // dictionaries were still null. They are named now that
                // FillSpeakersAndZonesDictionary has run. The dictionaries are no longer null, so
                // SetDestinationControlName names each control without queueing it again, and the
                // loop ends.
                while (unnamedControls.Count > 0)
                {
                    var dc = unnamedControls.First.Value;
                    unnamedControls.RemoveFirst();

                    SetDestinationControlName(dc);
                }

                // Defers showing the panel and raising SetDataFinished to the next idle, after the
                // queued messages from the rebuild have been handled.
                Application.Idle += new EventHandler(Application_Idle);
            }
            else
            {
                switch (e.m_Type)
                {
                    case SetDataEventType.Updated:
                        {
                            // The row's table is found through the hash of its name. Rows from
                            // tables that have no dictionary are ignored.
                            int hash = e.m_Row.Table.TableName.GetHashCode();
                            if (tablesDict.TryGetValue(hash, out SessionDbControlMapperDictionary dcmd))
                            {
                                // The row goes to the mapper that has the same id. If no mapper is
                                // registered for that id, the update is dropped.
                                OnDataRowChanged(e, dcmd);
                            }
                        }
                        break;

                    case SetDataEventType.Added:
                        {
                            int hash = e.m_Row.Table.TableName.GetHashCode();
                            if (tablesDict.TryGetValue(hash, out SessionDbControlMapperDictionary dcmd))
                            {
                                // A new row in the session source table creates a pot, and vol and
                                // info rows are excluded by their hashes. If either the vol or the
                                // info dictionary is missing, the break skips the event entirely.
                                if (dcmd.GetType() == typeof(SessionSrcsDCMDictionary) && hash != sessSrcsVolTableNameHashCode &&
                                    hash != sessSrcsInfoTableNameHashCode)
                                {
                                    SessionDbControlMapperDictionary sessSrcsVolMap;
                                    SessionDbControlMapperDictionary sessSrcsInfoMap;

                                    if (!tablesDict.TryGetValue(sessSrcsVolTableNameHashCode, out sessSrcsVolMap) || 
                                        !tablesDict.TryGetValue(sessSrcsInfoTableNameHashCode, out sessSrcsInfoMap))
                                        break;

                                    // The vol and info rows are passed as null, but their mappers
                                    // are still registered under the pot's id, so later Updated
                                    // events for those tables find them.
                                    CreateSessionPot(tablesDict[sessTableNameHashCode], dcmd, sessSrcsVolMap, sessSrcsInfoMap, e.m_Row, null, null);

                                    return; 
                                }
                                else if (dcmd.GetType() == typeof(SessionDCMDictionary) && hash == sessTableNameHashCode)
                                {
                                    SessionDbControlMapperDictionary sessVolMap;                                    
                                    SessionDbControlMapperDictionary sessInfoMap;
                                    SessionDbControlMapperDictionary sessDestsMap;


                                    if (!tablesDict.TryGetValue(sessVolTableNameHashCode, out sessVolMap) ||
                                        !tablesDict.TryGetValue(sessInfoTableNameHashCode, out sessInfoMap) || 
                                        !tablesDict.TryGetValue(sessDestsTableNameHashCode, out sessDestsMap))
                                        break;
                                    // A FreeRideId above -1 marks a free-ride session. For
                                    // example, -1 is a normal session and 5 is a free-ride one.
                                    // Free-ride sessions are skipped when the local setting hides
                                    // them.
                                    bool freeRideSession = (decimal)e.m_Row[SIndices.FreeRideId] > -1;

                                    if (!AdminMain.m_localSettings.m_showFreerideSessions && freeRideSession)
                                        break;

                                    CreateSessionProp(dcmd, sessVolMap, sessInfoMap, sessDestsMap, e.m_Row, null, null, freeRideSession); 
                                    
                                    return;
                                }

                                // Added rows for any other mapped table, such as vol or info rows,
                                // are treated as updates to a mapper that already exists.
                                OnDataRowChanged(e, dcmd);
                            }
                        }
                        break;

                    // Only deletions from the session table and the destination table are handled.
                    // Rows deleted from any other table are ignored.
                    case SetDataEventType.Deleted:
                        {
                            int hash = e.m_Row.Table.TableName.GetHashCode();

                            if (hash == sessTableNameHashCode)
                            {
                                if (tablesDict.TryGetValue(hash, out SessionDbControlMapperDictionary dcmd))
                                {
                                    // GetId reads the id from the deleted row. The mapper still
                                    // holds the SessionProp, whose control is removed before the
                                    // selection is reset to -1.
                                    int id = dcmd.GetId(e.m_Row);
                                    if (dcmd.TryGetValue(id, out IDbControlMapper imapp))
                                    {
                                        if (imapp is DbControlMapperSession)
                                            (imapp as DbControlMapperSession).SessionProp.RemoveControl();

                                        (m_View as SessionsMain).SelectSessionById(-1, true);
                                    }
                                }
                            }
                            else if (hash == sessDestsTableNameHashCode)
                            {
                                // Destination deletions go to the destination mapper. Its filter
                                // in CreateSessionProp reads the Original version of the deleted
                                // row.
                                if (tablesDict.TryGetValue(hash, out SessionDbControlMapperDictionary dcmd))
                                {
                                    OnDataRowChanged(e, dcmd);
                                }
                            }
                        }
                        break;
                }

            }
        }

        /// <summary>
        /// Looks for session prop(determined by session id)
        /// </summary>
        /// <param name="id">session id</param>
        /// <returns>SessionProp</returns>
        public SessionProp GetSesionProp(decimal id)
        {
            // The decimal id is cast to int before the lookup, so 7m finds key 7. The result is
            // null when no rebuild has happened yet or when the id is unknown.
            SessionDbControlMapperDictionary sessMap;
            IDbControlMapper dcm;
            if (tablesDict.TryGetValue(sessTableNameHashCode, out sessMap) && sessMap.TryGetValue((int)id, out dcm))
            {
                return (dcm as DbControlMapperSession).SessionProp;
            }

            return null;
        }

        public SessionPot GetSesionPot(decimal id)
        {
            // Same lookup as GetSesionProp, but in the session source map, which is keyed by the
            // id that GetId returned when the pot was created.
            SessionDbControlMapperDictionary sessMap;
            IDbControlMapper dcm;
            if (tablesDict.TryGetValue(sessSrcsTableNameHashCode, out sessMap) && sessMap.TryGetValue((int)id, out dcm))
            {
                return (dcm as DbControlMapperSessionSrc).SessionPot;
            }

            return null;
        }

        private void Application_Idle(object sender, EventArgs e)
        {
            // Unsubscribing first makes the handler run once per rebuild. Removing a new delegate
            // instance works because delegates compare equal by target and method.
            Application.Idle -= new EventHandler(Application_Idle);
            if (SetDataFinished != null)
            {
                // Raised with null event args while the panel is still hidden, so handlers run
                // before the layout resumes.
                SetDataFinished(this, null);
            }
            m_flowLayoutPanel.ResumeLayout();
            m_flowLayoutPanel.Visible = true;
        }

        /// <summary>
        /// Returns true and applies the row when the dictionary holds a mapper for the row's id,
        /// and returns false otherwise.
        /// </summary>
        private static bool OnDataRowChanged(SetDataEvent e, SessionDbControlMapperDictionary relatedDictionary)
        {
            IDbControlMapper imapp;
            if (relatedDictionary.TryGetValue(relatedDictionary.GetId(e.m_Row), out imapp))
            {
                imapp.SetData(e.m_Row);
                return true;
            }

            return false;
        }
        
        #region Fill
        /// <summary>
        /// Creates a fresh mapper dictionary for each of the seven tables and stores it under the
        /// table's name hash. The dictionary types set here are the ones the Added branch of
        /// SetData tests with GetType(). Session-side tables get SessionDCMDictionary, source-side
        /// tables get SessionSrcsDCMDictionary, and the destination table gets
        /// SessionDestsDCMDictionary.
        /// </summary>
        private void FillTablesDictionaries(DataView sessSrcsDv, DataView sessSrcsVolDv, DataView sessDv, DataView sessVolDv, DataView sessSrcsInfoDv, DataView sessInfoDv, DataView sessDestsDv)
        {            
            int tableId = sessDv.Table.TableName.GetHashCode();
            SessionDbControlMapperDictionary sessMap = new SessionDCMDictionary();
            tablesDict[tableId] = sessMap;
            
            tableId = sessSrcsDv.Table.TableName.GetHashCode();
            SessionDbControlMapperDictionary sessSrcsMap = new SessionSrcsDCMDictionary();
            tablesDict[tableId] = sessSrcsMap;
            
            tableId = sessVolDv.Table.TableName.GetHashCode();
            SessionDbControlMapperDictionary sessVolMap = new SessionDCMDictionary();
            tablesDict[tableId] = sessVolMap;

            tableId = sessSrcsVolDv.Table.TableName.GetHashCode();
            SessionDbControlMapperDictionary sessSrcsVolMap = new SessionSrcsDCMDictionary();
            tablesDict[tableId] = sessSrcsVolMap;

            tableId = sessInfoDv.Table.TableName.GetHashCode();
            SessionDbControlMapperDictionary sessInfoMap = new SessionDCMDictionary();
            tablesDict[tableId] = sessInfoMap;

            tableId = sessSrcsInfoDv.Table.TableName.GetHashCode();
            SessionDbControlMapperDictionary sessSrcsInfoMap = new SessionSrcsDCMDictionary();
            tablesDict[tableId] = sessSrcsInfoMap;

            tableId = sessDestsDv.Table.TableName.GetHashCode();
            SessionDbControlMapperDictionary sessDestsMap = new SessionDestsDCMDictionary();
            tablesDict[tableId] = sessDestsMap;


            // Holds the ids of hidden free-ride sessions, so the second loop can skip their
            // sources.
            Dictionary<decimal, decimal> freeRideSessions = new Dictionary<decimal, decimal>();
            Dictionary<decimal, DataRow> sessInfoRows = new Dictionary<decimal, DataRow>(sessInfoDv.Count);
            Dictionary<decimal, DataRow> sessDestsRows = new Dictionary<decimal, DataRow>(sessDestsDv.Count);

            
            // Info and destination rows are first paired with the session by position, on the
            // expectation that the views share one order. When the session ids differ, a lookup
            // through FindAndFill takes over.
            for (int i = 0; i < sessDv.Count; ++i)
            {
                DataRow drSess = sessDv[i].Row;
                var drSessInfo = sessInfoDv.Count > i ? sessInfoDv[i].Row : null;
                var drSessDest = sessDestsDv.Count > i ? sessDestsDv[i].Row : null;

                decimal sessId = (decimal)drSess[SIndices.SessionId];

                // Every info row seen is cached under its own session id, so a later session can
                // find a row that sat at an earlier position.
                if (drSessInfo != null)
                    sessInfoRows[(decimal)drSessInfo[SIndices.SessionId]] = drSessInfo;

                // Example with sessions 1, 2, 3 and info rows 1, 3. At i=0 the rows match. At i=1
                // the info row for 3 is cached, and FindAndFill for 2 finds nothing and returns
                // null. At i=2 there is no positional row, so the cached row for 3 is used.
                if (drSessInfo == null)
                    sessInfoRows.TryGetValue(sessId, out drSessInfo);
                else if (sessId != (decimal)drSessInfo[SIndices.SessionId])
                    drSessInfo = FindAndFill(sessInfoDv, sessInfoRows, i, drSessInfo, sessId, SIndices.SessionId);

                // The destination lookup runs only when the positional row belongs to another
                // session. The fallback also requires Type "LOCAL_HW", but a positional row whose
                // session id matches is kept without that test.
                if (drSessDest != null && sessId != (decimal)drSessDest[SDIndices.SessionId])
                    drSessDest = FindAndFill(sessDestsDv, sessDestsRows, i, drSessDest, sessId, SDIndices.SessionId, new FilterColumn<string>(SDIndices.Type, "LOCAL_HW"));

                bool freeRideSession = (decimal)drSess[SIndices.FreeRideId] > -1;

                // Hidden free-ride sessions are recorded and get no SessionProp, so their mappers
                // are never registered.
                if (!AdminMain.m_localSettings.m_showFreerideSessions && freeRideSession)
                {
                    freeRideSessions[sessId] = sessId;                    
                    continue;
                }

                CreateSessionProp(sessMap, sessVolMap, sessInfoMap, sessDestsMap, drSess, drSessInfo, drSessDest, freeRideSession);
            }

            // Separate caches for the source info and source vol views, both keyed by source id.
            Dictionary<decimal, DataRow> srcsInfoRows = new Dictionary<decimal, DataRow>(sessSrcsInfoDv.Count);
            Dictionary<decimal, DataRow> srcsVolRows = new Dictionary<decimal, DataRow>(sessSrcsVolDv.Count);

            for (int i = 0; i < sessSrcsDv.Count; ++i)
            {
                DataRow drSessSrc = sessSrcsDv[i].Row;
                DataRow drSessVol = i < sessSrcsVolDv.Count ? sessSrcsVolDv[i].Row : null;
                DataRow drInfo = i < sessSrcsInfoDv.Count ? sessSrcsInfoDv[i].Row : null;

                decimal sourceId = (decimal)drSessSrc[SSIndices.SourceId];
                decimal sessId = (decimal)drSessSrc[SSIndices.SessionId];

                if (drInfo != null)
                    srcsInfoRows[(decimal)drInfo[SSIndices.SourceId]] = drInfo;

                if (drSessVol != null)
                    srcsVolRows[(decimal)drSessVol[SSIndices.SourceId]] = drSessVol;

                // If either positional row is missing or belongs to another source, both are
                // resolved through FindAndFill. FindAndFill returns a row unchanged when it
                // already matches.
                if (drInfo == null || drSessVol == null || sourceId != (decimal)drInfo[SSIndices.SourceId] ||
                    sourceId != (decimal)drSessVol[SSIndices.SourceId])
                {
                    drInfo = FindAndFill(sessSrcsInfoDv, srcsInfoRows, i, drInfo, sourceId, SSIndices.SourceId);
                    drSessVol = FindAndFill(sessSrcsVolDv, srcsVolRows, i, drSessVol, sourceId, SSIndices.SourceId);
                }
                
                // Sources of hidden free-ride sessions are skipped. A source whose session has no
                // mapper makes CreateSessionPot return null.
                if (!freeRideSessions.ContainsKey(sessId))
                {
                    CreateSessionPot(sessMap, sessSrcsMap, sessSrcsVolMap, sessSrcsInfoMap, drSessSrc, drSessVol, drInfo);
                }
            }
        }

        /// <summary>
        /// Same lookup without a column filter.
        /// </summary>
        private static DataRow FindAndFill(DataView dv, Dictionary<decimal, DataRow> rows, int i, DataRow dr, decimal id, int columnIndex)
        {
            return FindAndFill(dv, rows, i, dr, id, columnIndex, null);
        }

        /// <summary>
        /// Keeps dr when it matches. Otherwise it checks the cache, and on a miss it scans the rows
        /// after position i, caching each one by its id column. If several later rows match and
        /// pass the filter, the last one is returned, and null is returned when none do.
        /// </summary>
        private static DataRow FindAndFill(DataView dv, Dictionary<decimal, DataRow> rows, int i, DataRow dr, decimal id, int columnIndex, FilterColumn<string> filter)
        {
            // A search happens when dr is null, belongs to another id or fails the filter.
            if ((dr == null || id != (decimal)dr[columnIndex]) || (filter != null && !filter.Test(dr)))
            {
                dr = null;

                // TryGetValue sets dr itself, to null on a miss, so the scan below starts from a
                // null result.
                if (!rows.TryGetValue(id, out dr))
                {
                    // The scan doesn't stop at a match. Every later row is cached with the last
                    // one winning, and the filter decides only what is returned, not what is
                    // cached.
                    for (int j = i + 1; j < dv.Count; ++j)
                    {
                        var dr2 = dv[j].Row;
                        rows[(decimal)dr2[columnIndex]] = dr2;

                        if ((decimal)dr2[columnIndex] == id && FilterColumn<string>.Test(filter, dr2))
                            dr = dr2;
                    }
                }
            }

            return dr;
        }

        /// <summary>
        /// Fills the static column index classes from the column positions in each table. The Added
        /// and Updated paths read rows through these indices, so they depend on an earlier full
        /// refresh. The speaker tables use the Speakers index classes, qualified by namespace to
        /// keep them apart from the session SIndices.
        /// </summary>
        private static void FillIndicesHelpers(DataView sessSrcsDv, DataView sessSrcsVolDv, DataView sessSrcsInfoDv, DataView sessDv, DataView sessVolDv, DataView sessInfoDv, DataView sessDestsDv,
            DataView spksDv, DataView spksZonesDv)
        {
            if (!columnsIndicesFilled)
            {
                IndicesFiller.Fill(sessDv.Table, typeof(SIndices));
                IndicesFiller.Fill(sessSrcsDv.Table, typeof(SSIndices));
                IndicesFiller.Fill(sessVolDv.Table, typeof(SVIndices));
                IndicesFiller.Fill(sessSrcsVolDv.Table, typeof(SSVIndices));
                IndicesFiller.Fill(sessSrcsInfoDv.Table, typeof(SSIIndices));
                IndicesFiller.Fill(sessInfoDv.Table, typeof(SIIndices));
                IndicesFiller.Fill(sessDestsDv.Table, typeof(SDIndices));
                IndicesFiller.Fill(spksDv.Table, typeof(ZaldeDex.Speakers.SIndices));
                IndicesFiller.Fill(spksZonesDv.Table, typeof(ZaldeDex.Speakers.SGIndices));
            }
        }

        /// <summary>
        /// Replaces both static dictionaries on every full refresh. They are shared by all
        /// instances and by the static destination control methods, and a duplicate id keeps the
        /// last name.
        /// </summary>
        private void FillSpeakersAndZonesDictionary(DataView spksDv, DataView spksZonesDv)
        {
            m_spkNamesDict = new Dictionary<decimal, string>(spksDv.Count);
            m_spkZoneNamesDict = new Dictionary<decimal, string>(spksZonesDv.Count);

            foreach (DataRowView dr in spksDv)
            {
                m_spkNamesDict[(decimal)dr[ZaldeDex.Speakers.SIndices.SpeakerId]] = (string)dr[ZaldeDex.Speakers.SIndices.pName];
            }

            foreach (DataRowView dr in spksZonesDv)
            {
                m_spkZoneNamesDict[(decimal)dr[SGIndices.GroupId]] = (string)dr[SGIndices.pName];
            }
        }

        /// <summary>
        /// Runs its body only while m_sourceDictionary is null. Each dictionary's capacity is taken
        /// from the row count of its view.
        /// </summary>
        private void FillSourceDictionary(DataView playlistsFilesDv, DataView genViewFilesDv, DataView[] sourceDvs)
        {
            if (m_sourceDictionary == null)
            {
                m_sourceDictionary = new Dictionary<decimal, SessionSource>[]
                                            {
                                                new Dictionary<decimal, SessionSource>(sourceDvs[(int)SourcesNames.Hws].Count),
                                                new Dictionary<decimal, SessionSource>(sourceDvs[(int)SourcesNames.PlayLists].Count),
                                                new Dictionary<decimal, SessionSource>(sourceDvs[(int)SourcesNames.Users].Count),
                                                new Dictionary<decimal, SessionSource>(sourceDvs[(int)SourcesNames.VirtualInputs].Count),
                                                new Dictionary<decimal, SessionSource>(sourceDvs[(int)SourcesNames.Ports].Count),
                                                new Dictionary<decimal, SessionSource>(sourceDvs[(int)SourcesNames.Radios].Count),
                                                new Dictionary<decimal, SessionSource>(sourceDvs[(int)SourcesNames.GenViews].Count)
                                            };

                // Playlist and general view sources use SessionPlaylistsSources, which has a Files
                // dictionary for FillFilesDictionary to fill. Every other kind uses the plain
                // SessionSource.
                for (int i = 0; i < sourceDvs.Length; ++i)
                {
                    switch (i)
                    {
                        case (int)SourcesNames.PlayLists:
                        case (int)SourcesNames.GenViews:
                            FillSourceDictionary<SessionPlaylistsSources>(m_sourceDictionary[i], sourceDvs[i]);
                            break;                        

                        default:
                            FillSourceDictionary<SessionSource>(m_sourceDictionary[i], sourceDvs[i]);
                            break;
                    }                    
                }

                // Sized by _Count, but only the PlayLists and GenViews slots get a factory. Those
                // are the only two kinds passed to FillFilesDictionary below.
                Func<DataRow, Sources.FileList.IListFile>[] factory = new Func<DataRow, ZaldeDex.Sources.FileList.IListFile>[(int)SourcesNames._Count];

                factory[(int)SourcesNames.PlayLists] = dr => new Sources.FileList.PlaylistFileLVI(dr);
                factory[(int)SourcesNames.GenViews] = dr => new Sources.FileList.GenViewFileLVI(dr);

                FillFilesDictionary(playlistsFilesDv, SourcesNames.PlayLists, factory);
                FillFilesDictionary(genViewFilesDv, SourcesNames.GenViews, factory);
                
            }
        }

        /// <summary>
        /// Checks the HW, playlist, user and virtual input views plus both file views, and throws
        /// NullReferenceException if any of them is null.
        /// </summary>
        private static void CheckDataViewsNullReference(DataView playlistsFilesDv, DataView genViewFilesDv, DataView[] sourceDvs)
        {
            if (sourceDvs[(int)SourcesNames.Hws] == null || sourceDvs[(int)SourcesNames.PlayLists] == null || sourceDvs[(int)SourcesNames.Users] == null || sourceDvs[(int)SourcesNames.VirtualInputs] == null || playlistsFilesDv == null || genViewFilesDv == null)
            {
                throw new NullReferenceException("Database error!");
            }
        }

        /// <summary>
        /// The session id is cast to int to find the owning SessionProp. If the session is not
        /// mapped, for example a hidden free-ride session, or if CreatePot returns null, null is
        /// returned before anything is registered. Otherwise the source, vol and info mappers all
        /// share the id from sessSrcsMap.GetId, which is also the key used by Updated events and
        /// GetSesionPot.
        /// </summary>
        private SessionPot CreateSessionPot(SessionDbControlMapperDictionary sessMap, SessionDbControlMapperDictionary sessSrcsMap, SessionDbControlMapperDictionary sessSrcsVolMap, SessionDbControlMapperDictionary sessSrcsInfoMap, DataRow drv, DataRow drvVol, DataRow drvInfo)
        {
            SessionProp prop = null;

            IDbControlMapper imapp;
            if (!sessMap.TryGetValue((int)((decimal)drv[SSIndices.SessionId]), out imapp))
            {
                return null;
            }

            prop = (imapp as DbControlMapperSession).SessionProp;

            SessionPot pot = CreatePot(drv);
            if (pot == null)
            {
                return null;
            }

            DbControlMapperSessionSrc m = new DbControlMapperSessionSrc(pot);
            int id = sessSrcsMap.GetId(drv);
            // Registered before the pot joins its prop, and the row is applied both before and
            // after AddPot.
            sessSrcsMap[id] = m;
            m.SetData(drv);
            prop.AddPot(pot);            
            m.SetData(drv);

            if (sessSrcsVolMap != null)
            {
                DbControlMapperSessionSrcVol sessSrcsVol;
                
                // An exact type match sends playlist and general view pots to the playlist vol
                // mapper. Any other pot type uses the generic one.
                if (pot.GetType() == typeof(ZaldeDex.Sessions.Pots.MP3PlayListPot))
                {
                    sessSrcsVol = new DbControlMapperMp3PlayListVol(pot as ZaldeDex.Sessions.Pots.MP3PlayListPot);
                }
                else 
                {
                    sessSrcsVol = new DbControlMapperSessionSrcVol(pot);
                }

                // Registered even when the row is null, so a vol row that arrives later still
                // finds its mapper.
                sessSrcsVolMap[id] = sessSrcsVol;
                if (drvVol != null)
                {
                    sessSrcsVol.SetData(drvVol);
                }
            }

            if (sessSrcsInfoMap != null)
            {
                DbControlMapperSessionSrcInfo sessSrcInfo;

                // As with vol, MP3PlayListPot gets the playlist info mapper and every other pot
                // gets the generic one. It is registered whether or not a row exists.
                if (pot.GetType() == typeof(ZaldeDex.Sessions.Pots.MP3PlayListPot))
                {
                    sessSrcInfo = new DbControlMapperMp3PlayListInfo(pot as ZaldeDex.Sessions.Pots.MP3PlayListPot);
                }
                else
                {
                    sessSrcInfo = new DbControlMapperSessionSrcInfo(pot);                    
                }

                sessSrcsInfoMap[id] = sessSrcInfo;
                if (drvInfo != null)
                {
                    sessSrcInfo.SetData(drvInfo);
                }
            }
            
            return pot;
        }

        /// <summary>
        /// Builds the SessionProp, whose name falls back to "" for DBNull, and attaches the
        /// selection handlers. The session mapper is registered under GetId and the prop is added
        /// to the flow panel. The MasterPot config uses -1 for both the source ids and the type
        /// "MASTER". Vol, info and destination mappers share the same id and MasterPot. The vol
        /// mapper gets no row here, while info and destination rows are applied when present.
        /// </summary>
        private SessionProp CreateSessionProp(SessionDbControlMapperDictionary sessMap, SessionDbControlMapperDictionary sessVolMap, SessionDbControlMapperDictionary sessInfoMap, SessionDbControlMapperDictionary sessDestsMap, DataRow dr, DataRow drI, DataRow drD, bool freeRideSession)
        {            
            decimal sessionId = (decimal)dr[SIndices.SessionId];

            SessionProp prop = new SessionProp();
            SessionPropConfig conf = new SessionPropConfig(sessionId, (string)Utils.GetValueFromDBObject<string>(dr[SIndices.pName], ""), dr);
            prop.Cfg = conf;

            prop.SelectChange += new SessionProp.SelectChangeEventHandler(m_selectSessionHandler);
            prop.SelectedPotsChanged += new EventHandler(m_selectPotHandler);

            prop.Freeride = freeRideSession;

            DbControlMapperSession m = new DbControlMapperSession(prop);

            DbControlMapperSessionVol sessVol = null;
            DbControlMapperSessionInfo sessInfo = null;
            DbControlMapperSessionDests sessDests = null;

            int id = sessMap.GetId(dr);
            
            sessMap[id] = m;
            m.SetData(dr);
            m_flowLayoutPanel.Controls.Add(prop);

            Pots.MasterPot masterPot = new Pots.MasterPot();

            m.MasterPot = masterPot;            
            masterPot.Cfg = new SessionPotConfig(sessionId, -1, -1, "MASTER", null, dr, (DbBasicView)m_View);
            prop.MasterPot = masterPot;
            
            if (sessVolMap != null)
            {
                sessVol = new DbControlMapperSessionVol(prop);

                sessVolMap[id] = sessVol;
                sessVol.MasterPot = masterPot;
            }

            if (sessInfoMap != null)
            {
                sessInfo = new DbControlMapperSessionInfo(prop);

                sessInfoMap[id] = sessInfo;
                sessInfo.MasterPot = masterPot;
                if (drI != null)
                    sessInfo.SetData(drI);
            }

            if (sessDestsMap != null)
            {
                // The predicate accepts rows whose Type is "LOCAL_HW". Deleted rows are read in
                // their Original version, because ADO.NET throws when the Current version of a
                // deleted row is accessed.
                sessDests = new DbControlMapperSessionDests(prop, row => (string)row[SDIndices.Type, row.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Current] == "LOCAL_HW");
                sessDestsMap[id] = sessDests;
                sessDests.MasterPot = masterPot;
                if (drD != null)
                    sessDests.SetData(drD);
            }

            // Builds this session's destination controls from m_destinations, which
            // FillDestinations must have filled first.
            RefreshDestinationList(masterPot);

            return prop;
        }

        private static void SetDestinationControlName(DestinationControl control)
        {
            // Groups take their names from the zone dictionary and speakers from the speaker
            // dictionary. If the chosen dictionary is still null, the control is queued for
            // SetData to name later.
            Dictionary<decimal, string> nameDict = control.IsGroup ? m_spkZoneNamesDict : m_spkNamesDict;

            if (nameDict == null)
            {
                unnamedControls.AddLast(control);
                return;
            }

            string name = "";
            // A missing id makes TryGetValue return a null name, so the "" default is overwritten.
            // A group then shows "[]". A group with id 4 named "Hall" shows "[Hall]".
            nameDict.TryGetValue(control.Id, out name);
            control.Text = control.IsGroup ? "[" + name + "]" : name;
        }

        /// <summary>
        /// Creates the destination control.
        /// </summary>
        /// <param name="dr">The dr.</param>
        /// <returns></returns>
        public static bool CreateDestinationControl(DataRow dr, out DestinationControl control, Panel panel)
        {
            // Only SPEAKER and GROUP rows get a control. Any other type returns false and leaves
            // control null.
            control = null;
            bool groupType = false;

            string destType = (string)dr[SDIndices.Type];
            switch (destType)
            {
                case "SPEAKER":
                    break;
                case "GROUP":
                    groupType = true;
                    break;

                default:
                    return false;
            }

            decimal id = (decimal)dr[SDIndices.Id];
            control = new DestinationControl(groupType);

            // The row is kept in Tag, where controlMute_Click and control_Click read it back.
            control.Tag = dr;

            bool isActive = (bool)dr[SDIndices.Flags_ACTIVE];

            // The mute box shows the opposite of the active flag. For example, Flags_ACTIVE true
            // gives an unchecked mute box.
            control.MuteChecked = !isActive;

            control.CrossClick = new EventHandler(control_Click);
            control.MuteClick = new EventHandler(controlMute_Click);
            control.AutoSize = false;
            // The control is 20 pixels narrower than the panel and keeps its own height.
            control.Size = new System.Drawing.Size(panel.Width - 20, control.Size.Height);
            
            SetDestinationControlName(control);

            panel.Controls.Add(control);
            
            return true;
        }

        /// <summary>
        /// Updates the destination control.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <param name="dr">The dr.</param>
        public static void UpdateDestinationControl(DestinationControl control, DataRow dr)
        {
            // Rebinds the control to a new row and refreshes its mute state and name. Size and
            // click handlers are left as they are.
            control.Tag = dr;

            bool isActive = (bool)dr[SDIndices.Flags_ACTIVE];

            control.MuteChecked = !isActive;

            SetDestinationControlName(control);
        }

        private static void controlMute_Click(object sender, EventArgs e)
        {            
            // The sender is expected to be a child control whose Tag holds the DestinationControl.
            // Any other sender makes dc null, and the click does nothing.
            DestinationControl dc = ((Control)sender).Tag as DestinationControl; 

            if (dc != null)
            {
                DataRow dr = dc.Tag as DataRow;
                bool isActive = (bool)dr[SDIndices.Flags_ACTIVE];

                // Only the row's Flags_ACTIVE value is toggled. The mute box is not changed here.
                dr[SDIndices.Flags_ACTIVE] = !isActive; // instead of SetPar
            }            
        }

        private static void control_Click(object sender, EventArgs e)
        {
            
            DestinationControl dc = ((Control)sender).Tag as DestinationControl;

            System.Drawing.Point oldScrollPos = new System.Drawing.Point(0, 0);

            // Looks for a SessionsManager among the sender's parents. When one is found, links are
            // refreshed and the layout is suspended so deleting the destination doesn't reflow the
            // panel.
            var mgr = Utils.FindParent<ZaldeDex.Sessions.Manager.SessionsManager>(sender as Control);
            if (mgr != null)
            {
                mgr.RefreshLinksRequest();
                mgr.sessionsMain1.flowLayoutPanel1.SuspendLayout();
                oldScrollPos = mgr.sessionsMain1.flowLayoutPanel1.AutoScrollPosition;
            }

            if (dc != null)
            {
                DataRow dr = dc.Tag as DataRow;

                // The deletion runs with the destination id and type from the row. Its callback
                // checks the saved state and, when a manager was found, resumes the layout.
                DbXmlExecutor.Execute("DeleteDestinationFromSession", (task) =>
                {
                    DbMain.CheckSaved(false);
                    if (mgr != null)
                    {
                        mgr.sessionsMain1.flowLayoutPanel1.ResumeLayout();
                        // AutoScrollPosition is read back as negative offsets but set with
                        // positive ones, so both coordinates are negated to restore the earlier
                        // scroll position.
                        mgr.sessionsMain1.flowLayoutPanel1.AutoScrollPosition = new System.Drawing.Point(-oldScrollPos.X, -oldScrollPos.Y);
                    }
                }, (decimal)dr[SDIndices.DestId], (string)dr[SDIndices.Type], false);
            }            
        }

        private void RefreshDestinationList(Pots.MasterPot masterPot)
        {
            // Clears the panel and recreates one control for each destination row of this
            // MasterPot's session. Rows other than SPEAKER and GROUP are skipped by
            // CreateDestinationControl.
            masterPot.destinationsPanel.Controls.Clear();

            decimal masterPotSessionId = masterPot.Cfg.sessionId;

            Dictionary<decimal, DataRow> destinations;
            if (m_destinations.TryGetValue(masterPotSessionId, out destinations))
            {
                foreach (DataRow dr in destinations.Values)
                {
                    DestinationControl dc;
                    DbAssignSession.CreateDestinationControl(dr, out dc, masterPot.destinationsPanel);
                }
            }
        }

        #endregion

        /// <summary>
        /// Wraps a source row, reading the id from column 0 and the name from column 1. The Id and
        /// Name setters write back into the row, so Row must be set before either of them is used.
        /// </summary>
        public class SessionSource
        {
            private decimal m_id;
            private string m_name;

            private DataRow m_row;

            private static int idColumnIndex = 0;
            private static int nameColumnIndex = 1;

            /// <summary>
            /// Initializes a new instance of the <see cref="SessionSource"/> class.
            /// </summary>
            public SessionSource() { }

            internal SessionSource(DataRow row)
            {
                this.Row = row;
            }

            /// <summary>
            /// Gets or sets the id.
            /// </summary>
            /// <value>The id.</value>
            public decimal Id
            {
                get { return m_id; }
                set
                {
                    m_id = value;
                    m_row[idColumnIndex] = m_id;
                }
            }

            /// <summary>
            /// Gets or sets the name.
            /// </summary>
            /// <value>The name.</value>
            public string Name
            {
                get { return m_name; }
                set
                {
                    m_name = value;
                    m_row[nameColumnIndex] = m_name;
                }
            }

            /// <summary>
            /// Gets or sets the row and updates SessionSource members.
            /// </summary>
            /// <value>The row.</value>
            public DataRow Row
            {
                get { return m_row; }
                set
                {
                    m_row = value;
                    m_id = (decimal)m_row[SessionSource.idColumnIndex];

                    object nameObj = m_row[nameColumnIndex];
                    // A DBNull name is read as an empty string, so Name is never DBNull.
                    m_name = nameObj is DBNull ? "" : (string)nameObj;
                }
            }
        }

        /// <summary>
        ///<seealso cref="SessionSource"/>
        /// </summary>
        public class SessionPlaylistsSources : SessionSource
        {
            /// <summary>
            /// File entries keyed by FileId, filled by FillFilesDictionary for playlist and general
            /// view sources.
            /// </summary>
            private Dictionary<decimal, Sources.FileList.IListFile> m_files = new Dictionary<decimal, Sources.FileList.IListFile>();

            public Dictionary<decimal, Sources.FileList.IListFile> Files
            {
                get { return m_files; }
            }

            public SessionPlaylistsSources() { }
            internal SessionPlaylistsSources(DataRow row): base(row) { }
        }

        /// <summary>
        /// Passes a row when the value in one column, cast to T, equals the given value according
        /// to Equals.
        /// </summary>
        private class FilterColumn<T>
        {
            private int columnIndex;
            private T filterValue;

            public FilterColumn(int columnIndex, T value)
            {
                this.columnIndex = columnIndex;
                this.filterValue = value;
            }

            public bool Test(DataRow row)
            {
                return ((T)row[this.columnIndex]).Equals(this.filterValue);
            }

            public static bool Test(FilterColumn<T> filter, DataRow dr)
            {
                // A null filter passes every row, which lets FindAndFill use one test for calls
                // with and without a filter.
                return filter == null || (filter != null && filter.Test(dr));
            }
        }
    }
}
