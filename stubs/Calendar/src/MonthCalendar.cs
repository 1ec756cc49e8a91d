// Stand-in for the Pabo.Calendar MonthCalendar (a third-party WinForms month calendar that cannot be had here).
// Written from its callers in ZaldeDex (Scheduler/SchedulerMonthCalender*): a month grid with marked dates
// (DateItem), single-day selection, the style objects the designer sets, and the DaySelected/MonthChanged events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;

namespace Pabo.Calendar
{
	public enum mcGradientMode { None, Horizontal, Vertical }
	public enum mcItemAlign { TopLeft, Center, BottomRight }
	public enum mcSelectionMode { None, One, Multiple }

	public class DateItem
	{
		public DateTime Date { get; set; }
		public string Text { get; set; }
		public Color BackColor1 { get; set; }
		public Color BackColor2 { get; set; }
		public mcGradientMode GradientMode { get; set; }
	}

	public class DaySelectedEventArgs : EventArgs
	{
		public DaySelectedEventArgs(DateTime date) { Date = date; }
		public DateTime Date { get; private set; }
	}

	public class MonthChangedEventArgs : EventArgs
	{
		public MonthChangedEventArgs(int month, int year) { Month = month; Year = year; }
		public int Month { get; private set; }
		public int Year { get; private set; }
	}

	public delegate void DaySelectedEventHandler(object sender, DaySelectedEventArgs e);
	public delegate void MonthChangedEventHandler(object sender, MonthChangedEventArgs e);

	public class SelectedDatesCollection : IEnumerable<DateTime>
	{
		internal readonly List<DateTime> m_Dates = new List<DateTime>();
		public int Count { get { return m_Dates.Count; } }
		public DateTime this[int index] { get { return m_Dates[index]; } }
		public IEnumerator<DateTime> GetEnumerator() { return m_Dates.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	/// <summary>The month shown; changing Month or Year repaints the calendar and raises MonthChanged.</summary>
	public class ActiveMonth
	{
		readonly MonthCalendar m_Owner;
		int m_Month = DateTime.Today.Month, m_Year = DateTime.Today.Year;
		internal ActiveMonth(MonthCalendar owner) { m_Owner = owner; }
		public int Month { get { return m_Month; } set { if (value >= 1 && value <= 12 && value != m_Month) { m_Month = value; m_Owner.OnActiveMonthChanged(); } } }
		public int Year { get { return m_Year; } set { if (value >= 1 && value <= 9998 && value != m_Year) { m_Year = value; m_Owner.OnActiveMonthChanged(); } } }
	}

	public class HeaderStyle
	{
		public mcGradientMode GradientMode { get; set; } = mcGradientMode.None;
		public Color BackColor1 { get; set; } = SystemColors.ActiveCaption;
		public Color BackColor2 { get; set; } = SystemColors.ActiveCaption;
		public Font Font { get; set; } = Control.DefaultFont;
		public Color TextColor { get; set; } = SystemColors.ActiveCaptionText;
	}

	public class TextStyle
	{
		public Font Font { get; set; } = Control.DefaultFont;
		public Color TextColor { get; set; } = SystemColors.ControlText;
	}

	public class DayColors
	{
		public Color Text { get; set; } = SystemColors.ControlText;
	}

	public class MonthColors
	{
		public DayColors Days { get; } = new DayColors();
		public DayColors Weekend { get; } = new DayColors();
	}

	public class MonthStyle
	{
		public MonthColors Colors { get; } = new MonthColors();
		public Image BackgroundImage { get; set; }
		public Font DateFont { get; set; } = Control.DefaultFont;
		public Font TextFont { get; set; } = Control.DefaultFont;
		public mcItemAlign TextAlign { get; set; } = mcItemAlign.Center;
	}

	public class MonthCalendar : Control
	{
		const int Rows = 6;
		readonly Dictionary<DateTime, DateItem> m_Items = new Dictionary<DateTime, DateItem>();
		readonly SelectedDatesCollection m_Selected = new SelectedDatesCollection();
		readonly ActiveMonth m_ActiveMonth;

		public MonthCalendar()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
			m_ActiveMonth = new ActiveMonth(this);
			MinDate = DateTime.MinValue;
			MaxDate = DateTime.MaxValue;
			SelectionMode = mcSelectionMode.One;
		}

		public ActiveMonth ActiveMonth { get { return m_ActiveMonth; } }
		public HeaderStyle Header { get; } = new HeaderStyle();
		public TextStyle Footer { get; } = new TextStyle();
		public TextStyle Weekdays { get; } = new TextStyle();
		/// <summary>
		/// This stub only stores Weeknumbers and draws no week-number column, unlike
		/// Pabo.Calendar's MonthCalendar, which can show one.
		/// </summary>
		public TextStyle Weeknumbers { get; } = new TextStyle();
		public MonthStyle Month { get; } = new MonthStyle();
		public CultureInfo Culture { get; set; } = CultureInfo.CurrentCulture;
		public ImageList ImageList { get; set; }
		public DateTime MinDate { get; set; }
		public DateTime MaxDate { get; set; }
		public mcSelectionMode SelectionMode { get; set; }
		public Color TodayColor { get; set; } = Color.Blue;
		public SelectedDatesCollection SelectedDates { get { return m_Selected; } }

		public event DaySelectedEventHandler DaySelected;
		public event MonthChangedEventHandler MonthChanged;

		public void AddDateInfo(DateItem item)
		{
			m_Items[item.Date.Date] = item;
			Invalidate();
		}

		public void ResetDateInfo()
		{
			m_Items.Clear();
			Invalidate();
		}

		/// <summary>Selects the day (within MinDate..MaxDate), shows its month and raises DaySelected.</summary>
		public void SelectDate(DateTime date)
		{
			date = date.Date;
			if (SelectionMode == mcSelectionMode.None || date < MinDate.Date || date > MaxDate.Date)
				return;
			if (SelectionMode == mcSelectionMode.One)
				m_Selected.m_Dates.Clear();
			if (!m_Selected.m_Dates.Contains(date))
				m_Selected.m_Dates.Add(date);
			ShowMonth(date.Month, date.Year);
			Invalidate();
			DaySelected?.Invoke(this, new DaySelectedEventArgs(date));
		}

		internal void OnActiveMonthChanged()
		{
			Invalidate();
			MonthChanged?.Invoke(this, new MonthChangedEventArgs(m_ActiveMonth.Month, m_ActiveMonth.Year));
		}

		void ShowMonth(int month, int year)
		{
			if (month == m_ActiveMonth.Month && year == m_ActiveMonth.Year)
				return;
			m_ActiveMonth.Year = year;
			m_ActiveMonth.Month = month;
		}

		int HeaderHeight { get { return Header.Font.Height + 8; } }
		int WeekdaysHeight { get { return Weekdays.Font.Height + 4; } }
		int FooterHeight { get { return Footer.Font.Height + 6; } }

		Rectangle GridRect
		{
			get
			{
				int top = HeaderHeight + WeekdaysHeight;
				return new Rectangle(0, top, Width, Math.Max(Rows, Height - top - FooterHeight));
			}
		}

		DateTime FirstShownDay
		{
			get
			{
				DateTime first = new DateTime(m_ActiveMonth.Year, m_ActiveMonth.Month, 1);
				int offset = ((int)first.DayOfWeek - (int)Culture.DateTimeFormat.FirstDayOfWeek + 7) % 7;
				return first.AddDays(-offset);
			}
		}

		Rectangle DayRect(int index)
		{
			Rectangle g = GridRect;
			int w = g.Width / 7, h = g.Height / Rows;
			return new Rectangle(g.Left + (index % 7) * w, g.Top + (index / 7) * h, w, h);
		}

		/// <summary>The header arrows change the month; a click on a day selects it.</summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Y < HeaderHeight)
			{
				DateTime shown = new DateTime(m_ActiveMonth.Year, m_ActiveMonth.Month, 1);
				if (e.X < 20)
					shown = shown.AddMonths(-1);
				else if (e.X > Width - 20)
					shown = shown.AddMonths(1);
				else
					return;
				ShowMonth(shown.Month, shown.Year);
				return;
			}
			for (int i = 0; i < Rows * 7; i++)
			{
				if (DayRect(i).Contains(e.Location))
				{
					SelectDate(FirstShownDay.AddDays(i));
					return;
				}
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			g.Clear(BackColor);
			if (Month.BackgroundImage != null)
				g.DrawImage(Month.BackgroundImage, GridRect);

			Rectangle header = new Rectangle(0, 0, Width, HeaderHeight);
			using (Brush b = Brush(header, Header.BackColor1, Header.BackColor2, Header.GradientMode))
				g.FillRectangle(b, header);
			DateTime shown = new DateTime(m_ActiveMonth.Year, m_ActiveMonth.Month, 1);
			using (StringFormat center = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
			using (Brush text = new SolidBrush(Header.TextColor))
			{
				g.DrawString(shown.ToString("MMMM yyyy", Culture), Header.Font, text, header, center);
				g.DrawString("<", Header.Font, text, new Rectangle(0, 0, 20, HeaderHeight), center);
				g.DrawString(">", Header.Font, text, new Rectangle(Width - 20, 0, 20, HeaderHeight), center);

				using (Brush wd = new SolidBrush(Weekdays.TextColor))
				{
					for (int i = 0; i < 7; i++)
					{
						Rectangle r = DayRect(i);
						DayOfWeek dow = (DayOfWeek)(((int)Culture.DateTimeFormat.FirstDayOfWeek + i) % 7);
						g.DrawString(Culture.DateTimeFormat.GetShortestDayName(dow), Weekdays.Font, wd,
							new Rectangle(r.Left, HeaderHeight, r.Width, WeekdaysHeight), center);
					}
				}

				StringFormat align = new StringFormat(center);
				if (Month.TextAlign == mcItemAlign.TopLeft) { align.Alignment = StringAlignment.Near; align.LineAlignment = StringAlignment.Near; }
				if (Month.TextAlign == mcItemAlign.BottomRight) { align.Alignment = StringAlignment.Far; align.LineAlignment = StringAlignment.Far; }
				DateTime day = FirstShownDay;
				for (int i = 0; i < Rows * 7; i++, day = day.AddDays(1))
				{
					Rectangle r = DayRect(i);
					DateItem item;
					if (m_Items.TryGetValue(day, out item))
					{
						using (Brush b = Brush(r, item.BackColor1, item.BackColor2, item.GradientMode))
							g.FillRectangle(b, r);
						if (!string.IsNullOrEmpty(item.Text))
							using (Brush t = new SolidBrush(Month.Colors.Days.Text))
								g.DrawString(item.Text, Month.TextFont, t, new Rectangle(r.Left, r.Top + r.Height / 2, r.Width, r.Height / 2), align);
					}
					if (m_Selected.m_Dates.Contains(day))
						using (Pen p = new Pen(SystemColors.Highlight, 2))
							g.DrawRectangle(p, Rectangle.Inflate(r, -1, -1));
					if (day == DateTime.Today)
						using (Pen p = new Pen(TodayColor))
							g.DrawRectangle(p, Rectangle.Inflate(r, -2, -2));
					bool weekend = day.DayOfWeek == DayOfWeek.Saturday || day.DayOfWeek == DayOfWeek.Sunday;
					Color c = day.Month != shown.Month ? SystemColors.GrayText : weekend ? Month.Colors.Weekend.Text : ForeColor;
					using (Brush t = new SolidBrush(c))
						g.DrawString(day.Day.ToString(Culture), Month.DateFont, t, new Rectangle(r.Left, r.Top, r.Width, r.Height / 2 + 4), center);
				}
				align.Dispose();

				using (Brush f = new SolidBrush(ForeColor))
					g.DrawString(DateTime.Today.ToString("d", Culture), Footer.Font, f,
						new Rectangle(0, Height - FooterHeight, Width, FooterHeight), center);
			}
		}

		static Brush Brush(Rectangle r, Color c1, Color c2, mcGradientMode mode)
		{
			if (mode == mcGradientMode.None || r.Width <= 0 || r.Height <= 0)
				return new SolidBrush(c1);
			return new LinearGradientBrush(r, c1, c2, mode == mcGradientMode.Vertical ? LinearGradientMode.Vertical : LinearGradientMode.Horizontal);
		}
	}
}
