/*
 * Two WinForms controls for the routing analyzer. RoutingDisplay stacks a list of calls over a
 * tree, and the tree is rebuilt by RoutingAnalyzer.CreateRoutingTree for the selected CR whenever
 * the selection changes or Display is called. RoutingSettings lays out check boxes, some with a
 * text box beside them, and reads and writes them against the analyzer's RoutingPref. LoadSettings
 * copies the preferences into the controls, and each control change copies all of them back and
 * saves. GetIds and IsInIds turn a filter text into ids and test an id against it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Wrapper.Trace
{
    /// <summary>
    /// Results of the routing analyzer: the calls, and the routing tree of the selected call.
    /// </summary>
    public class RoutingDisplay : TraceAnalyzerControl
    {
        public ListView m_List;
        public TreeView m_Tree;

        public RoutingDisplay(TraceAnalyzerManager Manager)
            : base(Manager)
        {
            Tag = "WRAPPER_TRACE_ANALYZER_ROUTING";
            m_List = new ListView();
            m_List.View = View.Details;
            m_List.FullRowSelect = true;
            m_List.HideSelection = false;
            m_List.MultiSelect = false;
            // Every column starts 90 pixels wide. The items added later must be StpListViewItem,
            // or SelectedCr treats the row as no selection.
            foreach (string C in new string[] { "Time", "CR", "Virtual address", "Port", "Port type", "User", "Station", "Calling", "Called" })
            {
                m_List.Columns.Add(C, 90);
            }
            m_List.SelectedIndexChanged += new EventHandler(m_List_SelectedIndexChanged);
            m_Tree = new TreeView();
            m_Tree.Dock = DockStyle.Fill;
            // With OwnerDrawText, m_Tree_DrawNode draws the label of each node, so it can colour
            // RoutingNode text while other nodes fall back to default drawing.
            m_Tree.DrawMode = TreeViewDrawMode.OwnerDrawText;
            m_Tree.DrawNode += new DrawTreeNodeEventHandler(m_Tree_DrawNode);
            m_List.Dock = DockStyle.Fill;
            SplitContainer Split = new SplitContainer();
            Split.Dock = DockStyle.Fill;
            Split.Orientation = Orientation.Horizontal;
            // With horizontal orientation, Panel1 is the upper pane, so the call list sits above
            // the routing tree.
            Split.Panel1.Controls.Add(m_List);
            Split.Panel2.Controls.Add(m_Tree);
            Controls.Add(Split);
        }

        /// <summary>
        /// The CR of the selected call, or -1.
        /// </summary>
        public int SelectedCr
        {
            get
            {
                if (m_List.SelectedItems.Count == 0)
                {
                    return -1;
                }
                // The CR is read from the item's m_Stp field. A row of any other item type gives
                // -1, the same value as no selection.
                StpListViewItem Item = m_List.SelectedItems[0] as StpListViewItem;
                return Item == null ? -1 : Item.m_Stp;
            }
        }

        void m_List_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowTree();
        }

        private void ShowTree()
        {
            int Cr = SelectedCr;
            // A CR of -1 is taken as no selection. Without a selection or an analyzer, the tree is
            // emptied so it never shows an earlier call.
            if (Cr == -1 || m_TraceAnalyzer == null)
            {
                m_Tree.Nodes.Clear();
                return;
            }
            RoutingAnalyzer.CreateRoutingTree(m_TraceAnalyzer, m_Tree, Cr);
        }

        /// <summary>
        /// Routing nodes are drawn in the brush of their destination.
        /// </summary>
        void m_Tree_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            RoutingNode N = e.Node as RoutingNode;
            // Selected nodes use default drawing so they keep the highlight colours. Only
            // unselected RoutingNodes get their own brush, drawn with the tree font at the node's
            // bounds.
            if (N == null || (e.State & TreeNodeStates.Selected) != 0)
            {
                e.DrawDefault = true;
                return;
            }
            e.Graphics.DrawString(e.Node.Text, m_Tree.Font, N.m_ForeBrush, e.Bounds.Location);
        }

        public override void Display()
        {
            ShowTree();
        }

        /// <summary>
        /// Clears the results before a new analysis.
        /// </summary>
        public override void Refresh()
        {
            m_List.Items.Clear();
            m_Tree.Nodes.Clear();
            base.Refresh();
        }
    }

    /// <summary>
    /// Filter settings of the routing analyzer (RoutingPref): which calls to list.
    /// </summary>
    public class RoutingSettings : TraceAnalyzerControl
    {
        /// <summary>
        /// What the filter texts hold: ids.
        /// </summary>
        public enum FilterType
        {
            Id,
        }

        private CheckBox m_CallFilter, m_CrActive, m_CrOnly, m_PortActive, m_UserActive, m_StationActive;
        private TextBox m_Cr, m_Port, m_User, m_Station;

        public RoutingSettings(TraceAnalyzerManager Manager)
            : base(Manager)
        {
            Tag = "WRAPPER_TRACE_ANALYZER_ROUTING";
            TableLayoutPanel P = new TableLayoutPanel();
            P.Dock = DockStyle.Fill;
            P.ColumnCount = 2;
            P.AutoScroll = true;
            // The text boxes are assigned inside the AddCheck arguments, so every field exists
            // before LoadSettings or Changed reads it.
            m_CallFilter = AddCheck(P, "Filter by call", null);
            m_CrActive = AddCheck(P, "CR", m_Cr = new TextBox());
            m_CrOnly = AddCheck(P, "Only the calls of these CRs", null);
            m_PortActive = AddCheck(P, "Port", m_Port = new TextBox());
            m_UserActive = AddCheck(P, "User", m_User = new TextBox());
            m_StationActive = AddCheck(P, "Station", m_Station = new TextBox());
            Controls.Add(P);
        }

        private CheckBox AddCheck(TableLayoutPanel P, string Text, TextBox Box)
        {
            CheckBox C = new CheckBox();
            C.Text = Text;
            C.AutoSize = true;
            C.CheckedChanged += new EventHandler(Changed);
            // RowCount serves as the index of the next free row and is then raised by one. For
            // example, "Filter by call" lands in row 0 and "CR" with its box in row 1.
            P.Controls.Add(C, 0, P.RowCount);
            if (Box != null)
            {
                Box.Width = 200;
                Box.TextChanged += new EventHandler(Changed);
                P.Controls.Add(Box, 1, P.RowCount);
            }
            P.RowCount++;
            return C;
        }

        private RoutingPref Pref
        {
            get
            {
                // When the analyzer is not a RoutingAnalyzer, this gives null, and both
                // LoadSettings and Changed then do nothing.
                RoutingAnalyzer A = m_TraceAnalyzer as RoutingAnalyzer;
                return A == null ? null : A.m_Preferences;
            }
        }

        public override void LoadSettings()
        {
            RoutingPref R = Pref;
            if (R == null)
            {
                return;
            }
            // Each assignment here raises Changed. Changed skips its copy-back while
            // m_LoadingSettings is set.
            m_CallFilter.Checked = R.m_CallFilter;
            m_CrActive.Checked = R.m_CrActive;
            m_Cr.Text = R.m_Cr;
            m_CrOnly.Checked = R.m_CrOnly;
            m_PortActive.Checked = R.m_PortActive;
            m_Port.Text = R.m_Port;
            m_UserActive.Checked = R.m_UserActive;
            m_User.Text = R.m_User;
            m_StationActive.Checked = R.m_StationActive;
            m_Station.Text = R.m_Station;
        }

        void Changed(object sender, EventArgs e)
        {
            RoutingPref R = Pref;
            if (m_LoadingSettings || R == null)
            {
                return;
            }
            // One handler serves every control because it copies the state of all of them, not
            // only the sender. A non-null R implies a RoutingAnalyzer, which is what makes the
            // later cast for SaveSettings hold.
            R.m_CallFilter = m_CallFilter.Checked;
            R.m_CrActive = m_CrActive.Checked;
            R.m_Cr = m_Cr.Text;
            R.m_CrOnly = m_CrOnly.Checked;
            R.m_PortActive = m_PortActive.Checked;
            R.m_Port = m_Port.Text;
            R.m_UserActive = m_UserActive.Checked;
            R.m_User = m_User.Text;
            R.m_StationActive = m_StationActive.Checked;
            R.m_Station = m_Station.Text;
            ((RoutingAnalyzer)m_TraceAnalyzer).SaveSettings();
        }

        /// <summary>
        /// The ids of a filter text: numbers separated by commas or blanks, decimal or "0x" hex.
        /// Null when it holds none.
        /// </summary>
        public static int[] GetIds(string Ids)
        {
            if (string.IsNullOrEmpty(Ids))
            {
                return null;
            }
            List<int> L = new List<int>();
            // Semicolons also separate entries. For example, "12, 0x1F;abc" gives 12 and 31, and
            // "abc" is skipped silently.
            foreach (string S in Ids.Split(new char[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int V;
                if (S.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                {
                    // The hex digits after "0x" are parsed without a sign, so "0xFFFFFFFF" yields
                    // -1, the all-bits-set int.
                    if (int.TryParse(S.Substring(2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out V))
                    {
                        L.Add(V);
                    }
                }
                else if (int.TryParse(S, NumberStyles.Integer, CultureInfo.InvariantCulture, out V))
                {
                    L.Add(V);
                }
            }
            // Returning null rather than an empty array gives callers one test for both an empty
            // text and a text with no valid id.
            return L.Count == 0 ? null : L.ToArray();
        }

        public static bool IsInIds(string Ids, int Id)
        {
            int[] L = GetIds(Ids);
            // The text is parsed again on every call. An empty text, or one with no valid id,
            // never matches any Id.
            return L != null && Array.IndexOf(L, Id) >= 0;
        }
    }
}
