/*
 * Names four orders in which the nodes of a binary tree can be visited.
 */
namespace ZaldeDex.Common
{
    public enum BinaryTreeTraversalType
    {
        PreOrder, PostOrder, InOrder, LevelOrder
    }
}
