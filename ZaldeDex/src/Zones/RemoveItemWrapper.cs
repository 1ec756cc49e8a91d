/*
 * Pairs a displayable item with a HierarchicalItem parent; both can be changed only within the
 * assembly.
 */
namespace ZaldeDex.Zones
{
    internal class RemoveItemWrapper
    {
        public RemoveItemWrapper(IDisplayableItem item, HierarchicalItem parent)
        {
            Item = item;
            Parent = parent;
        }

        public IDisplayableItem Item { get; internal set; }
        public HierarchicalItem Parent { get; internal set; }
    }
}
