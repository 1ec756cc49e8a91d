/*
 * Reflects a session's destinations in the speaker tree. SetData turns each row of the
 * session-destinations parameter into a SessionDestination keyed by its session-invariant hash.
 * SetNodes then walks the whole tree, checking every speaker or record node whose hash is present
 * and storing the match in the node's Tag. Separately, SelectedDestinationsCount counts selected
 * nodes as associated or not by their image index, caching the result until the tree selection is
 * about to change or SetData runs again.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ZaldeDex.Sessions;
using Wrapper;

namespace ZaldeDex.Speakers
{
    ///<summary>
    ///Assigns speakertree checkboxes according to SessionDestinations
    ///</summary>
    public class AssignSessionDestinations : DbAssignCommon
    {
        private readonly SpeakersTree m_speakerTree;
        private readonly int m_sessDests;

        public AssignSessionDestinations(DbBasicView view, SpeakersTree speakersTree, int sessionDestsPar) : base(view)
        {
            m_speakerTree = speakersTree;
            m_sessDests = AddPar(sessionDestsPar, true, new DbAssignColumn("SessionId", typeof(decimal)), new DbAssignColumn("Id", typeof(decimal)), new DbAssignColumn("Type", typeof(string)));

            // Any selection change clears the cached count before it happens, so the next read of
            // SelectedDestinationsCount recomputes it.
            m_speakerTree.TreeView.BeforeSelect += (TreeView_BeforeSelect);
        }

        void TreeView_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            m_destinationsCountResultIsValid = false;
        }

        /// <summary>
        /// Recurses on the next sibling and then on the first child, so one call from the first
        /// root node visits every node; recursion depth grows with the number of siblings as well
        /// as with nesting.
        /// </summary>
        private void SetNodes(AssignSpeakersTree.DbAssignTreeNode node, Dictionary<int, SessionDestination> destinations)
        {
            var isRecNode = node.NodeType == "SpkRecs";
            if (isRecNode || node.Rows[0] != null)
            {
                // SpkRecs nodes are looked up as groups using column 0 of their third row, and
                // other nodes as speakers using column 0 of their first row; the hash has to match
                // the one SetData stored.
                var type = isRecNode ? SessionDestinationType.GROUP : SessionDestinationType.SPEAKER;
                var hash = (int)SessionDestination.GetSessionInvariantHashCode(isRecNode ? (decimal)node.Rows[2][0] : (decimal)node.Rows[0][0], type);
                SessionDestination value;
                // Nodes with no match are unchecked and their Tag is cleared to null, because
                // TryGetValue outputs null on a miss.
                var isChecked = destinations.TryGetValue(hash, out value);
                m_speakerTree.RawCheckNode(node, isChecked);
                node.Tag = value;
            }
            if (node.NextNode != null)
                SetNodes(node.NextNode as AssignSpeakersTree.DbAssignTreeNode, destinations);
            if (node.Nodes.Count > 0)
                SetNodes(node.Nodes[0] as AssignSpeakersTree.DbAssignTreeNode, destinations);
        }

        /// <summary>
        /// set Nodes according to Session
        /// </summary>
        /// <param name="e"></param>
        public override void SetData(SetDataEvent e)
        {
            m_destinationsCountResultIsValid = false;
            var par = GetPar(m_sessDests);
            if (m_speakerTree.TreeView.Nodes.Count == 0 || par == null)
                return;
            var destinations = new Dictionary<int, SessionDestination>(par.Count);
            // Column positions are resolved once by name here rather than on every row.
            int sessionIdColumn = par.Table.Columns.IndexOf("SessionId");
            int destIdColumn = par.Table.Columns.IndexOf("DestId");
            int idColumn = par.Table.Columns.IndexOf("Id");
            int destTypeColumn = par.Table.Columns.IndexOf("Type");
            foreach (DataRowView dr in par)
            {
                var destination = new SessionDestination((decimal)dr[sessionIdColumn], (decimal)dr[idColumn], (decimal)dr[destIdColumn], (string)dr[destTypeColumn]);
                // Rows with the same hash collapse into one entry, and the last row read wins.
                destinations[destination.GetSessionInvariantHashCode()] = destination;
            }
            SetNodes(m_speakerTree.TreeView.Nodes[0] as AssignSpeakersTree.DbAssignTreeNode, destinations);
        }

        public struct DestinationsCountResult
        {
            public int associatedDestCount;
            public int notAssociatedDestCount;
            internal DestinationsCountResult(int associatedDests, int notAssociatedDests)
            {
                this.associatedDestCount = associatedDests;
                this.notAssociatedDestCount = notAssociatedDests;
            }
        }
        
        private DestinationsCountResult m_selectedSpeakersCountResult;
        private bool m_destinationsCountResultIsValid;

        ///<summary>
        ///Counts selected speakers, recomputes when new selection occurs
        ///</summary>
        public DestinationsCountResult SelectedDestinationsCount
        {
            get
            {
                if (!m_destinationsCountResultIsValid)
                    RecomputeSelectedDestinationsCount();
                return m_selectedSpeakersCountResult;
            }
        }
        private void RecomputeSelectedDestinationsCount()
        {
            m_selectedSpeakersCountResult.associatedDestCount = 0;
            m_selectedSpeakersCountResult.notAssociatedDestCount = 0;
            // With no ImageList both counts stay zero and the valid flag is not set, so every read
            // tries again.
            if (m_speakerTree.TreeView.ImageList == null) { 
                return;
            }
            // Images in the upper half of the list count as associated. With 10 images the
            // threshold is 5, so a node showing image 6 is associated and one showing image 3 is
            // not.
            var imgIndex = m_speakerTree.TreeView.ImageList.Images.Count/2;
            foreach (TreeNode trNode in m_speakerTree.TreeView.SelectedNodes) {
                // Counting stops at the first null entry in the selection.
                if (trNode == null) {
                    break;
                }
                if (trNode.ImageIndex >= imgIndex) {
                    m_selectedSpeakersCountResult.associatedDestCount++;
                }
                else {
                    m_selectedSpeakersCountResult.notAssociatedDestCount++;
                }
            }
            m_destinationsCountResultIsValid = true;

        }

    }
}
