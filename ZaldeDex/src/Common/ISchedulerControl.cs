/*
 * Members a scheduler control exposes to the SchedulerContainer it belongs to. These are its
 * section, slot, action name and repeat schedule, the TimeInterval it covers, forced location and
 * size, visibility and highlight. ZoomInvariant takes ISchedulerControlDirection flags.
 */
using System.Drawing;
using ZaldeDex.SchedulerWPF;

namespace ZaldeDex.Common
{
    /// <summary>
    /// pokud je jeden control casove vyssi nez druhy, lze je vykreslit pres sebe
    /// </summary>
    public interface ISchedulerControl
    {
        decimal SchedulerSectionId { get; set; }

        decimal Slot { get; set; }

        string ActionName { get; set; }

        ScheduleRepeatEnum Schedule { get; set; }

        string Name { get; set; }

        TimeInterval Interval { get; }

        SchedulerContainer Scheduler { get; set; }

        Point ForcedLocation { get; set; }

        Size ForcedSize { get; set; }

        bool Visible { get; set; }

        bool Highlite { get; set; }

        SchedulerControlGradientEnum HighliteType { get; set; }

        ISchedulerControlDirection ZoomInvariant { get; set; }
    }
}
