using System;
using System.Data;

namespace ZaldeDex
{
    /// <summary>
    /// Typed reads of one column of a DataRow, by column name or by column index, in the given row
    /// version (Default when none is given). DBNull reads as 0, false, null or the enum's default.
    /// A version the row does not hold is read from Original (a deleted row) or else Current (an added row).
    /// </summary>
    public static class DataRowExtensions
    {
        private static DataRowVersion Version(DataRow row, DataRowVersion version)
        {
            if (row.HasVersion(version))
                return version;
            if (row.HasVersion(DataRowVersion.Original))
                return DataRowVersion.Original;
            return row.HasVersion(DataRowVersion.Current) ? DataRowVersion.Current : version;
        }

        public static object GetObject(this DataRow row, string column, DataRowVersion version = DataRowVersion.Default)
        {
            return row[column, Version(row, version)];
        }

        public static object GetObject(this DataRow row, int column, DataRowVersion version = DataRowVersion.Default)
        {
            return row[column, Version(row, version)];
        }

        public static decimal GetDecimal(this DataRow row, string column, DataRowVersion version = DataRowVersion.Default)
        {
            return ToDecimal(row.GetObject(column, version));
        }

        public static decimal GetDecimal(this DataRow row, int column, DataRowVersion version = DataRowVersion.Default)
        {
            return ToDecimal(row.GetObject(column, version));
        }

        /// <summary>
        /// The decimal column read as int; the fraction is cut off toward zero.
        /// </summary>
        public static int GetDecimalAndInt(this DataRow row, string column, DataRowVersion version = DataRowVersion.Default)
        {
            return (int)row.GetDecimal(column, version);
        }

        public static int GetDecimalAndInt(this DataRow row, int column, DataRowVersion version = DataRowVersion.Default)
        {
            return (int)row.GetDecimal(column, version);
        }

        /// <summary>
        /// The decimal column read as double.
        /// </summary>
        public static double GetDecimalAndDouble(this DataRow row, string column, DataRowVersion version = DataRowVersion.Default)
        {
            return (double)row.GetDecimal(column, version);
        }

        public static double GetDecimalAndDouble(this DataRow row, int column, DataRowVersion version = DataRowVersion.Default)
        {
            return (double)row.GetDecimal(column, version);
        }

        public static string GetString(this DataRow row, string column, DataRowVersion version = DataRowVersion.Default)
        {
            return ToText(row.GetObject(column, version));
        }

        public static string GetString(this DataRow row, int column, DataRowVersion version = DataRowVersion.Default)
        {
            return ToText(row.GetObject(column, version));
        }

        public static bool GetBool(this DataRow row, string column, DataRowVersion version = DataRowVersion.Default)
        {
            return ToBool(row.GetObject(column, version));
        }

        public static bool GetBool(this DataRow row, int column, DataRowVersion version = DataRowVersion.Default)
        {
            return ToBool(row.GetObject(column, version));
        }

        /// <summary>
        /// The column holds the member name (any case) or its number.
        /// </summary>
        public static T GetEnum<T>(this DataRow row, string column, DataRowVersion version = DataRowVersion.Default)
        {
            object value = row.GetObject(column, version);
            if (value is DBNull || value == null)
                return default(T);
            if (value is T)
                return (T)value;
            if (value is string)
                return (T)Enum.Parse(typeof(T), ((string)value).Trim(), true);
            return (T)Enum.ToObject(typeof(T), Convert.ToInt64(value));
        }

        public static Guid GetGuid(this DataRow row, string column, DataRowVersion version = DataRowVersion.Default)
        {
            object value = row.GetObject(column, version);
            if (value is DBNull || value == null)
                return Guid.Empty;
            if (value is Guid)
                return (Guid)value;
            if (value is byte[])
                return new Guid((byte[])value);
            return new Guid(value.ToString());
        }

        /// <summary>
        /// True when the row belongs to no table (never added, or removed).
        /// </summary>
        public static bool IsDetached(this DataRow row)
        {
            return row.RowState == DataRowState.Detached;
        }

        /// <summary>
        /// True when the row's table has the given name (case as stored).
        /// </summary>
        public static bool IsFromTable(this DataRow row, string tableName)
        {
            return row.Table != null && row.Table.TableName == tableName;
        }

        private static decimal ToDecimal(object value)
        {
            if (value is DBNull || value == null)
                return 0;
            if (value is bool)
                return (bool)value ? 1 : 0;
            return Convert.ToDecimal(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        private static string ToText(object value)
        {
            if (value is DBNull || value == null)
                return null;
            return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        private static bool ToBool(object value)
        {
            if (value is DBNull || value == null)
                return false;
            if (value is bool)
                return (bool)value;
            if (value is string)
            {
                string text = ((string)value).Trim();
                decimal number;
                if (decimal.TryParse(text, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out number))
                    return number != 0;
                return bool.Parse(text);
            }
            return Convert.ToDecimal(value) != 0;
        }
    }
}

namespace ZaldeDex
{
    using System.Collections.Generic;
    using ZaldeDex.Entities;

    public static class DataViewExtensions
    {
        /// <summary>
        /// One entity per row of the view, in view order (see AEntity.CreateEntities).
        /// </summary>
        public static List<T> CreateEntities<T>(this DataView view) where T : AEntity
        {
            return AEntity.CreateEntities<T>(view);
        }
    }
}
