/*
 * Binds one column of the current row to a WinForms control: FillControl copies Value into the
 * control, ClearControl empties it, and a control event turns the user's edit back into Value.
 * Each binder raises m_Filling around its own writes to the control, so the events those writes
 * fire are not taken for user edits. The text binder can also hold text that code put into the
 * control and write it when the next update event for that row arrives. The IP binder converts
 * between dotted text and a 20-byte address array.
 */
using System;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using CommonUtils;

namespace Wrapper
{
    /// <summary>
    /// Shows a column as the Text of a control (text box, label ...). An edit is written back when
    /// the control loses focus (or a save validates it), or at every change with instantChangeValue;
    /// text that code sets into the control without focus is written with the next change of its
    /// row (e.g. a bound combo's pick that set it). Text that does not convert to the column's type
    /// is replaced by the stored value again; unchanged text writes nothing.
    /// </summary>
    public class DbAssignControl : DbAssignSingle
    {
        Control m_Control;
        bool m_ReadOnly;
        bool m_Instant;
        bool m_Filling;
        /// <summary>
        /// Row that was current when code, not the user and not a fill, changed the text; SetData
        /// consumes it and then clears it.
        /// </summary>
        DataRow m_SetRow;

        public event WrapperStringDel Filled;
        public event WrapperVoidDel Cleared;

        public DbAssignControl(IDbCommonView view, Control control, Control caption, int par, string column)
            : this(view, control, caption, par, column, typeof(object), false, false)
        {
        }

        public DbAssignControl(IDbCommonView view, Control control, Control caption, int par, string column, Type type, bool readOnly, bool instantChangeValue)
            : base(view, caption, par, column, type)
        {
            m_Control = control;
            m_ReadOnly = readOnly;
            m_Instant = instantChangeValue;
            AddControl(control);
            AddControl(caption);
            // OR-ing with the current flag keeps a text box read-only if it already was, even when
            // readOnly is false.
            if (control is TextBoxBase)
                ((TextBoxBase)control).ReadOnly = readOnly || ((TextBoxBase)control).ReadOnly;
            control.TextChanged += Control_TextChanged;
            control.Validated += Control_Validated;
        }

        public Control Control
        {
            get { return m_Control; }
        }

        protected override void FillControl()
        {
            string text = Format(Value);
            // While m_Filling is set, Control_TextChanged clears m_SetRow instead of writing, so a
            // fill also drops any pending code-set text.
            m_Filling = true;
            m_Control.Text = text;
            m_Filling = false;
            if (Filled != null)
                Filled(text);
        }

        protected override void ClearControl()
        {
            m_Filling = true;
            m_Control.Text = "";
            m_Filling = false;
            if (Cleared != null)
                Cleared();
        }

        /// <summary>
        /// WriteBack also uses this to compare, so the same format decides whether text changed;
        /// for example the bytes {1, 171} show as "01-AB".
        /// </summary>
        static string Format(object value)
        {
            if (value == null || value == DBNull.Value)
                return "";
            if (value is byte[])
                return BitConverter.ToString((byte[])value);
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Instant mode writes every non-fill change at once. Otherwise a fill or a focused control
        /// leaves nothing pending, because a focused edit is written on Validated. Any other change
        /// remembers the current row.
        /// </summary>
        void Control_TextChanged(object sender, EventArgs e)
        {
            if (m_Instant && !m_Filling)
                WriteBack(false);
            else
                m_SetRow = m_Filling || m_Control.Focused ? null : GetRow();
        }

        /// <summary>
        /// The pending text is written only for an Update event on the very row it was typed for; a
        /// reload (null) or another row's event discards it. The write comes before base.SetData
        /// because that call may refill the control and overwrite the text.
        /// </summary>
        public override void SetData(SetDataEvent e)
        {
            DataRow row = m_SetRow;
            m_SetRow = null;
            if (row != null && e != null && e.m_Row == row && e.m_Type == SetDataEventType.Update)
                WriteBack(false);
            base.SetData(e);
        }

        void Control_Validated(object sender, EventArgs e)
        {
            // restore is true here, so text that fails to convert on leaving the control is
            // replaced by the stored value again.
            if (!m_Filling)
                WriteBack(true);
        }

        void WriteBack(bool restore)
        {
            // Returns without writing when the binder is read-only, there is no row, or the text
            // equals the formatted stored value.
            if (m_ReadOnly || GetRow() == null || m_Control.Text == Format(Value))
                return;
            // The target type comes from the row's table column, not from the type given to the
            // constructor.
            Type type = GetRow().Table.Columns[m_Column].DataType;
            object val;
            try
            {
                // Empty text becomes DBNull except for string columns, which store "". For an
                // Int32 column, "12" gives 12 and "abc" throws, which the catch below handles.
                if (m_Control.Text.Length == 0 && type != typeof(string))
                    val = DBNull.Value;
                else
                    val = Convert.ChangeType(m_Control.Text, type, CultureInfo.CurrentCulture);
            }
            catch (Exception)
            {
                // Instant writes pass restore false, so half-typed text that does not convert yet
                // stays in the control.
                if (restore)
                    FillControl();
                return;
            }
            Value = val;
        }
    }

    /// <summary>
    /// A check box on a boolean (or 0/1 number) column.
    /// </summary>
    public class DbAssignCheckBox : DbAssignSingle
    {
        CheckBox m_CheckBox;
        bool m_Filling;

        public DbAssignCheckBox(IDbCommonView view, CheckBox checkbox, Control caption, int par, string column)
            : base(view, caption, par, column, typeof(object))
        {
            m_CheckBox = checkbox;
            AddControl(checkbox);
            AddControl(caption);
            checkbox.CheckedChanged += CheckBox_CheckedChanged;
        }

        protected override void FillControl()
        {
            object val = Value;
            m_Filling = true;
            // Convert.ToBoolean makes any nonzero number true; null and DBNull show as unchecked.
            m_CheckBox.Checked = val != null && val != DBNull.Value && Convert.ToBoolean(val);
            m_Filling = false;
        }

        protected override void ClearControl()
        {
            m_Filling = true;
            m_CheckBox.Checked = false;
            m_Filling = false;
        }

        void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (m_Filling || GetRow() == null)
                return;
            // A bool column gets a bool; any other column type gets 1 or 0.
            if (GetRow().Table.Columns[m_Column].DataType == typeof(bool))
                Value = m_CheckBox.Checked;
            else
                Value = m_CheckBox.Checked ? 1 : 0;
        }
    }

    /// <summary>
    /// A number column in a NumericUpDown, shown multiplied by mult.
    /// </summary>
    public class DbAssignNumericUpDown : DbAssignSingle
    {
        NumericUpDown m_UpDown;
        decimal m_Mult;
        bool m_Filling;

        public DbAssignNumericUpDown(IDbCommonView view, NumericUpDown up_down, Control caption, int par, string column, decimal mult)
            : base(view, caption, par, column, typeof(object))
        {
            m_UpDown = up_down;
            // A mult of 0 becomes 1, since UpDown_ValueChanged divides by it.
            m_Mult = mult == 0 ? 1 : mult;
            AddControl(up_down);
            AddControl(caption);
            up_down.ValueChanged += UpDown_ValueChanged;
        }

        protected override void FillControl()
        {
            object val = Value;
            // With mult 10, a stored 5 is shown as 50.
            decimal shown = val == null || val == DBNull.Value ? 0 : Convert.ToDecimal(val) * m_Mult;
            m_Filling = true;
            // Clamped because NumericUpDown rejects values outside Minimum..Maximum; the clamped
            // value is not written back, since m_Filling is set.
            m_UpDown.Value = Math.Max(m_UpDown.Minimum, Math.Min(m_UpDown.Maximum, shown));
            m_Filling = false;
        }

        protected override void ClearControl()
        {
            m_Filling = true;
            // Shows 0 clamped into the range, so a Minimum of 1 shows 1.
            m_UpDown.Value = Math.Max(m_UpDown.Minimum, Math.Min(m_UpDown.Maximum, 0));
            m_Filling = false;
        }

        void UpDown_ValueChanged(object sender, EventArgs e)
        {
            // Undoes the scaling: 50 shown with mult 10 writes 5.
            if (!m_Filling)
                Value = m_UpDown.Value / m_Mult;
        }
    }

    /// <summary>
    /// An IP address column (the 20-byte address of the device: byte 0 the family, 4 for IPv4,
    /// the IPv4 address in bytes 4 to 7; all zero for no address) in an IpAddress control. A
    /// disappearing binder hides its controls instead of disabling them.
    /// </summary>
    public class DbAssignIpAddress : DbAssignSingle
    {
        public const int AddrSize = 20;
        const int FamilyIPv4 = 4;
        const int AddrOffset = 4;

        IpAddress m_IpAddr;
        bool m_Disappearing;
        bool m_Filling;

        public DbAssignIpAddress(IDbCommonView view, IpAddress ipAddr, Control caption, int par, string column, bool disappearing)
            : base(view, caption, par, column, typeof(object))
        {
            m_IpAddr = ipAddr;
            m_Disappearing = disappearing;
            AddControl(ipAddr);
            AddControl(caption);
            ipAddr.Validated += IpAddr_Validated;
        }

        /// <summary>
        /// A disappearing binder sets Visible on every Control in m_Controls, caption included,
        /// instead of enabling or disabling them.
        /// </summary>
        public override void SetEnabled(bool enabled)
        {
            if (!m_Disappearing)
            {
                base.SetEnabled(enabled);
                return;
            }
            foreach (object control in m_Controls)
                if (control is Control)
                    ((Control)control).Visible = enabled;
        }

        /// <summary>
        /// The address typed in the control; all zero when it is empty or not a valid address.
        /// </summary>
        public static byte[] Addr2Cdri(IpAddress addr)
        {
            return Text2Cdri(addr.Text);
        }

        public static void Cdri2Addr(IpAddress addr, byte[] cdri)
        {
            addr.Text = Cdri2Text(cdri);
        }

        internal static byte[] Text2Cdri(string text)
        {
            byte[] cdri = new byte[AddrSize];
            int[] fields = IpAddress.Parse(text);
            if (fields == null)
                return cdri;
            cdri[0] = FamilyIPv4;
            for (int i = 0; i < 4; i++)
                cdri[AddrOffset + i] = (byte)fields[i];
            return cdri;
        }

        internal static string Cdri2Text(byte[] cdri)
        {
            // A null array, one shorter than 8 bytes, or a family byte other than 4 gives empty
            // text.
            if (cdri == null || cdri.Length < AddrOffset + 4 || cdri[0] != FamilyIPv4)
                return "";
            return string.Format("{0}.{1}.{2}.{3}", cdri[AddrOffset], cdri[AddrOffset + 1], cdri[AddrOffset + 2], cdri[AddrOffset + 3]);
        }

        protected override void FillControl()
        {
            m_Filling = true;
            // A value that is not a byte array passes null here, so the control shows empty text.
            Cdri2Addr(m_IpAddr, Value as byte[]);
            m_Filling = false;
        }

        protected override void ClearControl()
        {
            m_Filling = true;
            m_IpAddr.Text = "";
            m_Filling = false;
        }

        void IpAddr_Validated(object sender, EventArgs e)
        {
            if (m_Filling || GetRow() == null)
                return;
            byte[] cdri = Addr2Cdri(m_IpAddr);
            byte[] old = Value as byte[];
            // Contents are compared through their Base64 strings, so re-entering the stored
            // address writes nothing.
            if (old != null && old.Length == cdri.Length && Convert.ToBase64String(old) == Convert.ToBase64String(cdri))
                return;
            Value = cdri;
        }
    }

    /// <summary>
    /// A number column edited bit by bit in a BitEdit.
    /// </summary>
    public class DbAssignBitEdit : DbAssignSingle
    {
        BitEdit m_BitEdit;
        bool m_Filling;

        public DbAssignBitEdit(IDbCommonView view, BitEdit bitedit, Control caption, int par, string column_name)
            : base(view, caption, par, column_name, typeof(object))
        {
            m_BitEdit = bitedit;
            AddControl(bitedit);
            AddControl(caption);
            bitedit.ValueChanged += BitEdit_ValueChanged;
        }

        protected override void FillControl()
        {
            object val = Value;
            m_Filling = true;
            // The column is read as Int64; null and DBNull show as 0.
            m_BitEdit.Value = val == null || val == DBNull.Value ? 0 : Convert.ToInt64(val);
            m_Filling = false;
        }

        protected override void ClearControl()
        {
            m_Filling = true;
            m_BitEdit.Value = 0;
            m_Filling = false;
        }

        void BitEdit_ValueChanged(object sender, EventArgs e)
        {
            if (!m_Filling)
                Value = m_BitEdit.Value;
        }
    }
}
