/*
 * Wraps one DataRow of time-interval data as typed properties. Each getter reads a column named in
 * the DB_TIME_INTERVALS constants class through a DataRow helper, and each setter assigns through
 * the row's string indexer. The fields form month and day ranges, hour and minute ranges, begin
 * and end points split into year, month, day, hour and minute, and a set of Time_Validity_ flags.
 * Month and day bounds and every begin and end part are int, while hour and minute bounds stay
 * decimal. No getter passes RowVersion, so reads come from the default version.
 */
namespace ZaldeDex.Entities
{
    using System.Data;
    using ZaldeDex.Constants;

    /// <summary>
    /// Holds no state beyond the row, so two entities built on the same DataRow see each other's
    /// writes at once.
    /// </summary>
    public class DB_TIME_INTERVALS_Entity : AEntity
    {
        #region Properties

        /// <summary>
        /// Kept as decimal like Id; this class enforces no link between CondId and any other
        /// entity's key.
        /// </summary>
        public decimal CondId
        {
            get
            {
                return m_row.GetDecimal(DB_TIME_INTERVALS.CondId.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.DB_TIME_INTERVALS.CondId.ColumnName] = value;
            }
        }

        /// <summary>
        /// If this column belongs to a primary key or unique constraint of its table, assigning a
        /// value another row already has makes the indexer throw ConstraintException.
        /// </summary>
        public decimal Id
        {
            get
            {
                return m_row.GetDecimal(DB_TIME_INTERVALS.Id.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.DB_TIME_INTERVALS.Id.ColumnName] = value;
            }
        }

        /// <summary>
        /// The getter returns an int through GetDecimalAndInt, while the setter hands the int to
        /// the indexer, so the column's own DataType decides how it is stored and a value it
        /// rejects throws there.
        /// </summary>
        public int Time_Range_MonthFrom
        {
            get
            {
                return m_row.GetDecimalAndInt(DB_TIME_INTERVALS.Time_Range_MonthFrom.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.DB_TIME_INTERVALS.Time_Range_MonthFrom.ColumnName] = value;
            }
        }

        /// <summary>
        /// Nothing checks that either month bound lies in 1..12 or that From is not after To, so a
        /// pair such as 11 to 2 is stored as given and its meaning is left to whatever reads it.
        /// </summary>
        public int Time_Range_MonthTo
        {
            get
            {
                return m_row.GetDecimalAndInt(DB_TIME_INTERVALS.Time_Range_MonthTo.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.DB_TIME_INTERVALS.Time_Range_MonthTo.ColumnName] = value;
            }
        }

        /// <summary>
        /// Same int handling as the month pair; a day such as 0 or 40 is stored if the column
        /// accepts it.
        /// </summary>
        public int Time_Range_DayFrom
        {
            get
            {
                return m_row.GetDecimalAndInt(DB_TIME_INTERVALS.Time_Range_DayFrom.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.DB_TIME_INTERVALS.Time_Range_DayFrom.ColumnName] = value;
            }
        }

        public int Time_Range_DayTo
        {
            get
            {
                return m_row.GetDecimalAndInt(DB_TIME_INTERVALS.Time_Range_DayTo.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.DB_TIME_INTERVALS.Time_Range_DayTo.ColumnName] = value;
            }
        }

        /// <summary>
        /// Unlike the month and day bounds, hour and minute bounds are decimal, so comparing one
        /// with an int, such as DateTime.Hour, needs a conversion on one side.
        /// </summary>
        public decimal Time_Range_HourFrom
        {
            get
            {
                return m_row.GetDecimal(DB_TIME_INTERVALS.Time_Range_HourFrom.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.DB_TIME_INTERVALS.Time_Range_HourFrom.ColumnName] = value;
            }
        }

        public decimal Time_Range_HourTo
        {
            get
            {
                return m_row.GetDecimal(DB_TIME_INTERVALS.Time_Range_HourTo.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.DB_TIME_INTERVALS.Time_Range_HourTo.ColumnName] = value;
            }
        }

        /// <summary>
        /// No combined time value exists here; a clock time such as 08:30 is set through the hour
        /// and minute properties separately.
        /// </summary>
        public decimal Time_Range_MinuteFrom
        {
            get
            {
                return m_row.GetDecimal(DB_TIME_INTERVALS.Time_Range_MinuteFrom.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.DB_TIME_INTERVALS.Time_Range_MinuteFrom.ColumnName] = value;
            }
        }

        public decimal Time_Range_MinuteTo
        {
            get
            {
                return m_row.GetDecimal(DB_TIME_INTERVALS.Time_Range_MinuteTo.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.DB_TIME_INTERVALS.Time_Range_MinuteTo.ColumnName] = value;
            }
        }

        /// <summary>
        /// The begin point is five separate int columns with no DateTime form; building one with
        /// new DateTime(year, month, day, hour, minute, 0) throws ArgumentOutOfRangeException when
        /// a part is out of range, such as month 0.
        /// </summary>
        public int Time_Begin_Year
        {
            get
            {
                return m_row.GetDecimalAndInt(DB_TIME_INTERVALS.Time_Begin_Year.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.DB_TIME_INTERVALS.Time_Begin_Year.ColumnName] = value;
            }
        }

        /// <summary>
        /// Parts are stored without checking them against each other, so day 31 in month 2 is kept
        /// as given.
        /// </summary>
        public int Time_Begin_Month
        {
            get
            {
                return m_row.GetDecimalAndInt(DB_TIME_INTERVALS.Time_Begin_Month.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.DB_TIME_INTERVALS.Time_Begin_Month.ColumnName] = value;
            }
        }

        public int Time_Begin_Day
        {
            get
            {
                return m_row.GetDecimalAndInt(DB_TIME_INTERVALS.Time_Begin_Day.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.DB_TIME_INTERVALS.Time_Begin_Day.ColumnName] = value;
            }
        }

        public int Time_Begin_Hour
        {
            get
            {
                return m_row.GetDecimalAndInt(DB_TIME_INTERVALS.Time_Begin_Hour.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.DB_TIME_INTERVALS.Time_Begin_Hour.ColumnName] = value;
            }
        }

        public int Time_Begin_Minute
        {
            get
            {
                return m_row.GetDecimalAndInt(DB_TIME_INTERVALS.Time_Begin_Minute.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.DB_TIME_INTERVALS.Time_Begin_Minute.ColumnName] = value;
            }
        }
        
        /// <summary>
        /// The end point mirrors the begin point part for part; no setter compares them, so an end
        /// earlier than the begin is stored unchanged.
        /// </summary>
        public int Time_End_Year
        {
            get
            {
                return m_row.GetDecimalAndInt(DB_TIME_INTERVALS.Time_End_Year.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.DB_TIME_INTERVALS.Time_End_Year.ColumnName] = value;
            }
        }

        public int Time_End_Month
        {
            get
            {
                return m_row.GetDecimalAndInt(DB_TIME_INTERVALS.Time_End_Month.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.DB_TIME_INTERVALS.Time_End_Month.ColumnName] = value;
            }
        }

        public int Time_End_Day
        {
            get
            {
                return m_row.GetDecimalAndInt(DB_TIME_INTERVALS.Time_End_Day.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.DB_TIME_INTERVALS.Time_End_Day.ColumnName] = value;
            }
        }

        public int Time_End_Hour
        {
            get
            {
                return m_row.GetDecimalAndInt(DB_TIME_INTERVALS.Time_End_Hour.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.DB_TIME_INTERVALS.Time_End_Hour.ColumnName] = value;
            }
        }

        public int Time_End_Minute
        {
            get
            {
                return m_row.GetDecimalAndInt(DB_TIME_INTERVALS.Time_End_Minute.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.DB_TIME_INTERVALS.Time_End_Minute.ColumnName] = value;
            }
        }

        /// <summary>
        /// Each weekday is its own column read through GetBool; nothing keeps the seven day flags
        /// and the holiday flag in step, so all eight may be true or all false.
        /// </summary>
        public bool Time_Validity_ON_SUNDAY
        {
            get
            {
                return m_row.GetBool(DB_TIME_INTERVALS.Time_Validity_ON_SUNDAY.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.DB_TIME_INTERVALS.Time_Validity_ON_SUNDAY.ColumnName] = value;
            }
        }

        public bool Time_Validity_ON_MONDAY
        {
            get
            {
                return m_row.GetBool(DB_TIME_INTERVALS.Time_Validity_ON_MONDAY.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.DB_TIME_INTERVALS.Time_Validity_ON_MONDAY.ColumnName] = value;
            }
        }

        public bool Time_Validity_ON_TUESDAY
        {
            get
            {
                return m_row.GetBool(DB_TIME_INTERVALS.Time_Validity_ON_TUESDAY.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.DB_TIME_INTERVALS.Time_Validity_ON_TUESDAY.ColumnName] = value;
            }
        }

        public bool Time_Validity_ON_WEDNESDAY
        {
            get
            {
                return m_row.GetBool(DB_TIME_INTERVALS.Time_Validity_ON_WEDNESDAY.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.DB_TIME_INTERVALS.Time_Validity_ON_WEDNESDAY.ColumnName] = value;
            }
        }

        public bool Time_Validity_ON_THURSDAY
        {
            get
            {
                return m_row.GetBool(DB_TIME_INTERVALS.Time_Validity_ON_THURSDAY.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.DB_TIME_INTERVALS.Time_Validity_ON_THURSDAY.ColumnName] = value;
            }
        }

        public bool Time_Validity_ON_FRIDAY
        {
            get
            {
                return m_row.GetBool(DB_TIME_INTERVALS.Time_Validity_ON_FRIDAY.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.DB_TIME_INTERVALS.Time_Validity_ON_FRIDAY.ColumnName] = value;
            }
        }

        public bool Time_Validity_ON_SATURDAY
        {
            get
            {
                return m_row.GetBool(DB_TIME_INTERVALS.Time_Validity_ON_SATURDAY.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.DB_TIME_INTERVALS.Time_Validity_ON_SATURDAY.ColumnName] = value;
            }
        }

        /// <summary>
        /// A plain flag; this class holds no holiday calendar and does not decide which dates it
        /// covers.
        /// </summary>
        public bool Time_Validity_ON_HOLIDAY
        {
            get
            {
                return m_row.GetBool(DB_TIME_INTERVALS.Time_Validity_ON_HOLIDAY.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.DB_TIME_INTERVALS.Time_Validity_ON_HOLIDAY.ColumnName] = value;
            }
        }

        /// <summary>
        /// Flag and data are stored apart: setting Time_Validity_BEGIN to false leaves the
        /// Time_Begin_ columns as they are, and setting it to true does not require them to be
        /// filled.
        /// </summary>
        public bool Time_Validity_BEGIN
        {
            get
            {
                return m_row.GetBool(DB_TIME_INTERVALS.Time_Validity_BEGIN.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.DB_TIME_INTERVALS.Time_Validity_BEGIN.ColumnName] = value;
            }
        }

        /// <summary>
        /// The same holds for the end flag and the Time_End_ columns.
        /// </summary>
        public bool Time_Validity_END
        {
            get
            {
                return m_row.GetBool(DB_TIME_INTERVALS.Time_Validity_END.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.DB_TIME_INTERVALS.Time_Validity_END.ColumnName] = value;
            }
        }

        /// <summary>
        /// MONTH_RANGE, DAY_RANGE and TIME_RANGE are plain booleans, and none of their setters
        /// touch or check the matching Time_Range_ columns.
        /// </summary>
        public bool Time_Validity_MONTH_RANGE
        {
            get
            {
                return m_row.GetBool(DB_TIME_INTERVALS.Time_Validity_MONTH_RANGE.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.DB_TIME_INTERVALS.Time_Validity_MONTH_RANGE.ColumnName] = value;
            }
        }

        public bool Time_Validity_DAY_RANGE
        {
            get
            {
                return m_row.GetBool(DB_TIME_INTERVALS.Time_Validity_DAY_RANGE.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.DB_TIME_INTERVALS.Time_Validity_DAY_RANGE.ColumnName] = value;
            }
        }

        public bool Time_Validity_TIME_RANGE
        {
            get
            {
                return m_row.GetBool(DB_TIME_INTERVALS.Time_Validity_TIME_RANGE.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.DB_TIME_INTERVALS.Time_Validity_TIME_RANGE.ColumnName] = value;
            }
        }

        /// <summary>
        /// Stored and returned as a plain flag; nothing in this class applies it to the other
        /// fields.
        /// </summary>
        public bool Time_Validity_NEGATIVE
        {
            get
            {
                return m_row.GetBool(DB_TIME_INTERVALS.Time_Validity_NEGATIVE.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.DB_TIME_INTERVALS.Time_Validity_NEGATIVE.ColumnName] = value;
            }
        }

        public decimal pp
        {
            get
            {
                return m_row.GetDecimal(DB_TIME_INTERVALS.pp.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.DB_TIME_INTERVALS.pp.ColumnName] = value;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Only forwards the row to AEntity; columns are not checked at construction, and a setter
        /// whose column is missing throws ArgumentException from the indexer.
        /// </summary>
        public DB_TIME_INTERVALS_Entity(DataRow row) : base(row)
        {
        }

        #endregion
    }
}
