/*
 * Fills a WinForms ListView with audio sources taken from up to eight parameter views: hardware
 * inputs, playlists, ports, radios, generated views, common sources, mikes and speakers. A
 * SourceType bit mask and a sub type decide which groups are listed. The selected item's type,
 * name and id are then published back to the view as provided parameters. SetData either postpones
 * to Application.Idle, patches item text in place for radio and mike rows, or clears and rebuilds
 * the list and then restores a selection. Selection changes and mouse-up both call
 * SetProvidedPars, which wraps its writes in ProvidedUpdateBegin/End. SetType changes the filter
 * and calls Update, which raises m_SourceTypeUpdated so SetData uses a different reselection rule.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Wrapper;
using ZaldeDex.Common;
using ZaldeDex.Sources.FileList;
using ZaldeDex.Entities;
using Constants = ZaldeDex.Constants;

namespace ZaldeDex.Sources
{
    public class AssignSourcesList : DbAssignCommon
    {
        /// <summary>
        /// DevType values compared with each mikes row. They split the single mikes view into the
        /// NetMike, NetStreamer and SipMike groups.
        /// </summary>
        private const string NetStreamerDevType = "STREAMER";
        private const string NetMikeDevType = "MIKE";
        private const string SipMikeDevType = "SIP_MIKE";
        private const string BridgeDevType = "BRIDGE";

        private ListView m_listView;
        private SourceType m_st;
        private string m_subType;

        private SourceListCfg m_cfg;

        /// <summary>
        /// Half the count of the large image list, set in SetData whenever LargeImageList is
        /// present. HiliteListviewItem reduces image indices modulo this value.
        /// </summary>
        private int m_halfImageListCount;

        // Participating parameters handles
        int m_hwSrcPar;
        int m_playListPar;
        int m_PortPar;
        int m_RadioPar;
        int m_GenViewPar;
        int m_CommonPar;
        int m_netMikesPar;
        int m_speakersPar;
        /// <summary>
        /// Last single selected item. SelectedIndexChanged compares against it so that an unchanged
        /// selection is not published again.
        /// </summary>
        private SourcesListItem m_oldSelectedSLI = null;
        /// <summary>
        /// True only while Update runs SetData. This makes the rebuild reselect within the new
        /// filter or fall back to the first item.
        /// </summary>
        private bool m_SourceTypeUpdated = false;
        /// <summary>
        /// Static, so GVIndices is filled once per process from the first non-null generated-view
        /// table any instance sees.
        /// </summary>
        private static bool genIndicesFilled;

        public SourceType SourceTypeFilter
        {
            get { return m_st; }
        }

        public String SubType
        {
            get { return m_subType; }
        }

        /// <summary>
        /// The initial filter and sub type come from cfg. multiSelect is applied to the ListView,
        /// and the selection and mouse handlers are attached here.
        /// </summary>
        public AssignSourcesList(DbBasicView view, ListView listView, SourceListCfg cfg, int hwSrcPar, int playListPar, int port_par, int radio_par, int genView_par, Boolean multiSelect, int commonSrcPar, int netMikesPar, int speakersPar)
            : base(view)
        {
            m_cfg = cfg;
            m_st = m_cfg.m_SelectedSourceType;
            m_subType = m_cfg.m_SelectedSubType;

            m_listView = listView;

            m_hwSrcPar = AddPar(hwSrcPar, true, new DbAssignColumn("HwSourceId", typeof(decimal)),
                                                new DbAssignColumn("pName", typeof(string)),
                                                new DbAssignColumn("Flags_RECORD", typeof(bool)));
            m_playListPar = AddPar(playListPar, true, new DbAssignColumn("PlayListId", typeof(decimal)),
                                                       new DbAssignColumn("pName", typeof(string)));
            m_PortPar = AddPar(port_par, true, new DbAssignColumn("PortId", typeof(decimal)),
                                               new DbAssignColumn("pName", typeof(string)));
            m_RadioPar = AddPar(radio_par, true, new DbAssignColumn("Id", typeof(decimal)),
                                                 new DbAssignColumn("Key_Name", typeof(string)));
            m_GenViewPar = AddPar(genView_par, true, new DbAssignColumn("GenViewId", typeof(decimal)),
                                                     new DbAssignColumn("pName", typeof(string)),
                                                     new DbAssignColumn("GenTag_Type", typeof(string)));
            m_CommonPar = AddPar(commonSrcPar, true, new DbAssignColumn("CommonSrcId", typeof(decimal)),
                                                     new DbAssignColumn("pName", typeof(string)));

            m_netMikesPar = AddPar(netMikesPar, true, new DbAssignColumn(Constants.ELLELIX_SRVT_MIKES.MikeId.ColumnName, Constants.ELLELIX_SRVT_MIKES.MikeId.ColumnType),
                                                      new DbAssignColumn(Constants.ELLELIX_SRVT_MIKES.pName.ColumnName, Constants.ELLELIX_SRVT_MIKES.pName.ColumnType));
            m_speakersPar = AddPar(speakersPar, true, new DbAssignColumn(Constants.ELLELIX_SRVT_SPEAKERS.SpeakerId.ColumnName, Constants.ELLELIX_SRVT_SPEAKERS.SpeakerId.ColumnType),
                                                      new DbAssignColumn(Constants.ELLELIX_SRVT_SPEAKERS.pName.ColumnName, Constants.ELLELIX_SRVT_SPEAKERS.pName.ColumnType),
                                                      new DbAssignColumn(Constants.ELLELIX_SRVT_SPEAKERS.Flags_AUDIO_SOURCE.ColumnName, Constants.ELLELIX_SRVT_SPEAKERS.Flags_AUDIO_SOURCE.ColumnType));

            m_listView.MultiSelect = multiSelect;
            m_listView.SelectedIndexChanged += new EventHandler(m_listView_SelectedIndexChanged);
            m_listView.MouseDown += new MouseEventHandler(m_listView_MouseDown);
            m_listView.MouseUp += new MouseEventHandler(m_listView_MouseUp);
        }

        void m_listView_MouseDown(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Publishes the selection on every mouse release, whether or not the selection changed.
        /// </summary>
        void m_listView_MouseUp(object sender, MouseEventArgs e)
        {
            SetProvidedPars();
        }
 
        /// <summary>
        /// Resets every id parameter to -1 and pName to a fixed text. After this, only the id that
        /// SetProvidedPars writes next is valid. Callers run it inside a ProvidedUpdateBegin/End
        /// pair.
        /// </summary>
        private void ClearProvidedPars()
        {
            m_View.SetProvidedPar("HwSourceId", (decimal)-1);
            m_View.SetProvidedPar("PlayListId", (decimal)-1);
            m_View.SetProvidedPar("VirtualInputId", (decimal)-1);
            m_View.SetProvidedPar("UserId", (decimal)-1);
            m_View.SetProvidedPar("PortId", (decimal)-1);
            m_View.SetProvidedPar("RadioId", (decimal)-1);
            m_View.SetProvidedPar("GenViewId", (decimal)-1);
            m_View.SetProvidedPar("CommonSrcId", (decimal)-1);
            m_View.SetProvidedPar(Constants.ELLELIX_SRVT_MIKES.MikeId.ColumnName, (decimal)-1);
            m_View.SetProvidedPar(Constants.ELLELIX_SRVT_SPEAKERS.SpeakerId.ColumnName, (decimal)-1);
            m_View.SetProvidedPar("Id", (decimal)-1);
            m_View.SetProvidedPar("pName", "TNETENNBA");
        }

        /// <summary>
        /// Replaces the filter and sub type, then rebuilds through Update, which also picks a
        /// selection inside the new filter.
        /// </summary>
        public void SetType(SourceType sourceType, String subType)
        {
            m_st = sourceType;
            m_subType = subType;
            Update();
        }

        /// <summary>
        /// Returns null when zero or several items are selected, or when the item is not a
        /// SourcesListItem.
        /// </summary>
        private SourcesListItem SelectedItem()
        {
            if (m_listView.SelectedItems.Count != 1) return null;

            return m_listView.SelectedItems[0] as SourcesListItem;
        }

        /// <summary>
        /// A new single selection is published in full. If nothing is selected now and nothing was
        /// before, or the previous item's row was deleted, only SourceType None is published. Going
        /// from a live item to no selection matches neither branch, so the last published values
        /// stay.
        /// </summary>
        private void m_listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            SourcesListItem selItem = SelectedItem();
            if (selItem != null && selItem != m_oldSelectedSLI)
            {
                SetProvidedPars();
            }
            else if (
                (selItem == null && m_oldSelectedSLI == null)
                ||
                (m_oldSelectedSLI != null && m_oldSelectedSLI.Data.Row.RowState == DataRowState.Deleted)
                )
            {
                SetProvidedParsNoSelection();
            }

            // Updated in every case, including to null, so the next event compares against the
            // current state.
            m_oldSelectedSLI = selItem;

            LogAudioSourceStatisticInformation(selItem);
        }

        /// <summary>
        /// Maps the item's source type to a feature name for usage tracking. Types without a case,
        /// such as GenView, leave the name null and nothing is tracked.
        /// </summary>
        void LogAudioSourceStatisticInformation(SourcesListItem sourceItem)
        {
            if (sourceItem != null)
            {
                string featureUsed = null;
                switch (sourceItem.SrcType)
                {
                    case SourceType.HWInput:
                        featureUsed = Features.Control_Panel_Audio_Sources.Hardware_Input;
                        break;

                    case SourceType.MP3PlayList:
                        featureUsed = Features.Control_Panel_Audio_Sources.Playlist;
                        break;
                    
                    case SourceType.Port:
                        featureUsed = Features.Control_Panel_Audio_Sources.VoIP;
                        break;
                    
                    case SourceType.User:
                        featureUsed = Features.Control_Panel_Audio_Sources.User_Input;
                        break;
                    
                    case SourceType.VirtualInput:
                        featureUsed = Features.Control_Panel_Audio_Sources.Set_Of_User_Inputs;
                        break;
                    
                    case SourceType.Radio:
                        featureUsed = Features.Control_Panel_Audio_Sources.Internet_Radio;
                        break;
                    
                    case SourceType.NetMike:
                        featureUsed = Features.Control_Panel_Audio_Sources.NetMic;
                        break;

                    case SourceType.NetStreamer:
                        featureUsed = Features.Control_Panel_Audio_Sources.NetStreamer;
                        break;

                    case SourceType.SipMike:
                        featureUsed = Features.Control_Panel_Audio_Sources.SIPMike;
                        break;
                    
                    case SourceType.Common:
                        featureUsed = Features.Control_Panel_Audio_Sources.RTP;
                        break;
                 
                    case SourceType.Bridge:
                        featureUsed = Features.Control_Panel_Audio_Sources.Bridge;
                        break;
                }
 
                if (featureUsed != null)
                {
                    Statistic.StatisticsManager.Instance.Monitor.TrackFeature(featureUsed);
                }
            }
        }

        /// <summary>
        /// Sets only SourceType to None; id and name parameters keep their previous values.
        /// </summary>
        private void SetProvidedParsNoSelection()
        {
            m_View.ProvidedUpdateBegin();
            m_View.SetProvidedPar("SourceType", SourceType.None);
            m_View.ProvidedUpdateEnd();
        }

        /// <summary>
        /// With any selection, publishes the SelectedItems collection first. If the first item is a
        /// SourcesListItem: a single selection publishes its type, name and id, while several
        /// selections clear the ids and publish None plus the fixed name. With nothing selected, a
        /// multi-select list clears everything, while a single-select list publishes nothing.
        /// </summary>
        private void SetProvidedPars()
        {
            if (m_listView.SelectedItems.Count > 0)
            {
                m_View.ProvidedUpdateBegin();
                
                m_View.SetProvidedPar("SelectedItems", m_listView.SelectedItems);

                SourcesListItem slItem = m_listView.SelectedItems[0] as SourcesListItem;
                if (slItem != null)
                {
                    if (m_listView.SelectedItems.Count == 1)
                    {
                        ClearProvidedPars();

                        // SourceType is written only when it is absent or differs from the item's
                        // type.
                        SourceType? providedST = m_View.GetProvidedPar("SourceType") as SourceType?;
                        if ((providedST == null) || (providedST.Value != slItem.SrcType))
                        {
                            m_View.SetProvidedPar("SourceType", slItem.SrcType);
                        }

                        m_View.SetProvidedPar("pName", slItem.Text);

                        // The id comes from the row's first column. Detached or deleted rows give
                        // -1 instead, since a deleted row's values cannot be read.
                        decimal id = (slItem.Data.Row.RowState == DataRowState.Detached || slItem.Data.Row.RowState == DataRowState.Deleted) ? -1 : (decimal)slItem.Data[0];
                        // Each type writes its own id key plus the generic "Id". NetMike, SipMike
                        // and NetStreamer share the mike id key, and Bridge uses the speaker id
                        // key. Any other type, such as None, throws.
                        switch (slItem.SrcType)
                        {
                            case SourceType.HWInput:
                                m_View.SetProvidedPar("HwSourceId", id);
                                m_View.SetProvidedPar("Id", id);
                                break;
                            case SourceType.MP3PlayList:
                                m_View.SetProvidedPar("PlayListId", id);
                                m_View.SetProvidedPar("Id", id);
                                break;
                            case SourceType.VirtualInput:
                                m_View.SetProvidedPar("VirtualInputId", id);
                                m_View.SetProvidedPar("Id", id);
                                break;
                            case SourceType.User:
                                m_View.SetProvidedPar("UserId", id);
                                m_View.SetProvidedPar("Id", id);
                                break;
                            case SourceType.Port:
                                m_View.SetProvidedPar("PortId", id);
                                m_View.SetProvidedPar("Id", id);
                                break;
                            case SourceType.Radio:
                                m_View.SetProvidedPar("RadioId", id);
                                m_View.SetProvidedPar("Id", id);
                                break;
                            case SourceType.GenView:
                                m_View.SetProvidedPar("GenViewId", id);
                                m_View.SetProvidedPar("Id", id);
                                break;
                            case SourceType.Common:
                                m_View.SetProvidedPar("CommonSrcId", id);
                                m_View.SetProvidedPar("Id", id);
                                break;
                            case SourceType.NetMike:
                            case SourceType.SipMike:
                                m_View.SetProvidedPar(Constants.ELLELIX_SRVT_MIKES.MikeId.ColumnName, id);
                                m_View.SetProvidedPar("Id", id);
                                break;
                            case SourceType.NetStreamer:
                                m_View.SetProvidedPar(Constants.ELLELIX_SRVT_MIKES.MikeId.ColumnName, id);
                                m_View.SetProvidedPar("Id", id);
                                break;
                            case SourceType.Bridge:
                                m_View.SetProvidedPar(Constants.ELLELIX_SRVT_SPEAKERS.SpeakerId.ColumnName, id);
                                m_View.SetProvidedPar("Id", id);
                                break;
                            default:
                                throw new Exception("Unknown source type");
                        }
                    }
                    else
                    {
                        ClearProvidedPars();
                        m_View.SetProvidedPar("SourceType", SourceType.None);
                        m_View.SetProvidedPar("pName", "TNETENNBA");
                    }
                }
                m_View.ProvidedUpdateEnd();
            }
            else if (m_listView.MultiSelect)
            {
                m_View.ProvidedUpdateBegin();
                ClearProvidedPars();
                m_View.SetProvidedPar("SourceType", SourceType.None);
                m_View.ProvidedUpdateEnd();
            }
        }

        /// <summary>
        /// The flag is raised only for this SetData(null) call. A null event skips the idle
        /// deferral and the in-place updates, so the list is always rebuilt.
        /// </summary>
        public void Update()
        {
            m_SourceTypeUpdated = true;
            SetData(null);
            m_SourceTypeUpdated = false;
        }

        /// <summary>
        /// Folds an image index into the first half of the image list. For example, with 8 images
        /// the half is 4: index 4 becomes 0, and indices 0, 1 and 2 are unchanged.
        /// </summary>
        private void HiliteListviewItem(ListViewItem lvi)
        {
            lvi.ImageIndex = (lvi.ImageIndex%m_halfImageListCount);
        }

        /// <summary>
        /// Runs once when the message queue empties. The handler removes itself before rebuilding,
        /// so one burst of postponed events causes a single Update.
        /// </summary>
        private void Application_Idle(object sender, EventArgs e)
        {
            //Prevent from re-entering after events queue is now empty
            Application.Idle -= new EventHandler(Application_Idle);
            Update();
        }

        /// <summary>
        /// Rebuilds the list or applies a narrower update, depending on the event.
        /// </summary>
        public override void SetData(SetDataEvent e)
        {
            if (e != null)
            {
                if (e.m_Type == SetDataEventType.ADD)
                {
                    // ADD events for any table except radios, and radio rows still detached, are
                    // postponed to idle time. Removing the handler before adding it keeps at most
                    // one subscription, so many adds in a row lead to one rebuild.
                    if (e.m_Row.Table.TableName != Constants.NET_MEDIA_RADIO.TableName || e.m_Row.RowState == DataRowState.Detached)
                    {
                        Application.Idle -= new EventHandler(Application_Idle);
                        Application.Idle += new EventHandler(Application_Idle);
                        return;
                    }
                }
            }

            if (m_listView.LargeImageList != null)
            {
                // Recomputed on each rebuild because the image list may have changed since the
                // last one.
                m_halfImageListCount = m_listView.LargeImageList.Images.Count / 2;
            }

            // Remember current selection would it be reinitialized
            decimal selId = -1;
            SourceType selType = SourceType.None;
            string selSubType = "";
                     
            GetSelectedItem(ref selId, ref selType, ref selSubType);


            DataView hwSrcPar,
                     spsl,
                     port,
                     radio,
                     gv,
                     common,
                     netmikes,
                     speakers;

            // If GetPar throws for any handle, SetData returns before touching the list.
            try
            {
                hwSrcPar = GetPar(m_hwSrcPar);
                spsl = GetPar(m_playListPar);
                port = GetPar(m_PortPar);
                radio = GetPar(m_RadioPar);
                gv = GetPar(m_GenViewPar);
                common = GetPar(m_CommonPar);
                netmikes = GetPar(m_netMikesPar);
                speakers = GetPar(m_speakersPar);
            }
            catch // If there is no parameters available - exit immediately
            {
                return;
            }

            if (!genIndicesFilled && (gv != null))
            {
                IndicesFiller.Fill<GVIndices>(gv.Table);
                genIndicesFilled = true;
            }

            // Both handlers return true when they have updated item text in place. In that case
            // SetData stops before BeginUpdate and keeps the existing items and selection.
            if (HandleRadioChanges(e))
            {
                return;
            }

            if (HandleNetMicAndNetStreamerChanges(e))
            {
                return;
            }

            // Redraw is suspended from here until EndUpdate at the end of the method. Every early
            // return above comes before this point.
            m_listView.BeginUpdate();

            m_listView.SelectedItems.Clear();
            m_listView.Clear();

            String groupName;
            ListViewGroup group;
            SourcesListItem item = null;

            if (hwSrcPar != null)
            {
                int pnameIndex = hwSrcPar.Table.Columns.IndexOf(Constants.ELLELIX_SEST_HW_SOURCES.pName.ColumnName);
                int recIndex = hwSrcPar.Table.Columns.IndexOf(Constants.ELLELIX_SEST_HW_SOURCES.Flags_RECORD.ColumnName);
                int playIndex = hwSrcPar.Table.Columns.IndexOf(Constants.ELLELIX_SEST_HW_SOURCES.Flags_PLAYBACK.ColumnName);

                // m_st is a bit mask. A group is listed only when all of that type's bits are set
                // in it.
                if ((m_st & SourceType.HWInput) == SourceType.HWInput)
                {
                    groupName = Enum.GetName(typeof(SourceType), SourceType.HWInput);
                    group = m_listView.Groups[groupName];
                    
                    // Only rows with Flags_RECORD set are listed. Their image is 4 when playback
                    // is set and 0 otherwise, and HiliteListviewItem then folds that index into
                    // the first half of the image list.
                    foreach (DataRowView hwSrc in hwSrcPar)
                    {
                        string pname = hwSrc.Row.GetString(pnameIndex);
                        bool play = hwSrc.Row.GetBool(playIndex);
                        if (hwSrc.Row.GetBool(recIndex))
                        {
                            item = new SourcesListItem(hwSrc[pnameIndex].ToString(), group, SourceType.HWInput, hwSrc, false, false, hwSrc.Row.Table.TableName);

                            m_listView.Items.Add(item);
                            item.ImageIndex = ((play) ? 4 : 0);
                            HiliteListviewItem(item);
                        }
                    }
                }
            }
            if (spsl != null)
            {
                int indexInSplListTable = spsl.Table.Columns.IndexOf("pName");
                if ((m_st & SourceType.MP3PlayList) == SourceType.MP3PlayList)
                {
                    groupName = Enum.GetName(typeof(SourceType), SourceType.MP3PlayList);
                    group = m_listView.Groups[groupName];
                    
                    foreach (DataRowView gridSrc in spsl)
                    {
                        item = new SourcesListItem(gridSrc[indexInSplListTable].ToString(), group, SourceType.MP3PlayList, gridSrc, true, true, gridSrc.Row.Table.TableName);

                        m_listView.Items.Add(item);
                        item.ImageIndex = 1;
                        HiliteListviewItem(item);
                    }
                }
            }
            if (port != null)
            {
                int pnameIndex = port.Table.Columns.IndexOf("pName");
                if ((m_st & SourceType.Port) == SourceType.Port)
                {
                    groupName = Enum.GetName(typeof(SourceType), SourceType.Port);
                    group = m_listView.Groups[groupName];

                    foreach (DataRowView gridSrc in port)
                    {
                        item = new SourcesListItem(gridSrc[pnameIndex].ToString(), group, SourceType.Port, gridSrc, true, true, gridSrc.Row.Table.TableName);

                        m_listView.Items.Add(item);
                        item.ImageIndex = 2;
                        HiliteListviewItem(item);
                    }
                }
            }
            if (radio != null)
            {
                // Radio rows are labelled from Key_Name rather than pName.
                int pnameIndex = radio.Table.Columns.IndexOf("Key_Name");

                if ((m_st & SourceType.Radio) == SourceType.Radio)
                {
                    groupName = Enum.GetName(typeof(SourceType), SourceType.Radio);
                    group = m_listView.Groups[groupName];

                    foreach (DataRowView gridSrc in radio)
                    {
                        item = new SourcesListItem(gridSrc[pnameIndex].ToString(), group, SourceType.Radio, gridSrc, true, true, gridSrc.Row.Table.TableName);

                        m_listView.Items.Add(item);
                        item.ImageIndex = 2;
                        HiliteListviewItem(item);
                    }
                }
            }
            // Generated views are listed only when AdminMain.GeneratedPlaylistsEnabled is true and
            // the mask includes GenView.
            if (AdminMain.GeneratedPlaylistsEnabled)
            {
                if (gv != null)
                {
                    if ((m_st & SourceType.GenView) == SourceType.GenView)
                    {
                        groupName = Enum.GetName(typeof(SourceType), SourceType.GenView);
 
                        foreach (DataRowView genView in gv)
                        {
                            GenTag genTag = GenTag.MANUAL;
                            // Rows whose GenTag_Type does not parse as a GenTag are skipped. An
                            // empty m_subType lists every tag; otherwise only rows whose tag name
                            // equals m_subType are listed.
                            if (Enum.TryParse<GenTag>((string)genView[FileList.GVIndices.GenTag_Type], out genTag))
                            {
                                if (m_subType == String.Empty || m_subType == genTag.ToString())
                                {
                                    // These items are grouped by the tag text rather than by the
                                    // source type name. The two boolean arguments are true only
                                    // for MANUAL tags.
                                    group = m_listView.Groups[(string)genView[FileList.GVIndices.GenTag_Type]];
                                    item = new SourcesListItem(genView[FileList.GVIndices.pName].ToString(), group, SourceType.GenView, genTag.ToString(), 
                                                                genView, (genTag == GenTag.MANUAL), (genTag == GenTag.MANUAL), genView.Row.Table.TableName);
                                    m_listView.Items.Add(item);
                                    item.ImageIndex = 1;
                                    HiliteListviewItem(item);
                                }
                            }
                        }
                    }
                }
            }
            if (common != null)
            {
                int pnameIndex = common.Table.Columns.IndexOf("pName");

                if ((m_st & SourceType.Common) == SourceType.Common)
                {
                    groupName = Enum.GetName(typeof(SourceType), SourceType.Common);
                    group = m_listView.Groups[groupName];

                    foreach (DataRowView gridSrc in common)
                    {
                        item = new SourcesListItem(gridSrc[pnameIndex].ToString(), group, SourceType.Common, gridSrc, true, true, gridSrc.Row.Table.TableName);

                        m_listView.Items.Add(item);
                        item.ImageIndex = 2;
                        HiliteListviewItem(item);
                    }
                }
            }

            // One mikes view feeds three groups, split by each row's DevType. These items keep
            // image 0 and are not passed through HiliteListviewItem.
            if (netmikes != null)
            {
                int pnameIndex = netmikes.Table.Columns.IndexOf(Constants.ELLELIX_SRVT_MIKES.pName.ColumnName);

                if ((m_st & SourceType.NetMike) == SourceType.NetMike)
                {
                    groupName = Enum.GetName(typeof(SourceType), SourceType.NetMike);
                    group = m_listView.Groups[groupName];

                    foreach (DataRowView gridSrc in netmikes)
                    {
                        ELLELIX_SRVT_MIKES_Entity netMike = new ELLELIX_SRVT_MIKES_Entity(gridSrc.Row);
                        if (netMike.DevType.Equals(NetMikeDevType))
                        {
                            item = new SourcesListItem(gridSrc[pnameIndex].ToString(), group, SourceType.NetMike, gridSrc, true, true, gridSrc.Row.Table.TableName);
                            m_listView.Items.Add(item);
                            item.ImageIndex = 0;
                        }
                    }
                }

                if ((m_st & SourceType.NetStreamer) == SourceType.NetStreamer)
                {
                    groupName = Enum.GetName(typeof(SourceType), SourceType.NetStreamer);
                    group = m_listView.Groups[groupName];

                    foreach (DataRowView gridSrc in netmikes)
                    {
                        ELLELIX_SRVT_MIKES_Entity netStreamer = new ELLELIX_SRVT_MIKES_Entity(gridSrc.Row);
                        if (netStreamer.DevType.Equals(NetStreamerDevType))
                        {
                            item = new SourcesListItem(gridSrc[pnameIndex].ToString(), group, SourceType.NetStreamer, gridSrc, true, true, gridSrc.Row.Table.TableName);
                            m_listView.Items.Add(item);
                            item.ImageIndex = 0;
                        }
                    }
                }

                if ((m_st & SourceType.SipMike) == SourceType.SipMike)
                {
                    groupName = Enum.GetName(typeof(SourceType), SourceType.SipMike);
                    group = m_listView.Groups[groupName];

                    foreach (DataRowView gridSrc in netmikes)
                    {
                        ELLELIX_SRVT_MIKES_Entity netMike = new ELLELIX_SRVT_MIKES_Entity(gridSrc.Row);
                        if (netMike.DevType.Equals(SipMikeDevType))
                        {
                            item = new SourcesListItem(gridSrc[pnameIndex].ToString(), group, SourceType.SipMike, gridSrc, true, true, gridSrc.Row.Table.TableName);
                            m_listView.Items.Add(item);
                            item.ImageIndex = 0;
                        }
                    }
                }
            }

            if (speakers != null)
            {
                int pnameIndex = speakers.Table.Columns.IndexOf(Constants.ELLELIX_SRVT_SPEAKERS.pName.ColumnName);

                if ((m_st & SourceType.Bridge) == SourceType.Bridge)
                {
                    groupName = Enum.GetName(typeof(SourceType), SourceType.Bridge);
                    group = m_listView.Groups[groupName];

                    foreach (DataRowView gridSrc in speakers)
                    {
                        // Speakers appear in the Bridge group only when Flags_AUDIO_SOURCE is
                        // true. The cast expects a non-null boolean value.
                        Boolean isAudioSrc = (Boolean)gridSrc["Flags_AUDIO_SOURCE"];
                        if(isAudioSrc)
                        {
                            item = new SourcesListItem(gridSrc[pnameIndex].ToString(), group, SourceType.Bridge, gridSrc, true, true, gridSrc.Row.Table.TableName);
                            m_listView.Items.Add(item);
                            item.ImageIndex = 2;
                            HiliteListviewItem(item);
                        }
                    }
                }
            }


            // After Update with a specific filter, the previous item is reselected only if its
            // type equals the whole mask, its sub type matches and its id is not -1; otherwise the
            // first item is selected. Outside Update, a previous selection with a nonzero type and
            // a valid id is restored. Failing that, the selection stored in cfg is used, or the
            // first item if cfg records none.
            if (m_SourceTypeUpdated && m_st != SourceType.All)
            {
                if ((selType == m_st) && (selId != -1) && (selSubType == m_subType))
                {
                    SetSelectedItem(selId, selType, selSubType);
                }
                else if (m_listView.Items != null && m_listView.Items.Count > 0)
                {
                    m_listView.Items[0].Selected = true;
                }
            }
            else if (((uint)selType != 0) && (selId != -1))
            {
                SetSelectedItem(selId, selType, selSubType);
            }
            else if (m_cfg != null && m_listView.Items != null && m_listView.Items.Count > 0)
            {
                if (m_cfg.m_SelectedSourceId == -1 && (uint)m_cfg.m_SelectedSourceType == 0)
                {
                    m_listView.Items[0].Selected = true;
                }
                else
                {
                    SetSelectedItem(m_cfg.m_SelectedSourceId, m_cfg.m_SelectedSourceType, m_cfg.m_SelectedSubType);
                }
            }
            
            m_listView.EndUpdate();
        }

        /// <summary>
        /// Handles CHANGED events and attached ADD events on the radio table. It renames every
        /// listed radio item whose Id matches the row.
        /// </summary>
        private bool HandleRadioChanges(SetDataEvent e)
        {
            if (e != null && e.m_Row.Table.TableName == Constants.NET_MEDIA_RADIO.TableName)
            {
                if (e.m_Type == SetDataEventType.CHANGED || 
                    (e.m_Type == SetDataEventType.ADD && e.m_Row.RowState != DataRowState.Detached))
                {
                    NET_MEDIA_RADIO_Entity radio = new NET_MEDIA_RADIO_Entity(e.m_Row);
                    bool listed = false;
                    foreach (SourcesListItem item in m_listView.Items)
                    {
                        if (item.SrcType == SourceType.Radio)
                        {
                            NET_MEDIA_RADIO_Entity itemData = new NET_MEDIA_RADIO_Entity(item.Data.Row);
                            if (radio.Id == itemData.Id)
                            {
                                item.Text = radio.Key_Name;
                                listed = true;
                            }
                        }
                    }
                    // A new radio (inserted, not listed yet) falls through to the rebuild that lists it.
                    return listed;
                }
            }
            return false;
        }

        /// <summary>
        /// For CHANGED events and attached ADD events on the mikes table, renames the first listed
        /// mike-type item with the same MikeId. It returns true whether or not a match was found,
        /// so no rebuild follows.
        /// </summary>
        private bool HandleNetMicAndNetStreamerChanges(SetDataEvent e)
        {
            if (e != null && e.m_Row.Table.TableName == Constants.ELLELIX_SRVT_MIKES.TableName)
            {
                if (e.m_Type == SetDataEventType.CHANGED ||
                    (e.m_Type == SetDataEventType.ADD && e.m_Row.RowState != DataRowState.Detached))
                {
                    ELLELIX_SRVT_MIKES_Entity netMike = new ELLELIX_SRVT_MIKES_Entity(e.m_Row);
                    foreach (SourcesListItem item in m_listView.Items)
                    {
                        if (item.SrcType == SourceType.NetMike || item.SrcType == SourceType.NetStreamer || item.SrcType == SourceType.SipMike)
                        {
                            ELLELIX_SRVT_MIKES_Entity itemData = new ELLELIX_SRVT_MIKES_Entity(item.Data.Row);
                            if (netMike.MikeId == itemData.MikeId)
                            {
                                item.Text = netMike.Name;
                                break;
                            }
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        // It searches for item by both id and type.
        // The type is needed because there are several sources types have the same Ids
        private void SetSelectedItem(decimal id, SourceType type, string subType)
        {
            bool wasFound = false;
            foreach (SourcesListItem item in m_listView.Items)
            {
                // The match also requires the sub type, which keeps generated views with equal ids
                // but different tags apart. If no item matches, SourceType None is published.
                if (item.Id == id && item.SrcType == type && item.SubType == subType)
                {
                    item.Selected = true;
                    wasFound = true;
                    break;
                }
            }
            if (!wasFound)
            {
                SetProvidedParsNoSelection();
            }
        }

        /// <summary>
        /// Matches on id and type only, ignoring the sub type. If no item matches, nothing is
        /// selected and nothing is published.
        /// </summary>
        private void SetSelectedItem(SourcesListItem selItem)
        {
            if (selItem == null) return;
            
            foreach (SourcesListItem item in m_listView.Items)
            {
                if (item.Id == selItem.Id && item.SrcType == selItem.SrcType)
                {
                    item.Selected = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Reports the first selected item in list order. When nothing is selected, the ref
        /// arguments keep the values the caller passed in, which SetData sets to -1, None and an
        /// empty sub type.
        /// </summary>
        private void GetSelectedItem(ref decimal id, ref SourceType type, ref string subType)
        {
            foreach (SourcesListItem item in m_listView.Items)
            {
                if (item.Selected)
                {
                    id = item.Id; 
                    type = item.SrcType;
                    subType = item.SubType;
                    break;
                }
            }
        }
    }
}
