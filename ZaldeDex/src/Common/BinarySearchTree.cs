/*
 * Keeps key/value nodes in an unbalanced binary search tree ordered by a comparer, with equal keys
 * placed in the left subtree. Insertion walks down from the root and adds one to each visited
 * node's count. Removal first finds the node while subtracting one from each count on the search
 * path, then splices the node out and clears heightIsActual on the nodes it touches. Subclasses
 * can react through the OnInsertNode and OnRemoveNode hooks. Queries use five compare functions,
 * picked by CompareFnEnum index, that both test a node and choose the child to visit next.
 */
using System;
using System.Collections.Generic;

namespace ZaldeDex.Common
{
    [Serializable]
    public class BinarySearchTree<TKey, TValue> : System.Collections.Generic.ICollection<TKey>
    {
        /// <summary>
        /// The values are used as indices into comparationFunctions, so their order must match the
        /// array built in InitFuncDelegates.
        /// </summary>
        public enum CompareFnEnum
        {
            Equals = 0,
            LessThan = 1,
            MoreThan = 2,
            LessEquals = 3,
            MoreEquals = 4
        }

        /// <summary>
        /// Number of nodes added minus those removed; Count returns it and Clear resets it to zero.
        /// </summary>
        private int count;

        /// <summary>
        /// Default ordering of TKey unless the comparer constructor supplies one.
        /// </summary>
        private readonly IComparer<TKey> comparer = System.Collections.Generic.Comparer<TKey>.Default;

        public BinarySearchTree()
        {
            InitFuncDelegates();
        }

        public BinarySearchTree(IEnumerable<TKey> collection)
        {
            InitFuncDelegates();
            throw new NotImplementedException();
        }

        /// <summary>
        /// Replaces the default ordering; inserts, searches and all compare functions use this
        /// comparer.
        /// </summary>
        public BinarySearchTree(IComparer<TKey> comparer)
        {
            this.comparer = comparer;
            InitFuncDelegates();
        }

        /// <summary>
        /// Null while the tree is empty.
        /// </summary>
        public BinaryTreeNode<TKey, TValue> Root { get; protected set; }

        /// <summary>
        /// Overridable hook with an empty base body; it runs after a node has been linked below an
        /// existing node.
        /// </summary>
        protected virtual void OnInsertNode(BinaryTreeNode<TKey, TValue> node)
        {
        }

        /// <summary>
        /// Receives the node returned by the removal helpers (a former parent, a moved child or the
        /// successor or its parent), not the removed node, and may receive null.
        /// </summary>
        protected virtual void OnRemoveNode(BinaryTreeNode<TKey, TValue> node)
        {
        }

        #region Compare functions

        /// <summary>
        /// Returns true when node matches x, and sets next to the child the walk should visit after
        /// node.
        /// </summary>
        public delegate bool CompareFunctionDelegate(TKey x, BinaryTreeNode<TKey, TValue> node, out BinaryTreeNode<TKey, TValue> next);

        /// <summary>
        /// Filled by InitFuncDelegates, which each constructor calls; the FindNode and FindAllNodes
        /// overloads index it by CompareFnEnum.
        /// </summary>
        private CompareFunctionDelegate[] comparationFunctions;

        /// <summary>
        /// Array order follows the CompareFnEnum values: Equals, LessThan, MoreThan, LessEquals,
        /// MoreEquals.
        /// </summary>
        private void InitFuncDelegates()
        {
            comparationFunctions = new CompareFunctionDelegate[] {
                CmpFnEqual,
                new CompareFunctionDelegate(CmpFnLessThan),
                new CompareFunctionDelegate(CmpFnMoreThan),
                new CompareFunctionDelegate(CmpFnLessEquals),
                new CompareFunctionDelegate(CmpFnMoreEquals)
            };
        }

        /// <summary>
        /// Matches only an equal key and then ends the walk by setting next to null; otherwise it
        /// descends toward x like a normal search.
        /// </summary>
        private bool CmpFnEqual(TKey x, BinaryTreeNode<TKey, TValue> node, out BinaryTreeNode<TKey, TValue> next)
        {
            int cmp = comparer.Compare(x, node.Key);
            switch (Math.Sign(cmp))
            {
                case 0:
                    next = null;
                    return true;
                case -1:
                    next = node.left;
                    return false;
                case 1:
                    next = node.right;
                    return false;
            }
            next = null;
            return false;
        }

        #endregion

        /// <summary>
        /// Rejects a null node, then counts it before placing it, including when it becomes the
        /// root.
        /// </summary>
        protected void InsertNode(BinaryTreeNode<TKey, TValue> node)
        {
            if (node == null)
                throw new NullReferenceException("parameter 'node' is null");

            count++;

            // An empty tree takes the node as root without any comparison.
            if (Root == null)
            {
                Root = node;
                return;
            }

            BinaryTreeNode<TKey, TValue> t = Root;

            // Each node on the path gains one in count because the new node lands somewhere in its
            // subtree.
            while (t != null)
            {
                t.count++;
                // Ties go left, so a duplicate of a key ends up in the left subtree of the equal
                // node it meets.
                if (this.comparer.Compare(node.Key, t.Key) <= 0)
                {
                    if (t.Left != null)
                    {
                        t = t.Left;
                    }
                    else
                    {
                        t.Left = node;
                        break;
                    }
                }
                else
                {
                    if (t.Right != null)
                    {
                        t = t.Right;
                    }
                    else
                    {
                        t.Right = node;
                        break;
                    }
                }
            }

            // Only insertions below an existing node reach this hook; the first node into an empty
            // tree returns early without it.
            OnInsertNode(node);
        }

        /// <summary>
        /// Expects the counts on the path to node to be decremented already, as Remove does through
        /// Find with preprocess4Remove. The leaf and one-child cases unlink node directly; with two
        /// children, the leftmost node of the right subtree takes node's place.
        /// </summary>
        protected void RemoveNode(BinaryTreeNode<TKey, TValue> node)
        {
            BinaryTreeNode<TKey, TValue> nodeToKill = null;
            this.count--;
            if (node.Left == null)
            {
                if (node.Right == null)
                {
                    // Leaf case: node is unlinked from its parent, and that parent is reported to
                    // the hook.
                    nodeToKill = KillNode(node);
                }
                else
                {
                    // Only a right child: that child moves into node's slot.
                    nodeToKill = SolveOneChildRemoval(node, Direction.Right);
                }
            }
            else
            {
                if (node.Right != null)
                {
                    // The leftmost node of the right subtree is the in-order successor; passing
                    // true also decrements count along that path, because one node leaves it.
                    BinaryTreeNode<TKey, TValue> replacement = FindLateral(node.Right, Direction.Left, true);
                    nodeToKill = replacement;

                    // When the successor is node's own right child, it keeps its own right subtree
                    // and only needs node's left one.
                    bool firstChildRemoval = replacement.Parent == node;

                    if (!firstChildRemoval)
                    {
                        // Otherwise the successor's right subtree takes its old slot under its
                        // parent, and that parent becomes the node reported to the hook.
                        replacement.Parent.Left = replacement.Right;
                        nodeToKill = replacement.Parent;
                    }

                    // The successor takes node's slot under node's parent, or becomes the root.
                    if (node.Parent != null)
                    {
                        if (node.Parent.Left == node)
                        {
                            node.Parent.Left = replacement;
                        }
                        else
                        {
                            node.Parent.Right = replacement;
                        }
                    }
                    else
                    {
                        Root = replacement;
                        replacement.Parent = null;
                    }
                    replacement.Left = node.Left;
                    if (!firstChildRemoval)
                    {
                        replacement.Right = node.Right;
                    }
                    // Inherits node's count, which the search already decremented.
                    replacement.count = node.count;
                }
                else
                {
                    // Only a left child: that child moves into node's slot.
                    nodeToKill = SolveOneChildRemoval(node, Direction.Left);
                }
            }

            // Marks the reported node's cached height as stale before the hook runs.
            if (nodeToKill != null)
            {
                nodeToKill.heightIsActual = false;
            }
            OnRemoveNode(nodeToKill);
        }

        /// <summary>
        /// Follows one direction until the link is null and returns the last node; for example,
        /// Direction.Left from a subtree root gives that subtree's smallest key.
        /// </summary>
        public BinaryTreeNode<TKey, TValue> FindLateral(BinaryTreeNode<TKey, TValue> node, Direction direction)
        {
            return FindLateral(node, direction, false);
        }

        /// <summary>
        /// Clears heightIsActual on every node it passes, and with preprocess4Remove also
        /// decrements each one's count. Returns null only for a null start.
        /// </summary>
        public BinaryTreeNode<TKey, TValue> FindLateral(BinaryTreeNode<TKey, TValue> node, Direction direction, bool preprocess4Remove)
        {
            if (direction == Direction.Up)
            {
                throw new NotSupportedException("Direction.Up is not supported.");
            }
            BinaryTreeNode<TKey, TValue> t = node;
            while (t != null)
            {
                t.heightIsActual = false;
                if (preprocess4Remove)
                {
                    t.count--;
                }
                BinaryTreeNode<TKey, TValue> next = t.GetLink(direction);
                if (next != null)
                {
                    t = next;
                }
                else
                {
                    return t;
                }
            }
            return null;
        }

        /// <summary>
        /// Detaches a leaf from its parent, or empties the tree if the leaf was the root, and
        /// returns the former parent, which is null for the root.
        /// </summary>
        private BinaryTreeNode<TKey, TValue> KillNode(BinaryTreeNode<TKey, TValue> node)
        {
            BinaryTreeNode<TKey, TValue> hiddenParent = node.Parent;
            if (node.Parent != null)
            {
                if (node.Parent.Left == node)
                {
                    node.Parent.Left = null;
                }
                else
                {
                    node.Parent.Right = null;
                }
                node.Parent = null;
            }
            else
            {
                Root = null;
            }
            return hiddenParent;
        }

        /// <summary>
        /// Links node's only child into node's slot under its parent, or makes it the root, and
        /// returns that child.
        /// </summary>
        private BinaryTreeNode<TKey, TValue> SolveOneChildRemoval(BinaryTreeNode<TKey, TValue> node, Direction direction)
        {
            BinaryTreeNode<TKey, TValue> child = node.GetLink(direction);
            if (node.Parent != null)
            {
                if (node.Parent.Left == node)
                {
                    node.Parent.Left = child;
                }
                else
                {
                    node.Parent.Right = child;
                }
            }
            else
            {
                Root = child;
                Root.Parent = null;
                node.SetLink(direction, null);
            }
            return child;
        }

        public delegate void TraverseDelegate(BinaryTreeNode<TKey, TValue> node);

        /// <summary>
        /// In-order walk from the root, so the callback sees keys in ascending comparer order.
        /// </summary>
        public void TraverseAll(TraverseDelegate traverseFunction)
        {
            Traverse(Root, traverseFunction);
        }

        /// <summary>
        /// A null callback still walks the whole subtree but does nothing at each node.
        /// </summary>
        public void Traverse(BinaryTreeNode<TKey, TValue> node, TraverseDelegate traverseFunction)
        {
            if (node == null)
            {
                return;
            }

            Traverse(node.Left, traverseFunction);

            if (traverseFunction != null)
            {
                traverseFunction(node);
            }

            Traverse(node.Right, traverseFunction);
        }

        /// <summary>
        /// Private overload used by Remove to search with count adjustment.
        /// </summary>
        private BinaryTreeNode<TKey, TValue> Find(TKey value, bool preprocess4Remove)
        {
            return FindNode(value, Root, preprocess4Remove);
        }

        public BinaryTreeNode<TKey, TValue> Find(TKey value)
        {
            return FindNode(value, Root, false);
        }

        /// <summary>
        /// Standard descent from startFrom. With preprocess4Remove, each visited node, including
        /// the match, loses one count; on a miss, the counts are given back by climbing Parent
        /// links from the last visited node.
        /// </summary>
        protected BinaryTreeNode<TKey, TValue> FindNode(TKey value, BinaryTreeNode<TKey, TValue> startFrom, bool preprocess4Remove)
        {
            BinaryTreeNode<TKey, TValue> node = startFrom;
            BinaryTreeNode<TKey, TValue> parent = null;
            while (node != null)
            {
                int cmp = this.comparer.Compare(value, node.Key);
                if (preprocess4Remove)
                {
                    parent = node;
                    node.count--;
                }
                if (cmp == 0)
                {
                    return node;
                }
                if (cmp < 0)
                {
                    node = node.Left;
                }
                else
                {
                    node = node.Right;
                }
            }

            // Example: a missing key searched past three nodes decrements all three, then this
            // loop adds one back to each on the way up.
            if (preprocess4Remove)
            {
                while (parent != null)
                {
                    parent.count++;
                    parent = parent.Parent;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds a new TreeType tree holding every node that matches value under the chosen
        /// comparison; for example, LessThan with value 5 collects the keys above 5.
        /// </summary>
        public BinarySearchTree<TKey, TValue> FindAllNodes<TreeType>(TKey value, CompareFnEnum functionType) where TreeType : BinarySearchTree<TKey, TValue>, new()
        {
            CompareFunctionDelegate fn = comparationFunctions[(int)functionType];
            return FindAllNodes<TreeType>(value, fn);
        }

        /// <summary>
        /// Walks one root-to-leaf path steered by the compare function; at each match, the node
        /// itself and the subtree on the side not taken are added to resultTree.
        /// </summary>
        public BinarySearchTree<TKey, TValue> FindAllNodes<TreeType>(TKey value, CompareFunctionDelegate comparationFunction) where TreeType : BinarySearchTree<TKey, TValue>, new()
        {
            BinarySearchTree<TKey, TValue> resultTree = new TreeType();

            BinaryTreeNode<TKey, TValue> node = Root;
            BinaryTreeNode<TKey, TValue> next = node;
            while (node != null)
            {
                // A LessThan match means node.Key is greater than value, so the whole right
                // subtree also matches and the walk goes left to look for more.
                if (comparationFunction(value, node, out next))
                {
                    Direction dir;
                    resultTree.Add(node.Key, node.Value);
                    // The subtree the walk leaves behind is searched too. All of it matches for the
                    // ordered functions; Equals ends the walk with a null next, which
                    // GetOppositeChild may take for either child, so each node is checked.
                    Traverse(node.GetOppositeChild(next, out dir), n =>
                    {
                        BinaryTreeNode<TKey, TValue> skip;
                        if (comparationFunction(value, n, out skip))
                            resultTree.Add(n.Key, n.Value);
                    });
                }
                node = next;
            }

            return resultTree;
        }

        /// <summary>
        /// Returns the last match on the steered path, which is the match closest to value: for
        /// LessThan the smallest key greater than value, for MoreThan the largest key below it.
        /// </summary>
        protected BinaryTreeNode<TKey, TValue> FindNode(TKey value, CompareFunctionDelegate comparationFunction)
        {
            BinaryTreeNode<TKey, TValue> node = Root;
            BinaryTreeNode<TKey, TValue> next = node;
            BinaryTreeNode<TKey, TValue> result = null;
            while (node != null)
            {
                if (comparationFunction(value, node, out next))
                {
                    result = node;
                }
                node = next;
            }

            return result;
        }

        /// <summary>
        /// The enum value picks the delegate by array index, so a value outside 0 to 4 throws
        /// IndexOutOfRangeException.
        /// </summary>
        public BinaryTreeNode<TKey, TValue> FindNode(TKey value, CompareFnEnum functionType)
        {
            CompareFunctionDelegate fn = comparationFunctions[(int)functionType];
            return FindNode(value, fn);
        }

        #region BinarySearchTree<TKey,TValue>

        public void Add(TKey item)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Wraps key and data in a new node and inserts it; duplicate keys are kept as separate
        /// nodes.
        /// </summary>
        public void Add(TKey item, TValue data)
        {
            InsertNode(new BinaryTreeNode<TKey, TValue>(item, data));
        }

        /// <summary>
        /// Clears the Parent links of the root's two children and drops the root; deeper nodes stay
        /// linked to each other.
        /// </summary>
        public void Clear()
        {
            if (Root != null)
            {
                if (Root.Left != null)
                {
                    Root.Left.Parent = null;
                }
                if (Root.Right != null)
                {
                    Root.Right.Parent = null;
                }
                Root = null;
            }
            count = 0;
        }

        /// <summary>
        /// Plain search with no count adjustment.
        /// </summary>
        public bool Contains(TKey item)
        {
            return FindNode(item, Root, false)!=null;
        }

        public void CopyTo(TKey[] array, int arrayIndex)
        {
            throw new NotImplementedException();
        }

        public int Count
        {
            get { return count; }
        }

        public bool IsReadOnly
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// The search pre-decrements counts along its path; a missing key has them restored and
        /// returns false. When a key has duplicates, only the first equal node met is removed.
        /// </summary>
        public bool Remove(TKey item)
        {
            BinaryTreeNode<TKey, TValue> node = Find(item, true);
            if (node != null)
            {
                RemoveNode(node);
                return true;
            }
            return false;
        }

        public System.Collections.Generic.IEnumerator<TKey> GetEnumerator()
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            throw new NotImplementedException();
        }

        #endregion

        #region compare fns!


        /// <summary>
        ///  x &lt; node.Key
        /// </summary>
        private bool CmpFnLessThan(TKey x, BinaryTreeNode<TKey,TValue> node, out BinaryTreeNode<TKey,TValue> next)
        {
            // A match sends the walk left toward smaller keys that may still exceed x; a miss goes
            // right.
            bool result = comparer.Compare(x,node.Key) < 0;
            next = result ? node.Left : node.Right;
            return result;
        }

        private bool CmpFnMoreThan(TKey x, BinaryTreeNode<TKey,TValue> node, out BinaryTreeNode<TKey,TValue> next)
        {
            // A match means node.Key is below x; the walk then goes right toward larger keys that
            // may still be below x.
            bool result = comparer.Compare(x,node.Key) > 0;
            next = result ? node.Right : node.Left;
            return result;
        }

        private bool CmpFnLessEquals(TKey x, BinaryTreeNode<TKey,TValue> node, out BinaryTreeNode<TKey,TValue> next)
        {
            // Like LessThan, except that an equal key also matches.
            bool result = comparer.Compare(x, node.Key) <= 0;
            next = result ? node.Left : node.Right;
            return result;
        }

        private bool CmpFnMoreEquals(TKey x, BinaryTreeNode<TKey,TValue> node, out BinaryTreeNode<TKey,TValue> next)
        {
            // Like MoreThan, except that an equal key also matches.
            bool result = comparer.Compare(x, node.Key) >= 0;
            next = result ? node.Right : node.Left;
            return result;
        }

        #endregion
    }
}
