/*
 * Holds a destination's id, name and type; only Name raises a property-changed notification, so
 * bindings refresh when it is renamed.
 */
using ZaldeDex.Common;
using System;

namespace ZaldeDex.Sources.NetMike
{
    public class Destination : ANotifyPropertyChanged
    {
        string m_name = String.Empty;

        public Destination(decimal id, string name, DestinationType type)
        {
            Id = id;
            Name = name;
            Type = type;
        }

        public decimal Id { get; set; }

        public string Name
        {
            get { return m_name; }
            // Raises the notification even when the value is unchanged.
            set { m_name = value; OnPropertyChanged("Name"); }
        }

        public DestinationType Type { get; set; }
    }
}
