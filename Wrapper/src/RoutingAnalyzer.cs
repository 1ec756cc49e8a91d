/*
 * Builds a call-routing view from parsed trace records. Handlers bound in Init turn CP, CC, CCR
 * and CPM messages into linked trace addresses: a call (Stp) keyed by its CR, routing destinations
 * (CCRDest) numbered in the order they are created, and the virtual addresses, ports, stations and
 * users linked to them. Per-call dictionaries keyed by CR carry state from one record to the next.
 * CP_SETUP_IND creates these dictionaries and the CCR handlers index them directly, so a call's
 * setup record has to be handled before its routing records. Display fills a ListView with one row
 * per call, filtered by the preferences. CreateRoutingTree walks the links from one CR to draw its
 * destination tree and follows outgoing legs into further calls.
 */
namespace Wrapper
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Forms;
    using System.Windows.Media;
    using Wrapper.Trace;

    /// <summary>
    /// Trace analyzer for call routing. One instance holds the parse state for a whole trace run,
    /// and Start resets that state.
    /// </summary>
    class RoutingAnalyzer : TraceAnalyzer
    {
        /// <summary>
        /// Call list that belongs to RoutingDisplay. It is only assigned in Start, so Display needs
        /// Start to have run first.
        /// </summary>
        private ListView m_List;
        /// <summary>
        /// Record parser shared by all handlers. Each handler calls Begin with its record first.
        /// SetElement moves the parser's cursor, so the order of SetElement and the GetXxxOfElement
        /// reads that follow it matters.
        /// </summary>
        private TraceAnalyzerRecord m_Tar;
        /// <summary>
        /// Maps each call already shown to its row, so a refresh updates that row instead of adding
        /// a second one. A call that is met twice in one refresh goes through the update branch the
        /// second time.
        /// </summary>
        private Dictionary<Stp, StpListViewItem> m_ListItems;
        /// <summary>
        /// Per CR, the sequence number for the next CCRDest created for that call. It is reset to 0
        /// at CP_SETUP_IND and at CCR_ROUTE_NOT_ENOUGHT_CONF, and a lookup with this number minus
        /// one finds the destination made last.
        /// </summary>
        private Dictionary<int, int> m_LastTo;
        /// <summary>
        /// Per CR, the ids of destinations that were created but not yet matched by a later
        /// CCR_ROUTE_CONF. ParseDestination searches this list before it creates a new node.
        /// </summary>
        private Dictionary<int, List<int>> m_LastBinded;
        //Cr -> multi link id
        private Dictionary<int, int> m_MultiRouting;
        private Dictionary<int, int> m_LastRouting;
        /// <summary>
        /// Per CR, the incoming calling and called numbers from CCR_ROUTE_REQ, joined by '~'. The
        /// text waits here until ParseDest attaches it as extras to the next ROUTER parent.
        /// </summary>
        private Dictionary<int, string> m_LastStpRouterExtra;
        /// <summary>
        /// Per CR, the forwardings recorded by ParseUserForFw, each as old type and id mapped to
        /// new type and id.
        /// </summary>
        private Dictionary<int, List<CCRForw>> m_Forwardings;
        /// <summary>
        /// Preferences assigned by LoadSettings. RefreshStpListView and AnalyzeCpMess read them to
        /// filter calls.
        /// </summary>
        public RoutingPref m_Preferences;
        /// <summary>
        /// Registers the display, settings and preferences types with the base analyzer and creates
        /// every dictionary, so the handlers can index them even before Start runs.
        /// </summary>
        public RoutingAnalyzer()
            : base("WRAPPER_TRACE_ANALYZER_ROUTING")
        {
            AddDisplayControl(typeof(RoutingDisplay));
            AddSettingsControl(typeof(RoutingSettings));
            AddPreferences(typeof(RoutingPref));
            this.m_Tar = new TraceAnalyzerRecord(this);
            this.m_ListItems = new Dictionary<Stp, StpListViewItem>();
            this.m_LastTo = new Dictionary<int, int>();
            this.m_LastBinded = new Dictionary<int, List<int>>();
            this.m_LastRouting = new Dictionary<int, int>();
            this.m_LastStpRouterExtra = new Dictionary<int, string>();
            this.m_MultiRouting = new Dictionary<int, int>();
            this.m_Forwardings = new Dictionary<int, List<CCRForw>>();
        }

        /// <summary>
        /// Binds each trace id to its handler: CP for setup and release, CCR for routing, CC for
        /// number updates and CPM for transaction joins. It then requests the table columns the
        /// base class must load, and registers the preferences type again, as the constructor also
        /// does.
        /// </summary>
        public override void Init()
        {
            AddTraceId("CP_MESS", new OnTraceRecord(this.AnalyzeCpMess));
            AddTraceId("CCR_MESS", new OnTraceRecord(this.AnalyzeCcrMess));
            AddTraceId("CC_MESS", new OnTraceRecord(this.AnalyzeCcMess));
            AddTraceId("CPM_MESS", new OnTraceRecord(this.AnalyzeCpmMess));

            AddNeededDbColumns("CCT_PORTS", "Name,StackId");
            AddNeededDbColumns("CCT_ROUTERS", "Name,RouterType");
            AddNeededDbColumns("CCT_USERS", "Name");
            AddNeededDbColumns("CCT_STATIONS", "Name");
            AddNeededDbColumns("CCT_PORT_TYPES", "Name");
            AddNeededDbColumns("CCT_BUNDLES", "Name");
            AddNeededDbColumns("SST_DISAS", "Name");
            AddNeededDbColumns("CCT_RING_GROUPS", "Name");
            AddNeededDbColumns("CCT_RING_TABS", "Name");
            AddNeededDbColumns("SST_MODEMS", "Name");
            AddNeededDbColumns("CCT_SETS", "Name");
            AddNeededDbColumns("SST_BIOS", "Name");
            AddNeededDbColumns("SST_AUXS", "Name");
            AddNeededDbColumns("SST_OBJCALLBACKS", "Name");
            AddNeededDbColumns("CCT_COMPLEX_ROUTERS", "Name");
            AddNeededDbColumns("SST_HTTPSMS_CALLBACKS", "Name");
            AddPreferences(typeof(RoutingPref));
        }

        /// <summary>
        /// Binds the list view and clears the per-run state. In file mode it adds a FileName column
        /// to show the last subitem that RefreshStpListView writes for every row.
        /// </summary>
        public override void Start()
        {
            this.m_List = ((RoutingDisplay)DisplayControl).m_List;
            if (this.m_Tm.Mode == TraceAnalyzerMode.FromFile)
            {
                ColumnHeader ch = new ColumnHeader();
                ch.Width = 150;
                ch.Text = "FileName";
                this.m_List.Columns.Add(ch);
            }

            this.m_ListItems.Clear();
            this.m_LastTo.Clear();
            this.m_LastBinded.Clear();
            this.m_LastRouting.Clear();
            this.m_MultiRouting.Clear();
            this.m_Forwardings.Clear();
        }

        /// <summary>
        /// m_VirtAddrActive is turned off on every load, whatever value was saved.
        /// </summary>
        public override void LoadSettings(object Pref)
        {
            this.m_Preferences = Pref as RoutingPref;
            this.m_Preferences.m_VirtAddrActive = false;
        }

        /// <summary>
        /// Passes the current preferences object to the base class, which stores it.
        /// </summary>
        public void SaveSettings()
        {
            SaveSettings(this.m_Preferences);
        }

        /// <summary>
        /// Chooses which calls to show, then adds a row for each new call and rewrites the text of
        /// rows already shown. Without the call filter, it gathers the calls linked to the listed
        /// ports, stations or users. With the call filter and a CR filter that is active and not
        /// CR-only, it looks up the listed CRs. In every other case it takes all calls.
        /// </summary>
        static void RefreshStpListView(RoutingAnalyzer Analyzer, ListView List, Dictionary<Stp, StpListViewItem> Items, TracePrintTimeFormat TimeType)
        {
            TraceAddress[] tas = null;
            List<TraceAddress> taReults = new List<TraceAddress>();
            int nCr = 0;
            // The CR filter applies only when m_Cr parses as one integer of zero or more. For
            // example, "12" gives 12, while "abc" leaves parsedCr false and the CR branch is
            // skipped.
            bool parsedCr = int.TryParse(Analyzer.m_Preferences.m_Cr, out nCr);
            if (!Analyzer.m_Preferences.m_CallFilter)
            {
                // Each id from GetIds is resolved to its address. Only addresses flagged Modified
                // add their linked calls, so entities that did not change add no rows.
                if (Analyzer.m_Preferences.m_PortActive)
                {
                    int[] ids = RoutingSettings.GetIds(Analyzer.m_Preferences.m_Port);
                    if (ids != null)
                    {
                        foreach (int id in ids)
                        {
                            TraceAddress ta = Analyzer.GetAddress(typeof(CCPort), id);
                            if (ta != null && ta.Modified)
                            {
                                tas = ta.GetLinked(typeof(Stp));
                                taReults.AddRange(tas);
                            }
                        }
                    }
                }
                if (Analyzer.m_Preferences.m_StationActive)
                {
                    int[] ids = RoutingSettings.GetIds(Analyzer.m_Preferences.m_Station);
                    if (ids != null)
                    {
                        foreach (int id in ids)
                        {
                            TraceAddress ta = Analyzer.GetAddress(typeof(CCStation), id);
                            if (ta != null && ta.Modified)
                            {
                                tas = ta.GetLinked(typeof(Stp));
                                taReults.AddRange(tas);
                            }
                        }
                    }
                }
                if (Analyzer.m_Preferences.m_UserActive)
                {
                    int[] ids = RoutingSettings.GetIds(Analyzer.m_Preferences.m_User);
                    if (ids != null)
                    {
                        foreach (int id in ids)
                        {
                            TraceAddress ta = Analyzer.GetAddress(typeof(CCUser), id);
                            if (ta != null && ta.Modified)
                            {
                                tas = ta.GetLinked(typeof(Stp));
                                taReults.AddRange(tas);
                            }
                        }
                    }
                }
                // With none of the three entity filters active, every call is shown. With any of
                // them active, the result is the union of their linked calls, which may contain
                // the same call more than once.
                if (!Analyzer.m_Preferences.m_UserActive && !Analyzer.m_Preferences.m_PortActive && !Analyzer.m_Preferences.m_StationActive)
                {
                    tas = Analyzer.GetAddress(typeof(Stp), true, true);
                }
                else
                {
                    tas = taReults.ToArray();
                }
            }
            else
            if (Analyzer.m_Preferences.m_CrActive && !Analyzer.m_Preferences.m_CrOnly && parsedCr && nCr > -1)
            {
                int[] ids = RoutingSettings.GetIds(Analyzer.m_Preferences.m_Cr);
                List<TraceAddress> taRes = new List<TraceAddress>();
                foreach (int id in ids)
                {
                    // A listed CR that has no call ends the whole refresh and leaves every row as
                    // it was.
                    TraceAddress ta = Analyzer.GetAddress(typeof(Stp), id);
                    if (ta == null)
                        return;
                    taRes.Add(ta);
                }
                tas = taRes.ToArray();
            }
            else
                tas = Analyzer.GetAddress(typeof(Stp), true, true);
            
            
            // tas can still be null here when the chosen lookup found nothing.
            if (tas == null)
            {
                return;
            }

            for (int i = 0; i < tas.Length; i++)
            {
                Stp stp = tas[i] as Stp;
                // In CR mode there is no status test, and a listed CR is replaced by the Stp that
                // GetOldestAddress returns. Otherwise only calls with status SETUP_IND are listed,
                // which leaves out the SETUP_REQ legs.
                if ((Analyzer.m_Preferences.m_CrActive && !Analyzer.m_Preferences.m_CrOnly && parsedCr && nCr > -1))
                {
                    if (RoutingSettings.IsInIds(Analyzer.m_Preferences.m_Cr, stp.GetValue().Value))
                    {
                        stp = stp.GetOldestAddress(typeof(Stp)) as Stp;
                    }
                }

                else
                if (stp.Status != "SETUP_IND")
                    continue;
                stp.GetLinked(typeof(VirtAddr));
                TraceAddress[] vps = stp.GetLinked(typeof(VirtAddr));
                StpListViewItem item;
                // TryGetValue leaves item null for a call that has no row yet.
                Items.TryGetValue(stp, out item);
                if (item == null)
                {
                    item = new StpListViewItem();
                    item.m_Stp = stp.GetValue().Value;
                    // Subitems keep their own styles. The port color in column 3 and SetBackColor
                    // both depend on this.
                    item.UseItemStyleForSubItems = false;
                    item.Text = stp.PrintTime(TimeType);
                    // A call that is still running (no EndTime) gets a light green background, and
                    // an ended call gets the window color.
                    System.Drawing.Color color = stp.EndTime == null ? System.Drawing.Color.FromArgb(218, 241, 218) : System.Drawing.SystemColors.Window;
                    item.BackColor = color;
                    item.SubItems.Add(stp.GetCR());
                    if (vps != null && vps.Length > 0)
                    {
                        item.SubItems.Add(vps[0].PrintValue(0));
                    }
                    else
                        item.SubItems.Add("");
                    item.SubItems.Add(stp.PrintPort());
                    System.Drawing.Color c = stp.GetPortColor();
                    // Index 3 is the port column: the columns run time, CR, virtual address, then
                    // port.
                    item.SubItems[3].ForeColor = c;
                    item.SubItems.Add(stp.PrintPortType());
                    item.SubItems.Add(stp.PrintUser());
                    item.SubItems.Add(stp.PrintStation());
                    item.SubItems.Add(stp.Clip);
                    item.SubItems.Add(stp.Cpn);
                    // The file name is written only when the row is created and is not refreshed
                    // afterwards.
                    item.SubItems.Add(stp.FileName == null ? "" : stp.FileName);
                    List.Items.Add(item);
                    Items.Add(stp, item);
                    SetBackColor(color, item);
                }
                else
                {
                    item.Text = stp.PrintTime(TimeType);
                    // A row only ever changes from green to the window color. Nothing here turns
                    // an ended call green again.
                    if (stp.EndTime.HasValue)
                    {
                        item.BackColor = System.Drawing.SystemColors.Window;
                        SetBackColor(System.Drawing.SystemColors.Window, item);
                    }
                    // These subitem indexes follow the order in which the row was built above.
                    item.SubItems[1].Text = stp.GetCR();
                    if (vps != null && vps.Length > 0)
                    {
                        item.SubItems[2].Text = vps[0].PrintValue(0);
                    }
                    else
                        item.SubItems[2].Text = "";
                    item.SubItems[3].Text = stp.PrintPort();
                    item.SubItems[4].Text = stp.PrintPortType();
                    item.SubItems[5].Text = stp.PrintUser();
                    item.SubItems[6].Text = stp.PrintStation();
                    item.SubItems[7].Text = stp.Clip;
                    item.SubItems[8].Text = stp.Cpn;
                }
            }
        }

        /// <summary>
        /// With UseItemStyleForSubItems off, the row's BackColor does not reach its subitems, so
        /// each subitem is set here.
        /// </summary>
        static void SetBackColor(System.Drawing.Color color, ListViewItem item)
        {
            foreach (ListViewItem.ListViewSubItem subItem in item.SubItems)
            {
                subItem.BackColor = color;
            }
        }

        /// <summary>
        /// Rebuilds the tree for one CR. The old selection is kept only as an index and a level.
        /// After the rebuild, whichever node sits at that same position is selected again. When no
        /// call has the CR, the tree is left empty.
        /// </summary>
        public static void CreateRoutingTree(TraceAnalyzer Analyzer, TreeView Tree, int CR)
        {
            // The pair -1, -1 never matches a node, so nothing is reselected when the tree had no
            // selection.
            SelectedNode sn = new SelectedNode(-1, -1);
            if (Tree.SelectedNode != null)
            {
                sn = new SelectedNode(Tree.SelectedNode.Index, Tree.SelectedNode.Level);
            }
            // BeginUpdate holds off redrawing until EndUpdate, which runs whether or not a call
            // was found.
            Tree.BeginUpdate();
            Tree.Nodes.Clear();
            TraceAddress stp = Analyzer.GetAddress(typeof(Stp), CR);
            // The result of this call is not used. stp is null when no call has that CR.
            stp?.GetLinked(typeof(CCRDest));
            List<RoutingNode> allNodes = new List<RoutingNode>();
            if (stp != null)
            {
                // Ids collects the Id of every call already drawn, so links between calls that
                // point back to each other cannot make the walk loop.
                List<int> Ids = new List<int>();
                
                Stp[] S1 = new Stp[] { stp as Stp };
                RoutingNode node1 = CreateStpIndNode("SETUP_IND", Analyzer, Tree.Nodes, stp);
                CreateWholeTree(Analyzer, Tree, S1, node1, Ids, sn, allNodes);
                Tree.ExpandAll();
            }

            Tree.EndUpdate();
        }

        /// <summary>
        /// Root label for a call. Value[0] is its CR, and the start time is added when the trace
        /// manager's preferences ask for times on objects.
        /// </summary>
        static RoutingNode CreateStpIndNode(string type, TraceAnalyzer Analyzer, TreeNodeCollection nodes, TraceAddress stp)
        {
            string adds = "";
            if (Analyzer.m_Tm.m_Preferences.m_ShowTimesForObjects)
                adds = string.Format("[CR : {0}, {1}]", stp.Value[0], Analyzer.m_Tm.FormatTraceTime(stp.StartTime, Analyzer.m_Tm.m_Preferences.m_TimeType));
            else
                adds = string.Format("[CR : {0}]", stp.Value[0]);
            RoutingNode node = new RoutingNode(stp.TraceRec, type, adds);
            nodes.Add(node);
            return node;
        }
    
        /// <summary>
        /// Draws each call in Stp under Start, then follows its links to other calls. A SETUP_REQ
        /// link is an outgoing leg: the SETUP_IND calls linked to it that are not yet drawn go
        /// under the node whose m_NextCr equals the leg's CR. A SETUP_IND link goes under the last
        /// node whose m_Cr equals the current call's CR. Returns the grown Ids list.
        /// </summary>
        static List<int> CreateWholeTree(TraceAnalyzer Owner, TreeView Tree, TraceAddress[] Stp,
                    RoutingNode Start, List<int> Ids, SelectedNode SelNode, List<RoutingNode> allNodes)
        {
            List<RoutingNode> onelevelnodes = new List<RoutingNode>();
            foreach (Stp stp in Stp)
            {
                // A call that is already drawn ends the whole loop, not just this item, and Ids is
                // returned as it stands.
                if (Ids.IndexOf(stp.Id) > -1)
                {
                    return Ids;
                }
                // Each call gets a fresh visited list for its destinations. Destination ids are
                // therefore tracked per call, separately from the call ids in Ids.
                List<int> I = new List<int>();
                Ids.Add(stp.Id);
                onelevelnodes = CreateTree(Owner, Tree, stp, Start, I, onelevelnodes, SelNode);
                if (onelevelnodes != null)
                {
                    // Only nodes whose destination leads on to another call (m_NextCr set) are
                    // collected, so that later calls can find their parent among them.
                    allNodes.AddRange(onelevelnodes);
                }
                TraceAddress[] S = stp.GetLinked(typeof(Stp));
                // When CreateTree gives null or the call has no linked calls, Ids is returned
                // without looking at the remaining items.
                if (S == null || onelevelnodes==null)
                {
                    return Ids;
                }
                foreach (Stp s in S)
                {
                    if (s.Status == "SETUP_REQ")
                    {
                        TraceAddress[] s1 = s.GetLinked(typeof(Stp), "SETUP_IND");
                        List<TraceAddress> list = new List<TraceAddress>();
                        for (int i = 0; s1 != null && i < s1.Length; i++)
                        {
                            if (Ids.IndexOf(s1[i].Id) == -1)
                            {
                                list.Add(s1[i]);
                            }
                        }
                        RoutingNode parentNode = null;
                        // The parent search looks at the collected nodes first and then at the
                        // whole tree. When neither search finds one, parentNode stays null and
                        // CreateTree adds the calls at the root.
                        foreach (RoutingNode rn in allNodes)
                        {
                            if (rn.m_NextCr == (int)s.Value[0])
                            {
                                parentNode = rn;
                                break;
                            }
                        }
                        if (parentNode == null)
                        {
                            parentNode = FindAnyNodeWithNextCr(Tree.Nodes, (int)s.Value[0]);
                        }
                        Ids = CreateWholeTree(Owner, Tree, list.ToArray(), parentNode, Ids, SelNode, allNodes);
                    }
                    else if (s.Status == "SETUP_IND")
                    {
                        RoutingNode lastCrNode = null;
                        // GetLastCrNode is given stp, the call being drawn, and not the linked
                        // call s.
                        lastCrNode = GetLastCrNode(Tree, stp);
                        TraceAddress[] S1 = new TraceAddress[] { s as Stp };
                        Ids = CreateWholeTree(Owner, Tree, S1, lastCrNode, Ids, SelNode, allNodes);
                    }
                }
            }
            
            return Ids;
        }

        /// <summary>
        /// Depth-first search by m_NextCr. A match at the current level returns at once. Otherwise
        /// the result is whatever the search below the last RoutingNode visited at this level
        /// returned, which is null when that subtree has no match.
        /// </summary>
        static RoutingNode FindAnyNodeWithNextCr(TreeNodeCollection nodes, int nextCr)
        {
            RoutingNode searched = null;
            foreach (var node in nodes)
            {
                RoutingNode rn = node as RoutingNode;
                if (rn != null)
                {
                    if (rn.m_NextCr == nextCr)
                    {
                        return rn;
                    }
                    searched = FindAnyNodeWithNextCr(rn.Nodes, nextCr);
                }
            }
            return searched;
        }

        /// <summary>
        /// Adds a node for each destination linked to Adr that is not already in ids and is not of
        /// type ORIGIN, then recurses into that destination's own links, so the tree follows the
        /// CCRDest link chain. Returns null when Adr has no CCRDest links. Otherwise it returns the
        /// list from the last recursive call, or the list passed in when every destination was
        /// skipped.
        /// </summary>
        static List<RoutingNode> CreateTree(TraceAnalyzer Owner, TreeView Tree, TraceAddress Adr,
                    TreeNode Node, List<int> ids, List<RoutingNode> nodes, SelectedNode SelNode)
        {
            TraceAddress[] tas = Adr.GetLinked(typeof(CCRDest));
            if (tas == null)
            {
                return null;
            }
            RoutingNode newnode = null;
            for (int x = 0; x < tas.Length; x++)
            {
                CCRDest ccr = (CCRDest)tas[x];
                if (ids.IndexOf(ccr.Id) > -1 || ccr.PrintType() == "ORIGIN")
                {
                    continue;
                }

                TraceAddress[] crStp = ccr.GetLinked(typeof(Stp), "SETUP_IND");
                string r = "";
                if (crStp != null)
                {
                    r = string.Format(" <- CR:{0}", Owner.m_Tm.PrintNum(crStp[0].GetValue().Value, "0x{0:x}"));
                }
                // When a VPort text is present, it replaces the ' <- CR' text instead of being
                // added to it.
                TraceAddress[] destvp = ccr.GetLinked(typeof(VirtAddr));
                TraceAddress[] destStp = null;
                // stp is the call that carries the destination's CR. The first search excludes it,
                // so another call linked to the same virtual address is preferred. When that
                // search finds nothing, it is repeated with no exclusion.
                TraceAddress stp = ccr.GetAddress(typeof(Stp), ccr.Value[0]);
                int k = 0;
                if (destvp != null)
                {
                    string ss = Owner.m_Tm.PrintNum(destvp[0].GetValue().Value, "0x{0:x}");
                    if(!string.IsNullOrEmpty(ss))
                        r = string.Format(", VPort:{0}", ss);
                    destStp = destvp[0].GetLinked(typeof(Stp), null, new TraceAddress[] { stp });
                    if (destStp == null)
                        destStp = destvp[0].GetLinked(typeof(Stp), null);
                    if (destStp != null)
                    {
                        // Among several candidates, the first whose Value has one element is
                        // taken. When none does, k reaches Length and is pulled back to the last
                        // index. For example, Value lengths 2, 2, 1 pick index 2, and lengths 2, 2
                        // pick index 1.
                        if (destStp.Length > 1)
                        {
                            for (; k < destStp.Length; k++)
                            {
                                if (destStp[k].Value.Length == 1)
                                    break;
                            }
                        }
                        k = k == destStp.Length ? k - 1 : k;

                        r += string.Format(" -> CR:{0}", Owner.m_Tm.PrintNum(destStp[k].GetValue().Value, "0x{0:x}"));
                        // SetValue takes the value array only; "false" meant: not marked as modified.
                        bool modified = destStp[k].Modified;
                        // After this step, Value has exactly one element, which is the case the
                        // Length == 1 test above looks for.
                        destStp[k].SetValue(new object[] { destStp[k].GetValue() });
                        destStp[k].Modified = modified;
                    }
                }
                // The destination is marked visited before the recursion, so a link back to it is
                // skipped.
                ids.Add(ccr.Id);
                newnode = new RoutingNode(ccr.TraceRec, ccr.PrintType(), ccr.PrintText() + r);
                newnode.m_Cr = (int)ccr.Value[0];
                newnode.m_ForeBrush = ccr.GetBrush();
                // Only nodes that lead on to another call enter the returned list, and m_NextCr
                // holds that call's value.
                if (destStp != null)
                {
                    nodes.Add(newnode);
                    newnode.m_NextCr = destStp[k].GetValue().Value;
                }

                if (Node != null)
                {
                    Node.Nodes.Add(newnode);
                }
                else
                {
                    Tree.Nodes.Add(newnode);
                }
                // The earlier selection is restored by position only: the node at the same index
                // and level is picked, even if it shows different data.
                if (newnode.Index == SelNode.m_Index && newnode.Level == SelNode.m_Level)
                {
                    Tree.SelectedNode = newnode;
                }
                
                // Each extra line becomes a gray plain TreeNode. GetAllNodesLinear skips these
                // nodes because they are not RoutingNodes.
                string[] extras = ccr.PrintExtra();
                if (extras != null)
                {
                    foreach (string s in extras)
                    {
                        TreeNode n = newnode.Nodes.Add(s);
                        n.ForeColor = System.Drawing.Color.Gray;
                        if (n.Index == SelNode.m_Index && n.Level == SelNode.m_Level)
                        {
                            Tree.SelectedNode = n;
                        }

                    }
                }
                nodes = CreateTree(Owner, Tree, tas[x], newnode, ids, nodes, SelNode);
            }
            return nodes;
        }

        /// <summary>
        /// Position of a tree node, given as its index among its siblings and its depth. It is used
        /// to reselect a node after the tree is rebuilt.
        /// </summary>
        class SelectedNode
        {
            public int m_Level;
            public int m_Index;
            public SelectedNode(int index, int level)
            {
                m_Index = index;
                m_Level = level;
            }

        }

        /// <summary>
        /// Pre-order flattening of the RoutingNodes in a tree. A node that is not a RoutingNode is
        /// skipped together with everything under it.
        /// </summary>
        private static void GetAllNodesLinear(List<RoutingNode> allNodes, TreeNodeCollection treeNodes)
        {
            if (treeNodes == null || treeNodes.Count == 0)
            {
                return;
            }
            foreach (TreeNode node in treeNodes)
            {
                if (node is RoutingNode)
                {
                    allNodes.Add(node as RoutingNode);
                    GetAllNodesLinear(allNodes, node.Nodes);
                }
            }
        }

        /// <summary>
        /// Returns the node met last, in pre-order, whose m_Cr equals the CR of s, or null when no
        /// node matches.
        /// </summary>
        private static RoutingNode GetLastCrNode(TreeView tree, Stp s)
        {
            List<RoutingNode> allNodes = new List<RoutingNode>();
            GetAllNodesLinear(allNodes, tree.Nodes);
            RoutingNode lastNode = null;
            foreach (RoutingNode rn in allNodes)
            {
                if (rn.m_Cr == (int)s.Value[0])
                {
                    lastNode = rn;
                }
            }
            return lastNode;
        }

        /// <summary>
        /// Handles CCR routing messages for a call known by its CR. Accept-conf builds the head
        /// chain of PORT, STATION and USER destinations. ROUTE_REQ stores the incoming numbers for
        /// a router. ROUTE_CONF matches or creates destinations. ROUTE_NOT_ENOUGHT_CONF resets the
        /// call's routing back to its head. Records whose CR is not known are dropped.
        /// </summary>
        public void AnalyzeCcrMess(TraceRecordBase Rec)
        {
            // Begin must run first so that IsMessage and SetElement read this record.
            this.m_Tar.Begin(Rec);
            if (this.m_Tar.IsMessage("CCR_PORT_IN_CALL_ACCEPT_CONF"))
            {
                int? cr = this.m_Tar.GetNumOf("CCR_IE_ADR (Cr:", false);
                if (cr.HasValue)
                {
                    // Only a call already known by its CR is updated. This lookup, made without a
                    // record, can return null.
                    TraceAddress s = this.GetAddress(typeof(Stp), cr.Value);
                    if (s != null)
                    {
                        Stp stp = (Stp)s;
                        #region parsing calling add
                        int? id;
                        if (this.m_Tar.SetElement("CP_IE_CALLING_ADDRESS") > 0)
                        {
                            string cpMess = this.m_Tar.GetStrOfElement(":", ']');
                            // A missing calling address keeps the Clip seen earlier.
                            stp.Clip = cpMess == null ? stp.Clip : cpMess;
                        }
                        #endregion
                        if (this.m_Tar.SetElement("CC_IE_DEST_INFO") > 0)
                        {
                            id = this.m_Tar.GetNumOfElement("Port:", false);
                            stp.Port = id == null ? stp.Port : id.Value;
                            int lastId = -1;

                            TraceAddress port;
                            CCRDest apDest = null, scDest = null, usrDest = null;

                            // The head chain is built only for a call not yet linked to another
                            // call. A call that already has such a link gets only its port,
                            // station and user links.
                            bool wasLinked = stp.IsLinked(typeof(Stp));

                            if (stp.Port.HasValue)
                            {
                                port = this.GetAddress(typeof(CCPort), Rec, stp.Port.Value);
                                stp.Link(port);
                                if (!wasLinked)
                                {
                                    if (stp.Port.HasValue)
                                    {
                                        // Head destinations use sequence 0 and the call's value at
                                        // this record's time. The PORT node is linked to the call
                                        // and kept in m_FirstLink, which ROUTE_NOT_ENOUGHT_CONF
                                        // links again later.
                                        apDest = this.GetAddress(typeof(CCRDest), Rec, stp.GetValue(Rec.Time).Value, stp.Port.Value, "PORT", 0) as CCRDest;
                                        apDest.SetEndTime(this.m_Tar.GetTime());
                                        stp.Link(apDest);
                                        stp.m_FirstLink = apDest.Id;
                                        lastId = apDest.Id;
                                    }
                                }
                            }
                            id = this.m_Tar.GetNumOfElement("Station:", false);
                            stp.St = id == null ? stp.St : id.Value;
                            if (stp.St.HasValue)
                            {
                                int ss = stp.St != null ? stp.St.Value : -1;
                                port = this.GetAddress(typeof(CCStation), Rec, ss);
                                stp.Link(port);
                                // The STATION node is linked to the PORT node created above, or
                                // to the Stp when no port value was present.
                                if (ss > -1 & !wasLinked)
                                {
                                    scDest = this.GetAddress(typeof(CCRDest), Rec, stp.GetValue(Rec.Time).Value, ss, "STATION", 0) as CCRDest;
                                    scDest.SetEndTime(this.m_Tar.GetTime());
                                    // The head is kept as a chain, port to station to user. A
                                    // missing node is skipped, and only the first node is linked
                                    // to the Stp directly.
                                    (apDest ?? (TraceAddress)stp).Link(scDest);
                                    lastId = scDest.Id;
                                }
                            }
                            id = this.m_Tar.GetNumOfElement("User:", false);
                            stp.Usr = id == null ? stp.Usr : id.Value;
                            if (stp.Usr.HasValue)
                            {
                                int us = stp.Usr != null ? stp.Usr.Value : -1;
                                port = this.GetAddress(typeof(CCUser), Rec, us);
                                stp.Link(port);
                                if (us > -1 & !wasLinked)
                                {
                                    usrDest = this.GetAddress(typeof(CCRDest), Rec, stp.GetValue(Rec.Time).Value, us, "USER", 0) as CCRDest;
                                    usrDest.SetEndTime(this.m_Tar.GetTime());
                                    (scDest ?? apDest ?? (TraceAddress)stp).Link(usrDest);
                                    lastId = usrDest.Id;
                                }
                            }
                            // m_LastLink is the last head node made, or -1 when none was made.
                            // ParseDestination links the first routed destination below it.
                            stp.m_LastLink = lastId;
                            id = this.m_Tar.GetNumOfElement("PortType:", false);
                            stp.PortType = id == null ? stp.PortType : id.Value;
                            id = this.m_Tar.GetNumOfElement("StatioType:", false);
                            stp.StType = id == null ? stp.StType : id.Value;
                        }
                    }
                }
            }
            else if (this.m_Tar.IsMessage("CCR_ROUTE_REQ"))
            {
                #region Bundle destination parsing
                // For ROUTE_REQ, the Cr of CCR_IE_ADR identifies the call, and the request's Dest
                // decides what is recorded.
                if (this.m_Tar.SetElement("CCR_IE_ADR") > 0)
                {
                    int? parentCr = this.m_Tar.GetNumOfElement("Cr:", false);
                    if (parentCr.HasValue)
                    {
                        TraceAddress parent = this.GetAddress(typeof(Stp), parentCr.Value);
                        if (parent != null)
                        {
                            Stp p = (Stp)parent;
                            int? id = default(int?);
                            string dest = null;
                            if (this.m_Tar.SetElement("CCR_IE_ADR") > 0)
                            {
                                string destStr = this.m_Tar.GetStrOfElement("Dest:");
                                if (destStr != null)
                                {
                                    id = default(int?);
                                    dest = this.m_Tar.ParseDest(destStr, out id);

                                    string from = "";
                                    string to = "";
                                    if (dest != null && id != null)
                                    {
                                        if (this.m_Tar.SetElement("CP_IE_CALLING_ADDRESS") > 0)
                                        {
                                            from = this.m_Tar.GetStrOfElement(new char[] { ' ', ')' });
                                        }
                                        if (this.m_Tar.SetElement("CP_IE_CALLED_ADDRESS") > 0)
                                        {
                                            to = this.m_Tar.GetStrOfElement(new char[] { ' ', ')' });
                                        }
                                        // For example, a from of 100 and a to of 200 give "IN
                                        // calling:100~IN called:200". ParseDest later splits this
                                        // text on '~'.
                                        string s = string.Format("IN calling:{0}~IN called:{1}", from, to);
                                        // Both branches leave the text under the call's CR at this
                                        // record's time, where the ROUTER destination reads it.
                                        if(m_LastStpRouterExtra.ContainsKey(p.GetValue(Rec.Time).Value))
                                        {
                                            m_LastStpRouterExtra[p.GetValue(Rec.Time).Value] = s;
                                        }
                                        else
                                        {
                                            m_LastStpRouterExtra.Add(p.GetValue(Rec.Time).Value, s);
                                        }
                                            
                                    }
                                }
                            }
                            if (dest == "USER")
                            {
                                // A USER request with id -1 names its user only through
                                // CC_IE_STATION_ID. The STATION and USER destinations carrying the
                                // last sequence number (m_LastTo minus one) are looked up and
                                // linked.
                                if (id == -1)
                                {
                                    int? userId = this.m_Tar.GetNumOf("CC_IE_STATION_ID(ID:", true);
                                    if (userId != null)
                                    {
                                        CCRDest invDest = this.GetAddress(typeof(CCRDest), Rec, parentCr, userId.Value, "STATION", this.m_LastTo[parentCr.Value] - 1) as CCRDest;
                                        if (invDest != null)
                                        {
                                            CCRUser ccrUser = this.GetAddress(typeof(CCRUser), Rec, p.GetValue(Rec.Time).Value, -1, dest, this.m_LastTo[parentCr.Value] - 1) as CCRUser;
                                            invDest.Link(ccrUser);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

             
                #endregion
            }
            else if (this.m_Tar.IsMessage("CCR_ROUTE_CONF"))
            {
                #region Bundle destination parsing
                if (this.m_Tar.SetElement("CCR_IE_ADR") > 0)
                {
                    int? parentCr = this.m_Tar.GetNumOfElement("Cr:", false);
                    if (parentCr.HasValue)
                    {
                        TraceAddress parent = this.GetAddress(typeof(Stp), parentCr.Value);
                        if (parent != null)
                        {
                            Stp p = (Stp)parent;
                            // From here on, parentCr holds the call's value at this record's time,
                            // which is the key of every per-call dictionary used below.
                            parentCr = p.GetValue(Rec.Time).Value;
                            // Only confirmations that carry a handle are processed.
                            int? hand = this.m_Tar.GetNumOfElement("Hnd:", true);
                            if (hand != null)
                            {
                                string destStr = this.m_Tar.GetStrOfElement("Dest:");
                                // For a PORT destination this number is passed on as va and
                                // becomes a VirtAddr linked to the destination.
                                int? port = this.m_Tar.GetNumOfElement("Dest:PORT[", false);
                                if (destStr != null)
                                {
                                    int? id = default(int?);
                                    string dest = null;

                                    // The Dest text is parsed twice: once for a numeric id and
                                    // once for the raw id string that SERVICE destinations use.
                                    dest = this.m_Tar.ParseDest(destStr, out id);
                                    string sid = null;
                                    this.m_Tar.ParseDest(destStr, out sid);

                                    if (dest != null)
                                    {

                                        // A USER destination with forwarding info is handled only
                                        // by ParseUserForFw; ParseDestination does not run for it.
                                        if (dest == "USER" && this.m_Tar.HasElement("CP_IE_FORWARDING_INFO"))
                                        {
                                            this.ParseUserForFw(Rec, parentCr, p, ref id, ref dest);
                                            return;
                                        }
                                        // Any exception thrown inside ParseDestination is caught
                                        // and dropped, which ends the handling of this record.
                                        try
                                        {
                                            ParseDestination(Rec, parentCr, p, destStr, port, ref id, sid, ref dest);
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion
            }

            else if (this.m_Tar.IsMessage("CCR_ROUTE_NOT_ENOUGHT_CONF"))
            {
                // ROUTE_NOT_ENOUGHT_CONF rolls the call back to its head. All CCRDest links of the
                // call are removed, and m_WasLinked is cleared so the next destination is linked
                // anew. The PORT head node is linked again when one was made. Pending destinations
                // are dropped and the numbering restarts at 0.
                if (this.m_Tar.SetElement("CCR_IE_ADR") > 0)
                {
                    int? id = this.m_Tar.GetNumOfElement("Cr:", false);
                    if (id.HasValue)
                    {
                        Stp parent = (Stp)(this.GetAddress(typeof(Stp), id.Value));
                        if (parent != null)
                        {
                            TraceAddress[] ss = parent.GetLinked(typeof(CCRDest));
                            if (ss != null)
                            {
                                var a = ss[0];
                                parent.RemoveLinked(typeof(CCRDest));
                                parent.m_WasLinked = false;

                                if (parent.m_FirstLink != -1)
                                {
                                    CCRDest first = GetAddress(parent.m_FirstLink) as CCRDest;
                                    parent.Link(first);
                                }
                            }

                            m_LastBinded[id.Value].Clear();
                            m_LastTo[id.Value] = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Records a transaction join. The joined transaction id and the record time are stored
        /// under the TID in the static Stp.m_StpJoins table, replacing any earlier entry for that
        /// TID.
        /// </summary>
        private void AnalyzeCpmMess(TraceRecordBase Rec)
        {
            this.m_Tar.Begin(Rec);
            if (this.m_Tar.IsMessage("CPM_TRANSACTION_JOIN_REQ"))
            {
                if (this.m_Tar.SetElement("CP_IE_TID") > 0)
                {
                    int? tid = this.m_Tar.GetNumOfElement("", true);
                    if (tid.HasValue)
                    {
                        if (this.m_Tar.SetElement("CP_IE_JOIN_TRANS_ID") > 0)
                        {
                            int? joinid = this.m_Tar.GetNumOfElement("", true);
                            if (joinid.HasValue)
                            {
                                Stp.m_StpJoins[tid.Value] = new StpJoin(joinid.Value, Rec.Time);
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Finds or creates the destination node for a ROUTE_CONF, then reads the record's
        /// destination elements and adds children below that node. tid is the call's key, frm the
        /// raw Dest text, va a port number, and tex_tid the string id used for SERVICE
        /// destinations.
        /// </summary>
        private void ParseDestination(TraceRecordBase Rec, int? tid, Stp stp, string frm, int? va, ref int? id, string tex_tid, ref string type)
        {
            CCRDest ccrDest = null;
            string destId = "";
            // destId is parsed from frm only when no numeric id is available.
            if (id == null)
            {
                this.m_Tar.ParseDest(frm, out destId);
            }

            // Pending destinations are matched by type and id, and a match gets the end time. A
            // non-SERVICE match stops the search and is taken off the pending list, except
            // RING_TAB entries, which stay and can match again. SERVICE entries are matched by
            // their string id instead. Each Remove is followed at once by break, so the foreach
            // never continues over the changed list. When nothing matches, ccrDest ends as null.
            foreach (int i in m_LastBinded[tid.Value])
            {
                ccrDest = this.GetAddress(i) as CCRDest;
                if (ccrDest.Value[2].Equals(type) && ccrDest.Value[1].Equals(id))
                {
                    ccrDest.SetEndTime(this.m_Tar.GetTime());
                }
                if (type != "SERVICE" && ccrDest.Value[1].Equals(id) && (string)ccrDest.Value[2] == type)
                {
                    if (type != "RING_TAB")
                        this.m_LastBinded[tid.Value].Remove(i);
                    break;
                }
                if (type == "SERVICE" && ccrDest.Value[1].Equals( destId) && ccrDest.Value[2].Equals(type))
                {
                    this.m_LastBinded[tid.Value].Remove(i);
                    break;
                }
                ccrDest = null;
            }
            if (ccrDest == null)
            {
                // When nothing matched, a destination registered in m_MultiRouting for this CR is
                // reused.
                if (this.m_MultiRouting.ContainsKey(tid.Value))
                {
                    ccrDest = this.GetAddress(this.m_MultiRouting[tid.Value]) as CCRDest;
                }
                else
                {
                    // A new destination takes the next sequence number from m_LastTo. When the
                    // call has no head (m_LastLink is -1), the destination is offered to the call
                    // through TryLinkFirst. When the head was already used (m_WasLinked), no link
                    // is made here.
                    if (stp.m_LastLink == -1 || stp.m_WasLinked)
                    {
                        object obj = null;
                        if (type == "SERVICE")
                            obj = tex_tid;
                        else
                            obj = id.Value;
                        ccrDest = this.GetAddress(typeof(CCRDest), Rec, tid.Value, obj, type, this.m_LastTo[tid.Value]++) as CCRDest;
                        ccrDest.SetEndTime(this.m_Tar.GetTime());
                        if (stp.m_LastLink == -1)
                            stp.TryLinkFirst(ccrDest);

                    }
                    else
                    {
                        // The first routed destination of a call that has a head is linked below
                        // the last head node, and m_WasLinked records that the head has now been
                        // used.
                        stp.m_WasLinked = true;
                        CCRDest ccr = GetAddress(stp.m_LastLink) as CCRDest;
                        ccrDest = this.GetAddress(typeof(CCRDest), Rec, tid.Value, id.Value, type, this.m_LastTo[tid.Value]++) as CCRDest;
                        ccrDest.SetEndTime(this.m_Tar.GetTime());
                        ccr.Link(ccrDest);
                    }
                }
            }
            // va becomes a VirtAddr linked to the destination. CreateTree later follows this link
            // on to the next call.
            if (va != null)
            {
                VirtAddr vp0 = this.GetAddress(typeof(VirtAddr), Rec, va.Value) as VirtAddr;
                ccrDest.Link(vp0);
            }

            #region Bundle xx default dest parsing

            // DESTINATION_ID_EX is read in addition to the element kinds below. Those kinds
            // exclude each other and are tried in the order written.
            if (this.m_Tar.SetElement("CC_IE_DESTINATION_ID_EX") > 0)
            {
                this.ParseDestEx(this.m_Tar, type, id, Rec, ccrDest, stp, tid);


            }


            if (this.m_Tar.SetElement("CC_IE_DESTINATION_ID") > 0)
            {
                this.ParseDest(this.m_Tar, type, id, Rec, ccrDest, stp, tid);

            }
            else if (this.m_Tar.SetElement("CC_IE_DESTINATION_ID_AC") > 0)
            {
                string[] strs = this.m_Tar.GetStrsOfElement();
                for (int x = 0; x < strs.Length; x++)
                {
                    string s0 = strs[x];
                    id = default(int?);
                    // "Dest: (" is seven characters long, so Substring(7) keeps only the text
                    // after the parenthesis.
                    if (s0.StartsWith("Dest: ("))
                    {
                        string s1 = s0.Substring(7, s0.Length - 7);
                        type = this.m_Tar.ParseDest(s1, out destId);
                        int pid = -1;
                        this.ParseMayBeHex(destId, ref pid);
                        id = pid != -1 ? new int?(pid) : new int?();
                        this.ParseDest(id, type, default(int?), s1, Rec, ccrDest, stp, tid.Value, destId);
                    }
                }
            }
            else if (this.m_Tar.SetElement("CC_IE_DESTINATION_TIMER") > 0)
            {
                // A timer destination has no children yet. It is put back on the pending list so
                // that a later confirmation can match it.
                this.m_LastBinded[tid.Value].Add(ccrDest.Id);
            }
            else if (this.m_Tar.SetElement("CC_IE_STATION_DEST") > 0)
            {
                string[] strs = this.m_Tar.GetStrsOfElement();
                for (int x = 0; x < strs.Length; x++)
                {
                    string s0 = strs[x];
                    // Each station item becomes a STATION child, with the id read from StationId:.
                    id = this.m_Tar.GetNum(s0, "StationId:", true);
                    type = "STATION";
                    this.ParseDest(id, type, default(int?), s0, Rec, ccrDest, stp, tid.Value, destId);
                }
            }
            #endregion
        }

        /// <summary>
        /// Handles a USER confirmation that carries forwarding info. It finds the USER destination
        /// made last for the call and reads the forward target from CC_IE_PROP_FORWARD for the
        /// active forwarding type. It then adds an FW node under the user's destination with the
        /// target as its child, and logs the forwarding in m_Forwardings.
        /// </summary>
        private void ParseUserForFw(TraceRecordBase Rec, int? tid, Stp stp, ref int? id, ref string type)
        {
            // The user node with the last sequence number (m_LastTo minus one) is looked up. Its
            // id is replaced by CC_IE_USER_ID when that element is present.
            CCRUser cruserTemp = this.GetAddress(typeof(CCRUser), Rec, tid, id, "USER", this.m_LastTo[tid.Value] - 1) as CCRUser;

            if (cruserTemp != null)
            {
                int? uid = this.m_Tar.GetNumOf("CC_IE_USER_ID(ID:", true);
                if (uid != null)
                {
                    cruserTemp.Value[1] = uid;
                }
            }


            // userTemp is the user id that a pending USER destination must carry to be matched
            // below.
            int userTemp = (int)cruserTemp.Value[1];

            string oldType = type;

            if (this.m_Tar.SetElement("CP_IE_FORWARDING_INFO") > 0)
            {


                // ActiveTypes names the forwarding type in force. That text plus ':' then selects
                // the matching entry in CC_IE_PROP_FORWARD; for example, a type X is read after
                // "X:".
                string sss = this.m_Tar.GetStrOfElement("ActiveTypes:", ' ');

                if (this.m_Tar.SetElement("CC_IE_PROP_FORWARD") > 0)
                {
                    string s0 = this.m_Tar.GetStrOfElement(sss + ":");
                    if (s0 != null)
                    {
                        id = default(int?);
                        string destId = null;
                        type = this.m_Tar.ParseDest(s0, out destId);

                        int pid = -1;
                        this.ParseMayBeHex(destId, ref pid);

                        id = pid != -1 ? (int?)pid : default(int?);

                        // The USER destination is found through the CCRUser's links, or else in
                        // the pending list by the id userTemp. When it is found in the list, every
                        // pending USER entry is dropped, walking backwards so that RemoveAt keeps
                        // the remaining indexes valid.
                        TraceAddress[] destLinkUser = cruserTemp.GetLinked(typeof(CCRDest));

                        if (destLinkUser == null)
                        {
                            foreach (var i in m_LastBinded[tid.Value])
                            {
                         

                                CCRDest dt = this.GetAddress(i) as CCRDest;

                                if (dt.Value.Length > 2)
                                {
                                    // A failed cast, such as a string id in Value[1], is caught,
                                    // and that entry is skipped.
                                    try
                                    {
                                        if ((int)dt.Value[1] == userTemp && (string)dt.Value[2]=="USER")
                                        {
                                            destLinkUser = new TraceAddress[] { dt };

                                            for (int k=m_LastBinded[tid.Value].Count - 1; k > -1; k--)
                                            {
                                                if ((GetAddress(m_LastBinded[tid.Value][k]) as CCRDest).Value[2].Equals("USER"))
                                                    m_LastBinded[tid.Value].RemoveAt(k);
                                            }
                                            break;
                                        }
                                    }
                                    catch
                                    {  }
                                }
                            }
                        }
                        if (destLinkUser != null && destLinkUser.Length > 0)
                        {
                            // The FW node takes the active type text as its id and has no sequence
                            // number.
                            CCRDest forwardCcrDest = this.GetAddress(typeof(CCRDest), Rec, tid, sss, "FW") as CCRDest;
                            // A target without an id is recorded as -1.
                            m_Forwardings[tid.Value].Add(new CCRForw(oldType, userTemp, type, id.HasValue? id.Value:-1));
                            forwardCcrDest.SetEndTime(this.m_Tar.GetTime());
                            destLinkUser[0].Link(forwardCcrDest);
                            this.ParseDest(id, type, default(int?), s0, Rec, forwardCcrDest, stp, tid.Value, destId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns each item of the current element into a child of from. Because type and id are
        /// reassigned inside the loop, tempType and tempId hold the previous item's values from the
        /// second item on, not the caller's.
        /// </summary>
        private void ParseDest(TraceAnalyzerRecord m_Tar, string type, int? id, TraceRecordBase rec, CCRDest from, Stp stp, int? tid)
        {
            string[] ss = m_Tar.GetStrsOfElement();
            for (int x = 0; x < ss.Length; x++)
            {
                string s0 = ss[x];

                string destId = null;
                string tempType = type;
                int? tempId = id;
                type = m_Tar.ParseDest(s0, out destId);
                int pid = -1;
                this.ParseMayBeHex(destId, ref pid);
                id = pid != -1 ? (int?)pid : default(int?);
                foreach (CCRForw _forw in m_Forwardings[tid.Value])
                {
                    if (_forw.Equals(tempType, tempId.Value, type, id.Value))
                        break;
                }

                ParseDest(m_Tar, ref type, ref id, rec, ref from, stp, tid, s0, default(int?), tempType, tempId, ref destId, ref pid);

            }
        }

        /// <summary>
        /// Used for ADDRESS destinations: every item of CC_IE_DESTINATION_ADDRESS_PAR becomes a
        /// direct child of from, with no node for the ADDRESS itself. When the loop ends, type, id,
        /// sid and pid hold the values of the last item.
        /// </summary>
        private void ParseDest(TraceAnalyzerRecord m_Tar, ref string type, ref int? id, TraceRecordBase rec, CCRDest from, Stp stp, int? tid, ref string sid, ref int pid)
        {
            string[] ss = m_Tar.GetStrsOfElement();

            for (int x = 0; x < ss.Length; x++)
            {
                // Each item reads "Dest:TYPE[id]"; the text after "Dest:" is parsed.
                string s0 = ss[x].Substring(ss[x].IndexOf("Dest:") + 5);
                type = m_Tar.ParseDest(s0, out sid);
                pid = -1;
                this.ParseMayBeHex(sid, ref pid);
                id = pid != -1 ? (int?)pid : default(int?);
                ParseDest(id, type, default(int?), s0, rec, from, stp, tid.Value, sid);
            }
        }




        /// <summary>
        /// Works like the plain form but also reads a "Par:" number with each item, which is later
        /// shown on a BUNDLE or RING_TAB parent. The previous-item rule for tempType and tempId
        /// applies here as well.
        /// </summary>
        private void ParseDestEx(TraceAnalyzerRecord m_Tar, string type, int? id, TraceRecordBase rec, CCRDest from, Stp stp, int? tid)
        {
            string[] ss = m_Tar.GetStrsOfElement();

            for (int x = 0; x < ss.Length; x++)
            {
                string s0 = ss[x];
                int? par = new int?();
                string tempType = type;
                int? tempId = id;

                string l_id = null;
                type = m_Tar.ParseDestEx(s0, "Par:", out l_id, out par);
                int pid = -1;
                ParseMayBeHex(l_id, ref pid);
                id = pid != -1 ? (int?)pid : default(int?);
                ParseDest(m_Tar, ref type, ref id, rec, ref from, stp, tid, s0, par, tempType, tempId, ref l_id, ref pid);


            }
        }



        /// <summary>
        /// Shared step for one parsed item. An ADDRESS item expands its parameter element instead
        /// of getting a node, and any other item becomes a child of from.
        /// </summary>
        private void ParseDest(TraceAnalyzerRecord m_Tar, ref string type, ref int? id, TraceRecordBase rec, ref CCRDest from, Stp stp, int? tid, string s, int? par, string last_type, int? last_id, ref string sid, ref int pid)
        {
            if (type == "ADDRESS")
            {

                if (m_Tar.SetElement("CC_IE_DESTINATION_ADDRESS_PAR") > 0)
                {
                    ParseDest(m_Tar, ref type, ref id, rec, from, stp, tid, ref sid, ref pid);
                }
                return;
            }


            // p is the new child. In the test below, two null ids count as equal under the lifted
            // == on int?. An item with no id and the same type as a parent with no id therefore
            // also triggers the replacement.
            CCRDest p = ParseDest(id, type, par, s, rec, from, stp, tid.Value, sid);

            // When the child has the same type and id as its parent, every pending entry of that
            // type is replaced by this one child. The loop runs backwards so RemoveAt can be used.
            if (last_id == id && last_type == type)
            {
                for (int x = m_LastBinded[tid.Value].Count - 1; x > -1; x--)
                {
                    CCRDest pending = this.GetAddress(m_LastBinded[tid.Value][x]) as CCRDest;
                    if (pending.Value[2].Equals(last_type))
                    {
                        this.m_LastBinded[tid.Value].RemoveAt(x);
                    }
                }
                this.m_LastBinded[tid.Value].Add(p.Id);
            }
        }



        /// <summary>
        /// Creates one child destination under from, links it, sets its end time and puts it on the
        /// pending list. When from is a ROUTER, the router key and the stored and outgoing calling
        /// and called numbers are written as extras on from. When from is a BUNDLE or RING_TAB, the
        /// item's Par number or "Default dest" is added to from's extra. Returns the child, or null
        /// when type is null.
        /// </summary>
        private CCRDest ParseDest(int? id, string type, int? par, string s, TraceRecordBase Rec, CCRDest from, Stp stp, int tid, string sid)
        {
            if (type != null)
            {
                // A missing id is stored as -1.
                id = id == null ? -1 : id;
                CCRDest dest;



                // The tid passed in is replaced by the call's value at this record's time, which
                // is the key of m_LastTo, m_LastBinded and m_LastStpRouterExtra.
                tid = stp.GetValue(Rec.Time).Value;

                if (type == "SERVICE")
                {
                    sid = "";

                    this.m_Tar.ParseDest(s, out sid);
                    // SERVICE destinations are keyed by the string id read from s, and all others
                    // by the numeric id.
                    dest = this.GetAddress(typeof(CCRDest), Rec, stp.GetValue(Rec.Time).Value, sid, type, this.m_LastTo[tid]++) as CCRDest;
                }
                else
                {
                    dest = this.GetAddress(typeof(CCRDest), Rec, stp.GetValue(Rec.Time).Value, id.Value, type, this.m_LastTo[tid]++) as CCRDest;
                }
                dest.SetEndTime(this.m_Tar.GetTime());
                from.Link(dest);
                m_LastBinded[tid].Add(dest.Id);

                #region Router extra data parser
                if ((string)from.Value[2] == "ROUTER")
                {
                    // Extra slot 0 of a router holds its database key id, or "Default" when the
                    // element or its number is missing.
                    if (this.m_Tar.SetElement("CC_IE_DB_KEY_ID") > 0)
                    {
                        int? routerId = this.m_Tar.GetNumOfElement("", false);
                        string text = routerId == null ? "Default" : routerId.ToString();
                        from.SetExtra(string.Format("{0}", text), 0);
                    }
                    else
                        from.SetExtra(string.Format("{0}", "Default"), 0);
                    string extra = null;
                    this.m_LastStpRouterExtra.TryGetValue(stp.GetValue(Rec.Time).Value, out extra);
                    if (extra != null)
                    {
                        // Each part is added with its first eight characters as the key. "IN
                        // calling:100" gets "IN calli" and "IN called:200" gets "IN calle", so the
                        // two keys stay distinct.
                        string[] ss = extra.Split(new char[] { '~' });
                        if (ss != null)
                        {
                            foreach (string s0 in ss)
                            {
                                if (!string.IsNullOrEmpty(s0))
                                {
                                    from.AddExtra(s0, s0.Substring(0, 8));
                                }
                            }
                        }
                        // The stored text is set to null rather than removed, so it is attached to
                        // one router only; a later ROUTE_REQ writes it again.
                        this.m_LastStpRouterExtra[tid] = null;
                    }

                    if (this.m_Tar.SetElement("CP_IE_CALLING_ADDRESS") > 0)
                    {
                        string cpMess = this.m_Tar.GetStrOfElement(new char[] { ' ', ')' });
                        if (cpMess != null)
                            from.AddExtra("OUT calling:" + cpMess, "OUT calling:");
                    }
                    if (this.m_Tar.SetElement("CP_IE_CALLED_ADDRESS") > 0)
                    {
                        string cpMess = this.m_Tar.GetStrOfElement(new char[] { ' ', ')' });
                        if (cpMess != null)
                            from.AddExtra("OUT called:" + cpMess, "OUT called:");
                    }
                }
                #endregion

                string type0 = from.Value[2] as string;
                if (type0 != null)
                {
                    // Only BUNDLE and RING_TAB parents get this extra; parents of any other type
                    // are left as they are.
                    switch (type0)
                    {
                        case "BUNDLE":
                        case "RING_TAB":
                            if (par != null)
                            {
                                AppendExtraToBundleAndRingTab(@from, this.m_Tm.PrintNum(par.Value, "0x{0:x}"), "," + this.m_Tm.PrintNum(par.Value, "0x{0:x}"));
                            }
                            else
                            {
                                AppendExtraToBundleAndRingTab(@from, "Default dest", ", Default dest");
                            }
                            break;
                    }
                }

                return dest;
            }
            return null;
        }

        /// <summary>
        /// The first call writes add as a new extra, and later calls append to extra 0. For
        /// example, a Par item followed by an item without Par gives the number first, then ",
        /// Default dest" appended to it.
        /// </summary>
        private static void AppendExtraToBundleAndRingTab(CCRDest from, string add, string append)
        {
            if (from.IsNullExtra())
            {
                from.AddExtra(add);
            }
            else
            {
                from.AppendExtra(append, 0);
            }
        }

        /// <summary>
        /// Tracks call setup and release. SETUP_IND creates the call for its CR, links its virtual
        /// address and any related call, and resets the per-call tables. SETUP_REQ creates an
        /// outgoing leg, linked from the call found by its TID. The release messages set end times.
        /// </summary>
        public void AnalyzeCpMess(TraceRecordBase Rec)
        {
            this.m_Tar.Begin(Rec);
            if (this.m_Tar.IsMessage("CP_SETUP_IND"))
            {
                int? cr = this.m_Tar.GetNumOf("CP_IE_CR (", true);
                int? cv = this.m_Tar.GetNumOf("IE_PS_VIRT_ADDR (", true);
                int? rCr = this.m_Tar.GetNumOf("CP_IE_RELATED_CR (", true);
                this.m_Tar.IndexOf("->", 0);
                if (cr.HasValue)
                {
                    // In CR-only mode, a setup for a CR that is not listed is ignored entirely: no
                    // call is registered here and no per-call tables are created for it.
                    if (m_Preferences.m_CallFilter && m_Preferences.m_CrActive)
                    {
                        int crParsed = 0;
                        if((int.TryParse(m_Preferences.m_Cr, out crParsed)))
                            if (m_Preferences.m_CrOnly && crParsed > -1 && !RoutingSettings.IsInIds(m_Preferences.m_Cr, cr.Value))
                            {
                                return;
                            }
                    }

                    TraceAddress s = this.GetAddress(typeof(Stp), Rec, cr.Value);
                    if (s != null)
                    {
                        Stp stp = s as Stp;
                        if (cv.HasValue)
                        {
                            VirtAddr vp = this.GetAddress(typeof(VirtAddr), Rec, cv.Value) as VirtAddr;
                            stp.Link(vp);
                        }
                        if (rCr.HasValue)
                        {
                            Stp cr0 = this.GetAddress(typeof(Stp), rCr.Value) as Stp;
                            if (cr0 != null)
                            {
                                stp.Link(cr0);
                            }
                        }
                        // Status drives both the list filter and the release handling below.
                        stp.Status = "SETUP_IND";
                        string from;
                        this.m_Tar.ParseMessage(out from);
                        stp.m_From = from;
                        
                        // The per-call tables are created here, anew at each setup of a CR. The routing
                        // handlers index them directly and expect this step to have run.
                        m_LastBinded[cr.Value] = new List<int>();
                        m_Forwardings[cr.Value] = new List<CCRForw>();
                        m_LastTo[cr.Value] = 0;
                        m_LastRouting[cr.Value] = 0;
                        #region parsing CP_IE_CALLED_ADDRESS
                        if (this.m_Tar.SetElement("CP_IE_CALLED_ADDRESS") > 0)
                        {
                            string cpMess;
                            string s1 = this.m_Tar.GetStrOfElement(":", ']');
                            cpMess = s1;
                            // A missing called address keeps the earlier Cpn.
                            stp.Cpn = s1 == null ? stp.Cpn : cpMess;
                        }
                        #endregion
                    }

                }
            }
            else if (this.m_Tar.IsMessage("CP_RELEASE_CONF"))
            {
                int? cr = this.m_Tar.GetNumOf("CP_IE_CR (", true);
                if (cr.HasValue)
                {
                    TraceAddress s = this.GetAddress(typeof(Stp), cr.Value);
                    if (s != null)
                    {
                        Stp stp = (Stp)s;
                        // Only calls in a setup state are ended. Their VirtAddr links get the same
                        // end time, and the call's row loses its green color at the next refresh.
                        if (stp.Status == "SETUP_IND" || stp.Status == "SETUP_REQ")
                        {
                            stp.SetEndTime(this.m_Tar.GetTime());
                            stp.SetEndTime(typeof(VirtAddr), this.m_Tar.GetTime());
                        }
                    }
                }
            }
            else if (this.m_Tar.IsMessage("CP_RELEASE_RESP"))
            {
                int? cr = this.m_Tar.GetNumOf("CP_IE_CR (", true);
                if (cr.HasValue)
                {
                    TraceAddress s = this.GetAddress(typeof(Stp), cr.Value);
                    if (s != null)
                    {
                        Stp stp = (Stp)s;
                        if (stp.Status == "SETUP_IND" || stp.Status == "SETUP_REQ")
                        {
                            stp.SetEndTime(this.m_Tar.GetTime());
                            stp.SetEndTime(typeof(VirtAddr), this.m_Tar.GetTime());
                        }
                    }
                }
            }

            else if (this.m_Tar.IsMessage("CP_SETUP_REQ"))
            {
                int? cr = this.m_Tar.GetNumOf("CP_IE_CR (", true);
                int? tid = this.m_Tar.GetNumOf("CP_IE_TID (", true);
                if (cr.HasValue)
                {
                    // Unlike SETUP_IND, this does not create any per-call tables for the CR.
                    Stp stp = this.GetAddress(typeof(Stp), Rec, cr.Value) as Stp;
                    stp.Status = "SETUP_REQ";
                    int? cv = this.m_Tar.GetNumOf("IE_PS_VIRT_ADDR (", true);
                    if (cv.HasValue)
                    {
                        VirtAddr vp = this.GetAddress(typeof(VirtAddr), Rec, cv.Value) as VirtAddr;
                        stp.Link(vp);
                    }
                    if (tid.HasValue)
                    {
                        // The TID is looked up as a CR. Linking the leg from that call lets
                        // CreateWholeTree find it among the call's links.
                        Stp s1 = this.GetAddress(typeof(Stp), tid.Value) as Stp;
                        if (s1 != null)
                        {
                            s1.Link(stp);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the called number of a known call. DESTINATION_IND replaces Cpn with the origin
        /// address, and INFO_IND appends the called address to it.
        /// </summary>
        public void AnalyzeCcMess(TraceRecordBase Rec)
        {
            this.m_Tar.Begin(Rec);
            if (this.m_Tar.IsMessage("CC_DESTINATION_IND"))
            {
                if (this.m_Tar.SetElement("CC_IE_ADR") > 0)
                {
                    // The call is found by the Tid field of CC_IE_ADR.
                    int? t = this.m_Tar.GetNumOfElement("Tid:", true);
                    if (t.HasValue)
                    {
                        TraceAddress s = this.GetAddress(typeof(Stp), t.Value);
                        if (s != null)
                        {
                            Stp stp = (Stp)s;
                            #region parsing CP_IE_ORIGIN_ADDRESS
                            if (this.m_Tar.SetElement("CP_IE_ORIGIN_ADDRESS") > 0)
                            {
                                string cpMess;
                                string s1 = this.m_Tar.GetStrOfElement(":", ']');
                                cpMess = s1;
                                stp.Cpn = s1 == null ? stp.Cpn : cpMess;
                            }
                            #endregion
                        }
                    }
                }
            }
            else if (this.m_Tar.IsMessage("CC_INFO_IND") && this.m_Tar.SetElement("CC_IE_ADR") > 0)
            {
                int? t = this.m_Tar.GetNumOfElement("", true);
                if (t.HasValue)
                {
                    TraceAddress s = this.GetAddress(typeof(Stp), t.Value);
                    if (s != null)
                    {
                        Stp stp = s as Stp;
                        if (this.m_Tar.SetElement("CP_IE_CALLED_ADDRESS") > 0)
                        {
                            string cpMess;
                            string s1 = this.m_Tar.GetStrOfElement(":", ']');
                            cpMess = s1;
                            // Appending to a null Cpn gives just the new text, because string
                            // concatenation treats null as empty.
                            stp.Cpn = s1 == null ? stp.Cpn : stp.Cpn + cpMess;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the call list using the time format from the trace manager's preferences. Rows
        /// are created once and then updated in place.
        /// </summary>
        public override void Display()
        {
            RefreshStpListView(this, this.m_List, this.m_ListItems, this.m_Tm.m_Preferences.m_TimeType);
        }

        /// <summary>
        /// Parses an id as hex after "0x" and as decimal otherwise. A bad hex value leaves pid as
        /// it was passed (callers pass -1), while a bad decimal value sets pid to 0, as
        /// int.TryParse does on failure. "0xFFFFFFFF" parses to -1, which callers read as no id.
        /// sid must not be null.
        /// </summary>
        private void ParseMayBeHex(string sid, ref int pid)
        {
            if (sid.StartsWith("0x"))
            {
                string _sid = sid.Substring(2, sid.Length - 2);
                try
                {
                    pid = int.Parse(_sid, System.Globalization.NumberStyles.AllowHexSpecifier);
                }
                catch
                {}
            }
            else
                int.TryParse(sid, out pid);
        }
    }
}
