/*
 * Holds a destination's name, index and visibility as settable properties with defaults.
 */
using System;

namespace ZaldeDex.Zones
{
    public class DestinationConfiguration
    {
        public DestinationConfiguration()
        {
           Name = string.Empty;
           Index = 0;
           // New instances start visible, with an empty name and index zero.
           IsVisible = true;
        }

        public string Name { get; set; }
        public int Index { get; set; }
        public bool IsVisible { get; set; }
    }
}
