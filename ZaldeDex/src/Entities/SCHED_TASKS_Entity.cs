/*
 * Wraps a scheduled-task row. Year, Month, Day, Hour and Min are stored as separate numeric
 * columns and combined into DateTime values, while the recurrence settings are stored as enum
 * text, numbers and weekday flag columns. Start and StartDate share the date columns, but their
 * setters each write a different subset: Start writes only the time and StartDate only the date.
 * Enum getters fall back to a default value instead of throwing on unreadable text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZaldeDex.Constants;

// ReSharper disable once CheckNamespace
namespace ZaldeDex.Entities
{
    public class SCHED_TASKS_Entity : AEntity
    {
        public SCHED_TASKS_Entity(DataRow row) : base(row)
        {
            // Assigns the same row that was already passed to the base constructor.
            m_row = row;
        }

        public static List<SCHED_TASKS_Entity> GetAll(DataView dataView)
        {
            var entities = new List<SCHED_TASKS_Entity>();
            if (dataView == null || dataView.Table.TableName != Constants.SCHED_TASKS.TableName) return entities;
            foreach (DataRowView row in dataView)
            {
                entities.Add(new SCHED_TASKS_Entity(row.Row));
            }
            return entities;
        }

        /// <summary>
        /// Linear scan of the view that wraps each row and compares its Id. It returns true at the
        /// first match, and false for a null view, a view of another table, or no match.
        /// </summary>
        public static bool ContainsActionTime(DataView dataView, decimal id)
        {
            if (dataView == null || dataView.Table.TableName != Constants.SCHED_TASKS.TableName) return false;
            foreach (DataRowView row in dataView)
            {
                var entity = new SCHED_TASKS_Entity(row.Row);
                if (entity.Id == id) return true;
            }
            return false;
        }

        public decimal Id { get { return m_row.GetDecimal(Constants.SCHED_TASKS.Id.ColumnName); } }

        public decimal Reference { get { return m_row.GetDecimal(Constants.SCHED_TASKS.Reference.ColumnName); } }

        /// <summary>
        /// Combines the date and time columns into one DateTime. If the parts form no valid date,
        /// for example Year 0 or Month 13, the constructor throws and the catch returns 30 Dec 1899
        /// (OADate 0) at the stored time. So Year 0 with Hour 14 and Min 30 gives 1899-12-30 14:30.
        /// Out-of-range Hour or Min would still throw in the fallback.
        /// </summary>
        public DateTime Start
        {
            get
            {
                const DataRowVersion _version = DataRowVersion.Current;
                int _hour = m_row.GetDecimalAndInt(Constants.SCHED_TASKS.Hour.ColumnName, _version);
                int _min = m_row.GetDecimalAndInt(Constants.SCHED_TASKS.Min.ColumnName, _version);
                int _year = m_row.GetDecimalAndInt(Constants.SCHED_TASKS.Year.ColumnName, _version);
                int _month = m_row.GetDecimalAndInt(Constants.SCHED_TASKS.Month.ColumnName, _version);
                int _day = m_row.GetDecimalAndInt(Constants.SCHED_TASKS.Day.ColumnName, _version);
                try
                {
                    return new DateTime(_year, _month, _day, _hour, _min, 0);
                }
                catch
                {
                    return DateTime.FromOADate(0).Date + new TimeSpan(_hour, _min, 0);
                }
            }
            set
            {
                // Only Hour and Min are written here; the date columns keep their values, so
                // StartDate must be set separately. BeginEdit and EndEdit make both writes a
                // single row edit.
                m_row.BeginEdit();
                m_row[Constants.SCHED_TASKS.Hour.ColumnName] = value.Hour;
                m_row[Constants.SCHED_TASKS.Min.ColumnName] = value.Minute;
                m_row.EndEdit();
            }
        }
        
        /// <summary>
        /// Reads only the date columns. An invalid combination falls back to 30 Dec 1899 at
        /// midnight.
        /// </summary>
        public DateTime StartDate
        {
            get
            {
                const DataRowVersion _version = DataRowVersion.Current;
                int _year = m_row.GetDecimalAndInt(Constants.SCHED_TASKS.Year.ColumnName, _version);
                int _month = m_row.GetDecimalAndInt(Constants.SCHED_TASKS.Month.ColumnName, _version);
                int _day = m_row.GetDecimalAndInt(Constants.SCHED_TASKS.Day.ColumnName, _version);
                try
                {
                    return new DateTime(_year, _month, _day);
                }
                catch
                {
                    return DateTime.FromOADate(0).Date;
                }
            }
            set
            {
                m_row.BeginEdit();
                m_row[Constants.SCHED_TASKS.Year.ColumnName] = value.Year;
                m_row[Constants.SCHED_TASKS.Month.ColumnName] = value.Month;
                m_row[Constants.SCHED_TASKS.Day.ColumnName] = value.Day;
                m_row.EndEdit();
            }
        }
        
        /// <summary>
        /// Reads the column at DataRowVersion.Default and parses it case-sensitively. Text that
        /// fails to parse yields SchedType.NONE rather than an exception.
        /// </summary>
        public Constants.SCHED_TASKS.Sched.SchedType Frequency
        {
            get
            {
                SCHED_TASKS.Sched.SchedType _frequency;
                if (!Enum.TryParse(m_row.GetString(Constants.SCHED_TASKS.Sched.ColumnName, DataRowVersion.Default), out _frequency))
                    _frequency = SCHED_TASKS.Sched.SchedType.NONE;

                return _frequency;
            }
            set { m_row[Constants.SCHED_TASKS.Sched.ColumnName] = value.ToString(); }
        }
        public int Days
        {
            // Days and Weeks are read back as int from the numeric column.
            get { return m_row.GetDecimalAndInt(Constants.SCHED_TASKS.Days.ColumnName); }
            set { m_row[Constants.SCHED_TASKS.Days.ColumnName] = value; }
        }
        public int Weeks
        {
            get { return m_row.GetDecimalAndInt(Constants.SCHED_TASKS.Weeks.ColumnName); }
            set { m_row[Constants.SCHED_TASKS.Weeks.ColumnName] = value; }
        }
        public bool UseOrdinal
        {
            get { return m_row.GetBool(Constants.SCHED_TASKS.Flags_MONTHLY_BY_ORDINAL.ColumnName); }
            set { m_row[Constants.SCHED_TASKS.Flags_MONTHLY_BY_ORDINAL.ColumnName] = value; }
        }

        /// <summary>
        /// If TryParse fails, the out value is left at the enum's zero value, and that value is
        /// returned. The parse is case-sensitive.
        /// </summary>
        public SCHED_TASKS.Ordinal.OrdinalType Ordinal
        {
            get
            {
                SCHED_TASKS.Ordinal.OrdinalType _ordinal;
                Enum.TryParse(m_row.GetString(Constants.SCHED_TASKS.Ordinal.ColumnName), out _ordinal);
                return _ordinal;
            }
            set { m_row[Constants.SCHED_TASKS.Ordinal.ColumnName] = value.ToString(); }
        }

        /// <summary>
        /// The parse is case-insensitive, so the upper-case text written by the setter, such as
        /// MONDAY, parses back to DayOfWeek.Monday. On failure the result is DayOfWeek's zero
        /// value, Sunday.
        /// </summary>
        public DayOfWeek DayOfWeek
        {
            get
            {
                DayOfWeek _day;
                Enum.TryParse(m_row.GetString(Constants.SCHED_TASKS.DayOfWeek.ColumnName), true, out _day);
                return _day;
            }
            set { m_row[Constants.SCHED_TASKS.DayOfWeek.ColumnName] = value.ToString().ToUpper(); }
        }
        public int DayOfMonth
        {
            get { return m_row.GetDecimalAndInt(Constants.SCHED_TASKS.DayOfMonth.ColumnName); }
            // Writes the day number as text, for example "15", while the getter reads the column
            // through GetDecimalAndInt.
            set { m_row[Constants.SCHED_TASKS.DayOfMonth.ColumnName] = value.ToString(); }
        }
        /// <summary>
        /// Each weekday has its own flag column. The getters read it at DataRowVersion.Default and
        /// the setters write a bool.
        /// </summary>
        public bool IsMondaySelected
        {
            get { return m_row.GetBool(Constants.SCHED_TASKS.MaskOfDays_MONDAY_MASK.ColumnName, DataRowVersion.Default); }
            set { m_row[Constants.SCHED_TASKS.MaskOfDays_MONDAY_MASK.ColumnName] = value; }
        }
        public bool IsTuesdaySelected
        {
            get { return m_row.GetBool(Constants.SCHED_TASKS.MaskOfDays_TUESDAY_MASK.ColumnName, DataRowVersion.Default); }
            set { m_row[Constants.SCHED_TASKS.MaskOfDays_TUESDAY_MASK.ColumnName] = value; }
        }
        public bool IsWednesdaySelected
        {
            get { return m_row.GetBool(Constants.SCHED_TASKS.MaskOfDays_WEDNESDAY_MASK.ColumnName, DataRowVersion.Default); }
            set { m_row[Constants.SCHED_TASKS.MaskOfDays_WEDNESDAY_MASK.ColumnName] = value; }
        }
        public bool IsThursdaySelected
        {
            get { return m_row.GetBool(Constants.SCHED_TASKS.MaskOfDays_THURSDAY_MASK.ColumnName, DataRowVersion.Default); }
            set { m_row[Constants.SCHED_TASKS.MaskOfDays_THURSDAY_MASK.ColumnName] = value; }
        }
        public bool IsFridaySelected
        {
            get { return m_row.GetBool(Constants.SCHED_TASKS.MaskOfDays_FRIDAY_MASK.ColumnName, DataRowVersion.Default); }
            set { m_row[Constants.SCHED_TASKS.MaskOfDays_FRIDAY_MASK.ColumnName] = value; }
        }
        public bool IsSaturdaySelected
        {
            get { return m_row.GetBool(Constants.SCHED_TASKS.MaskOfDays_SATURDAY_MASK.ColumnName, DataRowVersion.Default); }
            set { m_row[Constants.SCHED_TASKS.MaskOfDays_SATURDAY_MASK.ColumnName] = value; }
        }
        public bool IsSundayelected
        {
            get { return m_row.GetBool(Constants.SCHED_TASKS.MaskOfDays_SUNDAY_MASK.ColumnName, DataRowVersion.Default); }
            set { m_row[Constants.SCHED_TASKS.MaskOfDays_SUNDAY_MASK.ColumnName] = value; }
        }
    }
}
