/*
 * Tree node holding a key, a value, left, right and parent links, a subtree count and a 64-bit
 * selection word. Height and Balance are recomputed recursively from the children on every read;
 * the height is cached and marked current each time. The Left and Right setters also point the new
 * child's Parent at this node, whereas SetLink changes only this node's own field. Selection
 * stores 16 independent 4-bit flag sets, one per SelectionId, in a single ulong.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;

namespace ZaldeDex.Common
{
    [Serializable]
    public class BinaryTreeNode<TKey, TValue>
    {
        #region node selection properties
        /// <summary>
        /// Each flag is one bit of a 4-bit slot. All (0x0F) covers every bit of a slot, so it never
        /// spills into the next id's slot.
        /// </summary>
        [Flags]
        public enum SelectionFlags
        {
            None = 0,
            Node = 0x01,
            SubTree = 0x04,
            SomeLeft = 0x02,
            SomeRight = 0x08,
            All = 0x0F
        }

        public enum SelectionId : byte
        {
            /// <summary>
            /// Sixteen ids times four bits fill the 64 bits of selectionFlags exactly; the
            /// underlying values run from 0 to 15.
            /// </summary>
            _01, _02, _03, _04, _05, _06, _07, _08, _09, _10, _11, _12, _13, _14, _15, _16
        }

        #endregion
        #region private data
        private TKey key;
        private TValue value;
        internal BinaryTreeNode<TKey, TValue> left, right;
        private BinaryTreeNode<TKey, TValue> parent;
        /// <summary>
        /// Starts at 1 for the node itself; within this class it is only read after that.
        /// </summary>
        internal int count = 1;
        private int height = 1;
        /// <summary>
        /// Cleared when a link changes and set whenever Height is read.
        /// </summary>
        internal bool heightIsActual;
        //Selection variables
        internal ulong selectionFlags = 0;
        #endregion
        #region constructor(s)
        public BinaryTreeNode(TKey key, TValue value)
        {
            this.key = key;
            this.value = value;
        }
        #endregion

        #region public properties
        /// <summary>
        /// Height of actual subtree
        /// </summary>
        public int Height
        {
            get
            {
                heightIsActual = true;
                // Every read recurses through the whole subtree. A leaf gives 1, and a node whose
                // only child is a leaf gives 2.
                return height = Math.Max(left != null ? left.Height : 0, right != null ? right.Height : 0) + 1;
            }
        }

        public int Amount
        {
            get
            {
                return count;
            }
        }

        /// <summary>
        /// Height of left subtree minus height of right subtree
        /// </summary>
        public int Balance
        {
            get
            {
                // Example: a node with a leaf on the left and no right child gives 1 - 0 = 1.
                // AVLTree rebalances only at 2 or -2.
                return (left != null ? left.Height : 0) - (right != null ? right.Height : 0);
            }
        }

        /// <summary>
        /// Value stored in actual node
        /// </summary>
        public TValue Value
        {
            get
            {
                return value;
            }
            set
            {
                this.value = value;
            }
        }

        /// <summary>
        /// Sorting value/key of actual node
        /// </summary>
        public TKey Key
        {
            get
            {
                return key;
            }
            protected internal set
            {
                key = value;
            }
        }

        /// <summary>
        /// Reference to parent node
        /// </summary>
        public BinaryTreeNode<TKey, TValue> Parent
        {
            get
            {
                return parent;
            }
            protected internal set
            {
                parent = value;
            }
        }

        /// <summary>
        /// Reference to left node (smaller)
        /// </summary>
        public BinaryTreeNode<TKey, TValue> Left
        {
            get
            {
                return left;
            }
            protected internal set
            {
                SetProperty(ref left, value);
            }
        }

        /// <summary>
        /// Reference to right node (bigger)
        /// </summary>
        public BinaryTreeNode<TKey, TValue> Right
        {
            get
            {
                return right;
            }
            protected internal set
            {
                SetProperty(ref right, value);
            }
        }

        /// <summary>
        /// The new child's Parent is set to this node. The replaced child's Parent is left
        /// unchanged, and null simply clears the link.
        /// </summary>
        private void SetProperty(ref BinaryTreeNode<TKey, TValue> node, BinaryTreeNode<TKey, TValue> value)
        {
            heightIsActual = false;
            node = value;
            if (node != null)
            {
                node.Parent = this;
            }
        }

        public void GetLink(Direction direction, out BinaryTreeNode<TKey, TValue> link)
        {
            switch (direction)
            {
                // Any direction other than Left, Right or Up yields null.
                default:
                    link = null;
                    break;
                case Direction.Left:
                    link = left;
                    break;
                case Direction.Right:
                    link = right;
                    break;
                case Direction.Up:
                    link = parent;
                    break;
            }
        }

        public void SetLink(Direction direction, BinaryTreeNode<TKey, TValue> newLink)
        {
            // Unlike the Left and Right setters, this does not touch newLink.Parent, so callers
            // relink both ends themselves.
            heightIsActual = false;
            switch (direction)
            {
                default: break;
                case Direction.Up:
                    parent = newLink;
                    break;
                case Direction.Left:
                    left = newLink;
                    break;
                case Direction.Right:
                    right = newLink;
                    break;
            }
        }

        public BinaryTreeNode<TKey, TValue> GetLink(Direction direction)
        {
            switch (direction)
            {
                default:
                    return null;
                case Direction.Up:
                    return parent;
                case Direction.Left:
                    return left;
                case Direction.Right:
                    return right;
            }
        }


        /// <summary>
        /// Gets opposite child node of child (very internal method, see his usage...)
        /// </summary>
        public BinaryTreeNode<TKey, TValue> GetOppositeChild(BinaryTreeNode<TKey, TValue> child, out Direction direction)
        {
            // The direction returned names the side of the returned node. If child is null and
            // left is also null, this first branch matches and right is returned. A child that is
            // not linked here gives null with Direction.Up.
            if (left == child)
            {
                direction = Direction.Right;
                return right;
            }
            else if (right == child)
            {
                direction = Direction.Left;
                return left;
            }
            else
            {
                direction = Direction.Up;
                return null;
            }
        }
        #endregion

        #region Selection of nodes in tree

        public void Select(SelectionFlags selectionType, SelectionId id)
        {
            // Example: Node under _03 (value 2) shifts 0x01 left by 8 bits, setting bit 0x100; the
            // bits of other ids stay unchanged.
            selectionFlags |= ((ulong)selectionType)<<(4*(byte)id);
        }

        public void Deselect(SelectionFlags selectionType, SelectionId id)
        {
            // Clears the given flags under this id; flags not currently set stay unset.
            selectionFlags &= ~(((ulong)selectionType) << (4 * (byte)id));
        }

        public SelectionFlags GetSelection(SelectionId id)
        {
            // Moves this id's slot into the low bits, truncates to a byte and keeps only the four
            // flag bits.
            return (SelectionFlags)(((byte)(selectionFlags>>(4*(byte)id)))&0x0F);
        }

        public bool Selected
        {
            get
            {
                // True when any flag is set under any id.
                return selectionFlags!=0;
            }
        }

        #endregion
    }
}
