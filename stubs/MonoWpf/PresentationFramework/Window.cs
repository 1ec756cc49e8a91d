// Mono-only run-time stand-in for WPF's PresentationFramework: the element and window types that WinForms code
// names (the WPF views' base class, DbModalForm's list of WPF windows). No WPF window is shown by it.
namespace System.Windows
{
    public class FrameworkElement : UIElement
    {
    }

    public class Window : Controls.ContentControl
    {
    }
}

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
    }

    public class ContentControl : Control
    {
    }

    public class UserControl : ContentControl
    {
    }
}
