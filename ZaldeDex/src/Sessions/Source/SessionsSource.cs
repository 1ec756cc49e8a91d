/*
 * Builds and keeps current a WPF picture of audio sessions: one panel per session row, with a
 * master pot, a pot per session source, and named destinations. Init registers every database view
 * with the base class by a parameter name. The first DbDataChanged call, with a null event, reads
 * those views in a fixed order: column index helpers, name lookups, source dictionaries, the
 * destination map, then panels and pots, and finally the saved layout from Config. Later row
 * events go through a per-event-type handler map; inserts create panels or pots, and updates or
 * deletes are routed to the panels through m_sessions, which is keyed by session id. Init has to
 * run before any DbDataChanged call, and the null initialization event has to come before row
 * events, because the index helpers and lookups are filled only there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows;
using System.Data;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;


using Wrapper;

using ZaldeDex.Sessions.Pots;
using ZaldeDex.Sources.FileList;
using ZaldeDex.Speakers;

using ZaldeDex.Entities;
using DatabaseModel;
using ZaldeDex.Sessions.EventArg;



namespace ZaldeDex.Sessions.Source
{
    /// <summary>
    /// Turns the rows of the session, source, destination and speaker views into session panels and
    /// routes later row changes to them. The base class supplies the data views and the shared view
    /// object m_View.
    /// </summary>
    class SessionsSource : DbWpfCommonSource
    {
        #region ParameterNames

        /// <summary>
        /// Each value is the key a view is registered under in AddDataView and read back with in
        /// GetDataView. The same constant has to be used on both sides, because lookups go by this
        /// string and not by the constant's name.
        /// </summary>
        public const string ParameterSessionDestinations = "SessionDestinations";
        public const string ParameterHardware = "Hardware";
        public const string ParameterPlaylist = "Playlist";
        public const string ParameterPlaylistFiles = "PlaylistFiles";
        public const string ParameterGeneratedView = "GeneratedView";
        public const string ParameterGeneratedViewFiles = "GeneratedViewFiles";
        public const string ParameterUser = "User";
        public const string ParameterVirtual = "Virtual";
        public const string ParameterPorts = "Ports";
        public const string ParameterRadios = "Radios";
        public const string ParameterSessionInfo = "SessionInfo";
        public const string ParameterSessionSourceInfo = "SessionSourceInfo";
        public const string ParameterSpeaker = "Speaker";
        public const string ParameterSpeakerZone = "SpeakerZone";
        public const string ParameterSession = "Session";
        public const string ParameterSessionVolume = "SessionVolume";
        public const string ParameterSessionSource = "SessionSource";
        public const string ParameterSessionSourceVolume = "SessionSourceVolume";
        public const string ParameterCommonSrcs = "CommonSrcs";
        public const string ParameterCommonDsts = "CommonDsts";
        public const string ParameterHttpDsts = "HttpDsts";
        public const string ParameterNetMikes = "ParameterNetMikes";
        public const string ParameterBridge = "ParameterBridges";
        #endregion

        /// <summary>
        /// Signature of the four row-event handlers stored in m_dbDataChangedDictionary.
        /// </summary>
        public delegate void DbDataChangedDelegate(SetDataEvent args);

        /// <summary>
        /// LoadConfiguration reads session order, minimized state, pot expansion flags and the
        /// selected session id from this, so it has to be set before the initialization event
        /// arrives.
        /// </summary>
        public SessionsMainWPFCfg Config { get; set; }

        #region variables

        /// <summary>
        /// Static, so it is shared by every instance: once the first instance has filled the index
        /// helper types, later instances skip that step.
        /// </summary>
        private static bool s_columnsIndicesFilled = false;/// helper variable for indices filling

        /// <summary>
        /// Holds the panels of normal sessions. LoadConfiguration and SelectSessionById cast every
        /// child to SessionPropWPF, so no other control type may be added here.
        /// </summary>
        private StackPanel m_grid;
        /// <summary>
        /// Holds the panels of freeride sessions, which are kept apart from m_grid and its layout
        /// handling.
        /// </summary>
        private StackPanel m_freerideSessions;
        /// <summary>
        /// Ten dictionaries, one per source kind, each keyed by source id. The array position
        /// follows the sourceDvs order in DbDataChangedInitialization: 0 hardware, 1 playlist, 2
        /// user, 3 virtual, 4 ports, 5 radios, 6 generated view, 7 common sources, 8 net mikes, 9
        /// bridges.
        /// </summary>
        Dictionary<decimal, DbAssignSession.SessionSource>[] m_sourceDictionary;
        /// <summary>
        /// Speaker id to speaker name, used when a destination of type SPEAKER is labelled.
        /// </summary>
        Dictionary<decimal, string> m_spkNamesDict;
        /// <summary>
        /// Zone (group) id to zone name. It is filled at initialization and then kept current by
        /// HandleZonesChange.
        /// </summary>
        Dictionary<decimal, string> m_spkZoneNamesDict;
        /// <summary>
        /// Common destination id to name; this is the fallback lookup for any destination type
        /// other than SPEAKER and HTTP.
        /// </summary>
        Dictionary<decimal, string> m_commonNamesDict;
        /// <summary>
        /// HTTP destination id to name.
        /// </summary>
        Dictionary<decimal, string> m_httpNamesDict;
        /// <summary>
        /// Session id mapped to a map of destination id to destination row. CreateSessionProp reads
        /// it through FillDestinations(masterPot) when it fills a new master pot.
        /// </summary>
        Dictionary<decimal, Dictionary<decimal, DataRow>> m_destinations = new Dictionary<decimal, Dictionary<decimal, DataRow>>();
        /// dictionary for existing sessions
        Dictionary<decimal, BasicSessionPropWPF> m_sessions = new Dictionary<decimal, BasicSessionPropWPF>();
        /// dictionary for database row changed
        Dictionary<SetDataEventType, DbDataChangedDelegate> m_dbDataChangedDictionary = new Dictionary<SetDataEventType, DbDataChangedDelegate>();
        /// delegate used to call user data selection changed
        EventHandler m_selectionChangedHandler;

        #endregion

        /// <summary>
        /// Only stores the two panel containers and the default scale. All data setup happens
        /// later, in Init and in the initialization event.
        /// </summary>
        public SessionsSource(DbWpfView view, StackPanel grid, StackPanel spFreerideSessions)
            : base(view)
        {
            m_grid = grid;
            m_freerideSessions = spFreerideSessions;
            // Each panel is scaled by Factor when it is created, so the value has to be set before
            // panels exist to take effect.
            Factor = 100;
        }

        /// <summary>
        /// Each int is the parameter number of one view, passed together with its name constant to
        /// AddDataView. The selection handler is stored before any panel is built, because
        /// CreateSessionProp attaches it to every normal panel.
        /// </summary>
        public void Init(EventHandler selectedSessionPotChanged,
                            EventHandler sessionSelectionHandler,
                            EventHandler setDataLoaded,
                            int sessPar, int sessVolPar, int sessSrcPar, int sessSrcVolPar,
                            int hwPar, int playlistPar, int playlistFilesPar, int userPar, int virtualPar, int ports, int radios, int genViewPar, int genViewFilesPar,
                            int sessInfoPar, int sessSrcInfoPar,
                            int sessDestPar,
                            int spkPar, int spkZonePar,
                            int commonSrcPar, int commonDstPar,
                            int netMikesPar,
                            int httpDstPar,
                            int bridgesPar)
        {
            base.Init();
            // Only normal session panels get this handler; freeride panels are created without it.
            m_selectionChangedHandler = sessionSelectionHandler;
            // The handler map has to be filled before any row event reaches DbDataChanged, because
            // dispatch indexes it directly by event type.
            InitializeDbDataChangedDictionary();
            InitSessionDestinationsPars(sessDestPar);
            InitSourcesPars(hwPar, playlistPar, playlistFilesPar, userPar, virtualPar, ports, radios, genViewPar, genViewFilesPar, commonSrcPar, commonDstPar, netMikesPar, httpDstPar);
            InitInfoPars(sessInfoPar, sessSrcInfoPar);
            InitSpeakers(spkPar, spkZonePar, bridgesPar);
            InitGeneral(sessPar, sessVolPar, sessSrcPar, sessSrcVolPar);

            // The SessionId parameter is published with the starting value -1 inside a begin/end
            // update bracket on the view.
            m_View.ProvidedUpdateBegin();
            m_View.SetProvidedPar("SessionId", decimal.MinusOne);
            m_View.ProvidedUpdateEnd();
        }

        /// <summary>
        /// Only these four event types are mapped. The dictionary indexer in DbDataChanged throws
        /// KeyNotFoundException for any other type.
        /// </summary>
        private void InitializeDbDataChangedDictionary()
        {
            m_dbDataChangedDictionary[SetDataEventType.ROW_INSERT] = DbDataChangedRowInserted;
            m_dbDataChangedDictionary[SetDataEventType.ROW_UPDATE] = DbDataChangedRowChanged;
            m_dbDataChangedDictionary[SetDataEventType.ROW_DELETE] = DbDataChangedRowDeleted;
            m_dbDataChangedDictionary[SetDataEventType.ROW_ROLLBACK] = DbDataChangedRowRollback;
        }

        /// <summary>
        /// One row per session destination, carrying its id and active flag.
        /// </summary>
        private void InitSessionDestinationsPars(int par)
        {
            base.AddDataView(par, ParameterSessionDestinations, true, new[]{ new DbAssignColumn("Id", typeof(decimal)),
                                                                           new DbAssignColumn("Flags_ACTIVE", typeof(bool))
                                                                           });
        }

        /// <summary>
        /// Registers one view per source kind, plus the file views for playlists and generated
        /// views. DbDataChangedInitialization later reads them back by the same names to build
        /// m_sourceDictionary.
        /// </summary>
        private void InitSourcesPars(int hwPar, int playlistPar, int playlistFilesPar, int userPar, int virtualPar, int portsPar, int radiosPar, int genViewPar, int genViewFilesPar, int commonSrcPar, int commonDstPar, int netMikesPar, int httpDstPar)
        {
            base.AddDataView(hwPar, ParameterHardware, true, new[]{ new DbAssignColumn("pName", typeof(string))
                                                                   });
            base.AddDataView(playlistPar, ParameterPlaylist, true, new[]{ new DbAssignColumn("pName", typeof(string)),
                                                                         });
            base.AddDataView(playlistFilesPar, ParameterPlaylistFiles, true, new[]{ new DbAssignColumn("Priority", typeof(decimal)),
                                                                                   new DbAssignColumn("pFileName", typeof(string))
                                                                                  });
            base.AddDataView(userPar, ParameterUser, true, new[]{ new DbAssignColumn("pName", typeof(string)),
                                                                 });
            base.AddDataView(virtualPar, ParameterVirtual, true, new[]{ new DbAssignColumn("pName", typeof(string)),
                                                                       });
            base.AddDataView(portsPar, ParameterPorts, true, new[]{ new DbAssignColumn("pName", typeof(string)),
                                                                   });
            base.AddDataView(radiosPar, ParameterRadios, true, new[]{ new DbAssignColumn("Key_Name", typeof(string)),
                                                                     });
            base.AddDataView(genViewPar, ParameterGeneratedView, true, new[]{ new DbAssignColumn("pName", typeof(string))});
            base.AddDataView(genViewFilesPar, ParameterGeneratedViewFiles, true, new[]{ new DbAssignColumn("pDescription", typeof(string)),
                                                                                        new DbAssignColumn("Duration", typeof(decimal))});
            base.AddDataView(commonSrcPar, ParameterCommonSrcs, true, new[]{new DbAssignColumn("pName", typeof(string))});
            base.AddDataView(commonDstPar, ParameterCommonDsts, true, new[]{new DbAssignColumn("pName", typeof(string))});
            base.AddDataView(httpDstPar, ParameterHttpDsts, true, new[]{new DbAssignColumn("pName", typeof(string))});
            // The net mikes column name and type are taken from the table constants instead of
            // being written as literals like the others.
            base.AddDataView(netMikesPar, ParameterNetMikes, true, new[] { new DbAssignColumn(Constants.ELLELIX_SRVT_MIKES.pName.ColumnName, Constants.ELLELIX_SRVT_MIKES.pName.ColumnType)});

        }

        /// <summary>
        /// The session and session-source state views; the source view also carries the current
        /// file and play position data.
        /// </summary>
        private void InitInfoPars(int sessInfoPar, int sessSrcInfoPar)
        {
            base.AddDataView(sessInfoPar, ParameterSessionInfo, true, new[]{ new DbAssignColumn("State", typeof(string)),
                                                                             new DbAssignColumn("pStateInfo", typeof(string))
                                                                            });
            base.AddDataView(sessSrcInfoPar, ParameterSessionSourceInfo, true, new[]{ new DbAssignColumn("PlayState", typeof(string)),
                                                                                       new DbAssignColumn("ActFileId", typeof(decimal)),
                                                                                       new DbAssignColumn("pActFile", typeof(string)),
                                                                                       new DbAssignColumn("ActDuration", typeof(decimal)),
                                                                                       new DbAssignColumn("State", typeof(string)),
                                                                                       new DbAssignColumn("pStateInfo", typeof(string))
                                                                                      });
        }

        /// <summary>
        /// Speaker, zone and bridge views. Speaker and zone rows also feed the name dictionaries
        /// that label destinations.
        /// </summary>
        private void InitSpeakers(int spkPar, int spkZonePar, int bridgesPar)
        {
            base.AddDataView(spkPar, ParameterSpeaker, true, new[]{ new DbAssignColumn("SpeakerId", typeof(decimal)),
                                                                    new DbAssignColumn("pName", typeof(string))
                                                                    });
            base.AddDataView(spkZonePar, ParameterSpeakerZone, true, new[]{ new DbAssignColumn("GroupId", typeof(decimal)),
                                                                            new DbAssignColumn("pName", typeof(string))
                                                                            });
            base.AddDataView(bridgesPar, ParameterBridge, true, new[]{ new DbAssignColumn("SpeakerId", typeof(decimal)),
                                                                        new DbAssignColumn("pName", typeof(string)),
                                                                        new DbAssignColumn("Flags_AUDIO_SOURCE", typeof(bool))
                                                                       });

        }

        /// <summary>
        /// The session, session volume, source and source volume views. FillTablesDictionaries
        /// pairs their rows by id to build the panels and pots.
        /// </summary>
        private void InitGeneral(int sessPar, int sessVolPar, int sessSrcPar, int sessSrcVolPar)
        {
            base.AddDataView(sessPar, ParameterSession, true, new[] {  new DbAssignColumn("pName", typeof(string)),
                                                                        new DbAssignColumn("Priority", typeof(decimal)),
                                                                        new DbAssignColumn("Channel", typeof(decimal)),
                                                                        new DbAssignColumn("MasterVolume", typeof(decimal)),
                                                                        new DbAssignColumn("MasterBalance", typeof(decimal)),
                                                                        new DbAssignColumn("Flags_ACTIVE", typeof(bool))
                                                                        });
            base.AddDataView(sessVolPar, ParameterSessionVolume, true, new[] {  new DbAssignColumn("MasterLevel", typeof(decimal))});
            base.AddDataView(sessSrcPar, ParameterSessionSource, true, new[] {  new DbAssignColumn("Volume", typeof(decimal)),
                                                                                new DbAssignColumn("Balance", typeof(decimal)),
                                                                                new DbAssignColumn("Flags_ACTIVE", typeof(bool)),
                                                                                new DbAssignColumn("Flags_MUTED", typeof(bool)),
                                                                                new DbAssignColumn("Flags_SHUFFLE", typeof(bool)),
                                                                                new DbAssignColumn("Flags_REPEAT", typeof(bool))
                                                                               });
            base.AddDataView(sessSrcVolPar, ParameterSessionSourceVolume, true, new[] {    new DbAssignColumn("Level", typeof(decimal)),
                                                                                new DbAssignColumn("ActFilePos", typeof(decimal))
                                                                           });

        }

        /// <summary>
        /// A null event is the signal for the first full load. Any other event carries a single row
        /// together with its event type.
        /// </summary>
        public override void DbDataChanged(SetDataEvent e)
        {
            if (e == null)
            {
                DbDataChangedInitialization();
                return;
            }

            // Group rows update the zone name lookup before the event is dispatched, so
            // destinations named afterwards see the current zone names.
            if(e.m_Row.Table.TableName == Constants.ELLELIX_SRVT_GROUPS.TableName)
                HandleZonesChange(e);

            // Dispatch by event type; see InitializeDbDataChangedDictionary for the four mapped
            // handlers.
            m_dbDataChangedDictionary[e.m_Type](e);
        }

        private void HandleZonesChange(SetDataEvent e)
        {
            // Only the Added and Deleted row states change the lookup; any other row state leaves
            // it as it is.
            switch (e.m_Row.RowState)
            {
                case DataRowState.Added:
                        // Adds the zone name, or overwrites it if the group id is already present.
                        m_spkZoneNamesDict[e.m_Row.GetDecimal(Constants.ELLELIX_SRVT_GROUPS.GroupId.ColumnName)] = e.m_Row.GetString(Constants.ELLELIX_SRVT_GROUPS.pName.ColumnName);
                    break;
                case DataRowState.Deleted:
                    // A deleted DataRow has no current values, so its id is read from the Original
                    // version.
                    decimal id = e.m_Row.GetDecimal(Constants.ELLELIX_SRVT_GROUPS.GroupId.ColumnName, DataRowVersion.Original);
                    m_spkZoneNamesDict.Remove(id);
                    break;
            }
        }

        /// db data changed event handler
        private void DbDataChangedRowInserted(SetDataEvent args)
        {
            // Tables are told apart by comparing the hash of the table name with precomputed hash
            // constants.
            int hashCode = args.m_Row.Table.TableName.GetHashCode();

            if (hashCode == Constants.NetSpkTable.ELLELIX_SEST_SESSIONS_SOURCES_hash)
            {
                // A new session-source row becomes a pot. Its volume and info rows are not known
                // here, so the pot is initialized with nulls for both.
                CreateSessionPot(args.m_Row, null, null);
            }
            else if (hashCode == Constants.NetSpkTable.ELLELIX_SEST_SESSIONS_hash)
            {
                // A FreeRideId above -1 marks a freeride session. For example, FreeRideId 3 is
                // freeride and -1 is not.
                bool isFreerideSession = (decimal)args.m_Row[SIndices.FreeRideId] > decimal.MinusOne;
                // Freeride sessions are left out entirely while the local setting that shows them
                // is off. This is the same test FillTablesDictionaries applies at load time.
                if (!AdminMain.m_localSettings.m_showFreerideSessions & isFreerideSession)
                {
                    return;
                }
                CreateSessionProp(args.m_Row, null, null, isFreerideSession);
            }
            else
            {
                // Inserts into all other tables, such as volume, info and destination rows, go to
                // the existing panels like updates do.
                HandleDbChange(args);
            }
        }

        /// db data changed event handler
        private void DbDataChangedRowDeleted(SetDataEvent args)
        {
            HandleDbChange(args);
        }

        /// db data changed event handler
        private void DbDataChangedRowChanged(SetDataEvent args)
        {
            HandleDbChange(args);
        }

        /// db data changed event handler
        private void DbDataChangedRowRollback(SetDataEvent args)
        {
        }

        /// <summary>
        /// Resolves the row's session id, gives the pots of the matching panel a chance to handle
        /// the row, and then offers the row to every panel.
        /// </summary>
        private void HandleDbChange(SetDataEvent args)
        {
            int sessionId = GetSessionId(args.m_Row);
            // -1 means the row's table is not one of the session tables, so no panel can be
            // affected.
            if (sessionId == -1)
            {
                return;
            }

            foreach (BasicSessionPropWPF sessionProp in m_sessions.Values)
            {
                // HandleDbChange search for PlayState & State indices in tables. On fail returns false. NetSpk#SO-31
                #region <SO-31>
                if (sessionProp.Cfg.id == (decimal)sessionId)
                {
                    // The loop counts down by index, which keeps it valid if handling a pot
                    // removes that pot from the list.
                    for (int i = sessionProp.Pots.Count - 1; i >= 0; i--)
                    {
                        var pot = sessionProp.Pots[i] as SessionPotWPF;
                        // Pots that are not SessionPotWPF are skipped.
                        if (pot == null) continue;

                        // Each pot's HandleDbChange acts as the filter; Handle runs only for pots
                        // that report true.
                        if (!pot.HandleDbChange(args.m_Row))
                            continue;

                        pot.Handle(args.m_Row);
                    }
                }
                // This check sits outside the id match, so every panel, not just the matching one,
                // decides for itself whether the row concerns it.
                if (!sessionProp.HandleDbChange(args.m_Row))
                    continue;
                #endregion
                sessionProp.Handle(args.m_Row);
            }
        }

        /// <summary>
        /// Picks the session id column index according to the row's table and reads that value. It
        /// returns -1 for any table not listed here.
        /// </summary>
        private int GetSessionId(DataRow row)
        {
            int sessionIndex = -1;
            int hashCode = row.Table.TableName.GetHashCode();

            // The volume and info tables of sessions are read with the SIndices index taken from
            // the sessions table, so their session id column has to sit at the same position
            // there.
            if (hashCode == Constants.NetSpkTable.ELLELIX_SEST_SESSIONS_hash)
            {
                sessionIndex = SIndices.SessionId;
            }
            // Likewise, the source volume and source info tables use SSIndices, which is filled
            // from the session sources table.
            if (hashCode == Constants.NetSpkTable.ELLELIX_SEST_SESSIONS_SOURCES_hash)
            {
                sessionIndex = SSIndices.SessionId;
            }
            if (hashCode == Constants.NetSpkTable.ELLELIX_SEST_SESSIONS_VOL_hash)
            {
                sessionIndex = SIndices.SessionId;
            }
            if (hashCode == Constants.NetSpkTable.ELLELIX_SEST_SESSIONS_SOURCES_VOL_hash)
            {
                sessionIndex = SSIndices.SessionId;
            }
            if (hashCode == Constants.NetSpkTable.ELLELIX_SEST_SESSIONS_INFO_hash)
            {
                sessionIndex = SIndices.SessionId;
            }
            if (hashCode == Constants.NetSpkTable.ELLELIX_SEST_SESSIONS_SOURCES_INFO_hash)
            {
                sessionIndex = SSIndices.SessionId;
            }
            if (hashCode == Constants.NetSpkTable.ELLELIX_SEST_SESSIONS_DESTS_hash)
            {
                sessionIndex = SDIndices.SessionId;
            }

            if (sessionIndex == -1)
            {
                return -1;
            }

            // For example, a deleted destination row of session 12 is read from its Original
            // version and gives 12, because its current values are no longer readable.
            if (row.RowState == DataRowState.Deleted)
            {
                return row.GetDecimalAndInt(sessionIndex, DataRowVersion.Original);
            }
            else
            {
                return row.GetDecimalAndInt(sessionIndex);
            }
        }

        ///initial call to fill indices and create session props
        private void DbDataChangedInitialization()
        {
            // Every view is fetched by its registered name. The steps below run in a fixed order
            // because each one relies on what the earlier ones have filled.
            DataView sessSrcsDv = GetDataView(ParameterSessionSource);
            DataView sessSrcsVolDv = GetDataView(ParameterSessionSourceVolume);
            DataView sessSrcsInfoDv = GetDataView(ParameterSessionSourceInfo);
            DataView sessDv = GetDataView(ParameterSession);
            DataView sessVolDv = GetDataView(ParameterSessionVolume);
            DataView sessInfoDv = GetDataView(ParameterSessionInfo);
            DataView sessDestsDv = GetDataView(ParameterSessionDestinations);
            DataView spksDv = GetDataView(ParameterSpeaker);
            DataView spksZonesDv = GetDataView(ParameterSpeakerZone);
            DataView playlistsFilesDv = GetDataView(ParameterPlaylistFiles);
            DataView genViewFilesDv = GetDataView(ParameterGeneratedViewFiles);
            DataView commonSrcDv = GetDataView(ParameterCommonSrcs);
            DataView commonDstDv = GetDataView(ParameterCommonDsts);
            DataView httpDstDv = GetDataView(ParameterHttpDsts);
            DataView netMikesDv = GetDataView(ParameterNetMikes);
            // This array order fixes the index of each source kind in m_sourceDictionary. Index 1
            // (playlists), 2 (user) and 6 (generated view) are used by position elsewhere in the
            // class.
            DataView[] sourceDvs = new[] {  GetDataView(ParameterHardware),
                                            GetDataView(ParameterPlaylist),
                                            GetDataView(ParameterUser),
                                            GetDataView(ParameterVirtual),
                                            GetDataView(ParameterPorts),
                                            GetDataView(ParameterRadios),
                                            GetDataView(ParameterGeneratedView),
                                            GetDataView(ParameterCommonSrcs),
                                            GetDataView(ParameterNetMikes),
                                            GetDataView(ParameterBridge)};

            // Index helpers come first, because every later step reads columns through SIndices,
            // SSIndices, SDIndices and the other helper types.
            FillIndicesHelpers(sessSrcsDv, sessSrcsVolDv, sessSrcsInfoDv, sessDv, sessVolDv, sessInfoDv, sessDestsDv, spksDv, spksZonesDv, genViewFilesDv);
            // The name lookups have to exist before panels are created, because adding a
            // destination to a master pot raises DestinationAdded, which reads these dictionaries.
            FillSpeakersAndCommonAndZonesDictionary(spksDv, spksZonesDv, commonDstDv, httpDstDv);
            FillSourceDictionary(playlistsFilesDv, genViewFilesDv, sourceDvs);
            // The destination map has to be built before FillTablesDictionaries, because
            // CreateSessionProp fills each new master pot from it.
            FillDestinations(sessDestsDv);
            FillTablesDictionaries(sessSrcsDv, sessSrcsVolDv, sessDv, sessVolDv, sessSrcsInfoDv, sessInfoDv, sessDestsDv);
            // The layout is applied last, because it reorders the controls that were just created.
            LoadConfiguration();
        }

        /// <summary>
        /// All four dictionaries are rebuilt from scratch on each call. If an id occurs twice in a
        /// view, the later row's name wins.
        /// </summary>
        private void FillSpeakersAndCommonAndZonesDictionary(DataView spksDv, DataView spksZonesDv, DataView commonDstDv, DataView httpDstDv)
        {
            m_spkNamesDict = new Dictionary<decimal, string>(spksDv.Count);
            m_commonNamesDict = new Dictionary<decimal, string>(commonDstDv.Count);
            m_httpNamesDict = new Dictionary<decimal, string>(httpDstDv.Count);
            m_spkZoneNamesDict = new Dictionary<decimal, string>(spksZonesDv.Count);
            foreach (DataRowView spkRow in spksDv)
            {
                // Speaker and zone rows are read through the filled index helpers. Common and HTTP
                // rows are read by the column names CommonDstId and HttpDestId.
                m_spkNamesDict[(decimal)spkRow[ZaldeDex.Speakers.SIndices.SpeakerId]] = spkRow.Row.GetString(ZaldeDex.Speakers.SIndices.pName);
            }
            foreach (DataRowView zoneRow in spksZonesDv)
            {
                m_spkZoneNamesDict[(decimal)zoneRow[SGIndices.GroupId]] = zoneRow.Row.GetString(SGIndices.pName);
            }
            foreach (DataRowView drv in commonDstDv)
            {
                    m_commonNamesDict[(decimal)drv["CommonDstId"]] = drv.Row.GetString("pName");
            }
            foreach (DataRowView drv in httpDstDv)
            {
                    m_httpNamesDict[(decimal)drv["HttpDestId"]] = drv.Row.GetString("pName");
            }
        }

        private void FillDestinations(DataView dv)
        {
            // A null view leaves the existing map untouched; otherwise the map is cleared and
            // rebuilt.
            if (dv == null)
            {
                return;
            }

            this.m_destinations.Clear();

            // For example, rows (session 5, dest 7), (5, 9) and (6, 7) give {5: {7, 9}, 6: {7}}. A
            // repeated session and destination pair keeps the later row.
            foreach (DataRowView sessionDestDataRow in dv)
            {
                decimal sessionId = (decimal)sessionDestDataRow[SDIndices.SessionId];
                decimal destId = (decimal)sessionDestDataRow[SDIndices.DestId];

                Dictionary<decimal, DataRow> dest;
                if (!this.m_destinations.TryGetValue(sessionId, out dest))
                {
                    this.m_destinations[sessionId] = dest = new Dictionary<decimal, DataRow>();
                }

                dest[destId] = sessionDestDataRow.Row;
            }
        }

        private void LoadConfiguration()
        {
            // Takes every current control out of the grid and adds them back in the order of
            // Config.OrderedSessionProps. Controls that have no config entry are appended
            // afterwards in their previous order.
            var controlsThatAreNotInRow = m_grid.Children.Cast<SessionPropWPF>().ToList();
            m_grid.Children.Clear();

            for (int i = 0; i < Config.OrderedSessionProps.Count; i++)
            {
                var propCfg = Config.OrderedSessionProps[i];
                // A config entry without a matching control is skipped. For example, grid [A(1),
                // B(2), C(3)] with config order [3, 1, 9] becomes [C, A, B].
                var sessionPropControl = controlsThatAreNotInRow.FirstOrDefault(c => c.Cfg.id == propCfg.id);
                if (sessionPropControl != null)
                {
                    controlsThatAreNotInRow.Remove(sessionPropControl);

                    m_grid.Children.Add(sessionPropControl);

                    // The panel's config object is replaced by the stored one, so the saved
                    // settings become the panel's Cfg from here on.
                    sessionPropControl.Cfg = propCfg;
                    sessionPropControl.Minimize(propCfg.minimized);

                    var potControls = sessionPropControl.Pots.Cast<SessionPotWPF>();
                    // potOrder only links each flag position to a pot. The pots are not reordered;
                    // only their Expanded state is set from flag j.
                    for (int j = 0; j < propCfg.potOrder.Count; j++)
                    {
                        var potId = propCfg.potOrder[j];
                        var potControl = potControls.FirstOrDefault(control => control.Cfg.sessionSourceId == potId);
                        if (potControl != null)
                            potControl.PotDataContext.Expanded = propCfg.IsFlagSet(j);
                    }
                }
            }

            foreach (var control in controlsThatAreNotInRow)
                m_grid.Children.Add(control);

            // The session stored in Config is selected after the grid has been rebuilt.
            SelectSessionById(Config.SelectedSession);
        }

        /// <summary>
        /// Searches only m_grid, so freeride panels are never found. When no panel has the id,
        /// nothing happens, and other panels are not deselected here.
        /// </summary>
        public void SelectSessionById(decimal id)
        {
            var sessionProp = m_grid.Children.Cast<SessionPropWPF>().FirstOrDefault(c => c.Cfg.id == id);
            if (sessionProp != null)
            {
                sessionProp.Selected = true;
            }
        }

        /// create session
        private void CreateSessionProp(DataRow dr, DataRow drI, DataRow drD, bool freeRideSession)
        {
                // Returns early when the id already has a panel, so a repeated insert event or a
                // second load never creates duplicates.
                decimal id = (decimal)dr[SIndices.SessionId];
                if (m_sessions.ContainsKey(id))
                {
                    return;
                }
                if (!freeRideSession)
                {
                    // A normal session gets a SessionPropWPF in m_grid together with the selection
                    // handler. A freeride session gets a SessionPropFreerideWPF in the freeride
                    // panel and no selection handler.
                    SessionPropWPF newProp = new SessionPropWPF();
                    // The name comes from the pName column and becomes an empty string when the
                    // database value is missing.
                    newProp.Cfg = new SessionPropWPFConfig(id, Common.Utils.GetValueFromDBObject<string>(dr[SIndices.pName], ""), dr);

                    newProp.SelectionChanged += m_selectionChangedHandler;
                    newProp.Freeride = freeRideSession;
                    m_grid.Children.Add(newProp);
                    m_sessions.Add(newProp.Cfg.id, newProp);

                    newProp.Initialize(dr, drI, drD);
                    // The master pot's config uses -1 for both source ids and the label MASTER.
                    newProp.MasterPot.Cfg = new SessionPotWPFCfg(id, decimal.MinusOne, decimal.MinusOne, "MASTER", null, dr, m_View);
                    // The master pot receives (session, destination, info), while the panel's own
                    // Initialize above receives (session, info, destination).
                    newProp.MasterPot.Initialize(dr, drD, drI);
                    // The handler is attached before FillDestinations, so every destination added
                    // from the map gets its display name through SetDestinationControlName.
                    newProp.MasterPot.DestinationAdded += MasterPot_DestinationAdded;
                    FillDestinations(newProp.MasterPot);
                    newProp.Scale(Factor);
                }
                else
                {
                    // The freeride panel is set up in the same way as a normal one, but it is
                    // added to the freeride container.
                    SessionPropFreerideWPF newProp = new SessionPropFreerideWPF();
                    newProp.Cfg = new SessionPropWPFConfig(id, Common.Utils.GetValueFromDBObject<string>(dr[SIndices.pName], ""), dr);
                    newProp.Freeride = freeRideSession;
                    newProp.Initialize(dr, drI, drD);

                    newProp.MasterPot.Cfg = new SessionPotWPFCfg(id, decimal.MinusOne, decimal.MinusOne, "MASTER", null, dr, m_View);
                    newProp.MasterPot.Initialize(dr, drD, drI);
                    m_freerideSessions.Children.Add(newProp);
                    m_sessions.Add(newProp.Cfg.id, newProp);

                    // As in the normal branch, the handler is attached before the destinations are
                    // filled so that each one is named.
                    newProp.MasterPot.DestinationAdded += MasterPot_DestinationAdded;
                    FillDestinations(newProp.MasterPot);

                    newProp.Scale(Factor);
                }
        }

        /// create source pot
        private SessionPotWPF CreateSessionPot(DataRow drv, DataRow drvVol, DataRow drvInfo)
        {
            // A source row whose session has no panel, for example a hidden freeride session,
            // produces no pot and returns null.
            decimal sessionId = (decimal)drv[SSIndices.SessionId];
            BasicSessionPropWPF sessionProp;
            if (!m_sessions.TryGetValue(sessionId, out sessionProp))
            {
                return null;
            }

            // A freeride session gets no source pots. Instead, the session is renamed after the
            // source found by the row's Id in the user-source dictionary at index 2.
            if (sessionProp.Freeride)
            {
                DbAssignSession.SessionSource aSource;
                if (m_sourceDictionary[2].TryGetValue((decimal)drv[SSIndices.Id], out aSource))
                {
                    sessionProp.SessionContext.Name = aSource.Name;
                }
                return null;
            }

            // When CheckPot reports true for the value in column 1, no pot is created. That column
            // is read by position, not through SSIndices.
            if (sessionProp.CheckPot((decimal)drv[1]))
            {
                return null;
            }
            // CreatePot looks up the source in m_sourceDictionary, so that dictionary has to be
            // filled before any pot is created.
            SessionPotWPF newPot = sessionProp.CreatePot(drv, m_sourceDictionary, m_View);
            if (newPot == null)
            {
                return null;
            }
            sessionProp.AddNormalPot(newPot);
            // The volume and info rows may be null, as they are on the insert path.
            newPot.Initialize(drv, drvVol, drvInfo);
            return newPot;
        }

        private void MasterPot_DestinationAdded(object sender, DestinationEventArgs args)
        {
                // Sets the display name of each destination added to a master pot, using the name
                // lookups.
                SetDestinationControlName(args.Destination);
        }

        /// <summary>
        /// Adds only destinations of type SPEAKER, GROUP, COMMON_DST or HTTP to the master pot. A
        /// LOCAL_HW row is passed separately as the session's destination row by
        /// FillTablesDictionaries.
        /// </summary>
        private void FillDestinations(BasicMasterPotWPF masterPot)
        {
            decimal sessionId = masterPot.Cfg.sessionId;
            Dictionary<decimal, DataRow> destinations;

            if (this.m_destinations.TryGetValue(sessionId, out destinations))
            {
                foreach (var destination in destinations.Values)
                {
                    string destinationTypeString = (string)destination.GetString(SDIndices.Type);
                    if (destinationTypeString == "SPEAKER" || destinationTypeString == "GROUP" || destinationTypeString == "COMMON_DST" || destinationTypeString == "HTTP")
                    {
                        masterPot.AddDestination(destination);
                    }
                }
            }
        }

        /// <summary>
        /// Group destinations take their name from the zone lookup and are shown in brackets, so
        /// zone Lobby becomes [Lobby].
        /// </summary>
        private void SetDestinationControlName(Destination destination)
        {
            Dictionary<decimal, string> dest;
            if (destination.IsGroup)
            {
                dest = this.m_spkZoneNamesDict;
            }
            else
            {
                // Enum.Parse throws ArgumentException if the Type text is not a
                // SessionDestinationType name. SPEAKER and HTTP get their own lookups, and every
                // other type uses the common lookup.
                SessionDestinationType destinationType = (SessionDestinationType)Enum.Parse(typeof(SessionDestinationType ),(string)destination.Row["Type"]);
                if (destinationType == SessionDestinationType.SPEAKER)
                {
                    dest = this.m_spkNamesDict;
                }
                else if (destinationType == SessionDestinationType.HTTP)
                    dest = this.m_httpNamesDict;
                else
                {
                    dest = this.m_commonNamesDict;
                }
            }
            // The lookup is null only before the first initialization has built it, and then the
            // name is left unchanged.
            if (dest != null)
            {
                string name;
                if (!dest.TryGetValue(destination.Id, out name))
                {
                    // An id missing from the lookup gives an empty name; for a group that shows as
                    // [].
                    name = String.Empty;
                }
                    destination.DestinationName = destination.IsGroup ? string.Format("[{0}]", name) : name;
            }
        }

        /// <summary>
        /// Fills each index helper type from its table, once per process. The flag is set before
        /// the fills run, so they are attempted at most once.
        /// </summary>
        private static void FillIndicesHelpers(System.Data.DataView sessSrcsDv, System.Data.DataView sessSrcsVolDv, System.Data.DataView sessSrcsInfoDv, System.Data.DataView sessDv, System.Data.DataView sessVolDv, System.Data.DataView sessInfoDv, System.Data.DataView sessDestsDv, System.Data.DataView spksDv, System.Data.DataView spksZonesDv, System.Data.DataView genViewFilesDv)
        {
            if (!s_columnsIndicesFilled)
            {
                s_columnsIndicesFilled = true;
                Common.IndicesFiller.Fill(sessDv.Table, typeof(SIndices));
                Common.IndicesFiller.Fill(sessSrcsDv.Table, typeof(SSIndices));
                Common.IndicesFiller.Fill(sessVolDv.Table, typeof(SVIndices));
                Common.IndicesFiller.Fill(sessSrcsVolDv.Table, typeof(SSVIndices));
                Common.IndicesFiller.Fill(sessSrcsInfoDv.Table, typeof(SSIIndices));
                Common.IndicesFiller.Fill(sessInfoDv.Table, typeof(SIIndices));
                Common.IndicesFiller.Fill(sessDestsDv.Table, typeof(SDIndices));
                Common.IndicesFiller.Fill(spksDv.Table, typeof(ZaldeDex.Speakers.SIndices));
                Common.IndicesFiller.Fill(spksZonesDv.Table, typeof(SGIndices));
                Common.IndicesFiller.Fill(genViewFilesDv.Table, typeof(GVFIndices));
            }
        }

        /// <summary>
        /// Makes two passes. The first creates a panel per session, paired with its info row and
        /// its LOCAL_HW destination row. The second creates a pot per session source, paired with
        /// its volume and info rows, skipping sources of hidden freeride sessions.
        /// </summary>
        private void FillTablesDictionaries(System.Data.DataView sessSrcsDv, System.Data.DataView sessSrcsVolDv, System.Data.DataView sessDv, System.Data.DataView sessVolDv, System.Data.DataView sessSrcsInfoDv, System.Data.DataView sessInfoDv, System.Data.DataView sessDestsDv)
        {
            // Used as a set of the hidden freeride session ids, so the second pass can skip their
            // sources.
            Dictionary<decimal, decimal> freerideSessions = new Dictionary<decimal, decimal>();

            /// info rows met so far, by session id
            Dictionary<decimal, System.Data.DataRow> rowsInfo = new Dictionary<decimal, System.Data.DataRow>(sessInfoDv.Count);
            Dictionary<decimal, System.Data.DataRow> rowsDests = new Dictionary<decimal, System.Data.DataRow>(sessDestsDv.Count);

            // The destination rows are wrapped as entities once, so the per-session search can
            // compare SessionId and Type directly.
            List<ELLELIX_SEST_SESSIONS_DESTS_Entity> destList = AEntity.CreateEntities<ELLELIX_SEST_SESSIONS_DESTS_Entity>(sessDestsDv);

            for (int i = 0; i < sessDv.Count; i++)
            {
                System.Data.DataRow session = sessDv[i].Row;
                ELLELIX_SEST_SESSIONS_Entity sessionEntity = new ELLELIX_SEST_SESSIONS_Entity(session);

                /// row info is tried at the session row's index first
                System.Data.DataRow rowInfo = (i < sessInfoDv.Count) ? sessInfoDv[i].Row : null;

                decimal id = (decimal)session[SIndices.SessionId];

                if (rowInfo != null)
                {
                    // Each info row met at position i is cached under its own session id, so a
                    // later session that needs it finds it without a scan.
                    rowsInfo[(decimal)rowInfo[SIndices.SessionId]] = rowInfo;
                }
                // For example, sessions [1, 2, 3] with info [1, 3, 2]: at i=1 the row for 3 is
                // cached and the scan finds 2 at j=2; at i=2 the cached 3 is returned directly.
                if (rowInfo == null || id != (decimal)rowInfo[SIndices.SessionId])
                {
                    rowInfo = FindAndFill(sessInfoDv, rowsInfo, i, rowInfo, id, SIndices.SessionId);
                }


                // The first LOCAL_HW destination of the session, or null if it has none.
                ELLELIX_SEST_SESSIONS_DESTS_Entity rowDests = destList.FirstOrDefault(sd => sd.SessionId == sessionEntity.SessionId && sd.Type == "LOCAL_HW");
                System.Data.DataRow dstRow = rowDests != null ? rowDests.Row : null;

                System.Diagnostics.Debug.WriteLine(dstRow);

                bool isFreerideSession = (decimal)session[SIndices.FreeRideId] > decimal.MinusOne;
                // Hidden freeride sessions get no panel, but their ids are remembered so that
                // their sources are skipped in the second pass.
                if (!AdminMain.m_localSettings.m_showFreerideSessions & isFreerideSession)
                {
                    freerideSessions[id] = id;
                    continue;
                }


                CreateSessionProp(session, rowInfo, dstRow, isFreerideSession);

            }

            // separete rowsSrcsInfo because view sessSrcsInfoDv is not stable e.g. also existing session sources can be created and is not in view yet
            Dictionary<decimal, System.Data.DataRow> rowsSrcsInfo = new Dictionary<decimal, System.Data.DataRow>(sessSrcsInfoDv.Count);
            Dictionary<decimal, System.Data.DataRow> rowsSrcsVol = new Dictionary<decimal, System.Data.DataRow>(sessSrcsVolDv.Count);

            for (int i = 0; i < sessSrcsDv.Count; i++)
            {
                System.Data.DataRow dr = (System.Data.DataRow)sessSrcsDv[i].Row;

                // Source info and volume rows are first guessed at the same position as the source
                // row, as in the session pass.
                System.Data.DataRow rowSessSrcInfo = (i < sessSrcsInfoDv.Count) ? (System.Data.DataRow)sessSrcsInfoDv[i].Row : null;
                System.Data.DataRow rowSessSrcVol = (i < sessSrcsVolDv.Count) ? (System.Data.DataRow)sessSrcsVolDv[i].Row : null;

                decimal sessSrcId = (decimal)dr[SSIndices.SourceId];
                decimal sessId = (decimal)dr[SSIndices.SessionId];

                if (rowSessSrcInfo != null)
                {
                    rowsSrcsInfo[(decimal)rowSessSrcInfo[SSIndices.SourceId]] = rowSessSrcInfo;
                }

                if (rowSessSrcVol != null)
                {
                    rowsSrcsVol[(decimal)rowSessSrcVol[SSIndices.SourceId]] = rowSessSrcVol;
                }

                // If either guess misses, both rows are resolved again. FindAndFill returns the
                // row it was given when that row already matches, so a correct guess is kept.
                if (rowSessSrcInfo == null || rowSessSrcVol == null || sessSrcId != (decimal)rowSessSrcInfo[SSIndices.SourceId] || sessSrcId != (decimal)rowSessSrcVol[SSIndices.SourceId])
                {
                    rowSessSrcInfo = FindAndFill(sessSrcsInfoDv, rowsSrcsInfo, i, rowSessSrcInfo, sessSrcId, SSIndices.SourceId);
                    rowSessSrcVol = FindAndFill(sessSrcsVolDv, rowsSrcsVol, i, rowSessSrcVol, sessSrcId, SSIndices.SourceId);
                }
                
                /// if ignored -> skip
                if (!freerideSessions.ContainsKey(sessId)) CreateSessionPot(dr, rowSessSrcVol, rowSessSrcInfo);
          }
        }

        /// <summary>
        /// Same lookup without a row filter.
        /// </summary>
        private static System.Data.DataRow FindAndFill(System.Data.DataView dv, Dictionary<decimal, System.Data.DataRow> rows, int i, System.Data.DataRow dr, decimal id, int columnIndex)
        {
            return FindAndFill(dv, rows, i, dr, id, columnIndex, null);
        }

        /// <summary>
        /// Keeps the given row if its id matches and the filter passes. Otherwise it tries the
        /// cache, and failing that scans the rows after position i. It returns null when nothing
        /// matches.
        /// </summary>
        private static System.Data.DataRow FindAndFill(System.Data.DataView dv, Dictionary<decimal, System.Data.DataRow> rows, int i, System.Data.DataRow dr, decimal id, int columnIndex, FilterColumn<string> filter)
        {
            /// max 2 searches O(1), O(n)
            if ((dr == null || id != (decimal)dr[columnIndex]) || (filter != null && !filter.Test(dr)))
            {
                dr = null;
                // A cache hit is returned without checking the filter against it.
                if (!rows.TryGetValue(id, out dr))
                {
                    // The scan runs to the end without stopping, caching every row under its id
                    // and keeping the last match. A later row with the same id overwrites the
                    // earlier cache entry.
                    for (int j = i + 1; j < dv.Count; j++)
                    {
                        System.Data.DataRow tr = (System.Data.DataRow)dv[j].Row;
                        rows[(decimal)tr[columnIndex]] = tr;
                        if ((decimal)tr[columnIndex] == id && FilterColumn<string>.Test(filter, tr))
                        {
                            dr = tr;
                        }
                    }
                }
            }
            return dr;
        }

        private void FillSourceDictionary(System.Data.DataView playlistsFilesDv, System.Data.DataView generatedFilesDv, System.Data.DataView[] sourceDvs)
        {
            // The dictionaries are built only once; later initialization calls keep the ones built
            // the first time.
            if (m_sourceDictionary == null)
            {
                // Each capacity is taken from the count of the matching view, in the same order as
                // sourceDvs.
                m_sourceDictionary = new Dictionary<decimal, DbAssignSession.SessionSource>[]
                { 
                    new Dictionary<decimal, DbAssignSession.SessionSource>(sourceDvs[0].Count),
                    new Dictionary<decimal, DbAssignSession.SessionSource>(sourceDvs[1].Count),
                    new Dictionary<decimal, DbAssignSession.SessionSource>(sourceDvs[2].Count),
                    new Dictionary<decimal, DbAssignSession.SessionSource>(sourceDvs[3].Count),
                    new Dictionary<decimal, DbAssignSession.SessionSource>(sourceDvs[4].Count),
                    new Dictionary<decimal, DbAssignSession.SessionSource>(sourceDvs[5].Count),
                    new Dictionary<decimal, DbAssignSession.SessionSource>(sourceDvs[6].Count),
                    new Dictionary<decimal, DbAssignSession.SessionSource>(sourceDvs[7].Count),
                    new Dictionary<decimal, DbAssignSession.SessionSource>(sourceDvs[8].Count),
                    new Dictionary<decimal, DbAssignSession.SessionSource>(sourceDvs[9].Count)
                };

                for (int i = 0; i < sourceDvs.Length; i++)
                {
                    switch (i)
                    {
                        // Playlists and generated views need SessionPlaylistsSourcesWPF so files can
                        // be attached to them afterwards.
                        case 1:
                        case 6:
                            FillSourceDictionary<SessionPlaylistsSourcesWPF>(m_sourceDictionary[i], sourceDvs[i]);
                            break;
                        default:
                            FillSourceDictionary<DbAssignSession.SessionSource>(m_sourceDictionary[i], sourceDvs[i]);
                            break;
                    }
                }
                // Files are attached only after all sources exist, because each file is looked up
                // by its playlist id.
                FillPlaylistFilesDictionary(playlistsFilesDv);
                FillGeneratedPlaylistSources(generatedFilesDv);
            }
        }

        /// <summary>
        /// Creates one T per row and keys it by its Id. Row is assigned before Id is read, and if
        /// an id occurs twice the later row wins.
        /// </summary>
        private void FillSourceDictionary<T>(Dictionary<decimal, DbAssignSession.SessionSource> destination, System.Data.DataView source)
            where T : DbAssignSession.SessionSource, new()
        {
            foreach (System.Data.DataRowView spSrcRowView in source)
            {
                T newSessionSource = new T();

                newSessionSource.Row = spSrcRowView.Row;
                destination[newSessionSource.Id] = newSessionSource;
            }
        }

        private void FillPlaylistFilesDictionary(System.Data.DataView playlistsFilesDv)
        {
            Dictionary<decimal, DbAssignSession.SessionSource> dict = m_sourceDictionary[1];

            foreach (var fileRow in playlistsFilesDv)
            {
                // A file whose PlayListId is not in the playlist dictionary makes the indexer
                // throw KeyNotFoundException. The as cast gives null if the source is not a
                // SessionPlaylistsSourcesWPF.
                IPlaylistFile mp3File = new MP3File(((System.Data.DataRowView)fileRow).Row);
                var source = (dict[mp3File.PlayListId] as SessionPlaylistsSourcesWPF);

                // Files are keyed by FileId, so a repeated id keeps the later file.
                source.Files[mp3File.FileId] = mp3File;
            }
        }

        private void FillGeneratedPlaylistSources(System.Data.DataView generatedDv)
        {
            Dictionary<decimal, DbAssignSession.SessionSource> dict = m_sourceDictionary[6];

            foreach (var fileRow in generatedDv)
            {
                // The same attachment as for playlist files, but each row is wrapped as a
                // GeneratedFile and attached to the generated-view sources at index 6.
                IPlaylistFile genFile = new GeneratedFile(((System.Data.DataRowView)fileRow).Row);
                var source = (dict[genFile.PlayListId] as SessionPlaylistsSourcesWPF);

                source.Files[genFile.FileId] = genFile;
            }
        }

        protected override void Exit()
        {
        }

        /// <summary>
        /// Read only when a panel is created; nothing in this class rescales panels that already
        /// exist when the value changes.
        /// </summary>
        public int Factor
        {
            get;
            set;
        }
    }
}
