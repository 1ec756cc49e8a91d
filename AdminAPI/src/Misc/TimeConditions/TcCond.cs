/*
 * The constructor places every control at fixed coordinates through small helpers that create it,
 * set its text key and add it to the view. Init selects the interval row from CondId and Id of the
 * parent and passes every control to AssignTimeCondition in one positional order. Reordering or
 * swapping controls in that argument list changes which column each control edits.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;

namespace AdminAPI.Misc.TimeConditions
{
	/// <summary>
	/// Editor of the interval chosen in TcIntervals (DB_TIME_INTERVALS row Par(CondId),Par(Id)):
	/// week days, holiday/day range, month range, time of day, begin and end, negation. The
	/// controls are built here and bound by AssignTimeCondition.
	/// </summary>
	public class TcCond : DbBasicView
	{
		private CheckBox[] m_Days = new CheckBox[7];
		private CheckBox m_Begin, m_End, m_DayRange, m_Negative;
		private RadioButton m_OnHoliday, m_AllDays, m_RangeDays, m_AllMonths, m_MonthRange, m_WholeDay, m_InTime;
		private NumericUpDown m_DayFrom, m_DayTo, m_MonthFrom, m_MonthTo;
		private DateTimePicker m_TimeFrom, m_TimeTo, m_BeginDate, m_BeginTime, m_EndDate, m_EndTime;

		public TcCond()
		{
			SuspendLayout();
			// Sunday comes first, so m_Days[0] is Sunday in the call in Init.
			string[] days = { "TC_SUNDAY", "TC_MONDAY", "TC_TUESDAY", "TC_WEDNESDAY", "TC_THURSDAY", "TC_FRIDAY", "TC_SATURDAY" };
			for (int i = 0; i < 7; i++)
			{
				// Each day is 62 pixels to the right of the previous one: Sunday at x 12, Monday
				// at 74, Saturday at 384.
				m_Days[i] = Check(days[i], 12 + i * 62, 10);
			}
			// Radio buttons in the same container form one exclusive group. The three panels
			// therefore hold three independent choices: days, months and time.
			Panel days_panel = Group(40);
			m_AllDays = Radio(days_panel, "TC_ALL_DAYS", 0);
			m_OnHoliday = Radio(days_panel, "TC_ON_HOLIDAY", 100);
			m_RangeDays = Radio(days_panel, "TC_DAY_RANGE", 220);
			// The checkbox and the number boxes stay on the view itself, outside the panels, so
			// they do not join any radio group.
			m_DayRange = Check("TC_DAY_RANGE_USE", 12, 70);
			// The day range is 1 to 31 and the month range 1 to 12. A NumericUpDown rejects a
			// value outside its range, so the values AssignTimeCondition sets must stay within it.
			m_DayFrom = Number(1, 31, 180, 68);
			m_DayTo = Number(1, 31, 250, 68);
			Panel months_panel = Group(100);
			m_AllMonths = Radio(months_panel, "TC_ALL_MONTHS", 0);
			m_MonthRange = Radio(months_panel, "TC_MONTH_RANGE", 150);
			m_MonthFrom = Number(1, 12, 180, 128);
			m_MonthTo = Number(1, 12, 250, 128);
			Panel time_panel = Group(160);
			m_WholeDay = Radio(time_panel, "TC_WHOLE_DAY", 0);
			m_InTime = Radio(time_panel, "TC_IN_TIME", 150);
			m_TimeFrom = Picker(DateTimePickerFormat.Time, 12, 190);
			m_TimeTo = Picker(DateTimePickerFormat.Time, 150, 190);
			m_Begin = Check("TC_BEGIN", 12, 224);
			m_BeginDate = Picker(DateTimePickerFormat.Short, 150, 222);
			m_BeginTime = Picker(DateTimePickerFormat.Time, 280, 222);
			m_End = Check("TC_END", 12, 254);
			m_EndDate = Picker(DateTimePickerFormat.Short, 150, 252);
			m_EndTime = Picker(DateTimePickerFormat.Time, 280, 252);
			m_Negative = Check("TC_NEGATIVE", 12, 286);
			// The controls reach down to about y 306, so a view made smaller than that scrolls
			// instead of cutting them off.
			AutoScroll = true;
			Size = new Size(460, 320);
			ResumeLayout(false);
		}

		public override void Init()
		{
			// Both values come from the parent, and together they pick one interval of one
			// condition.
			AddProvidedParFromParent("CondId", "Id");
			int par = AddNeededPar("DB_TIME_INTERVALS", "Par(CondId),Par(Id)", "");
			AddAssign(new AssignTimeCondition(this, par,
				m_Days[0], m_Days[1], m_Days[2], m_Days[3], m_Days[4], m_Days[5], m_Days[6],
				m_Begin, m_End, m_DayRange,
				m_OnHoliday, m_AllDays, m_RangeDays, m_AllMonths, m_MonthRange, m_WholeDay, m_InTime,
				m_DayFrom, m_DayTo, m_MonthFrom, m_MonthTo,
				m_TimeFrom, m_TimeTo, m_BeginDate, m_BeginTime, m_EndDate, m_EndTime,
				m_Negative));
		}

		private CheckBox Check(string key, int x, int y)
		{
			CheckBox box = new CheckBox();
			// The Tag keeps the untranslated key, and the Text shows its translation.
			box.Tag = key;
			box.Text = National.GetText(key);
			box.Location = new Point(x, y);
			box.AutoSize = true;
			Controls.Add(box);
			return box;
		}

		/// <summary>Radio buttons of one choice share a panel, so each choice is exclusive on its own.</summary>
		private Panel Group(int y)
		{
			Panel panel = new Panel();
			panel.SetBounds(12, y, 430, 24);
			Controls.Add(panel);
			return panel;
		}

		private RadioButton Radio(Panel panel, string key, int x)
		{
			RadioButton radio = new RadioButton();
			radio.Tag = key;
			radio.Text = National.GetText(key);
			// The y of 2 is relative to the 24-pixel-high panel, not to the view.
			radio.Location = new Point(x, 2);
			radio.AutoSize = true;
			panel.Controls.Add(radio);
			return radio;
		}

		private NumericUpDown Number(int min, int max, int x, int y)
		{
			NumericUpDown number = new NumericUpDown();
			number.Minimum = min;
			number.Maximum = max;
			number.SetBounds(x, y, 60, 20);
			Controls.Add(number);
			return number;
		}

		private DateTimePicker Picker(DateTimePickerFormat format, int x, int y)
		{
			DateTimePicker picker = new DateTimePicker();
			picker.Format = format;
			// Time pickers use up-down spinners; date pickers keep the calendar drop-down.
			picker.ShowUpDown = format == DateTimePickerFormat.Time;
			picker.SetBounds(x, y, 120, 20);
			Controls.Add(picker);
			return picker;
		}
	}
}
