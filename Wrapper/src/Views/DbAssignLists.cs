/*
 * Binds WinForms list controls and a plain control to the DbAssignEnum item logic. The combo box
 * and list box give their Items collection to the base through SetCollection, run base.Fill, and
 * then copy the base's SelectedItem into the control. When the user picks an item, their
 * SelectedIndexChanged handler passes it back to the base's SelectedItem. A private m_Filling flag
 * mutes that handler while the binder itself changes the items or the selection, so those changes
 * are not taken as a user's pick. The label variant has no handler and only shows the selected
 * item's text.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;

namespace Wrapper
{
    /// <summary>
    /// A combo box listing the items of its fillers; with a bound column the picked item's value
    /// is written to the column of the parameter's first row. CheckRows makes it inaccessible while
    /// the bound parameter has no row.
    /// </summary>
    public class DbAssignComboBox : DbAssignEnum
    {
        protected ComboBox m_Combo;
        /// <summary>
        /// While true, Combo_SelectedIndexChanged returns at once, so item and selection changes
        /// made by Fill, SelectItem and SelectItemNonEvented are not sent back to the base.
        /// </summary>
        bool m_Filling;
        bool m_CheckRows = true;

        public DbAssignComboBox(DbBasicView view, ComboBox combo, Control caption)
            : base(view, caption)
        {
            Init(combo);
        }

        public DbAssignComboBox(DbBasicView view, ComboBox combo, Control caption, int par, string column)
            : base(view, caption, par, column)
        {
            Init(combo);
        }

        void Init(ComboBox combo)
        {
            m_Combo = combo;
            AddControl(combo);
            SetCollection(combo.Items);
            combo.SelectedIndexChanged += Combo_SelectedIndexChanged;
        }

        public bool CheckRows
        {
            get { return m_CheckRows; }
            set { m_CheckRows = value; }
        }

        /// <summary>
        /// A fixed item whose text is a National key.
        /// </summary>
        public DbAssignEnumFillerConst AddConstFiller(object value, string text)
        {
            return AddConstFiller(value, text, true);
        }

        public override void Fill()
        {
            // The try/finally clears the guard even if base.Fill throws; otherwise the combo would
            // ignore every later user pick.
            m_Filling = true;
            try
            {
                base.Fill();
            }
            finally
            {
                m_Filling = false;
            }
            // Runs after the guard is cleared, because SelectItem sets and restores the guard
            // itself.
            SelectItem();
            // Only the binder built with par and column has m_Column set. When parameter 0 is
            // missing or has no rows, Accessible goes false and the combo is disabled through
            // RefreshEnabled. Nothing in Fill sets Accessible back to true.
            if (m_CheckRows && m_Column != null)
            {
                DataView par = GetPar(0);
                if (par == null || par.Count == 0)
                    Accessible = false;
            }
        }

        protected override void SelectItem()
        {
            // The guard's previous state is saved and restored, not just cleared. When SelectItem
            // is reached while Fill's guard is on, the guard stays on afterwards.
            bool filling = m_Filling;
            m_Filling = true;
            m_Combo.SelectedItem = SelectedItem;
            // With no selected item, index -1 makes sure nothing stays shown as picked.
            if (SelectedItem == null)
                m_Combo.SelectedIndex = -1;
            m_Filling = filling;
        }

        /// <summary>
        /// Selects the item and writes its value without raising UserValueChanged.
        /// </summary>
        public void SelectItemNonEvented(object item)
        {
            // Any item that is not a DbAssignEnumItem writes null as the value.
            DbAssignEnumItem enumItem = item as DbAssignEnumItem;
            // The guard covers only the control assignment; SetSelectedValue runs after the guard
            // is cleared.
            m_Filling = true;
            m_Combo.SelectedItem = item;
            m_Filling = false;
            SetSelectedValue(enumItem == null ? null : enumItem.m_Value);
        }

        void Combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The handler also does nothing while the base's m_Change is set.
            if (m_Filling || m_Change)
                return;
            // An entry that is not a DbAssignEnumItem becomes a null selection.
            SelectedItem = m_Combo.SelectedItem as DbAssignEnumItem;
        }
    }

    /// <summary>
    /// A list box listing the items of its fillers (see DbAssignComboBox).
    /// </summary>
    public class DbAssignListBox : DbAssignEnum
    {
        protected ListBox m_ListBox;
        bool m_Filling;
        bool m_CheckRows = true;

        /// <summary>
        /// Builds the list box with no caption control.
        /// </summary>
        public DbAssignListBox(DbBasicView view, ListBox list_box)
            : this(view, list_box, null)
        {
        }

        public DbAssignListBox(DbBasicView view, ListBox list_box, Control caption)
            : base(view, caption)
        {
            m_ListBox = list_box;
            AddControl(list_box);
            SetCollection(list_box.Items);
            list_box.SelectedIndexChanged += ListBox_SelectedIndexChanged;
        }

        public bool CheckRows
        {
            get { return m_CheckRows; }
            set { m_CheckRows = value; }
        }

        public override void Fill()
        {
            // Same guard and try/finally as in the combo's Fill, so the list box's handler ignores
            // the filling.
            m_Filling = true;
            try
            {
                base.Fill();
            }
            finally
            {
                m_Filling = false;
            }
            SelectItem();
            // Same row check as the combo: a bound list box becomes inaccessible while parameter 0
            // has no row.
            if (m_CheckRows && m_Column != null)
            {
                DataView par = GetPar(0);
                if (par == null || par.Count == 0)
                    Accessible = false;
            }
        }

        protected override void SelectItem()
        {
            // Saves and restores the guard as the combo's SelectItem does.
            bool filling = m_Filling;
            m_Filling = true;
            m_ListBox.SelectedItem = SelectedItem;
            if (SelectedItem == null)
                m_ListBox.SelectedIndex = -1;
            m_Filling = filling;
        }

        void ListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skips the binder's own changes and those made while m_Change is set. A user pick is
            // passed to the base's SelectedItem.
            if (m_Filling || m_Change)
                return;
            SelectedItem = m_ListBox.SelectedItem as DbAssignEnumItem;
        }
    }

    /// <summary>
    /// Shows the text of the enum item of a column in a control (a label); read only.
    /// </summary>
    public class DbAssignEnumControl : DbAssignEnum
    {
        Control m_Control;

        public DbAssignEnumControl(DbBasicView view, Control control, Control caption, int par, string column)
            : base(view, caption, par, column)
        {
            m_Control = control;
            AddControl(control);
            // A label has no Items list, so the binder gives the base a private ArrayList as its
            // collection.
            SetCollection(new ArrayList());
        }

        protected override void SelectItem()
        {
            // With no item the label is emptied; otherwise it shows the item's ToString.
            m_Control.Text = SelectedItem == null ? "" : SelectedItem.ToString();
        }
    }
}
