/*
 * Adds a settable decimal Id to the Telerik ScheduleView Appointment type.
 */
using TracePrintGenerated;
using Wrapper;
using CommonUtils;
using ZaldeDex.Constants;
using ZaldeDex.Entities;
using Telerik.Windows.Controls.ScheduleView;
using Telerik.Windows.Controls;

namespace ZaldeDex.Offline
{
    public class CalendarEvent : Appointment
    {
        public decimal Id { get; set; }
    }
}
