/*
 * Two-way converter between an enum value and a bool. It gives true when the value equals the
 * member named by the string parameter; on write-back, true becomes that member.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace ZaldeDex.Common
{
    public class EnumBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string parameterString = parameter as string;
            if (parameterString == null)
                return DependencyProperty.UnsetValue;

            // Values not defined in their enum, such as combined flags, give UnsetValue. Value
            // must be non-null for GetType.
            if (Enum.IsDefined(value.GetType(), value) == false)
                return DependencyProperty.UnsetValue;

            // Example: parameter "Left" with a Direction value of Left yields true. A name absent
            // from the enum makes Enum.Parse throw.
            object parameterValue = Enum.Parse(value.GetType(), parameterString);

            return parameterValue.Equals(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string parameterString = parameter as string;
            if (parameterString == null)
                return DependencyProperty.UnsetValue;

            // Only a true value writes back; the result is then the member named by the
            // parameter.
            if (!true.Equals(value))
                return Binding.DoNothing;
            return Enum.Parse(targetType, parameterString);
        }
    }
}
