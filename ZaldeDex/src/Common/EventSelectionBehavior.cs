/*
 * Selection behavior for a Telerik ScheduleView that ignores the selection state and always
 * selects only the clicked item's appointment. An Occurrence yields its Appointment; anything else
 * is cast to IAppointment.
 */
using System.Collections.Generic;
using Telerik.Windows.Controls.ScheduleView;

namespace ZaldeDex.Common
{
    public class EventSelectionBehavior : AppointmentSelectionBehavior
    {
        protected override IEnumerable<IOccurrence> GetSelectedAppointments(AppointmentSelectionState state, IOccurrence target)
        {
            yield return this.GetAppointment(target);
        }


        public new IAppointment GetAppointment(IOccurrence occurrence)
        {
            if (occurrence is Occurrence)
            {
                return ((Occurrence)occurrence).Appointment;
            }

            return (IAppointment)occurrence;
        }
    }
}
