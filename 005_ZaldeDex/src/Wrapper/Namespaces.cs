// Namespace imported by the control panel's code but holding nothing it uses; an empty namespace of another
// assembly is not visible, so it is declared here.
namespace Wrapper.Print
{
}
