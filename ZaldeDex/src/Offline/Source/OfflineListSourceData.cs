using System.Collections.ObjectModel;
using Telerik.Windows.Controls.ScheduleView;

namespace ZaldeDex.Offline.Source
{
    /// <summary>
    /// DataContext of the offline (MicroSD) view: the offline actions (Events, the list), their
    /// schedules as calendar appointments (Appointments) and the read-only slots outside the month
    /// being edited (SpecialSlots).
    /// </summary>
    public class OfflineListSourceData
    {
        public OfflineListSourceData()
        {
            Events = new ObservableCollection<OfflineListEventItemSourceData>();
            Appointments = new ObservableCollection<IAppointment>();
            SpecialSlots = new ObservableCollection<Slot>();
        }

        public ObservableCollection<OfflineListEventItemSourceData> Events { get; private set; }

        public ObservableCollection<IAppointment> Appointments { get; private set; }

        public ObservableCollection<Slot> SpecialSlots { get; private set; }
    }
}
