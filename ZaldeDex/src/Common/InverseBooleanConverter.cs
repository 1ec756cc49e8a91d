/*
 * Negates a bool in both directions. A null or non-bool value makes the cast throw, so the binding
 * must supply a bool.
 */
using System;
using System.Windows.Data;

namespace ZaldeDex.Common
{
    public class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return !(bool)value;
        }
    }
}
