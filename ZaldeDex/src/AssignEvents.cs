/*
 * Builds and refreshes a list of configuration warnings and notices in the admin UI. Each refresh
 * reads several data views registered with the base class, decides for each event kind whether the
 * condition has occurred, and adds, updates or removes one EventItem per kind in the list
 * container. The checks cover sessions without sources or destinations, empty speaker and zone
 * tables, licence quantities, IP address collisions and proxies with duplicate names. Clicking an
 * item moves the main menu to the screen where the problem can be fixed. When the target screen
 * must open first, a queued one-time action runs on the next user-control change.
 */
namespace ZaldeDex
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;
    using CommonUtils;
    using ZaldeDex.Common;
    using ZaldeDex.Constants;
    using ZaldeDex.Entities;
    using ZaldeDex.Sessions;
    using ZaldeDex.Common.Messages;
    using System.Text.RegularExpressions;
    using System.Windows;
    using Wrapper;

    /// <summary>
    /// Registers its data parameters with the base view and keeps the visible event list in step
    /// with the current data on every SetData call and whenever an item is closed.
    /// </summary>
    public class AssignEvents : DbAssignCommon
    {
        #region PRIVATE
        /// <summary>
        /// Fixed label colours used for informational and warning items.
        /// </summary>
        private readonly Color infoColor = Color.FromArgb(-13921873);
        private readonly Color warnColor = Color.FromArgb(-6089451);

        /// <summary>
        /// Actions queued until the navigator switches to a new user control, then run once against
        /// that control and discarded.
        /// </summary>
        private LinkedList<Action<UserControl>> oneTimeActions = new LinkedList<Action<UserControl>>();
        private ControlListContainer m_List;
        private ToolTip m_tooltip;
        private MainMenuButtonsManager m_buttonsManager;
        private MainMenuManipulator m_mainMenuManipulator;
        #endregion PRIVATE

        /// <summary>
        /// Raised at the end of each refresh with true only when at least one counted item is shown
        /// and the current user is an admin.
        /// </summary>
        public event WrapperBoolDel ShowEvents;

        #region PAR INDICES

        /// <summary>
        /// Indices returned by AddPar in the constructor; each is later passed to GetPar to fetch
        /// the matching data view.
        /// </summary>
        private int
            m_genViewDirPar,
            m_zonesPar,
            m_speakersPar,
            m_sessPar,
            m_sessSourcesPar,
            m_sessDestsPar,
            m_usersPar,
            m_licFeaturesPar,
            m_netTcpPar,
            m_commSrcPar,
            m_commDestPar,
            m_proxiesPar,
            m_proxiesInfoPar,
            m_allocatedIntervalsPar,
            m_licWebSched,
            m_axisDevs;

        /// <summary>
        /// Set after the session table's column indices have been filled once, so later refreshes
        /// skip that step.
        /// </summary>
        private bool m_indiciesFilled;

        /// <summary>
        /// The integer arguments identify data sources in the base class, and each is wrapped by
        /// AddPar together with the columns this class reads from that source.
        /// </summary>
        public AssignEvents(DbBasicView view, ControlListContainer list, MainMenuManipulator mainMenuManipulator,
            ToolTip tooltip, int genViewDirPar, int zonesPar, int speakersPar, int sessSourcesPar, int sessDestsPar,
            int usersPar, int sessPar, int licFeaturesPar, int netTcpPar, int commSrcPar, int commDestPar, int proxiesPar,
            int proxiesInfoPar, int allocatedIntervalsPar, int licWebSched, int axisDevs)
            : base(view)
        {
            m_tooltip = tooltip;
            m_mainMenuManipulator = mainMenuManipulator;
            m_buttonsManager = m_mainMenuManipulator.ButtonManager;

            // Subscribes before any event item exists, so actions queued by it_Action can run when
            // the requested screen becomes active.
            m_mainMenuManipulator.Navigator.ActUserControlChanged += Navigator_ActUserControlChanged;

            // Each AddPar call lists the columns later read by name or position from the returned
            // view, for example SessionId and pName at positions 0 and 1 for the sessions view.
            m_genViewDirPar = AddPar(genViewDirPar, true,
                new DbAssignColumn("GenDirId", typeof(decimal)));

            m_zonesPar = AddPar(zonesPar, true,
                new DbAssignColumn("GroupId", typeof(decimal)));

            m_speakersPar = AddPar(speakersPar, true,
                new DbAssignColumn("SpeakerId", typeof(decimal)));

            m_sessSourcesPar = AddPar(sessSourcesPar, true,
                new DbAssignColumn("SessionId", typeof(decimal)));

            m_sessDestsPar = AddPar(sessDestsPar, true, 
                new DbAssignColumn("SessionId", typeof(decimal)));

            m_usersPar = AddPar(usersPar, true,
                new DbAssignColumn("UserId", typeof(decimal)),
                new DbAssignColumn("Flags_WEB_SCHED_PERMITTED", typeof(bool)));

            m_sessPar = AddPar(sessPar, true,
                new DbAssignColumn("SessionId", typeof(decimal)),
                new DbAssignColumn("pName", typeof(string)));

            m_licFeaturesPar = AddPar(licFeaturesPar, true,
                new DbAssignColumn("Qty", typeof(decimal)), new DbAssignColumn("RequestedQty", typeof(decimal)));

            m_netTcpPar = AddPar(netTcpPar, true,
                new DbAssignColumn("IpStart", typeof(Byte[])), new DbAssignColumn("IpEnd", typeof(Byte[])),
                new DbAssignColumn("PortStart", typeof(decimal)), new DbAssignColumn("PortEnd", typeof(decimal)));

            m_commSrcPar = AddPar(commSrcPar, true,
                new DbAssignColumn("pMulticastAddress", typeof(string)), new DbAssignColumn("Flags_MULTICAST", typeof(bool)));

            m_commDestPar = AddPar(commDestPar, true,
                new DbAssignColumn("pAddress", typeof(string)));

            m_licWebSched = AddPar(licWebSched, true,
                new DbAssignColumn("Flags_PUBLIC", typeof(bool)));

            m_axisDevs = AddPar(axisDevs, true,
                new DbAssignColumn("Name", typeof(string)));

            // Registered without column definitions; the proxy views are only read through entity
            // creation in CheckProxies.
            m_allocatedIntervalsPar = AddPar(allocatedIntervalsPar, true);

            m_proxiesPar = AddPar(proxiesPar, true);
            m_proxiesInfoPar = AddPar(proxiesInfoPar, true, 
                new DbAssignColumn(ELLELIX_SRVT_PROXIES_INFO.State.ColumnName, ELLELIX_SRVT_PROXIES_INFO.State.ColumnType));
            // The list is registered with the base class and also kept in m_List, which SetItem,
            // DeleteItem and GetItem read and change.
            AddControl(list);
            m_List = list;
        }

        /// <summary>
        /// Bit flags, so Notes and Warnings can be combined into 3.
        /// </summary>
        [Flags]
        public enum State
        {
            Empty = 0,
            Notes = 1,
            Warnings = 2
        }

        public EventsConfiguration Configuration { get; set; }
        #endregion

        #region PUBLICS

        /// <summary>
        /// Any data change rebuilds the whole event list rather than updating single items.
        /// </summary>
        public override void SetData(SetDataEvent e)
        {
            RefreshEvents();
        }
        #endregion PUBLICS

        #region PRIVATES

        /// <summary>
        /// Runs every check in a fixed order, counting shown items in local_Show, then reports
        /// through ShowEvents. Each check both sets its configuration item's Occured flag and adds
        /// or removes its list item.
        /// </summary>
        private void RefreshEvents()
        {
            int local_Show = 0;

            // Session IDs that appear as opened destinations and as opened sources are collected
            // into sets so each session can be looked up quickly.
            var openedSessionsAsDestinations = base.GetPar(m_sessDestsPar);
            var openedSessionsAsSources = base.GetPar(m_sessSourcesPar);
            var sessions = base.GetPar(m_sessPar);
            var blockDevSet = new HashSet<decimal>();
            var obsSessSet = new HashSet<decimal>();
            var axisDevs = base.GetPar(m_axisDevs);

            FillHashSet(blockDevSet, openedSessionsAsDestinations);
            FillHashSet(obsSessSet, openedSessionsAsSources);

            var emptySrc = new StringBuilder();
            var emptyDst = new StringBuilder();

            // The index fill runs only on the first refresh, against the first sessions table
            // seen.
            if (!m_indiciesFilled)
            {
                IndicesFiller.Fill(sessions.Table, typeof(SIndices));
                m_indiciesFilled = true;
            }

            int emptySessionCount = 0;
            // Only sessions whose FreeRideId is -1 are counted and checked. For example, with such
            // sessions A (id 1) and B (id 2) and source set {1}, emptySrc becomes "B," and
            // emptyDst holds both names if neither is a destination.
            foreach (DataRowView rowView in sessions)
            {
                if (rowView.Row.GetDecimal(SIndices.FreeRideId) == -1)
                {
                    decimal sessionId = (decimal)rowView[0];
                    // A null name becomes an empty string, which still leaves a "," in the
                    // builder, so the session still counts as lacking a source or destination.
                    string sessionName = rowView[1] is DBNull ? string.Empty : (string)rowView[1];

                    ++emptySessionCount;

                    if (!obsSessSet.Contains(sessionId))
                    {
                        emptySrc.Append(sessionName + ",");
                    }
                    if (!blockDevSet.Contains(sessionId))
                    {
                        emptyDst.Append(sessionName + ",");
                    }
                }
            }

			// Occured is set when no session with FreeRideId -1 was found.
			var eventConfigItem = this.Configuration[EventItemType.EmptySessions];
			eventConfigItem.Occured = emptySessionCount == 0;
			// Unlike the other checks, this branch does not set Show to true.
			if (eventConfigItem.OccuredAgain || (eventConfigItem.Occured && eventConfigItem.Show))
			{
				local_Show++;
                SetItem(EventItemType.EmptySessions, "EVENT_LIST_EMPTY_SESSIONS", EventItem.IconType.Exclamation, null).label1.ForeColor = warnColor;
			}
			else
				DeleteItem(EventItemType.EmptySessions);

            // The comma-separated names gathered above become the label text; an empty builder
            // means no session is missing a source or destination.
            ProcessSessionStuff(ref local_Show, emptySrc.ToString(), EventItemType.EmptySources, "EVENT_LIST_EMPTY_SSOURCES", EventItem.IconType.Exclamation);
			ProcessSessionStuff(ref local_Show, emptyDst.ToString(), EventItemType.EmptyDestinations, "EVENT_LIST_EMPTY_SDESTS", EventItem.IconType.Exclamation);
            
                // The empty-speakers check is skipped, and its item removed, when any row exists
                // in the axis devices view.
                if (axisDevs.Count == 0)
                {
                    CheckForEmptyTable(ref local_Show, m_speakersPar, EventItemType.EmptySpeakers, "EVENT_LIST_EMPTY_SPEAKERS", EventItem.IconType.Exclamation);
                }
                else
                    DeleteItem(EventItemType.EmptySpeakers);

            // The generated playlist root directory is only checked when generated playlists are
            // enabled; otherwise any existing item is left as it is.
            if (AdminMain.GeneratedPlaylistsEnabled)
                CheckForEmptyTable(ref local_Show, m_genViewDirPar, EventItemType.EmptyGenViewRootDir, "EVENT_LIST_EMPTY_GENVIEWDIR", EventItem.IconType.Information);

            CheckForEmptyTable(ref local_Show, m_zonesPar, EventItemType.EmptyZones, "EVENT_LIST_EMPTY_ZONES", EventItem.IconType.Information);
            CheckForNetSpeakersCntLicenses(ref local_Show, m_licFeaturesPar, EventItemType.MaximumNetSpeakersCountReached,
                "EVENT_LIST_MAXIMUM_SPEAKERS_COUNT_REACHED", EventItem.IconType.Exclamation);
            CheckForNetSpeakerRtpLicenses(ref local_Show, m_licFeaturesPar, EventItemType.MaximumNetSpeakerRtpCntReached,
                "EVENT_LIST_MAXIMUM_SPEAKER_RTP_CNT_REACHED", EventItem.IconType.Exclamation);
            // All three licence checks read the same licence features view.
            CheckForLicences(ref local_Show, m_licFeaturesPar, EventItemType.EmptyLicences);
            CheckForIpCollisions(ref local_Show, m_netTcpPar, m_commSrcPar, EventItemType.IpCollisions, "EVENT_LIST_IP_COLLISIONS", EventItem.IconType.Information);
            CheckProxies(ref local_Show, EventItemType.Proxies, "EVENT_LIST_PROXIES_DUPLICITY_NAMES", EventItem.IconType.Exclamation);
            CheckForWebSchedLicense(ref local_Show, m_licWebSched, m_usersPar);

            // The handler receives true only when local_Show is above zero and the user is an
            // admin, so nothing is requested for non-admins.
            if (ShowEvents != null)
                ShowEvents(local_Show > 0 && AdminMain.m_UserIsAdmin);
        }

        /// <summary>
        /// Shared show-or-remove logic for the session source and destination lists; rawLabelPar is
        /// the comma-separated name list built in RefreshEvents.
        /// </summary>
        private void ProcessSessionStuff(ref int show, string rawLabelPar, EventItemType itemType, string textTag, EventItem.IconType iconType)
        {
            var eventConfigItem = this.Configuration[itemType];
			// Any non-empty name list, even a lone ",", marks the event as occurred.
			eventConfigItem.Occured = !string.IsNullOrEmpty(rawLabelPar);
			if (eventConfigItem.OccuredAgain || (eventConfigItem.Occured && eventConfigItem.Show))
			{
				eventConfigItem.Show = true;
				show++;
                // Trims the single trailing comma, so "A,B," is shown as "A,B".
                string label = rawLabelPar.EndsWith(",") ? rawLabelPar.Substring(0, rawLabelPar.Length - 1) : rawLabelPar;
                SetItem(itemType, textTag, iconType, label).label1.ForeColor = iconType == EventItem.IconType.Warning ? warnColor : infoColor;
			}
			else
				DeleteItem(itemType);
        }

        /// <summary>
        /// Adds the first column of every row as a decimal ID; a null view leaves the set empty.
        /// </summary>
        private void FillHashSet(HashSet<decimal> hs, DataView dv)
        {
            if (dv == null)
            {
                return;
            }

            foreach (DataRowView view in dv)
            {
                hs.Add((decimal)view[0]);
            }
        }

        /// <summary>
        /// The core empty-table check. It only counts as occurred when the view exists and has zero
        /// rows, so a null view removes the item. A count of zero or more is passed as the format
        /// argument of the text, while -1 means no argument. It always returns true.
        /// </summary>
        private bool CheckForEmptyTable(ref int show, DataView dv, EventItemType itemType, string textTag, EventItem.IconType iconType, out DataView result, int count)
        {
            result = dv;

            var eventConfigItem = this.Configuration[itemType];
			eventConfigItem.Occured = (dv != null && dv.Count == 0);
			if (eventConfigItem.OccuredAgain || (eventConfigItem.Occured && eventConfigItem.Show))
			{
				eventConfigItem.Show = true;
				show++;
				// When the item already exists, SetItem reuses it and only its text, tooltip and
				// icon are updated.
				EventItem item = SetItem(itemType, textTag, iconType, count >= 0 ? (object)count : null);
                item.label1.ForeColor = iconType == EventItem.IconType.Warning ? warnColor : infoColor;
                item.Action += it_Action;
			}
			else
				DeleteItem(itemType);

            return true;
        }

        /// <summary>
        /// Reports proxy names whose info row is in the duplicate-name state, listing each name
        /// once.
        /// </summary>
        private void CheckProxies(ref int show, EventItemType eventType, string textTag, EventItem.IconType iconType)
        {
            DataView proxies = GetPar(m_proxiesPar);
            DataView proxiesInfo = GetPar(m_proxiesInfoPar);
            // Without both views, the item is removed and Occured is left unchanged.
            if (proxies == null || proxiesInfo == null)
            {
                DeleteItem(EventItemType.Proxies);
                return;
            }

            var proxyEntities = AEntity.CreateEntities<ELLELIX_SRVT_PROXIES_Entity>(proxies);
            var proxyInfoEntities = AEntity.CreateEntities<ELLELIX_SRVT_PROXIES_INFO_Entity>(proxiesInfo);
            // Pairs each proxy with its info rows by ProxyId, keeps pairs in DUPLICATE_NAME state
            // and groups by name to drop repeats. For example, two proxies both named "P1" in that
            // state give the single label "P1".
            var duplicitiesNames = proxyEntities.Join(proxyInfoEntities, proxy => proxy.ProxyId, proxyInfo => proxyInfo.ProxyId, (proxy, proxyInfo) => new
            {
                proxy = proxy,
                proxyInfo = proxyInfo
            }).Where(a => a.proxyInfo.State == ELLELIX_SRV_PROXY_STATE.DUPLICATE_NAME).Select(a => a.proxy.Name).GroupBy(g => g).Select(g => g.Key);
            
            var eventConfigItem = this.Configuration[eventType];
			// The query is deferred, so it runs here and again in string.Join below.
			eventConfigItem.Occured = duplicitiesNames.Count() > 0;
			if (eventConfigItem.OccuredAgain || (eventConfigItem.Occured && eventConfigItem.Show))
			{
				eventConfigItem.Show = true;
				show++;
				SetItem(eventType, textTag, iconType, string.Join(", ", duplicitiesNames)).label1.ForeColor = iconType == EventItem.IconType.Warning ? warnColor : infoColor;
			}
			else
				DeleteItem(eventType);
        }

        /// <summary>
        /// Flags that the requested network speaker count exceeds the licensed count, summed over
        /// all NETSPK_CNT licence rows.
        /// </summary>
        private void CheckForNetSpeakersCntLicenses(ref int show, int m_licFeaturesPar, EventItemType eventItemType, string textTag, EventItem.IconType iconType)
        {
            var netSpeakersCntLicences = AEntity.CreateEntities<LIC_FEATURES_Entity>(GetPar(m_licFeaturesPar)).Where(l => l.Type == "NETSPK_CNT").ToList();
            // Any row with Quantity -1 means unlimited and suppresses the event. For example, rows
            // with Quantity 10 and 5 and RequestedQuantity totalling 20 give 15 < 20, which counts
            // as occurred unless some row has -1.
            bool canCreate = netSpeakersCntLicences.Any(l => l.Quantity == -1);
            var fullLic = netSpeakersCntLicences.Sum(l => l.Quantity);
            var reqLic = netSpeakersCntLicences.Sum(l => l.RequestedQuantity);

            var eventConfigItem = this.Configuration[eventItemType];
			eventConfigItem.Occured = (fullLic < reqLic) && !canCreate;
			if (eventConfigItem.OccuredAgain || (eventConfigItem.Occured && eventConfigItem.Show))
			{
				eventConfigItem.Show = true;
				show++;
				EventItem item = SetItem(eventItemType, textTag, iconType, null);
                item.label1.ForeColor = warnColor;
				item.Action += it_Action;
			}
			else
				DeleteItem(eventItemType);
        }


        /// <summary>
        /// Same test as CheckForNetSpeakersCntLicenses, applied to the RTP_CNT licence rows.
        /// </summary>
        private void CheckForNetSpeakerRtpLicenses(ref int show, int m_licFeaturesPar, EventItemType eventItemType, string textTag, EventItem.IconType iconType)
        {
            var netSpeakerRtpCntLicences = AEntity.CreateEntities<LIC_FEATURES_Entity>(GetPar(m_licFeaturesPar)).Where(l => l.Type == "RTP_CNT").ToList();
            bool canCreate = netSpeakerRtpCntLicences.Any(l => l.Quantity == -1);
            var fullLic = netSpeakerRtpCntLicences.Sum(l => l.Quantity);
            var reqLic = netSpeakerRtpCntLicences.Sum(l => l.RequestedQuantity);

            var eventConfigItem = this.Configuration[eventItemType];
			eventConfigItem.Occured = (fullLic < reqLic) && !canCreate;
			if (eventConfigItem.OccuredAgain || (eventConfigItem.Occured && eventConfigItem.Show))
			{
				eventConfigItem.Show = true;
				show++;
				EventItem item = SetItem(eventItemType, textTag, iconType, null);
                item.label1.ForeColor = warnColor;
				item.Action += it_Action;
			}
			else
				DeleteItem(eventItemType);
        }

        /// <summary>
        /// Looks for trial licences near their limit and appends the remaining day count to the
        /// item text. An empty or null licence view clears the event.
        /// </summary>
        private void CheckForLicences(ref int show, int m_licFeaturesPar, EventItemType eventItemType)
        {
            var eventConfigItem = this.Configuration[eventItemType];
            var dv = GetPar(m_licFeaturesPar);
            if (dv != null && dv.Count > 0)
            {
                string label;
                EventItem.IconType icon;

                bool show_event = false;
                bool has_trial_licence = false;
                bool trial_licence_in_a_week = false;
                decimal licQty_ = -1;
                decimal licReqQty_ = 0;
                int showCountInDays = 0;
                // Every row overwrites licQty_ and licReqQty_. When several trial rows match,
                // showCountInDays comes from the last matching one.
                foreach (DataRowView dataRowView in dv)
                {
                    licQty_ = (decimal)dataRowView["Qty"];
                    licReqQty_ = (decimal)dataRowView["RequestedQty"];
                    if ((string)dataRowView["Id_Type"] == "TRIAL")
                    {
                        has_trial_licence = true;
                        // A trial row matches when Qty is not -1, exceeds RequestedQty, and
                        // exceeds it by less than 167.
                        if (licQty_ > -1 && licQty_ < (licReqQty_ + 167) && (licQty_ - licReqQty_) > 0)
                        {
                            trial_licence_in_a_week = true;

							// Integer division rounds down before adding one. For example, Qty 100
							// and RequestedQty 50 give 50 / 24 = 2, so 3 is shown.
							showCountInDays = ((int)(licQty_ - licReqQty_) / 24) + 1;
                        }
                    }
					else
					{
                        if (licQty_ > -1 && licQty_ < licReqQty_)
                        {
                        show_event = true;
                    }
                }
                }

                // The label, icon and final show_event come only from the trial window test, so
                // Occured ends true only when some trial row matched.
                if (has_trial_licence && trial_licence_in_a_week)
                {
                    label = "EVENT_LIST_EMPTY_LICENCES_IN_WEEK";
                    icon = EventItem.IconType.Information;
                    show_event = true;
                }
                else
                {
                    label = "EVENT_LIST_EMPTY_LICENCES";
                    icon = EventItem.IconType.Warning;
                    show_event = false;
                }

				eventConfigItem.Occured = show_event;
				if (eventConfigItem.OccuredAgain || (eventConfigItem.Occured && eventConfigItem.Show))
				{
					eventConfigItem.Show = true;
					show++;
					EventItem item = SetItem(eventItemType, label, icon, null);
					// The day count is appended after SetItem formats the text, so it is added
					// again on every refresh that shows the item.
					if( showCountInDays > 0 )
                    {
                        item.Text += " " + showCountInDays.ToString();
                    }
                    item.label1.ForeColor = icon == EventItem.IconType.Information ? infoColor : warnColor;
					item.Action += it_Action;
				}
				else
					DeleteItem(eventItemType);
            }
            else
            {
				// With no licence rows, the event is treated as not occurred and its item removed.
				eventConfigItem.Occured = false;
				DeleteItem(eventItemType);
            }
        }

        /// <summary>
        /// Controls the web scheduler item; whenever the item is not shown, both Occured and Show
        /// are cleared.
        /// </summary>
        private void CheckForWebSchedLicense(ref int show, int webSchedulerLicPar, int usersPar)
        {
            DataView gLicense = GetPar(webSchedulerLicPar);
            var users = GetPar(usersPar);
            var eventConfigItem = this.Configuration[EventItemType.WebScheduler];

            if (gLicense != null && gLicense.Count > 0)
            {
                bool web_ = (bool)gLicense[0]["Flags_PUBLIC"];
            }

            bool flag = false;

            eventConfigItem.Occured = flag;
			// This check never increments the shared show counter.
			if (eventConfigItem.OccuredAgain || (eventConfigItem.Occured && eventConfigItem.Show))
			{
                SetItem(EventItemType.WebScheduler, "EVENT_LIST_NO_WEB_SCHEDULER", EventItem.IconType.Exclamation, null).label1.ForeColor = warnColor;
                eventConfigItem.Show = true;
            }
			else
			{
                eventConfigItem.Occured = false;
                eventConfigItem.Show = false;
                DeleteItem(EventItemType.WebScheduler);
			}
        }

        /// <summary>
        /// Compares the network speaker IP ranges against multicast source addresses and common
        /// destination addresses, and raises an event when they collide.
        /// </summary>
        private void CheckForIpCollisions(ref int show, int m_netTcpPar, int m_CommSrcPar, EventItemType eventItemType, string textTag, EventItem.IconType iconType)
        {
            DataView dvIps = GetPar(m_netTcpPar);
            DataView dvCommonSrc = GetPar(m_CommSrcPar);
            DataView dvCommonDest = GetPar(m_commDestPar);

            var eventConfigItem = this.Configuration[eventItemType];
            eventConfigItem.Occured = CheckIpAddressCollisionForCommonSrcAndDest(dvIps, dvCommonSrc, dvCommonDest);

			if (eventConfigItem.OccuredAgain || (eventConfigItem.Occured && eventConfigItem.Show))
			{
				eventConfigItem.Show = true;
				show++;
				EventItem item = SetItem(eventItemType, textTag, iconType, null);
                item.label1.ForeColor = iconType == EventItem.IconType.Warning ? warnColor : infoColor;
                item.Action += it_Action;
			}
			else
                DeleteItem(eventItemType);
        }

        /// <summary>
        /// Returns true when any source or destination address appears more than once, or when any
        /// of them falls inside any network speaker IP range.
        /// </summary>
        private bool CheckIpAddressCollisionForCommonSrcAndDest(DataView dvIps, DataView dvCommonSrc, DataView dvCommonDest)
        {
            List<UInt32> ipAddresses = new List<UInt32>();
            List<UInt32[,]> netSpkaIpAddressRange = new List<UInt32[,]>();

            // Each range row stores start and end as length-prefixed byte arrays, decoded by
            // GetIpAddressInArray and packed by GetIpValue.
            if (dvIps != null)
            {
                foreach (DataRowView view in dvIps)
                {
                    UInt32 ipStart = GetIpValue(GetIpAddressInArray((byte[])view["IpStart"]));
                    UInt32 ipEnd = GetIpValue(GetIpAddressInArray((byte[])view["IpEnd"]));
                    netSpkaIpAddressRange.Add(new UInt32[,] { { ipStart }, { ipEnd } });
                }
            }

            // Only rows flagged as multicast whose address text matches a dotted IPv4 pattern are
            // included.
            if (dvCommonSrc != null)
            {
                foreach (DataRowView view in dvCommonSrc)
                {
                    string multicastAddress = view["pMulticastAddress"].ToString();
                    string pattern = @"\b(?:(?:25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.){3}(?:25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\b";

                    if (((bool)view["Flags_MULTICAST"]) && Regex.IsMatch(multicastAddress, pattern))
                    {
                        UInt32[] source = new UInt32[4];
                        int i = 0;
                        foreach (string s in multicastAddress.Split(new Char[] { '.' }))
                        {
                            source[i] = Convert.ToUInt32(s);
                            i++;
                        }
                        ipAddresses.Add(GetIpValue(source));
                    }
                }
            }

            if (dvCommonDest != null)
            {
                foreach (DataRowView view in dvCommonDest)
                {
                    string destAddress = view["pAddress"].ToString();
                    string pattern = @"\b(?:(?:25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.){3}(?:25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\b";

                    if (Regex.IsMatch(destAddress, pattern))
                    {
                        UInt32[] source = new UInt32[4];
                        int i = 0;
                        foreach (string s in destAddress.Split(new Char[] { '.' }))
                        {
                            source[i] = Convert.ToUInt32(s);
                            i++;
                        }
                        ipAddresses.Add(GetIpValue(source));
                    }
                }
            }

            // A duplicate is an address that appears in two or more rows across the source and
            // destination lists together.
            if (ipAddresses.Count > 0)
            {
                var sameIpCount = ipAddresses.GroupBy(i => i).Where(g => g.Count() > 1).Select(g => g.Key).Count();
                if (sameIpCount > 0)
                    return true;
            }

            if (netSpkaIpAddressRange.Count > 0)
            {
                foreach (var ipRange in netSpkaIpAddressRange)
                {
                    foreach (var ip in ipAddresses)
                    {
                        if (IsIpInRange(ip, ipRange[0,0], ipRange[1,0]))
                            return true;
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// Reads a 4-byte length prefix with BitConverter in machine byte order and returns an
        /// array of that length. It is filled only when the length is 4, with bytes 7 down to 4
        /// placed in order, so bytes {4,0,0,0, 1,0,0,10} give {10, 0, 0, 1}.
        /// </summary>
        private UInt32[] GetIpAddressInArray(byte[] bytes)
        {
            UInt32 len = BitConverter.ToUInt32(bytes, 0);
            UInt32[] arrayOfInt = new UInt32[len];

            if (len == 4)
            {
                arrayOfInt[0] = (UInt32)bytes[7];
                arrayOfInt[1] = (UInt32)bytes[6];
                arrayOfInt[2] = (UInt32)bytes[5];
                arrayOfInt[3] = (UInt32)bytes[4];
            }
            return arrayOfInt;
        }

        /// <summary>
        /// Packs four octets into one big-endian number; {10, 0, 0, 1} gives (10 &lt;&lt; 24) + 1 =
        /// 167772161, which lets ranges be compared numerically.
        /// </summary>
        private UInt32 GetIpValue(UInt32[] values)
        {
            return ((values[0] << 24) + (values[1] << 16) + (values[2] << 8) + values[3]);
        }

        private bool IsIpInRange(UInt32 ip, UInt32 ipStart, UInt32 ipEnd)
        {
            return (ip >= ipStart && ip <= ipEnd);
        }

        /// <summary>
        /// Runs and clears all queued actions for the newly active control. A null control leaves
        /// the queue intact for the next change.
        /// </summary>
        private void RunActions(UserControl actUserControl)
        {
            if (actUserControl == null) return;
            foreach (Action<UserControl> action in oneTimeActions)
            {
                action.Invoke(actUserControl);
            }
            oneTimeActions.Clear();
        }

        private void SetOneTimeAction(Action<UserControl> action)
        {
            oneTimeActions.AddLast(action);
        }

        /// <summary>
        /// Fires whenever the navigator changes its active user control, including changes started
        /// by it_Action.
        /// </summary>
        private void Navigator_ActUserControlChanged(UserControl actUserControl)
        {
            RunActions(actUserControl);
        }

        /// <summary>
        /// Does nothing unless the control is the app settings screen.
        /// </summary>
        private void SelectAdminsTabByTag(UserControl uc, string tag)
        {
            var ctrl = uc as NetSpkAppSettings;
            if (ctrl != null)
                ctrl.SelectSettingsByTag(tag);
        }

        /// <summary>
        /// Navigates to the screen for the clicked item's event type. Settings pages are selected
        /// at once if the settings screen is already active; otherwise the selection is queued and
        /// the admin tree button is clicked.
        /// </summary>
        private void it_Action(object sender, EventArgs e)
        {
            EventItem action = sender as EventItem;
            if (action != null)
            {
                switch (action.m_EventType)
                {
                    // Proxy items have no navigation target.
                    case EventItemType.Proxies:
                        break;
                    case EventItemType.EmptyGenViewRootDir:
                        if (m_mainMenuManipulator.Navigator.ActUserControl is NetSpkAppSettings)
                        {
                            SelectAdminsTabByTag(m_mainMenuManipulator.Navigator.ActUserControl, "SETTINGS_COMMON_GEN_PLAYLISTS");
                        }
                        else
                        {
                            // Queued before the button click, so the tab is selected when the
                            // navigator reports the new control.
                            SetOneTimeAction(uc =>
                            {
                                SelectAdminsTabByTag(uc, "SETTINGS_COMMON_GEN_PLAYLISTS");
                            });
                            m_buttonsManager.InvokeButtonClickByTag("TREE_ADMIN");
                        }
                        break;
                    case EventItemType.EmptySpeakers:
                    case EventItemType.EmptyZones:
                        m_buttonsManager.InvokeButtonClickByTag("TREE_ZONES_WPF");
                        break;
                    case EventItemType.EmptySessions:
                    case EventItemType.EmptySources:
                    case EventItemType.EmptyDestinations:
                      m_buttonsManager.InvokeButtonClickByTag("TREE_SESSIONS_WPF");
                        break;
                    // All licence-related events, including the web scheduler, open the licence
                    // tab of the settings screen.
                    case EventItemType.EmptyLicences:
                    case EventItemType.MaximumNetSpeakersCountReached:
                    case EventItemType.MaximumNetSpeakerRtpCntReached:
                    case EventItemType.WebScheduler:
                        if (m_mainMenuManipulator.Navigator.ActUserControl is NetSpkAppSettings)
                        {
                            SelectAdminsTabByTag(m_mainMenuManipulator.Navigator.ActUserControl, "SETTINGS_COMMON_LICENCE");
                        }
                        else
                        {
                            SetOneTimeAction(uc =>
                            {
                                SelectAdminsTabByTag(uc, "SETTINGS_COMMON_LICENCE");
                            });
                            m_buttonsManager.InvokeButtonClickByTag("TREE_ADMIN");
                        }
                        break;
                    case EventItemType.IpCollisions:
                            m_buttonsManager.InvokeButtonClickByTag("TREE_ZONES_WPF");
                    break;
                }
            }
        }

        /// <summary>
        /// Convenience overload that fetches the view by parameter index and passes -1, so the item
        /// text has no format argument.
        /// </summary>
        private bool CheckForEmptyTable(ref int show, int par, EventItemType itemType, string textTag, EventItem.IconType iconType)
        {
            DataView result;
            return CheckForEmptyTable(ref show, GetPar(par), itemType, textTag, iconType, out result, -1);
        }

        private bool CheckForEmptyTable(ref int show, int par, EventItemType itemType, string textTag, EventItem.IconType iconType, out DataView result, int count)
        {
            return CheckForEmptyTable(ref show, GetPar(par), itemType, textTag, iconType, out result, count);
        }

        /// <summary>
        /// Finds or creates the single item for this event type, then refreshes its localised text,
        /// hint tooltip and icon. The returned item lets callers set the label colour and attach
        /// handlers.
        /// </summary>
        private EventItem SetItem(EventItemType itemEventType, string textTag, EventItem.IconType iconType, object formatPar)
        {
            EventItem item = GetItem(itemEventType);
            if (item == null)
            {
                // A new item is bound to the configuration entry for its type and subscribed to
                // closing and clicking before it is shown.
                item = new EventItem(itemEventType, this.Configuration[itemEventType]);
                item.EventClosed += item_EventClosed;
                if (iconType == EventItem.IconType.Warning)
                    m_List.Items.Add(item);
                else
                    m_List.Items.Add(item);
                item.Action += it_Action;
            }
            var str = National.GetText(textTag);
            // formatPar fills placeholders in the localised text, for example the comma-separated
            // session or proxy names.
            item.Text = formatPar == null ? str : string.Format(str, formatPar);
            // The hint text is looked up under the same tag with "_HINT" appended.
            if (m_tooltip != null)
                m_tooltip.SetToolTip(item.TextLabel, National.GetText(textTag + "_HINT"));
            item.Icon = iconType;
            return item;
        }

        /// <summary>
        /// Closing an item triggers a full refresh, so every check recomputes whether it should
        /// still be shown.
        /// </summary>
        private void item_EventClosed(object sender, EventArgs e)
        {
            RefreshEvents();
        }


        /// <summary>
        /// Unsubscribes EventClosed before removal, so removing an item does not trigger another
        /// refresh.
        /// </summary>
        private void DeleteItem(EventItemType itemEventType)
        {
            EventItem item = GetItem(itemEventType);
            if (item != null)
            {
                item.EventClosed -= item_EventClosed;
                m_List.Items.Remove(item);
            }
        }

        /// <summary>
        /// Linear scan that casts every list entry to EventItem and returns the first with the
        /// requested type, or null when none exists.
        /// </summary>
        private EventItem GetItem(EventItemType itemEventType)
        {
            for (int i = 0; i < m_List.Items.Count; i++)
            {
                var it = (EventItem)m_List.Items[i];
                if (it.m_EventType == itemEventType)
                {
                    return it;
                }
            }
            return null;
        }

        #endregion PRIVATES
    }
}
