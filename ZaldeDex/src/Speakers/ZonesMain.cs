/*
 * Shows zones as a tree of nested speaker groups next to a list of speakers, and lets the user
 * create, rename, delete and nest zones, assign speakers to them and add them to sessions. Init
 * binds the tree to the group table, puts a dummy "all speakers" node first, and feeds the speaker
 * list from three needed parameters, one of them filtered by the provided GroupId. Selecting a
 * tree node publishes GroupId and GroupName, and that drives the list. Database changes run as
 * DbXmlExecutor tasks, whose completion callbacks end tree updates, reload data or select a new
 * node. The control focused in focusDetector1 decides which context links are enabled and which
 * control an action works on.
 */
using System;
using System.Collections.Generic;
using Wrapper;
using CommonUtils;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using CommonAppAPI;
using ZaldeDex.Common;
using Utils = ZaldeDex.Common.Utils;
using ZaldeDex.ContextLinks;
using CommonUtils.ContextLinks;

namespace ZaldeDex.Speakers
{
	public partial class ZonesMain : NetSpkMainView
	{
        /// <summary>
        /// Config type registered through AddCustomConfig. It adds nothing to DbAssignTreeViewCfg,
        /// but having its own type lets the load and save handlers cast the stored item to it.
        /// </summary>
        public class ZonesCfg : DbAssignTreeViewCfg
        {
            public ZonesCfg()
            {
            }
        }

        /// <summary>
        /// Binds treeView1 to the group table. It is created in Init, so members that use it depend
        /// on Init having run.
        /// </summary>
        DbAssignTreeView<TreeView> m_ddTreeView = null;
        /// <summary>
        /// Holds whatever item the custom-config load or save handler last received. Init passes
        /// its value at that moment to the tree assign, so it is null if no config was loaded
        /// before Init.
        /// </summary>
        ZonesCfg m_cfg = null;
        /// <summary>
        /// Fills speakersList1 from the three needed parameters registered in Init; the checkbox
        /// handler asks it to update.
        /// </summary>
        AssignSpeakers m_filedSpks;
        /// <summary>
        /// Index returned by AddNeededPar for the full speaker table. GetDataRow uses it to find
        /// speaker rows by SpeakerId.
        /// </summary>
        int m_allSpks;
        /// <summary>
        /// Index of the detected-speakers parameter; it is only passed on to AssignSpeakers.
        /// </summary>
        int m_detectedSpks;


        /// <summary>
        /// Copy of the list selection taken by PushSelection during a drop and cleared by
        /// PopSelection. AssignSelectedSpeakersToGroup falls back to it when the list itself has
        /// nothing selected.
        /// </summary>
        Speaker[] selectedItemsStorage = null;

        public ZonesMain()
        {
            // Must run first, because every following line touches controls that it creates.
            InitializeComponent();
            // Hooks events on inner controls of speakersList1, which exist only after
            // InitializeComponent.
            InitializeAditionalComponents();
            
            // Image lists for TreeView and ListView
            speakersList1.SmallImageList = AdminMain.SpeakersListSmallImages;
            // The tree and the list share the small image list, so the same icons appear in both.
            speakersList1.LargeImageList = AdminMain.SpeakersListLargeImages;
            treeView1.ImageList = AdminMain.SpeakersListSmallImages;

            // Adding custom configuration
            AddCustomConfig(typeof(ZonesCfg), false);

            // Placeholder until Init replaces it with the real parameter index.
            m_allSpks = 0;
            AddChildView(speakersList1);

            // Starts the list in large-icon view, overriding the List view set in the designer.
            speakersList1.listView1.View = View.LargeIcon;
        }

        /// <summary>
        /// Events on controls nested inside speakersList1 are wired here rather than in the
        /// designer code.
        /// </summary>
        void InitializeAditionalComponents()
        {
            speakersList1.View.MouseDoubleClick += new MouseEventHandler(View_MouseDoubleClick);
            speakersList1.View.SelectedIndexChanged += new EventHandler(View_SelectedIndexChanged);
            // Added in order to not have to call this method from other classes
            speakersList1.checkBox1.CheckedChanged += new EventHandler(checkBox1_CheckedChanged);
        }

        /// <summary>
        /// Updates the list of speakers.
        /// </summary>
        void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            // Depends on Init having created m_filedSpks.
            m_filedSpks.Update();
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
		public override void Init()
		{
			// Base initialisation runs before any assigns or parameters are added.
			base.Init();

            // Creating assign for speaker groups
            DbAssignTreeView<TreeView>.RelationBuilder speakerGroups = 
                new DbAssignTreeView<TreeView>.RelationBuilder(1);
            // ELLELIX_SRVT_GROUPS refers to itself: ParentGroupId points at GroupId, which gives the
            // nested zones. Node text comes from pName.
            speakerGroups.AddRelation(
                "SpkGroups",
                "ELLELIX_SRVT_GROUPS",
                new DbAssignColumn("GroupId", typeof(Decimal)),
                new DbAssignColumn("ParentGroupId", typeof(Decimal)),
                "ELLELIX_SRVT_GROUPS",
                new DbAssignColumn("GroupId", typeof(Decimal)),
                "",
                null,
                new DbAssignTreeView<TreeView>.NodeNameFormat(
                    "{0}", new string[] { "Node.pName" }
                )
            );

            // The config passed here is whatever m_cfg holds when Init runs.
            m_ddTreeView = new
                DbAssignTreeView<TreeView>(
                this,
                    treeView1,
                    speakerGroups,
                m_cfg,
                    true
                );

            // Dummy node that is not bound to a row. Its Tag of true is the marker that
            // GetSelectedTreeNodeId, Rename and IsAllSpeakersNodeSelected all check.
            DbAssignTreeView<TreeView>.DbAssignTreeNode rootNode = m_ddTreeView.CreateDummyNode(
                "SpkGroups",
                National.GetText("SPKS_LIST_GROUPFILTER_ALL")
                );
            rootNode.Tag = true;
            // AddFirst puts the dummy node ahead of the nodes built from data.
            m_ddTreeView.NonRelatedNodes.AddFirst(rootNode);

            // A hook is needed to keep the node listing sorted
            m_ddTreeView.AfterSetData += new DbAssignTreeView<TreeView>.SetDataEventHandler(m_ddTreeView_AfterSetData);

            // Registers the tree assign with this view so that it takes part in data loading.
            AddAssign(m_ddTreeView);
            
            // Publishes GroupId -1 inside a begin/end pair, the same id GetSelectedTreeNodeId
            // reports for the all-speakers node, so the first load matches that node.
            ProvidedUpdateBegin();
            SetProvidedPar("GroupId", Decimal.MinusOne);
            ProvidedUpdateEnd();
          
            // Keeps the "no zones" overlay in step with the number of nodes in the tree.
            m_ddTreeView.NodeCountChanged += new DbAssignTreeView<TreeView>.DbAssignTreeViewNodesCountChanged(this.extendedTreeview_NodeCountChanged);


            // Creating speakers assign
            m_allSpks = speakersList1.AddNeededPar("ELLELIX_SRVT_SPEAKERS");

            // Creating recognized speakers assign
            m_detectedSpks = speakersList1.AddNeededPar(
                "ELLELIX_SRVT_DETECTED_SPEAKERS");

            // Creating file assignation
            int fileAssign = speakersList1.AddNeededPar(
                "ELLELIX_SRVT_GROUPS_RECS",
                "",
                "RecId,GroupId,SpeakerId",
                "GroupId=Par(GroupId)");


            // Assign for the list, built from the full, detected and per-group speaker parameters,
            // with the FILLED view filter.
            m_filedSpks = new
                AssignSpeakers(
                speakersList1,
                speakersList1,
                m_allSpks,
                m_detectedSpks,
                fileAssign,
                AssignSpeakers.ViewFilter.SPKS_ENUM_VIEWFILTER_FILLED);

            // Shows or hides the empty-zone overlay whenever the list item count changes.
            m_filedSpks.CountChanged += new AssignSpeakers.SpeakerListItemsCountChangedHandler(this.speakerList_CountChanged);
            speakersList1.AddAssign(m_filedSpks);
            // The filter is fixed to FILLED, the same filter given to the assign, and the user may
            // not change it.
            speakersList1.Settings.AllowFilterChange = false;
            speakersList1.Settings.Filter = AssignSpeakers.ViewFilter.SPKS_ENUM_VIEWFILTER_FILLED;
            // Requests the SessionId and pName columns of the session table, with
            // OnReadSessionsDone as the completion callback.
            Accessor.Begin(new WrapperVoidDel(OnReadSessionsDone));
            Accessor.ReadColumns("ELLELIX_SEST_SESSIONS", "SessionId,pName");
            Accessor.End();

            // Builds the context links once the assigns exist, since their predicates read the
            // tree and list state.
            this.UpdateLinks();
            this.UpdateLinkTexts();

		}

        /// <summary>
        /// TreeView.Sort reorders nodes by text. The selected node is saved first and set again
        /// after sorting, so the current zone stays selected.
        /// </summary>
        void SortASCAplhanum()
        {                      
            TreeNode selNode = treeView1.SelectedNode;
            treeView1.Sort();
            treeView1.SelectedNode = selNode;
        }

        /// <summary>
        /// Runs after every data load into the tree, so nodes loaded from the database also appear
        /// sorted.
        /// </summary>
        void m_ddTreeView_AfterSetData(object sender, ref DbAssignTreeView<TreeView>.SetDataEventArgs e)
        {
            SortASCAplhanum();
        }

        /// <summary>
        /// An empty list gets an overlay whose link can select a node in the tree; any other count
        /// removes the overlay.
        /// </summary>
        void speakerList_CountChanged(SpeakersList speakerList)
        {
            if (speakerList.View.Items.Count == 0)
            {
                OverlayPanel.Create<OverlayPanel>(
                    speakerList.View,
                    CommonUtils.National.GetText("OVERLAY_ZONES_EMPTY_ZONE"),
                    SelectAllSpeakersNode
                );
            }
            else
            {
                OverlayPanel.Hide(speakerList.View);
            }
        }

        /// <summary>
        /// Reacts only to the link text "selectAllSpeakersZone", and only if the tree has nodes; it
        /// then selects the first root node.
        /// </summary>
        void SelectAllSpeakersNode(object sender, OverlayPanel.OverlayPanelEventArgs args)
        {
            String s = args.linkText;
            if (s == "selectAllSpeakersZone" && treeView1.Nodes.Count > 0)
            {
                treeView1.SelectedNode = treeView1.Nodes[0];
            }
        }

        /// <summary>
        /// An empty tree gets an overlay; clicking it creates a root zone and hides the overlay,
        /// whatever link was clicked.
        /// </summary>
        void extendedTreeview_NodeCountChanged(TreeView treeView)
        {
            if (treeView.Nodes.Count == 0)
            {
                OverlayPanel.Create<OverlayPanel>(
                    treeView,
                    "No zone are created, click to create root zone.",
                    (sender, args) =>
                    {
                        CreateRootGroup();
                        OverlayPanel.Hide(this.treeView1);
                    }
                );
            }
            else
            {
                OverlayPanel.Hide(treeView);
            }
        }

        /// <summary>
        /// Goes back to link case 0, the only case set up in ZonesMain_SetContextLinks, and then
        /// recomputes which links are enabled and what they say.
        /// </summary>
        void RefreshLinks ()
        {
            this.SwitchLinks(0);
            this.UpdateLinks();
            this.UpdateLinkTexts();
        }

        void View_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshLinks();
        }

        // Updating pages with selection in group boxes
        void groupBoxes_SelectionChanged(object sender, TreeViewEventArgs e)
		{
            // GetSelectedTreeNodeId is true only for group nodes and the all-speakers node, which
            // gives -1. For other nodes GroupId and GroupName are left as they were, but the links
            // are still refreshed.
            decimal id;
            if (GetSelectedTreeNodeId(out id))
            {
                ProvidedUpdateBegin();
                SetProvidedPar("GroupId", id);
                SetProvidedPar("GroupName", treeView1.SelectedNode.Text);
                ProvidedUpdateEnd();
            }
            RefreshLinks();
		}

        /// <summary>
        /// Re-evaluates both overlays from the current counts; it is called when the view gets a
        /// parent.
        /// </summary>
        void UpdateOverlayPanels()
        {
            speakerList_CountChanged(speakersList1);
            extendedTreeview_NodeCountChanged(treeView1);
        }
		
        /// <summary>
        /// Completion callback for the session-column read in Init; it has no work to do.
        /// </summary>
        void OnReadSessionsDone()
        {
            
        }

        /// <summary>
        /// Only stores the config. The tree assign receives it later, in Init.
        /// </summary>
        void ZonesMain_LoadCustomConfig(DbCustomItem CustomItem)
        {
            m_cfg = (ZonesCfg)CustomItem;
        }

        /// <summary>
        /// Writes the tree assign's current selection into the item being saved, then keeps that
        /// item as the current config.
        /// </summary>
        void ZonesMain_SaveCustomConfig(DbCustomItem CustomItem)
        {
            ((ZonesCfg)CustomItem).selectedNode = m_ddTreeView.Selected;

            m_cfg = (ZonesCfg)CustomItem;
        }

        /// <summary>
        /// Returns a speaker row or a group row, or null if none is found. For speakers it filters
        /// the full speaker table, e.g. id 12 gives the filter "SpeakerId=12", and returns the
        /// first match. For groups it looks up the tree node and returns its first row.
        /// </summary>
        DataRow GetDataRow(decimal id, bool getGroup)
        {
            if (!getGroup)
            {
                DataView sp = GetNeededPar(null, m_allSpks);
                if (sp != null)
                {
                    DataRow[] rows = sp.Table.Select("SpeakerId=" + id.ToString());
                    if (rows != null && rows.Length != 0)
                        return rows[0];
                }
            }
            else
            {
                // The explicit Int32 cast drops any fraction of the decimal and throws
                // OverflowException for values outside the int range.
                DbAssignTreeView<TreeView>.DbAssignTreeNode node = m_ddTreeView.GetTreeNode("SpkGroups", (Int32)id)
                                                                   as DbAssignTreeView<TreeView>.DbAssignTreeNode;
                if (node != null)
                {
                    return node.Rows[0];
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the Selected Tree's Node ID
        /// </summary>
        /// <param name="node">The selected TreeNode</param>
        /// <param name="id">Selected TreeNode ID</param>
        /// <returns>True if Node is selected and ID is acquired. False if there is no selection</returns>
        static bool GetSelectedTreeNodeId(DbAssignTreeView<TreeView>.DbAssignTreeNode node, out decimal id)
        {
            // No node gives false with id -1. The all-speakers node gives true with id -1. Any
            // other node gets its id from the first column of its first row, but the result is
            // true only for SpkGroups nodes, so a SpkRecs node sets an id and still returns false.
            id = Decimal.MinusOne;
            if (node == null)
            {
                return false;
            }
            else
            {
                // A true tag marks the node listing all speakers, which stands for no group filter
                if ((node.Tag as System.Boolean?) == true)
                {
                    id = Decimal.MinusOne;
                    return true;
                }
                else
                {
                    // Assumes column 0 of the node's first row holds a decimal.
                    id = (decimal)node.Rows[0][0];
                }
                return node.NodeType == "SpkGroups";
            }
        }

        /// <summary>
        /// Convenience overload that applies the static version to the tree's current selection.
        /// </summary>
        bool GetSelectedTreeNodeId(out decimal id)
        {
            return
            GetSelectedTreeNodeId(treeView1.SelectedNode as DbAssignTreeView<TreeView>.DbAssignTreeNode, out id);
        }

        /// <summary>
        /// For the tree: when findGroup is true it reads the GroupId column, otherwise column 2 for
        /// SpkRecs nodes (isGroup becomes false) and column 0 for any other node. For a ListView:
        /// the Id of the first selected Speaker, with the selection passed back. Any other case
        /// gives -1.
        /// </summary>
        decimal GetSelectedId(Boolean findGroup, Control container, out ListView.SelectedListViewItemCollection selectedItems, out bool isGroup)
        {
            isGroup = true;
            selectedItems = null;
            if (treeView1 == container)
            {

                DbAssignTreeView<TreeView>.DbAssignTreeNode stn = treeView1.SelectedNode as DbAssignTreeView<TreeView>.DbAssignTreeNode;
                // A missing selection, or a selected node with no rows, gives -1.
                if (stn == null || stn.Rows == null)
                {
                    return Decimal.MinusOne;
                }

                if (findGroup)
                {
                    return (decimal)stn.Rows[0]["GroupId"];
                }
                else
                {
                    if (stn.NodeType == "SpkRecs")
                    {
                        isGroup = false;
                        return (decimal)stn.Rows[0][2]; //Gets the ID from the link table "ELLELIX_SRVT_GROUPS_RECS"
                    }
                    else
                    {
                        return (decimal)stn.Rows[0][0];
                    }
                }
            }
            else
            {
                isGroup = false;
                ListView lv = container as ListView;
                if (lv != null)
                {
                    selectedItems = lv.SelectedItems;
                    if (selectedItems.Count <= 0)
                        return Decimal.MinusOne;
                    // Only the first selected item is used, and it must be a Speaker.
                    return (selectedItems[0] as Speaker).Id;
                }
            }
            return Decimal.MinusOne;
        }

        /// <summary>
        /// Ends the BeginUpdate started in AssignSelectedSpeakersToGroup, then refreshes the links.
        /// </summary>
        void On_InsertSpkRecArray_End(DbXmlTask task)
        {
            treeView1.EndUpdate();
            RefreshLinks();
        }

        /// <summary>
        /// Undoes the disabling and BeginUpdate done in RemoveSpeakersOrGroup, then reloads the
        /// tree data so the deletion shows.
        /// </summary>
        void On_DummyAction_End(DbXmlTask task)
        {
            treeView1.Enabled = true;
            treeView1.EndUpdate();
            m_ddTreeView.UpdateData();
        }

        void On_InsertSpk_End(DbXmlTask task)
        {
            RefreshLinks();
        }

        /// <summary>
        /// A null task means there is nothing to read, so no selection is scheduled.
        /// </summary>
        void On_InsertGrp_End(DbXmlTask task)
        {
            if (task == null)
            {
                return;
            }
            // The InsertGrp task exposes the new group's id as the variable "grpId".
            decimal groupId = (decimal)task.GetVar("grpId", true);
            // Schedules Select(groupId, true, null) through DelayedTaskControl with a delay
            // argument of 100, instead of selecting the new group at once.
            DelayedTaskControl.RunDelayedTask(new DelayedTask((DelayedDelegate)Select, this, new object[] { groupId, true, null }), 100);
        }

        /// <summary>
        /// Dispatches on the control focused in focusDetector1. In the tree, the all-speakers node
        /// is skipped; group ids come from column 0 and other node ids from column 2. In the list,
        /// the first selected speaker is renamed.
        /// </summary>
        void Rename()
        {
            if (focusDetector1.Focused == treeView1 && treeView1.SelectedNode != null)
            {
                DbAssignTreeView<TreeView>.DbAssignTreeNode selNode = treeView1.SelectedNode as DbAssignTreeView<TreeView>.DbAssignTreeNode;
                if (selNode.Tag as bool? == true)
                {
                    return;
                }
                decimal id = Decimal.MinusOne;
                bool isGroup = selNode.NodeType == "SpkGroups";
                if (isGroup)
                {
                    id = (decimal)selNode.Rows[0][0];
                }
                else
                {
                    // recognized speakers list table does not have groupid in the first column
                    id = (decimal)selNode.Rows[0][2];
                }
                Rename(id, isGroup, null);
            }
            else if (focusDetector1.Focused == speakersList1.View)
            {
                if (speakersList1.View.SelectedItems.Count == 0)
                {
                    return;
                }
                Speaker speaker = speakersList1.View.SelectedItems[0] as Speaker;
                if (speaker == null)
                    return;
                Rename(speaker.Id, false, speaker);
            }
        }

        /// <summary>
        /// Its signature matches Select, so Select can be wrapped in a DelayedTask.
        /// </summary>
        private delegate void DelayedDelegate(decimal par, bool par2, object par3);

        /// <summary>
        /// Acts only for groups. The work runs on the next Application.Idle, and the local handler
        /// unsubscribes itself first so that it runs once.
        /// </summary>
        void Select(decimal id, bool isGroup, object node)
        {
            if (isGroup)
            {
                void temp(object sender, EventArgs e)
                {
                    Application.Idle -= temp;
                    // The expand and collapse handlers are detached while selecting. EnsureVisible
                    // may have to expand parent nodes, and treeView1_BeforeExpandOrCollapse could
                    // cancel that depending on where the mouse is.
                    treeView1.BeforeCollapse -= treeView1_BeforeExpandOrCollapse;
                    treeView1.BeforeExpand -= treeView1_BeforeExpandOrCollapse;
                    DbAssignTreeView<TreeView>.DbAssignTreeNode newNode = null;
                    newNode = m_ddTreeView.GetTreeNode("SpkGroups", (int)id) as DbAssignTreeView<TreeView>.DbAssignTreeNode;
                    treeView1.SelectedNode = newNode;
                    if (treeView1.SelectedNode != null)
                    {
                        treeView1.SelectedNode.EnsureVisible();
                    }
                    // If the tree cannot take focus yet, WTF_Solver keeps trying on later idle
                    // cycles.
                    if (treeView1.Focus() == false)
                    {
                        Application.Idle += new EventHandler(WTF_Solver);
                    }
                    
                    treeView1.BeforeCollapse += new TreeViewCancelEventHandler(treeView1_BeforeExpandOrCollapse);
                    treeView1.BeforeExpand += new TreeViewCancelEventHandler(treeView1_BeforeExpandOrCollapse);
                    RefreshLinks();
                };
                Application.Idle += temp;
            }
        }

        /// <summary>
        /// Runs on every idle cycle until the tree really has focus, then unsubscribes and
        /// refreshes the links.
        /// </summary>
        void WTF_Solver(object sender, EventArgs e)
        {
            treeView1.Select();
            if (treeView1.Focused == true)
            {
                Application.Idle -= WTF_Solver;
                RefreshLinks();
            }
        }

        /// <summary>
        /// Group ids select the matching node and then go to the row-based edit below. A Speaker
        /// object is edited in place at its label and only its Text is changed. Tree speaker nodes,
        /// which have no Speaker object, get their row from the full speaker table through
        /// GetDataRow.
        /// </summary>
        void Rename(decimal id, bool isGroup, object node)
        {
            DbAssignTreeView<TreeView>.DbAssignTreeNode dtn = null;
            dtn = m_ddTreeView.GetTreeNode(isGroup ? "SpkGroups" : "SpkRecs", (Int32)id)
                    as DbAssignTreeView<TreeView>.DbAssignTreeNode;

            if (isGroup)
            {
                treeView1.SelectedNode = dtn;
            }
            else
            {
                Speaker spk = node as Speaker;
                if (spk != null)
                {
                    string name = spk.Text;
                    string oldName = name;
                    Rectangle b = spk.GetBounds(ItemBoundsPortion.Label);
                    Point where = speakersList1.View.PointToScreen(b.Location);

                    // Cancelling the dialog, or entering null or an empty string, keeps the old
                    // name.
                    if (!TextEditDlg.GetTextFromUser(ref name, where, b.Size)
                        || name == null || name == "")
                    {
                        name = oldName;
                    }
                    else
                    {
                        // Asks again while the name already exists and differs from the old name.
                        // Cancelling the re-prompt restores oldName, which makes the loop
                        // condition false.
                        while (Utils.NameExists(name, "ELLELIX_SRVT_SPEAKERS", "pName") && name != oldName)
                        {
                            MessageBox.Show(
                                String.Format(
                                    CommonUtils.National.GetText("DLG_NAME_ALREADY_EXISTS"),
                                    name
                                )
                            );

                            name = TextEditDlg.GetTextFromUser(ref name, where, b.Size) ? name : oldName;
                        }
                    }
                    spk.Text = name;
                    return;
                }
            }

            // A null row, or no tree node to place the editor at, ends the method without any
            // change.
            DataRow row = GetDataRow(id, isGroup);
            if (row != null)
            {
                String name = (String)row["pName"];
                String oldName = name;
                Point where;

                if (dtn != null)
                    where = treeView1.PointToScreen(dtn.Bounds.Location);
                else
                    return;

                if (!TextEditDlg.GetTextFromUser(ref name, where) || name == null || name == "")
                {
                    name = oldName;
                }
                else
                {
                    while (Utils.NameExists(name, "ELLELIX_SRVT_GROUPS", "pName")
                            && name != oldName)
                    {
                        MessageBox.Show(
                            String.Format(
                                CommonUtils.National.GetText("DLG_NAME_ALREADY_EXISTS"),
                                name
                            )
                        );

                        name = TextEditDlg.GetTextFromUser(ref name, where) ? name : oldName;
                    }
                }
                if (dtn != null)
                {
                    dtn.Text = name;
                }

                // The new name goes to the tree node text and to the cached row's pName.
                row["pName"] = name;

                // Sorts again because the rename can change where the node belongs, then publishes
                // the new GroupName.
                SortASCAplhanum();
                ProvidedUpdateBegin();
                SetProvidedPar("GroupName", name);
                ProvidedUpdateEnd();
            }
        }

        /// <summary>
        /// Collects only the Cloned list items, then sends their ids with the selected tree id.
        /// That id is -1 when nothing or the all-speakers node is selected.
        /// </summary>
        void RemoveSelectedSpeakerRecs()
        {
            DbXmlArray dbXmlArray = new DbXmlArray();
            foreach (Speaker item in speakersList1.View.SelectedItems)
            {
                if (item.Cloned)
                dbXmlArray.Add(item.Id);
            }
            decimal id;
            GetSelectedTreeNodeId(out id);

            DbXmlExecutor.Execute("DeleteSpkRecArray", new DbXmlTaskDone(this.On_DummyAction_End), dbXmlArray, id);
        }

        /// <summary>
        /// Parameterless overload so that a context link can call it; it deletes recursively.
        /// </summary>
        void RemoveSpeakersOrGroup()
        {
            RemoveSpeakersOrGroup(true);
        }

        /// <summary>
        /// Disables the tree and begins an update until On_DummyAction_End runs. A group selection
        /// deletes the group with the recursive flag. Otherwise DeleteSpkRec gets the id from
        /// GetSelectedTreeNodeId: column 0 of a non-group node, or -1 when nothing is selected.
        /// </summary>
        void RemoveSpeakersOrGroup(bool recursive)
        {
            treeView1.BeginUpdate();
            treeView1.Enabled = false;
            decimal id;
            if (GetSelectedTreeNodeId(out id))
            {
                DbXmlExecutor.Execute("DeleteSpkGrp", new DbXmlTaskDone(On_DummyAction_End), id, recursive);
            }
            else
            {
                DbXmlExecutor.Execute("DeleteSpkRec", new DbXmlTaskDone(On_DummyAction_End), id);
            }
        }

        /// <summary>
        /// Completion callback for the session destination inserts; it does nothing.
        /// </summary>
        void On_DestinationInsert_end(DbXmlTask task)
        {
            
        }

        /// <summary>
        /// Inserts the selected group or speakers into the session as destinations of type "GROUP" or "SPEAKER"
        /// </summary>
        void InsertSelectedRecordsToSession(decimal sessionId)
        {
            // A tree node becomes one destination: non-group nodes send column 2 as "SPEAKER",
            // group nodes send column 0 as "GROUP".
            if (focusDetector1.Focused == treeView1 && treeView1.SelectedNode != null)
            {
                DbAssignTreeView<TreeView>.DbAssignTreeNode stn =
                    treeView1.SelectedNode as DbAssignTreeView<TreeView>.DbAssignTreeNode;
                string type;
                decimal id = Decimal.MinusOne;
                if (stn.NodeType != "SpkGroups")
                {
                    id = (decimal)stn.Rows[0][2];
                    type = "SPEAKER"; //Speaker
                }
                else
                {
                    id = (decimal)stn.Rows[0][0];
                    type = "GROUP"; //Group
                }

                DbXmlExecutor.Execute("InsertDestinationToSession", new DbXmlTaskDone(On_DestinationInsert_end), sessionId, id, type, true, false);
            }
            else if (focusDetector1.Focused == speakersList1.View)
            {
                // Every selected list item becomes a "SPEAKER" destination, and all of them are
                // sent in one call.
                DbXmlArray dbXmlArray = new DbXmlArray(speakersList1.View.SelectedItems.Count);
                foreach (Speaker item in speakersList1.View.SelectedItems)
                {
                    dbXmlArray.Add(new Destination(item.Id, "SPEAKER"));
                }

                DbXmlExecutor.Execute("InsertDestinationsToSession", new DbXmlTaskDone(On_DestinationInsert_end), sessionId, dbXmlArray, false);
            }
        }

        /// <summary>
        /// When getFromSelected is true, the passed groupId is replaced by the GroupId of the
        /// selected tree node, or -1 if there is none. A free name is derived from the NEW_ZONE
        /// text, and the insert uses groupId as the parent. On_InsertGrp_End then selects the new
        /// group.
        /// </summary>
        void CreateGrp(decimal groupId, bool getFromSelected)
        {

            if (getFromSelected)
            {
                Boolean Group;
                ListView.SelectedListViewItemCollection selectedItems;
                groupId = GetSelectedId(true, this.treeView1, out selectedItems, out Group);
            }

            Utils.GetFirstUsableCounteredName(
                this.Accessor,
                CommonUtils.National.GetText("NEW_ZONE"),
                "ELLELIX_SRVT_GROUPS",
                "pName",
                (string newGroupName)
                =>
                {
                    DbXmlExecutor.Execute("InsertGrp", new DbXmlTaskDone(On_InsertGrp_End), newGroupName, groupId);
                }
            );
        }

        /// <summary>
        /// The target group comes from the tree, and -1 ends the call. The speakers are the current
        /// list selection, or the copy saved by PushSelection during a drop. The BeginUpdate here
        /// is ended by On_InsertSpkRecArray_End.
        /// </summary>
        void AssignSelectedSpeakersToGroup()
        {
            ListView.SelectedListViewItemCollection selectedItems;
            bool isGroup;
            decimal groupId = GetSelectedId(true, treeView1, out selectedItems, out isGroup);
            if (groupId == Decimal.MinusOne)
            {
                return;
            }

            selectedItems = speakersList1.View.SelectedItems;
            bool usePopped = false;
            // Having nothing selected and no saved copy means there is nothing to assign.
            if (selectedItems == null || (selectedItems != null && selectedItems.Count == 0))
            {
                if (selectedItemsStorage == null)
                    return;
                usePopped = true;
            }
            DbXmlArray dbXmlArray;
            if (!usePopped)
                dbXmlArray = new DbXmlArray(selectedItems.Count);
            else
                dbXmlArray = new DbXmlArray(selectedItemsStorage.Length);
            treeView1.BeginUpdate();
            if (!usePopped)
            {
                foreach (Speaker spk in selectedItems)
                {
                    dbXmlArray.Add(spk.Id);
                }
            }
            else
            {
                foreach (var spk in selectedItemsStorage)
                {
                    dbXmlArray.Add(spk.Id);
                }
            }
            // Sends all the collected ids in one task, together with the target group id.
            DbXmlExecutor.Execute("InsertSpkRecArray", new DbXmlTaskDone(On_InsertSpkRecArray_End), dbXmlArray, groupId);
        }

        /// <summary>
        /// Toolbar delete without recursion; toolStripButton4 is the recursive version.
        /// </summary>
        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            RemoveSpeakersOrGroup(false);
        }

        private void m_pushSpkToGroup_Click(object sender, EventArgs e)
        {
            AssignSelectedSpeakersToGroup();

        }

        /// <summary>
        /// Creates a child of the selected tree group; toolStripButton3 passes false and so keeps
        /// -1 as the parent.
        /// </summary>
        private void toolStripButton2_Click(object sender, EventArgs e)
        {
            CreateGrp(Decimal.MinusOne, true);
        }

        private void toolStripButton3_Click(object sender, EventArgs e)
        {
            CreateGrp(Decimal.MinusOne, false);
        }

        private void toolStripButton4_Click(object sender, EventArgs e)
        {
            RemoveSpeakersOrGroup(true);
        }

        private void createGroupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateGrp(Decimal.MinusOne, true);
        }

        private void createRootGroupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateGrp(Decimal.MinusOne, false);
        }

        /// <summary>
        /// The menu delete items mirror the toolbar: "node" is non-recursive, "node tree" is
        /// recursive.
        /// </summary>
        private void deleteNodeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RemoveSpeakersOrGroup(false);
        }

        private void deleteNodeTreeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RemoveSpeakersOrGroup(true);
        }

        /// <summary>
        /// Double-clicks in the tree and in the list both go to the focus-based Rename.
        /// </summary>
        private void TreeView1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            Rename();
        }

        private void View_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            Rename();
        }

        /// <summary>
        /// A right click selects the node under the cursor, so the context menu acts on it.
        /// Clicking where there is no node sets the selection to null.
        /// </summary>
        private void TreeView1_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                treeView1.SelectedNode = treeView1.GetNodeAt(e.Location);
            }
        }

        /// <summary>
        /// Sets the check state on the node and, recursively, on every descendant.
        /// </summary>
        void CheckTreeDown(TreeNode root, bool check)
        {
            root.Checked = check;
            foreach (TreeNode node in root.Nodes)
            {
                CheckTreeDown(node, check);
            }
        }

        /// <summary>
        /// Clears the check on the node and on each ancestor up to the root.
        /// </summary>
        void CheckTreeUp(TreeNode root)
        {
            if (root == null)
                return;
            root.Checked = false;
            CheckTreeUp(root.Parent);
        }

        void CreateRootGroup()
        {
            CreateGrp(decimal.MinusOne, false);
        }

        /// <summary>
        /// Creates a child of the selected node, using its GroupId column, or a root zone when
        /// nothing is selected.
        /// </summary>
        void CreateGroup()
        {
            if (treeView1.SelectedNode != null)
            {
                ListView.SelectedListViewItemCollection selectedItems;
                bool isGroup;
                /* In this case I get a SpkGroup*/
                decimal groupId = GetSelectedId(true, treeView1, out selectedItems, out isGroup);
                CreateGrp(groupId, false);
            }
            else
            {
                CreateGrp(Decimal.MinusOne, false);
            }
        }

        /// <summary>
        /// The predicates below decide whether each context link in ZonesMain_SetContextLinks is
        /// enabled.
        /// </summary>
        bool IsDBSpeakerSelected()
        {
            return speakersList1.View.SelectedIndices.Count > 0 && focusDetector1.Focused == speakersList1.View;
        }

        /// <summary>
        /// True for a tree node that is focused, is not the all-speakers node, and has no Cloned
        /// item selected in the list.
        /// </summary>
        bool IsGroupSelected()
        {
            return
            treeView1.SelectedNode is DbAssignTreeView<TreeView>.DbAssignTreeNode
            && IsSpeakerRecSelected() == false
            && focusDetector1.Focused == treeView1
            && !IsAllSpeakersNodeSelected();
        }

        /// <summary>
        /// True as soon as one selected list item is Cloned.
        /// </summary>
        bool IsSpeakerRecSelected()
        {
            foreach (Speaker item in speakersList1.View.SelectedItems)
            {
                if (item.Cloned)
                {
                    return true; 
                }
            }
            return false;
        }

        /// <summary>
        /// Needs tree focus, a group node selected in the tree, and at least one selected list
        /// item.
        /// </summary>
        bool IsSpeakerAndGroupSelected()
        {
            if (focusDetector1.Focused != treeView1)
                return false;
            DbAssignTreeView<TreeView>.DbAssignTreeNode sn = treeView1.SelectedNode as DbAssignTreeView<TreeView>.DbAssignTreeNode;
            return
            sn != null &&
            sn.NodeType == "SpkGroups" &&
            speakersList1.View.SelectedIndices.Count > 0;
        }

        bool IsThereSpeakerToRename()
        {
            return IsThereSomethingToRename(true);
        }

        /// <summary>
        /// Needs tree focus, so with the list focused the zone-rename link is never enabled.
        /// </summary>
        bool IsThereGroupToRename()
        {
            return IsThereSomethingToRename(false) && focusDetector1.Focused == treeView1 && !IsAllSpeakersNodeSelected();
        }

        /// <summary>
        /// With tree focus and a value for speaker, the result is whether "node is SpkRecs" equals
        /// that value: true asks for speaker nodes, false for other nodes. With list focus, exactly
        /// one item has to be selected.
        /// </summary>
        bool IsThereSomethingToRename(bool? speaker)
        {
            if (focusDetector1.Focused == treeView1)
            {
                if (speaker.HasValue)
                    return treeView1.SelectedNode != null ? (treeView1.SelectedNode as DbAssignTreeView<TreeView>.DbAssignTreeNode).NodeType == "SpkRecs" == speaker : false;
                else
                    return treeView1.SelectedNode != null || treeView1.SelectedNode != null;
            }
            else
            {
                return focusDetector1.Focused == speakersList1.View && speakersList1.View.SelectedIndices.Count == 1;
            }
        }

        /// <summary>
        /// Checks treeView1.Focused directly, not focusDetector1. Allowed with no selection or with
        /// the all-speakers node selected.
        /// </summary>
        bool IsCreateRootGroupPossible()
        {
            return
            treeView1.Focused == true &&
            (treeView1.SelectedNode == null || IsAllSpeakersNodeSelected())
            ;
        }

        bool IsCreateGroupPossible()
        {
            return 
                treeView1.Focused == true
                && treeView1.SelectedNode != null 
                && !IsAllSpeakersNodeSelected();
        }

        /// <summary>
        /// The all-speakers node is recognised by its Tag being the boolean true.
        /// </summary>
        bool IsAllSpeakersNodeSelected()
        {
            return treeView1.SelectedNode != null
                && treeView1.SelectedNode.Tag as Boolean? == true;
        }

        /// <summary>
        /// pName of the selected tree node's first row, or Name of the single selected speaker, or
        /// a fixed fallback string when neither applies.
        /// </summary>
        String GetItemNameFromFocusedGroupBox()
        {
            if (focusDetector1.Focused == treeView1 && treeView1.SelectedNode != null)
            {
                return (treeView1.SelectedNode as DbAssignTreeView<TreeView>.DbAssignTreeNode).Rows[0]["pName"] as String;
            }
            else if (focusDetector1.Focused == speakersList1.View && speakersList1.View.SelectedIndices.Count == 1)
            {
                return (speakersList1.View.SelectedItems[0] as Speaker).Name;
            }
            return ("<o^))>-{"); //fish
        }

        /// <summary>
        /// Each LinkDef pairs an action with its enabling predicate. All of them go into case 0,
        /// which is applied to the view's links and to the context menu items, and then case 0 is
        /// activated.
        /// </summary>
        void ZonesMain_SetContextLinks()
        {
            ContextLinksCollection linkList = new ContextLinksCollection();
            linkList.Add(new LinkDef(
                                "SPKS_DELETE_SPK",
                                ZaldeDex.Properties.Resources.context_delete,
                                RemoveSelectedSpeakerRecs,
                                IsSpeakerRecSelected
                            ));
            linkList.Add(new LinkDef(
                                "SPKS_DELETE_NODE_TREE",
                                ZaldeDex.Properties.Resources.context_delete_group,
                                RemoveSpeakersOrGroup,
                                IsGroupSelected
                            ));
            linkList.Add(new LinkDef(
                                "SPKS_CREATE_GROUP_ROOT",
                                ZaldeDex.Properties.Resources.context_create,
                                CreateRootGroup,
                                IsCreateRootGroupPossible
                            ));
            linkList.Add(new LinkDef(
                                "SPKS_CREATE_GROUP",
                                ZaldeDex.Properties.Resources.context_create,
                                CreateGroup,
                                IsCreateGroupPossible
                            ));
            linkList.Add(new LinkDef(
                                "SPKS_ADD_TO_GROUP_EXT",
                                ZaldeDex.Properties.Resources.context_add,
                                AssignSelectedSpeakersToGroup,
                                IsSpeakerAndGroupSelected
                            ));
            linkList.Add(new LinkDef(
                                "SPKS_RENAME_DB_SPK",
                                ZaldeDex.Properties.Resources.context_rename,
                                Rename,
                                IsThereSpeakerToRename
                            ));
            linkList.Add(new LinkDef(
                                "SPKS_RENAME_ZONE",
                                ZaldeDex.Properties.Resources.context_rename,
                                Rename,
                                IsThereGroupToRename
                            ));
            CaseDef[] cases =
                new[] {
                       new CaseDef(0, linkList)
                       };
            this.AddLinksSwitch(cases[0]);
            // Auto setup by switch on tag === case number:
            this.AddLinksSwitch(contextMenuStrip1.Items, cases);
            this.SwitchLinks(0);
        }

        /// <summary>
        /// The tree maps to skinnedBackground1. Any other control is taken to sit two levels inside
        /// a SpeakersList, whose background is returned. Null maps to null.
        /// </summary>
        CommonUtils.SkinnedBackground GetSkinnedBg(Control ctrl)
        {
            if (ctrl == null)
                return null;
            if (ctrl == treeView1)
                return skinnedBackground1;
            else
                return (ctrl.Parent.Parent as SpeakersList).skinnedBackground1;
        }

        /// <summary>
        /// Un-highlights the background of the control that lost focus, highlights the one that
        /// gained it, and refreshes the links for the new focus.
        /// </summary>
        private void focusDetector1_FocusChanged(object sender, CommonUtils.Components.FocusDetectorEventArgs fe)
        {
            Utils.ChangeBg(false, GetSkinnedBg(fe.previouslyFocused));
            Utils.ChangeBg(true, GetSkinnedBg(fe.focused));
            RefreshLinks();
        }

        /// <summary>
        /// Overlays are re-evaluated only when the view is attached to a parent, not when it is
        /// removed.
        /// </summary>
        private void ZonesMain_ParentChanged(object sender, EventArgs e)
        {
            if (this.Parent != null)
            {
                UpdateOverlayPanels();
            }
        }

        /// <summary>
        /// The dragged data is whatever list items Utils.GetDragDropItems finds at the mouse
        /// position.
        /// </summary>
        private void ddSpeakerList_Drag(Control sender, ref DragDropHelper.DragArg arg)
        {
            arg.data = Utils.GetDragDropItems(arg.mouseArgs.Location, speakersList1.View);
        }

        /// <summary>
        /// The array is sized from SelectedIndices.Count and filled by copying SelectedItems.
        /// </summary>
        void PushSelection(ListView lv)
        {
            selectedItemsStorage = new Speaker[lv.SelectedIndices.Count];
            lv.SelectedItems.CopyTo(selectedItemsStorage, 0);
        }

        void PopSelection()
        {
            selectedItemsStorage = null;
        }

        /// <summary>
        /// The list selection is saved before anything else. Selecting the destination node
        /// republishes GroupId, which can change the list's contents and selection before
        /// AssignSelectedSpeakersToGroup reads them.
        /// </summary>
        private void ddTreeView_Drop(Control sender, ref DragDropHelper.DragDropArg arg)
        {
            TreeNode tn = arg.data as TreeNode;
            PushSelection(speakersList1.View);
            TreeNode dest = Utils.GetDragDropItem(arg.mouseArgs.Location, treeView1);
            // A drop outside any node does nothing, but the saved selection is still cleared.
            if (dest != null)
            {
                if (arg.source == speakersList1.View)
                {
                    treeView1.SelectedNode = dest;
                    AssignSelectedSpeakersToGroup();
                }
                else
                {
                    // A drag that did not come from the list is treated as a tree node and moved
                    // under dest.
                    m_ddTreeView.ChangeParent(tn, dest);
                }
                
            }
            PopSelection();
        }

        /// <summary>
        /// Starts a drag only when there is a node under the mouse.
        /// </summary>
        private void ddTreeView_Drag(Control sender, ref DragDropHelper.DragArg arg)
        {
            TreeNode dragItem = Utils.GetDragDropItem(arg.mouseArgs.Location, treeView1, true);
            if (dragItem != null)
            {
                arg.data = dragItem;
            }
        }

        /// <summary>
        /// Drops onto the list are accepted but do nothing.
        /// </summary>
        private void ddSpeakerList_Drop(Control sender, ref DragDropHelper.DragDropArg arg)
        {
            
        }

        /// <summary>
        /// A click on empty tree space clears the selection, which enables the create-root-zone
        /// link.
        /// </summary>
        private void treeView1_MouseUp(object sender, MouseEventArgs e)
        {
            if (treeView1.HitTest(e.Location).Node == null)
            {
                treeView1.SelectedNode = null;
                RefreshLinks();
            }
        }
        
        /// <summary>
        /// When a config exists, the restored selection is cleared and set again so that the
        /// selection logic runs for it, then scrolled into view. An idle handler finishes the
        /// start-up.
        /// </summary>
        private void ZonesMain_Load(object sender, EventArgs e)
        {
            treeView1.Focus();
            if (m_cfg != null)
            {
                TreeNode prev = treeView1.SelectedNode;
                treeView1.SelectedNode = null;
                treeView1.SelectedNode = prev;
                if (prev != null)
                {
                    prev.EnsureVisible();
                }
            }
            Application.Idle += new EventHandler(Application_Idle);
        }

        /// <summary>
        /// Selects the first root node if nothing is selected, then tries to focus the tree. If
        /// focus does not hold, it re-subscribes and tries again on the next idle cycle.
        /// </summary>
        void Application_Idle(object sender, EventArgs e)
        {
            Application.Idle -= Application_Idle;
            if (treeView1.SelectedNode == null && treeView1.Nodes.Count > 0)
            {
                treeView1.SelectedNode = treeView1.Nodes[0];
            }
            treeView1.Focus();
            // Some strange circumstances might cause WireframeControls to reset focus while application
            // is starting up. This hack confirms the focus.
            if (!treeView1.Focused)
            {
                Application.Idle += new EventHandler(Application_Idle);
            }
        }

        /// <summary>
        /// Cancels expanding or collapsing when the mouse is at or to the right of the node's left
        /// edge, i.e. over its label rather than the glyph to its left. A double-click on a label
        /// then renames without toggling the node. Any exception is shown in a message box.
        /// </summary>
        private void treeView1_BeforeExpandOrCollapse(object sender, TreeViewCancelEventArgs e)
        {
            try
            {
                Point position = treeView1.PointToClient(System.Windows.Forms.Control.MousePosition);

                if (e.Node != null)
                {
                    if (position.X >= e.Node.Bounds.Left)
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }
    }
}
