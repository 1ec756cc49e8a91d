/*
 * Converts the decimal volume to a logarithmic-scale value for a WPF binding and back through
 * AudioUtils, both directions passing 4096; an unset value yields 0.
 */
using System;
using System.Windows.Data;
using System.Windows;
using CommonUtils;
namespace ZaldeDex.Sources.NetMike
{
    public class NetMikeButtonVolumeLogaritmicConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Convert.ToInt32 rounds first, ties to even: 12.5 becomes 12, 12.6 becomes 13.
            return (value != DependencyProperty.UnsetValue) ? AudioUtils.LinearToLogaritmic(System.Convert.ToInt32((decimal)value), AudioUtils.N64, AudioUtils.lnDivider64, 4096) : 0;
        }

        public object ConvertBack(object value,Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (value != DependencyProperty.UnsetValue) ? System.Convert.ToDecimal(AudioUtils.LogaritmicToLinear(System.Convert.ToInt32((double)value), AudioUtils.N64, 4096)) : 0;
        }
    }
}
