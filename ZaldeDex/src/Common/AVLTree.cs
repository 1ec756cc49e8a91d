/*
 * Keeps a BinarySearchTree height-balanced as an AVL tree. The insert and remove hooks walk from
 * the affected node up to the root, and BalanceNode checks each node on the way. When Balance
 * (left height minus right height) reaches 2 or -2, it applies a single or a double rotation. The
 * rotations relink the children and Parent, mark the touched heights stale and move Root when
 * needed.
 */
namespace ZaldeDex.Common
{
    public class AVLTree<TKey, TValue> : BinarySearchTree<TKey, TValue>
    {
        protected override void OnInsertNode(BinaryTreeNode<TKey, TValue> node)
        {
            // A freshly inserted node has no children and is already balanced, so the walk begins
            // at its parent.
            BalanceParents(node.Parent);
        }

        protected override void OnRemoveNode(BinaryTreeNode<TKey, TValue> node)
        {
            // Unlike insertion, the walk here starts at the given node itself.
            BalanceParents(node);
        }

        private void BalanceParents(BinaryTreeNode<TKey, TValue> actual)
        {
            while (actual != null)
            {
                BalanceNode(actual);
                // After a rotation, actual.Parent is the pivot that replaced it, so that pivot is
                // checked next before the walk continues upward.
                actual = actual.Parent;
            }
        }
        protected void rotateLeft(BinaryTreeNode<TKey, TValue> root)
        {
            if (root == null)
            {
                return;
            }

            BinaryTreeNode<TKey, TValue> pivot = root.right;
            if (pivot == null)
            {
                return;
            }

            BinaryTreeNode<TKey, TValue> parent = root.Parent;
            bool isLeft = false;
            if (parent != null)
            {
                isLeft = parent.left == root;
                parent.heightIsActual = false;
            }

            // The parent side and root status are read before relinking, because the relinking
            // below would destroy both.
            bool isRoot = Root == root;

            // Example: A with right child B, where B has left child C, becomes B with left child
            // A, and C moves to A's right; this keeps the key order A < C < B.
            root.right = pivot.left;

            pivot.left = root;
            root.heightIsActual = false;
            pivot.heightIsActual = false;
            root.Parent = pivot;
            pivot.Parent = parent;
            if (root.right != null)
            {
                root.right.Parent = root;
            }
            if (isRoot)
            {
                Root = pivot;
            }
            if (isLeft)
            {
                parent.left = pivot;
            }
            else
            {
                if (parent!=null)
                parent.right = pivot;
            }
        }

        protected void rotateRight(BinaryTreeNode<TKey, TValue> root)
        {
            if (root == null) 
            {
                return;
            }
            BinaryTreeNode<TKey, TValue> pivot = root.left;
            if (pivot == null)
            {
                return;
            }
            BinaryTreeNode<TKey, TValue> parent = root.Parent;
            bool isLeft = false;
            if (parent != null)
            {
                isLeft = parent.left == root;
                parent.heightIsActual = false;
            }
            bool isRoot = Root == root;

            root.left = pivot.right;

            pivot.right = root;
            root.heightIsActual = false;
            pivot.heightIsActual = false;
            root.Parent = pivot;
            pivot.Parent = parent;
            if (root.left != null)
            {
                root.left.Parent = root;
            }
            if (isRoot)
            {
                Root = pivot;
            }
            if (isLeft)
            {
                parent.left = pivot;
            }
            else
            {
                if(parent!=null)
                parent.right = pivot;
            }
        }

        private void BalanceNode(BinaryTreeNode<TKey, TValue> node)
        {
            // -2 means the right side is two levels taller. A right child with Balance -1 or 0
            // needs one left rotation, while a right child with Balance 1 is first rotated right.
            if (node.Balance == -2)
            {
                if (node.Right.Balance == -1 || node.Right.Balance == 0)
                {
                    rotateLeft(node);
                    return;
                }
                else if (node.Right.Balance == 1)
                {
                    rotateRight(node.Right);
                    rotateLeft(node);
                    return;
                }
            }
            else if (node.Balance == 2)
            {
                // This is the mirror case: a left child leaning right is rotated left before node
                // is rotated right. Any other balance leaves node unchanged.
                if (node.Left.Balance == -1)
                {
                    rotateLeft(node.Left);
                    rotateRight(node);
                    return;
                }
                else if (node.Left.Balance == 1 || node.Left.Balance == 0)
                {
                    rotateRight(node);
                    return;
                }
            }
        }

        public static int CountSubTree(BinaryTreeNode<TKey, TValue> root)
        {
            // Adds the children's stored counts plus one for root itself; root must be non-null.
            return (root.Left != null ? root.Left.count : 0) + (root.Right != null ? root.Right.count : 0) + 1;
        }
    }
}
