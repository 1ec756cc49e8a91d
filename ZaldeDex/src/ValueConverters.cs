using System;
using System.Collections;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using CommonUtils;
using ZaldeDex.Common;
using ZaldeDex.Scheduler;

namespace ZaldeDex
{
    /// <summary>
    /// Stored volume (0..4096, linear) and the percentage shown on volume controls (0..100, on the
    /// same logarithmic curve as the volume pots). As a binding converter: stored value to
    /// percentage and back.
    /// </summary>
    public class VolumeConverter : IValueConverter
    {
        public const int MaximumVolume = 4096;

        public static int AbsoluteToPercentage(int absolute)
        {
            int log = AudioUtils.LinearToLogaritmic(absolute, AudioUtils.N64, AudioUtils.lnDivider64, MaximumVolume);
            return (int)Math.Round(log * 100.0 / MaximumVolume);
        }

        public static int PercentageToAbsolute(decimal percentage)
        {
            int log = (int)Math.Round(percentage * MaximumVolume / 100m);
            return AudioUtils.LogaritmicToLinear(log, AudioUtils.N64, MaximumVolume);
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value is DBNull || value == DependencyProperty.UnsetValue)
                return DependencyProperty.UnsetValue;
            return ValueConverting.To(AbsoluteToPercentage(System.Convert.ToInt32(value)), targetType);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue)
                return DependencyProperty.UnsetValue;
            return ValueConverting.To(PercentageToAbsolute(System.Convert.ToDecimal(value)), targetType);
        }
    }

    /// <summary>
    /// A number shown as a whole percentage text, "42 %".
    /// </summary>
    public class PercentageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue)
                return string.Empty;
            return string.Format(culture, "{0} %", Math.Round(System.Convert.ToDouble(value)));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string text = (value as string ?? string.Empty).Replace("%", string.Empty).Trim();
            double number;
            if (!double.TryParse(text, NumberStyles.Float, culture, out number))
                return DependencyProperty.UnsetValue;
            return ValueConverting.To(number, targetType);
        }
    }

    /// <summary>
    /// Stored milliseconds and the seconds shown to the user (1500 and 1.5).
    /// </summary>
    public class MilisecondsToSecondsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value is DBNull || value == DependencyProperty.UnsetValue)
                return DependencyProperty.UnsetValue;
            return ValueConverting.To(System.Convert.ToDecimal(value) / 1000m, targetType);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue)
                return DependencyProperty.UnsetValue;
            return ValueConverting.To(Math.Round(System.Convert.ToDecimal(value) * 1000m), targetType);
        }
    }

    /// <summary>
    /// Milliseconds shown as a time text: "m:ss", or "h:mm:ss" from one hour on.
    /// </summary>
    public class MillisecondsToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value is DBNull || value == DependencyProperty.UnsetValue)
                return string.Empty;
            TimeSpan time = TimeSpan.FromSeconds(Math.Round(System.Convert.ToDouble(value) / 1000.0));
            return time.TotalHours >= 1
                ? string.Format("{0}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds)
                : string.Format("{0}:{1:00}", time.Minutes, time.Seconds);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            TimeSpan time;
            if (!TimeSpanConverter.TryParse(value as string, out time))
                return DependencyProperty.UnsetValue;
            return ValueConverting.To(time.TotalMilliseconds, targetType);
        }
    }

    /// <summary>
    /// A time offset and its text "hh:mm:ss", whole seconds. Text that is no time leaves the source
    /// unchanged.
    /// </summary>
    public class TimeSpanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is TimeSpan))
                return string.Empty;
            return TimeSpan.FromSeconds(Math.Round(((TimeSpan)value).TotalSeconds)).ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            TimeSpan time;
            if (!TryParse(value as string, out time))
                return DependencyProperty.UnsetValue;
            return time;
        }

        /// <summary>
        /// Accepts "h:mm:ss", "m:ss" and "d.hh:mm:ss"; a bare number is seconds.
        /// </summary>
        public static bool TryParse(string text, out TimeSpan time)
        {
            time = TimeSpan.Zero;
            if (string.IsNullOrWhiteSpace(text))
                return false;
            text = text.Trim();
            double seconds;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
            {
                time = TimeSpan.FromSeconds(seconds);
                return seconds >= 0;
            }
            if (text.Split(':').Length == 2)
                text = "0:" + text;
            return TimeSpan.TryParse(text, CultureInfo.InvariantCulture, out time) && time >= TimeSpan.Zero;
        }
    }

    /// <summary>
    /// The activate/deactivate choice (CmdPar2, an ActivateSourcesEnum value) and its position in a
    /// list that shows the enum's members in value order.
    /// </summary>
    public class ActivateSourcesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value is DBNull || value == DependencyProperty.UnsetValue)
                return -1;
            int number = System.Convert.ToInt32(value);
            Array values = Enum.GetValues(typeof(ActivateSourcesEnum));
            for (int i = 0; i < values.Length; i++)
            {
                if ((int)values.GetValue(i) == number)
                    return i;
            }
            return -1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Array values = Enum.GetValues(typeof(ActivateSourcesEnum));
            int index = value == null ? -1 : System.Convert.ToInt32(value);
            if (index < 0 || index >= values.Length)
                return DependencyProperty.UnsetValue;
            return ValueConverting.To((int)values.GetValue(index), targetType);
        }
    }

    /// <summary>
    /// A value and its position in a list. The parameter is a Pair of two dictionaries: First maps
    /// a position to its value, Second a value to its position. A value not in the list has no
    /// position (-1).
    /// </summary>
    public abstract class ListPositionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            IDictionary positions = (IDictionary)((Pair)parameter).Second;
            object key = ValueConverting.ToKey(value, positions);
            return key != null && positions.Contains(key) ? positions[key] : -1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            IDictionary values = (IDictionary)((Pair)parameter).First;
            if (value == null || !values.Contains(System.Convert.ToInt32(value)))
                return DependencyProperty.UnsetValue;
            return ValueConverting.To(values[System.Convert.ToInt32(value)], targetType);
        }
    }

    /// <summary>The chosen play list file (CmdPar3) and its position in the file list.</summary>
    public class PlayFromFileConverter : ListPositionConverter
    {
    }

    /// <summary>The chosen source (SourceId) and its position in the source list.</summary>
    public class SourceIdConverter : ListPositionConverter
    {
    }

    /// <summary>The chosen command (a SessionCmd) and its position in the command list.</summary>
    public class ActionTypeConverter : ListPositionConverter
    {
    }

    internal static class ValueConverting
    {
        /// <summary>
        /// The value in the binding's target type when that is a number or text, else unchanged.
        /// </summary>
        public static object To(object value, Type targetType)
        {
            if (targetType == null || targetType == typeof(object) || targetType.IsInstanceOfType(value))
                return value;
            Type type = Nullable.GetUnderlyingType(targetType) ?? targetType;
            if (type.IsEnum)
                return Enum.ToObject(type, value);
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
                return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            return value;
        }

        /// <summary>
        /// The value as a key of the dictionary (its key type taken from the dictionary).
        /// </summary>
        public static object ToKey(object value, IDictionary dictionary)
        {
            if (value == null || value is DBNull || value == DependencyProperty.UnsetValue)
                return null;
            Type[] args = dictionary.GetType().GetGenericArguments();
            return args.Length == 2 ? To(value, args[0]) : value;
        }
    }

    public static class DbObjectExtensions
    {
        /// <summary>
        /// The value, or substituteNull when it is DBNull (as Common.Utils.GetValueFromDBObject).
        /// </summary>
        public static T GetValueFromDBObject<T>(this object obj, T substituteNull)
        {
            return (obj is DBNull) ? substituteNull : (T)obj;
        }
    }
}
