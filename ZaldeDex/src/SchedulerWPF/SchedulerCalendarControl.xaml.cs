using System.Windows;
using System.Windows.Controls;

namespace ZaldeDex.SchedulerWPF
{
	/// <summary>
	/// Interaction logic for SchedulerCalendarControl.xaml
	/// </summary>

	public partial class SchedulerCalendarControl : UserControl
	{
		/// <summary>
		/// Hosts a Telerik RadScheduleView and has no logic beyond loading its XAML.
		/// </summary>
		public SchedulerCalendarControl()
		{
			this.InitializeComponent();
		}
	}
}
