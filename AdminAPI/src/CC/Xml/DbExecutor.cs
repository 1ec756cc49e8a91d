using System;
using System.Data;
using System.Globalization;
using Wrapper;

namespace AdminAPI.CC.Xml
{
	/// <summary>
	/// Synchronous row access for importers: selects rows of a loaded table with a formatted
	/// filter and inserts rows through the accessor (keys filled as the accessor does), returning
	/// the new row. The tables must have been read before.
	/// </summary>
	public class DbExecutor
	{
		protected DbAccessor m_Accessor;

		public DbExecutor()
			: this(new DbAccessor())
		{
		}

		public DbExecutor(DbAccessor accessor)
		{
			m_Accessor = accessor;
		}

		/// <summary>Rows of the table matching the filter, whose {n} are replaced by the arguments (invariant culture).</summary>
		public DataRow[] Select(string table, string filter, params object[] args)
		{
			DataTable tbl = m_Accessor.GetTable(table);
			if (tbl == null)
			{
				return new DataRow[0];
			}
			return tbl.Select(string.Format(CultureInfo.InvariantCulture, filter, args));
		}

		public bool IsEmpty(DataRow[] rows)
		{
			return rows == null || rows.Length == 0;
		}

		/// <summary>Inserts a row with the values; the new row, or an exception when the accessor could not insert it.</summary>
		public DataRow Insert(string table, params DbColFill[] fills)
		{
			m_Accessor.m_LastInserted = null;
			m_Accessor.Begin();
			m_Accessor.Insert(table, fills);
			m_Accessor.End();
			if (m_Accessor.m_LastInserted == null)
			{
				throw new InvalidOperationException("Insert into " + table + " failed: " + m_Accessor.m_LastError);
			}
			return m_Accessor.m_LastInserted;
		}
	}
}
