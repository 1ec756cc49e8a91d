/*
 * Turns a bool binding into a brush: orange for true and dark grey (57, 57, 57) for false. The
 * binding is one-way only.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace ZaldeDex.Sessions.Pots
{
    public class PotSelectionConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A new brush is built on every call, and a value that is not a bool makes the cast
            // throw.
            return new SolidColorBrush((bool)value == true ? Colors.Orange : Color.FromRgb(57, 57, 57));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any two-way binding that writes back through this converter throws.
            throw new NotSupportedException();
        }

        #endregion
    }
}
