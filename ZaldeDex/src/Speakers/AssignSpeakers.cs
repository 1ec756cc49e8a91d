/*
 * Keeps a list view of speakers in step with a speakers data view, a detected-speakers data view
 * and, when a group is selected, a group-records view, and turns tree selections into session
 * insert and delete commands. SetData with a null event rebuilds the list: it merges detected and
 * stored rows into one Speaker per MAC address, then shows those that pass the current filter,
 * adding cloned copies to a named group when a GroupId parameter is provided. SetData with an
 * event looks up a static handler by the hash of the changed row's table name, and that handler
 * patches only the affected items. Both paths then raise CountChanged and SetDataDone, with
 * Speaker.m_dbUpdating held true in between. Counts of selected speakers are cached and recomputed
 * lazily after the selection changes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Wrapper;
using System.Data;
using CommonUtils;

namespace ZaldeDex.Speakers
{
	/// <summary>
	/// The constructor must run first: it registers the data parameters and list columns and sets
	/// the filter predicate that AddSpeakerToList calls on every speaker it is given.
	/// </summary>
	public class AssignSpeakers: DbAssignCommon
	{
		/// <summary>
		/// The Filter setter maps only these three exact values to a predicate; any other value,
		/// including the combination 3, reaches its default branch and throws.
		/// </summary>
		[Flags]
		public enum ViewFilter
		{
			SPKS_ENUM_VIEWFILTER_ALL     = 0,
			SPKS_ENUM_VIEWFILTER_FILLED  = 1,
			SPKS_ENUM_VIEWFILTER_UNFILED = 2
		}
		/// <summary>
		/// Raised from SetData with the owning SpeakersList, on every full rebuild and on
		/// incremental updates that change the item count.
		/// </summary>
		public delegate void SpeakerListItemsCountChangedHandler( SpeakersList speakerList );
		public event SpeakerListItemsCountChangedHandler CountChanged;

		private SpeakersList		m_speakersList;
		private ListView			m_listView;
		/// <summary>
		/// Parameter indices returned by AddPar and later passed to GetPar during a full rebuild.
		/// </summary>
		private int					m_spks;
        private int					m_detectedSpks;
		private FilterSpkr			m_FilterSpkr;
		private ViewFilter			m_viewFilter;
		/// <summary>
		/// Cached tally of the current selection, trusted only while the flag below is true;
		/// selection changes and CountChanged clear it.
		/// </summary>
		private SpeakersCountResult	m_selectedSpeakersCountResult;
		private bool				m_selectedSpeakersCountResultIsValid;
		/// <summary>
		/// Starts at -1 so the first incremental update always differs from any real item count and
		/// reports a change.
		/// </summary>
		private int					m_oldSpeakerCount = -1;
		/// <summary>
		/// Stays -1 when the constructor gets a recsPar below 0, so group filtering then has no
		/// records view to read.
		/// </summary>
		private int m_recs = -1;

        #region filter methods

        /** Method wrapper for IsFiled, IsNotFiled and DoesntMatter methods. 
         * @param spkr - Tested speaker. */
        private bool IsFiled(Speaker spkr) {
            // Each of these three predicates can become m_FilterSpkr; DoesntMatter lets every
            // speaker through.
            return spkr.Filed;
        }

        /** Method wrapper for IsFiled, IsNotFiled and DoesntMatter methods. 
         * @param spkr - Tested speaker. */
        private bool IsNotFiled(Speaker spkr) {
            return !spkr.Filed;
        }

        /** Method wrapper for IsFiled, IsNotFiled and DoesntMatter methods. 
         * @param spkr - Tested speaker. */
        private bool DoesntMatter(Speaker spkr) {
            return true;
        }
        #endregion


        /// <summary>
        /// Signature shared by the three filter predicates above.
        /// </summary>
        private delegate bool FilterSpkr(Speaker spkr);

        /// <summary>
        /// Handlers live in a static table shared by all instances, so each call receives the
        /// instance whose list it must patch.
        /// </summary>
        private delegate void RowFunction(SetDataEvent e, AssignSpeakers instance);

        /// <summary>
        /// Vrátí počet vybraných reproduktorů (nastavených i nenastavených) při aktuálním výběru.
        /// </summary>
        public SpeakersCountResult SpeakersCount
        {
            get
            {
                // Recomputes only after a selection change or CountChanged has cleared the flag;
                // otherwise the cached struct is returned as is.
                if (!m_selectedSpeakersCountResultIsValid)
                {
                    //the cached result is not valid, so we have to recompute it
                    RecomputeSelectedSpeakersCount();
                }

                return m_selectedSpeakersCountResult;
            }
        }

        /// <summary>
        /// Recompute count of installed and detected speakers for selection.
        /// </summary>
        private void RecomputeSelectedSpeakersCount()
        {
            // Each selected item goes to exactly one counter by its Filed flag; for example, three
            // selected items with two filed give databaseSpeakersCount 2 and detectedSpeakersCount
            // 1.
            m_selectedSpeakersCountResult.databaseSpeakersCount = 0;
            m_selectedSpeakersCountResult.detectedSpeakersCount = 0;
            foreach (Speaker spk in m_listView.SelectedItems)
            {
                if (spk.Filed)
                {
                    m_selectedSpeakersCountResult.databaseSpeakersCount++;
                }
                else
                {
                    m_selectedSpeakersCountResult.detectedSpeakersCount++;
                }
            }

            m_selectedSpeakersCountResultIsValid = true;
        }

        /// <summary>
        /// Struktura pro výsledky vlastnosti SpeakersCount
        /// </summary>
        public struct SpeakersCountResult
        {
            /** Počet databáze reproduktorů. */
            public int databaseSpeakersCount;

            /** Počet detekovaných reproduktorů. */
            public int detectedSpeakersCount;

            internal SpeakersCountResult(int dbSpksCount, int detectedSpksCount)
            {
                databaseSpeakersCount = dbSpksCount;
                detectedSpeakersCount = detectedSpksCount;
            }
        };

        /// <summary>
        /// Registers the speakers parameter with four columns and the detected-speakers parameter
        /// with two; the group-records parameter is added only when recsPar is 0 or more.
        /// </summary>
        public AssignSpeakers(DbBasicView view, SpeakersList speakersList, int spksPar, int detectedSpksPar, int recsPar, ViewFilter viewFilter)
            : base(view)
        {
            m_speakersList = speakersList;
            m_listView = m_speakersList.View;
            // Set before any data arrives, because AddSpeakerToList calls m_FilterSpkr without a
            // null check.
            Filter = viewFilter;
            m_spks = AddPar(spksPar, true,
                new DbAssignColumn("SpeakerId", typeof(decimal)),
                new DbAssignColumn("UniKey_Mac", typeof(string)),
                new DbAssignColumn("UniKey_Serial", typeof(string)),
                new DbAssignColumn("pName", typeof(string)));
            m_detectedSpks = AddPar(detectedSpksPar, true,
                new DbAssignColumn("UniKey_Mac", typeof(string)),
                new DbAssignColumn("UniKey_Serial", typeof(string)));

            if (recsPar > -1)
            {
                m_recs = AddPar(recsPar, true,
                new DbAssignColumn("RecId", typeof(decimal)),
                new DbAssignColumn("GroupId", typeof(decimal)),
                new DbAssignColumn("SpeakerId", typeof(decimal)));
            }

            // Column order matches UpdateListViewItem, which appends serial, MAC and status
            // subitems after the item text that fills the name column.
            m_listView.Columns.Add("Name", 150).Tag = "SPKS_LIST_NAME_COLUMN";
            m_listView.Columns.Add("Serial", 50).Tag = "SPKS_LIST_SERIAL_COLUMN";
            m_listView.Columns.Add("MAC", 50);
            m_listView.Columns.Add("sTate", 20).Tag = "SPKS_LIST_ONOFF_COLUMN";

            // A new combo choice only swaps the predicate; speakers already listed stay until the
            // next SetData passes them through the filter again.
            m_speakersList.FilterComboBox.SelectedIndexChanged += new System.EventHandler(FilterComboBox_SelectedIndexChanged);
            AddControl(m_listView);
            // Any item selection change marks the cached selected-speaker counts as stale.
            m_listView.ItemSelectionChanged += m_listView_ItemSelectionChanged;
        }

        void m_listView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            m_selectedSpeakersCountResultIsValid = false;
        }

		public ViewFilter Filter
        {
            get { return m_viewFilter; }
            set { 
                m_viewFilter = value;
                switch (m_viewFilter)
	            {
                    case ViewFilter.SPKS_ENUM_VIEWFILTER_ALL: 
                        m_FilterSpkr = new FilterSpkr(DoesntMatter);
                        break;
                    case ViewFilter.SPKS_ENUM_VIEWFILTER_FILLED:
                        m_FilterSpkr = new FilterSpkr(IsFiled);
                        break;
                    case ViewFilter.SPKS_ENUM_VIEWFILTER_UNFILED:
                        m_FilterSpkr = new FilterSpkr(IsNotFiled);
                        break;
                    default:
                        // Reached by any value that is not one of the three named members.
                        throw new Exception();
	            }

            }
        }


        /// <summary>
        /// Selects the first item whose Id matches and whose Filed flag is the opposite of
        /// detectedSpk, so passing false searches filed speakers only; other items keep their
        /// selection state.
        /// </summary>
        public bool SelectById(decimal id, bool detectedSpk)
        {
            foreach (Speaker spkr in m_listView.Items)
            {
                if (spkr.Filed == !detectedSpk && spkr.Id == id)
                {
                    spkr.Selected = true;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A full rebuild, because SetData treats a null event as a request to reload all data.
        /// </summary>
        public void Update()
        {
            SetData(null);
        }

        /// <summary>
        /// Every speaker passed through UpdateListViewItem is placed in this group; its header is
        /// visible only when filtered mode turns ShowGroups on.
        /// </summary>
        private ListViewGroup allGroup = new ListViewGroup(National.GetText("SPKS_LIST_GROUPFILTER_ALL"));
        /// <summary>
        /// Read from checkBox1 at the start of each SetData; when true, filtered mode still lists
        /// all speakers besides the group copies.
        /// </summary>
        bool showAllGroup;
        /// <summary>
        /// Column indices are static and shared by all instances; they are read once, from the
        /// tables of the first full rebuild that has all its views, and stay -1 until then.
        /// </summary>
        static bool indicesNotFilled = true, indicesRecNotFilled = true;
        static int indexOfDS_pMacAddr = -1, indexOfS_pMacAddr = -1, indexOfDS_pSerialNumer = -1, indexOfS_pSerialNumer = -1,
            indexOfDS_ChanId = -1, indexOfR_GroupId = -1, indexOfR_SpeakerId = -1;
        /// <summary>
        /// One Speaker per MAC address, merging the stored row and the detected state of the same
        /// device; recreated on each full rebuild.
        /// </summary>
        Dictionary<string, Speaker> spkDict;
        /// <summary>
        /// Maps SpeakerId to its group-record row; null unless a GroupId selected filtered mode on
        /// the last full rebuild.
        /// </summary>
        Dictionary<decimal, DataRow> recDict;
        /// <summary>
        /// SetData hashes the changed row's table name and looks it up among these three values to
        /// pick a handler.
        /// </summary>
        static int spkTableNameHash = "ELLELIX_SRVT_SPEAKERS".GetHashCode();
        static int detSpkTableNameHash = "ELLELIX_SRVT_DETECTED_SPEAKERS".GetHashCode();
        static int recTableNameHash = "ELLELIX_SRVT_GROUPS_RECS".GetHashCode();
        static Dictionary<int, RowFunction> rowFunctions = new Dictionary<int, RowFunction>(3);

        /// <summary>
        /// Fills the handler table once for all instances; table changes without an entry here are
        /// ignored.
        /// </summary>
        static AssignSpeakers()
        {
            // speakers table changes
            rowFunctions[spkTableNameHash] = (e, instance) =>
            {
                switch (e.m_Type)
                {
                    case SetDataEventType.Modified:
                        {
                            // Modified rows are matched by their current MAC and only have their
                            // subitems refreshed.
                            Speaker spk = instance.GetSpk(e.m_Row, indexOfS_pMacAddr, DataRowVersion.Current);
                            UpdateListViewItem(instance.allGroup, spk);
                        }
                        break;
                    case SetDataEventType.Added:
                        // CreateSpeaker attaches the row to an existing detected entry with the
                        // same MAC or makes a new one, and the result goes through the filter.
                        instance.AddSpeakerToList(instance.CreateSpeaker(e.m_Row));
                        break;
                    case SetDataEventType.Deleted:
                        {
                            Speaker spk = null;
                            // A detached row may no longer hold readable values, so its Speaker is
                            // found by row reference; otherwise the original MAC is read, since a
                            // deleted row's current values cannot be read.
                            if (e.m_Row.RowState == DataRowState.Detached)
                            {
                                foreach (KeyValuePair<string, Speaker> pair in instance.spkDict)
                                {
                                    if (pair.Value.m_speakerData == e.m_Row)
                                    {
                                        spk = pair.Value;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                spk = instance.GetSpk(e.m_Row, indexOfS_pMacAddr, DataRowVersion.Original);
                            }

                            // Online is saved and written back around SetSpeaker so the speaker
                            // keeps its online state while its stored row is dropped.
                            bool online = spk.Online;
                            spk.SetSpeaker(null, spk.Mac, spk.SerialNumber);
                            spk.Online = online;
                            // An offline speaker has nothing left to show and leaves both the list
                            // and the dictionary; an online one stays as a detected entry with
                            // refreshed text.
                            if (!spk.Online)
                            {
                                instance.m_listView.Items.Remove(spk);
                                instance.spkDict.Remove(spk.Mac);
                            }
                            else
                            {
                                UpdateListViewItem(instance.allGroup, spk);
                            }
                        }
                        break;
                    case SetDataEventType.Reset:
                        instance.Update();
                        break;
                }
            };

            // detected speakers table changes
            rowFunctions[detSpkTableNameHash] = (e, instance) =>
            {
                // Deleted rows expose only their Original version, so that one is read for the MAC
                // lookup.
                DataRowVersion rowVersion = e.m_Type == SetDataEventType.Deleted ? DataRowVersion.Original : DataRowVersion.Current;
                switch (e.m_Type)
                {
                    case SetDataEventType.Added:
                        instance.AddSpeakerToList(instance.CreateDetectedSpeaker(e.m_Row));
                        break;
                    case SetDataEventType.Deleted:
                        {
                            Speaker spk = instance.GetSpk(e.m_Row, indexOfDS_pMacAddr, rowVersion);
                            // A speaker with no stored row exists only because it was detected, so
                            // it is removed entirely; a stored speaker stays, marked offline.
                            if (spk.SpeakerData == null)
                            {
                                instance.m_listView.Items.Remove(spk);
                                instance.spkDict.Remove(spk.Mac);
                            }
                            else
                            {
                                spk.Online = false;
                                UpdateListViewItem(instance.allGroup, spk);
                            }
                        }
                        break;
                    case SetDataEventType.Reset:
                        instance.Update();
                        break;
                }
            };

            // group records table changes
            rowFunctions[recTableNameHash] = (e, instance) =>
            {
                // For deletions the key is the SpeakerId of the last recDict row whose state is
                // Deleted; otherwise it is read from the changed row.
                decimal speakerId = -1;
                if (e.m_Type == SetDataEventType.Deleted)
                {
                    foreach (KeyValuePair<decimal, DataRow> pair in instance.recDict)
                    {
                        if (pair.Value.RowState == DataRowState.Deleted)
                        {
                            speakerId = pair.Key;
                        }
                    }
                }
                else
                {
                    speakerId = (decimal)e.m_Row[indexOfR_SpeakerId];
                }

                LinkedList<Speaker> items = new LinkedList<Speaker>();
                // Collects every item with that Id, which in filtered mode can be both the speaker
                // and its cloned group copy.
                foreach (Speaker spk in instance.m_listView.Items)
                {
                    if (spk.Id == speakerId)
                    {
                        items.AddLast(spk);
                    }
                }

                DataRow speakerData = null;
                // BeginUpdate is paired with EndUpdate on both exits below.
                instance.m_listView.BeginUpdate();
                Speaker removedSpeaker = null;
                foreach (Speaker spk in items)
                {
                    speakerData = spk.SpeakerData;
                    if (spk.ListView == instance.m_listView)
                    {
                        instance.m_listView.Items.Remove(spk);
                        removedSpeaker = spk;
                    }
                }

                // Stops when nothing was removed from this list or the view is not in filtered
                // mode, leaving those items out until the next rebuild.
                if (speakerData == null || instance.recDict == null || removedSpeaker == null)
                {
                    instance.m_listView.EndUpdate();
                    return;
                }

                switch (e.m_Type)
                {
                    case SetDataEventType.Modified:
                    case SetDataEventType.Added:
                        // Updating recDict before re-adding lets AddSpeakerToGroup decide anew
                        // whether a copy goes into the filtered group; for example, a new record
                        // for speaker 7 makes it reappear with a copy in that group.
                        instance.recDict[speakerId] = e.m_Row;
                        break;
                    case SetDataEventType.Deleted:
                        instance.recDict.Remove(speakerId);
                        break;
                }

                instance.AddSpeakerToList(removedSpeaker);
                instance.m_listView.EndUpdate();
            };
        }

        /// <summary>
        /// Rebuilds the subitems in column order and moves the item into allGroup.
        /// </summary>
        private static void UpdateListViewItem(ListViewGroup allGroup, Speaker speaker)
        {
            speaker.SubItems.Clear();
            speaker.SubItems.Add(speaker.SerialNumber);
            speaker.SubItems.Add(speaker.Mac);
            speaker.SubItems.Add(GetStatusText(speaker));
            speaker.Text = speaker.Text;
            speaker.Group = allGroup;
        }

        private static string GetStatusText(Speaker speaker)
        {
            // Filed speakers show online or offline text from their Online flag; every unfiled
            // speaker shows the detected text.
            return National.GetText(speaker.Filed ? (speaker.Online ? "SPKS_LIST_ONLINE" : "SPKS_LIST_OFFLINE") : "SPKS_LIST_DETECTED");
        }

        /// <summary>
        /// Reads the MAC from the given column and row version and returns the dictionary entry, or
        /// null when no speaker has that MAC.
        /// </summary>
        private Speaker GetSpk(DataRow row, int rowColumnIndex, DataRowVersion rowVersion)
        {
            string pMac = (string)row[rowColumnIndex, rowVersion];
            Speaker spk;
            if (spkDict.TryGetValue(pMac, out spk))
            {
                return spk;
            }

            return null;
        }
		public override void SetData(SetDataEvent e)
		{
            showAllGroup = m_speakersList.checkBox1.Checked;
            // GroupId is looked for on this view first, then on its parent; with none,
            // speakerGroupId is -1 and the list is unfiltered.
            object gidObj = m_View.GetProvidedPar("GroupId");
            if (gidObj == null)
            {
                gidObj = m_View.GetProvidedParFromParent("GroupId");
            }
            decimal? gid = (decimal?)gidObj;
            speakerGroupId = gid.HasValue ? gid.Value : -1;
            string speakerGroupName = "";
            doFiltered = false;
            if (speakerGroupId > -1)
            {
                speakerGroupName = m_View.GetProvidedParFromParent("GroupName") as string;
                doFiltered = true;
            }

            // Held true until the end of SetData, including the early return on missing views.
            Speaker.m_dbUpdating = true;
            // FILL SECTION
            if (e == null)// => all data
            {
                DataView viewSpks, viewDetectedSpks, viewRecs = null;
                viewSpks = (DataView)GetPar(m_spks);
                viewDetectedSpks = (DataView)GetPar(m_detectedSpks);

                if (doFiltered)
                {
                    viewRecs = (DataView)GetPar(m_recs);
                }

                // With a view missing, the list is left untouched and neither CountChanged nor
                // SetDataDone is raised.
                if (viewDetectedSpks == null || viewSpks == null || (doFiltered && viewRecs == null))
                {
                    Speaker.m_dbUpdating = false;
                    return;
                }

                if (indicesNotFilled)
                {
                    indicesNotFilled = false;
                    // Init column indices in row
                    indexOfDS_pMacAddr = viewDetectedSpks.Table.Columns.IndexOf("UniKey_Mac");
                    indexOfS_pMacAddr = viewSpks.Table.Columns.IndexOf("UniKey_Mac");
                    indexOfDS_pSerialNumer = viewDetectedSpks.Table.Columns.IndexOf("UniKey_Serial");
                    indexOfDS_ChanId = viewDetectedSpks.Table.Columns.IndexOf("ChanId");
                    indexOfS_pSerialNumer = viewSpks.Table.Columns.IndexOf("UniKey_Serial");
                }
                if (indicesRecNotFilled && viewRecs != null)
                {
                    indicesRecNotFilled = false;
                    indexOfR_GroupId = viewRecs.Table.Columns.IndexOf("GroupId");
                    indexOfR_SpeakerId = viewRecs.Table.Columns.IndexOf("SpeakerId");
                }


                filteredGroup = null;
                // Capacity covers the case where every stored and detected row has a distinct MAC.
                spkDict = new Dictionary<string, Speaker>(viewSpks.Count + viewDetectedSpks.Count);
                recDict = doFiltered ? new Dictionary<decimal, DataRow>(viewRecs.Count) : null;

                // Init speaker list view
                m_listView.Items.Clear();
                m_listView.BeginUpdate();
                m_listView.ShowGroups = false;

                if (doFiltered)
                {
                    filteredGroup = new ListViewGroup(speakerGroupName);
                    // In filtered mode the named group comes before allGroup, so group copies are
                    // listed above the full list.
                    m_listView.Groups.AddRange(new ListViewGroup[2] { filteredGroup, allGroup });
                    m_listView.ShowGroups = true;
                    foreach (DataRowView drv in viewRecs)
                    {
                        // If two records share a SpeakerId, the later one in the view is kept.
                        recDict[(decimal)drv[indexOfR_SpeakerId]] = drv.Row;
                    }
                }

                // Detected rows are loaded first so stored rows with the same MAC attach to those
                // entries; a MAC in both views yields one Speaker with a stored row that is also
                // online.
                foreach (DataRowView drv in viewDetectedSpks)
                {
                    CreateDetectedSpeaker(drv.Row);
                }

                foreach (DataRowView drv in viewSpks)
                {
                    CreateSpeaker(drv.Row);
                }

                foreach (KeyValuePair<string, Speaker> pair in spkDict)
                {
                    AddSpeakerToList(pair.Value);
                }

                m_listView.EndUpdate();

            }
            else // Event SET DATA SECTION
            {
                RowFunction rf;
                // Tables without a registered handler are ignored, leaving the list as it was.
                if (rowFunctions.TryGetValue(e.m_Row.Table.TableName.GetHashCode(), out rf) && rf != null)
                {
                    rf(e, this);
                }
            }


            int newSpeakerCount = m_listView.Items.Count;
            // A full rebuild always counts as a change; the cached selection counts are cleared
            // only when CountChanged has subscribers.
            if ((newSpeakerCount != m_oldSpeakerCount) || (e == null))
            {
                // let's call all subviews selectedSpeakerChange issue
                if (CountChanged != null)
                {
                    CountChanged(m_speakersList);
                    //we also have to reset cached result
                    m_selectedSpeakersCountResultIsValid = false;
                }
            }

            this.m_oldSpeakerCount = newSpeakerCount;

            m_listView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);

            Speaker.m_dbUpdating = false;
            if (SetDataDone != null)
                SetDataDone(this, null);
		}

        /// <summary>
        /// Do works when selecting speaker group in split view (m_showAllGroup == true)
        /// </summary>
        /// <param name="speaker"></param>
        private void AddSpeakerToList(Speaker speaker)
        {
            // Speakers rejected by the filter are neither listed nor copied into the group.
            if (m_FilterSpkr(speaker))
            {
                UpdateListViewItem(allGroup, speaker);

                // In filtered mode with the checkbox off, a speaker appears only as its group
                // copy, and only when it has a record.
                if (showAllGroup || speakerGroupId == -1)
                {
                    // The check avoids adding an item already owned by this list view.
                    if (speaker.ListView != m_listView)
                    {
                        m_listView.Items.Add(speaker);
                    }
                }

                AddSpeakerToGroup(speaker);
            }
        }

        /// <summary>
        /// All three are reset at the start of each SetData from the provided GroupId.
        /// </summary>
        bool doFiltered;
        ListViewGroup filteredGroup = null;
        decimal speakerGroupId;

        /// <summary>
        /// Do works when selecting speaker group in default way
        /// </summary>
        /// <param name="speaker"></param>
		private void AddSpeakerToGroup(Speaker speaker)
		{
            DataRow dr;
            // Each call with a matching record adds a new copy, so callers remove the previous
            // copies first, as the group-records handler does.
            if (doFiltered && recDict.TryGetValue(speaker.Id, out dr))
            {
                m_listView.Items.Add(speaker.Clone(filteredGroup))
                    .SubItems.Add(GetStatusText(speaker));
            }
		}

        public event EventHandler SetDataDone;

        private Speaker CreateSpeaker(DataRow drS)
        {
            // A stored row whose MAC was already seen as detected reuses that Speaker and only
            // gains the row; otherwise a new Speaker is created and keyed by its MAC.
            string pMac = (string)drS[indexOfS_pMacAddr];
            Speaker spkr;
            if (spkDict.TryGetValue(pMac, out spkr))
            {
                spkr.m_speakerData = drS;
            }
            else
            {
                spkr = new Speaker(drS, pMac, (string)drS[indexOfS_pSerialNumer]);
                spkDict[spkr.m_mac] = spkr;
            }

            spkr.Text = spkr.Text;
            spkr.Online = spkr.Online;
            return spkr;
        }

        private Speaker CreateDetectedSpeaker(DataRow drDS)
        {
            // An existing entry keeps its stored row; the channel id is taken from the ChanId
            // column and the speaker is marked online.
            string pMac = (string)drDS[indexOfDS_pMacAddr];
            Speaker spkr;
            if (!spkDict.TryGetValue(pMac, out spkr))
            {
                spkr = new Speaker(null, pMac, (string)drDS[indexOfDS_pSerialNumer]);
                spkDict[spkr.m_mac] = spkr;
            }

            spkr.ChannelId = (decimal)drDS[indexOfDS_ChanId];
            spkr.Online = true;
            return spkr;
        }

        /// <summary>
        /// Combobox filter list onSelectedIndexChanged Event.
        /// Set variable m_viewFilter to selected filter value.
        /// </summary>
        private void FilterComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The combo items must be boxed ViewFilter values for this cast to succeed.
            Filter = (ViewFilter)m_speakersList.FilterComboBox.SelectedItem;
        }

    }

    /// <summary>
    /// Static helpers that turn a tree selection into database commands for a session; each command
    /// reports completion through the given callback.
    /// </summary>
    public class SpeakersStatics
	{
        /// <summary> Delete selected destinations from session. </summary>
		public static void DeleteSelectedRecordsFromSession( decimal sessionId, MultiselectTreeView treeView, DbXmlTaskDone done)
		{
			// Nothing is sent unless at least one node is selected.
			if( treeView.SelectedNode != null || treeView.SelectedNodes.Count > 0 )
			{
                // A single selected group node with Id -1 and a session id of 0 or more removes
                // every speaker in one command; any other selection deletes by destination id.
                if (treeView.SelectedNodes.Count == 1 && ((AssignSpeakersTree.DbAssignTreeNode)treeView.SelectedNodes[0]).IsGroup && ((AssignSpeakersTree.DbAssignTreeNode)treeView.SelectedNodes[0]).Id == -1 && sessionId > -1)
                {
                    // whole group - simply delete all
                    DbXmlExecutor.Execute("RemoveAllSpeakersFromSession", done, sessionId);
                }
                else
                {
                    // not whole group - iterate
                    DbXmlArray destIds = new DbXmlArray();
                    foreach (AssignSpeakersTree.DbAssignTreeNode item in treeView.SelectedNodes)
                    {
                        // Nodes whose Tag is not a SessionDestination are skipped; the command is
                        // still sent when none remain.
                        ZaldeDex.Sessions.SessionDestination dest = item.Tag as ZaldeDex.Sessions.SessionDestination;
                        if (dest != null)
                        {
                            destIds.Add(dest.DestId);
                        }
                    }

                    DbXmlExecutor.Execute("DeleteDestinationsFromSession", done, destIds, false);
                }
			}
		}

        /// <summary> Insert selected destinations to session. </summary>
		public static void InsertSelectedRecordsToSession( decimal sessionId, MultiselectTreeView treeView, DbXmlTaskDone done )
		{
            if (treeView.SelectedNode != null || treeView.SelectedNodes.Count > 0)
			{
                // Same single-group check as for deletion, but without testing the session id.
                if (treeView.SelectedNodes.Count == 1 && ((AssignSpeakersTree.DbAssignTreeNode)treeView.SelectedNodes[0]).IsGroup && ((AssignSpeakersTree.DbAssignTreeNode)treeView.SelectedNodes[0]).Id == -1)
                {
                    // whole group - simply insert all
                    DbXmlExecutor.Execute("InsertAllSpeakersToSession", done, sessionId);
				}
				else
				{
					// not whole group - iterate
                    DbXmlArray destIds = new DbXmlArray(treeView.SelectedNodes.Count);
					foreach( AssignSpeakersTree.DbAssignTreeNode item in treeView.SelectedNodes )
					{
						// Every selected node becomes a Destination from its Id and node type, so
						// the array holds one entry per selected node.
						destIds.Add(new Destination(item.Id, item.NodeTypeEnum));
					}

					DbXmlExecutor.Execute( "InsertDestinationsToSession", done, sessionId, destIds, false );
				}
			}
		}

	}
}
