// Control namespaces that parts of the tree import without using any type of them. A namespace
// exists in the assembly only with a type in it, hence the internal marker class in each.
namespace CommonUtils.DataGridViewTools { internal static class NamespaceMarker { } }
namespace CommonUtils.UI { internal static class NamespaceMarker { } }
