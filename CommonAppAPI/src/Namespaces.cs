// Namespaces AppMain and AppMainWindow import without using a type of them; declared here so the
// imports resolve in this assembly.
namespace Wrapper.DialogBoxes { }
namespace Wrapper.Parameters { }
namespace Wrapper.Result { }
