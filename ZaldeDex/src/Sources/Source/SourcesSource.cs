/*
 * Builds and maintains a sorted, observable list of audio sources for a WPF source list, merging
 * rows from several database views into one collection of SourcesListItemWPF items. Init registers
 * one data view per source category and binds the collection as Data. The first DbDataChanged call
 * with no event runs a full load through the per-category SetData methods. Later insert, modify
 * and delete events patch single items, and a New event reloads everything. After every event the
 * items are re-highlighted against the rows of the current session, matched by a key built from
 * the source type and row id.
 */
using CommonUtils;
using ZaldeDex.Common;
using ZaldeDex.Constants;
using ZaldeDex.Entities;
using ZaldeDex.Sources.FileList;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Wrapper;
using static ZaldeDex.Sources.SourceFilter;

namespace ZaldeDex.Sources.Source
{
    /// <summary>
    /// Source class for SourcesListWPF.
    /// </summary>
    public class SourcesSource : DbWpfCommonSource
    {
        #region Fields
        /// <summary>
        /// WPF configuration handler.
        /// </summary>
        SourceListWPFCfg m_cfg;
        /// <summary>
        /// Type of the source.
        /// </summary>
        SourceType m_sourceType;
        /// <summary>
        /// Subtype of the source.
        /// </summary>
        string m_subType;
        /// <summary>
        /// Collection of sources items.
        /// </summary>
        ObservableCollection<SourcesListItemWPF> m_items = new ObservableCollection<SourcesListItemWPF>();
        /// <summary>
        /// List of possible sources types to filter.
        /// </summary>
        List<FilterItem> m_sourcesTypes = new List<FilterItem>();
        /// <summary>
        /// True until the sources have been loaded for the first time.
        /// </summary>
        bool m_firstInitialization = true;

        #endregion //Fields

        #region Construction / Destruction / Initialization

        /// <summary>
        /// Names under which each category's data view is registered in Init and fetched again with
        /// GetDataView; a registration name and its lookup must stay identical or GetDataView finds
        /// no view for that category.
        /// </summary>
        public const string ParameterSessionSources = "Sessions";
        public const string ParameterHardwareSources = "Hardware";
        public const string ParameterPlaylistSources = "Playlist";
        public const string ParameterPortSources = "Port";
        public const string ParameterRadioSources = "Radio";
        public const string ParameterGeneratedSources = "Generated";
        public const string ParameterCommonSources = "Common";
        public const string ParameterNetMikesSources = "NetMikes";
        public const string ParameterNetSpeakersSources = "NetSpeakers";

        /// <summary>
        /// DevType values used to split the shared mikes view into NetStreamer, NetMike and SipMike
        /// items and to pick speaker rows. GetTypeFromTypeEnum also uses three of them as session
        /// Type strings.
        /// </summary>
        private const string NetStreamerDevType = "STREAMER";
        private const string NetMikeDevType = "MIKE";
        private const string SipMikeDevType = "SIP_MIKE";
        private const string NetSpeakerDevType = "BRIDGE";
        /// <summary>
        /// Constructor. Store view reference.
        /// </summary>
        /// <param name="view">SourcesListWPF reference</param>
        public SourcesSource(DbWpfView view) : base(view) { }

        /// <summary>
        /// Must run before the first DbDataChanged, because it sets up the views and binds m_items,
        /// which InitializeSources reads and fills. Each int argument is the parameter id for one
        /// category's view. Several parameters (virtual inputs, users, multiSelect) are accepted
        /// but not used here.
        /// </summary>
        public void Init(
            SourceListWPFCfg cfg,
            int hwSrcPar,
            int playListPar,
            int virtualInputsPar,
            int virtualInputsUsersPar,
            int usrPar,
            int sessPar,
            int port_par,
            int radio_par,
            int genPar,
            bool multiSelect,
            List<FilterItem> sourcesTypes,
            int commonPar,
            int netMikesPar,
            int netSpeakersPar)
        {
            // Base initialization comes first so the base class is ready before any AddDataView
            // call.
            base.Init();

            // Filter starts at ShowAll with no subtype; SetType changes both later.
            m_cfg = cfg;
            m_sourceType = SourceType.ShowAll;
            m_subType = string.Empty;

            // Session view columns: SessionSources reads the session id from column 0 and looks up
            // "Id" and "Type" by name, so SessionId must stay the first column.
            AddDataView(sessPar, ParameterSessionSources, true, new DbAssignColumn("SessionId", typeof(decimal)),
                new DbAssignColumn("Id", typeof(decimal)),
                new DbAssignColumn("Type", typeof(string)));
            AddDataView(hwSrcPar, ParameterHardwareSources, true,
                new DbAssignColumn("HwSourceId", typeof(decimal)),
                new DbAssignColumn("pName", typeof(string)),
                new DbAssignColumn("Flags_RECORD", typeof(bool)));
            AddDataView(playListPar, ParameterPlaylistSources, true,
                new DbAssignColumn("PlayListId", typeof(decimal)),
                new DbAssignColumn("pName", typeof(string)));
            AddDataView(port_par, ParameterPortSources, true,
                new DbAssignColumn("PortId", typeof(decimal)),
                new DbAssignColumn("pName", typeof(string)));
            AddDataView(radio_par, ParameterRadioSources, true,
                new DbAssignColumn("Id", typeof(decimal)),
                new DbAssignColumn("Key_Name", typeof(string)));
            AddDataView(genPar, ParameterGeneratedSources, true,
                new DbAssignColumn("GenViewId", typeof(decimal)),
                new DbAssignColumn("pName", typeof(string)),
                new DbAssignColumn("GenTag_Type", typeof(string)));
            AddDataView(commonPar, ParameterCommonSources, true,
                new DbAssignColumn("CommonSrcId", typeof(decimal)),
                new DbAssignColumn("pName", typeof(string)));
            // The mikes view feeds three categories (NetMike, SipMike, NetStreamer), which are
            // told apart only by each row's DevType.
            AddDataView(
                netMikesPar,
                ParameterNetMikesSources,
                true,
                new DbAssignColumn(ELLELIX_SRVT_MIKES.MikeId.ColumnName, ELLELIX_SRVT_MIKES.MikeId.ColumnType),
                new DbAssignColumn(ELLELIX_SRVT_MIKES.pName.ColumnName, ELLELIX_SRVT_MIKES.pName.ColumnType)
                );
            // Flags_AUDIO_SOURCE is requested so SetDataNetSpeakerSources and ChangeSource can
            // keep only speakers marked as audio sources.
            AddDataView(
                netSpeakersPar,
                ParameterNetSpeakersSources,
                true,
                new DbAssignColumn(ELLELIX_SRVT_SPEAKERS.SpeakerId.ColumnName, ELLELIX_SRVT_SPEAKERS.SpeakerId.ColumnType),
                new DbAssignColumn(ELLELIX_SRVT_SPEAKERS.pName.ColumnName, ELLELIX_SRVT_SPEAKERS.pName.ColumnType),
                new DbAssignColumn(ELLELIX_SRVT_SPEAKERS.Flags_AUDIO_SOURCE.ColumnName, ELLELIX_SRVT_SPEAKERS.Flags_AUDIO_SOURCE.ColumnType)
                );

            // Each FilterItem in this list supplies the group label of one source type. Every
            // SetData and Add method reads it with FirstOrDefault and calls ToString on the
            // result. If a type has no entry, FirstOrDefault gives null and ToString throws.
            m_sourcesTypes = sourcesTypes;
            // Publishing the same ObservableCollection instance lets the bound view follow later
            // Insert and Remove calls without rebinding.
            Data = m_items;
        }


        /// <summary>
        /// Full rebuild. It reads the parent's session id, clears m_items, builds the session
        /// lookup and then appends every category. InsertSource keeps the result sorted by text, so
        /// the order of the category calls only decides where items with equal text go.
        /// </summary>
        private void InitializeSources()
        {
            // When the parent provides no SessionId, -1 is used. Only session rows whose first
            // column equals -1 can then match, which usually means nothing is highlighted.
            var CurSessionIdPar = (decimal?)m_View.GetProvidedParFromParent("SessionId");
            var CurSessionId = CurSessionIdPar != null ? CurSessionIdPar.GetValueOrDefault() : -1;

            DataView LSessionSources = GetDataView(ParameterSessionSources);
            // Clearing first means a New event replaces the list instead of appending duplicates.
            m_items.Clear();

            Dictionary<uint, DataRowView> sessSrcs;

            // sessSrcs is always a dictionary afterwards, possibly empty, so the SetData methods
            // can call ContainsKey on it without a null check.
            SetDataSessionSources(LSessionSources, CurSessionId, out sessSrcs);

            SetDataHardwareSources(sessSrcs);
            SetDataPlaylistSources(sessSrcs);
            SetDataPortsSources(sessSrcs);
            SetDataRadioSources(sessSrcs);
            // Generated sources appear only when the global switch is on. AddSource and
            // ChangeSource check the same switch for single-row events.
            if(AdminMain.GeneratedPlaylistsEnabled)
            {
                SetDataGeneratedSources(sessSrcs);
            }
            SetDataCommonSources(sessSrcs);
            SetDataNetMikesSources(sessSrcs);
            SetDataSipMikeSources(sessSrcs);
            SetDataNetStreamerSources(sessSrcs);
            SetDataNetSpeakerSources(sessSrcs);

        }

        /// <summary>
        /// Decides whether a list row belongs to the current session by building the type and id
        /// key and looking it up in the session map. The id is the row's first column, read through
        /// GetDecimalAndInt.
        /// </summary>
        private bool ShouldSelectItem(Dictionary<uint, DataRowView> sessSrcs, SourceType type, DataRow row)
        {
            // Streamer and SIP mike rows are looked up under the NetMike key, so they highlight
            // when the session holds a NetMike entry with the same id.
            if (type == SourceType.NetStreamer || type == SourceType.SipMike)
            {
                type = SourceType.NetMike;
            }
            return sessSrcs.ContainsKey(MakeHash(type, row.GetDecimalAndInt(0)));
        }

        /// <summary>
        /// Filters the session view down to the rows of sessionId and indexes them by
        /// MakeHash(type, id). If the view is null, the out map stays empty instead of null.
        /// </summary>
        private void SetDataSessionSources(DataView sessSrcsDv, decimal sessionId, out Dictionary<uint, DataRowView> sessSrcs)
        {
            sessSrcs = new Dictionary<uint, DataRowView>();
            if (sessSrcsDv != null)
            {
                // Pre-sizing to the whole view is an upper bound, because rows from other sessions
                // are skipped.
                sessSrcs = new Dictionary<uint, DataRowView>(sessSrcsDv.Count);
                var IdIndex = sessSrcsDv.Table.Columns.IndexOf("Id");
                var TypeIndex = sessSrcsDv.Table.Columns.IndexOf("Type");
                foreach (DataRowView dr in sessSrcsDv)
                {
                    // Column 0 is the SessionId column registered first in Init. The cast assumes
                    // a non-null decimal.
                    var CurSessionId = (decimal)dr[0];
                    if (sessionId == CurSessionId)
                    {
                        // The Type string becomes a SourceType through GetTypeFromTypeEnum.
                        // Unknown strings map to All, so they get keys that no list item looks up.
                        // If two rows produce the same key, the later row overwrites the earlier
                        // one.
                        sessSrcs[MakeHash(GetTypeFromTypeEnum((string)dr[TypeIndex]), (int)(decimal)dr[IdIndex])] = dr;
                    }
                }
            }
        }

        /// <summary>
        /// Adds only hardware rows whose record flag is set, and picks the icon from the playback
        /// flag. Example: a row with Flags_RECORD true and Flags_PLAYBACK true gets 32_repro.png
        /// for both icon states. A row with record false is skipped whatever its playback flag.
        /// </summary>
        private void SetDataHardwareSources(Dictionary<uint, DataRowView> sessSrcs)
        {
            DataView LHardwareSources = GetDataView(ParameterHardwareSources);
            SourcesListItemWPF newItem = null;
            if (LHardwareSources != null)
            {
                var nameIndex = LHardwareSources.Table.Columns.IndexOf(ELLELIX_SEST_HW_SOURCES.pName.ColumnName);
                var flagIndex = LHardwareSources.Table.Columns.IndexOf(ELLELIX_SEST_HW_SOURCES.Flags_RECORD.ColumnName);
                // Flags_PLAYBACK was not among the columns registered in Init. This code relies on
                // the view's table still containing it.
                var playbackIndex = LHardwareSources.Table.Columns.IndexOf(ELLELIX_SEST_HW_SOURCES.Flags_PLAYBACK.ColumnName);
                var sourceTypeEnumString = Enum.GetName(typeof(SourceType), SourceType.HWInput);
                // The lookup compares enum names instead of values. The matching FilterItem's
                // ToString becomes the item's group text.
                var type = m_sourcesTypes.FirstOrDefault(i => Enum.GetName(typeof(SourceType), i.SrcType) == sourceTypeEnumString);
                foreach (DataRowView drv in LHardwareSources)
                {
                    bool playbackFlag = drv.Row.GetBool(playbackIndex);
                    if (drv.Row.GetBool(flagIndex) == true)
                    {
                        newItem = new SourcesListItemWPF(
                            drv[nameIndex].ToString(),
                            type.ToString(),
                            SourceType.HWInput,
                            drv.Row)
                        {
                            Highlight = ShouldSelectItem(sessSrcs, SourceType.HWInput, drv.Row),
                            ImageSource = playbackFlag ? GetImageURI("32_repro.png") : GetImageURI("virtual_input_dark.png"),
                            ImageSourceHighlight = playbackFlag ? GetImageURI("32_repro.png") : GetImageURI("virtual_input_dark_hligh.png"),
                        };
                        // InsertSource places the item by its text, so the list stays alphabetical
                        // as categories are merged.
                        InsertSource(newItem);
                    }
                }
            }
        }

        /// <summary>
        /// Sorted insert. The item goes in front of the first existing item whose Text compares
        /// greater, using culture-sensitive string.Compare, and otherwise at the end. Example: with
        /// "Alpha" and "Gamma" present, "Beta" is inserted at index 1. An equal text goes after its
        /// twin. The scan is linear, so loading n items costs up to n squared comparisons.
        /// </summary>
        private void InsertSource(SourcesListItemWPF item)
        {
            for (int i = 0; i < m_items.Count; i++)
            {
                if (string.Compare(m_items[i].Text, item.Text) > 0)
                {
                    m_items.Insert(i, item);
                    return;
                }
            }
            m_items.Add(item);
        }

        private string GetImageURI(string image)
        {
            // Builds a WPF component path to an image inside the ZaldeDex assembly.
            return string.Format("/ZaldeDex;component/Resources/{0}", image);
        }

        /// <summary>
        /// Adds every playlist row without filtering, with the playlist icons.
        /// </summary>
        private void SetDataPlaylistSources(Dictionary<uint, DataRowView> sessSrcs)
        {
            DataView LPlaylistSources = GetDataView(ParameterPlaylistSources);
            if (LPlaylistSources != null)
            {
                // The variable name aside, this is the playlist name column registered in Init.
                var PlayListNameIndex = LPlaylistSources.Table.Columns.IndexOf("pName");

                var sourceTypeEnumString = Enum.GetName(typeof(SourceType), SourceType.MP3PlayList);
                var type = m_sourcesTypes.FirstOrDefault(i => Enum.GetName(typeof(SourceType), i.SrcType) == sourceTypeEnumString);

                foreach (DataRowView drv in LPlaylistSources)
                {
                    var newItem = new SourcesListItemWPF(
                        drv[PlayListNameIndex].ToString(),
                        type.ToString(),
                        SourceType.MP3PlayList,
                        drv.Row)
                    {
                        Highlight = ShouldSelectItem(sessSrcs, SourceType.MP3PlayList, drv.Row),
                        ImageSource = "/ZaldeDex;component/Resources/play_list_dark.png",
                        ImageSourceHighlight = "/ZaldeDex;component/Resources/play_list_dark_hligh.png",
                    };
                    InsertSource(newItem);
                }
            }
        }

        /// <summary>
        /// Adds every port row without filtering. The name comes from the "pName" column, despite
        /// the variable's name.
        /// </summary>
        private void SetDataPortsSources(Dictionary<uint, DataRowView> sessSrcs)
        {
            DataView LPortsSources = GetDataView(ParameterPortSources);
            if (LPortsSources != null)
            {
                var PlayListNameIndex = LPortsSources.Table.Columns.IndexOf("pName");

                var sourceTypeEnumString = Enum.GetName(typeof(SourceType), SourceType.Port);
                var type = m_sourcesTypes.FirstOrDefault(i => Enum.GetName(typeof(SourceType), i.SrcType) == sourceTypeEnumString);

                foreach (DataRowView drv in LPortsSources)
                {
                    var newItem = new SourcesListItemWPF(
                        drv[PlayListNameIndex].ToString(),
                        type.ToString(),
                        SourceType.Port,
                        drv.Row)
                    {
                        Highlight = ShouldSelectItem(sessSrcs, SourceType.Port, drv.Row),
                        ImageSource = "/ZaldeDex;component/Resources/virtual_input_dark.png",
                        ImageSourceHighlight = "/ZaldeDex;component/Resources/virtual_input_dark_hligh.png",
                    };

                    InsertSource(newItem);
                }
            }
        }

        /// <summary>
        /// Radio rows take their display text from "Key_Name", not "pName", matching the columns
        /// registered for this view in Init.
        /// </summary>
        private void SetDataRadioSources(Dictionary<uint, DataRowView> sessSrcs)
        {
            DataView LRadioSources = GetDataView(ParameterRadioSources);
            if (LRadioSources != null)
            {
                var RadioNameIndex = LRadioSources.Table.Columns.IndexOf("Key_Name");

                var sourceTypeEnumString = Enum.GetName(typeof(SourceType), SourceType.Radio);
                var type = m_sourcesTypes.FirstOrDefault(i => Enum.GetName(typeof(SourceType), i.SrcType) == sourceTypeEnumString);

                foreach (DataRowView drv in LRadioSources)
                {
                    var newItem = new SourcesListItemWPF(
                        drv[RadioNameIndex].ToString(),
                        type.ToString(),
                        SourceType.Radio,
                        drv.Row)
                    {
                        Highlight = ShouldSelectItem(sessSrcs, SourceType.Radio, drv.Row),
                        ImageSource = "/ZaldeDex;component/Resources/virtual_input_dark.png",
                        ImageSourceHighlight = "/ZaldeDex;component/Resources/virtual_input_dark_hligh.png",
                    };

                    InsertSource(newItem);
                }
            }
        }

        /// <summary>
        /// Common sources are added unfiltered, in the same way as ports and radio.
        /// </summary>
        private void SetDataCommonSources(Dictionary<uint, DataRowView> sessSrcs)
        {
            DataView LSources = GetDataView(ParameterCommonSources);
            if (LSources != null)
            {
                var NameIndex = LSources.Table.Columns.IndexOf("pName");

                var sourceTypeEnumString = Enum.GetName(typeof(SourceType), SourceType.Common);
                var type = m_sourcesTypes.FirstOrDefault(i => Enum.GetName(typeof(SourceType), i.SrcType) == sourceTypeEnumString);

                foreach (DataRowView drv in LSources)
                {
                    var newItem = new SourcesListItemWPF(
                        drv[NameIndex].ToString(),
                        type.ToString(),
                        SourceType.Common,
                        drv.Row)
                    {
                        Highlight = ShouldSelectItem(sessSrcs, SourceType.Common, drv.Row),
                        ImageSource = "/ZaldeDex;component/Resources/virtual_input_dark.png",
                        ImageSourceHighlight = "/ZaldeDex;component/Resources/virtual_input_dark_hligh.png",
                    };
                    InsertSource(newItem);
                }
            }
        }

        /// <summary>
        /// Wraps each row of the shared mikes view as an entity and keeps only those whose DevType
        /// is exactly "MIKE". SipMike and NetStreamer rows from the same view are handled by the
        /// two methods below.
        /// </summary>
        private void SetDataNetMikesSources(Dictionary<uint, DataRowView> sessionSources)
        {
            DataView LNetMikes = GetDataView(ParameterNetMikesSources);
            if (LNetMikes != null)
            {
                var sourceTypeEnumString = Enum.GetName(typeof(SourceType), SourceType.NetMike);
                var type = m_sourcesTypes.FirstOrDefault(i => Enum.GetName(typeof(SourceType), i.SrcType) == sourceTypeEnumString);
                // CreateEntities is called separately in each of the three mike methods, so the
                // view is wrapped three times per load.
                foreach (var netMike in AEntity.CreateEntities<ELLELIX_SRVT_MIKES_Entity>(LNetMikes))
                {
                    // Equals is an ordinal, case-sensitive match, so a DevType that differs only
                    // in case is not shown in any of the three mike categories.
                    if (netMike.DevType.Equals(NetMikeDevType))
                    {
                        var newItem = new SourcesListItemWPF(
                        netMike.Name,
                        type.ToString(),
                        SourceType.NetMike,
                        (DataRow)netMike.Row)
                        {
                            Highlight = ShouldSelectItem(sessionSources, SourceType.NetMike, (DataRow)netMike.Row),
                            ImageSource = GetImageURI("virtual_input_dark.png"),
                            ImageSourceHighlight = GetImageURI("virtual_input_dark_hligh.png")
                        };
                        InsertSource(newItem);
                    }
                }

            }
        }

        /// <summary>
        /// Same as SetDataNetMikesSources but keeps DevType "SIP_MIKE" rows. It labels them with
        /// the SipMike group and tags them SourceType.SipMike.
        /// </summary>
        private void SetDataSipMikeSources(Dictionary<uint, DataRowView> sessionSources)
        {
            DataView LNetMikes = GetDataView(ParameterNetMikesSources);
            if (LNetMikes != null)
            {
                var sourceTypeEnumString = Enum.GetName(typeof(SourceType), SourceType.SipMike);
                var type = m_sourcesTypes.FirstOrDefault(i => Enum.GetName(typeof(SourceType), i.SrcType) == sourceTypeEnumString);
                foreach (var netMike in AEntity.CreateEntities<ELLELIX_SRVT_MIKES_Entity>(LNetMikes))
                {
                    if (netMike.DevType.Equals(SipMikeDevType))
                    {
                        var newItem = new SourcesListItemWPF(
                        netMike.Name,
                        type.ToString(),
                        SourceType.SipMike,
                        (DataRow)netMike.Row)
                        {
                            Highlight = ShouldSelectItem(sessionSources, SourceType.SipMike, (DataRow)netMike.Row),
                            ImageSource = GetImageURI("virtual_input_dark.png"),
                            ImageSourceHighlight = GetImageURI("virtual_input_dark_hligh.png")
                        };
                        InsertSource(newItem);
                    }
                }

            }
        }

        /// <summary>
        /// Keeps DevType "STREAMER" rows of the mikes view as NetStreamer items. Their highlight is
        /// checked under the NetMike key, the same key ShouldSelectItem uses for any NetStreamer
        /// item.
        /// </summary>
        private void SetDataNetStreamerSources(Dictionary<uint, DataRowView> sessionSources)
        {
            DataView LNetMikes = GetDataView(ParameterNetMikesSources);
            if (LNetMikes != null)
            {
                var sourceTypeEnumString = Enum.GetName(typeof(SourceType), SourceType.NetStreamer);
                var type = m_sourcesTypes.FirstOrDefault(i => Enum.GetName(typeof(SourceType), i.SrcType) == sourceTypeEnumString);
                foreach (var netMike in AEntity.CreateEntities<ELLELIX_SRVT_MIKES_Entity>(LNetMikes))
                {
                    if (netMike.DevType.Equals(NetStreamerDevType))
                    {
                        var newItem = new SourcesListItemWPF(
                        netMike.Name,
                        type.ToString(),
                        SourceType.NetStreamer,
                        (DataRow)netMike.Row)
                        {
                            Highlight = ShouldSelectItem(sessionSources, SourceType.NetMike, (DataRow)netMike.Row),
                            ImageSource = GetImageURI("virtual_input_dark.png"),
                            ImageSourceHighlight = GetImageURI("virtual_input_dark_hligh.png")
                        };
                        InsertSource(newItem);
                    }
                }
            }
        }

        /// <summary>
        /// Speaker rows become Bridge items only when DevType is "BRIDGE" and the row's
        /// audio-source flag is set. Both conditions must hold.
        /// </summary>
        private void SetDataNetSpeakerSources(Dictionary<uint, DataRowView> sessionSources)
        {
            DataView LNetAudioSources = GetDataView(ParameterNetSpeakersSources);
            if (LNetAudioSources != null)
            {
                var sourceTypeEnumString = Enum.GetName(typeof(SourceType), SourceType.Bridge);
                var type = m_sourcesTypes.FirstOrDefault(i => Enum.GetName(typeof(SourceType), i.SrcType) == sourceTypeEnumString);
                foreach (var netAudioSource in AEntity.CreateEntities<ELLELIX_SRVT_SPEAKERS_Entity>(LNetAudioSources))
                {
                    if (netAudioSource.DevType.Equals(NetSpeakerDevType) && netAudioSource.AudioSource)
                    {
                        var newItem = new SourcesListItemWPF(
                        netAudioSource.Name,
                        type.ToString(),
                        SourceType.Bridge,
                        (DataRow)netAudioSource.Row)
                        {
                            Highlight = ShouldSelectItem(sessionSources, SourceType.Bridge, (DataRow)netAudioSource.Row),
                            ImageSource = GetImageURI("virtual_input_dark.png"),
                            ImageSourceHighlight = GetImageURI("virtual_input_dark_hligh.png")
                        };
                        InsertSource(newItem);
                    }
                }

            }
        }

        /// <summary>
        /// Shared by every instance, so the GVIndices column positions are filled from the first
        /// generated-sources table seen and reused for all later tables.
        /// </summary>
        private static bool s_generatedIndicesFilled = false;

        /// <summary>
        /// Fills the GVIndices column positions once. All generated-sources tables must keep the
        /// same column layout, because later tables are not re-indexed.
        /// </summary>
        private static void FillGeneratedSourcesIndices(DataTable table)
        {
            if (!s_generatedIndicesFilled)
            {
                IndicesFiller.Fill<GVIndices>(table);
                s_generatedIndicesFilled = true;
            }
        }

        /// <summary>
        /// Maps a generation tag to a localized group label through CommonUtils.National.GetText. A
        /// tag outside the five listed cases leaves the key as an empty string.
        /// </summary>
        private string GetGroupNameForGeneratedSource(GenTag genTag)
        {
            string currentGroup = string.Empty;
            switch (genTag)
            {
                case GenTag.DIR:
                    currentGroup = "SRCS_ENUM_INPUT_GENVIEW_DIRS";
                    break;
                case GenTag.ARTIST:
                    currentGroup = "SRCS_ENUM_INPUT_GENVIEW_ARTISTS";
                    break;
                case GenTag.ALBUM:
                    currentGroup = "SRCS_ENUM_INPUT_GENVIEW_ALBUMS";
                    break;
                case GenTag.GENRE:
                    currentGroup = "SRCS_ENUM_INPUT_GENVIEW_GENRES";
                    break;
                case GenTag.MANUAL:
                    currentGroup = "SRCS_ENUM_INPUT_GENVIEW_MANUAL";
                    break;
            }
            return CommonUtils.National.GetText(currentGroup);
        }

        /// <summary>
        /// Adds generated playlists grouped by tag. It runs only when InitializeSources finds the
        /// feature enabled.
        /// </summary>
        private void SetDataGeneratedSources(Dictionary<uint, DataRowView> sessSrcs)
        {
            DataView GeneratedSources = GetDataView(ParameterGeneratedSources);
            if (GeneratedSources != null)
            {
                // The index fill must happen before the loop, because GVIndices.GenTag_Type and
                // GVIndices.pName are read from each row.
                FillGeneratedSourcesIndices(GeneratedSources.Table);
                foreach (DataRowView drv in GeneratedSources)
                {
                    GenTag currTag = GenTag.MANUAL;
                    // Rows whose GenTag_Type does not parse as a GenTag are skipped, so a bad tag
                    // hides the row instead of failing the load. currTag's MANUAL start value is
                    // overwritten by TryParse either way.
                    if (Enum.TryParse((string)drv[GVIndices.GenTag_Type], out currTag))
                    {
                        string currentGroup = GetGroupNameForGeneratedSource(currTag);
                        var newItem = new SourcesListItemWPF(
                            drv[GVIndices.pName].ToString(),
                            currentGroup.ToString(),
                            SourceType.GenView,
                            currTag,
                            drv.Row)
                        {
                            SubType = currTag.ToString(),
                            Highlight = ShouldSelectItem(sessSrcs, SourceType.GenView, drv.Row),
                            ImageSource = "/ZaldeDex;component/Resources/play_list_dark.png",
                            ImageSourceHighlight = "/ZaldeDex;component/Resources/play_list_dark_hligh.png",
                        };
                        InsertSource(newItem);
                    }
                }
            }
        }
        #endregion //Construction / Destruction

        #region Private Functions
        /// <summary>
        /// Process new data.
        /// </summary>
        /// <param name="selectedItem">Selected item of source list.</param>
        private void SetSelectedItem(SourcesListItemWPF selectedItem)
        {
            // Selection depends on the active filter. Under a specific type, a matching selected
            // item is kept, and otherwise the first item is selected.
            if (m_sourceType != SourceType.All)
            {
                // An Id of -1 counts as no real source, so the first-item fallback applies
                // instead.
                if (selectedItem != null && selectedItem.SrcType == m_sourceType && selectedItem.Id != -1)
                {
                    SetSelectedItem(selectedItem.Id, selectedItem.SrcType);
                }
                else if (m_items != null && m_items.Count > 0)
                {
                    m_items[0].IsSelected = true;
                }
            }
            else
            {
                // With the All filter, any selected item with a real id and type is restored
                // before the saved configuration is consulted.
                if (selectedItem != null && selectedItem.SrcType != SourceType.All && selectedItem.Id != -1)
                {
                    SetSelectedItem(selectedItem.Id, selectedItem.SrcType);
                }
                else if (m_cfg != null && m_items != null && m_items.Count > 0)
                {
                    // A saved id of -1 with type All means nothing was stored, so the first item
                    // is selected. Otherwise the saved pair is searched for.
                    if (m_cfg.m_SelectedSourceId == -1 && m_cfg.m_SelectedSourceType == SourceType.All)
                    {
                        m_items[0].IsSelected = true;
                    }
                    else
                    {
                        SetSelectedItem(m_cfg.m_SelectedSourceId, m_cfg.m_SelectedSourceType);
                    }
                }
            }
        }

        /// <summary>
        /// Selects the first item matching both id and type and stops. If no item matches, nothing
        /// changes and no other item is selected.
        /// </summary>
        private void SetSelectedItem(decimal id, SourceType type)
        {
            foreach (var item in m_items)
            {
                if (item.Id == id && item.SrcType == type)
                {
                    item.IsSelected = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Generate unique hash from given source type and source id.
        /// </summary>
        private uint MakeHash(SourceType st, int id)
        {
            // Packs the type above bit 16 and adds the id. Example: a type whose value is 2 and id
            // 7 give 2 * 65536 + 7 = 131079. Keys stay distinct only while ids are below 65536,
            // because a larger id carries into the type bits. A negative id wraps when cast to
            // uint.
            return ((uint)st << 16) + (uint)id;
        }

        /// <summary>
        /// Translates the session table's Type text into SourceType so session rows and list items
        /// share MakeHash keys. Several playlist spellings and both "BRIDGE" and "SPEAKER" collapse
        /// to one type.
        /// </summary>
        private SourceType GetTypeFromTypeEnum(string enumValue)
        {
            switch (enumValue)
            {
                case "HW":
                    return SourceType.HWInput;
                case "REMOTE_PLAY_LIST":
                case "LOCAL_PLAY_LIST":
                case "PLAY_LIST":
                    return SourceType.MP3PlayList;
                case "VIRTUAL_INPUT":
                    return SourceType.VirtualInput;
                case "USER":
                    return SourceType.User;
                case "PORT":
                    return SourceType.Port;
                case "RADIO":
                    return SourceType.Radio;
                case "GEN_VIEW":
                    return SourceType.GenView;
                case "COMMON_SRC":
                    return SourceType.Common;
                case NetMikeDevType:
                    return SourceType.NetMike;
                case SipMikeDevType:
                    return SourceType.SipMike;
                case NetSpeakerDevType:
                case "SPEAKER":
                    return SourceType.Bridge;
                // Unrecognised strings become All. No list item carries type All in the shown
                // loaders, so such session rows never highlight anything.
                default:
                    return SourceType.All;
            }
        }

        /// <summary>
        /// Maps a changed row's table name to its SourceType for lookups on insert, modify and
        /// delete. Tables not listed, including the mikes table, return None. GetSourceItem then
        /// finds no item for them.
        /// </summary>
        private SourceType ConvertDatabaseSourceType(DataRow row)
        {
            SourceType type = SourceType.None;
            if (row.Table.TableName == "ELLELIX_SEST_HW_SOURCES")
            {
                type = SourceType.HWInput;
            }
            if (row.Table.TableName == "ELLELIX_SEST_PLAY_LISTS")
            {
                type = SourceType.MP3PlayList;
            }
            if (row.Table.TableName == "ELLELIX_SRVT_VIRTUAL_INPUTS")
            {
                type = SourceType.VirtualInput;
            }
            if (row.Table.TableName == "ELLELIX_SRVT_PORTS")
            {
                type = SourceType.Port;
            }
            if (row.Table.TableName == "MEDIA_NET_SOURCE")
            {
                type = SourceType.Radio;
            }
            if (row.Table.TableName == "ELLELIX_SRVT_USERS")
            {
                type = SourceType.User;
            }
            if (row.Table.TableName == "ELLELIX_SEST_GEN_VIEWS")
            {
                type = SourceType.GenView;
            }
            if (row.Table.TableName == "ELLELIX_SRVT_SPEAKERS")
            {
                type = SourceType.Bridge;
            }

            return type;
        }

        /// <summary>
        /// Deletes the list item for a removed row. Rows whose item cannot be found are ignored.
        /// </summary>
        private void RemoveSource(DataRow row)
        {
            SourcesListItemWPF removeItem = GetSourceItem(row);
            if (removeItem != null)
            {
                m_items.Remove(removeItem);
            }
        }

        /// <summary>
        /// Finds the list item for a database row by its type and first-column id.
        /// </summary>
        private SourcesListItemWPF GetSourceItem(DataRow row)
        {
            var type = ConvertDatabaseSourceType(row);
            if (type == SourceType.None)
            {
                return null;
            }
            // The Original version is read because a deleted row throws in ADO.NET when its
            // current values are accessed. This makes the lookup work for Delete events too.
            decimal sourceId = row.GetDecimal(0, DataRowVersion.Original);
            return m_items.FirstOrDefault(sourceItem => sourceItem.SrcType == type && sourceItem.Id == sourceId);
        }

        /// <summary>
        /// Dispatches an inserted row to the add method for its table. Rows from tables not listed
        /// here, such as mikes and speakers, are not added by insert events. Added items start
        /// unhighlighted until CheckSourcesAssignment runs at the end of DbDataChanged.
        /// </summary>
        private void AddSource(DataRow row)
        {
            if (row.Table.TableName == "ELLELIX_SEST_HW_SOURCES")
            {
                AddHardwareSource(row);
            }
            if (row.Table.TableName == "ELLELIX_SEST_PLAY_LISTS")
            {
                AddPlaylistSource(row);
            }
            if (row.Table.TableName == "ELLELIX_SRVT_VIRTUAL_INPUTS")
            {
                AddVirtualSource(row);
            }
            if (row.Table.TableName == "ELLELIX_SRVT_PORTS")
            {
                AddPortSource(row);
            }
            if (row.Table.TableName == "MEDIA_NET_SOURCE")
            {
                AddRadiouSource(row);
            }
            if (row.Table.TableName == "ELLELIX_SRVT_USERS")
            {
                AddUserSource(row);
            }
            // Generated rows are added only while the feature switch is on, matching
            // InitializeSources.
            if (row.Table.TableName == "ELLELIX_SEST_GEN_VIEWS" && AdminMain.GeneratedPlaylistsEnabled)
            {
                AddGeneratedSource(row);
            }
        }

        /// <summary>
        /// Single-row version of SetDataHardwareSources. It applies the same record-flag filter and
        /// the same playback icon choice, and uses row.GetString for the name.
        /// </summary>
        private void AddHardwareSource(DataRow row)
        {
            DataTable table = row.Table;
            var nameIndex = table.Columns.IndexOf(ELLELIX_SEST_HW_SOURCES.pName.ColumnName);
            var flagIndex = table.Columns.IndexOf(ELLELIX_SEST_HW_SOURCES.Flags_RECORD.ColumnName);
            var flagP = table.Columns.IndexOf(ELLELIX_SEST_HW_SOURCES.Flags_PLAYBACK.ColumnName);
            var sourceTypeEnumString = Enum.GetName(typeof(SourceType), SourceType.HWInput);
            var type = m_sourcesTypes.FirstOrDefault(i => Enum.GetName(typeof(SourceType), i.SrcType) == sourceTypeEnumString);
            var playback = row.GetBool(flagP);

            // A hardware row without the record flag adds nothing. A later modify that sets the
            // flag adds it through ChangeHardwareSource.
            if (row.GetBool(flagIndex) == true)
            {
                var newItem = new SourcesListItemWPF(
                        row.GetString(nameIndex),
                        type.ToString(),
                        SourceType.HWInput,
                    row);

                newItem.ImageSource = playback ? GetImageURI("32_repro.png") : GetImageURI("virtual_input_dark.png");
                newItem.ImageSourceHighlight = playback ? GetImageURI("32_repro.png") : GetImageURI("virtual_input_dark_hligh.png");
                InsertSource(newItem);
            }
        }

        /// <summary>
        /// Adds one playlist row, labelled with the MP3PlayList group and given the playlist icons.
        /// </summary>
        private void AddPlaylistSource(DataRow row)
        {
            DataTable table = row.Table;

            var nameIndex = table.Columns.IndexOf("pName");
            var sourceTypeEnumString = Enum.GetName(typeof(SourceType), SourceType.MP3PlayList);
            var type = m_sourcesTypes.FirstOrDefault(i => Enum.GetName(typeof(SourceType), i.SrcType) == sourceTypeEnumString);
            var newItem = new SourcesListItemWPF(
                       row.GetString(nameIndex),
                       type.ToString(),
                       SourceType.MP3PlayList,
                       row);
            newItem.ImageSource = "/ZaldeDex;component/Resources/play_list_dark.png";
            newItem.ImageSourceHighlight = "/ZaldeDex;component/Resources/play_list_dark_hligh.png";
            InsertSource(newItem);
        }

        /// <summary>
        /// Virtual inputs are added only through insert events, because InitializeSources has no
        /// loader for them.
        /// </summary>
        private void AddVirtualSource(DataRow row)
        {
            DataTable table = row.Table;

            var nameIndex = table.Columns.IndexOf("pName");
            var sourceTypeEnumString = Enum.GetName(typeof(SourceType), SourceType.VirtualInput);
            var type = m_sourcesTypes.FirstOrDefault(i => Enum.GetName(typeof(SourceType), i.SrcType) == sourceTypeEnumString);
            var newItem = new SourcesListItemWPF(
                       row.GetString(nameIndex),
                       type.ToString(),
                       SourceType.VirtualInput,
                       row);

            newItem.ImageSource = "/ZaldeDex;component/Resources/virtual_input_dark.png";
            newItem.ImageSourceHighlight = "/ZaldeDex;component/Resources/virtual_input_dark_hligh.png";
            InsertSource(newItem);
        }

        /// <summary>
        /// User sources, like virtual inputs, come only from insert events and use the user icons.
        /// </summary>
        private void AddUserSource(DataRow row)
        {
            DataTable table = row.Table;

            var nameIndex = table.Columns.IndexOf("pName");
            var sourceTypeEnumString = Enum.GetName(typeof(SourceType), SourceType.User);
            var type = m_sourcesTypes.FirstOrDefault(i => Enum.GetName(typeof(SourceType), i.SrcType) == sourceTypeEnumString);
            var newItem = new SourcesListItemWPF(
                       row.GetString(nameIndex),
                       type.ToString(),
                       SourceType.User,
                       row);

            newItem.ImageSource = "/ZaldeDex;component/Resources/virtual_input_user_dark.png";
            newItem.ImageSourceHighlight = "/ZaldeDex;component/Resources/virtual_input_user_dark_hligh.png";
            InsertSource(newItem);
        }

        /// <summary>
        /// Adds one port row, using its "pName" text.
        /// </summary>
        private void AddPortSource(DataRow row)
        {
            DataTable table = row.Table;

            var nameIndex = table.Columns.IndexOf("pName");
            var sourceTypeEnumString = Enum.GetName(typeof(SourceType), SourceType.Port);
            var type = m_sourcesTypes.FirstOrDefault(i => Enum.GetName(typeof(SourceType), i.SrcType) == sourceTypeEnumString);
            var newItem = new SourcesListItemWPF(
                       row.GetString(nameIndex),
                       type.ToString(),
                       SourceType.Port,
                       row);

            newItem.ImageSource = "/ZaldeDex;component/Resources/virtual_input_dark.png";
            newItem.ImageSourceHighlight = "/ZaldeDex;component/Resources/virtual_input_dark_hligh.png";
            InsertSource(newItem);
        }

        /// <summary>
        /// Adds one radio row named from "Key_Name", matching the bulk radio loader.
        /// </summary>
        private void AddRadiouSource(DataRow row)
        {
            DataTable table = row.Table;

            var nameIndex = table.Columns.IndexOf("Key_Name");
            var sourceTypeEnumString = Enum.GetName(typeof(SourceType), SourceType.Radio);
            var type = m_sourcesTypes.FirstOrDefault(i => Enum.GetName(typeof(SourceType), i.SrcType) == sourceTypeEnumString);
            var newItem = new SourcesListItemWPF(
                       row.GetString(nameIndex).ToString(),
                       type.ToString(),
                       SourceType.Radio,
                       row);

            newItem.ImageSource = "/ZaldeDex;component/Resources/virtual_input_dark.png";
            newItem.ImageSourceHighlight = "/ZaldeDex;component/Resources/virtual_input_dark_hligh.png";
            InsertSource(newItem);
        }

        /// <summary>
        /// Adds one generated playlist, using the same tag parsing and grouping as
        /// SetDataGeneratedSources. A row whose tag does not parse is ignored.
        /// </summary>
        private void AddGeneratedSource(DataRow row)
        {
            // Indices may not be filled yet if the bulk load was skipped, so it is ensured here
            // before GVIndices is read.
            FillGeneratedSourcesIndices(row.Table);

            GenTag currTag = GenTag.MANUAL;
            if (Enum.TryParse(row.GetString(GVIndices.GenTag_Type), out currTag))
            {
                string currentGroup = GetGroupNameForGeneratedSource(currTag);
                var newItem = new SourcesListItemWPF(
                    row.GetString(GVIndices.pName),
                   currentGroup.ToString(),
                   SourceType.GenView,
                    currTag,
                   row);

                newItem.SubType = currTag.ToString();

                newItem.ImageSource = "/ZaldeDex;component/Resources/play_list_dark.png";
                newItem.ImageSourceHighlight = "/ZaldeDex;component/Resources/play_list_dark_hligh.png";
                InsertSource(newItem);
            }
        }
        /// <summary>
        /// Handles edits to a hardware row. The record flag decides whether the row should be in
        /// the list: while it stays set the text is updated, when it is cleared the item is
        /// removed, and when it becomes set on a missing item the row is added.
        /// </summary>
        private void ChangeHardwareSource(DataRow row)
        {
            var item = GetSourceItem(row);            
            var table = row.Table;

            var nameIndex = table.Columns.IndexOf(ELLELIX_SEST_HW_SOURCES.pName.ColumnName);
            var flagIndex = table.Columns.IndexOf(ELLELIX_SEST_HW_SOURCES.Flags_RECORD.ColumnName);

            // Unlike the bulk loader, the playback flag is not re-read here, so a playback change
            // keeps the item's current icon.
            var isRecordingSource = row.GetBool(flagIndex);

            if (item != null)
            {
                if (isRecordingSource)
                {
                    // Only the text is updated. The item keeps its position, so the list can drift
                    // out of alphabetical order until the next full reload.
                    item.Text = row.GetString(nameIndex);
                }
                else
                {
                    m_items.Remove(item);
                }
            }
            else
            {
                if (isRecordingSource)
                {
                    AddSource(row);
                }
            }
        }

        /// <summary>
        /// Renames the playlist item to the row's new "pName" value. GetSourceItem's result is used
        /// without a null check.
        /// </summary>
        private void ChangePlaylistSource(DataRow row)
        {
            var item = GetSourceItem(row);
            var table = row.Table;

            var nameIndex = table.Columns.IndexOf("pName");
            item.Text = row.GetString(nameIndex);
        }

        /// <summary>
        /// Renames a virtual input item in the same way as playlists.
        /// </summary>
        private void ChangeVirtualSource(DataRow row)
        {
            var item = GetSourceItem(row);
            var table = row.Table;

            var nameIndex = table.Columns.IndexOf("pName");
            item.Text = row.GetString(nameIndex);
        }

        /// <summary>
        /// Renames a user item from its "pName" column.
        /// </summary>
        private void ChangeUserSource(DataRow row)
        {
            var item = GetSourceItem(row);
            var table = row.Table;

            var nameIndex = table.Columns.IndexOf("pName");
            item.Text = row.GetString(nameIndex);
        }

        /// <summary>
        /// Renames a port item from its "pName" column.
        /// </summary>
        private void ChangePortSource(DataRow row)
        {
            var item = GetSourceItem(row);
            var table = row.Table;

            var nameIndex = table.Columns.IndexOf("pName");
            item.Text = row.GetString(nameIndex);
        }

        /// <summary>
        /// Radio items are renamed from "Key_Name", their display column.
        /// </summary>
        private void ChangeRadiouSource(DataRow row)
        {
            var item = GetSourceItem(row);
            var table = row.Table;

            var nameIndex = table.Columns.IndexOf("Key_Name");
            item.Text = row.GetString(nameIndex);
        }

        /// <summary>
        /// Renames a generated item through the GVIndices positions filled when generated sources
        /// were first read.
        /// </summary>
        private void ChangeGeneratedSource(DataRow row)
        {
            var item = GetSourceItem(row);
            item.Text = row.GetString(GVIndices.pName);
        }
        /// <summary>
        /// Dispatches a modified row to the change handler for its table. The table-name checks are
        /// independent ifs, but the names are distinct, so at most one handler runs.
        /// </summary>
        private void ChangeSource(DataRow row)
        {
            if (row.Table.TableName == "ELLELIX_SEST_HW_SOURCES")
            {
                ChangeHardwareSource(row);
            }
            if (row.Table.TableName == "ELLELIX_SEST_PLAY_LISTS")
            {
                ChangePlaylistSource(row);
            }
            if (row.Table.TableName == "ELLELIX_SRVT_VIRTUAL_INPUTS")
            {
                ChangeVirtualSource(row);
            }
            if (row.Table.TableName == "ELLELIX_SRVT_PORTS")
            {
                ChangePortSource(row);
            }
            if (row.Table.TableName == "MEDIA_NET_SOURCE")
            {
                ChangeRadiouSource(row);
            }
            if (row.Table.TableName == "ELLELIX_SRVT_USERS")
            {
                ChangeUserSource(row);
            }
            if (row.Table.TableName == "ELLELIX_SEST_GEN_VIEWS" && AdminMain.GeneratedPlaylistsEnabled)
            {
                ChangeGeneratedSource(row);
            }
            // Speaker edits are handled inline. An existing item is renamed and then removed if
            // its data no longer has the audio-source flag. Speakers missing from the list are not
            // added here.
            if (row.Table.TableName == "ELLELIX_SRVT_SPEAKERS")
            {
                var item = GetSourceItem(row);

                if (item != null)
                {
                    var table = row.Table;

                    var nameIndex = table.Columns.IndexOf("pName");
                    item.Text = row.GetString(nameIndex);

                    // The flag is read from the item's own Data row, so this assumes that row
                    // reflects the edit.
                    if (!(bool)item.Data[ELLELIX_SRVT_SPEAKERS.Flags_AUDIO_SOURCE.ColumnName])
                    {
                        m_items.Remove(item);
                    }
                }
            }
        }

        /// <summary>
        /// Process DataBase dataChange.
        /// </summary>
        /// <param name="e">Event related to dataChange.</param>
        public override void DbDataChanged(SetDataEvent e)
        {
            // A null event means the initial load. The flag makes later null events skip the
            // rebuild, though highlights are still refreshed below.
            if (e == null)
            {
                if (m_firstInitialization)
                {
                    InitializeSources();
                    m_firstInitialization = false;
                }
            }
            else
            {
                // Event types other than the four listed fall through without changing the item
                // set.
                switch (e.m_Type)
                {
                    case SetDataEventType.Insert:
                        AddSource(e.m_Row);
                        break;
                    case SetDataEventType.Modify:
                        ChangeSource(e.m_Row);
                        break;
                    case SetDataEventType.Delete:
                        RemoveSource(e.m_Row);
                        break;
                    // New triggers a full clear and rebuild, regardless of m_firstInitialization.
                    case SetDataEventType.New:
                        InitializeSources();
                        break;
                }
            }
            // Runs after every event so highlights follow both session changes and items added by
            // insert events, which are created without a Highlight value.
            CheckSourcesAssignment();
        }

        /// <summary>
        /// Rebuilds the session lookup from the current session id and resets every item's
        /// Highlight from it. It repeats the lookup setup of InitializeSources without touching the
        /// item set.
        /// </summary>
        private void CheckSourcesAssignment()
        {
            var CurSessionIdPar = (decimal?)m_View.GetProvidedParFromParent("SessionId");
            var CurSessionId = CurSessionIdPar != null ? CurSessionIdPar.GetValueOrDefault() : -1;

            DataView LSessionSources = GetDataView(ParameterSessionSources);

            Dictionary<uint, DataRowView> sessSrcs = null;
            SetDataSessionSources(LSessionSources, CurSessionId, out sessSrcs);

            foreach (var item in m_items)
            {
                // Each item's stored row supplies the id, so an item whose row's first column
                // changed is matched by its new value.
                item.Highlight = ShouldSelectItem(sessSrcs, item.SrcType, item.Data);
            }
        }

        /// <summary>
        /// Override that only forwards to the base, so it adds no behavior of its own.
        /// </summary>
        protected override void UserDataChanged(object data, DependencyProperty property, object oldValue, object newValue)
        {
            base.UserDataChanged(data, property, oldValue, newValue);
        }

        /// <summary>
        /// Nothing is released on exit. The items and views stay referenced by this instance.
        /// </summary>
        protected override void Exit()
        {
        }
        #endregion //Private Functions

        #region Public Functions
        /// <summary>
        /// Stores the type and subtype filter and refreshes the list's default collection view so
        /// its filter runs again. m_View must be a SourcesListWPF, because the as-cast yields null
        /// otherwise and the lvSources access then throws.
        /// </summary>
        public void SetType(SourceType sourceType, string subType)
        {
            m_sourceType = sourceType;
            m_subType = subType;
            CollectionViewSource.GetDefaultView((m_View as SourcesListWPF).lvSources.ItemsSource).Refresh();
        }
        #endregion //Public Functions

        #region Properties

        /// <summary>
        /// Type of the source.
        /// </summary>
        public SourceType SourceType
        {
            // Read by the list view's filtering together with SubType. Only SetType changes it
            // after Init.
            get { return m_sourceType; }
        }
        /// <summary>
        /// Subtype of the source.
        /// </summary>
        public string SubType
        {
            get { return m_subType; }
        }

        #endregion //Properties
    }
}
