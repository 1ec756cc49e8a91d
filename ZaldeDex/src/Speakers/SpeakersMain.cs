/*
 * Manages speakers and connections in one view: a speakers list, a connection list and a
 * properties panel. A focus detector decides which list is active. Focus and selection changes
 * clear the other list, set the "PropType" parameter, push SpeakerId and ChannelId into the
 * properties view, and re-evaluate the context links. Bursts of speaker selection events are
 * collapsed into one refresh on Application.Idle. Database work runs through DbXmlExecutor tasks
 * or Accessor reads whose callbacks update the lists afterwards. The saved SpeakersMainCfg arrives
 * through LoadCustomConfig. It is applied only after the speaker assign reports its data loaded,
 * again deferred to an idle pass.
 */
namespace ZaldeDex.Speakers
{
    using CommonUtils.ContextLinks;
    using ZaldeDex.ContextLinks;
    using ZaldeDex.Properties;
    using ZaldeDex.Common;
    using MapEditor;
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using Wrapper;
    using System.Windows.Forms;

    public partial class SpeakersMain : NetSpkMainView
    {
        /// <summary>
        /// Config delivered by LoadCustomConfig or built in SaveCustomConfig. SetFromCfg reads it,
        /// so it must be set before the deferred restore runs.
        /// </summary>
        private SpeakersMainCfg m_cfg;
        /// <summary>
        /// Assign that fills speakersList1. It stays null until Init runs, which is why the link
        /// predicates and count formatters check it.
        /// </summary>
        private AssignSpeakers m_filedSpks;
        /// <summary>
        /// Handle returned by AddNeededPar for the all-speakers source. GetDataRow passes it to
        /// GetNeededPar to find rows by SpeakerId.
        /// </summary>
        private int m_allSpks;
        private int m_detectedSpks;
        /// <summary>
        /// True while a deferred selection refresh is queued on Application.Idle, so a burst of
        /// SelectedIndexChanged events yields a single refresh.
        /// </summary>
        private bool view_SelectedIndexChanging = false;
        /// <summary>
        /// Callback kept across the asynchronous read in Get1stPossibleConnectionId. A second
        /// request made before the first completes replaces it.
        /// </summary>
        private ReturnDelegate carryDel;
        private IContainer components;
        private ImageList imageList3;
        private EllelixSplitContainer EllelixSplitContainer1;
        private ContextMenuStrip contextMenuStrip1;
        private CommonUtils.SkinnedBackground skinnedBackground1;
        private CommonUtils.Components.FocusDetector focusDetector1;
        private ConnectionList connectionList1;
        private CommonUtils.SkinnedBackground skinnedBackground2;
        private CommonUtils.SkinnedBackground skinnedBackground3;
        private Label label2;
        private Panel panel2;
        private EllelixSplitContainer ellelixSplitContainer2;
        private SpeakersList speakersList1;
        private SpeakersVarProps speakersVarProps1;
        private Panel panel1;
        private CommonUtils.SkinnedBackground skinnedBackground4;

        /// <summary>
        /// Wires both lists into the focus detector and the shared context menu, seeds the provided
        /// parameters with -1, and sets the speakers list's initial view mode. The real AppId and
        /// the speaker data arrive later, in Init.
        /// </summary>
        public SpeakersMain()
        {
            this.InitializeComponent();

            // attach select event helper
            this.speakersList1.View.SelectedIndexChanged += View_SelectedIndexChanged;

            // prepare speaker image lists
            this.speakersList1.SmallImageList = AdminMain.SpeakersListSmallImages;
            this.speakersList1.LargeImageList = AdminMain.SpeakersListLargeImages;

            // Registers the config type so the load and save events hand this view a
            // SpeakersMainCfg.
            this.AddCustomConfig(typeof(SpeakersMainCfg), false);
            this.AddChildView(this.connectionList1);
            this.AddChildView(this.speakersVarProps1);

            // Only these two list views are tracked, so FocusChanged and every "is focused" check
            // compare against one of them.
            this.focusDetector1.Slaves.Add(this.connectionList1.listView1);
            this.focusDetector1.Slaves.Add(this.speakersList1.listView1);
            this.connectionList1.listView1.SelectedIndexChanged += new EventHandler(this.ConnectionList_SelectedIndexChanged);
            this.connectionList1.listView1.MouseDoubleClick += new MouseEventHandler(this.listView1_MouseDoubleClick);
            this.connectionList1.listView1.ContextMenuStrip = this.contextMenuStrip1;

            // AppId stays -1 until the GetSpeakersAppId query in Init returns.
            this.ProvidedUpdateBegin();
            this.SetProvidedPar("AppId", -1M);
            this.ProvidedUpdateEnd();

            // The properties view starts with no speaker, group or channel selected, each set to
            // -1.
            this.speakersVarProps1.ProvidedUpdateBegin();
            this.speakersVarProps1.SetProvidedPar("SpeakerId", -1M);
            this.speakersVarProps1.SetProvidedPar("GroupId", -1M);
            this.speakersVarProps1.SetProvidedPar("ChannelId", -1M);
            this.speakersVarProps1.ProvidedUpdateEnd();

            this.m_allSpks = 0;

            // Passing nulls is fine because this handler only refreshes the links.
            this.listView1_SelectedIndexChanged(null, null);

            // Initial mode only; SetFromCfg replaces it with the saved speakersViewType.
            this.speakersList1.listView1.View = View.LargeIcon;

            this.speakersList1.checkBox1.Visible = false;
        }

        /// <summary>
        /// Registers the two needed speaker parameters after base.Init, then builds the assign that
        /// loads them into speakersList1. It hooks the load-done and count events that drive config
        /// restore, overlays and links.
        /// </summary>
        public override void Init()
        {
            base.Init();

            // The returned ints identify the parameters. They are passed to AssignSpeakers here
            // and to GetNeededPar later.
            this.m_allSpks = this.AddNeededPar("ELLELIX_SRVT_SPEAKERS", "", "");
            this.m_detectedSpks = this.AddNeededPar("ELLELIX_SRVT_DETECTED_SPEAKERS", "", "");
            AssignSpeakers.ViewFilter filter = AssignSpeakers.ViewFilter.SPKS_ENUM_VIEWFILTER_ALL;
            this.m_filedSpks = new AssignSpeakers(this, this.speakersList1, this.m_allSpks, this.m_detectedSpks, -1, filter);
            // SetDataDone schedules the config restore; CountChanged toggles the empty-list
            // overlay and refreshes the links.
            this.m_filedSpks.SetDataDone += new EventHandler(this.OnSpeakersLoaded);
            this.m_filedSpks.CountChanged += new AssignSpeakers.SpeakerListItemsCountChangedHandler(this.speakerList_CountChanged);
            this.AddAssign(this.m_filedSpks);

            // Fixes the list to show all speakers and stops the user from changing the filter.
            this.speakersList1.Settings.AllowFilterChange = false;
            this.speakersList1.Settings.Filter = filter;

            // this is to initialize AppId to myself. Set provided par is asynchronous and would get the value after asking db for it.
            // And we need it even sooner
            // This is queried here and not from App, so that in standalone application setting Speakers it would work right too
            DbXmlExecutor.Execute("GetSpeakersAppId", delegate(DbXmlTask task)
            {
                // Runs when the query completes, possibly after the link updates below have
                // already run with the -1 AppId.
                decimal ret = (decimal)task.GetVar("retAppId", true);
                this.ProvidedUpdateBegin();
                this.SetProvidedPar("AppId", ret);
                this.ProvidedUpdateEnd();

            });

            // now update links text once again to display right info after successful query
            ZaldeDex.ContextLinks.ContextLinksViewExtension.UpdateLinks(this);
            ZaldeDex.ContextLinks.ContextLinksViewExtension.UpdateLinkTexts(this);
        }

        /// <summary>
        /// With exactly one connection selected, ChannelId becomes the first column of its DataRow,
        /// the connection id. Any other count, including several, sends -1 so the properties view
        /// shows no channel.
        /// </summary>
        private void ConnectionList_SelectedIndexChanged(object sender, EventArgs e)
        {
            ListView lv = sender as ListView;
            if (lv.SelectedItems.Count == 1)
            {
                DataRow row = lv.SelectedItems[0].Tag as DataRow;
                this.speakersVarProps1.ProvidedUpdateBegin();
                this.speakersVarProps1.SetProvidedPar("ChannelId", (decimal) row[0]);
                this.speakersVarProps1.ProvidedUpdateEnd();
            }
            else
            {
                this.speakersVarProps1.ProvidedUpdateBegin();
                this.speakersVarProps1.SetProvidedPar("ChannelId", (decimal) (decimal.MinusOne));
                this.speakersVarProps1.ProvidedUpdateEnd();
            }
            this.RefreshLinks();
        }

        /// <summary>
        /// Scans the connection items and returns true as soon as one is selected. It gives the
        /// same answer as checking for a non-empty selection.
        /// </summary>
        private bool IsListItemSelected()
        {
            foreach (object obj2 in this.connectionList1.listView1.Items)
            {
                if (((ListViewItem) obj2).Selected)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Also called directly by the constructor with null arguments.
        /// </summary>
        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.RefreshLinks();
        }

        /// <summary>
        /// Click handler of the overlay on an empty speakers list; it starts creating a connection.
        /// </summary>
        private void CreateConnectionDb(object sender, OverlayPanel.OverlayPanelEventArgs args)
        {
            this.CreateNewConnection();
        }

        /// <summary>
        /// Refreshes the links, then shows an overlay over any list that became empty or hides it
        /// once items exist. Only speakersList1 gets a clickable overlay that creates a connection;
        /// any other list gets fixed text with no handler.
        /// </summary>
        private void speakerList_CountChanged(SpeakersList speakerList)
        {
            this.RefreshLinks();

            // overlaypanel
            if (speakerList.View.Items.Count == 0)
            {
                if (speakerList == this.speakersList1)
                {
                    OverlayPanel.Create<OverlayPanel>(speakerList.View, CommonUtils.National.GetText("OVERLAY_SPKS_CONN_CREATE_CONNECTION"), new OverlayPanel.OverlayClickHandler(this.CreateConnectionDb));
                }
                else
                {
                    OverlayPanel.Create<OverlayPanel>(speakerList.View, "Zde bude text popisujici zakladni funkcnost groupboxu,\nvysvetlujici, proc je momentalne prazdny", null);
                }
            }
            else
            {
                OverlayPanel.Hide(speakerList.View);
            }
        }

        /// <summary>
        /// Switches to case 0, the only case registered in SpeakersMain_SetContextLinks, and then
        /// re-evaluates enable states and texts for it. Switching first makes the updates apply to
        /// the active case.
        /// </summary>
        private void RefreshLinks()
        {
            this.SwitchLinks(0);
            this.UpdateLinks();
            this.UpdateLinkTexts();
        }

        /// <summary>
        /// The first event sets the flag and queues the idle handler; later events return until it
        /// runs. Removing before adding keeps a single subscription.
        /// </summary>
        private void View_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.view_SelectedIndexChanging)
            {
                return;
            }
            this.view_SelectedIndexChanging = true;
            Application.Idle -= new EventHandler(this.DelayedView_SelectedIndexChanged);
            Application.Idle += new EventHandler(this.DelayedView_SelectedIndexChanged);
        }

        /// <summary>
        /// Unsubscribes itself so it runs once per queueing. The flag is cleared only after both
        /// refreshes, so selection events raised during them do not queue another pass.
        /// </summary>
        private void DelayedView_SelectedIndexChanged(object sender, EventArgs e)
        {
            Application.Idle -= new EventHandler(this.DelayedView_SelectedIndexChanged);
            this.RefreshLinks();
            this.RefreshProp();
            this.view_SelectedIndexChanging = false;
        }

        /// <summary>
        /// Refreshes the links when a tree selection changes.
        /// </summary>
        private void groupBoxes_SelectionChanged(object sender, TreeViewEventArgs e)
        {
            this.RefreshLinks();
        }

        /// <summary>
        /// Starts an asynchronous read of every Id in MSGBT_CHAN and keeps del for
        /// OnGet1stPossibleConnectionIdDone to call with the first free id. A null delegate throws
        /// at once.
        /// </summary>
        private void Get1stPossibleConnectionId(ReturnDelegate del)
        {
            if (del == null)
            {
                throw new NullReferenceException("Delegate shoud not be null!");
            }
            this.carryDel = del;
            this.Accessor.Begin(new WrapperVoidDel(this.OnGet1stPossibleConnectionIdDone));
            this.Accessor.ReadColumns("MSGBT_CHAN", "Id");
            this.Accessor.End();
        }

        /// <summary>
        /// Walks the ids in ascending order, counting up from 1 while each id equals the counter,
        /// and stops at the first gap. Example: ids 1, 2, 4 give 1→2→3, 3≠4 stops, result 3; ids 2,
        /// 3 give 1; an empty table gives 1. If the table or the row array is null, it returns
        /// without calling the delegate and carryDel stays set.
        /// </summary>
        private void OnGet1stPossibleConnectionIdDone()
        {
            DbDataTable table = this.Accessor.GetTable("MSGBT_CHAN");
            if (table == null)
            {
                return;
            }
            int index = table.Columns.IndexOf("Id");
            DataRow[] rowArray = table.Select("", "Id ASC");
            if (rowArray == null)
            {
                return;
            }
            decimal id = 1M;
            if (rowArray.Length != 0)
            {
                foreach (DataRow row in rowArray)
                {
                    if (id != ((decimal) row[index]))
                    {
                        break;
                    }
                    id += 1M;
                }
            }
            // The field is cleared before the call, so the callback can start a new request
            // without it being overwritten afterwards.
            ReturnDelegate del = this.carryDel;
            this.carryDel = null;
            if (del != null)
            {
                del(id);
            }
        }

        /// <summary>
        /// Re-runs the count logic for speakersList1 only, to show or hide its overlay.
        /// </summary>
        private void UpdateOverlayPanels()
        {
            this.speakerList_CountChanged(this.speakersList1);
        }

        /// <summary>
        /// For speakers, filters the all-speakers table with "SpeakerId=&lt;id&gt;" (id 5 gives
        /// "SpeakerId=5") and returns the first match. It returns null when the data is not loaded,
        /// nothing matches, or getGroup is true.
        /// </summary>
        private DataRow GetDataRow(decimal id, bool getGroup)
        {
            if (!getGroup)
            {
                DataView neededPar = this.GetNeededPar(null, this.m_allSpks);
                if (neededPar != null)
                {
                    DataRow[] rowArray = neededPar.Table.Select("SpeakerId=" + id.ToString());
                    if ((rowArray != null) && (rowArray.Length != 0))
                    {
                        return rowArray[0];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the Id of the first selected item when container is a ListView, casting that
        /// item to Speaker. It returns -1 for a non-ListView or an empty selection; isGroup always
        /// ends false.
        /// </summary>
        private decimal GetSelectedId(bool findGroup, Control container, out ListView.SelectedListViewItemCollection selectedItems, out bool isGroup)
        {
            isGroup = true;
            selectedItems = null;
            isGroup = false;
            ListView lv = container as ListView;
            if (lv != null)
            {
                selectedItems = lv.SelectedItems;
                if (selectedItems.Count <= 0)
                {
                    return -1M;
                }
                return (selectedItems[0] as Speaker).Id;
            }
            return -1M;
        }

        /// <summary>
        /// Completion of InsertConnection. When the returned id is above -1, clears the connection
        /// selection and selects the item whose row id matches. Nothing is selected if that row is
        /// not listed yet.
        /// </summary>
        private void On_InsertConn_End(DbXmlTask task)
        {
            decimal num = -1M;
            if (task != null)
            {
                if ((num = (decimal) task.GetVar("InsertConnection_connId", true)) > -1M)
                {
                    this.connectionList1.listView1.SelectedItems.Clear();
                    foreach (ListViewItem item in this.connectionList1.listView1.Items)
                    {
                        if (((decimal) (item.Tag as DataRow)[0]) == num)
                        {
                            item.Selected = true;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Completion of InsertSpks: clears the speakers selection and re-evaluates the links.
        /// </summary>
        private void On_InsertSpk_End(DbXmlTask task)
        {
            this.speakersList1.DeselectAllItems();
            this.RefreshLinks();
        }

        /// <summary>
        /// Completion of InsertSpk: opens renaming for the new spkId, passing no list item.
        /// </summary>
        private void On_InsertNewSpk_End(DbXmlTask task)
        {
            this.Rename((decimal) task.GetVar("spkId", true), false, null);
        }

        /// <summary>
        /// Schedules EnsureSelected with a delay value of 100.0 and a null node, instead of calling
        /// it directly inside the task callback.
        /// </summary>
        private void On_InsertGrp_End(DbXmlTask task)
        {
            if (task == null)
            {
                return;
            }
            decimal id = (decimal) task.GetVar("grpId", true);

            DelayedTaskControl.RunDelayedTask(new DelayedTask(new RenameDelegate(this.EnsureSelected), this, new object[] { id, true, null }), 100.0);
        }

        /// <summary>
        /// Only when the speakers list has focus. The loop skips selected items while they are
        /// unfiled Speakers and stops at the first filed one, leaving selectedItem as the last item
        /// examined. Example: selection [detected A, filed B] skips A and renames B; if every
        /// selected item is detected, the last one is used. An empty selection leaves selectedItem
        /// null and throws.
        /// </summary>
        private void Rename()
        {
            if (this.focusDetector1.Focused == this.speakersList1.View)
            {
                // it will open the renaming dialog only for the 1st filed speaker
                int i = 0;
                Speaker selectedItem = null;
                while (i < this.speakersList1.View.SelectedItems.Count)
                {
                    Speaker spk = this.speakersList1.View.SelectedItems[i] as Speaker;
                    selectedItem = spk;
                    if ((spk != null) && !selectedItem.Filed)
                    {
                        i++;
                        continue;
                    }
                    break;
                }
                if (selectedItem == null)
                {
                    throw new NullReferenceException("FUCKAAAAAAAA!!!!");
                }
                this.Rename(selectedItem.Id, false, selectedItem);
            }
            this.RefreshLinks();
        }

        /// <summary>
        /// Renames the first selected connection through its "Name" column; with no selection it
        /// only refreshes the links.
        /// </summary>
        private void RenameConnection()
        {
            if (this.connectionList1.listView1.SelectedItems.Count > 0)
            {
                ListViewItem lvi = this.connectionList1.listView1.SelectedItems[0];
                DataRow dr = lvi.Tag as DataRow;
                Rename(lvi, dr, "Name");
            }
            this.RefreshLinks();
        }

        /// <summary>
        /// Speaker rows keep their name in "pName".
        /// </summary>
        private static void Rename(ListViewItem lvi, DataRow dr)
        {
            Rename(lvi, dr, "pName");
        }

        /// <summary>
        /// Opens an edit box over the item's label. A cancelled or empty entry keeps the old name.
        /// While the entered name already exists in that table column and differs from the old one,
        /// the user is told and asked again; cancelling there reverts to the old name. Example: old
        /// "A", user enters existing "B", is prompted again and enters "A", and the loop ends. The
        /// result is always written back to the row, even when unchanged. A DB null shows as "NO
        /// NAME".
        /// </summary>
        private static void Rename(ListViewItem lvi, DataRow dr, string columnName)
        {
            if ((lvi == null) || (dr == null))
            {
                return;
            }
            ListView lv = lvi.ListView;
            string newName = (string)Utils.GetValueFromDBObject(dr[columnName], "NO NAME");
            string oldName = newName;

            // getting bounds
            Rectangle labelBounds = lvi.GetBounds(ItemBoundsPortion.Label);
            Point screenLoc = lv.PointToScreen(labelBounds.Location);
            if (!(TextEditDlg.GetTextFromUser(ref newName, screenLoc, labelBounds.Size) &&
                (!string.IsNullOrEmpty(newName))))
            {
                newName = oldName;
            }
            else
            {
                while (Utils.NameExists(newName, dr.Table.TableName, columnName, null) && (newName != oldName))
                {
                    MessageBox.Show(string.Format(CommonUtils.National.GetText("DLG_NAME_ALREADY_EXISTS"), newName));
                    if (!TextEditDlg.GetTextFromUser(ref newName, screenLoc, labelBounds.Size))
                    {
                        newName = oldName;
                    }
                }
            }
            dr[columnName] = newName;
        }

        /// <summary>
        /// Selects node when it is a ListViewItem; id and isGroup do not affect the result.
        /// </summary>
        private void EnsureSelected(decimal id, bool isGroup, object node)
        {
            ListViewItem lvi = node as ListViewItem;
            if (lvi != null)
            {
                lvi.Selected = true;
            }
        }

        /// <summary>
        /// Finds the speaker row for id and renames it, using node as the list item.
        /// </summary>
        private void Rename(decimal id, bool isGroup, object node)
        {
            DataRow dr = this.GetDataRow(id, isGroup);
            Rename(node as ListViewItem, dr);
            this.RefreshLinks();
        }

        /// <summary>
        /// Sends the Ids of all selected speakers to DeleteSpks as one array and refreshes the
        /// links when the task completes.
        /// </summary>
        private void RemoveSelectedSpeakersFromDb()
        {
            DbXmlArray deletingRows = new DbXmlArray(this.speakersList1.View.SelectedItems.Count);
            foreach (Speaker spk in this.speakersList1.View.SelectedItems)
            {
                deletingRows.Add(spk.Id);
            }
            DbXmlTaskDone done = delegate(DbXmlTask task)
                    {
                        this.RefreshLinks();
                    };
            DbXmlExecutor.Execute("DeleteSpks", done, deletingRows);
        }

        /// <summary>
        /// Only acts when the speakers list has focus. Each selected speaker becomes a "SPEAKER"
        /// destination of the session; no completion callback is given.
        /// </summary>
        private void InsertSelectedRecordsToSession(decimal sessionId)
        {
            if (this.focusDetector1.Focused == this.speakersList1.View)
            {
                DbXmlArray dest = new DbXmlArray(this.speakersList1.View.SelectedItems.Count);
                foreach (Speaker spk in this.speakersList1.View.SelectedItems)
                {
                    dest.Add(new Destination(spk.Id, "SPEAKER"));
                }
                DbXmlExecutor.Execute("InsertDestinationsToSession", null, sessionId, dest, false);
            }
        }

        /// <summary>
        /// Inserts a "NetSpeaker" row with empty name fields; completion opens renaming for the new
        /// id.
        /// </summary>
        private void InsertNewSpeakerToDb()
        {
            DbXmlTaskDone done = new DbXmlTaskDone(this.On_InsertNewSpk_End);
            DbXmlExecutor.Execute("InsertSpk", done, "NetSpeaker", "", "");
        }

        /// <summary>
        /// Requests detectedSpeakersCount unused numbered names based on the localized NEW_SPEAKER
        /// text. The callback hands them out in order, names[0], names[1] and so on, to the
        /// selected unfiled speakers, then inserts those speakers. Selected unfiled speakers must
        /// not outnumber the names, or idx runs past the array.
        /// </summary>
        private void AddSpkToDb()
        {
            DbXmlArray detectedSpeakers = new DbXmlArray(this.m_filedSpks.SpeakersCount.detectedSpeakersCount);

            Utils.GetFirstUsableCounteredNames(this.Accessor, CommonUtils.National.GetText("NEW_SPEAKER"), "ELLELIX_SRVT_SPEAKERS", "pName", this.m_filedSpks.SpeakersCount.detectedSpeakersCount, delegate(string[] names)
            {
                int idx = 0;
                foreach (Speaker spk in this.speakersList1.View.SelectedItems)
                {
                    if (!spk.Filed)
                    {
                        spk.SpkName = names[idx++];

                        detectedSpeakers.Add(spk);
                    }
                }

                DbXmlExecutor.Execute("InsertSpks", new DbXmlTaskDone(this.On_InsertSpk_End), detectedSpeakers);
            }
            );
        }

        /// <summary>
        /// Acts only with exactly one connection selected, passing its id from the row's first
        /// column.
        /// </summary>
        private void RemoveConnection()
        {
            if (this.connectionList1.listView1.SelectedItems.Count == 1)
            {
                DbXmlTaskDone done = delegate(DbXmlTask task)
                    {
                        this.RefreshLinks();
                    };
                DbXmlExecutor.Execute("DeleteConnection", done, (decimal) (this.connectionList1.listView1.SelectedItems[0].Tag as DataRow)[0], false);
            }
        }

        /// <summary>
        /// Chains three asynchronous steps: find the first free id, find the first usable numbered
        /// name, then InsertConnection, whose completion selects the new item.
        /// </summary>
        private void CreateNewConnection()
        {            
            this.Get1stPossibleConnectionId(new ReturnDelegate(delegate(decimal id)
            {
                Utils.GetFirstUsableCounteredName(this.Accessor, CommonUtils.National.GetText("NEW_CONNECTION"), "MSGBT_CHAN", "Name", delegate(string newConnectionName)
                {
                    DbXmlExecutor.Execute("InsertConnection", new DbXmlTaskDone(this.On_InsertConn_End), id, newConnectionName);
                }
                );
            }));
        }

        /// <summary>
        /// SpeakerId and ChannelId come from the selected speaker only when exactly one is
        /// selected; otherwise both are -1. ChannelId is written only when the speakers list has
        /// focus, so a channel chosen in the connection list is left in place.
        /// </summary>
        private void RefreshProp()
        {
            decimal spkId = -1M;
            decimal connId = -1M;
            Speaker selected = (this.speakersList1.View.SelectedItems.Count == 1) ? (this.speakersList1.View.SelectedItems[0] as Speaker) : null;

            if (selected != null)
            {
                spkId = selected.Id;
                connId = selected.ChannelId;
            }

            this.speakersVarProps1.ProvidedUpdateBegin();
            this.speakersVarProps1.SetProvidedPar("SpeakerId", spkId);
            if (this.focusDetector1.Focused == this.speakersList1.listView1)
            {
                this.speakersVarProps1.SetProvidedPar("ChannelId", connId);
            }
            this.speakersVarProps1.ProvidedUpdateEnd();
        }

        #region ContextMenu actions
        /// <summary>
        /// Context menu action that files the selected detected speakers.
        /// </summary>
        private void m_addSpk2Db_Click(object sender, EventArgs e)
        {
            this.AddSpkToDb();
        }

        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            // The RightClickHelper can send a opening event from a different control than itselft if the opening event is raised artificially.
            this.contextMenuStrip1.Tag = ((ContextMenuStrip) sender).SourceControl;
        }

        /// <summary>
        /// True only if the assign exists, something is selected, at least one detected speaker is
        /// counted, and the speakers list has focus.
        /// </summary>
        private bool IsDetectedSpeakerSelected()
        {
            if (this.m_filedSpks == null)
            {
                return false;
            }
            if ((this.speakersList1.View.SelectedItems.Count <= 0) || (this.m_filedSpks.SpeakersCount.detectedSpeakersCount <= 0))
            {
                return false;
            }
            return (this.focusDetector1.Focused == this.speakersList1.View);
        }

        /// <summary>
        /// Same checks as IsDetectedSpeakerSelected, but against the database speaker count.
        /// </summary>
        private bool IsDBSpeakerSelected()
        {
            if (this.m_filedSpks == null)
            {
                return false;
            }
            if ((this.speakersList1.View.SelectedItems.Count <= 0) || (this.m_filedSpks.SpeakersCount.databaseSpeakersCount <= 0))
            {
                return false;
            }
            return (this.focusDetector1.Focused == this.speakersList1.View);
        }

        /// <summary>
        /// Enabled only when the database speaker count is exactly 1, something is selected, and
        /// the speakers list has focus.
        /// </summary>
        private bool IsThereSpeakerToRename()
        {
            if (this.m_filedSpks == null)
            {
                return false;
            }
            if (this.speakersList1.View.SelectedItems.Count <= 0)
            {
                return false;
            }
            return ((this.m_filedSpks.SpeakersCount.databaseSpeakersCount == 1) && (this.focusDetector1.Focused == this.speakersList1.View));
        }

        /// <summary>
        /// Exactly one selected connection; several disable the connection links.
        /// </summary>
        private bool IsConnectionSelected()
        {
            return (this.connectionList1.listView1.SelectedIndices.Count == 1);
        }

        /// <summary>
        /// Text of the single selected speaker when the speakers list has focus; otherwise a fixed
        /// fallback string.
        /// </summary>
        private string GetItemNameFromFocusedGroupBox()
        {
            if (this.focusDetector1.Focused == this.speakersList1.View)
            {
                if (this.speakersList1.View.SelectedIndices.Count == 1)
                {
                    return ((Speaker) this.speakersList1.View.SelectedItems[0]).Text;
                }
            }
            return "<o^))>-{ /t <- this is fish! if you see it, aliens are going to take over the planet!";
        }

        /// <summary>
        /// Inserts the text of the first filed speaker in the selection, or the localized
        /// COMMON_UNKNOWN when none is filed.
        /// </summary>
        private string PrintDbSpeaker(string format)
        {
            string s = CommonUtils.National.GetText("COMMON_UNKNOWN");
            foreach (Speaker spk in this.speakersList1.View.SelectedItems)
            { 
                if (spk.Filed)
                {
                    s = spk.Text;
                    break;
                }
            } 
            return string.Format(format, s);
        }

        private string PrintItemName(string format)
        {
            return string.Format(format, this.GetItemNameFromFocusedGroupBox());
        }

        /// <summary>
        /// {0} gets the detected count and {1} a localized word chosen by it: a count of 1 uses
        /// SPKS_ADD_TO_SPEAKERS_SINGLE, any other count uses the MULTIPLE key.
        /// </summary>
        private string PrintDetectedSpeaker(string format)
        {
            int detectedSpeakersCount = this.m_filedSpks.SpeakersCount.detectedSpeakersCount;
            string s = CommonUtils.National.GetText(detectedSpeakersCount == 1 ? "SPKS_ADD_TO_SPEAKERS_SINGLE" : "SPKS_ADD_TO_SPEAKERS_MULTIPLE");
            return string.Format(format, detectedSpeakersCount, s);
        }

        /// <summary>
        /// {0} gets the number of selected speakers and {1} an empty string.
        /// </summary>
        private string PrintSpeaker(string format)
        {
            return string.Format(format, this.speakersList1.View.SelectedIndices.Count, "");
        }

        /// <summary>
        /// Uses 0 before Init has created the assign.
        /// </summary>
        private string FormatSelectedSpeakersCount(string format)
        {
            return string.Format(format, (this.m_filedSpks == null) ? 0 : this.m_filedSpks.SpeakersCount.databaseSpeakersCount);
        }

        /// <summary>
        /// Needs at least one selected connection; with none, indexing SelectedItems throws.
        /// </summary>
        private string FormatSelectedConnection(string format)
        {
            return string.Format(format, this.connectionList1.listView1.SelectedItems[0].Text);
        }
        #endregion

        /// <summary>
        /// Defines six links, each with an action and an enable predicate, in the single case 0,
        /// and binds that case to both the view and the context menu. Create connection is enabled
        /// when the connection list has focus or the speakers list is empty.
        /// </summary>
        private void SpeakersMain_SetContextLinks()
        {
            ContextLinksCollection items = new ContextLinksCollection();
            items.Add(new LinkDef("SPKS_REMOVE_SPKS_FROM_DB", Resources.context_delete, new LinkVoidDelegate(this.RemoveSelectedSpeakersFromDb), new LinkBoolDelegate(this.IsDBSpeakerSelected)));
            items.Add(new LinkDef("SPKS_CONN_REMOVE_CONNECTION", Resources.context_delete, new LinkVoidDelegate(this.RemoveConnection), new LinkBoolDelegate(this.IsConnectionSelected)));            
            items.Add(new LinkDef("SPKS_ADD_TO_SPEAKERS", Resources.context_add, new LinkVoidDelegate(this.AddSpkToDb), new LinkBoolDelegate(this.IsDetectedSpeakerSelected)));            
            items.Add(new LinkDef("SPKS_CONN_CREATE_CONNECTION", Resources.context_create, new LinkVoidDelegate(this.CreateNewConnection), new LinkBoolDelegate(() => {return focusDetector1.Focused == connectionList1.listView1 || speakersList1.View.Items.Count == 0;})));
            items.Add(new LinkDef("SPKS_RENAME_DB_SPK", Resources.context_rename, new LinkVoidDelegate(this.Rename), new LinkBoolDelegate(this.IsThereSpeakerToRename)));
            items.Add(new LinkDef("SPKS_CONN_RENAME_CONNECTION", Resources.context_rename, new LinkVoidDelegate(this.RenameConnection), new LinkBoolDelegate(this.IsConnectionSelected)));

            CaseDef[] cases = {
                new CaseDef(0, items),
            };

            // Connect the link cases with the view.
            this.AddLinksSwitch(cases[0]);
            // Also connect the cases with the context menu strip. If there is no context menu stop, null must be submitted here and the push menu will be deactivated basically.
            this.AddLinksSwitch(this.contextMenuStrip1.Items, cases);

            this.SwitchLinks(0);
        }

        #region GUI
        /// <summary>
        /// Maps a list view to its skinned background so focus changes can switch it; any other
        /// control gives null.
        /// </summary>
        private CommonUtils.SkinnedBackground GetSkinnedBg(Control ctrl)
        {
            // we need to draw custom bg for detected speakers listview
            if (ctrl == speakersList1.View)
            {
                return speakersList1.skinnedBackground1;
            }
            else if (ctrl == connectionList1.listView1)
            {
                return skinnedBackground2;
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Turns the previous list's background off and the new one's on. When focus really moved,
        /// it clears the previous list's selection first, so RefreshProp reads only the newly
        /// focused list. It then sets PropType to "Connection" when the new control sits in a
        /// ConnectionList and to "Speaker" otherwise.
        /// </summary>
        private void focusDetector1_FocusChanged(object sender, CommonUtils.Components.FocusDetectorEventArgs fe)
        {
            Utils.ChangeBg(false, this.GetSkinnedBg(fe.previouslyFocused));
            Utils.ChangeBg(true, this.GetSkinnedBg(fe.focused));
            
            if (fe.focused != fe.previouslyFocused)
            {
                ListView lw = fe.previouslyFocused as ListView;
                if (lw != null)
                {
                    lw.SelectedItems.Clear();
                }

                this.ProvidedUpdateBegin();
                this.SetProvidedPar("PropType", (fe.focused.Parent is ConnectionList) ? "Connection" : "Speaker");
                this.ProvidedUpdateEnd();

                this.RefreshProp();
                this.RefreshLinks();
            }
        }

        /// <summary>
        /// Once the view is attached to a parent, re-evaluates the empty-list overlay.
        /// </summary>
        private void SpeakersMain_ParentChanged(object sender, EventArgs e)
        {
            if (this.Parent != null)
            {
                this.UpdateOverlayPanels();
            }
        }

        /// <summary>
        /// One-shot idle handler: it unsubscribes itself before applying m_cfg.
        /// </summary>
        private void DelayedSetSelectionFromCfg(object sender, EventArgs e)
        {
            Application.Idle -= new EventHandler(this.DelayedSetSelectionFromCfg);
            this.SetFromCfg(this.m_cfg);
        }

        /// <summary>
        /// Defers the restore to the next idle pass after the speakers load. Removing before adding
        /// keeps only one pending restore.
        /// </summary>
        private void OnSpeakersLoaded(object sender, EventArgs args)
        {
            Application.Idle -= new EventHandler(this.DelayedSetSelectionFromCfg);
            Application.Idle += new EventHandler(this.DelayedSetSelectionFromCfg);
        }

        /// <summary>
        /// With a Connection selection and the connection panel shown, focuses that list and
        /// selects the row with the saved Id. With a Speaker selection, or whenever Panel1 is
        /// collapsed as InitializeComponent leaves it, restores the view mode and selects the
        /// speaker whose Id matches and whose Filed flag is true only for Speaker. Example:
        /// DetectedSpeaker id 7 with the panel collapsed selects the unfiled speaker 7. Any other
        /// case falls back to selecting the first connection on idle.
        /// </summary>
        private void SetFromCfg(SpeakersMainCfg sCfg)
        {
            if ((this.m_cfg.selectionType == SpeakersMainSelectionType.Connection) && !this.ellelixSplitContainer2.Panel1Collapsed)
            {
                this.connectionList1.listView1.Focus();
                foreach (ListViewItem lvi in this.connectionList1.listView1.Items)
                {
                    if (((decimal) (lvi.Tag as DataRow)["Id"]) == this.m_cfg.selectedId)
                    {
                        lvi.Selected = true;
                        return;
                    }
                }
            }
            else if ((this.m_cfg.selectionType == SpeakersMainSelectionType.Speaker) || this.ellelixSplitContainer2.Panel1Collapsed)
            {
                // first set type
                this.speakersList1.View.View = (View)sCfg.speakersViewType;
                this.speakersList1.View.Focus();

                foreach (Speaker spk in this.speakersList1.View.Items)
                {
                    if ((spk.Filed == (this.m_cfg.selectionType == SpeakersMainSelectionType.Speaker)) && (spk.Id == this.m_cfg.selectedId))
                    {
                        spk.Selected = true;
                        return;
                    }
                }
            }
            else
            {
                Application.Idle += new EventHandler(this.Application_Idle);
            }
        }

        /// <summary>
        /// Focuses the connection list and selects its first item, if any. It re-subscribes on
        /// every idle pass until the list actually holds focus.
        /// </summary>
        private void Application_Idle(object sender, EventArgs e)
        {
            Application.Idle -= new EventHandler(this.Application_Idle);
            this.connectionList1.listView1.Focus();
            if (this.connectionList1.listView1.Items.Count > 0)
            {
                this.connectionList1.listView1.Items[0].Selected = true;
            }
            if (!this.connectionList1.listView1.Focused)
            {
                Application.Idle += new EventHandler(this.Application_Idle);
            }
        }

        /// <summary>
        /// Only stores the config; it is applied once the speakers have loaded.
        /// </summary>
        private void SpeakersMain_LoadCustomConfig(DbCustomItem CustomItem)
        {
            this.m_cfg = (SpeakersMainCfg) CustomItem;
        }

        /// <summary>
        /// When the speakers list has focus and has a selection, saves the first selected speaker's
        /// Id, whether it is filed, and the view mode. Otherwise the type is saved as Connection,
        /// with the selected row's Id, or -1 for a detached row. If nothing is selected, the
        /// previous id is left unchanged.
        /// </summary>
        private void SpeakersMain_SaveCustomConfig(DbCustomItem CustomItem)
        {
            SpeakersMainCfg cfg = (SpeakersMainCfg) CustomItem;

            if (this.focusDetector1.Focused == this.speakersList1.View)
            {
                if (this.speakersList1.View.SelectedItems.Count > 0)
                {
                    Speaker spk;
                    if ((spk = this.speakersList1.View.SelectedItems[0] as Speaker) != null)
                    {
                        cfg.selectionType = spk.Filed ? SpeakersMainSelectionType.Speaker : SpeakersMainSelectionType.DetectedSpeaker;
                        cfg.selectedId = spk.Id;
                        cfg.speakersViewType = (int)this.speakersList1.View.View;
                    }
                }
            }
            else
            {
                if (this.connectionList1.listView1.SelectedItems.Count > 0)
                {
                    if (this.connectionList1.listView1.SelectedItems[0] != null)
                    {
                        DataRow dr = this.connectionList1.listView1.SelectedItems[0].Tag as DataRow;

                        cfg.selectedId = (dr != null)
                            && (dr.RowState != DataRowState.Detached) ? (decimal) dr["Id"] : -1;
                    }
                }
                cfg.selectionType = SpeakersMainSelectionType.Connection;
            }

            this.m_cfg = cfg;
        }

        /// <summary>
        /// Focuses the connection list first and then selects the first row whose Id equals the
        /// clicked id.
        /// </summary>
        private void speakersVarProps1_ConnectionLinkClicked(object sender, SpeakersVarProps.LinkClickArgs e)
        {
            this.connectionList1.listView1.Focus();
            foreach (ListViewItem lvi in this.connectionList1.listView1.Items)
            {
                if ((decimal)((DataRow)lvi.Tag)["Id"] == e.id)
                {
                    lvi.Selected = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Selects the first speaker whose serial number or Id matches; a detected speaker matches
        /// on its serial.
        /// </summary>
        private void speakersVarProps1_SpeakerLinkClicked(object sender, SpeakersVarProps.LinkClickArgs e)
        {
            this.speakersList1.listView1.Focus();
            foreach (Speaker spk in this.speakersList1.listView1.Items)
            {
                if (spk.SerialNumber == e.detectedSpkSerial || (spk.Id == e.id))
                {
                    spk.Selected = true;
                    return;
                }
            }
        }

        private void speakersList1_View_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.Rename();
        }

        private void listView1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.RenameConnection();
        }

        /// <summary>
        /// Closes the menu once its last item is removed, but only when no speaker is selected.
        /// </summary>
        private void contextMenuStrip1_ItemRemoved(object sender, ToolStripItemEventArgs e)
        {
            if ((this.contextMenuStrip1.Items.Count == 0) && (this.speakersList1.View.SelectedIndices.Count == 0))
            {
                this.contextMenuStrip1.Close();
            }
        }

        /// <summary>
        /// Matches EnsureSelected, so it can be scheduled through DelayedTask.
        /// </summary>
        private delegate void RenameDelegate(decimal par, bool par2, object par3);

        /// <summary>
        /// Receives the first free connection id from OnGet1stPossibleConnectionIdDone.
        /// </summary>
        private delegate void ReturnDelegate(decimal id);

        /// <summary>
        /// Saved in SpeakersMainCfg and read by SetFromCfg; Unknown is the default of a fresh
        /// config.
        /// </summary>
        public enum SpeakersMainSelectionType
        {
            Unknown = -1,
            Speaker = 0,
            DetectedSpeaker = 1,
            Connection = 2,
        }
    }
}
