// Mono-only run-time stand-in for WPF's PresentationCore: the base types that WinForms code names
// (an ElementHost's Child). No WPF element is drawn by it.
namespace System.Windows.Media
{
    public class Visual : DependencyObject
    {
    }
}

namespace System.Windows
{
    public class UIElement : Media.Visual
    {
    }
}
