/*
 * Shows the sources of several database tables (hardware inputs, playlists, ports, radios,
 * generated views, common sources, SIP microphones and bridges) in one grouped list, filtered by a
 * combo box. Init registers the tables with the base view and loads the saved filter from XML. It
 * then builds an AssignSourcesList, which fills listView1, adds the filter entries and list
 * groups, and reapplies the chosen filter. Creating, deleting, renaming and session actions run
 * named DbXmlExecutor tasks, and their callbacks reselect the "all" filter and select the affected
 * item. The context menu enables its items only after an asynchronous read of the sessions, and
 * m_contextOpening blocks a second opening while the menu is open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using CommonUtils;
using CommonUtils.Components;
using Wrapper;
using NetSpkUtils;
using ZaldeDex.Common;
using ZaldeDex.Sessions;

namespace ZaldeDex.Sources
{
    /// <summary>
    /// User control built on DbBasicView that persists its filter and selected source in
    /// sourceList.xml, saving when it is disposed.
    /// </summary>
    [Description("Seznam zdroju.")]
    [System.ComponentModel.DesignerCategory("Component")]   //neumozni kopirovat komponentu v designeru
    public class SourcesList : DbBasicView
    {
        /// <summary>
        /// One entry of the filter combo: a SourceType, which may carry the Child flag, plus a sub
        /// type string. The combo shows its localized text, Init reuses that text as a group
        /// header, and the pair is what gets saved in SourceListCfg.
        /// </summary>
        private class FilterItem
        {
            /// <summary>
            /// Only readable from outside through SrcType; it is set once in Initialize.
            /// </summary>
            SourceType m_st;       //public ziskame pouze typ
            private string m_localizeKey;

            public SourceType SrcType { get { return m_st; } }
            /// <summary>
            /// Empty for every top-level filter and a GenTag name for a GenView child filter, so a
            /// saved filter matches only when both the type and this string are equal.
            /// </summary>
            public string SubType { get; private set; }

            /// <summary>
            /// A filter without a sub type stores String.Empty, which SaveConfiguration writes back
            /// and Init later compares against.
            /// </summary>
            public FilterItem(SourceType st, string localizeKey)
            {
                Initialize(st, String.Empty, localizeKey);
            }

            public FilterItem(SourceType st, string subType, string localizedKey)
            {
                Initialize(st, subType, localizedKey);
            }

            /// <summary>
            /// Shared by both constructors, so the three values are set in one place.
            /// </summary>
            private void Initialize(SourceType st, string subType, string localizedKey)
            {
                m_st = st;
                SubType = subType;
                m_localizeKey = localizedKey;
            }

            /// <summary>
            /// The combo displays this text, and Init uses the same text as the group header for
            /// the entry's type.
            /// </summary>
            public override string ToString()
            {
                return National.GetText(m_localizeKey);
            }
        }

        /// <summary>
        /// Resolved in the constructor from AdminMain.m_ConfigStorage. It is read by
        /// LoadConfiguration and written by SaveConfiguration.
        /// </summary>
        private string m_configurationPath = String.Empty;
        /// <summary>
        /// Created in Init. The combo handler and Init call SetType on it to refill the list for a
        /// filter.
        /// </summary>
        AssignSourcesList m_sourcesList;
        /// <summary>
        /// Stays false until Init has built the combo and chosen the saved filter. Until then
        /// comboBox1_SelectedIndexChanged ignores selection changes, so building the combo does not
        /// refill the list once per step.
        /// </summary>
        internal bool m_initDone;
        /// <summary>
        /// Filled either by LoadConfiguration or by the LoadCustomConfig event. SaveConfiguration
        /// updates it and writes it back.
        /// </summary>
        SourceListCfg m_Cfg;
        /// <summary>
        /// Set when the context menu starts its session read and cleared only by the Closed event.
        /// While it is true, further Opening events are cancelled.
        /// </summary>
        bool m_contextOpening;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel1;
        private CommonUtils.Components.ExtendedListView listView1;
        private System.Windows.Forms.ToolStripMenuItem createPlaylistToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem createVirtualInputToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteVirtualInputToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem renameToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem createSessionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addToSessionToolStripMenuItem;
        private System.Windows.Forms.ToolStripComboBox toolStripComboBox2;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.Label label1;
        public CommonUtils.SkinnedBackground skinnedBackground1;
        public System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
  
        /// <summary>
        /// Registers SourceListCfg as this view's custom configuration, builds the controls and
        /// resolves the path of "sourceList.xml". It hooks BeforeDispose so the filter is saved
        /// before the control goes away.
        /// </summary>
        public SourcesList()
        {
            AddCustomConfig(typeof(SourceListCfg), false);
            m_initDone = false;
            m_contextOpening = false;

            InitializeComponent();

            m_configurationPath = AdminMain.m_ConfigStorage.GetConfigFilePath("sourceList.xml");
            BeforeDispose += new Wrapper.WrapperVoidDel(SourcesList_BeforeDispose);
        }

        /// <summary>
        /// The base Init runs first. Every AddNeededPar call registers a table, with optional
        /// columns, row filter and sort order, and returns an id that AssignSourcesList uses to
        /// find that table's data.
        /// </summary>
        public override void Init()
        {
            base.Init();

            //radit pozor na poradi pridavanych parametru
            int hwSourcesParId = AddNeededPar(Constants.ELLELIX_SEST_HW_SOURCES.TableName, string.Empty, string.Empty);
            // Playlists, ports and common sources are read by pName, and radios by Key_Name.
            // Rename and the Create methods use the same name columns.
            int playListsParId = AddNeededPar(Constants.ELLELIX_SEST_PLAY_LISTS.TableName, string.Empty, "pName");
            int ports = AddNeededPar(Constants.ELLELIX_SRVT_PORTS.TableName, string.Empty, "pName");
            int radios = AddNeededPar(Constants.MEDIA_NET_SOURCE.TableName, string.Empty, "Key_Name");
            // Generated views are limited to the five GenTag types the filter knows and sorted by
            // type.
            int genViews = AddNeededPar(Constants.ELLELIX_SEST_GEN_VIEWS.TableName, string.Empty, "GenViewId,pName,GenTag_Type", "GenTag_Type='ARTIST' OR GenTag_Type='ALBUM' OR GenTag_Type='GENRE' OR GenTag_Type='MANUAL' OR GenTag_Type='DIR'", "GenTag_Type ASC");
           
            int common = AddNeededPar(Constants.ELLELIX_SRVT_COMMON_SRCS.TableName, string.Empty, string.Empty);
            // Bridges are rows of the speakers table whose DevType is 'BRIDGE'.
            int bridges = AddNeededPar(Constants.ELLELIX_SRVT_SPEAKERS.TableName, string.Empty, "pName,Flags_AUDIO_SOURCE", "DevType='BRIDGE'", "");
            int sipMikes = AddNeededPar(Constants.ELLELIX_SRVT_MIKES.TableName, string.Empty, string.Empty);

            // True only when the parent handed this view the string "SESSIONS" as its parameter.
            // Any other parameter, or none, gives false.
            bool parentIsPlayer = m_Parameter is string && (string)m_Parameter == "SESSIONS";

            // m_Cfg is passed to AssignSourcesList on the next statement, so the saved
            // configuration has to be loaded before it.
            LoadConfiguration();

            m_sourcesList = new AssignSourcesList(this, listView1, m_Cfg, 
                hwSourcesParId,  playListsParId, ports, radios, genViews, parentIsPlayer, common, sipMikes, bridges);
            AddAssign(m_sourcesList);

            // The order of these entries is the order of the combo and of the groups created
            // below.
            comboBox1.Items.Add(new FilterItem(SourceType.HWInput, "SRCS_ENUM_INPUT_HW"));
            comboBox1.Items.Add(new FilterItem(SourceType.MP3PlayList, "SRCS_ENUM_INPUT_MP3PLAYLIST"));
            comboBox1.Items.Add(new FilterItem(SourceType.Port, "SRCS_ENUM_INPUT_PORT"));
            comboBox1.Items.Add(new FilterItem(SourceType.Radio, "SRCS_ENUM_INPUT_RADIO"));
            comboBox1.Items.Add(new FilterItem(SourceType.Common, "SRCS_ENUM_INPUT_COMMON"));
            comboBox1.Items.Add(new FilterItem(SourceType.SipMike, "SRCS_ENUM_INPUT_SIPMIKE"));
            comboBox1.Items.Add(new FilterItem(SourceType.Bridge, "SRCS_ENUM_INPUT_BRIDGE"));
            // Generated-view filters exist only when AdminMain.GeneratedPlaylistsEnabled is set.
            // Each child entry combines the GenView and Child flags and names its GenTag as the
            // sub type.
            if(AdminMain.GeneratedPlaylistsEnabled)
            {
                comboBox1.Items.Add(new FilterItem(SourceType.GenView, "SRCS_ENUM_INPUT_GENVIEW"));
                comboBox1.Items.Add(new FilterItem((SourceType)(SourceType.GenView | SourceType.Child), FileList.GenTag.ALBUM.ToString(), "SRCS_ENUM_INPUT_GENVIEW_ALBUMS"));
                comboBox1.Items.Add(new FilterItem((SourceType)(SourceType.GenView | SourceType.Child), FileList.GenTag.ARTIST.ToString(), "SRCS_ENUM_INPUT_GENVIEW_ARTISTS"));
                comboBox1.Items.Add(new FilterItem((SourceType)(SourceType.GenView | SourceType.Child), FileList.GenTag.DIR.ToString(), "SRCS_ENUM_INPUT_GENVIEW_DIRS"));
                comboBox1.Items.Add(new FilterItem((SourceType)(SourceType.GenView | SourceType.Child), FileList.GenTag.GENRE.ToString(), "SRCS_ENUM_INPUT_GENVIEW_GENRES"));
                comboBox1.Items.Add(new FilterItem((SourceType)(SourceType.GenView | SourceType.Child), FileList.GenTag.MANUAL.ToString(), "SRCS_ENUM_INPUT_GENVIEW_MANUAL"));
            }
            // "All" is added last. ShowAllSources finds it by its type and selects it.
            FilterItem allFilter = new FilterItem(SourceType.All, "SRCS_ENUM_INPUT_ALL");
            comboBox1.Items.Add(allFilter);

            //vytvorr groups 
            foreach (FilterItem fi in comboBox1.Items)
            {
                // A group is made for every entry except "All" and the plain GenView entry. The
                // group key is the enum name of the entry's type, and the header is the entry's
                // localized text.
                if (fi.SrcType != SourceType.All && fi.SrcType != SourceType.GenView)
                {
                    string enumName = Enum.GetName(typeof(SourceType), fi.SrcType);
                    ((ListView)View).Groups.Add(enumName, fi.ToString());
                }
            }
            #region Create GenView child groups
            // The generated-view child groups are keyed by the GenTag name instead of an enum
            // name. They exist only under the same setting that adds their filters.
            if (AdminMain.GeneratedPlaylistsEnabled)
            {
            ((ListView)View).Groups.Add(FileList.GenTag.ALBUM.ToString(), National.GetText("SRCS_ENUM_INPUT_GENVIEW_ALBUMS"));
            ((ListView)View).Groups.Add(FileList.GenTag.ARTIST.ToString(), National.GetText("SRCS_ENUM_INPUT_GENVIEW_ARTISTS"));
            ((ListView)View).Groups.Add(FileList.GenTag.DIR.ToString(), National.GetText("SRCS_ENUM_INPUT_GENVIEW_DIRS"));
            ((ListView)View).Groups.Add(FileList.GenTag.GENRE.ToString(), National.GetText("SRCS_ENUM_INPUT_GENVIEW_GENRES"));
            ((ListView)View).Groups.Add(FileList.GenTag.MANUAL.ToString(), National.GetText("SRCS_ENUM_INPUT_GENVIEW_MANUAL"));
            }
            #endregion

            // Defaults to "All", then takes the first entry whose type and sub type both equal the
            // saved ones. For example, a saved GenView|Child with "ALBUM" picks the albums entry.
            // If generated playlists are now disabled, such a saved filter finds no entry and
            // "All" stays selected.
            comboBox1.SelectedItem = allFilter;
            foreach (FilterItem fi in comboBox1.Items)
            {
                if(fi.SrcType == m_Cfg.m_SelectedSourceType && fi.SubType == m_Cfg.m_SelectedSubType)
                {
                    comboBox1.SelectedItem = fi;
                    break;
                }
            }

            // Set only now, so the selection changes just made have not refilled the list through
            // the combo handler.
            m_initDone = true;
            // The list was filled in AddAssign, before its groups existed: it is filled again into
            // them, with the filter selected above ("All" on a first start, which has none saved).
            m_sourcesList.SetType(((FilterItem)comboBox1.SelectedItem).SrcType, ((FilterItem)comboBox1.SelectedItem).SubType);
        }

        #region File acces
        /// <summary>
        /// Reads the XML at m_configurationPath into m_Cfg.
        /// </summary>
        public void LoadConfiguration()
        {
            Serializer.Deserialize<SourceListCfg>(m_configurationPath, ref m_Cfg);
        }

        /// <summary>
        /// Hooked in the constructor to BeforeDispose, so the filter and the selected source are
        /// stored before the control is disposed.
        /// </summary>
        private void SourcesList_BeforeDispose()
        {
            SaveConfiguration();
        }

        /// <summary>
        /// SourceListCfg is used with "as" elsewhere, so it is a reference type: cfg is the same
        /// object as m_Cfg, and the assignments below change m_Cfg itself.
        /// </summary>
        public void SaveConfiguration()
        {
            SourceListCfg cfg = m_Cfg;

            // The id of the first selected source is stored only when something is selected. With
            // no selection, the previously saved id stays in the configuration.
            FilterItem fi = comboBox1.SelectedItem as FilterItem;
            if (listView1.SelectedItems != null && listView1.SelectedItems.Count > 0)
            {
                SourcesListItem si = listView1.SelectedItems[0] as SourcesListItem;
                cfg.m_SelectedSourceId = si.Id;
            }

            cfg.m_SelectedSourceType = fi.SrcType;
            cfg.m_SelectedSubType = fi.SubType;

            // The runtime type of m_Cfg is passed, so the file is written for the object's actual
            // type.
            Serializer.Serialize(m_Cfg.GetType(), m_configurationPath, m_Cfg);
        }
        #endregion
                
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ListView View
        {
            // Exposed as a plain ListView. Init casts it back to ListView to add groups.
            get { return listView1; }
        }

        /// <summary>
        /// Gets the comboBox which is used to filte set the filtering;
        /// </summary>
        public ComboBox ListFilterCombo
        {
            get { return comboBox1; }
        }

        #region View props

        [Description("The image collection of large images")]
        [Category("ListView")]
        public System.Windows.Forms.ImageList LargeImageList
        {
            get { return listView1.LargeImageList; }
            set { listView1.LargeImageList = value; }
        }

        [Description("The image collection of small images")]
        [Category("ListView")]
        public System.Windows.Forms.ImageList SmallImageList
        {
            get { return listView1.SmallImageList; }
            set { listView1.SmallImageList = value; }
        }

        [Browsable(true)]
        [Description("If true, context menu show when right click, else, nothing happends")]
        [Category("ListView")]
        [DefaultValue(true)]
        public bool ShowContextMenu
        {
            // DefaultValue only guides the designer. The auto-property itself starts out false,
            // and while it is false contextMenuStrip1_Opening cancels every opening.
            get;
            set;
        }
        #endregion

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Before Init finishes, m_sourcesList may not exist and the combo is still being
            // built, so the change is ignored. Afterwards every selection refills the list for
            // that type and sub type.
            if(m_initDone)
            {
                FilterItem fi = comboBox1.SelectedItem as FilterItem;
                m_sourcesList.SetType(fi.SrcType, fi.SubType);
            }
        }

        #region Delete sources
        /// <summary>
        /// Runs once on the first idle after a delete task finishes. It unsubscribes itself and
        /// selects the first remaining list item, if there is one.
        /// </summary>
        private void DelayedOnDeleteSelectedSourcesDone(object sender, EventArgs args)
        {
            Application.Idle -= DelayedOnDeleteSelectedSourcesDone;

            if (listView1.Items.Count > 0)
            {
                listView1.Items[0].Selected = true;
            }
        }

        /// <summary>
        /// Called by every delete task. Removing the handler before adding it keeps a single
        /// subscription, so several tasks finishing before the next idle still trigger only one
        /// reselection.
        /// </summary>
        private void OnDeleteSelectedSourcesDone(Wrapper.DbXmlTask task)
        {
            Application.Idle -= DelayedOnDeleteSelectedSourcesDone;
            Application.Idle += DelayedOnDeleteSelectedSourcesDone;
        }

        /// <summary>
        /// Sorts the selected items by type into arrays of row ids, using the first data column
        /// read as a decimal. It then starts one named task for each non-empty array. Types without
        /// a case, such as hardware inputs, are skipped, SIP and network microphones share one
        /// array, and bridges are unset rather than deleted.
        /// </summary>
        public void DeleteSelectedSources()
        {
            DbXmlArray virtInputArray = new DbXmlArray();
            DbXmlArray mp3ListsArray = new DbXmlArray();
            DbXmlArray portsArray = new DbXmlArray();
            DbXmlArray radioArray = new DbXmlArray();
            DbXmlArray genViewArray = new DbXmlArray();
            DbXmlArray commonArray = new DbXmlArray();
            DbXmlArray netMikeArray = new DbXmlArray();
            DbXmlArray netStreamerArray = new DbXmlArray();
            DbXmlArray speakersArray = new DbXmlArray();   //bridges

            foreach (SourcesListItem sli in listView1.SelectedItems)
            {
                SourceType st = sli.SrcType;

                switch (st)
                {
                    case SourceType.VirtualInput:
                        virtInputArray.Add((Decimal)sli.Data[0]);
                        break;
                    case SourceType.MP3PlayList:
                        mp3ListsArray.Add((Decimal)sli.Data[0]);
                        break;
                    case SourceType.Port:
                        portsArray.Add((Decimal)sli.Data[0]);
                        break;
                    case SourceType.Radio:
                        radioArray.Add((Decimal)sli.Data[0]);
                        break;
                    case SourceType.GenView:
                        genViewArray.Add((Decimal)sli.Data[0]);
                        break;
                    case SourceType.Common:
                        commonArray.Add((Decimal)sli.Data[0]);
                        break;
                    case SourceType.SipMike:
                        //mikrofon ve stavu LOGGED nebo TRANSMITTING nelze smazat
                        DataRow[] rows = (new DbAccessor()).GetTable("ELLELIX_SRVT_MIKES_INFO").Select(string.Format("MikeId={0}", (decimal)sli.Data[0]));
                        if (rows.Length > 0)
                        {
                            if (rows[0]["State"].ToString() == "LOGGED" || rows[0]["State"].ToString() == "TRANSMITTING")
                            {
                                NetSpkUtils.ErrorDialog ed = new NetSpkUtils.ErrorDialog(true, "COMMON_APP_NAME", "SIP_MIC_DELETE_HEADER", "SIP_MIC_DELETE_REMARKS", null, true);
                                ed.ShowDialog();
                                // This returns from the whole method, so no delete task starts at
                                // all, not even for items of other types already collected.
                                return;
                            }
                        }

                        netMikeArray.Add((Decimal)sli.Data[0]);
                        break;
                    case SourceType.NetMike:
                        netMikeArray.Add((decimal)sli.Data[0]);
                        break;
                    case SourceType.NetStreamer:
                        netStreamerArray.Add((Decimal)sli.Data[0]);
                        break;
                    case SourceType.Bridge:
                        speakersArray.Add((Decimal)sli.Data[0]);
                        break;
                }
            }

            // The tasks are independent calls, each with its own completion callback.
            if(virtInputArray.Length > 0)
            {
                DbXmlExecutor.Execute("DeleteVirtualInputArray", new DbXmlTaskDone(OnDeleteSelectedSourcesDone), virtInputArray);
            }

            if (mp3ListsArray.Length > 0)
            {
                DbXmlExecutor.Execute("DeletePlaylistsArray", new DbXmlTaskDone(OnDeleteSelectedSourcesDone), mp3ListsArray);
            }

            if (portsArray.Length > 0)
            {
                DbXmlExecutor.Execute("DeleteNetSpkPortsArray", new DbXmlTaskDone(OnDeleteSelectedSourcesDone), portsArray);
            }

            if (radioArray.Length > 0)
            {
                DbXmlExecutor.Execute("DeleteNetSpkRadiosArray", new DbXmlTaskDone(OnDeleteSelectedSourcesDone), radioArray);
            }

            if (genViewArray.Length > 0)
            {
                DbXmlExecutor.Execute("DeleteGenViewArray", new DbXmlTaskDone(OnDeleteSelectedSourcesDone), genViewArray);
            }

            if (commonArray.Length > 0)
            {
                DbXmlExecutor.Execute("DeleteCommonArray", new DbXmlTaskDone(OnDeleteSelectedSourcesDone), commonArray);
            }

            if (netMikeArray.Length > 0)
            {
                DbXmlExecutor.Execute("DeleteNetMikeArray", new DbXmlTaskDone(OnDeleteSelectedSourcesDone), netMikeArray);
            }

            if (netStreamerArray.Length > 0)
            {
                DbXmlExecutor.Execute("DeleteNetStreamerArray", new DbXmlTaskDone(OnDeleteSelectedSourcesDone), netStreamerArray);
            }

            if (speakersArray.Length > 0)
            {
                DbXmlExecutor.Execute("UnsetBridgeArray", new DbXmlTaskDone(OnDeleteSelectedSourcesDone), speakersArray);
            }
        }
        #endregion

        /// <summary>
        /// Vraci list vybranych položek
        /// </summary>
        /// <returns></returns>
        public LinkedList<SourcesListItem> GetSelectedByFilter(SourceType filter)
        {
            // The test is a bitwise AND, so the filter may combine flags. For example,
            // MP3PlayList|Radio returns every selected playlist and radio, in selection order. An
            // empty selection gives an empty list.
            ListView.SelectedListViewItemCollection selected = listView1.SelectedItems;
            LinkedList<SourcesListItem> list = new LinkedList<SourcesListItem>();

            foreach(SourcesListItem li in selected)
            {
                if((li.SrcType & filter) > 0)
                {
                    list.AddLast(li);
                }
            }

            return list;
        }

        /// <summary>
        /// Vraci pocet vybranych zezdroju, ktera jsou pripojena do session.
        /// </summary>
        /// <returns></returns>
        public int GetSessionAssociatedSelectedSources()
        {
            // Session membership is read from the image index. Items whose index lies in the first
            // half of LargeImageList count. For example, 10 images give half = 5, so indexes 0 to
            // 4 count. Without a large image list, or with an empty one, the result is 0.
            int count = 0;
            if (listView1.LargeImageList != null && listView1.LargeImageList.Images.Count > 0)
            {
                int half = listView1.LargeImageList.Images.Count / 2;
                foreach (SourcesListItem item in listView1.SelectedItems)
                {
                    if (item.ImageIndex < half)
                    {
                        ++count;
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// Selects the "all" filter, so that a new source shows in the list (the combo holds
        /// FilterItems, not SourceType values).
        /// </summary>
        private void ShowAllSources()
        {
            // Selecting the "All" entry raises the combo's change event, which refills the list
            // with every type once Init is done. If "All" is already selected, nothing is
            // refilled.
            foreach (FilterItem fi in comboBox1.Items)
            {
                if (fi.SrcType == SourceType.All)
                {
                    comboBox1.SelectedItem = fi;
                }
            }
        }

        /// <summary>
        /// GetFirstUsableCounteredName calls the delegate with a NEW_PLAYLIST-based name not yet
        /// present in the playlists' pName column. OnPlayListInsertEnd then shows and selects the
        /// new row.
        /// </summary>
        public void CreatePlaylist()
        {
            ShowAllSources();

            Common.Utils.GetFirstUsableCounteredName(Accessor, National.GetText("NEW_PLAYLIST"), Constants.ELLELIX_SEST_PLAY_LISTS.TableName, "pName",
                delegate(string newSrcName)
                    {
                            DbXmlExecutor.Execute("InsertPlayList", new DbXmlTaskDone(OnPlayListInsertEnd), newSrcName, false);
                    }
           );
        }

        private void createPlaylistToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreatePlaylist();
        }

        /// <summary>
        /// Same flow as CreatePlaylist, for generated views, with OnGenViewInsertEnd as the
        /// callback.
        /// </summary>
        public void CreateGenView()
        {
            ShowAllSources();

            Common.Utils.GetFirstUsableCounteredName(Accessor, National.GetText("NEW_GENPLAYLIST"), Constants.ELLELIX_SEST_GEN_VIEWS.TableName, "pName",
                delegate(string newSrcName)
                {
                    DbXmlExecutor.Execute("InsertGenView", new DbXmlTaskDone(OnGenViewInsertEnd), newSrcName);
                }
           );
        }

        /// <summary>
        /// Same flow for ports, checked against the ports' pName column.
        /// </summary>
        public void CreatePort()
        {
            ShowAllSources();

            Common.Utils.GetFirstUsableCounteredName(Accessor, National.GetText("NEW_PORT"), Constants.ELLELIX_SRVT_PORTS.TableName, "pName",
                delegate(string newSrcName)
                {
                    DbXmlExecutor.Execute("InsertNetSpkPort", new DbXmlTaskDone(OnPortInsertEnd), newSrcName);
                }
           );
        }

        /// <summary>
        /// Radios are named in Key_Name, so the free name is searched in that column.
        /// </summary>
        public void CreateRadio()
        {
            ShowAllSources();

            Common.Utils.GetFirstUsableCounteredName(Accessor, National.GetText("NEW_RADIO"), Constants.MEDIA_NET_SOURCE.TableName, "Key_Name",
                delegate(string newSrcName)
                {
                    DbXmlExecutor.Execute("InsertNetSpkRadio", new DbXmlTaskDone(OnRadioInsertEnd), newSrcName);
                }
           );
        }

        /// <summary>
        /// Same flow for virtual inputs, checked against the virtual-input table.
        /// </summary>
        public void CreateVirtualInput()
        {
            ShowAllSources();

            Common.Utils.GetFirstUsableCounteredName(Accessor, National.GetText("NEW_VIRTUAL_INPUT"), Constants.ELLELIX_SRVT_VIRTUAL_INPUTS.TableName, "pName", 
                delegate(string newSrcName)
                {
                    DbXmlExecutor.Execute("InsertVirtual", new DbXmlTaskDone(OnInserVirtualInsertEnd), newSrcName);
                }
           );
        }

        /// <summary>
        /// Same flow for common sources.
        /// </summary>
        public void CreateCommon()
        {
            ShowAllSources();

            Common.Utils.GetFirstUsableCounteredName(Accessor, National.GetText("NEW_COMMON"), Constants.ELLELIX_SRVT_COMMON_SRCS.TableName, "pName",
                delegate(string newSrcName)
                {
                    DbXmlExecutor.Execute("InsertCommon", new DbXmlTaskDone(OnCommonInsertEnd), newSrcName);
                }
           );
        }

        private void createVirtualInputToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateVirtualInput();
        }

        /// <summary>
        /// A null task ends the callback with nothing done. The new id is read from the task
        /// variable this insert returns, and "All" is selected again so the new row cannot be
        /// hidden by a filter chosen meanwhile.
        /// </summary>
        private void OnCommonInsertEnd(DbXmlTask task)
        {
            if(task == null)
                return;

            decimal id = (decimal)task.GetVar("InsertCommonRet_Id", true);
            ShowAllSources();
            // EnsureVisible is deferred through DelayedTaskControl with a delay of 100. If the new
            // row is not in the list when it runs, FindSourceItem returns null and nothing is
            // selected.
            DelayedTaskControl.RunDelayedTask(new DelayedTask(new RenameDelegate(EnsureVisible), this, id, SourceType.Common), 100);
        }

        /// <summary>
        /// Same steps as OnCommonInsertEnd, with the playlist id variable and type.
        /// </summary>
        private void OnPlayListInsertEnd(DbXmlTask task)
        {
            if (task == null)
                return;

            decimal id = (decimal)task.GetVar("InsertPlayListRet_Id", true);
            ShowAllSources();
            DelayedTaskControl.RunDelayedTask(new DelayedTask(new RenameDelegate(EnsureVisible), this, id, SourceType.MP3PlayList), 100);
        }

        /// <summary>
        /// The generated-view insert returns its id under "InsertGenView_RetID".
        /// </summary>
        private void OnGenViewInsertEnd(DbXmlTask task)
        {
            if (task == null)
                return;

            decimal id = (decimal)task.GetVar("InsertGenView_RetID", true);
            ShowAllSources();
            DelayedTaskControl.RunDelayedTask(new DelayedTask(new RenameDelegate(EnsureVisible), this, id, SourceType.GenView), 100);
        }

        /// <summary>
        /// Same steps for ports.
        /// </summary>
        private void OnPortInsertEnd(DbXmlTask task)
        {
            if (task == null)
                return;

            decimal id = (decimal)task.GetVar("InsertNetSpkPortRet_Id", true);
            ShowAllSources();
            DelayedTaskControl.RunDelayedTask(new DelayedTask(new RenameDelegate(EnsureVisible), this, id, SourceType.Port), 100);
        }

        /// <summary>
        /// Same steps for radios.
        /// </summary>
        private void OnRadioInsertEnd(DbXmlTask task)
        {
            if (task == null)
                return;

            decimal id = (decimal)task.GetVar("InsertRadioRet_Id", true);
            ShowAllSources();
            DelayedTaskControl.RunDelayedTask(new DelayedTask(new RenameDelegate(EnsureVisible), this, id, SourceType.Radio), 100);
        }

        /// <summary>
        /// Same steps for virtual inputs.
        /// </summary>
        private void OnInserVirtualInsertEnd(DbXmlTask task)
        {
            if(task == null)
                return;

            decimal id = (decimal)task.GetVar("InsertVirtualRet_Id", true);
            ShowAllSources();
            DelayedTaskControl.RunDelayedTask(new DelayedTask(new RenameDelegate(EnsureVisible), this, id, SourceType.VirtualInput), 100);
        }

        /// <summary>
        /// Signature of the EnsureVisible calls that the insert callbacks defer.
        /// </summary>
        private delegate void RenameDelegate(decimal id, SourceType st);

        /// <summary>
        /// Scrolls the list to the item with this id and type and selects it.
        /// </summary>
        private void EnsureVisible(decimal id, SourceType st)
        {
            SourcesListItem addedItem = FindSourceItem(id, st);
            
            if (addedItem != null)
            {                
                addedItem.ListView.EnsureVisible(addedItem.Index);
                addedItem.Selected = true;
            }            
        }

        /// <summary>
        /// Edits the name in place over the item's label. Items that cannot change their name are
        /// left alone.
        /// </summary>
        private void Rename(SourcesListItem sli)
        {
            if (sli == null)
                return;

            if (!sli.CanChangeName)
                return;            

            // Radios keep their name in Key_Name and every other type in pName, as in the Create
            // methods.
            string nameCol = "pName";
            if (sli.SrcType == SourceType.Radio)
            {
                nameCol = "Key_Name";
            }

            sli.ListView.EnsureVisible(sli.Index);

            Rectangle bounds = sli.GetBounds(ItemBoundsPortion.Label);
            string oldName = (string)sli.Data[nameCol];
            string newName = oldName;
            bool confirmed = TextEditDlg.GetTextFromUser(ref newName, sli.ListView.PointToScreen(bounds.Location), bounds.Size);
            // Cancelling the first edit, or getting no text back, leaves the row unchanged.
            if (!confirmed || newName == null)
                return;

            // The editor reopens for as long as the name is refused. Cancelling inside the loop
            // puts the old name back, which NameRefused always accepts because it is the row's own
            // name, so the loop ends and the old value is written again.
            while (NameRefused(newName, sli.Data.Row, sli.TableName, nameCol))
            {
                confirmed = TextEditDlg.GetTextFromUser(ref newName, sli.ListView.PointToScreen(bounds.Location), bounds.Size);
                newName = confirmed ? newName : oldName;
            }
            // The new name goes into the item's data row at the chosen column.
            sli.Data[nameCol] = (object)newName;            
        }

        /// <summary>
        /// The rule of a source's new name (the list's rename and the name field of SourcePropView): true, after
        /// the message, when another row of the table has the name and it is not the row's own. The row's first
        /// column serves as the id, so the duplicate check skips the row being renamed, e.g. "Id <> 12".
        /// </summary>
        internal static bool NameRefused(string newName, DataRow row, string table, string nameCol)
        {
            string idClause = string.Format("{0} <> {1}", row.Table.Columns[0].ColumnName, row[0]);
            // NameExists is asked first, with the id clause keeping the renamed row out. Even so,
            // keeping the row's current name is accepted, which is what lets Rename's cancel path
            // leave its loop.
            if (!Common.Utils.NameExists(newName, table, nameCol, idClause) || newName.Equals(row[nameCol]))
                return false;
            MessageBox.Show(string.Format(National.GetText("DLG_NAME_ALREADY_EXISTS"), newName));
            return true;
        }

        public void RenameSelected()
        {
            // Renaming works only with exactly one selected item. No selection, or several, does
            // nothing.
            if (listView1.SelectedItems.Count != 1)
                return;

            Rename(listView1.SelectedItems[0] as SourcesListItem);
        }

        private void renameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RenameSelected();
        }

        private void deleteSourceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DeleteSelectedSources();
        }

        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            // Cancels while an earlier opening is still active or when ShowContextMenu is false.
            if (m_contextOpening || !ShowContextMenu)
            {
                e.Cancel = true;
                return;
            }

            m_contextOpening = true;
            e.Cancel = false;

            // The menu opens at once, while the session ids and names load asynchronously.
            // OnReadSessionsDone fills the session combo and enables the items once the data
            // arrives.
            Accessor.Begin(OnReadSessionsDone);
            Accessor.ReadColumns(Constants.ELLELIX_SEST_SESSIONS.TableName, Constants.ELLELIX_SEST_SESSIONS.SessionId.ColumnName + "," + Constants.ELLELIX_SEST_SESSIONS.pName.ColumnName);
            Accessor.End();
        }

        /// <summary>
        /// Linear search over all list items. Items of different types come from different tables,
        /// so both the id and the type must match. Returns null when no item matches.
        /// </summary>
        private SourcesListItem FindSourceItem(decimal id, SourceType type)
        {
            foreach (SourcesListItem item in listView1.Items)
            {
                if (item.Id == id && item.SrcType == type)
                    return item;
            }

            return null;
        }

        private void createSessionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateSessionUsingSelectedSources();
        }

        public void CreateSessionUsingSelectedSources()
        {
            // With no selection, no name is looked up and no task starts.
            if (listView1.SelectedItems.Count <= 0)
            {
                return;
            }

            // The array holds the list items themselves, not their ids.
            DbXmlArray srcsArr = new DbXmlArray(listView1.SelectedItems.Count);
            foreach (SourcesListItem item in listView1.SelectedItems)
            {
                srcsArr.Add(item);
            }

            Common.Utils.GetFirstUsableCounteredName(
                Accessor,
                National.GetText("NEW_SESSION"),
                Constants.ELLELIX_SEST_SESSIONS.TableName,
                Constants.ELLELIX_SEST_SESSIONS.pName.ColumnName,
                delegate(string newSessionName)
                {
                    // Runs without a completion callback, so the list gets no selection or refresh
                    // from here.
                    DbXmlExecutor.Execute(
                        "CreateSessionUsingSources",
                        null,
                        newSessionName,
                        srcsArr,
                        AdminMain.m_localSettings.m_listeningInHwId,
                        false,
                        500
                        );
                }
           );
        }

        /// <summary>
        /// A missing table or a null row array ends it before the menu items are updated.
        /// </summary>
        private void OnReadSessionsDone()
        {
            DbDataTable session = Accessor.GetTable(Constants.ELLELIX_SEST_SESSIONS.TableName);
            if (session == null)
                return;

            DataRow[] rows = session.Select();
            if (rows == null)
                return;

            // The session combo is replaced only when sessions exist. With zero rows, the entries
            // from an earlier opening stay.
            if (rows.Length > 0)
            {
                toolStripComboBox2.Items.Clear();

                foreach (DataRow row in rows)
                {
                    ContextMenuSessionItem csi = new ContextMenuSessionItem(row);

                    toolStripComboBox2.Items.Add(csi);
                }
            }

            UpdateContextMenuItemsAvailability();
            // The guard stays set until contextMenuStrip1_Closed clears it.
            m_contextOpening = true;                
        }

        /// <summary>
        /// Starts by disabling every menu item, then enables them again by rule. Creating a
        /// playlist, virtual input or session is always on. Adding to a session needs at least one
        /// listed session, and any session action needs a selection.
        /// </summary>
        private void UpdateContextMenuItemsAvailability()
        {
            foreach (ToolStripItem item in contextMenuStrip1.Items)
            {
                item.Enabled = false;
            }

            createPlaylistToolStripMenuItem.Enabled = true;
            createVirtualInputToolStripMenuItem.Enabled = true;
            createSessionToolStripMenuItem.Enabled = true;

            if (toolStripComboBox2.Items.Count > 0)
                addToSessionToolStripMenuItem.Enabled = true;

            switch (listView1.SelectedItems.Count)
            {
                case 0:
                    {
                        createSessionToolStripMenuItem.Enabled = false;
                        addToSessionToolStripMenuItem.Enabled = false;
                    }
                    break;
                // With a single item, rename and delete are offered only for playlists, virtual
                // inputs, ports and radios.
                case 1:
                    if (((SourcesListItem)listView1.SelectedItems[0]).SrcType == SourceType.MP3PlayList ||
                        ((SourcesListItem)listView1.SelectedItems[0]).SrcType == SourceType.VirtualInput ||
                        ((SourcesListItem)listView1.SelectedItems[0]).SrcType == SourceType.Port ||
                        ((SourcesListItem)listView1.SelectedItems[0]).SrcType == SourceType.Radio)
                    {
                        renameToolStripMenuItem.Enabled = true;
                        deleteVirtualInputToolStripMenuItem.Enabled = true;
                    }
                    break;
                // With several items, delete is offered without checking types, and rename stays
                // disabled.
                default:
                    deleteVirtualInputToolStripMenuItem.Enabled = true;
                    break;
            }
        }

        public void InsertSelectedToSession(decimal sessionId)
        {
            // -1 stands for no session, as returned by the parameterless overload.
            if (sessionId == -1)
                return;

            switch (listView1.SelectedItems.Count)
            {               
                case 0:
                    break;
                // One item is sent alone with InsertSourceToSession. Several items are sent
                // together as an array with InsertSourcesToSession. Both report to OnDbInsert.
                case 1:
                    {
                        SourcesListItem item = listView1.SelectedItems[0] as SourcesListItem;
                        DbXmlExecutor.Execute("InsertSourceToSession", OnDbInsert, sessionId, item, false);
                    }
                    break;
                default:
                    {
                        if (listView1.SelectedItems.Count > 0)
                        {
                            DbXmlArray srcsArr = new DbXmlArray(listView1.SelectedItems.Count);
                            foreach (SourcesListItem item in listView1.SelectedItems)
                            {
                                srcsArr.Add(item);
                            }

                            DbXmlExecutor.Execute("InsertSourcesToSession", OnDbInsert, sessionId, srcsArr, false);
                        }
                    }
                    break;
            }

            
        }

        /// <summary>
        /// Called after either session insert task finishes.
        /// </summary>
        private void OnDbInsert(DbXmlTask task)
        {
            DbMain.CheckSaved(false, false, null);
        }

        public void InsertSelectedToSession()
        {
            decimal sessionId;
            // The session id comes from the parent view's provided SessionId parameter. Without
            // one it becomes -1, and the overload then does nothing.
            decimal? parId = (decimal?)GetProvidedParFromParent(Constants.ELLELIX_SEST_SESSIONS.SessionId.ColumnName);
            sessionId = parId ?? -1;

            InsertSelectedToSession(sessionId);
        }
        private void toolStripComboBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The sources go to the session picked in the combo; clearing the combo picks none.
            ContextMenuSessionItem csi = toolStripComboBox2.SelectedItem as ContextMenuSessionItem;
            if (csi != null)
                InsertSelectedToSession((decimal)csi.Dr[Constants.ELLELIX_SEST_SESSIONS.SessionId.ColumnName]);
        }

        /// <summary>
        /// Clears the guard so the next right-click can start a new session read.
        /// </summary>
        private void contextMenuStrip1_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            m_contextOpening = false;
        }

        /// <summary>
        /// Replaces m_Cfg with the stored item. An item of another type leaves m_Cfg null.
        /// </summary>
        private void SourcesList_LoadCustomConfig(DbCustomItem CustomItem)
        {
            m_Cfg = CustomItem as SourceListCfg;
        }

        private void SourcesList_SaveCustomConfig(DbCustomItem CustomItem)
        {
        }

        /// <summary>
        /// Disposes the designer container, then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The filter combo is a drop-down list, so only FilterItems can be
        /// chosen. The list shows sorted tiles and keeps its selection visible without focus. The
        /// context menu's Opening and Closed events drive the session read and its guard.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SourcesList));
            this.panel1 = new System.Windows.Forms.Panel();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.listView1 = new CommonUtils.Components.ExtendedListView();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.createPlaylistToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.createVirtualInputToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteVirtualInputToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.renameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.createSessionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addToSessionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripComboBox2 = new System.Windows.Forms.ToolStripComboBox();
            this.skinnedBackground1 = new CommonUtils.SkinnedBackground();
            this.panel1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.comboBox1);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.listView1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(286, 429);
            this.panel1.TabIndex = 1;
            // 
            // comboBox1
            // 
            this.comboBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new System.Drawing.Point(88, 4);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(194, 21);
            this.comboBox1.TabIndex = 1;
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.label1.Location = new System.Drawing.Point(7, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(35, 13);
            this.label1.TabIndex = 2;
            this.label1.Tag = "TREE_SOURCES";
            this.label1.Text = "label1";
            // 
            // listView1
            // 
            this.listView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.listView1.BackColor = System.Drawing.Color.White;
            this.listView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listView1.HideSelection = false;
            this.listView1.Location = new System.Drawing.Point(3, 32);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(280, 394);
            this.listView1.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listView1.TabIndex = 0;
            this.listView1.TileSize = new System.Drawing.Size(200, 34);
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Tile;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.createPlaylistToolStripMenuItem,
            this.createVirtualInputToolStripMenuItem,
            this.deleteVirtualInputToolStripMenuItem,
            this.renameToolStripMenuItem,
            this.createSessionToolStripMenuItem,
            this.addToSessionToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(174, 136);
            this.contextMenuStrip1.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.contextMenuStrip1_Closed);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // createPlaylistToolStripMenuItem
            // 
            this.createPlaylistToolStripMenuItem.Name = "createPlaylistToolStripMenuItem";
            this.createPlaylistToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.createPlaylistToolStripMenuItem.Tag = "SRCS_CREATE_PLAYLIST";
            this.createPlaylistToolStripMenuItem.Text = "create playlist";
            this.createPlaylistToolStripMenuItem.Click += new System.EventHandler(this.createPlaylistToolStripMenuItem_Click);
            // 
            // createVirtualInputToolStripMenuItem
            // 
            this.createVirtualInputToolStripMenuItem.Name = "createVirtualInputToolStripMenuItem";
            this.createVirtualInputToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.createVirtualInputToolStripMenuItem.Tag = "SRCS_CREATE_VIRTUAL_INPUT";
            this.createVirtualInputToolStripMenuItem.Text = "create virtual input";
            this.createVirtualInputToolStripMenuItem.Click += new System.EventHandler(this.createVirtualInputToolStripMenuItem_Click);
            // 
            // deleteVirtualInputToolStripMenuItem
            // 
            this.deleteVirtualInputToolStripMenuItem.Name = "deleteVirtualInputToolStripMenuItem";
            this.deleteVirtualInputToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.deleteVirtualInputToolStripMenuItem.Tag = "SRCS_DELETE_SOURCE";
            this.deleteVirtualInputToolStripMenuItem.Text = "delete";
            this.deleteVirtualInputToolStripMenuItem.Click += new System.EventHandler(this.deleteSourceToolStripMenuItem_Click);
            // 
            // renameToolStripMenuItem
            // 
            this.renameToolStripMenuItem.Name = "renameToolStripMenuItem";
            this.renameToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.renameToolStripMenuItem.Tag = "SRCS_RENAME_SOURCE";
            this.renameToolStripMenuItem.Text = "rename";
            this.renameToolStripMenuItem.Click += new System.EventHandler(this.renameToolStripMenuItem_Click);
            // 
            // createSessionToolStripMenuItem
            // 
            this.createSessionToolStripMenuItem.Name = "createSessionToolStripMenuItem";
            this.createSessionToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.createSessionToolStripMenuItem.Tag = "SRCS_CREATE_SESSION_USING_SRCS";
            this.createSessionToolStripMenuItem.Text = "create session";
            this.createSessionToolStripMenuItem.Click += new System.EventHandler(this.createSessionToolStripMenuItem_Click);
            // 
            // addToSessionToolStripMenuItem
            // 
            this.addToSessionToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripComboBox2});
            this.addToSessionToolStripMenuItem.Name = "addToSessionToolStripMenuItem";
            this.addToSessionToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.addToSessionToolStripMenuItem.Text = "add to session...";
            // 
            // toolStripComboBox2
            // 
            this.toolStripComboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.toolStripComboBox2.Name = "toolStripComboBox2";
            this.toolStripComboBox2.Size = new System.Drawing.Size(250, 23);
            this.toolStripComboBox2.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBox2_SelectedIndexChanged);
            // 
            // skinnedBackground1
            // 
            this.skinnedBackground1.Bottom = 4;
            this.skinnedBackground1.DoomedControl = this;
            this.skinnedBackground1.FillLayout = default(CommonUtils.SkinnedBackground.FillType);
            this.skinnedBackground1.Left = 4;
            this.skinnedBackground1.Right = 4;
            this.skinnedBackground1.SourceImage = global::ZaldeDex.Properties.Resources.groupbox1;
            this.skinnedBackground1.Stripes = new System.Drawing.Rectangle(4, 30, 4, 4);
            this.skinnedBackground1.Top = 30;
            // 
            // SourcesList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.Controls.Add(this.panel1);
            this.DoubleBuffered = true;
            this.Name = "SourcesList";
            this.Size = new System.Drawing.Size(286, 429);
            this.LoadCustomConfig += new Wrapper.DbBasicView.DbCustomConfigEvent(this.SourcesList_LoadCustomConfig);
            this.SaveCustomConfig += new Wrapper.DbBasicView.DbCustomConfigEvent(this.SourcesList_SaveCustomConfig);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }        
}
