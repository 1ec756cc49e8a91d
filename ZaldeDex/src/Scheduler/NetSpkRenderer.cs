using System.Drawing;
using ZaldeDex.Common;

namespace ZaldeDex.Scheduler
{
    /// <summary>
    /// Colours of the scheduler's day view: the runs in the timeline's blue (SchedulerHelpers),
    /// the calendar's light grey days (as the month calendar marks them) and the orange focus colour.
    /// </summary>
    public class NetSpkRenderer : Calendar.AbstractRenderer
    {
        public override Color WorkingHourColor { get { return Color.FromArgb(236, 241, 242); } }
        public override Color FreeHourColor { get { return Color.FromArgb(231, 237, 239); } }
        public override Color SelectionColor { get { return Color.Orange; } }
        public override Color AppointmentColor { get { return SchedulerHelpers.controlBackColor; } }
        public override Color AppointmentBorderColor { get { return SchedulerHelpers.controlBorderColor; } }
        public override Color AppointmentTextColor { get { return Color.White; } }
    }
}
