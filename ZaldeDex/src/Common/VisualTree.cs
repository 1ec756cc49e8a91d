/*
 * Returns the nearest element of type T at or above source in the visual tree, or null when none
 * exists.
 */
using System.Windows;
using System.Windows.Media;

namespace ZaldeDex.Common
{
    public static class VisualTree
    {
        public static T VisualUpwardSearch<T>(DependencyObject source) where T : class
        {
            while (source != null && !(source is T))
            {
                source = VisualTreeHelper.GetParent(source);
            }

            return source as T;
        }
    }
}
