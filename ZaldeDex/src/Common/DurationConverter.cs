/*
 * One-way WPF converter. A decimal greater than -1 is formatted by NetSpkUtils.Main.GetTime, while
 * null, unset values, non-decimals and anything at -1 or below show "?". ConvertBack throws.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace ZaldeDex.Common
{
    public class DurationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null && value!=DependencyProperty.UnsetValue && value is decimal && (decimal)value>-1m)
                return NetSpkUtils.Main.GetTime((decimal)value);
            else
                return "?";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
