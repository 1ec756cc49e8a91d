/*
 * User control showing offline actions as tiles and offering add, remove and rename through
 * context links, a context menu and double-click. Init requests the offline actions table with
 * five columns and gives its list view to AssignOfflineList, which fills it and publishes the
 * selection. Creating an action picks an unused name, inserts it, and after a delay scrolls to the
 * new item. Deleting sends the selected ids as one array and, on the next idle pass, selects the
 * first remaining item. Renaming edits the name in place, rejects empty or duplicate names and
 * writes the result back to the row.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;
using ZaldeDex.Common;
using ZaldeDex.Entities;
using CommonUtils.ContextLinks;
using ZaldeDex.ContextLinks;
using ZaldeDex.Properties;
using ZaldeDex.Statistic;

namespace ZaldeDex.Offline
{
    [Description("Seznam offline akcí.")]
    [DesignerCategory("Component")]
    public partial class OfflineList : NetSpkBasicView
    {
        internal bool m_initDone;

        public OfflineList() : base()
        {
            m_initDone = false;
            this.InitializeComponent();
        }

        public override void Init()
        {
            // The base view must be initialized before parameters are added.
            base.Init();

            // The returned index ties this parameter to the assign object created next. The column
            // list starts with ActionId, which DeleteSelectedOffline reads by position.
            int n_offline_actions = AddNeededPar(
                "ELLELIX_SRVT_OFFLINE_ACTIONS",
                "",
                "ActionId,Id,TaskId,SyncTaskId,pName"
            );

            AddAssign(new AssignOfflineList(this, listView1, n_offline_actions));
        }

        [Browsable(true),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ListView View
        {
            get
            {
                return listView1;
            }
        }

        [Description("The image collection of large images"), Category("ListView")]
        public ImageList LargeImageList
        {
            get {
                return listView1.LargeImageList;
            }
            set {
                listView1.LargeImageList = value;
            }
        }

        [Description("The image collection of small images"), Category("ListView")]
        public ImageList SmallImageList
        {
            get
            {
                return listView1.SmallImageList;
            }
            set
            {
                listView1.SmallImageList = value;
            }
        }

        [Browsable(true)]
        [Description("If true, context menu show when right click, else, nothing happends")]
        [Category("ListView")]
        [DefaultValue(true)]
        public bool ShowContextMenu { get; set; }

        private void DelayedOnDeleteSelectedOfflineDone(object sender, EventArgs args)
        {
            // Unsubscribes first so the handler runs only once per delete.
            Application.Idle -= DelayedOnDeleteSelectedOfflineDone;
            // An empty list after the delete leaves nothing selected.
            if (listView1.Items.Count > 0)
                listView1.Items[0].Selected = true;
        }

        private void OnDeleteSelectedOfflineDone(DbXmlTask task)
        {
            // Removing before adding keeps at most one subscription, even if several deletes
            // finish before the application goes idle.
            Application.Idle -= DelayedOnDeleteSelectedOfflineDone;
            Application.Idle += DelayedOnDeleteSelectedOfflineDone;
        }

        public void DeleteSelectedOffline()
        {
            DbXmlArray offlineChildIds = new DbXmlArray();

            foreach (OfflineListItem item in listView1.SelectedItems)
            {
                // Takes the first column of each selected row; with no selection the array stays
                // empty and no command is sent.
                offlineChildIds.Add((decimal)item.Data[0]);
            }

            if (offlineChildIds.Length > 0)
            {
                DbXmlExecutor.Execute(
                    "DeleteOfflineActionsArray",
                    new DbXmlTaskDone(OnDeleteSelectedOfflineDone),
                    offlineChildIds
                );
            }
        }

        public void CreateAction()
        {
            // The callback receives a name derived from the NEW_OFFLINE text for the pName column
            // and inserts the action with it; OnActionInsertEnd handles completion.
            Common.Utils.GetFirstUsableCounteredName(
                Accessor,
                National.GetText("NEW_OFFLINE"),
                "ELLELIX_SRVT_OFFLINE_ACTIONS",
                "pName",
                delegate(string newSrcName)
                {
                    DbXmlExecutor.Execute("InsertOfflineAction",
                        new DbXmlTaskDone(OnActionInsertEnd),
                        newSrcName);
                }
            );
        }

        private void createActionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateAction();
        }

        private OfflineListItem FindOfflineItem(decimal id)
        {
            // Linear search returning the first match, or null when no item has that id.
            foreach (OfflineListItem item in listView1.Items)
            {
                if (item.Id == id)
                    return item;
            }
            return null;
        }

        /// <summary>
        /// Signature used to hand the new id to a DelayedTask.
        /// </summary>
        private delegate void RenameDelegate(decimal id);

        private void EnsureVisible(decimal id)
        {
            OfflineListItem item = FindOfflineItem(id);
            // Does nothing if the item is not in the list yet, for example before the reload that
            // adds it.
            if (item != null)
            {
                item.ListView.EnsureVisible(item.Index);
                item.Selected = true;
            }
        }

        private void OnActionInsertEnd(DbXmlTask task)
        {
            // A null task means there is no result to show.
            if (task == null)
                return;

            // The id of the inserted row, read from the task's output variable.
            decimal n_newId = (decimal)task.GetVar("InsertOfflineAction_Id", true);

            // The lookup waits 100 units of the delayed-task timer; if the list has not reloaded
            // by then, EnsureVisible finds nothing and nothing happens.
            DelayedTaskControl.RunDelayedTask(new DelayedTask(new RenameDelegate(
                delegate(decimal id)
                {
                    EnsureVisible(id);
                }), this, n_newId), 100);
        }

        private void OnActionInsertEnd(DataRow row)
        {
            if (row == null)
                return;

            // Same as the task overload, but the id comes from the row's ActionId column.
            DelayedTaskControl.RunDelayedTask(new DelayedTask(new RenameDelegate(
                delegate(decimal id)
                {
                    EnsureVisible(id);
                }), this, row["ActionId"]), 100);
        }

        private bool IsItemSelected()
        {
            // Serves as the enabled check for the remove and rename links.
            return listView1.SelectedItems.Count > 0;
        }

        private void OfflineList_SetContextLinks()
        {
            ContextLinksCollection col = new ContextLinksCollection();

            // Remove and rename carry IsItemSelected, so they are enabled only with a selection;
            // add is always offered.
            col.Add(new LinkDef("OFFLINE_ADD_ACTION", Resources.context_add, CreateAction, null));
            col.Add(new LinkDef("OFFLINE_REMOVE_ACTION", Resources.context_delete, DeleteSelectedOffline, IsItemSelected));
            col.Add(new LinkDef("OFFLINE_RENAME_ACTION", Resources.context_rename, RenameSelected, IsItemSelected));

            ContextLinksCollection emptyCol = new ContextLinksCollection();
            // Fallback set with only the add link.
            emptyCol.Add(new LinkDef("OFFLINE_ADD_ACTION", Resources.context_add, CreateAction));

            // Registers the add-only set as the default links for the context menu.
            this.AddLinksDefault(contextMenuStrip1.Items, emptyCol);

            CaseDef[] lists = {
                            new CaseDef("Action", col)
                     };

            // The Action case is registered for both the links and the context menu, then made
            // active.
            this.AddLinksSwitch(lists[0]);
            this.AddLinksSwitch(contextMenuStrip1.Items, lists);
            this.SwitchLinks("Action");

        }

        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Re-evaluates link state so the IsItemSelected checks follow the selection.
            this.UpdateLinks();
        }

        private void Rename(OfflineListItem sli)
        {
            if (sli == null)
                return;

            // Scrolls the item into view before reading its bounds, so the editor opens over the
            // visible label.
            sli.ListView.EnsureVisible(sli.Index);

            Rectangle r = sli.GetBounds(ItemBoundsPortion.Label);
            ELLELIX_SRVT_OFFLINE_ACTIONS_Entity source = new ELLELIX_SRVT_OFFLINE_ACTIONS_Entity(sli.Data.Row);

            // Excludes the row itself from the duplicate check. For ActionId 7 this gives
            // "ActionId <> 7", so keeping the current name is not reported as taken.
            string selectCondition = String.Format("{0} <> {1}",
                Constants.ELLELIX_SRVT_OFFLINE_ACTIONS.ActionId.ColumnName, source.ActionId);

            // A DBNull name is edited as an empty string.
            string oldName = sli.Data.Row.GetObject("pName") is System.DBNull ? string.Empty : sli.Data.Row.GetString("pName");
            string input = oldName;

            // Cancelling the first edit leaves the name unchanged.
            if (TextEditDlg.GetTextFromUser(ref input, sli.ListView.PointToScreen(r.Location), r.Size))
            {
                if (input == null)
                    return;
                bool nameOk = false;
                // The loop repeats until the name is non-empty and not used by another action.
                while (!nameOk)
                {
                    // A name equal to the old name is never counted as existing.
                    bool nameExists = Common.Utils.NameExists(
                            input,
                            "ELLELIX_SRVT_OFFLINE_ACTIONS",
                            "pName",
                            selectCondition) && input != oldName;

                    bool nameEmpty = input == string.Empty;

                    if (nameExists)
                    {
                        MessageBox.Show(String.Format(National.GetText("DLG_NAME_ALREADY_EXISTS"), input));

                        // Cancelling after a duplicate warning aborts without saving.
                        if (!TextEditDlg.GetTextFromUser(
                            ref input,
                            sli.ListView.PointToScreen(r.Location),
                            r.Size
                            ))
                            return;
                    }
                    else if (nameEmpty)
                    {
                        MessageBox.Show(National.GetText("DLG_NAME_ACTION_EMPTY_NAME"));
                        if (TextEditDlg.GetTextFromUser(
                            ref input,
                            sli.ListView.PointToScreen(r.Location),
                            r.Size
                            ))
                        {
                            // no condition to name, is default - edit is done
                        }
                        else
                        {
                            // set name to last one - edit is breaked
                            input = oldName;
                        }
                    }
                    else
                    {
                        nameOk = true;
                    }

                }
                // Writes the accepted name into the row's pName column.
                sli.Data["pName"] = input;
            }
        }

        public void RenameSelected()
        {
            // Renaming is done only when exactly one item is selected.
            if (listView1.SelectedItems.Count == 1)
            {
                Rename(listView1.SelectedItems[0] as OfflineListItem);
            }
        }

        private void listView1_DoubleClick(object sender, EventArgs e)
        {
            RenameSelected();
        }
    }
}
