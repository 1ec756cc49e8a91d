/*
 * Holds the serializable layout settings for the sessions manager view. These are whether the
 * sources and destinations panels are hidden, each panel's width as a number plus a grid unit, a
 * scale index, and the destinations tree configuration.
 */
using System;
using System.Windows;
using CommonUtils;
using ZaldeDex.Speakers;

namespace ZaldeDex.Sessions.Manager
{
    [Serializable]
    public class SessionsManagerWPFCfg
    {      
        public SessionsManagerWPFCfg()
        {
            SourcesHidden = true;
            DestinationsHidden = true;

            // With GridUnitType.Auto, WPF ignores the numeric width, so the value 1 only matters
            // once the unit is changed to Pixel or Star.
            SourcesWidth = 1;
            SourcesWidthUnitType = GridUnitType.Auto;
            
            DestinationsWidth = 1;
            DestinationsWidthUnitType = GridUnitType.Auto;

            ScaleIndex = 1;
           
            DestinationsConfiguration = new SpeakersTreeConfiguration();
        }

        public bool SourcesHidden { get; set; }

        public bool DestinationsHidden { get; set; }

        public GridUnitType SourcesWidthUnitType { get; set; }

        public double SourcesWidth { get; set; }

        public GridUnitType DestinationsWidthUnitType { get; set; }

        public double DestinationsWidth { get; set; }

        public int ScaleIndex { get; set; }

        public SpeakersTreeConfiguration DestinationsConfiguration { get; set; }
    }
}
