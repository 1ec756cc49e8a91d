/*
 * Picks an application-level Style from a boolean: true gives "Group_style_01" and false gives
 * "Repro_button_Style1". The result is null if the resource is missing or is not a Style, and only
 * one-way binding is supported.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace ZaldeDex.Sessions
{
  public class DestinationStyleConverter : IValueConverter
  {
    #region Члены IValueConverter

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // The value must be a boxed bool; a null or other type makes this cast throw.
      string t = (bool)value ? "Group_style_01" : "Repro_button_Style1";
      return Application.Current.TryFindResource(t) as Style;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // Back-conversion is unsupported and throws if a binding tries it.
      throw new NotImplementedException();
    }

    #endregion
  }
}
