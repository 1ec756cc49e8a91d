// Stand-in for Calendar.DayView (a third-party WinForms day view that cannot be had here).
// Written from its callers in ZaldeDex (Scheduler/SchedulerMain, SchedulerMonthCalender): one day in half-hour
// rows, the appointments handed in through ResolveAppointments, selection of a time range or of an appointment
// (SelectionChanged), and a replaceable renderer (AbstractRenderer) for the colours.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Calendar
{
	public enum SelectionType { None, DateRange, Appointment }

	public class Appointment
	{
		public DateTime StartDate { get; set; }
		public DateTime EndDate { get; set; }
		public string Title { get; set; }
		public bool Locked { get; set; }
		public object Tag { get; set; }
	}

	public class ResolveAppointmentsEventArgs : EventArgs
	{
		public ResolveAppointmentsEventArgs(DateTime start, DateTime end)
		{
			StartDate = start;
			EndDate = end;
		}
		public DateTime StartDate { get; private set; }
		public DateTime EndDate { get; private set; }
		public List<Appointment> Appointments { get; set; }
	}

	public delegate void ResolveAppointmentsEventHandler(object sender, ResolveAppointmentsEventArgs args);

	/// <summary>Colours of the day view; a program's renderer derives from it.</summary>
	public abstract class AbstractRenderer
	{
		public virtual Color HourLabelColor { get { return SystemColors.ControlText; } }
		public virtual Color WorkingHourColor { get { return Color.FromArgb(255, 255, 213); } }
		public virtual Color FreeHourColor { get { return Color.FromArgb(255, 244, 188); } }
		public virtual Color SelectionColor { get { return SystemColors.Highlight; } }
		public virtual Color AppointmentColor { get { return Color.White; } }
		public virtual Color AppointmentBorderColor { get { return SystemColors.WindowFrame; } }
		public virtual Color AppointmentTextColor { get { return SystemColors.ControlText; } }
	}

	/// <summary>The mouse tool of a DayView: a press on an appointment selects it, a drag on free rows selects a range.</summary>
	public class DrawTool
	{
		DateTime m_Anchor;
		bool m_Down;

		public DayView DayView { get; set; }

		internal void MouseDown(MouseEventArgs e)
		{
			Appointment ap = DayView.AppointmentAt(e.Location);
			if (ap != null)
			{
				DayView.SelectAppointment(ap);
				return;
			}
			m_Down = true;
			m_Anchor = DayView.TimeAt(e.Y);
			DayView.SelectRange(m_Anchor, m_Anchor.AddMinutes(30));
		}

		internal void MouseMove(MouseEventArgs e)
		{
			if (!m_Down)
				return;
			DateTime t = DayView.TimeAt(e.Y);
			if (t < m_Anchor)
				DayView.SelectRange(t, m_Anchor.AddMinutes(30));
			else
				DayView.SelectRange(m_Anchor, t.AddMinutes(30));
		}

		internal void MouseUp(MouseEventArgs e)
		{
			m_Down = false;
		}
	}

	public class DayView : Control
	{
		const int LabelWidth = 40;
		DateTime m_StartDate = DateTime.Today;
		int m_HalfHourHeight = 18;
		int m_StartHour = 8;
		List<Appointment> m_Appointments = new List<Appointment>();
		AbstractRenderer m_Renderer = new DefaultRenderer();

		class DefaultRenderer : AbstractRenderer { }

		public DayView()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer
				| ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
			ActiveTool = new DrawTool { DayView = this };
		}

		public DrawTool ActiveTool { get; set; }

		public AbstractRenderer Renderer
		{
			get { return m_Renderer; }
			set { m_Renderer = value ?? new DefaultRenderer(); Invalidate(); }
		}

		/// <summary>The day shown; setting it asks ResolveAppointments for that day's appointments.</summary>
		public DateTime StartDate
		{
			get { return m_StartDate; }
			set { m_StartDate = value.Date; Refresh(); }
		}

		public int HalfHourHeight
		{
			get { return m_HalfHourHeight; }
			set { m_HalfHourHeight = Math.Max(1, value); Invalidate(); }
		}

		/// <summary>The first hour shown at the top.</summary>
		public int StartHour
		{
			get { return m_StartHour; }
			set { m_StartHour = Math.Max(0, Math.Min(23, value)); Invalidate(); }
		}

		public int WorkingHourStart { get; set; } = 8;
		public int WorkingMinuteStart { get; set; }
		public int WorkingHourEnd { get; set; } = 18;
		public int WorkingMinuteEnd { get; set; }

		public DateTime SelectionStart { get; set; }
		public DateTime SelectionEnd { get; set; }
		public SelectionType Selection { get; private set; }
		public Appointment SelectedAppointment { get; private set; }

		public event EventHandler SelectionChanged;
		public event ResolveAppointmentsEventHandler ResolveAppointments;

		public override void Refresh()
		{
			// This stub shows and resolves only the one day of StartDate, from StartDate to the
			// next midnight. Calendar.DayView can show several days side by side through
			// DaysToShow and asks for the appointments of all of them.
			ResolveAppointmentsEventArgs args = new ResolveAppointmentsEventArgs(m_StartDate, m_StartDate.AddDays(1));
			ResolveAppointments?.Invoke(this, args);
			m_Appointments = args.Appointments ?? new List<Appointment>();
			if (SelectedAppointment != null && !m_Appointments.Contains(SelectedAppointment))
			{
				SelectedAppointment = null;
				Selection = SelectionType.None;
			}
			base.Refresh();
		}

		internal DateTime TimeAt(int y)
		{
			int halfHours = Math.Max(0, (y / m_HalfHourHeight) + m_StartHour * 2);
			return m_StartDate.AddMinutes(Math.Min(47, halfHours) * 30);
		}

		int YOf(DateTime t)
		{
			double minutes = (t - m_StartDate).TotalMinutes - m_StartHour * 60;
			return (int)(minutes / 30 * m_HalfHourHeight);
		}

		/// <summary>
		/// Each appointment gets its own column here, one per appointment of the day, so two
		/// appointments that do not overlap still sit side by side. Calendar.DayView shares columns
		/// only among appointments whose times overlap.
		/// </summary>
		Rectangle AppointmentRect(Appointment ap, int column, int columns)
		{
			DateTime start = ap.StartDate < m_StartDate ? m_StartDate : ap.StartDate;
			DateTime end = ap.EndDate > m_StartDate.AddDays(1) ? m_StartDate.AddDays(1) : ap.EndDate;
			int w = (Width - LabelWidth - 4) / Math.Max(1, columns);
			int top = YOf(start);
			return new Rectangle(LabelWidth + 2 + column * w, top, w - 2, Math.Max(m_HalfHourHeight, YOf(end) - top));
		}

		internal Appointment AppointmentAt(Point p)
		{
			for (int i = 0; i < m_Appointments.Count; i++)
				if (AppointmentRect(m_Appointments[i], i, m_Appointments.Count).Contains(p))
					return m_Appointments[i];
			return null;
		}

		internal void SelectAppointment(Appointment ap)
		{
			SelectedAppointment = ap;
			Selection = SelectionType.Appointment;
			SelectionStart = ap.StartDate;
			SelectionEnd = ap.EndDate;
			Invalidate();
			SelectionChanged?.Invoke(this, EventArgs.Empty);
		}

		internal void SelectRange(DateTime start, DateTime end)
		{
			SelectedAppointment = null;
			Selection = SelectionType.DateRange;
			SelectionStart = start;
			SelectionEnd = end;
			Invalidate();
			SelectionChanged?.Invoke(this, EventArgs.Empty);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Focus();
			ActiveTool?.MouseDown(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			ActiveTool?.MouseMove(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			ActiveTool?.MouseUp(e);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			// The stub has no scroll bar. Each wheel event moves StartHour by one hour whatever
			// the size of Delta, and StartHour clamps it to 0..23. Calendar.DayView scrolls its
			// vertical scroll bar instead.
			StartHour = StartHour - Math.Sign(e.Delta);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			DateTime workStart = m_StartDate.AddHours(WorkingHourStart).AddMinutes(WorkingMinuteStart);
			DateTime workEnd = m_StartDate.AddHours(WorkingHourEnd).AddMinutes(WorkingMinuteEnd);
			using (Brush work = new SolidBrush(m_Renderer.WorkingHourColor))
			using (Brush free = new SolidBrush(m_Renderer.FreeHourColor))
			using (Brush label = new SolidBrush(m_Renderer.HourLabelColor))
			using (Pen line = new Pen(Color.FromArgb(80, m_Renderer.HourLabelColor)))
			{
				for (int i = m_StartHour * 2; i < 48; i++)
				{
					DateTime t = m_StartDate.AddMinutes(i * 30);
					int y = YOf(t);
					if (y > Height)
						break;
					g.FillRectangle(t >= workStart && t < workEnd ? work : free, LabelWidth, y, Width - LabelWidth, m_HalfHourHeight);
					g.DrawLine(line, LabelWidth, y, Width, y);
					if (i % 2 == 0)
						g.DrawString(t.ToString("HH:mm"), Font, label, 2, y);
				}
			}

			if (Selection == SelectionType.DateRange)
				using (Brush sel = new SolidBrush(Color.FromArgb(100, m_Renderer.SelectionColor)))
					g.FillRectangle(sel, LabelWidth, YOf(SelectionStart), Width - LabelWidth, YOf(SelectionEnd) - YOf(SelectionStart));

			using (Brush back = new SolidBrush(m_Renderer.AppointmentColor))
			using (Brush text = new SolidBrush(m_Renderer.AppointmentTextColor))
			using (Pen border = new Pen(m_Renderer.AppointmentBorderColor))
			using (Pen selected = new Pen(m_Renderer.SelectionColor, 2))
			{
				for (int i = 0; i < m_Appointments.Count; i++)
				{
					Appointment ap = m_Appointments[i];
					Rectangle r = AppointmentRect(ap, i, m_Appointments.Count);
					g.FillRectangle(back, r);
					g.DrawRectangle(ap == SelectedAppointment ? selected : border, r);
					g.DrawString((ap.Locked ? "" : "* ") + ap.Title, Font, text, r);
				}
			}
		}
	}
}
