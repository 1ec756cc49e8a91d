/*
 * A grid combo-box column for cause values. Standard causes from CP_CAUSE_ENUM appear under their
 * localized CAUSE_ text, and user causes appear under the Name stored for them in the cause
 * parameter table. Get turns a cell value into display text. BeginEdit fills the grid's combo box
 * with the same two groups and selects the current value. Both methods reach the parameter view
 * through the index passed to the constructor, which AddParams obtains from the view.
 */
namespace AdminAPI.CC.Common
{
    #region Using

    using System;
    using System.Data;
    using System.Windows.Forms;
    using CommonUtils;
    using Wrapper;

    #endregion

    /// <summary>
    /// Description of DbFastDataGridCause.
    /// </summary>
    public class DbFastDataGridCause : DbFastDataGridComboBox
    {
        private int m_CausePar;
        /// <summary>
        /// When false, ANY_OTHER is shown as invalid and is left out of the edit list. NONE is
        /// treated that way in every case.
        /// </summary>
        private bool m_WantAnyOther;

        public DbFastDataGridCause(DbAssignFastDataGrid grid, int cause_par, bool want_any_other)
            : base(grid)
        {
            m_CausePar = cause_par;
            m_WantAnyOther = want_any_other;
        }

        public static int AddParams(DbBasicView view)
        {
            return CausesHelper.AddParams(view);
        }

        public override string Get(DataRow row, bool edit)
        {
            if (ColumnPos == -1)
                return "";

            object value = row[ColumnPos];
            DataView view = m_Grid.GetNeededPar(m_CausePar);
            if (view == null)
                return "";

            // A non-negative result, including 0 for USER_00, marks a user cause, which is
            // resolved through the parameter table below. Any other value is checked as a standard
            // enum item.
            int userCauseValue = CausesHelper.GetUserCauseId(value.ToString());
            if (userCauseValue < 0)
            {
                if (value.ToString() == "NONE")
                    return National.GetText("CAUSE_INVALID");
                if (value.ToString() == "ANY_OTHER" && ! m_WantAnyOther)
                    return National.GetText("CAUSE_INVALID");

                DbEnum upRequestEnum = DbMain.GetEnumByName("CP_CAUSE_ENUM");
                if (upRequestEnum == null)
                    return National.GetText("CAUSE_INVALID");

                int upRequestValue;
                // A value that is not in the enum shows as CAUSE_INVALID rather than as an unknown
                // localization key.
                if (! upRequestEnum.GetValue(value.ToString(), out upRequestValue))
                    return National.GetText("CAUSE_INVALID");


                return National.GetText("CAUSE_" + value);
            }

            int nameSent = view.Table.Columns.IndexOf("Name");
            int valueSent = view.Table.Columns.IndexOf("CauseValue");
            if (nameSent == -1 || valueSent == -1)
                return "";

            // The row is matched on CauseValue by object equality. A user id with no row falls
            // back to the default caption followed by the number, so USER_05 shows the default
            // text and then 5.
            foreach (DataRowView rowView in view)
            {
                if (rowView.Row[valueSent].Equals(value))
                    return rowView.Row[nameSent].ToString();
            }

            return National.GetText("CAUSE_USER_CAUSE_DEFAULT") + " " + userCauseValue.ToString();
        }

        public override bool BeginEdit(DataRow row)
        {
            if (Grid == null || ColumnPos == -1)
                return false;

            ComboBox comboBox = Grid.GetComboBox();
            Object value = row[ColumnPos];

            Wrapper.DbFastDataGridComboBox.Item selectedItem = null;

            comboBox.Sorted = m_Sorted;
            comboBox.Items.Clear();


            DbEnum comboEnum = DbMain.GetEnumByName("CP_CAUSE_ENUM");
            if (comboEnum == null)
                return false;

            foreach (DbEnumItem item in comboEnum.GetItems())
            {
                String value2 = item.Name;
                if (value2 == "NONE")
                    continue;
                if (value2 == "ANY_OTHER" && ! m_WantAnyOther)
                    continue;
                if (CausesHelper.GetUserCauseId(value2) >= 0)
                    continue;
                // Standard items take their CAUSE_ localization key as text. The user rows added
                // below take their stored Name and are built with false instead of true.
                DbFastDataGridComboBox.Item comboItem = new Wrapper.DbFastDataGridComboBox.Item("CAUSE_" + value2, value2, true);
                comboBox.Items.Add(comboItem);
                if (value2.Equals(value))
                    selectedItem = comboItem;
            }

            DataView view = m_Grid.GetNeededPar(m_CausePar);
            if (view == null)
                return false;

            int nameSent = view.Table.Columns.IndexOf("Name");
            int valueSent = view.Table.Columns.IndexOf("CauseValue");
            if (nameSent == -1 || valueSent == -1)
                return false;

            foreach (DataRowView rowView in view)
            {
                DbFastDataGridComboBox.Item comboItem = new DbFastDataGridComboBox.Item((String)rowView.Row[nameSent], rowView.Row[valueSent], false);
                comboBox.Items.Add(comboItem);
                if (rowView.Row[valueSent].Equals(value))
                    selectedItem = comboItem;
            }

            // A value that matches neither group starts on the first item, if there is one.
            if (selectedItem != null)
                comboBox.SelectedItem = selectedItem;
            else if (comboBox.Items.Count > 0)
                comboBox.SelectedIndex = 0;

            // The edited row is kept in m_Row before the grid shows the filled combo box.
            m_Row = row;
            Grid.SetComboBox();

            return true;
        }
    }
}
