/*
 * A bindable holder for one zone's name, volume, mute flag and selectability. Each setter raises
 * its own change notice on every set, even when the value is unchanged. Name is also written
 * through to the Group entity when one is attached, so name edits reach the row object.
 */
using System;
using ZaldeDex.Entities;
using ZaldeDex.Common;

namespace ZaldeDex.Zones
{
    public class ZonePropertiesDataContext : ANotifyPropertyChanged
    {
        public ELLELIX_SRVT_GROUPS_Entity Group { get; set; }

        public bool IsSelectable
        {
            get { return m_isSelectable; }
            set 
            { 
                m_isSelectable = value;
                OnPropertyChanged("IsSelectable");
            }
        }

        private string m_name = String.Empty;

        public string Name
        {
            get { return m_name; }
            set 
            { 
                m_name = value; 
                // With no Group attached, the name is kept only here.
                if (Group != null) Group.Name = m_name;
                OnPropertyChanged("Name");
            }
        }

        private decimal m_volume;

        /// <summary>
        /// Holds a percentage. The source converts it from the stored absolute value.
        /// </summary>
        public decimal Volume
        {
            get { return m_volume; }
            set 
            { 
                m_volume = value; 
                OnPropertyChanged("Volume");
            }
        }


        private bool m_muted;
        private bool m_isSelectable = true;

        public bool Muted
        {
            get { return m_muted; }
            set { m_muted = value; OnPropertyChanged("Muted"); }
        }
    }
}
