/*
 * Wraps a RadScheduleView, suppressing its built-in appointment dialog. It re-raises the view's
 * appointment selection changes and visible range changes as this control's own events, with this
 * control as the sender. The inner view is also exposed to callers.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Telerik.Windows.Controls;
using CommonUtils;
using Telerik.Windows.Controls.ScheduleView;

namespace ZaldeDex.Common
{
    /// <summary>
    /// Interaction logic for EventsCalendarControl.xaml
    /// </summary>
    public partial class EventsCalendarControl : UserControl
    {
        /// <summary>
        /// Carries the original SelectionChangedEventArgs from the schedule view unchanged.
        /// </summary>
        public event SelectionChangedEventHandler EventSelectionChanged;
        /// <summary>
        /// Raised with the schedule view's own EventArgs whenever its visible range changes.
        /// </summary>
        public event EventHandler VisibleRangeChanged;

        public EventsCalendarControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gives callers direct access to the inner view, for example to set its appointments or
        /// its visible dates.
        /// </summary>
        public RadScheduleView ScheduleView
        {
            get
            {
                return scheduleView;
            }
        }

        private void scheduleView_ShowDialog(object sender, ShowDialogEventArgs e)
        {
            // Here we can prevent the default appointment dialog from opening.
            e.Cancel = true;
        }

        private void scheduleView_AppointmentSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the sender is changed when the event is re-raised. The event arguments pass
            // through as received.
            OnEventSelectionChanged(e);
        }

        private void scheduleView_VisibleRangeChanged(object sender, EventArgs e)
        {
            OnVisibleRangeChanged(e);
        }

        /// <summary>
        /// The null check skips the call when nobody has subscribed.
        /// </summary>
        protected void OnEventSelectionChanged(SelectionChangedEventArgs e)
        {
            if (this.EventSelectionChanged != null)
            {
                this.EventSelectionChanged(this, e);
            }
        }

        protected void OnVisibleRangeChanged(EventArgs e)
        {
            if (this.VisibleRangeChanged != null)
            {
                this.VisibleRangeChanged(this, e);
            }
        }
    }
}
