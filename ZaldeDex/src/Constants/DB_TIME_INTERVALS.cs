/*
 * Names the DB_TIME_INTERVALS table and its 35 columns, giving each column a string name and a
 * .NET type in static fields. Every name is read from a type with typeof(...).Name, so the table
 * name comes from the outer class and each column name from a nested class that holds only static
 * fields. Callers read DB_TIME_INTERVALS.TableName and DB_TIME_INTERVALS.SomeColumn.ColumnName or
 * .ColumnType; no call has to come first, and no instance carries any state. The 14
 * Time_Validity_* columns are bool and the other 21 are decimal, with no bounds declared for any
 * of them.
 */
using System;

namespace ZaldeDex.Constants
{
    /// <summary>
    /// Derives from BasicTable, but every member added here is static, so the values are reached
    /// through the type rather than through an instance.
    /// </summary>
    public class DB_TIME_INTERVALS : BasicTable
    {
        /// <summary>
        /// The private constructor stops code outside this class from creating a DB_TIME_INTERVALS,
        /// unlike ELLELIX_SEST_GEN_VIEW_FILES and other tables here whose constructor is public.
        /// </summary>
        private DB_TIME_INTERVALS() { }

        /// <summary>
        /// typeof(...).Name yields the simple class name, so this is "DB_TIME_INTERVALS", and
        /// renaming the class changes the string every caller gets. It is static readonly rather
        /// than const, so it is computed at run time and cannot appear in a switch case label or an
        /// attribute argument.
        /// </summary>
        public static readonly string TableName = typeof(DB_TIME_INTERVALS).Name;

        /// <summary>
        /// Each nested class stands for one column. Type.Name on a nested type leaves out the outer
        /// class, so ColumnName here is "CondId", not "DB_TIME_INTERVALS.CondId", and the same
        /// holds for every column below.
        /// </summary>
        public class CondId
        {
            /// <summary>
            /// The public constructor builds an object with no instance fields, so callers use the
            /// static fields and never need an instance.
            /// </summary>
            public CondId() { }

            public static readonly string ColumnName = typeof(DB_TIME_INTERVALS.CondId).Name;
            /// <summary>
            /// ColumnType is the System.Type object for decimal, so a caller can compare it with a
            /// value's GetType() or pass it where a Type is expected; it says nothing about scale
            /// or precision.
            /// </summary>
            public static readonly Type ColumnType = typeof(decimal);
        }
        /// <summary>
        /// This gives "Id", the same string as MSGBT_CHAN.Id, NET_MEDIA_RADIO.Id and
        /// NET_TCP_ALLOC_INTERVALS.Id, so a column name alone does not tell the tables apart and
        /// has to be paired with TableName.
        /// </summary>
        public class Id
        {
            public Id() { }

            public static readonly string ColumnName = typeof(DB_TIME_INTERVALS.Id).Name;
            public static readonly Type ColumnType = typeof(decimal);
        }
        /// <summary>
        /// The Time_Range_* columns come in From/To pairs for month, day, hour and minute, with no
        /// year pair. All eight are decimal, and nothing here sets a range for them or requires
        /// From to be at most To.
        /// </summary>
        public class Time_Range_MonthFrom
        {
            public Time_Range_MonthFrom() { }

            public static readonly string ColumnName = typeof(DB_TIME_INTERVALS.Time_Range_MonthFrom).Name;
            public static readonly Type ColumnType = typeof(decimal);
        }
        public class Time_Range_MonthTo
        {
            public Time_Range_MonthTo() { }

            public static readonly string ColumnName = typeof(DB_TIME_INTERVALS.Time_Range_MonthTo).Name;
            public static readonly Type ColumnType = typeof(decimal);
        }
        public class Time_Range_DayFrom
        {
            public Time_Range_DayFrom() { }

            public static readonly string ColumnName = typeof(DB_TIME_INTERVALS.Time_Range_DayFrom).Name;
            public static readonly Type ColumnType = typeof(decimal);
        }
        public class Time_Range_DayTo
        {
            public Time_Range_DayTo() { }

            public static readonly string ColumnName = typeof(DB_TIME_INTERVALS.Time_Range_DayTo).Name;
            public static readonly Type ColumnType = typeof(decimal);
        }
        public class Time_Range_HourFrom
        {
            public Time_Range_HourFrom() { }

            public static readonly string ColumnName = typeof(DB_TIME_INTERVALS.Time_Range_HourFrom).Name;
            public static readonly Type ColumnType = typeof(decimal);
        }
        public class Time_Range_HourTo
        {
            public Time_Range_HourTo() { }

            public static readonly string ColumnName = typeof(DB_TIME_INTERVALS.Time_Range_HourTo).Name;
            public static readonly Type ColumnType = typeof(decimal);
        }
        public class Time_Range_MinuteFrom
        {
            public Time_Range_MinuteFrom() { }

            public static readonly string ColumnName = typeof(DB_TIME_INTERVALS.Time_Range_MinuteFrom).Name;
            public static readonly Type ColumnType = typeof(decimal);
        }
        public class Time_Range_MinuteTo
        {
            public Time_Range_MinuteTo() { }

            public static readonly string ColumnName = typeof(DB_TIME_INTERVALS.Time_Range_MinuteTo).Name;
            public static readonly Type ColumnType = typeof(decimal);
        }
        /// <summary>
        /// The Time_Begin_* columns and the Time_End_* columns below each cover year, month, day,
        /// hour and minute. That gives five decimal columns per side, one field more than the
        /// Time_Range_* pairs have.
        /// </summary>
        public class Time_Begin_Year
        {
            public Time_Begin_Year() { }

            public static readonly string ColumnName = typeof(DB_TIME_INTERVALS.Time_Begin_Year).Name;
            public static readonly Type ColumnType = typeof(decimal);
        }
        public class Time_Begin_Month
        {
            public Time_Begin_Month() { }

            public static readonly string ColumnName = typeof(DB_TIME_INTERVALS.Time_Begin_Month).Name;
            public static readonly Type ColumnType = typeof(decimal);
        }
        public class Time_Begin_Day
        {
            public Time_Begin_Day() { }

            public static readonly string ColumnName = typeof(DB_TIME_INTERVALS.Time_Begin_Day).Name;
            public static readonly Type ColumnType = typeof(decimal);
        }
        public class Time_Begin_Hour
        {
            public Time_Begin_Hour() { }

            public static readonly string ColumnName = typeof(DB_TIME_INTERVALS.Time_Begin_Hour).Name;
            public static readonly Type ColumnType = typeof(decimal);
        }
        public class Time_Begin_Minute
        {
            public Time_Begin_Minute() { }

            public static readonly string ColumnName = typeof(DB_TIME_INTERVALS.Time_Begin_Minute).Name;
            public static readonly Type ColumnType = typeof(decimal);
        }
        public class Time_End_Year
        {
            public Time_End_Year() { }

            public static readonly string ColumnName = typeof(DB_TIME_INTERVALS.Time_End_Year).Name;
            public static readonly Type ColumnType = typeof(decimal);
        }
        public class Time_End_Month
        {
            public Time_End_Month() { }

            public static readonly string ColumnName = typeof(DB_TIME_INTERVALS.Time_End_Month).Name;
            public static readonly Type ColumnType = typeof(decimal);
        }
        public class Time_End_Day
        {
            public Time_End_Day() { }

            public static readonly string ColumnName = typeof(DB_TIME_INTERVALS.Time_End_Day).Name;
            public static readonly Type ColumnType = typeof(decimal);
        }
        public class Time_End_Hour
        {
            public Time_End_Hour() { }

            public static readonly string ColumnName = typeof(DB_TIME_INTERVALS.Time_End_Hour).Name;
            public static readonly Type ColumnType = typeof(decimal);
        }
        public class Time_End_Minute
        {
            public Time_End_Minute() { }

            public static readonly string ColumnName = typeof(DB_TIME_INTERVALS.Time_End_Minute).Name;
            public static readonly Type ColumnType = typeof(decimal);
        }
        /// <summary>
        /// The Time_Validity_* columns are the only bool columns in this table: seven named Sunday
        /// to Saturday, one HOLIDAY, then BEGIN, END, MONTH_RANGE, DAY_RANGE, TIME_RANGE and
        /// NEGATIVE. Nothing in this class links a flag to the decimal columns that share part of
        /// its name.
        /// </summary>
        public class Time_Validity_ON_SUNDAY
        {
            public Time_Validity_ON_SUNDAY() { }

            public static readonly string ColumnName = typeof(DB_TIME_INTERVALS.Time_Validity_ON_SUNDAY).Name;
            public static readonly Type ColumnType = typeof(bool);
        }
        public class Time_Validity_ON_MONDAY
        {
            public Time_Validity_ON_MONDAY() { }

            public static readonly string ColumnName = typeof(DB_TIME_INTERVALS.Time_Validity_ON_MONDAY).Name;
            public static readonly Type ColumnType = typeof(bool);
        }
        public class Time_Validity_ON_TUESDAY
        {
            public Time_Validity_ON_TUESDAY() { }

            public static readonly string ColumnName = typeof(DB_TIME_INTERVALS.Time_Validity_ON_TUESDAY).Name;
            public static readonly Type ColumnType = typeof(bool);
        }
        public class Time_Validity_ON_WEDNESDAY
        {
            public Time_Validity_ON_WEDNESDAY() { }

            public static readonly string ColumnName = typeof(DB_TIME_INTERVALS.Time_Validity_ON_WEDNESDAY).Name;
            public static readonly Type ColumnType = typeof(bool);
        }
        public class Time_Validity_ON_THURSDAY
        {
            public Time_Validity_ON_THURSDAY() { }

            public static readonly string ColumnName = typeof(DB_TIME_INTERVALS.Time_Validity_ON_THURSDAY).Name;
            public static readonly Type ColumnType = typeof(bool);
        }
        public class Time_Validity_ON_FRIDAY
        {
            public Time_Validity_ON_FRIDAY() { }

            public static readonly string ColumnName = typeof(DB_TIME_INTERVALS.Time_Validity_ON_FRIDAY).Name;
            public static readonly Type ColumnType = typeof(bool);
        }
        public class Time_Validity_ON_SATURDAY
        {
            public Time_Validity_ON_SATURDAY() { }

            public static readonly string ColumnName = typeof(DB_TIME_INTERVALS.Time_Validity_ON_SATURDAY).Name;
            public static readonly Type ColumnType = typeof(bool);
        }
        public class Time_Validity_ON_HOLIDAY
        {
            public Time_Validity_ON_HOLIDAY() { }

            public static readonly string ColumnName = typeof(DB_TIME_INTERVALS.Time_Validity_ON_HOLIDAY).Name;
            public static readonly Type ColumnType = typeof(bool);
        }
        public class Time_Validity_BEGIN
        {
            public Time_Validity_BEGIN() { }

            public static readonly string ColumnName = typeof(DB_TIME_INTERVALS.Time_Validity_BEGIN).Name;
            public static readonly Type ColumnType = typeof(bool);
        }
        public class Time_Validity_END
        {
            public Time_Validity_END() { }

            public static readonly string ColumnName = typeof(DB_TIME_INTERVALS.Time_Validity_END).Name;
            public static readonly Type ColumnType = typeof(bool);
        }
        public class Time_Validity_MONTH_RANGE
        {
            public Time_Validity_MONTH_RANGE() { }

            public static readonly string ColumnName = typeof(DB_TIME_INTERVALS.Time_Validity_MONTH_RANGE).Name;
            public static readonly Type ColumnType = typeof(bool);
        }
        public class Time_Validity_DAY_RANGE
        {
            public Time_Validity_DAY_RANGE() { }

            public static readonly string ColumnName = typeof(DB_TIME_INTERVALS.Time_Validity_DAY_RANGE).Name;
            public static readonly Type ColumnType = typeof(bool);
        }
        public class Time_Validity_TIME_RANGE
        {
            public Time_Validity_TIME_RANGE() { }

            public static readonly string ColumnName = typeof(DB_TIME_INTERVALS.Time_Validity_TIME_RANGE).Name;
            public static readonly Type ColumnType = typeof(bool);
        }
        public class Time_Validity_NEGATIVE
        {
            public Time_Validity_NEGATIVE() { }

            public static readonly string ColumnName = typeof(DB_TIME_INTERVALS.Time_Validity_NEGATIVE).Name;
            public static readonly Type ColumnType = typeof(bool);
        }
        /// <summary>
        /// pp is a decimal column, and its ColumnName is "pp", spelled exactly as the class is.
        /// </summary>
        public class pp
        {
            public pp() { }

            public static readonly string ColumnName = typeof(DB_TIME_INTERVALS.pp).Name;
            public static readonly Type ColumnType = typeof(decimal);
        }
    }
}
