/*
 * Converts between a schedule frequency and a boolean, so that each frequency option can bind to
 * one shared property. The converter parameter names the SchedType that the control stands for.
 */
using System;
using System.Windows.Data;
using Sched = ZaldeDex.Constants.SCHED_TASKS.Sched;

namespace ZaldeDex.Common
{
    public class EventFrequencyToBoolConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns true only when the value is not null and the parameter parses, ignoring
            // case, to the same SchedType. For example, value NONE with parameter "none" gives
            // true. Any other case, including a parameter that does not parse, gives false.
            if (value != null)
            {
                Sched.SchedType scheduleType;
                Sched.SchedType valueType = (Sched.SchedType)value;
                if (Enum.TryParse<Sched.SchedType>(parameter as string, true, out scheduleType))
                {
                    return valueType == scheduleType;
                }
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || parameter == null)
                return null;

            // Only a true value writes back. It parses the parameter as targetType, ignoring case.
            // A false value returns UnsetValue, so the bound property keeps its current value.
            if ((Boolean)value)
            {
                return Enum.Parse(targetType, parameter.ToString(), true);
            }

            return System.Windows.DependencyProperty.UnsetValue;
        }

        #endregion
    }
}
