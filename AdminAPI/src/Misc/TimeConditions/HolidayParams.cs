/*
 * Shows the selected holiday's date in a calendar, with a check box for yearly validity, and
 * writes changes back to its DB_HOLIDAYS row. HolidayParams picks the row by the HolidayId that
 * HolidayList provides. AssignHoliday binds the calendar and the check box to the row's Time_Year,
 * Time_Month and Time_Day columns, where year 0 means every year. A 29 February date can't be
 * yearly, and while SetData fills the controls, m_Locked keeps the change handlers from writing
 * back.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Wrapper;
using CommonUtils;

namespace AdminAPI.Misc.TimeConditions
{
    [Description("Parametry svátku.")]
    public class HolidayParams : DbBasicView
    {
        /// <summary>
        /// Set by HolidayMain right after construction.
        /// </summary>
        public HolidayList m_HolidayList;
        private System.ComponentModel.IContainer components;
        private CheckBox checkBoxPeriodical;
        private NationalCalendar nationalCalendar1;

        public HolidayParams()
        {
            InitializeComponent();
        } // constructor

        public override void Init()
        {
            // Selects the holiday row by the HolidayId parameter that HolidayList publishes.
            int iTimePars = this.AddNeededPar("DB_HOLIDAYS", "Par(HolidayId)", "");
            this.AddAssign(new AssignHoliday(this, this.nationalCalendar1, this.checkBoxPeriodical, iTimePars));
        } // HolidayParams.Init

        private void nationalCalendar1_DateChanged(object sender, DateRangeEventArgs e)
        {
            // m_ListBox exists only after HolidayList.Init, so earlier date changes skip the
            // reload.
            if (this.m_HolidayList.m_ListBox != null)
                this.m_HolidayList.m_ListBox.SetData(null);
        } // nationalCalendar1_DateChanged

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        } // Dispose

        private void InitializeComponent()
        {
            this.checkBoxPeriodical = new CheckBox();
            this.nationalCalendar1 = new NationalCalendar();
            this.SuspendLayout();
            // 
            // checkBoxPeriodical
            // 
            this.checkBoxPeriodical.AutoSize = true;
            this.checkBoxPeriodical.Location = new Point(30, 176);
            this.checkBoxPeriodical.Name = "checkBoxPeriodical";
            this.checkBoxPeriodical.Size = new Size(107, 17);
            this.checkBoxPeriodical.TabIndex = 1;
            this.checkBoxPeriodical.Tag = "HOLIDAY_PERIODICAL";
            this.checkBoxPeriodical.Text = "Platí každoročně";
            this.checkBoxPeriodical.UseVisualStyleBackColor = true;
            // 
            // nationalCalendar1
            // 
            this.nationalCalendar1.BorderStyle = BorderStyle.FixedSingle;
            this.nationalCalendar1.DayTexts = new string[] { "HOLIDAY_MONDAY", "HOLIDAY_TUESDAY", "HOLIDAY_WEDNESDAY", "HOLIDAY_THURSDAY", "HOLIDAY_FRIDAY", "HOLIDAY_SATURDAY", "HOLIDAY_SUNDAY" };
            this.nationalCalendar1.IsNationalized = true;
            this.nationalCalendar1.Location = new Point(30, 15);
            this.nationalCalendar1.MaximumSize = new Size(192, 155);
            this.nationalCalendar1.MinimumSize = new Size(192, 155);
            this.nationalCalendar1.MonthTexts = new string[] { "HOLIDAY_JANUARY", "HOLIDAY_FEBRUARY", "HOLIDAY_MARCH", "HOLIDAY_APRIL", "HOLIDAY_MAY", "HOLIDAY_JUNE", "HOLIDAY_JULY", "HOLIDAY_AUGUST", "HOLIDAY_SEPTEMBER", "HOLIDAY_OCTOBER", "HOLIDAY_NOVEMBER", "HOLIDAY_DECEMBER" };
            this.nationalCalendar1.Name = "nationalCalendar1";
            this.nationalCalendar1.SelectedDate = new DateTime(2008, 10, 31, 0, 0, 0, 0);
            this.nationalCalendar1.Size = new Size(192, 155);
            this.nationalCalendar1.TabIndex = 2;
            this.nationalCalendar1.DateChanged += new DateRangeEventHandler(this.nationalCalendar1_DateChanged);
            // 
            // HolidayParams
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.nationalCalendar1);
            this.Controls.Add(this.checkBoxPeriodical);
            this.Name = "HolidayParams";
            this.ResumeLayout(false);
            this.PerformLayout();
        } // InitializeComponent
    } // HolidayParams

    /// <summary>
    /// Binds the calendar and the yearly check box to the date columns of parameter 0, in both
    /// directions.
    /// </summary>
    public class AssignHoliday : DbAssignCommon
    {
        private bool m_Locked = false;
        private NationalCalendar m_Calendar;
        private CheckBox m_Periodicity;

        public AssignHoliday(DbBasicView view, NationalCalendar calendar, CheckBox periodicity, int par) : base(view)
        {
            this.m_Calendar = calendar;
            this.m_Periodicity = periodicity;
            base.AddControl(this.m_Calendar);
            base.AddControl(this.m_Periodicity);
            base.AddPar(par, false, new DbAssignColumn("Time_Year", typeof(object)), new DbAssignColumn("Time_Month", typeof(object)), new DbAssignColumn("Time_Day", typeof(object)));
            this.m_Calendar.DateChanged += new DateRangeEventHandler(this.DateChanged);
            this.m_Periodicity.CheckedChanged += new EventHandler(this.PeriodicityChanged);
        } // AssignHoliday.ctor

        /// <summary>
        /// Shows the first row of the bound view. Year 0 is displayed in the current year with the
        /// box checked: (0, 12, 24) shows 24 December of this year, checked, while (2010, 5, 1)
        /// shows that date, unchecked.
        /// </summary>
        public override void SetData(SetDataEvent e)
        {
            DataView dv = this.GetPar(0);

            if (dv == null || dv.Count == 0) return;
            try
            {
                this.m_Locked = true;
                this.m_Calendar.SelectedDate = new DateTime(
                    (decimal)dv[0]["Time_Year"] != 0 ? (int)(decimal)dv[0]["Time_Year"] : DateTime.Now.Year,//Vyber rok
                    (int)((decimal)dv[0]["Time_Month"]),
                    (int)((decimal)dv[0]["Time_Day"]));
                // A 29 February date disables the yearly box.
                this.m_Periodicity.Enabled = !(this.m_Calendar.SelectedDate.Day == 29 && this.m_Calendar.SelectedDate.Month == 2);
                this.m_Periodicity.Checked = ((decimal)dv[0]["Time_Year"] == 0);
            }
            finally
            {
                this.m_Locked = false;
            }
        } // AssignHoliday.SetData

        private void DateChanged(object sender, DateRangeEventArgs e)
        {
            DataView dv = this.GetPar(0);

            // Ignored while SetData fills the controls or when no row is bound.
            if (this.m_Locked || dv == null || dv.Count == 0) return;
            // A yearly holiday keeps year 0, so only month and day change.
            if (!this.m_Periodicity.Checked)
                dv[0]["Time_Year"] = e.Start.Year;
            dv[0]["Time_Month"] = e.Start.Month;
            dv[0]["Time_Day"] = e.Start.Day;

            this.m_Periodicity.Enabled = !(e.Start.Day == 29 && e.Start.Month == 2);
            // Unchecking raises PeriodicityChanged, which stores the selected year, so a 29
            // February holiday always gets a concrete year.
            if (e.Start.Day == 29 && e.Start.Month == 2)
            {
                this.m_Periodicity.Checked = false;
            } // if
        } // AssignHoliday.DateChanged

        private void PeriodicityChanged(object sender, EventArgs e)
        {
            DataView dv = this.GetPar(0);

            if (this.m_Locked || dv == null || dv.Count == 0) return;
            // Checked stores 0; unchecked stores the calendar's year.
            dv[0]["Time_Year"] = this.m_Periodicity.Checked ? 0 : this.m_Calendar.SelectedDate.Year;
        }
    } // AssignHoliday
} // namespace
