using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace ZaldeDex
{
    /// <summary>
    /// Used by the WPF lists (sources list, destinations tree) so that a press on their scroll bar
    /// scrolls instead of starting drag and drop.
    /// </summary>
    public static class ScrollBarExtensions
    {
        /// <summary>
        /// True when the mouse is over a scroll bar inside the element.
        /// </summary>
        public static bool IsMouseOverScrollbar(this FrameworkElement element)
        {
            HitTestResult hit = VisualTreeHelper.HitTest(element, Mouse.GetPosition(element));
            DependencyObject node = hit != null ? hit.VisualHit : null;
            while (node != null && node != element)
            {
                if (node is ScrollBar)
                    return true;
                node = VisualTreeHelper.GetParent(node);
            }
            return false;
        }
    }
}
