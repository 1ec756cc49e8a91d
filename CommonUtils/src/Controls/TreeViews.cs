/*
 * Two TreeView extensions that keep their own list of selected nodes beside the tree's single
 * SelectedNode, and mark nodes by setting BackColor and ForeColor, restoring Color.Empty to undo
 * it. ExtendedTreeView runs drags inside itself: OnItemDrag starts one with a TreeNode[] payload,
 * then OnDragOver and OnDragDrop read it back, reject drops on a dragged node or its descendants,
 * highlight the target and hand the result to DragDropDone. MultiselectTreeView builds its
 * selection from Ctrl and Shift clicks across OnBeforeSelect, OnAfterSelect and OnNodeMouseClick,
 * and repaints whenever SelectedNodes is replaced.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CommonUtils
{
    /// <summary>
    /// TreeView whose nodes the user can drag onto other nodes (AllowDragDrop; root nodes only with
    /// MoveRootEnabled). The tree does not move them itself: DragDropDone reports the dragged
    /// nodes and the node they were dropped on, and its handler changes the data.
    /// </summary>
    public class ExtendedTreeView : TreeView
    {
        public delegate void DragDropDoneHandler(TreeNode[] dragNodes, TreeNode dropNode);

        public event DragDropDoneHandler DragDropDone;

        private bool m_AllowDragDrop;
        private bool m_MoveRootEnabled = true;
        private List<TreeNode> m_SelectedNodes = new List<TreeNode>();
        private TreeNode m_DropTarget;

        [DefaultValue(false)]
        public bool AllowDragDrop
        {
            get { return m_AllowDragDrop; }
            set
            {
                // Turning it on also enables AllowDrop so drag events arrive; turning it off
                // leaves AllowDrop as it is, and the drag handlers then return early.
                m_AllowDragDrop = value;
                if (value)
                    AllowDrop = true;
            }
        }

        /// <summary>Root nodes may be dragged too.</summary>
        [DefaultValue(true)]
        public bool MoveRootEnabled
        {
            get { return m_MoveRootEnabled; }
            set { m_MoveRootEnabled = value; }
        }

        /// <summary>Nodes dragged together; a node dragged outside them is dragged alone.</summary>
        public List<TreeNode> SelectedNodes
        {
            get { return m_SelectedNodes; }
            // Null is stored as an empty list, so Contains and ToArray below always have a list.
            set { m_SelectedNodes = value ?? new List<TreeNode>(); }
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            // Selecting a node outside the list resets the list to that node alone. Selecting one
            // already in it keeps the whole group, so a group set by code can be dragged from any
            // member.
            if (e.Node != null && !m_SelectedNodes.Contains(e.Node))
            {
                m_SelectedNodes.Clear();
                m_SelectedNodes.Add(e.Node);
            }
            base.OnAfterSelect(e);
        }

        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            base.OnItemDrag(e);
            TreeNode node = e.Item as TreeNode;
            if (!m_AllowDragDrop || node == null || e.Button != MouseButtons.Left)
                return;
            // Pressing on a member of SelectedNodes drags all of them in list order; otherwise
            // only the pressed node is dragged.
            TreeNode[] nodes = m_SelectedNodes.Contains(node) ? m_SelectedNodes.ToArray() : new TreeNode[] { node };
            foreach (TreeNode dragged in nodes)
            {
                // A single root in the set cancels the whole drag when MoveRootEnabled is false.
                if (dragged.Parent == null && !m_MoveRootEnabled)
                    return;
            }
            SelectedNode = node;
            // DoDragDrop returns only when the drag ends, so the highlight left by OnDragOver is
            // cleared here whatever the outcome.
            DoDragDrop(nodes, DragDropEffects.Move);
            SetDropTarget(null);
        }

        private TreeNode[] GetDragged(DragEventArgs e)
        {
            TreeNode[] nodes = e.Data.GetData(typeof(TreeNode[])) as TreeNode[];
            // Only a TreeNode[] whose first node belongs to this tree is accepted; other data or
            // nodes from another tree give null, which means no Move effect.
            if (nodes == null || nodes.Length == 0 || nodes[0].TreeView != this)
                return null;
            return nodes;
        }

        private TreeNode GetTarget(DragEventArgs e, TreeNode[] nodes)
        {
            // e.X and e.Y are screen coordinates, hence PointToClient before GetNodeAt.
            TreeNode target = GetNodeAt(PointToClient(new Point(e.X, e.Y)));
            if (target == null || nodes == null)
                return null;
            foreach (TreeNode node in nodes)
            {
                // no drop on a dragged node or inside it
                for (TreeNode parent = target; parent != null; parent = parent.Parent)
                {
                    // For example, dragging A with the pointer over A's grandchild C visits C,
                    // then its parent, then A, and rejects the drop.
                    if (parent == node)
                        return null;
                }
            }
            return target;
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            if (!m_AllowDragDrop)
                return;
            TreeNode target = GetTarget(e, GetDragged(e));
            // Move is allowed only over a valid target, and the highlight follows the pointer on
            // every move.
            e.Effect = target != null ? DragDropEffects.Move : DragDropEffects.None;
            SetDropTarget(target);
        }

        protected override void OnDragLeave(EventArgs e)
        {
            base.OnDragLeave(e);
            SetDropTarget(null);
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);
            // The highlight is cleared first so it goes even when dragging is off or the drop is
            // rejected. The target is recomputed from the drop point rather than taken from the
            // last OnDragOver.
            SetDropTarget(null);
            if (!m_AllowDragDrop)
                return;
            TreeNode[] nodes = GetDragged(e);
            TreeNode target = GetTarget(e, nodes);
            if (target != null && DragDropDone != null)
                DragDropDone(nodes, target);
        }

        private void SetDropTarget(TreeNode node)
        {
            // Repeated OnDragOver calls over the same node change no colours.
            if (node == m_DropTarget)
                return;
            if (m_DropTarget != null)
            {
                // Color.Empty gives the node back the tree's own colours.
                m_DropTarget.BackColor = Color.Empty;
                m_DropTarget.ForeColor = Color.Empty;
            }
            m_DropTarget = node;
            if (node != null)
            {
                node.BackColor = SystemColors.Highlight;
                node.ForeColor = SystemColors.HighlightText;
            }
        }
    }

    /// <summary>
    /// TreeView where, with MultiSelect, Ctrl+click adds or removes a node from the selection and
    /// Shift+click selects the visible nodes between the last clicked node and this one. The
    /// selection is SelectedNodes; its nodes are drawn highlighted.
    /// </summary>
    public class MultiselectTreeView : TreeView
    {
        /// <summary>Saved expanded state of a node (its FullPath); configs list derived types for XML.</summary>
        public class ExpansionItem
        {
            public string m_Path;
            public bool m_Expanded;
        }

        private List<TreeNode> m_SelectedNodes = new List<TreeNode>();
        private bool m_MultiSelect = true;
        /// <summary>
        /// The anchor of Shift ranges. Plain and Ctrl clicks set it but Shift clicks do not, so
        /// successive Shift clicks all extend from the same node.
        /// </summary>
        private TreeNode m_LastNode;
        /// <summary>
        /// The node that a Ctrl selection has just added. The following OnNodeMouseClick must not
        /// remove it again, and that handler then clears this field.
        /// </summary>
        private TreeNode m_JustAdded;

        [DefaultValue(true)]
        public bool MultiSelect
        {
            get { return m_MultiSelect; }
            set
            {
                m_MultiSelect = value;
                // Turning multi-selection off with several nodes selected keeps only the tree's
                // SelectedNode, or nothing.
                if (!value && m_SelectedNodes.Count > 1)
                    SelectedNodes = new List<TreeNode>(SelectedNode != null ? new TreeNode[] { SelectedNode } : new TreeNode[0]);
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<TreeNode> SelectedNodes
        {
            get { return m_SelectedNodes; }
            set
            {
                // Old nodes are unpainted before the swap and new ones painted after, so nodes in
                // both lists stay highlighted.
                PaintSelection(false);
                m_SelectedNodes = value ?? new List<TreeNode>();
                PaintSelection(true);
            }
        }

        private void PaintSelection(bool selected)
        {
            foreach (TreeNode node in m_SelectedNodes)
            {
                // Lists assigned from outside may hold null entries; these are skipped.
                if (node == null)
                    continue;
                node.BackColor = selected ? SystemColors.Highlight : Color.Empty;
                node.ForeColor = selected ? SystemColors.HighlightText : Color.Empty;
            }
        }

        protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
        {
            base.OnBeforeSelect(e);
            if (e.Cancel || !m_MultiSelect)
                return;
            // Ctrl+click on a selected node unselects it, so the tree must not select it
            if ((ModifierKeys & Keys.Control) != 0 && m_SelectedNodes.Contains(e.Node))
                e.Cancel = true;
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            TreeNode node = e.Node;
            List<TreeNode> selection;
            // Shift selects the visible range from the anchor; an anchor no longer in this tree
            // falls through to the Ctrl or plain cases.
            if (m_MultiSelect && (ModifierKeys & Keys.Shift) != 0 && m_LastNode != null && m_LastNode.TreeView == this)
                selection = GetRange(m_LastNode, node);
            else if (m_MultiSelect && (ModifierKeys & Keys.Control) != 0)
            {
                // A copy is changed and then assigned through SelectedNodes, so the setter can
                // unpaint the old list and paint the new one.
                selection = new List<TreeNode>(m_SelectedNodes);
                if (!selection.Contains(node))
                    selection.Add(node);
                m_LastNode = node;
                m_JustAdded = node;
            }
            else
            {
                selection = new List<TreeNode>();
                if (node != null)
                    selection.Add(node);
                m_LastNode = node;
            }
            SelectedNodes = selection;
            base.OnAfterSelect(e);
        }

        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            // a Ctrl+click on a node that was selected before the click removes it
            if (m_MultiSelect && e.Button == MouseButtons.Left && (ModifierKeys & Keys.Control) != 0
                && e.Node != m_JustAdded && m_SelectedNodes.Contains(e.Node))
            {
                List<TreeNode> selection = new List<TreeNode>(m_SelectedNodes);
                selection.Remove(e.Node);
                SelectedNodes = selection;
            }
            // Cleared on every click, so only the click that caused the add is exempt from
            // removal.
            m_JustAdded = null;
            base.OnNodeMouseClick(e);
        }

        /// <summary>
        /// Collects the visible nodes top to bottom by following NextVisibleNode from the first
        /// root, so children of collapsed nodes are skipped. For example, with A, B, C, D visible,
        /// anchor D and click B, indexes 3 and 1 give B, C, D. If either end is not visible, only
        /// the clicked node is returned.
        /// </summary>
        private List<TreeNode> GetRange(TreeNode from, TreeNode to)
        {
            List<TreeNode> visible = new List<TreeNode>();
            for (TreeNode node = Nodes.Count > 0 ? Nodes[0] : null; node != null; node = node.NextVisibleNode)
                visible.Add(node);
            int a = visible.IndexOf(from);
            int b = visible.IndexOf(to);
            if (a == -1 || b == -1)
                return new List<TreeNode>(new TreeNode[] { to });
            return visible.GetRange(Math.Min(a, b), Math.Abs(a - b) + 1);
        }
    }
}
