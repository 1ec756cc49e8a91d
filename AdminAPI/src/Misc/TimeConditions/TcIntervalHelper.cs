/*
 * Turns one time-interval row into a readable summary, which the list shows as item text and
 * TcIntervals shows as a tooltip. BuildHint composes it in a fixed order: the day part (holiday,
 * month range, day range, week days), then the time of day, then begin and end dates, and finally
 * adds the negative prefix or falls back to the always or never text when nothing was written.
 * ToString rebuilds the text on each call, so it follows the row's current values. All wording
 * comes from National.GetText keys, and each Append helper adds a separating space only when the
 * hint already has text. Week days are grouped into runs starting from a localized first day of
 * the week.
 */
using System;
using System.Data;
using CommonUtils;
using Wrapper;

namespace AdminAPI.Misc.TimeConditions
{
	public class TcIntervalHelper
	{
		/// <summary>
		/// Copy of the row's Id, refreshed by each BuildHint; the list matches items by it.
		/// </summary>
		decimal _Id;
		public decimal Id { get { return _Id; } }

		private string m_Hint = "";

		private DataRow m_Row;
		public TcIntervalHelper(DataRow row)
		{
			m_Row = row;
			BuildHint();
		}

		public void BuildHint()
		{
			// With no row, the earlier hint and Id are kept.
			if(m_Row == null)
				return;

			m_Hint = "";
			_Id = (decimal)m_Row["Id"];
			// Den --------------------------------------------------------------------------------------------------
			if ((bool)m_Row["Time_Validity_ON_HOLIDAY"])
			{
				// A holiday interval is described by the holiday word and an optional month range
				// only; day range and week days are not added in this branch.
				AppendHoliday(ref m_Hint);
				if ((bool)m_Row["Time_Validity_MONTH_RANGE"])
					AppendMonthRange(m_Row, ref m_Hint);
			}
			else
			{
				// A day range is shown after a month range when one is set; without a month range
				// it follows the each-month text, e.g. that text then 1-15.
				if ((bool)m_Row["Time_Validity_MONTH_RANGE"])
				{
					AppendMonthRange(m_Row, ref m_Hint);
					if ((bool)m_Row["Time_Validity_DAY_RANGE"])
						AppendDayRange(m_Row, ref m_Hint);
				}
				else if ((bool)m_Row["Time_Validity_DAY_RANGE"])
				{
					AppendEachMonth(ref m_Hint);
					AppendDayRange(m_Row, ref m_Hint);
				}
				else if (	(bool)m_Row["Time_Validity_MONTH_RANGE"] == false
					&&	(bool)m_Row["Time_Validity_DAY_RANGE"] == false
					&&	(bool)m_Row["Time_Validity_ON_SUNDAY"] == false
					&& (bool)m_Row["Time_Validity_ON_MONDAY"] == false
					&& (bool)m_Row["Time_Validity_ON_TUESDAY"] == false
					&& (bool)m_Row["Time_Validity_ON_WEDNESDAY"] == false
					&& (bool)m_Row["Time_Validity_ON_THURSDAY"] == false
					&& (bool)m_Row["Time_Validity_ON_FRIDAY"] == false
					&& (bool)m_Row["Time_Validity_ON_SATURDAY"] == false
					&& (bool)m_Row["Time_Validity_TIME_RANGE"])
					AppendEachDay(ref m_Hint);
				// Week days are appended in every non-holiday case; the each-day text above
				// appears only when a time range is set and no month, day or week-day restriction
				// is.
				AppendWeekDays(m_Row, ref m_Hint);
			}

			// Čas --------------------------------------------------------------------------------------------------
            if ((bool)m_Row["Time_Validity_TIME_RANGE"])
                AppendTimeRange(m_Row, ref m_Hint);

			// Datumové intervaly ----------------------------------------------------------------------------------
			if ((bool)m_Row["Time_Validity_BEGIN"] || (bool)m_Row["Time_Validity_END"])
			{
				// A date bound with nothing written before it gets the positive word first, unless
				// the row is negated, which gets its prefix at the end instead.
				if (m_Hint.Length == 0 && (bool)m_Row["Time_Validity_NEGATIVE"] == false)
					m_Hint += National.GetText("TC_POSITIVE");

				if(m_Hint.Length > 0)
					m_Hint += " ";
				
				if ((bool)m_Row["Time_Validity_BEGIN"])
				{
                    try
                    {
                        // Formatted with the f pattern (full date, short time) at second 0; an
                        // invalid date such as month 13 throws in the DateTime constructor, and
                        // then only the label is added.
                        m_Hint += string.Format(National.GetText("TC_BEGINS") + " {0:f}", (new DateTime((int)(decimal)m_Row["Time_Begin_Year"], (int)(decimal)m_Row["Time_Begin_Month"], (int)(decimal)m_Row["Time_Begin_Day"], (int)(decimal)m_Row["Time_Begin_Hour"], (int)(decimal)m_Row["Time_Begin_Minute"], 0)));
                    }
                    catch
                    {
                        m_Hint += National.GetText("TC_BEGINS");
                    }
					if ((bool)m_Row["Time_Validity_END"])
						m_Hint += " ";
				}

				if ((bool)m_Row["Time_Validity_END"])
                {
                    try
                    {
                        // Built the same way but with second 59, which the f pattern does not
                        // display.
                        m_Hint += string.Format(National.GetText("TC_ENDS") + " {0:f}", (new DateTime((int)(decimal)m_Row["Time_End_Year"], (int)(decimal)m_Row["Time_End_Month"], (int)(decimal)m_Row["Time_End_Day"], (int)(decimal)m_Row["Time_End_Hour"], (int)(decimal)m_Row["Time_End_Minute"], 59)));
                    }
                    catch
                    {
                        m_Hint += National.GetText("TC_ENDS");
                    }
                }
            }

			// A non-empty hint gets the negative prefix when negated; an empty hint becomes the
			// never text if negated and the always text otherwise.
			if (m_Hint.Length > 0)
			{
				if((bool)m_Row["Time_Validity_NEGATIVE"])
					m_Hint = National.GetText("TC_NEGATIVE") + " " + m_Hint;
			}
			else if ((bool)m_Row["Time_Validity_NEGATIVE"])
				m_Hint = National.GetText("TC_NEVER");
			else
				m_Hint = National.GetText("TC_ALWAYS");
		}

		public override string ToString()
		{
			// Rebuilt on every call so the text reflects the row as it is now.
			BuildHint();
			return m_Hint;
		}

		void AppendHoliday(ref string hint)
		{
            if (hint.Length > 0)
                hint += " ";
			hint += National.GetText("TC_WDAY_H");
		}

		void AppendEachMonth(ref string hint)
		{
            if (hint.Length > 0)
                hint += " ";
			hint += National.GetText("TC_EACH_MONTH");
		}

		void AppendEachDay(ref string hint)
		{
            if (hint.Length > 0)
                hint += " ";
			hint += National.GetText("TC_EACH_DAY");
		}

		void AppendTimeRange(DataRow row, ref string hint)
		{
            if (hint.Length > 0)
                hint += " ";
			// Only hours and minutes are used; a fixed date carries them so ToString("t") gives
			// the culture's short time for both ends, joined by a hyphen.
			hint +=
				new DateTime(2008, 1, 1,
					(int)(decimal)row["Time_Range_HourFrom"],
					(int)(decimal)row["Time_Range_MinuteFrom"], 0).ToString("t")
				+ "-" +
				new DateTime(2008, 1, 1,
					(int)(decimal)row["Time_Range_HourTo"],
					(int)(decimal)row["Time_Range_MinuteTo"], 0).ToString("t");
		}

		void AppendMonthRange(DataRow row, ref string hint)
		{
            if (hint.Length > 0)
                hint += " ";
			// Month numbers become text keys by concatenation, e.g. a value of 3 gives TC_MONTH_3.
			hint += 
				National.GetText("TC_MONTH_" + row["Time_Range_MonthFrom"].ToString())
				+ "-" +
				National.GetText("TC_MONTH_" + row["Time_Range_MonthTo"].ToString());
		}

		void AppendDayRange(DataRow row, ref string hint)
		{
            if (hint.Length > 0)
                hint += " ";
			// Day numbers are written as they are, joined by a hyphen, e.g. 1-31.
			hint += row["Time_Range_DayFrom"].ToString()
				+ "-" +
				row["Time_Range_DayTo"].ToString();
		}

		bool IsWeekDayValid(DataRow row, int wday)
		{
			// 0 is Sunday through 6 Saturday; any other value counts as not valid.
			switch(wday)
			{
				case 0:	return (bool)row["Time_Validity_ON_SUNDAY"];
				case 1:	return (bool)row["Time_Validity_ON_MONDAY"];
				case 2:	return (bool)row["Time_Validity_ON_TUESDAY"];
				case 3:	return (bool)row["Time_Validity_ON_WEDNESDAY"];
				case 4:	return (bool)row["Time_Validity_ON_THURSDAY"];
				case 5:	return (bool)row["Time_Validity_ON_FRIDAY"];
				case 6:	return (bool)row["Time_Validity_ON_SATURDAY"];
				default: return false;
			}
		}

		void AppendWeekDays(int from, int to, ref string wdays)
		{
			// A to of -1 comes from a run closed at Sunday (day 0), so the run ended on Saturday
			// and becomes 6.
			if(to < 0) to = 6;
			if(wdays.Length > 0)
				wdays += ",";

			// One day is written alone, two adjacent days as a comma pair, longer runs as a hyphen
			// range; -6 is the two-day run from Saturday (6) to Sunday (0).
			switch(to - from)
			{
				case 0:
					wdays += National.GetText("TC_WDAY_" + from.ToString());
					break;
				
				case -6:
				case 1:
					wdays +=
						National.GetText("TC_WDAY_" + from.ToString())
						+ "," +
						National.GetText("TC_WDAY_" + to.ToString());
					break;

				default:
					wdays +=
						National.GetText("TC_WDAY_" + from.ToString())
						+ "-" +
						National.GetText("TC_WDAY_" + to.ToString());
					break;
			}
		}

		public static int GetFirstWeekDay()
		{
			int first_day;
			try
			{
				// The first weekday is read as number text; a value outside 0-6 or text that is
				// not a number falls back to 0.
				first_day = System.Convert.ToInt32(National.GetText("TC_WEEK_BEGINS"));
				if(first_day < 0 || first_day > 6) first_day = 0;
			}
			catch
			{
				first_day = 0;
			}
			return first_day;
		}

		void AppendWeekDays(DataRow row, ref string hint)
		{
			// Scans the seven days from the first weekday, wrapping round, and collects runs of
			// valid days; wday_from holds the start of the open run, or -1 when none is open.
			int wday_from = -1;
			string wdays = "";

			int first_day = GetFirstWeekDay();

			int wday;
			for(wday = first_day; wday < 7; wday++) 
			{
				if(IsWeekDayValid(row, wday))
				{
					if(wday_from < 0)
						wday_from = wday;
				}
				else if(wday_from >= 0)
				{
					AppendWeekDays(wday_from, wday - 1, ref wdays);
					wday_from = -1;
				}
			}
			
			// Continues over the days before first_day so a run can carry across the end of the
			// week.
			for(wday = 0; wday < first_day; wday++)
			{
				if(IsWeekDayValid(row, wday))
				{
					if(wday_from < 0)
						wday_from = wday;
				}
				else if(wday_from >= 0)
				{
					AppendWeekDays(wday_from, wday - 1, ref wdays);
					wday_from = -1;
				}
			}
			
			// Closes a run still open after the scan; wday ends at first_day, so with first_day 1
			// and every day valid the run is 1 to 0 and prints as a hyphen range.
			if(wday_from >= 0)
				AppendWeekDays(wday_from, wday - 1, ref wdays);
			
			if(wdays.Length > 0)
			{
                if (hint.Length > 0)
                    hint += " ";
				hint += wdays;
			}
		}
	}
}
