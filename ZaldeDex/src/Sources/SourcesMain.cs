/*
 * A sources screen that pairs a source list (left panel) with a property pane for the selected
 * source (right panel). It builds one set of context links that the list's context menu shares.
 * Each link's enabled check depends on which control the focus detector reports as focused and on
 * the list selection. Context links are refreshed when the menu opens, when the list gains focus,
 * and when selection changes. Delete eligibility is counted over a cached list of changeable
 * items, which is dropped whenever the list view gains a child control. Genres are fetched once
 * per process on a thread-pool thread.
 */
using System;
using Wrapper;
using System.Windows.Forms;
using ZaldeDex.Common;
using Utils = ZaldeDex.Common.Utils;
using System.Collections.Generic;
using ZaldeDex.Sources.FileList;
using CommonUtils.Components;
using CommonUtils;
using ZaldeDex.Statistic;
using ZaldeDex.ContextLinks;
using System.Drawing;
using ZaldeDex.Properties;

namespace ZaldeDex.Sources
{
    public class SourcesMain : NetSpkBasicView
    {
        /// <summary>
        /// Holds the items matched by the last FillTempSourceList call. It is null when no cached
        /// result exists.
        /// </summary>
        private LinkedList<SourcesListItem> m_tempSourceList;
        /// <summary>
        /// Cache key for m_tempSourceList, built from the mask and the selection mode. It is -1
        /// before the first fill.
        /// </summary>
        private int m_tempListUpdateHash;
        private EllelixSplitContainer EllelixSplitContainer1;
        private SourcesProp sourcesProp1;
        private CommonUtils.Components.FocusDetector focusDetector1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private SourcesList sourcesList1;
        /// <summary>
        /// Static, so it is shared by every SourcesMain instance. Once it is non-null, LoadGenres
        /// does nothing.
        /// </summary>
        public static List<System.Collections.Generic.KeyValuePair<string, string>> Genres { get; set; }

        public SourcesMain()
        {
            m_tempSourceList = null;
            m_tempListUpdateHash = -1;

            // Must run before the lines below, because it creates sourcesList1, sourcesProp1,
            // focusDetector1 and contextMenuStrip1.
            InitializeComponent();
            AddChildView(sourcesList1);
            sourcesList1.AddChildView(sourcesProp1);
            sourcesList1.View.ContextMenuStrip = contextMenuStrip1;
            // The provided parameter SessionId is set to -1 between ProvidedUpdateBegin and
            // ProvidedUpdateEnd.
            ProvidedUpdateBegin();
            SetProvidedPar("SessionId", decimal.MinusOne);
            ProvidedUpdateEnd();
            this.ContextLinks.SetContextLinks += new WrapperVoidDel(SourcesMain_SetContextLinks);
            sourcesList1.View.ControlAdded += new System.Windows.Forms.ControlEventHandler(View_ControlCountChanged);
            sourcesList1.View.ControlAdded += new ControlEventHandler(View_ControlCountChanged);
            sourcesList1.SmallImageList = AdminMain.SourcesListSmallImages;
            sourcesList1.LargeImageList = AdminMain.SourcesListLargeImages;

            focusDetector1.FocusChanged += new CommonUtils.Components.FocusDetector.FocusDetectorEventHandler(focusDetector1_FocusChanged);
            // The list view is registered as a focus-detector slave, so focus changes on it reach
            // focusDetector1_FocusChanged.
            SlaveControl slCtrl = new SlaveControl();
            slCtrl.Slave = sourcesList1.View;
            focusDetector1.Slaves.Add(slCtrl);
            contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(contextMenuStrip1_Opening);
            StatisticsManager.Instance.Monitor.TrackFeature(Features.Control_Panel_Menu.Audio_Sources);
            // Runs LoadGenres on a thread-pool thread, so the constructor returns before the genre
            // request starts.
            System.Threading.ThreadPool.QueueUserWorkItem(LoadGenres);
        }

        /// <summary>
        /// Creates one list and assigns it to both TuneInApiHandler.Genres and Genres before
        /// calling GetGenres. Both statics therefore reference the same instance, and any later
        /// construction sees Genres as non-null and skips the load.
        /// </summary>
        private void LoadGenres(object obj)
        {
            if (Genres == null)
            {
                List<KeyValuePair<string, string>> genreList = new List<KeyValuePair<string, string>>();
                CommonUtils.Radio.TuneInApiHandler.Genres = genreList;
                Genres = genreList;
                new CommonUtils.Radio.TuneInApiHandler().GetGenres();
            }
        }

        /// <summary>
        /// Gives the list view focus and marks it as the detector's focused control before
        /// base.Init runs. The selection handler is attached only after base.Init returns, so
        /// selection changes raised during base initialisation do not call RefreshLinks.
        /// </summary>
        public override void Init()
        {
            sourcesList1.View.Focus();
            focusDetector1.Focused = sourcesList1.View;
            base.Init();
            sourcesList1.View.SelectedIndexChanged += new EventHandler(View_SelectedIndexChanged);
        }

        private void contextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            RefreshLinks();
        }

        private void focusDetector1_FocusChanged(object sender, FocusDetectorEventArgs fe)
        {
            // Refreshes only when focus moves onto the list view, not when it moves away.
            if (fe.focused == sourcesList1.View)
            {
                RefreshLinks();
            }
        }

        private void View_ControlCountChanged(object sender, ControlEventArgs e)
        {
            // Any control added to the list view invalidates the cache, so the next
            // FillTempSourceList call rebuilds it.
            m_tempSourceList = null;
        }

        /// <summary>
        /// Collects the changeable items whose SrcType shares at least one bit with mask, either
        /// from the selection or from all items, and returns how many there are. The key is the
        /// mask for selected-only and its negation otherwise. For example, mask 5 gives key 5 for
        /// the selection and -5 for all items. A cache hit returns the stored count without
        /// rescanning.
        /// </summary>
        private int FillTempSourceList(SourceType mask, bool selectedOnly)
        {
            // Cache! Cache!
            int controlHash = selectedOnly ? (int)mask : -(int)mask;

            if (m_tempSourceList != null && m_tempListUpdateHash == controlHash)
                return m_tempSourceList.Count;

            m_tempListUpdateHash = controlHash;
            m_tempSourceList = new LinkedList<SourcesListItem>();
            int s = 0;
            
            var items = selectedOnly ? (System.Collections.ICollection)sourcesList1.View.SelectedItems : 
                                       (System.Collections.ICollection)sourcesList1.View.Items;
            
            // Both collections are iterated as SourcesListItem, so every list item is expected to
            // be of that type.
            foreach (SourcesListItem item in items)
            {
                if ((item.SrcType & mask) > 0 && item.CanChange)
                {
                    s++;
                    m_tempSourceList.AddLast(item);
                }
            }
            return s;
        }

        private bool IsSomethingValidToBeDeleted()
        {
            // Zeroing the key forces a rebuild, because 0 cannot match the nonzero key of the mask
            // below. This matters because the cache is not otherwise cleared when the selection
            // changes.
            m_tempListUpdateHash = 0;   // force to update templist
            // The list is filled even when the view is unfocused, since the focus test comes
            // second in the && expression.
            return FillTempSourceList(SourceType.VirtualInput |
                                      SourceType.MP3PlayList |
                                      SourceType.Port |
                                      SourceType.Radio |
                                      SourceType.GenView |
                                      SourceType.Common |
                                      SourceType.NetMike |
                                      SourceType.NetStreamer |
                                      SourceType.SipMike |
                                      SourceType.Bridge, true) > 0 && focusDetector1.Focused == sourcesList1.View;
        }

        private bool IsSomethingValidToBeRenamed()
        {
            // Selection count is checked before SelectedItems[0] is read. The rename type set is
            // narrower than the delete set: NetMike, NetStreamer and SipMike cannot be renamed.
            return focusDetector1.Focused == sourcesList1.View && 
                sourcesList1.View.SelectedItems.Count == 1 &&
                (((sourcesList1.View.SelectedItems[0] as SourcesListItem).SrcType & 
                (SourceType.GenView | SourceType.VirtualInput | SourceType.MP3PlayList | SourceType.Port | SourceType.Radio | SourceType.Common | SourceType.Bridge)) > 0);
        }

        private bool IsOneOrMoreSourceSelectedAndSrcFocused()
        {
            return IsOneOrMoreSourceSelected() && focusDetector1.Focused == sourcesList1.View;
        }

        private bool IsOneOrMoreSourceSelected()
        {
            return sourcesList1.View.SelectedItems.Count > 0;
        }

        /// <summary>
        /// The create links are enabled only while the list view has focus. The generated-view link
        /// is added only when AdminMain.GeneratedPlaylistsEnabled is true. Delete, rename and
        /// create-session each use their own check method. Everything goes into one case with id 0,
        /// which is registered both as the view's link switch and for contextMenuStrip1's items.
        /// </summary>
        private void SourcesMain_SetContextLinks()
        {
            CommonUtils.ContextLinks.LinkBoolDelegate seeIfFocused = delegate()
            {
                return focusDetector1.Focused == sourcesList1.View;
            };

            CommonUtils.ContextLinks.ContextLinksCollection coll = new CommonUtils.ContextLinks.ContextLinksCollection();

            coll.Add(new CommonUtils.ContextLinks.LinkDef("SRCS_CREATE_PLAYLIST", Resources.context_create, new CommonUtils.ContextLinks.LinkVoidDelegate(sourcesList1.CreatePlaylist), seeIfFocused));
            coll.Add(new CommonUtils.ContextLinks.LinkDef("SRCS_CREATE_PORT", Resources.context_create, new CommonUtils.ContextLinks.LinkVoidDelegate(sourcesList1.CreatePort), seeIfFocused));
            coll.Add(new CommonUtils.ContextLinks.LinkDef("SRCS_CREATE_RADIO", Resources.context_create, new CommonUtils.ContextLinks.LinkVoidDelegate(sourcesList1.CreateRadio), seeIfFocused));

            if (AdminMain.GeneratedPlaylistsEnabled)
                coll.Add(new CommonUtils.ContextLinks.LinkDef("SRCS_CREATE_GEN_VIEW", Resources.context_create, new CommonUtils.ContextLinks.LinkVoidDelegate(sourcesList1.CreateGenView), seeIfFocused));

            coll.Add(new CommonUtils.ContextLinks.LinkDef("SRCS_CREATE_COMMON", Resources.context_create, new CommonUtils.ContextLinks.LinkVoidDelegate(sourcesList1.CreateCommon), seeIfFocused));
            coll.Add(new CommonUtils.ContextLinks.LinkDef("SRCS_DELETE_SOURCE", Resources.context_delete, new CommonUtils.ContextLinks.LinkVoidDelegate(sourcesList1.DeleteSelectedSources), new CommonUtils.ContextLinks.LinkBoolDelegate(IsSomethingValidToBeDeleted)));
            coll.Add(new CommonUtils.ContextLinks.LinkDef("SRCS_RENAME_SOURCE", Resources.context_rename, new CommonUtils.ContextLinks.LinkVoidDelegate(sourcesList1.RenameSelected), new CommonUtils.ContextLinks.LinkBoolDelegate(IsSomethingValidToBeRenamed)));

            coll.Add(new CommonUtils.ContextLinks.LinkDef("SRCS_CREATE_SESSION_USING_SRCS", Resources.context_create, new CommonUtils.ContextLinks.LinkVoidDelegate(sourcesList1.CreateSessionUsingSelectedSources), new CommonUtils.ContextLinks.LinkBoolDelegate(IsOneOrMoreSourceSelectedAndSrcFocused)));
            
            CommonUtils.ContextLinks.CaseDef[] ctx = new CommonUtils.ContextLinks.CaseDef[1] {
                new CommonUtils.ContextLinks.CaseDef(0, coll)};

            (this as IContexLinksView).AddLinksSwitch(ctx[0]);
            (this as IContexLinksView).AddLinksSwitch(contextMenuStrip1.Items, ctx);
        }

        private void RefreshLinks()
        {
            (this as IContexLinksView).SwitchLinks(0);
        }

        private void View_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Refreshes only when something is selected; deselection is handled by
            // sourcesList1_View_ItemSelectionChanged.
            if (sourcesList1.View.SelectedItems.Count > 0)
            {
                RefreshLinks();
            }
        }

        /// <summary>
        /// Returns null for a null control. If the control's grandparent is sourcesList1, it
        /// returns that list's background. Otherwise it returns the background of the nearest
        /// MP3PlayListProp ancestor, or null when there is none.
        /// </summary>
        private SkinnedBackground GetSkinnedBg(Control ctrl)
        {
            if (ctrl == null) return null;
            SkinnedBackground s = null;
            if (ctrl.Parent.Parent == sourcesList1) return sourcesList1.skinnedBackground1;
            MP3PlayListProp prnt = Utils.FindParent<MP3PlayListProp>(ctrl);
            if (prnt != null)
                return prnt.skinnedBackground1;
            else return s;
        }

        private void focusDetector1_FocusChanged_1(object sender, FocusDetectorEventArgs fe)
        {
        }

        /// <summary>
        /// Adds or removes the playlist pane's own list view and its file view's list as
        /// focus-detector slaves. The same pane must be passed when unhooking as when hooking.
        /// </summary>
        private void PlaylistToFocusDetector(bool hook, MP3PlayListProp mp3Prop)
        {
            if (hook)
            {
                focusDetector1.Slaves.Add(mp3Prop.listView1);
                focusDetector1.Slaves.Add(mp3Prop.cdriFileView1.listView);
            }
            else
            {
                focusDetector1.Slaves.Remove(mp3Prop.listView1);
                focusDetector1.Slaves.Remove(mp3Prop.cdriFileView1.listView);
            }
        }

        private void sourcesProp1_ControlAdded(object sender, ControlEventArgs e)
        {
            // An exact type comparison, so a control of a class derived from MP3PlayListProp is
            // not hooked.
            if (e.Control.GetType() == typeof(ZaldeDex.Sources.FileList.MP3PlayListProp))
                PlaylistToFocusDetector(true, e.Control as MP3PlayListProp);
        }

        private void sourcesProp1_ControlRemoved(object sender, ControlEventArgs e)
        {
            if (e.Control.GetType() == typeof(ZaldeDex.Sources.FileList.MP3PlayListProp))
                PlaylistToFocusDetector(false, e.Control as MP3PlayListProp);
        }

        private void sourcesList1_View_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // Refreshes on deselection only, because selections already refresh through
            // View_SelectedIndexChanged.
            if (!e.IsSelected) RefreshLinks();
        }
        private void sourcesList1_View_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // A double-click anywhere on the list starts a rename of the selection.
            sourcesList1.RenameSelected();
        }

        #region Component Designer generated code
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Docks a split container with the source list in the fixed left panel (minimum 288) and
        /// the property pane filling the right. It also wires the designer-attached handlers for
        /// list selection, double-click, pane child add and remove, and focus change.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SourcesMain));
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.EllelixSplitContainer1 = new ZaldeDex.Common.EllelixSplitContainer();
            this.sourcesList1 = new SourcesList();
            this.sourcesProp1 = new SourcesProp();
            this.focusDetector1 = new CommonUtils.Components.FocusDetector(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.EllelixSplitContainer1)).BeginInit();
            this.EllelixSplitContainer1.Panel1.SuspendLayout();
            this.EllelixSplitContainer1.Panel2.SuspendLayout();
            this.EllelixSplitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
            // 
            // EllelixSplitContainer1
            // 
            this.EllelixSplitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.EllelixSplitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.EllelixSplitContainer1.Location = new System.Drawing.Point(0, 0);
            this.EllelixSplitContainer1.Name = "EllelixSplitContainer1";
            this.EllelixSplitContainer1.Panel1.Controls.Add(this.sourcesList1);
            this.EllelixSplitContainer1.Panel1MinSize = 288;
            this.EllelixSplitContainer1.Panel2.Controls.Add(this.sourcesProp1);
            this.EllelixSplitContainer1.Size = new System.Drawing.Size(860, 730);
            this.EllelixSplitContainer1.SplitterDistance = 250;
            this.EllelixSplitContainer1.TabIndex = 0;
            // 
            // sourcesList1
            // 
            this.sourcesList1.AlwaysReload = false;
            this.sourcesList1.AutoScroll = true;
            this.sourcesList1.BackColor = System.Drawing.Color.White;
            this.sourcesList1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("sourcesList1.BackgroundImage")));
            this.sourcesList1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.sourcesList1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sourcesList1.Initializing = false;
            this.sourcesList1.LargeImageList = null;
            this.sourcesList1.Location = new System.Drawing.Point(0, 0);
            this.sourcesList1.m_GotoParameter = null;
            this.sourcesList1.m_Parameter = null;
            this.sourcesList1.Name = "sourcesList1";
            this.sourcesList1.ShowContextMenu = false;
            this.sourcesList1.Size = new System.Drawing.Size(250, 730);
            this.sourcesList1.SmallImageList = null;
            this.sourcesList1.TabIndex = 0;
            // 
            // sourcesList1.View
            // 
            this.sourcesList1.View.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sourcesList1.View.BackColor = System.Drawing.Color.White;
            this.sourcesList1.View.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.sourcesList1.View.HideSelection = false;
            this.sourcesList1.View.Location = new System.Drawing.Point(3, 32);
            this.sourcesList1.View.Name = "listView1";
            this.sourcesList1.View.Size = new System.Drawing.Size(244, 695);
            this.sourcesList1.View.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.sourcesList1.View.TabIndex = 0;
            this.sourcesList1.View.TileSize = new System.Drawing.Size(200, 34);
            this.sourcesList1.View.UseCompatibleStateImageBehavior = false;
            this.sourcesList1.View.View = System.Windows.Forms.View.Tile;
            this.sourcesList1.View.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.sourcesList1_View_ItemSelectionChanged);
            this.sourcesList1.View.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.sourcesList1_View_MouseDoubleClick);
            // 
            // sourcesProp1
            // 
            this.sourcesProp1.AlwaysReload = false;
            this.sourcesProp1.AutoScroll = true;
            this.sourcesProp1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sourcesProp1.Initializing = false;
            this.sourcesProp1.Location = new System.Drawing.Point(0, 0);
            this.sourcesProp1.m_GotoParameter = null;
            this.sourcesProp1.m_Parameter = null;
            this.sourcesProp1.Name = "sourcesProp1";
            this.sourcesProp1.Size = new System.Drawing.Size(606, 730);
            this.sourcesProp1.TabIndex = 0;
            this.sourcesProp1.ControlAdded += new System.Windows.Forms.ControlEventHandler(this.sourcesProp1_ControlAdded);
            this.sourcesProp1.ControlRemoved += new System.Windows.Forms.ControlEventHandler(this.sourcesProp1_ControlRemoved);
            // 
            // focusDetector1
            // 
            this.focusDetector1.Focused = null;
            this.focusDetector1.FocusedBackColor = System.Drawing.Color.Empty;
            this.focusDetector1.UnfocusedBackColor = System.Drawing.Color.Empty;
            this.focusDetector1.FocusChanged += new CommonUtils.Components.FocusDetector.FocusDetectorEventHandler(this.focusDetector1_FocusChanged_1);
            // 
            // SourcesMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.EllelixSplitContainer1);
            this.Name = "SourcesMain";
            this.Size = new System.Drawing.Size(860, 730);
            this.Tag = "SCRS_HW_DEVICE_SUMMARY";
            this.EllelixSplitContainer1.Panel1.ResumeLayout(false);
            this.EllelixSplitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.EllelixSplitContainer1)).EndInit();
            this.EllelixSplitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
