/*
 * Holds the zone tree state shared by ZonesManagerControl and its source: the Zones collection,
 * the MainZone and RootZone references, and the notifying SelectedZone.
 */
using System.Collections.ObjectModel;

using ZaldeDex.Common;
using ZaldeDex.Zones;

using CommonUtils;

using TracePrintGenerated;

namespace ZaldeDex.Zones
{
    public class ZonesManagerDataContext : ANotifyPropertyChanged
    {
        ZoneItem m_selectedZone;

        public ZonesManagerDataContext()
        {
            Zones = new ObservableCollection<ZoneItem>();
        }

        public ObservableCollection<ZoneItem> Zones { get; private set; }

        public ZoneItem MainZone { get; set; }

        public ZoneItem RootZone { get; set; }

        public ZoneItem SelectedZone
        {
            get
            {
                return m_selectedZone;
            }
            set
            {
                // Raises the change notification on every set, even when the same zone is assigned
                // again.
                m_selectedZone = value;
                OnPropertyChanged("SelectedZone");
            }
        }
    }
}
