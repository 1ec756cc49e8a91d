// Stand-in for Telerik's ScheduleView (RadScheduleView, appointments, occurrences, recurrence rules, special slots;
// the library cannot be had here). Written from the callers in ZaldeDex (Common/EventsCalendarControl,
// EventSelectionBehavior, Offline/CalendarEvent, Offline/Source/OfflineListSource, SchedulerWPF). RadScheduleView is a
// list of the appointments of its AppointmentsSource that fall into the month shown (VisibleRange), each listed with
// the dates it occurs on (its recurrence rule expanded); it edits/removes appointments of the source and reports
// selection, dialog requests and range changes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls.ScheduleView;

namespace Telerik.Windows.Controls.ScheduleView
{
	/// <summary>
	/// Expands recurring appointments into dated occurrences and lists the ones starting in the
	/// shown month in a ListBox. RecurrencePattern.OccursOn decides day by day whether a pattern
	/// fires, and Appointment.GetOccurrences walks each day of the range with it.
	/// RadScheduleView.Refill rebuilds the items from AppointmentsSource whenever the source, its
	/// collection or the month changes, reselecting occurrences of appointments that were selected
	/// before. Clicks go through AppointmentSelectionBehavior, so picking one occurrence selects
	/// every shown occurrence of its appointment, and AppointmentSelectionChanged reports
	/// appointments rather than occurrences. A double-click raises ShowDialog and, unless it is
	/// cancelled, starts an edit that Commit ends by refilling.
	/// </summary>
	[Flags]
	public enum RecurrenceDays
	{
		None = 0, Sunday = 1, Monday = 2, Tuesday = 4, Wednesday = 8, Thursday = 16, Friday = 32, Saturday = 64,
		WeekDays = Monday | Tuesday | Wednesday | Thursday | Friday, WeekendDays = Saturday | Sunday, EveryDay = WeekDays | WeekendDays
	}

	public enum RecurrenceFrequency { None, Daily, Weekly, Monthly, Yearly }

	public class RecurrencePattern
	{
		public RecurrenceFrequency Frequency { get; set; }
		public int Interval { get; set; } = 1;
		public RecurrenceDays DaysOfWeekMask { get; set; }
		/// <summary>Which of the month's DaysOfWeekMask days (1 = first, ..., negative = from the end); null = the start's day of month.</summary>
		public int? DayOrdinal { get; set; }

		static bool HasDay(RecurrenceDays mask, DayOfWeek day)
		{
			return (mask & (RecurrenceDays)(1 << (int)day)) != 0;
		}

		/// <summary>True when the pattern, started at start, occurs on the given day.</summary>
		public bool OccursOn(DateTime start, DateTime day)
		{
			day = day.Date;
			DateTime first = start.Date;
			if (day < first)
				return false;
			int interval = Math.Max(1, Interval);
			// A pattern never ends in this stub, so it fires on every matching day from the start
			// onward; Telerik's RecurrencePattern can also stop at RecursUntil or after
			// MaxOccurrences.
			switch (Frequency)
			{
				case RecurrenceFrequency.Daily:
					return (day - first).Days % interval == 0;
				case RecurrenceFrequency.Weekly:
				{
					RecurrenceDays mask = DaysOfWeekMask == RecurrenceDays.None ? (RecurrenceDays)(1 << (int)first.DayOfWeek) : DaysOfWeekMask;
					int weeks = ((day - first).Days + (int)first.DayOfWeek) / 7;
					return HasDay(mask, day.DayOfWeek) && weeks % interval == 0;
				}
				case RecurrenceFrequency.Monthly:
				{
					int months = (day.Year - first.Year) * 12 + day.Month - first.Month;
					if (months % interval != 0)
						return false;
					if (!DayOrdinal.HasValue || DaysOfWeekMask == RecurrenceDays.None)
						return day.Day == Math.Min(first.Day, DateTime.DaysInMonth(day.Year, day.Month));
					if (!HasDay(DaysOfWeekMask, day.DayOfWeek))
						return false;
					int ordinal = DayOrdinal.Value;
					if (ordinal > 0)
						return (day.Day - 1) / 7 + 1 == ordinal;
					return (DateTime.DaysInMonth(day.Year, day.Month) - day.Day) / 7 + 1 == -ordinal;
				}
				case RecurrenceFrequency.Yearly:
					return (day.Year - first.Year) % interval == 0 && day.Month == first.Month && day.Day == first.Day;
				default:
					return day == first;
			}
		}
	}

	public class RecurrenceRule
	{
		public RecurrenceRule(RecurrencePattern pattern)
		{
			Pattern = pattern;
		}
		public RecurrencePattern Pattern { get; private set; }
	}

	public interface IOccurrence
	{
		DateTime Start { get; set; }
		DateTime End { get; set; }
	}

	public interface IAppointment : IOccurrence
	{
		string Subject { get; set; }
		RecurrenceRule RecurrenceRule { get; set; }
	}

	public class Appointment : IAppointment, INotifyPropertyChanged
	{
		DateTime m_Start, m_End;
		string m_Subject;
		RecurrenceRule m_Rule;

		public DateTime Start { get { return m_Start; } set { m_Start = value; Changed("Start"); } }
		public DateTime End { get { return m_End; } set { m_End = value; Changed("End"); } }
		public string Subject { get { return m_Subject; } set { m_Subject = value; Changed("Subject"); } }
		public RecurrenceRule RecurrenceRule { get { return m_Rule; } set { m_Rule = value; Changed("RecurrenceRule"); } }

		public event PropertyChangedEventHandler PropertyChanged;

		void Changed(string name)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}

		/// <summary>The occurrences starting in [from, to): the start itself, or each day its rule falls on.</summary>
		public IEnumerable<Occurrence> GetOccurrences(DateTime from, DateTime to)
		{
			TimeSpan length = End - Start;
			if (RecurrenceRule == null || RecurrenceRule.Pattern == null)
			{
				if (Start >= from && Start < to)
					yield return new Occurrence(this, Start, End);
				yield break;
			}
			for (DateTime day = (from > Start ? from : Start).Date; day < to; day = day.AddDays(1))
			{
				if (RecurrenceRule.Pattern.OccursOn(Start, day))
				{
					DateTime s = day + Start.TimeOfDay;
					yield return new Occurrence(this, s, s + length);
				}
			}
		}

		public override string ToString()
		{
			return Subject ?? Start.ToString("g");
		}
	}

	/// <summary>One occurrence of a (recurring) appointment.</summary>
	public class Occurrence : IOccurrence
	{
		public Occurrence(IAppointment appointment, DateTime start, DateTime end)
		{
			Appointment = appointment;
			Start = start;
			End = end;
		}
		public IAppointment Appointment { get; private set; }
		public DateTime Start { get; set; }
		public DateTime End { get; set; }
	}

	/// <summary>A time range of the view; read-only slots cannot get new appointments.</summary>
	public class Slot
	{
		public DateTime Start { get; set; }
		public DateTime End { get; set; }
		public bool IsReadOnly { get; set; }
	}

	public class AppointmentSelectionState
	{
		public AppointmentSelectionState(IEnumerable<IOccurrence> current, bool extend)
		{
			CurrentSelection = current.ToList();
			Extend = extend;
		}
		public IList<IOccurrence> CurrentSelection { get; private set; }
		public bool Extend { get; private set; }
	}

	/// <summary>Decides which appointments a click selects.</summary>
	public class AppointmentSelectionBehavior
	{
		protected internal virtual IEnumerable<IOccurrence> GetSelectedAppointments(AppointmentSelectionState state, IOccurrence target)
		{
			if (state.Extend)
				foreach (IOccurrence o in state.CurrentSelection)
					if (o != target)
						yield return o;
			yield return GetAppointment(target);
		}

		public IAppointment GetAppointment(IOccurrence occurrence)
		{
			Occurrence o = occurrence as Occurrence;
			return o != null ? o.Appointment : occurrence as IAppointment;
		}
	}

	public struct DateSpan
	{
		public DateSpan(DateTime start, DateTime end) { Start = start; End = end; }
		public DateTime Start { get; private set; }
		public DateTime End { get; private set; }
	}
}

namespace Telerik.Windows.Controls
{
	public class ShowDialogEventArgs : EventArgs
	{
		public ShowDialogEventArgs(object appointment) { Appointment = appointment; }
		public object Appointment { get; private set; }
		public bool Cancel { get; set; }
	}

	/// <summary>
	/// This stub is a flat ListBox with one row per occurrence. Telerik's RadScheduleView instead
	/// draws a time grid through its day, week, month or timeline view definitions.
	/// </summary>
	public class RadScheduleView : ListBox
	{
		public static readonly DependencyProperty AppointmentsSourceProperty = DependencyProperty.Register("AppointmentsSource", typeof(IEnumerable),
			typeof(RadScheduleView), new PropertyMetadata(null, (d, e) => ((RadScheduleView)d).OnSourceChanged(e.OldValue, e.NewValue)));

		DateTime m_Month = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
		IAppointment m_Editing;
		bool m_Selecting;

		public RadScheduleView()
		{
			SelectionMode = SelectionMode.Extended;
			SelectionBehavior = new AppointmentSelectionBehavior();
			SelectionChanged += RadScheduleView_SelectionChanged;
			MouseDoubleClick += RadScheduleView_MouseDoubleClick;
			PreviewKeyDown += RadScheduleView_PreviewKeyDown;
		}

		public IEnumerable AppointmentsSource
		{
			get { return (IEnumerable)GetValue(AppointmentsSourceProperty); }
			set { SetValue(AppointmentsSourceProperty, value); }
		}

		public AppointmentSelectionBehavior SelectionBehavior { get; set; }

		/// <summary>The month shown (PageUp / PageDown change it).</summary>
		public DateSpan VisibleRange
		{
			// This is always the calendar month of m_Month, from its first day up to the first day
			// of the next month. In Telerik the range follows the active view definition and the
			// current date.
			get { return new DateSpan(m_Month, m_Month.AddMonths(1)); }
		}

		public object SelectedAppointment
		{
			get { Occurrence o = SelectedItem as Occurrence; return o != null ? o.Appointment : null; }
			set
			{
				Occurrence o = value == null ? null : Items.OfType<Occurrence>().FirstOrDefault(i => i.Appointment == value);
				SelectedItem = o;
			}
		}

		public event SelectionChangedEventHandler AppointmentSelectionChanged;
		public event EventHandler<ShowDialogEventArgs> ShowDialog;
		public event EventHandler VisibleRangeChanged;

		/// <summary>Starts editing an appointment of the source; false when it is not one.</summary>
		public bool BeginEdit(object appointment)
		{
			IAppointment a = appointment as IAppointment;
			if (a == null || !SourceItems().Contains(a))
				return false;
			m_Editing = a;
			return true;
		}

		/// <summary>Ends the edit started by BeginEdit and shows the appointment's new occurrences.</summary>
		public bool Commit()
		{
			if (m_Editing == null)
				return false;
			m_Editing = null;
			Refill();
			return true;
		}

		/// <summary>Removes the appointment from the source (when the source is a list).</summary>
		public bool Remove(object appointment)
		{
			IList list = AppointmentsSource as IList;
			if (list == null || appointment == null || !list.Contains(appointment) || list.IsReadOnly)
				return false;
			list.Remove(appointment);
			if (!(AppointmentsSource is System.Collections.Specialized.INotifyCollectionChanged))
				Refill();
			return true;
		}

		List<IAppointment> SourceItems()
		{
			List<IAppointment> result = new List<IAppointment>();
			if (AppointmentsSource != null)
				foreach (object o in AppointmentsSource)
					if (o is IAppointment)
						result.Add((IAppointment)o);
			return result;
		}

		void OnSourceChanged(object oldValue, object newValue)
		{
			var oldNotify = oldValue as System.Collections.Specialized.INotifyCollectionChanged;
			if (oldNotify != null)
				oldNotify.CollectionChanged -= Source_CollectionChanged;
			var newNotify = newValue as System.Collections.Specialized.INotifyCollectionChanged;
			if (newNotify != null)
				newNotify.CollectionChanged += Source_CollectionChanged;
			Refill();
		}

		void Source_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			Refill();
		}

		void Refill()
		{
			List<IAppointment> selected = SelectedItems.OfType<Occurrence>().Select(o => o.Appointment).ToList();
			m_Selecting = true;
			Items.Clear();
			DateSpan range = VisibleRange;
			foreach (IAppointment a in SourceItems())
			{
				Appointment app = a as Appointment;
				IEnumerable<Occurrence> occurrences = app != null ? app.GetOccurrences(range.Start, range.End)
					: (a.Start >= range.Start && a.Start < range.End ? new[] { new Occurrence(a, a.Start, a.End) } : new Occurrence[0]);
				foreach (Occurrence o in occurrences.OrderBy(x => x.Start))
				{
					Items.Add(o);
					if (selected.Contains(a))
						SelectedItems.Add(o);
				}
			}
			m_Selecting = false;
		}

		void ShowMonth(DateTime month)
		{
			m_Month = new DateTime(month.Year, month.Month, 1);
			Refill();
			VisibleRangeChanged?.Invoke(this, EventArgs.Empty);
		}

		void RadScheduleView_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.PageUp || e.Key == Key.PageDown)
			{
				ShowMonth(m_Month.AddMonths(e.Key == Key.PageUp ? -1 : 1));
				e.Handled = true;
			}
		}

		void RadScheduleView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			Occurrence o = SelectedItem as Occurrence;
			if (o == null)
				return;
			ShowDialogEventArgs args = new ShowDialogEventArgs(o.Appointment);
			ShowDialog?.Invoke(this, args);
			if (!args.Cancel)
				BeginEdit(o.Appointment);
		}

		/// <summary>The selection behavior decides the appointments a click selects; the event reports appointments.</summary>
		void RadScheduleView_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (m_Selecting)
				return;
			Occurrence target = e.AddedItems.OfType<Occurrence>().FirstOrDefault();
			List<object> added = new List<object>();
			if (target != null && SelectionBehavior != null)
			{
				var state = new AppointmentSelectionState(SelectedItems.OfType<IOccurrence>().Where(o => o != target), Keyboard.Modifiers != ModifierKeys.None);
				List<IAppointment> chosen = SelectionBehavior.GetSelectedAppointments(state, target)
					.Select(o => SelectionBehavior.GetAppointment(o)).Where(a => a != null).Distinct().ToList();
				m_Selecting = true;
				SelectedItems.Clear();
				foreach (Occurrence o in Items.OfType<Occurrence>())
					if (chosen.Contains(o.Appointment))
						SelectedItems.Add(o);
				m_Selecting = false;
				added.AddRange(chosen);
			}
			List<object> removed = e.RemovedItems.OfType<Occurrence>().Select(o => (object)o.Appointment).Distinct().ToList();
			AppointmentSelectionChanged?.Invoke(this, new SelectionChangedEventArgs(e.RoutedEvent, removed, added));
		}
	}
}
