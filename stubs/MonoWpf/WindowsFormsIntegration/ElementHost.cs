// Mono-only run-time stand-in for WPF's WindowsFormsIntegration: the WinForms host of a WPF element, so that
// WinForms code that checks for it (DbBasicView) loads. It hosts nothing: WPF does not run under Mono.
namespace System.Windows.Forms.Integration
{
    public class ElementHost : Control
    {
        public UIElement Child { get; set; }
    }
}
