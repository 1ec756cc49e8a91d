/*
 * Binds the interval rows of one time condition to a ListBox and publishes the selected row's keys
 * to the owning view. The constructor registers the parameter's column schema with the base class
 * and hooks the list's selection event. SetData rebuilds the list from the rows whose CondId
 * matches the current condition and keeps those rows in m_Rows, which GetSelectedRow indexes by
 * list position. Every selection change, including the one SetData forces at its end, republishes
 * Id and CondId to the view. Delete removes the selected row through the view's accessor.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Wrapper;
using CommonUtils;
using AdminAPI.CC.Common;

namespace AdminAPI.Misc.TimeConditions
{
	public class AssignTimeConditionListBox : DbAssignCommon
	{
		private ListBox m_ListBox;
        /// <summary>
        /// Handle returned by AddPar; SetData passes it to GetPar to fetch this parameter's
        /// DataView.
        /// </summary>
        private int m_Par;

        /// <summary>
        /// Rows selected for the current condition in SetData; GetSelectedRow reads from it using
        /// the list's SelectedIndex.
        /// </summary>
        private DataRow[] m_Rows;

		public AssignTimeConditionListBox
		(
			DbBasicView view,
			ListBox listbox,
			int par
		)
			:
			base (view)
		{
			m_ListBox = listbox;
			// Numeric fields are declared decimal and validity flags bool, and TcIntervalHelper
			// casts them directly to those types.
			m_Par = AddPar(par, true,
                new DbAssignColumn("CondId", typeof(decimal)),
                new DbAssignColumn("Id", typeof(decimal)),

                new DbAssignColumn("Time_Range_MonthFrom", typeof(decimal)),
                new DbAssignColumn("Time_Range_MonthTo", typeof(decimal)),

                new DbAssignColumn("Time_Range_DayFrom", typeof(decimal)),
                new DbAssignColumn("Time_Range_DayTo", typeof(decimal)),

                new DbAssignColumn("Time_Range_HourFrom", typeof(decimal)),
                new DbAssignColumn("Time_Range_HourTo", typeof(decimal)),

                new DbAssignColumn("Time_Range_MinuteFrom", typeof(decimal)),
                new DbAssignColumn("Time_Range_MinuteTo", typeof(decimal)),

                new DbAssignColumn("Time_Begin_Year",   typeof(decimal)),
                new DbAssignColumn("Time_Begin_Month",  typeof(decimal)),
                new DbAssignColumn("Time_Begin_Day",    typeof(decimal)),
                new DbAssignColumn("Time_Begin_Hour",   typeof(decimal)),
                new DbAssignColumn("Time_Begin_Minute", typeof(decimal)),
                new DbAssignColumn("Time_End_Year",     typeof(decimal)),
                new DbAssignColumn("Time_End_Month",    typeof(decimal)),
                new DbAssignColumn("Time_End_Day",      typeof(decimal)),
                new DbAssignColumn("Time_End_Hour",     typeof(decimal)),
                new DbAssignColumn("Time_End_Minute",   typeof(decimal)),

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

                new DbAssignColumn("Time_Validity_NEGATIVE", typeof(bool))
            );

            // Each user selection change republishes the row keys to the view.
            m_ListBox.SelectedIndexChanged += new EventHandler(SelectedIndexChanged);
		}

		private void SelectedIndexChanged(object sender, EventArgs e)
		{
			DataRow row = GetSelectedRow();
			// With no selection, or a deleted row, Id is published as -1 and CondId stays the
			// parent's condition (the list reads it too). They are set between
			// ProvidedUpdateBegin and ProvidedUpdateEnd.
			if(row == null || row.RowState == DataRowState.Deleted)
			{
				m_View.ProvidedUpdateBegin();
				m_View.SetProvidedPar("Id", -1m);
				m_View.SetProvidedPar("CondId", m_View.GetProvidedParFromParent("CondId") ?? -1m);
				m_View.ProvidedUpdateEnd();
				return;
			}
			m_View.ProvidedUpdateBegin();
			m_View.SetProvidedPar("Id", row["Id"]);
            m_View.SetProvidedPar("CondId",  row["CondId"]);
			m_View.ProvidedUpdateEnd();
		}

		/// <summary>
		/// Get the currently selected row of the data grid.
		/// </summary>
		public DataRow GetSelectedRow()
		{
            // SelectedIndex is -1 when nothing is selected, and null is returned then.
            if (m_ListBox.SelectedIndex > -1)
            {
                return m_Rows[m_ListBox.SelectedIndex];
            }
            return null;
		}

		/// <summary>
		/// Set data grid item selection to given item
		/// </summary>
		public void SelectRow(DataRow row)
		{
			// A null row leaves the selection as it is; an Id not found in the list gives index
			// -1, which clears the selection.
			if(row != null)
				m_ListBox.SelectedIndex = GetItemIndex((decimal)row["Id"]);
		}

		/// <summary>
		/// Linear scan comparing each item's Id, e.g. items with Ids 5, 7, 9 and id 7 give 1; no
		/// match gives -1.
		/// </summary>
		private int GetItemIndex(decimal id)
		{
            int scan = 0;

            foreach (object obj in m_ListBox.Items)
            {
                if (((TcIntervalHelper)obj).Id == id)
                    return scan;
                scan++;
            }
            return -1;
		}

		#region IDbAssign ----------------------------------------------------------
		override public void ClearData()
		{
			// The visible items are emptied first, then the base class clears its own data.
			m_ListBox.Items.Clear();
			base.ClearData();
		}

		override public void SetData(Wrapper.SetDataEvent e)
		{
            // The old selection is captured before the list is cleared, so the same interval can
            // be reselected by Id after the rebuild.
            TcIntervalHelper toSelect = (TcIntervalHelper)m_ListBox.SelectedItem;
			m_ListBox.Items.Clear();

			decimal cond_id;
			// If the condition parameter does not parse as a decimal, the list stays empty and
			// nothing is republished.
			if(!decimal.TryParse(m_View.Accessor.FormatParam("Par(CondId)"), out cond_id))
				return;

			DataView view = GetPar(m_Par);
            
            // The filter is built by concatenation, so a condition id of 12 gives the expression
            // CondId=12.
            m_Rows = view.Table.Select("CondId=" + cond_id);

            foreach(DataRow row in m_Rows)
			{
				if(row.RowState == DataRowState.Deleted)
					continue;

                TcIntervalHelper interval = new TcIntervalHelper(row);

                m_ListBox.Items.Add(interval);
                
                // The remembered item is swapped for the new instance with the same Id, because
                // SelectedItem has to refer to one of the freshly added objects.
                if (toSelect != null && interval.Id == toSelect.Id)
                    toSelect = interval;
            }

            if(toSelect != null)
                m_ListBox.SelectedItem = toSelect;

			// Called directly so the view's provided parameters follow the rebuilt list even when
			// no selection event fires, such as when the list ends up empty.
			SelectedIndexChanged(null, null);
        }
		#endregion

		public void Delete()
		{
			DataRow row = GetSelectedRow();
			if(row == null)
				return;

			// The deletion runs between Begin and End on the accessor, with no completion
			// callback.
			m_View.Accessor.Begin(null);
			m_View.Accessor.Delete(row);
			m_View.Accessor.End();
		}
	}
}
