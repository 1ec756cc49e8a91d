/*
 * Walks the WPF logical tree depth-first from the given element. Each element with a string Tag
 * gets its text from that key and its tool tip from the key plus the hint suffix. The method then
 * recurses into every child that is a DependencyObject. Called on a window, it sets the texts of
 * everything below it in one pass.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace CommonUtils
{
    /// <summary>
    /// National.SetTexts for WPF: elements whose Tag holds a text key get the text as their
    /// content, header, text or title, and KEY + "_HINT" as their tool tip.
    /// </summary>
    public static class WpfNational
    {
        public static void SetTexts(DependencyObject element)
        {
            FrameworkElement fe = element as FrameworkElement;
            string key = fe != null ? fe.Tag as string : null;
            if (National.TextExists(key))
            {
                string text = National.GetText(key);
                // The order matters because Window and HeaderedContentControl derive from
                // ContentControl. Testing ContentControl first would put their text into Content
                // instead of Title or Header.
                if (element is Window)
                {
                    ((Window)element).Title = text;
                }
                else if (element is TextBlock)
                {
                    ((TextBlock)element).Text = text;
                }
                else if (element is HeaderedContentControl)
                {
                    ((HeaderedContentControl)element).Header = text;
                }
                else if (element is HeaderedItemsControl)
                {
                    ((HeaderedItemsControl)element).Header = text;
                }
                else if (element is ContentControl)
                {
                    ((ContentControl)element).Content = text;
                }
            }
            // This check is separate from the text check, so an element whose key has no text can
            // still get a tool tip.
            if (fe != null && National.TextExists(key + National.HintSuffix))
            {
                fe.ToolTip = National.GetText(key + National.HintSuffix);
            }
            // Children that are not DependencyObjects, such as plain strings used as content, are
            // skipped.
            foreach (object child in LogicalTreeHelper.GetChildren(element))
            {
                DependencyObject d = child as DependencyObject;
                if (d != null)
                {
                    SetTexts(d);
                }
            }
        }
    }
}
