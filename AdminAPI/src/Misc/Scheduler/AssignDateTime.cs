/*
 * SetData copies the three columns of the parameter's first row into the picker, and the picker's
 * ValueChanged handler writes year, month and day back as decimals. m_Filling stops that
 * write-back while SetData moves the picker. With no row, m_Row is null and both methods do
 * nothing.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Wrapper;

namespace AdminAPI.Misc.Scheduler
{
	/// <summary>
	/// One date picker bound to a date kept in three number columns (year, month, day: the
	/// comma-separated names). A stored date that does not exist leaves the picker on today.
	/// </summary>
	public class AssignDateTime : DbAssignCommon
	{
		private DateTimePicker m_Picker;
		private string[] m_Columns;
		private int m_Par;
		private DataRow m_Row;
		private bool m_Filling;

		public AssignDateTime(DbBasicView view, DateTimePicker picker, Control caption, int par, string columns)
			: base(view)
		{
			m_Picker = picker;
			// The names are not trimmed, so they must be given without spaces after the commas.
			m_Columns = columns.Split(',');
			if (m_Columns.Length != 3)
			{
				throw new ArgumentException("Year, month and day columns expected: " + columns);
			}
			m_Par = AddPar(par, true,
				new DbAssignColumn(m_Columns[0], typeof(decimal)),
				new DbAssignColumn(m_Columns[1], typeof(decimal)),
				new DbAssignColumn(m_Columns[2], typeof(decimal)));
			m_Picker.ValueChanged += new EventHandler(m_Picker_ValueChanged);
			AddControl(picker);
			if (caption != null)
			{
				AddControl(caption);
			}
		}

		public override void SetData(SetDataEvent e)
		{
			DataView rows = GetPar(m_Par);
			m_Row = rows == null || rows.Count == 0 ? null : rows[0].Row;
			if (m_Row == null)
			{
				// With no row the picker keeps whatever it showed before.
				return;
			}
			m_Filling = true;
			try
			{
				// An impossible date such as month 2, day 30 throws an
				// ArgumentOutOfRangeException, caught as ArgumentException. A DBNull column makes
				// Convert.ToInt32 throw InvalidCastException. Dates below MinDate are clamped,
				// because the picker rejects them.
				DateTime date = new DateTime(Convert.ToInt32(m_Row[m_Columns[0]]), Convert.ToInt32(m_Row[m_Columns[1]]), Convert.ToInt32(m_Row[m_Columns[2]]));
				m_Picker.Value = date < m_Picker.MinDate ? m_Picker.MinDate : date;
			}
			catch (ArgumentException)
			{
				m_Picker.Value = DateTime.Today < m_Picker.MinDate ? m_Picker.MinDate : DateTime.Today;
			}
			catch (InvalidCastException)
			{
				m_Picker.Value = DateTime.Today < m_Picker.MinDate ? m_Picker.MinDate : DateTime.Today;
			}
			m_Filling = false;
		}

		private void m_Picker_ValueChanged(object sender, EventArgs e)
		{
			if (m_Filling || m_Row == null)
			{
				return;
			}
			DateTime date = m_Picker.Value.Date;
			// BeginEdit and EndEdit make the three columns change as one edit of the row.
			m_Row.BeginEdit();
			m_Row[m_Columns[0]] = (decimal)date.Year;
			m_Row[m_Columns[1]] = (decimal)date.Month;
			m_Row[m_Columns[2]] = (decimal)date.Day;
			m_Row.EndEdit();
		}
	}
}
