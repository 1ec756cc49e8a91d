/*
 * Binds a time-condition editor form to one data row. The constructor receives the form's
 * checkboxes, radio buttons, spinners and date/time pickers, and registers 32 columns with the
 * base class through AddPar. SetData detaches all handlers, copies the first matching row into the
 * controls with range clamping, sets which controls are enabled, then reattaches the handlers and
 * enables the editor. After that, each handler turns a user change into name/value Pairs, and
 * SaveValue writes them into the same row, keeping from/to ranges ordered by pulling the opposite
 * bound along. Weekday checkboxes map to columns through m_FirstWeekDay, and a language change
 * recomputes that offset and reloads the row.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Wrapper;
using CommonUtils;

namespace AdminAPI.Misc.TimeConditions
{
    /// <summary>
    /// The condition itself lives in the row, not in this object: handlers write straight to the
    /// row and SetData reads it back. The object's own state is the control references, the
    /// parameter handle and the weekday offset.
    /// </summary>
    class AssignTimeCondition : DbAssignCommon 
    {
        #region private members

        /// <summary>
        /// Handle returned by AddPar; GetPar(m_Param) returns the DataView from which both SetData
        /// and SaveValue take the row.
        /// </summary>
        int m_Param;

        /// <summary>
        /// Weekday flag columns in a fixed order, index 0 for Sunday through 6 for Saturday. The
        /// checkboxes index into it as (m_FirstWeekDay + position) % 7, so the array order must
        /// stay as it is.
        /// </summary>
        private string[] m_TimeValidities = {
            "Time_Validity_ON_SUNDAY",
            "Time_Validity_ON_MONDAY",
            "Time_Validity_ON_TUESDAY",
            "Time_Validity_ON_WEDNESDAY",
            "Time_Validity_ON_THURSDAY",
            "Time_Validity_ON_FRIDAY",
            "Time_Validity_ON_SATURDAY"};

        /// <summary>
        /// cbWeekDay1..7 are positions on the form, not fixed days: position k edits
        /// m_TimeValidities[(m_FirstWeekDay + k - 1) % 7].
        /// </summary>
        private CheckBox cbWeekDay1;
        private CheckBox cbWeekDay2;
        private CheckBox cbWeekDay3;
        private CheckBox cbWeekDay4;
        private CheckBox cbWeekDay5;
        private CheckBox cbWeekDay6;
        private CheckBox cbWeekDay7;
        private CheckBox cbBegin;
        private CheckBox cbEnd;
        private CheckBox cbDayRange;
        private CheckBox cbNegative;
        /// <summary>
        /// Three radio groups: holiday / all days / weekday selection, all months / month range,
        /// and whole day / in time.
        /// </summary>
        private RadioButton rdOnHoliday;
        private RadioButton rdAllDays;
        private RadioButton rdDayRange;
        private RadioButton rdAllMonths;
        private RadioButton rdMonthRange;
        private RadioButton rdWholeDay;
        private RadioButton rdInTime;
        private NumericUpDown numDayFrom;
        private NumericUpDown numDayTo;
        private NumericUpDown numMonthFrom;
        private NumericUpDown numMonthTo;
        private DateTimePicker pickTimeFrom;
        private DateTimePicker pickTimeTo;
        private DateTimePicker pickBeginDate;
        private DateTimePicker pickBeginTime;
        private DateTimePicker pickEndDate;
        private DateTimePicker pickEndTime;
        /// <summary>
        /// Offset added to each checkbox position before the modulo. SetData and
        /// cbDay_CheckedChanged must use the same value, or a box would show one day's flag and
        /// write another's.
        /// </summary>
        private int m_FirstWeekDay;

        #endregion

        #region Constructor

        /// <summary>
        /// Stores the controls, registers the row's columns and tags the weekday boxes. It leaves
        /// events unhooked and Enabled false, so nothing is written until SetData has loaded a row.
        /// </summary>
        public AssignTimeCondition( 
            DbBasicView view,
            int par,
            CheckBox onSunday,
            CheckBox onMonday,
            CheckBox onTuesday,
            CheckBox onWednesday,
            CheckBox onThursday,
            CheckBox onFriday,
            CheckBox onSaturday,
            CheckBox begin,
            CheckBox end,
            CheckBox cdayRange,
            RadioButton onHoliday,
            RadioButton allDays,
            RadioButton rdayRange,
            RadioButton allMonths,
            RadioButton monthRange,
            RadioButton wholeDay,
            RadioButton inTime,
            NumericUpDown dayFrom,
            NumericUpDown dayTo,
            NumericUpDown monthFrom,
            NumericUpDown monthTo,
            DateTimePicker timeFrom,
            DateTimePicker timeTo,
            DateTimePicker beginDate,
            DateTimePicker beginTime,
            DateTimePicker endDate,
            DateTimePicker endTime,
            CheckBox negativeValidity
            ) : base(view)
        {
            // onSunday is stored as position 1, but the offset decides which column that box
            // edits; with an offset of 1 it edits the Monday flag.
            cbWeekDay2 = onMonday;
            cbWeekDay3 = onTuesday;
            cbWeekDay4 = onWednesday;
            cbWeekDay5 = onThursday;
            cbWeekDay6 = onFriday;
            cbWeekDay7 = onSaturday;
            cbWeekDay1 = onSunday;
            cbBegin = begin;
            cbEnd = end;
            cbDayRange = cdayRange;
            cbNegative = negativeValidity;
            rdOnHoliday = onHoliday;
            rdAllDays = allDays;
            rdDayRange = rdayRange;
            rdAllMonths = allMonths;
            rdMonthRange = monthRange;
            rdWholeDay = wholeDay;
            rdInTime = inTime;
            numDayFrom = dayFrom;
            numDayTo = dayTo;
            numMonthFrom = monthFrom;
            numMonthTo = monthTo;
            pickTimeFrom = timeFrom;
            pickTimeTo = timeTo;
            pickBeginDate = beginDate;
            pickBeginTime = beginTime;
            pickEndDate = endDate;
            pickEndTime = endTime;

            // Declares the 32 columns the row must carry: 14 boolean flags, 8 range bounds, and 5
            // parts each for begin and end. SetData casts the flags to bool and the ranges to
            // decimal directly, so a column of another type would throw there.
            m_Param = this.AddPar(par, true, new DbAssignColumn[] {
                new DbAssignColumn("Time_Validity_ON_SUNDAY", typeof(bool)),
                new DbAssignColumn("Time_Validity_ON_MONDAY", typeof(bool)),
                new DbAssignColumn("Time_Validity_ON_TUESDAY", typeof(bool)),
                new DbAssignColumn("Time_Validity_ON_WEDNESDAY", typeof(bool)),
                new DbAssignColumn("Time_Validity_ON_THURSDAY", typeof(bool)),
                new DbAssignColumn("Time_Validity_ON_FRIDAY", typeof(bool)),
                new DbAssignColumn("Time_Validity_ON_SATURDAY", typeof(bool)),
                new DbAssignColumn("Time_Validity_ON_HOLIDAY", typeof(bool)),
                new DbAssignColumn("Time_Validity_BEGIN", typeof(bool)),
                new DbAssignColumn("Time_Validity_END", typeof(bool)),
                new DbAssignColumn("Time_Validity_MONTH_RANGE", typeof(bool)),
                new DbAssignColumn("Time_Validity_DAY_RANGE", typeof(bool)),
                new DbAssignColumn("Time_Validity_TIME_RANGE", typeof(bool)),
                new DbAssignColumn("Time_Validity_NEGATIVE", typeof(bool)),

                new DbAssignColumn("Time_Range_MonthFrom", typeof(decimal)),
                new DbAssignColumn("Time_Range_MonthTo", typeof(decimal)),
                new DbAssignColumn("Time_Range_DayFrom", typeof(decimal)),
                new DbAssignColumn("Time_Range_DayTo", typeof(decimal)),
                new DbAssignColumn("Time_Range_HourFrom", typeof(decimal)),
                new DbAssignColumn("Time_Range_HourTo", typeof(decimal)),
                new DbAssignColumn("Time_Range_MinuteFrom", typeof(decimal)),
                new DbAssignColumn("Time_Range_MinuteTo", typeof(decimal)),

                new DbAssignColumn("Time_Begin_Year", typeof(decimal)),
                new DbAssignColumn("Time_Begin_Month", typeof(decimal)),
                new DbAssignColumn("Time_Begin_Day", typeof(decimal)),
                new DbAssignColumn("Time_Begin_Hour", typeof(decimal)),
                new DbAssignColumn("Time_Begin_Minute", typeof(decimal)),

                new DbAssignColumn("Time_End_Year", typeof(decimal)),
                new DbAssignColumn("Time_End_Month", typeof(decimal)),
                new DbAssignColumn("Time_End_Day", typeof(decimal)),
                new DbAssignColumn("Time_End_Hour", typeof(decimal)),
                new DbAssignColumn("Time_End_Minute", typeof(decimal))
            });

            // rdDays_CheckedChanged does nothing while Enabled is false; SetData sets it true only
            // after a row has been loaded.
            this.Enabled = false;

            // Each Tag gets TC_IN_WDAY_n with n = (offset + position) % 7. For example, offset 1
            // gives position 1 the suffix 1 and position 7 the suffix (1 + 6) % 7 = 0, the same
            // index used for its column.
            m_FirstWeekDay = TcIntervalHelper.GetFirstWeekDay();
            cbWeekDay1.Tag = string.Format("TC_IN_WDAY_{0}", m_FirstWeekDay % 7);
            cbWeekDay2.Tag = string.Format("TC_IN_WDAY_{0}", (m_FirstWeekDay + 1) % 7);
            cbWeekDay3.Tag = string.Format("TC_IN_WDAY_{0}", (m_FirstWeekDay + 2) % 7);
            cbWeekDay4.Tag = string.Format("TC_IN_WDAY_{0}", (m_FirstWeekDay + 3) % 7);
            cbWeekDay5.Tag = string.Format("TC_IN_WDAY_{0}", (m_FirstWeekDay + 4) % 7);
            cbWeekDay6.Tag = string.Format("TC_IN_WDAY_{0}", (m_FirstWeekDay + 5) % 7);
            cbWeekDay7.Tag = string.Format("TC_IN_WDAY_{0}", (m_FirstWeekDay + 6) % 7);

            // Subscribes to the static language event so the offset and the weekday labels are
            // refreshed whenever the language changes.
            National.OnLanguageChanged += new CommonUtils.National.LanguageChanged(National_OnLanguageChanged);
        }

        /// <summary>
        /// Recomputes the offset first, because SetData reads the weekday boxes through it.
        /// SetData(null) then reloads the row under the new mapping; any exception it throws is
        /// swallowed so the tags and texts below are still updated.
        /// </summary>
        private void National_OnLanguageChanged(string lang_id)
        {
            m_FirstWeekDay = TcIntervalHelper.GetFirstWeekDay();
            try
            {
                SetData(null);
            }
            catch
            {
                // není co dělat 
            }
            // The tags are rebuilt with the same formula as in the constructor, and each box is
            // then passed to National.SetTexts.
            cbWeekDay1.Tag = string.Format("TC_IN_WDAY_{0}", m_FirstWeekDay % 7);
            cbWeekDay2.Tag = string.Format("TC_IN_WDAY_{0}", (m_FirstWeekDay + 1) % 7);
            cbWeekDay3.Tag = string.Format("TC_IN_WDAY_{0}", (m_FirstWeekDay + 2) % 7);
            cbWeekDay4.Tag = string.Format("TC_IN_WDAY_{0}", (m_FirstWeekDay + 3) % 7);
            cbWeekDay5.Tag = string.Format("TC_IN_WDAY_{0}", (m_FirstWeekDay + 4) % 7);
            cbWeekDay6.Tag = string.Format("TC_IN_WDAY_{0}", (m_FirstWeekDay + 5) % 7);
            cbWeekDay7.Tag = string.Format("TC_IN_WDAY_{0}", (m_FirstWeekDay + 6) % 7);
            National.SetTexts(cbWeekDay1);
            National.SetTexts(cbWeekDay2);
            National.SetTexts(cbWeekDay3);
            National.SetTexts(cbWeekDay4);
            National.SetTexts(cbWeekDay5);
            National.SetTexts(cbWeekDay6);
            National.SetTexts(cbWeekDay7);
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Attaches every handler. Each call adds one more subscription, so calls must be paired
        /// with UnhookEvents. SetData calls this only after it has filled the controls.
        /// </summary>
        public void HookEvents()
        {
            numDayTo.ValueChanged += new EventHandler(numDay_ValueChanged);
            numDayFrom.ValueChanged += new EventHandler(numDay_ValueChanged);

            rdOnHoliday.CheckedChanged += new EventHandler(rdDays_CheckedChanged);
            rdAllDays.CheckedChanged += new EventHandler(rdDays_CheckedChanged);
            rdDayRange.CheckedChanged += new EventHandler(rdDays_CheckedChanged);

            cbDayRange.CheckedChanged += new EventHandler(cbDayRange_CheckedChanged);

            cbWeekDay1.CheckedChanged += new EventHandler(cbDay_CheckedChanged);
            cbWeekDay2.CheckedChanged += new EventHandler(cbDay_CheckedChanged);
            cbWeekDay3.CheckedChanged += new EventHandler(cbDay_CheckedChanged);
            cbWeekDay4.CheckedChanged += new EventHandler(cbDay_CheckedChanged);
            cbWeekDay5.CheckedChanged += new EventHandler(cbDay_CheckedChanged);
            cbWeekDay6.CheckedChanged += new EventHandler(cbDay_CheckedChanged);
            cbWeekDay7.CheckedChanged += new EventHandler(cbDay_CheckedChanged);

            rdMonthRange.CheckedChanged += new EventHandler(Months_CheckedChanged);
            rdAllMonths.CheckedChanged += new EventHandler(Months_CheckedChanged);

            numMonthFrom.ValueChanged += new EventHandler(numMonth_ValueChanged);
            numMonthTo.ValueChanged += new EventHandler(numMonth_ValueChanged);

            rdInTime.CheckedChanged += new EventHandler(Time_CheckedChanged);
            rdWholeDay.CheckedChanged += new EventHandler(Time_CheckedChanged);

            pickTimeFrom.ValueChanged += new EventHandler(pickTime_ValueChanged);
            pickTimeTo.ValueChanged += new EventHandler(pickTime_ValueChanged);

            cbBegin.CheckedChanged += new EventHandler(cbBeginEnd_CheckedChanged);
            cbEnd.CheckedChanged += new EventHandler(cbBeginEnd_CheckedChanged);

            pickBeginDate.ValueChanged += new EventHandler(pickBeginEnd_ValueChanged);
            pickBeginTime.ValueChanged += new EventHandler(pickBeginEnd_ValueChanged);
            pickEndDate.ValueChanged += new EventHandler(pickBeginEnd_ValueChanged);
            pickEndTime.ValueChanged += new EventHandler(pickBeginEnd_ValueChanged);

            cbNegative.CheckedChanged += new EventHandler(cbNegative_CheckedChanged);
        }

        /// <summary>
        /// Removing with a new delegate works because delegates to the same method on the same
        /// instance compare equal. SetData calls this first so its own control assignments cause no
        /// writes back into the row.
        /// </summary>
        public void UnhookEvents()
        {
            numDayTo.ValueChanged -= new EventHandler(numDay_ValueChanged);
            numDayFrom.ValueChanged -= new EventHandler(numDay_ValueChanged);

            rdOnHoliday.CheckedChanged -= new EventHandler(rdDays_CheckedChanged);
            rdAllDays.CheckedChanged -= new EventHandler(rdDays_CheckedChanged);
            rdDayRange.CheckedChanged -= new EventHandler(rdDays_CheckedChanged);

            cbDayRange.CheckedChanged -= new EventHandler(cbDayRange_CheckedChanged);

            cbWeekDay1.CheckedChanged -= new EventHandler(cbDay_CheckedChanged);
            cbWeekDay2.CheckedChanged -= new EventHandler(cbDay_CheckedChanged);
            cbWeekDay3.CheckedChanged -= new EventHandler(cbDay_CheckedChanged);
            cbWeekDay4.CheckedChanged -= new EventHandler(cbDay_CheckedChanged);
            cbWeekDay5.CheckedChanged -= new EventHandler(cbDay_CheckedChanged);
            cbWeekDay6.CheckedChanged -= new EventHandler(cbDay_CheckedChanged);
            cbWeekDay7.CheckedChanged -= new EventHandler(cbDay_CheckedChanged);

            rdMonthRange.CheckedChanged -= new EventHandler(Months_CheckedChanged);
            rdAllMonths.CheckedChanged -= new EventHandler(Months_CheckedChanged);

            numMonthFrom.ValueChanged -= new EventHandler(numMonth_ValueChanged);
            numMonthTo.ValueChanged -= new EventHandler(numMonth_ValueChanged);

            rdInTime.CheckedChanged -= new EventHandler(Time_CheckedChanged);
            rdWholeDay.CheckedChanged -= new EventHandler(Time_CheckedChanged);

            pickTimeFrom.ValueChanged -= new EventHandler(pickTime_ValueChanged);
            pickTimeTo.ValueChanged -= new EventHandler(pickTime_ValueChanged);

            cbBegin.CheckedChanged -= new EventHandler(cbBeginEnd_CheckedChanged);
            cbEnd.CheckedChanged -= new EventHandler(cbBeginEnd_CheckedChanged);

            pickBeginDate.ValueChanged -= new EventHandler(pickBeginEnd_ValueChanged);
            pickBeginTime.ValueChanged -= new EventHandler(pickBeginEnd_ValueChanged);
            pickEndDate.ValueChanged -= new EventHandler(pickBeginEnd_ValueChanged);
            pickEndTime.ValueChanged -= new EventHandler(pickBeginEnd_ValueChanged);

            cbNegative.CheckedChanged -= new EventHandler(cbNegative_CheckedChanged);
        }

        /// <summary>
        /// Runs for both radios. It writes TIME_RANGE as the In-time state and resets the stored
        /// range to 0:00–23:59 in either case. The pickers keep their shown values, so a later
        /// picker change stores its own value again.
        /// </summary>
        void Time_CheckedChanged(object sender, EventArgs e)
        {
            Pair[] pairs = new Pair[]{
                new Pair("Time_Validity_TIME_RANGE", rdInTime.Checked),
                new Pair("Time_Range_HourFrom", rdInTime.Checked ? 0 : 0),
                new Pair("Time_Range_HourTo", rdInTime.Checked ? 23 : 23),
                new Pair("Time_Range_MinuteFrom", rdInTime.Checked ? 0 : 0),
                new Pair("Time_Range_MinuteTo", rdInTime.Checked ? 59 : 59)
            };

            pickTimeFrom.Enabled = rdInTime.Checked;
            pickTimeTo.Enabled = rdInTime.Checked;

            SaveValue(pairs);	
        }

        /// <summary>
        /// Ignored unless In-time is selected. The row's bounds are kept ordered: if the changed
        /// bound crosses the other, both are stored as the changed value. Example: with To at
        /// 10:00, setting From to 12:30 stores From 12:30 and To 12:30; the To picker itself is not
        /// moved.
        /// </summary>
        void pickTime_ValueChanged(object sender, EventArgs e)
        {
            if (!rdInTime.Checked)
                return;

            Pair[] pairs = null;

            if (sender == pickTimeFrom)
            {
                // Only TimeOfDay is compared, because SetData gives the two pickers different date
                // parts.
                if (pickTimeFrom.Value.TimeOfDay <= pickTimeTo.Value.TimeOfDay)
                    pairs = new Pair[] {
                        new Pair("Time_Range_HourFrom", pickTimeFrom.Value.Hour),
                        new Pair("Time_Range_MinuteFrom", pickTimeFrom.Value.Minute)};
                else
                    pairs = new Pair[] {
                        new Pair("Time_Range_HourFrom", pickTimeFrom.Value.Hour),
                        new Pair("Time_Range_MinuteFrom", pickTimeFrom.Value.Minute),
                        new Pair("Time_Range_HourTo", pickTimeFrom.Value.Hour),
                        new Pair("Time_Range_MinuteTo", pickTimeFrom.Value.Minute)
                    };
            }

            if (sender == pickTimeTo)
            {
                if (pickTimeTo.Value.TimeOfDay >= pickTimeFrom.Value.TimeOfDay)
                    pairs = new Pair[] {
                        new Pair("Time_Range_HourTo", pickTimeTo.Value.Hour),
                        new Pair("Time_Range_MinuteTo", pickTimeTo.Value.Minute)
                    };
                else
                    pairs = new Pair[] {
                        new Pair("Time_Range_HourTo", pickTimeTo.Value.Hour),
                        new Pair("Time_Range_MinuteTo", pickTimeTo.Value.Minute),
                        new Pair("Time_Range_HourFrom", pickTimeTo.Value.Hour),
                        new Pair("Time_Range_MinuteFrom", pickTimeTo.Value.Minute)
                    };

            }

            // pairs stays null when the sender is neither picker, and then nothing is saved.
            if (pairs != null)
                SaveValue(pairs);
        }

        /// <summary>
        /// Writes MONTH_RANGE from the range radio and resets the bounds to 1–12 in either case.
        /// The spinners are enabled only when the range is chosen.
        /// </summary>
        void Months_CheckedChanged(object sender, EventArgs e)
        {
            Pair[] pairs = new Pair[] {
                new Pair("Time_Validity_MONTH_RANGE", rdMonthRange.Checked),
                new Pair("Time_Range_MonthFrom", rdMonthRange.Checked ? 1 : 1),
                new Pair("Time_Range_MonthTo", rdMonthRange.Checked ? 12 : 12)
            };

            numMonthFrom.Enabled = rdMonthRange.Checked;
            numMonthTo.Enabled = rdMonthRange.Checked;

            SaveValue(pairs);
        }

        /// <summary>
        /// Same ordering rule as the time pickers: with From 3 and To 5, raising From to 7 stores
        /// From 7 and To 7. Nothing is written unless the month range radio is selected.
        /// </summary>
        void numMonth_ValueChanged(object sender, EventArgs e)
        {
            if (!rdMonthRange.Checked)
                return;

            Pair[] pairs = null;

            if (sender == numMonthFrom)
            {
                if (numMonthFrom.Value <= numMonthTo.Value)
                    pairs = new Pair[] { new Pair("Time_Range_MonthFrom", numMonthFrom.Value) };
                else
                    pairs = new Pair[] {
                        new Pair("Time_Range_MonthFrom", numMonthFrom.Value),
                        new Pair("Time_Range_MonthTo", numMonthFrom.Value)
                    };
            }

            if (sender == numMonthTo)
            {
                if (numMonthTo.Value >= numMonthFrom.Value)
                    pairs = new Pair[] { new Pair("Time_Range_MonthTo", numMonthTo.Value) };
                else
                    pairs = new Pair[] {
                        new Pair("Time_Range_MonthTo", numMonthTo.Value),
                        new Pair("Time_Range_MonthFrom", numMonthTo.Value)
                    };
            }

            if (pairs != null)
                SaveValue(pairs);
        }

        /// <summary>
        /// Day-of-month version, gated by the day range checkbox instead of a radio. For example,
        /// lowering To to 4 while From is 10 stores To 4 and From 4.
        /// </summary>
        void numDay_ValueChanged(object sender, EventArgs e)
        {
            if (!cbDayRange.Checked)
                return;

            Pair[] pairs = null;

            if (sender == numDayFrom)
            {
                if (numDayFrom.Value <= numDayTo.Value)
                    pairs = new Pair[] { new Pair("Time_Range_DayFrom", numDayFrom.Value) };
                else
                    pairs = new Pair[] {
                        new Pair("Time_Range_DayFrom", numDayFrom.Value),
                        new Pair("Time_Range_DayTo", numDayFrom.Value)
                    };
            }

            if (sender == numDayTo)
            {
                if (numDayTo.Value >= numDayFrom.Value)
                    pairs = new Pair[] { new Pair("Time_Range_DayTo", numDayTo.Value) };
                else
                    pairs = new Pair[] {
                        new Pair("Time_Range_DayTo", numDayTo.Value),
                        new Pair("Time_Range_DayFrom", numDayTo.Value)
                    };
            }

            if (pairs != null)
                SaveValue(pairs);
        }

        /// <summary>
        /// Active only while the weekday radio is selected. Each box writes its own flag at the
        /// offset position; with offset 1, cbWeekDay7 writes index (1 + 6) % 7 = 0, the Sunday
        /// column.
        /// </summary>
        void cbDay_CheckedChanged(object sender, EventArgs e)
        {
            if (!rdDayRange.Checked)
                return;

            if (sender == cbWeekDay1)
                SaveValue(new Pair(m_TimeValidities[m_FirstWeekDay % 7], cbWeekDay1.Checked));
            if (sender == cbWeekDay2)
                SaveValue(new Pair(m_TimeValidities[(m_FirstWeekDay + 1) % 7], cbWeekDay2.Checked));
            if (sender == cbWeekDay3)
                SaveValue(new Pair(m_TimeValidities[(m_FirstWeekDay + 2) % 7], cbWeekDay3.Checked));
            if (sender == cbWeekDay4)
                SaveValue(new Pair(m_TimeValidities[(m_FirstWeekDay + 3) % 7], cbWeekDay4.Checked));
            if (sender == cbWeekDay5)
                SaveValue(new Pair(m_TimeValidities[(m_FirstWeekDay + 4) % 7], cbWeekDay5.Checked));
            if (sender == cbWeekDay6)
                SaveValue(new Pair(m_TimeValidities[(m_FirstWeekDay + 5) % 7], cbWeekDay6.Checked));
            if (sender == cbWeekDay7)
                SaveValue(new Pair(m_TimeValidities[(m_FirstWeekDay + 6) % 7], cbWeekDay7.Checked));
        }

        /// <summary>
        /// Stores the day range flag and resets the bounds to 1–31 in either case. The spinners'
        /// enabled state is not changed here.
        /// </summary>
        void cbDayRange_CheckedChanged(object sender, EventArgs e)
        {
            Pair[] pairs = new Pair[] {
                new Pair("Time_Validity_DAY_RANGE", cbDayRange.Checked),
                new Pair("Time_Range_DayFrom", cbDayRange.Checked ? 1 : 1),
                new Pair("Time_Range_DayTo", cbDayRange.Checked ? 31 : 31)
            };

            SaveValue(pairs);
        }

        /// <summary>
        /// Radios in one group raise CheckedChanged both for the one being cleared and for the one
        /// being set. Each call rewrites the whole group from the current states: holiday sets
        /// ON_HOLIDAY only, the weekday choice sets all seven day flags, and all days clears every
        /// flag. DAY_RANGE is cleared each time.
        /// </summary>
        void rdDays_CheckedChanged(object sender, EventArgs e)
        {
            // Skipped until SetData has enabled the editor.
            if (!this.Enabled)
                return;

            Pair[] pairs = new Pair[]{
                new Pair("Time_Validity_ON_HOLIDAY", rdOnHoliday.Checked),
                new Pair("Time_Validity_ON_SUNDAY", rdDayRange.Checked),
                new Pair("Time_Validity_ON_MONDAY", rdDayRange.Checked),
                new Pair("Time_Validity_ON_TUESDAY", rdDayRange.Checked),
                new Pair("Time_Validity_ON_WEDNESDAY", rdDayRange.Checked),
                new Pair("Time_Validity_ON_THURSDAY", rdDayRange.Checked),
                new Pair("Time_Validity_ON_FRIDAY", rdDayRange.Checked),
                new Pair("Time_Validity_ON_SATURDAY", rdDayRange.Checked),
                new Pair("Time_Validity_DAY_RANGE", false)
                };

            SaveValue(pairs);

            // A holiday condition has no month range or negation, so those controls are disabled.
            rdMonthRange.Enabled =
            rdAllMonths.Enabled =
            cbNegative.Enabled = 
            !rdOnHoliday.Checked;

            // When their states actually change, these assignments raise Months_CheckedChanged and
            // cbNegative_CheckedChanged, which store MONTH_RANGE false with bounds 1–12 and
            // NEGATIVE false.
            if (rdOnHoliday.Checked)
            {
                rdAllMonths.Checked = true;
                cbNegative.Checked = false;
            }
        }

        /// <summary>
        /// Combines each date picker with its time picker into one DateTime. An unchecked bound
        /// becomes the earliest DateTime or the last day of year 9999, so the ordering test for the
        /// other bound always passes. Changes to an unchecked bound's pickers are ignored.
        /// </summary>
        void pickBeginEnd_ValueChanged(object sender, EventArgs e)
        {
            Pair[] pairs = null;

            DateTime begin = cbBegin.Checked ? pickBeginDate.Value.Date.Add(pickBeginTime.Value.TimeOfDay) : new DateTime(0);
            DateTime end = cbEnd.Checked ? pickEndDate.Value.Date.Add(pickEndTime.Value.TimeOfDay) : new DateTime(9999, 12, 31);

            // A begin later than end pulls the end pickers up to the begin, and both bounds are
            // written. For example, with end at 08:00, moving begin to 10:00 on the same day
            // stores 10:00 for both.
            if (sender == pickBeginDate || sender == pickBeginTime)
                if (!cbBegin.Checked)
                    return;
                else
                    if (begin <= end)
                        pairs = new Pair[] { 
                            new Pair("Time_Begin_Year", begin.Year),
                            new Pair("Time_Begin_Month", begin.Month),
                            new Pair("Time_Begin_Day", begin.Day),
                            new Pair("Time_Begin_Hour", begin.Hour),
                            new Pair("Time_Begin_Minute", begin.Minute)
                        };
                    else
                    {
                        // The end pickers' handler is detached while they are assigned, so no
                        // nested call runs with a partly updated end.
                        pickEndDate.ValueChanged -= new EventHandler(pickBeginEnd_ValueChanged);
                        pickEndTime.ValueChanged -= new EventHandler(pickBeginEnd_ValueChanged);
                        pickEndTime.Value = pickEndDate.Value = pickBeginDate.Value.Date.Add(pickBeginTime.Value.TimeOfDay);
                        pickEndDate.ValueChanged += new EventHandler(pickBeginEnd_ValueChanged);
                        pickEndTime.ValueChanged += new EventHandler(pickBeginEnd_ValueChanged);
                        // end is re-read from the date picker, which now holds the combined begin
                        // value, so the stored End columns equal the begin just set.
                        end = pickEndDate.Value;

                        pairs = new Pair[] {
                            new Pair("Time_Begin_Year", begin.Year),
                            new Pair("Time_Begin_Month", begin.Month),
                            new Pair("Time_Begin_Day", begin.Day),
                            new Pair("Time_Begin_Hour", begin.Hour),
                            new Pair("Time_Begin_Minute", begin.Minute),

                            new Pair("Time_End_Year", end.Year),
                            new Pair("Time_End_Month", end.Month),
                            new Pair("Time_End_Day", end.Day),
                            new Pair("Time_End_Hour", end.Hour),
                            new Pair("Time_End_Minute", end.Minute)
                        };
                    }

            // The end pickers follow the same pattern in reverse: an end earlier than begin drags
            // the begin pickers back to it.
            if (sender == pickEndDate || sender == pickEndTime)
                if (!cbEnd.Checked)
                    return;
                else
                    if (end >= begin)
                        pairs = new Pair[] { 
                            new Pair("Time_End_Year", end.Year),
                            new Pair("Time_End_Month", end.Month),
                            new Pair("Time_End_Day", end.Day),
                            new Pair("Time_End_Hour", end.Hour),
                            new Pair("Time_End_Minute", end.Minute)
                        };
                    else
                    {
                        // The begin pickers are detached during this assignment for the same
                        // reason the end pickers are detached in the begin branch.
                        pickBeginDate.ValueChanged -= new EventHandler(pickBeginEnd_ValueChanged);
                        pickBeginTime.ValueChanged -= new EventHandler(pickBeginEnd_ValueChanged);
                        pickBeginTime.Value = pickBeginDate.Value = pickEndDate.Value.Date.Add(pickEndTime.Value.TimeOfDay);
                        pickBeginDate.ValueChanged += new EventHandler(pickBeginEnd_ValueChanged);
                        pickBeginTime.ValueChanged += new EventHandler(pickBeginEnd_ValueChanged);
                        // begin now holds the combined end value, so both groups store the same
                        // moment.
                        begin = pickBeginDate.Value;

                        pairs = new Pair[] {
                            new Pair("Time_End_Year", end.Year),
                            new Pair("Time_End_Month", end.Month),
                            new Pair("Time_End_Day", end.Day),
                            new Pair("Time_End_Hour", end.Hour),
                            new Pair("Time_End_Minute", end.Minute),

                            new Pair("Time_Begin_Year", begin.Year),
                            new Pair("Time_Begin_Month", begin.Month),
                            new Pair("Time_Begin_Day", begin.Day),
                            new Pair("Time_Begin_Hour", begin.Hour),
                            new Pair("Time_Begin_Minute", begin.Minute)
                        };
                    }

            if (pairs != null)
                SaveValue(pairs);
        }

        /// <summary>
        /// Stores the bound's flag together with a starting value. Checking Begin stores the end
        /// picker's date at 00:00; checking End stores the begin picker's date at 23:59, built by
        /// adding 23 hours and 59 minutes to midnight. Unchecking stores today's date with 00:00 or
        /// 23:59. The pickers' enabled state is not changed here.
        /// </summary>
        void cbBeginEnd_CheckedChanged(object sender, EventArgs e)
        {
            Pair[] pairs = null;
            DateTime date;

            if (sender == cbBegin)
            {
                date = pickEndDate.Value.Date;

                pairs = new Pair[] {
                    new Pair("Time_Validity_BEGIN", cbBegin.Checked),

                    new Pair("Time_Begin_Year", (cbBegin.Checked ? date.Year : DateTime.Now.Year)),
                    new Pair("Time_Begin_Month", (cbBegin.Checked ? date.Month : DateTime.Now.Month)),
                    new Pair("Time_Begin_Day", (cbBegin.Checked ? date.Day : DateTime.Now.Day)),
                    new Pair("Time_Begin_Hour", (cbBegin.Checked ? date.Hour : 0)),
                    new Pair("Time_Begin_Minute", (cbBegin.Checked ? date.Minute : 0))
                };
            }

            if (sender == cbEnd)
            {
                date = pickBeginDate.Value.Date; date = date.AddHours(23); date = date.AddMinutes(59);

                pairs = new Pair[] {
                    new Pair("Time_Validity_END", cbEnd.Checked),

                    new Pair("Time_End_Year", (cbEnd.Checked ? date.Year : DateTime.Now.Year)),
                    new Pair("Time_End_Month", (cbEnd.Checked ? date.Month : DateTime.Now.Month)),
                    new Pair("Time_End_Day", (cbEnd.Checked ? date.Day : DateTime.Now.Day)),
                    new Pair("Time_End_Hour", (cbEnd.Checked ? date.Hour : 23)),
                    new Pair("Time_End_Minute", (cbEnd.Checked ? date.Minute : 59))
                };
            }

            if (pairs != null)
                SaveValue(pairs);
        }

        /// <summary>
        /// Writes only the NEGATIVE flag. rdDays_CheckedChanged disables and clears this box for
        /// holiday conditions.
        /// </summary>
        void cbNegative_CheckedChanged(object sender, EventArgs e)
        {
            Pair[] pairs = new Pair[] { new Pair("Time_Validity_NEGATIVE", cbNegative.Checked) };
            SaveValue(pairs);
        }
        #endregion

        #region IDbSetCommonData implementation

        /// <summary>
        /// Enables or disables the base view. This is separate from this object's Enabled flag,
        /// which gates rdDays_CheckedChanged.
        /// </summary>
        public override void SetEnabled(bool value)
        {
            this.GetView().Enabled = value;
        }

        /// <summary>
        /// Handlers are detached first so the control assignments below do not write back into the
        /// row. On every early return they stay detached and Enabled is false until a later call
        /// finds a row.
        /// </summary>
        public override void SetData(SetDataEvent e)
        {
            this.UnhookEvents();

            // A delete event disables the editor without reading the row.
            if ((e != null) && (e.m_Type == SetDataEventType.Delete))
            {
                this.Enabled = false;
                return;
            }

            DataView dwGetPars = this.GetPar(m_Param);
            if (dwGetPars == null || dwGetPars.Count < 1)
            {
                this.Enabled = false;
                return;
            }

            // Table.Select applies only the view's RowFilter string, and the first matching row is
            // shown. SaveValue picks its row the same way, so reads and writes use the same row.
            DataRow[] rows = dwGetPars.Table.Select(dwGetPars.RowFilter);
            if (rows.Length < 1)
            {
                this.Enabled = false;
                return;
            }

            // Each position reads the column at (offset + position) % 7, the same index
            // cbDay_CheckedChanged writes. A DBNull flag would make the bool cast throw.
            cbWeekDay1.Checked = (bool)rows[0][m_TimeValidities[m_FirstWeekDay % 7]];
            cbWeekDay2.Checked = (bool)rows[0][m_TimeValidities[(m_FirstWeekDay + 1) % 7]];
            cbWeekDay3.Checked = (bool)rows[0][m_TimeValidities[(m_FirstWeekDay + 2) % 7]];
            cbWeekDay4.Checked = (bool)rows[0][m_TimeValidities[(m_FirstWeekDay + 3) % 7]];
            cbWeekDay5.Checked = (bool)rows[0][m_TimeValidities[(m_FirstWeekDay + 4) % 7]];
            cbWeekDay6.Checked = (bool)rows[0][m_TimeValidities[(m_FirstWeekDay + 5) % 7]];
            cbWeekDay7.Checked = (bool)rows[0][m_TimeValidities[(m_FirstWeekDay + 6) % 7]];

            cbDayRange.Checked = (bool)rows[0]["Time_Validity_DAY_RANGE"];
            // Values below 1 mean an open range and are shown as the full span, day 1–31 and month
            // 1–12; for example, a stored DayTo of 0 shows as 31.
            numDayFrom.Value = (decimal)rows[0]["Time_Range_DayFrom"] < 1 ? 1 : (decimal)rows[0]["Time_Range_DayFrom"];
            numDayTo.Value = (decimal)rows[0]["Time_Range_DayTo"] < 1 ? 31 : (decimal)rows[0]["Time_Range_DayTo"];

            numMonthFrom.Value = (decimal)rows[0]["Time_Range_MonthFrom"] < 1 ? 1 : (decimal)rows[0]["Time_Range_MonthFrom"];
            numMonthTo.Value = (decimal)rows[0]["Time_Range_MonthTo"] < 1 ? 12 : (decimal)rows[0]["Time_Range_MonthTo"];

            // Negative hours or minutes are shown as 0. Only the time of day is compared later, so
            // the fixed date parts do not matter.
            pickTimeFrom.Value = new DateTime(DateTime.Today.Year, 1, 1,
                (decimal)rows[0]["Time_Range_HourFrom"] < 0 ? 0 : Convert.ToInt32(rows[0]["Time_Range_HourFrom"]),
                (decimal)rows[0]["Time_Range_MinuteFrom"] < 0 ? 0 : Convert.ToInt32(rows[0]["Time_Range_MinuteFrom"]), 0);

            pickTimeTo.Value = new DateTime(DateTime.Today.Year, 12, 31,
                (decimal)rows[0]["Time_Range_HourTo"] < 0 ? 0 : Convert.ToInt32(rows[0]["Time_Range_HourTo"]),
                (decimal)rows[0]["Time_Range_MinuteTo"] < 0 ? 0 : Convert.ToInt32(rows[0]["Time_Range_MinuteTo"]), 0);

            // new DateTime throws for out-of-range parts, such as a month of 0, and a picker
            // throws for a value outside its allowed range. The empty catch then leaves the begin
            // pickers as they were.
            DateTime t1;
            try
            {
                t1 = new DateTime(
                    Convert.ToInt32(rows[0]["Time_Begin_Year"]),
                    Convert.ToInt32(rows[0]["Time_Begin_Month"]),
                    Convert.ToInt32(rows[0]["Time_Begin_Day"]),
                    Convert.ToInt32(rows[0]["Time_Begin_Hour"]),
                    Convert.ToInt32(rows[0]["Time_Begin_Minute"]), 0);

                pickBeginDate.Value = t1;
                pickBeginTime.Value = t1;
            }
            catch { }

            DateTime t2;
            try
            {
                t2 = new DateTime(
                    Convert.ToInt32(rows[0]["Time_End_Year"]),
                    Convert.ToInt32(rows[0]["Time_End_Month"]),
                    Convert.ToInt32(rows[0]["Time_End_Day"]),
                    Convert.ToInt32(rows[0]["Time_End_Hour"]),
                    Convert.ToInt32(rows[0]["Time_End_Minute"]), 0);

                pickEndDate.Value = t2;
                pickEndTime.Value = t2;
            }
            catch { }

            // The negation box is filled before the holiday radio, whose state below decides
            // whether the box stays enabled.
            cbNegative.Checked = (bool)rows[0]["Time_Validity_NEGATIVE"];

            rdOnHoliday.Checked = (bool)rows[0]["Time_Validity_ON_HOLIDAY"];
            // The weekday radio counts as selected when any day flag or the day range flag is set;
            // all days covers the remaining case.
            rdDayRange.Checked =
                (bool)rows[0]["Time_Validity_ON_SUNDAY"] ||
                (bool)rows[0]["Time_Validity_ON_MONDAY"] ||
                (bool)rows[0]["Time_Validity_ON_TUESDAY"] ||
                (bool)rows[0]["Time_Validity_ON_WEDNESDAY"] ||
                (bool)rows[0]["Time_Validity_ON_THURSDAY"] ||
                (bool)rows[0]["Time_Validity_ON_FRIDAY"] ||
                (bool)rows[0]["Time_Validity_ON_SATURDAY"] ||
                (bool)rows[0]["Time_Validity_DAY_RANGE"];
            rdAllDays.Checked = !rdOnHoliday.Checked && !rdDayRange.Checked;

            // Enables or disables the weekday boxes together with the day range box and its
            // spinners; the next lines narrow the spinners to the day range checkbox.
            DayCheckBoxesEnable(rdDayRange.Checked);

            rdMonthRange.Enabled =
            rdAllMonths.Enabled =
            cbNegative.Enabled = 
            !rdOnHoliday.Checked;

            cbDayRange.Checked = (bool)rows[0]["Time_Validity_DAY_RANGE"];
            numDayFrom.Enabled = numDayTo.Enabled = cbDayRange.Checked;

            rdInTime.Checked = (bool)rows[0]["Time_Validity_TIME_RANGE"];
            rdWholeDay.Checked = !rdInTime.Checked;
            pickTimeFrom.Enabled = pickTimeTo.Enabled = rdInTime.Checked;

            rdMonthRange.Checked = (bool)rows[0]["Time_Validity_MONTH_RANGE"];
            rdAllMonths.Checked = !rdMonthRange.Checked;
            numMonthFrom.Enabled = numMonthTo.Enabled = rdMonthRange.Checked;

            cbBegin.Checked = (bool)rows[0]["Time_Validity_BEGIN"];
            cbEnd.Checked = (bool)rows[0]["Time_Validity_END"];
            pickBeginDate.Enabled = pickBeginTime.Enabled = cbBegin.Checked;
            pickEndDate.Enabled = pickEndTime.Enabled = cbEnd.Checked;

            // Handlers are reattached only after every control holds the row's values, and Enabled
            // is set last so rdDays_CheckedChanged can act from then on.
            this.HookEvents();

            if (!this.Enabled)
                this.Enabled = true;
        }

        #endregion

        #region Help functions

        /// <summary>
        /// Looks up the row the same way as SetData and does nothing if there is none. All pairs
        /// are written inside one BeginEdit/EndEdit, so the row commits them as a single edit. A
        /// name that is not a column of the row throws.
        /// </summary>
        private void SaveValue( params Pair[] values )
        {
            DataView dwGetPars = this.GetPar(m_Param);
            if (dwGetPars == null || dwGetPars.Count < 1)
                return;

            DataRow[] rows = dwGetPars.Table.Select(dwGetPars.RowFilter);
            if (rows.Length < 1)
                return;

            rows[0].BeginEdit();

            foreach (Pair p in values)
                rows[0][p.name] = p.value;

            rows[0].EndEdit();
        }

        /// <summary>
        /// A column name and the value to store; the value is held as object and assigned to the
        /// column as it is.
        /// </summary>
        class Pair
        {
            public string name;
            public Object value;

            public Pair(string name, Object value)
            {
                this.name = name;
                this.value = value;
            }
        }

        /// <summary>
        /// Sets one enabled state for the seven weekday boxes, the day range box and both day
        /// spinners.
        /// </summary>
        void DayCheckBoxesEnable(bool value)
        {
            cbWeekDay1.Enabled = cbWeekDay2.Enabled = cbWeekDay3.Enabled =
            cbWeekDay4.Enabled = cbWeekDay5.Enabled = cbWeekDay6.Enabled = 
            cbWeekDay7.Enabled = value;

            cbDayRange.Enabled = numDayFrom.Enabled = numDayTo.Enabled = value;
        }
        #endregion
    }
}
