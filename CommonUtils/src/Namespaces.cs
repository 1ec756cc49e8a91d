// Namespaces that parts of the tree import without using any type of them. A namespace exists
// in the assembly only with a type in it, hence the internal marker class in each.
namespace CommonUtils.HelpFileReader { internal static class NamespaceMarker { } }
namespace CommonUtils.WinFormsUtilsCS { internal static class NamespaceMarker { } }
namespace CommonUtils.VotingDocuments { internal static class NamespaceMarker { } }
namespace CommonUtils.General { internal static class NamespaceMarker { } }
namespace CommonUtils.GraphicsUtils { internal static class NamespaceMarker { } }
namespace CommonUtils.LogUtils { internal static class NamespaceMarker { } }
namespace CommonUtils.Trace { internal static class NamespaceMarker { } }
namespace CommonUtils.DataInterface { internal static class NamespaceMarker { } }
namespace CommonUtils.panel { internal static class NamespaceMarker { } }
namespace CommonUtils.Storage { internal static class NamespaceMarker { } }
namespace CommonUtils.Proxies { internal static class NamespaceMarker { } }
