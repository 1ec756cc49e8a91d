// Namespaces the Speakers/Zones files import but take nothing from (libraries of other products of the
// maker that are not part of this tree); declared empty so the imports resolve.
namespace MapEditor { internal static class NamespaceMarker { } }
namespace NetSpkAdminDBWrapper { internal static class NamespaceMarker { } }
namespace ZaldeDex.HardSim.Simulators { internal static class NamespaceMarker { } }
namespace ZaldeDex.Settings { internal static class NamespaceMarker { } }
