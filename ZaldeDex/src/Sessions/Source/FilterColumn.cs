/*
 * Matches one DataRow column, cast to T, against a fixed value using Equals.
 */
using System;
using System.Data;

namespace ZaldeDex.Sessions.Source
{
    public class FilterColumn<T>
    {
        private int columnIndex;
        private T filterValue;

        public FilterColumn(int columnIndex, T value)
        {
            this.columnIndex = columnIndex;
            this.filterValue = value;
        }

        public Boolean Test(DataRow row)
        {
            // A DBNull or otherwise mismatched cell makes this cast throw rather than return
            // false.
            T value = (T)row[this.columnIndex];
            return value.Equals(this.filterValue);
        }  

        /// <summary>
        /// A null filter accepts every row; otherwise the row must match.
        /// </summary>
        public static Boolean Test(FilterColumn<T> filter, DataRow dr)
        {
            if (filter == null || (filter != null && filter.Test(dr) == true))
            {
                return (true);
            }
            return (false);
        }
    }
}
