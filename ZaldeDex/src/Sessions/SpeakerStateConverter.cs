/*
 * Multi-binding converter that picks a status icon from four bound values: a selected flag, a
 * muted flag, a state string and an item type string. It returns the icon as a BitmapImage loaded
 * from the assembly's Resources folder, and each icon has a highlighted variant used when
 * selected.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace ZaldeDex.Sessions
{
    public class SpeakerStateConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // values[0] and values[1] are unboxed directly and throw if they are not bool; state
            // and type may be null.
            bool selected = (bool)values[0];
            bool muted = (bool)values[1];
            String state = values[2] as String;
            String sType = values[3] as String;
            String fileName = String.Empty;

            // Muted overrides type and state; for example, a muted, selected speaker always shows
            // 16_Group_black_hligh.
            if (muted)
            {
                fileName = selected == true ? "16_Group_black_hligh" : "16_Group_black";
            }
            else if (sType != null)
            {
                // Speaker states other than LOGGED, TRANSMITTING and IDLE leave the name empty, so
                // no icon is shown.
                if ("SPEAKER" == sType)
                    switch (state)
                    {
                        case "LOGGED":
                            fileName = selected == true ? "16_logged_hligh" : "16_logged";
                            break;
                        case "TRANSMITTING":
                            fileName = selected == true ? "16_transmitt_green_hligh" : "16_transmitt_green";
                            break;
                        case "IDLE":
                            fileName = selected == true ? "16_offline_hligh" : "16_offline";
                            break;
                        default:
                            break;
                    }
                else if ("COMMON_DST" == sType || "HTTP" == sType)
                {
                    switch (state)
                    {
                        case "TRANSMITTING":
                            fileName = selected == true ? "16_Dest_green_hligh" : "16_Dest_green";
                            break;
                        case "IDLE":
                            fileName = selected == true ? "16_Dest_grey_hligh" : "16_Dest_grey";
                            break;
                        default:
                            fileName = selected == true ? "16_Dest_grey_hligh" : "16_Dest_grey";
                            break;
                    }
                }
            }
            if (String.IsNullOrEmpty(fileName))
                return null;
            // Builds a component path into the ZaldeDex assembly's resources.
            fileName = String.Format("/ZaldeDex;component/Resources/{0}.png", fileName);
            return new BitmapImage(new Uri(fileName, UriKind.RelativeOrAbsolute)); 
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only: nothing is converted back.
            return (null);
        }
    }
}
