/*
 * Binders that each tie one column of the first row of a parameter to WinForms controls, built on
 * DbAssignSingle. When data arrives, DbAssignSingle calls FillControl or ClearControl, and user
 * events write back through Value; Value ignores the write when there is no row or the value has
 * not changed. Each binder that handles control events keeps an m_Filling flag while it sets its
 * own controls, so the events those assignments raise are not written back. The two default pairs
 * keep def in the column while the check box means default, and otherwise store the spinner or
 * track bar value. Two grid items turn address values into cell text.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using CommonUtils;

namespace Wrapper
{
    /// <summary>
    /// A number with a "default" check box: while the box says default, the column holds def and
    /// the spinner is disabled; otherwise the column holds the spinner value (multiplied by mult,
    /// or divided when is_divider). default_checked tells whether a checked box means default.
    /// Leaving default starts from nondefault.
    /// </summary>
    public class DbAssignDefaultNumericUpDown : DbAssignSingle
    {
        CheckBox m_Check;
        NumericUpDown m_UpDown;
        /// <summary>
        /// The Checked state of the box that means default.
        /// </summary>
        bool m_DefaultChecked;
        decimal m_Def;
        /// <summary>
        /// Kept in stored units and put through ToShown before it is shown in the spinner.
        /// </summary>
        decimal m_NonDefault;
        decimal m_Mult;
        bool m_Divider;
        bool m_Filling;

        public DbAssignDefaultNumericUpDown(IDbCommonView view, CheckBox check_box, NumericUpDown up_down, Control caption, int par, string column, bool default_checked, decimal def, decimal nondefault, decimal mult)
            : this(view, check_box, up_down, caption, par, column, default_checked, def, nondefault, mult, false)
        {
        }

        public DbAssignDefaultNumericUpDown(IDbCommonView view, CheckBox check_box, NumericUpDown up_down, Control caption, int par, string column, bool default_checked, decimal def, decimal nondefault, decimal mult, bool is_divider)
            : base(view, caption, par, column, typeof(object))
        {
            m_Check = check_box;
            m_UpDown = up_down;
            m_DefaultChecked = default_checked;
            m_Def = def;
            m_NonDefault = nondefault;
            // A zero multiplier would make ToStored or ToShown divide by zero, so zero is replaced
            // by 1.
            m_Mult = mult == 0 ? 1 : mult;
            m_Divider = is_divider;
            AddControl(check_box);
            AddControl(up_down);
            AddControl(caption);
            check_box.CheckedChanged += Check_CheckedChanged;
            up_down.ValueChanged += UpDown_ValueChanged;
        }

        /// <summary>
        /// Example with mult 1000: without is_divider, a stored 0.5 is shown as 500 and
        /// ToStored(500) gives back 0.5. With is_divider, a stored 2500 is shown as 2.5.
        /// </summary>
        decimal ToShown(decimal value)
        {
            return m_Divider ? value / m_Mult : value * m_Mult;
        }

        decimal ToStored(decimal shown)
        {
            return m_Divider ? shown * m_Mult : shown / m_Mult;
        }

        bool IsDefaultChecked
        {
            get { return m_Check.Checked == m_DefaultChecked; }
        }

        void SetUpDown(decimal shown)
        {
            // Clamped because NumericUpDown.Value throws outside Minimum..Maximum. With a range of
            // 0..100, 250 becomes 100.
            m_UpDown.Value = Math.Max(m_UpDown.Minimum, Math.Min(m_UpDown.Maximum, shown));
        }

        protected override void FillControl()
        {
            object val = Value;
            // A null or DBNull column counts as def, so the binder shows the default state.
            decimal value = val == null || val == DBNull.Value ? m_Def : Convert.ToDecimal(val);
            m_Filling = true;
            bool isDefault = value == m_Def;
            m_Check.Checked = isDefault ? m_DefaultChecked : !m_DefaultChecked;
            // The Enabled && Accessible check is needed because FillControl can run while the
            // binder is disabled. The spinner is enabled only when the value is not default.
            SetUpDown(ToShown(isDefault ? m_NonDefault : value));
            m_UpDown.Enabled = Enabled && Accessible && !isDefault;
            m_Filling = false;
        }

        protected override void ClearControl()
        {
            m_Filling = true;
            // Clearing puts the box in the default state and the spinner at 0, clamped into its
            // range.
            m_Check.Checked = m_DefaultChecked;
            SetUpDown(0);
            m_Filling = false;
        }

        public override void SetEnabled(bool enabled)
        {
            // The base sets every added control, the spinner included. When enabling, the spinner
            // is turned off again while the box says default.
            base.SetEnabled(enabled);
            if (enabled)
                m_UpDown.Enabled = !IsDefaultChecked;
        }

        void Check_CheckedChanged(object sender, EventArgs e)
        {
            if (m_Filling)
                return;
            // Going to default writes def. Leaving default first sets the spinner to nondefault
            // under the guard, so UpDown_ValueChanged does not write too. The clamped spinner
            // value is then written once. Example: nondefault 0.5, mult 1000, range 0..100: the
            // spinner shows 100 and 0.1 is stored.
            if (IsDefaultChecked)
                Value = m_Def;
            else
            {
                m_Filling = true;
                SetUpDown(ToShown(m_NonDefault));
                m_Filling = false;
                Value = ToStored(m_UpDown.Value);
            }
            m_UpDown.Enabled = !IsDefaultChecked;
        }

        void UpDown_ValueChanged(object sender, EventArgs e)
        {
            // The spinner writes only while the box does not say default; the Value setter
            // converts the decimal to the column's type.
            if (!m_Filling && !IsDefaultChecked)
                Value = ToStored(m_UpDown.Value);
        }
    }

    /// <summary>
    /// The DbAssignDefaultNumericUpDown rules with a track bar (no multiplier).
    /// </summary>
    public class DbAssignDefaultTrackBar : DbAssignSingle
    {
        CheckBox m_Check;
        TrackBar m_Track;
        bool m_DefaultChecked;
        decimal m_Def;
        decimal m_NonDefault;
        bool m_Filling;

        public DbAssignDefaultTrackBar(IDbCommonView view, CheckBox check_box, TrackBar track_bar, Control caption, int par, string column, bool default_checked, decimal def, decimal nondefault)
            : base(view, caption, par, column, typeof(object))
        {
            m_Check = check_box;
            m_Track = track_bar;
            m_DefaultChecked = default_checked;
            m_Def = def;
            m_NonDefault = nondefault;
            AddControl(check_box);
            AddControl(track_bar);
            AddControl(caption);
            check_box.CheckedChanged += Check_CheckedChanged;
            track_bar.ValueChanged += Track_ValueChanged;
        }

        bool IsDefaultChecked
        {
            get { return m_Check.Checked == m_DefaultChecked; }
        }

        void SetTrack(decimal value)
        {
            // After clamping, the cast to int drops the fraction: with a range of 0..10, 7.9 gives
            // 7 and 12 gives 10.
            m_Track.Value = (int)Math.Max(m_Track.Minimum, Math.Min(m_Track.Maximum, value));
        }

        protected override void FillControl()
        {
            object val = Value;
            decimal value = val == null || val == DBNull.Value ? m_Def : Convert.ToDecimal(val);
            bool isDefault = value == m_Def;
            m_Filling = true;
            m_Check.Checked = isDefault ? m_DefaultChecked : !m_DefaultChecked;
            // Unlike the spinner, the stored value is the track position itself, with no
            // multiplier.
            SetTrack(isDefault ? m_NonDefault : value);
            m_Track.Enabled = Enabled && Accessible && !isDefault;
            m_Filling = false;
        }

        protected override void ClearControl()
        {
            m_Filling = true;
            m_Check.Checked = m_DefaultChecked;
            // Clearing moves the track to its minimum in the default state.
            SetTrack(m_Track.Minimum);
            m_Filling = false;
        }

        public override void SetEnabled(bool enabled)
        {
            base.SetEnabled(enabled);
            if (enabled)
                m_Track.Enabled = !IsDefaultChecked;
        }

        void Check_CheckedChanged(object sender, EventArgs e)
        {
            if (m_Filling)
                return;
            if (IsDefaultChecked)
                Value = m_Def;
            else
            {
                m_Filling = true;
                // Same order as the spinner version: move to nondefault under the guard, then
                // write the clamped position once.
                SetTrack(m_NonDefault);
                m_Filling = false;
                // The Value setter converts this decimal to the column's type.
                Value = (decimal)m_Track.Value;
            }
            m_Track.Enabled = !IsDefaultChecked;
        }

        void Track_ValueChanged(object sender, EventArgs e)
        {
            if (!m_Filling && !IsDefaultChecked)
                Value = (decimal)m_Track.Value;
        }
    }

    /// <summary>
    /// A byte array column (MAC address ...) as hex bytes joined by a separator. bad_format is shown
    /// while the stored or typed value has fewer than min or more than max bytes or is not hex.
    /// </summary>
    public class DbAssignHexBox : DbAssignSingle
    {
        TextBox m_Text;
        Control m_BadFormat;
        int m_Min;
        int m_Max;
        char m_Separator;
        bool m_Filling;

        public DbAssignHexBox(IDbCommonView view, TextBox text, Control caption, Control bad_format, int min_bytes, int max_bytes, char separator, int par, string column)
            : base(view, caption, par, column, typeof(object))
        {
            m_Text = text;
            m_BadFormat = bad_format;
            m_Min = min_bytes;
            m_Max = max_bytes;
            m_Separator = separator;
            AddControl(text);
            AddControl(caption);
            if (bad_format != null)
                bad_format.Visible = false;
            text.Validated += Text_Validated;
        }

        string Format(byte[] bytes)
        {
            // Each byte becomes two uppercase hex digits. Example: {0x00, 0x1A, 0xFF} with ':'
            // gives "00:1A:FF"; an empty array gives "".
            StringBuilder b = new StringBuilder();
            foreach (byte x in bytes)
            {
                if (b.Length != 0)
                    b.Append(m_Separator);
                b.Append(x.ToString("X2"));
            }
            return b.ToString();
        }

        byte[] Parse(string text)
        {
            // The part count is checked before any parsing. Example: "00:1a:ff" with min 3 and max
            // 6 gives three bytes. Empty text is one empty part, which TryParse rejects, so it
            // always returns null. A part too big for a byte, such as "1FF", also returns null.
            string[] parts = text.Trim().Split(m_Separator);
            if (parts.Length < m_Min || parts.Length > m_Max)
                return null;
            byte[] bytes = new byte[parts.Length];
            for (int i = 0; i < parts.Length; i++)
                if (!byte.TryParse(parts[i].Trim(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out bytes[i]))
                    return null;
            return bytes;
        }

        void ShowBadFormat(bool bad)
        {
            if (m_BadFormat != null)
                m_BadFormat.Visible = bad;
        }

        protected override void FillControl()
        {
            byte[] bytes = Value as byte[];
            m_Filling = true;
            m_Text.Text = bytes == null ? "" : Format(bytes);
            m_Filling = false;
            // The indicator also shows when the column is DBNull or not a byte array, since bytes
            // is then null.
            ShowBadFormat(bytes == null || bytes.Length < m_Min || bytes.Length > m_Max);
        }

        protected override void ClearControl()
        {
            m_Filling = true;
            m_Text.Text = "";
            m_Filling = false;
            ShowBadFormat(false);
        }

        void Text_Validated(object sender, EventArgs e)
        {
            // Validated fires when focus leaves the box. It is skipped while filling, for a
            // read-only box, or when there is no row, where Value would drop the write anyway.
            if (m_Filling || m_Text.ReadOnly || GetRow() == null)
                return;
            byte[] bytes = Parse(m_Text.Text);
            // On bad text the indicator shows, the row keeps its old value and the typed text
            // stays in the box.
            ShowBadFormat(bytes == null);
            if (bytes != null)
                Value = bytes;
        }
    }

    /// <summary>
    /// A column shown by a group of radio buttons, each standing for one value (Add).
    /// </summary>
    public class DbAssignRadioButton : DbAssignSingle
    {
        /// <summary>
        /// The buttons and their values, in the order Add was called.
        /// </summary>
        readonly List<KeyValuePair<RadioButton, object>> m_Buttons = new List<KeyValuePair<RadioButton, object>>();
        bool m_Filling;

        public DbAssignRadioButton(IDbCommonView view, Control caption, int par, string column)
            : base(view, caption, par, column, typeof(object))
        {
            AddControl(caption);
        }

        public void Add(RadioButton button, object value)
        {
            m_Buttons.Add(new KeyValuePair<RadioButton, object>(button, value));
            AddControl(button);
            button.CheckedChanged += Button_CheckedChanged;
        }

        static bool Same(object stored, object value)
        {
            // A null or DBNull column matches no button, so an empty column leaves every button
            // unchecked.
            if (stored == null || stored == DBNull.Value || value == null)
                return false;
            if (stored.GetType() == value.GetType())
                return stored.Equals(value);
            try
            {
                // When the types differ, the button's value is converted to the column's type.
                // Example: a stored byte 1 matches an int 1. A conversion that throws, such as
                // "abc" to int, counts as no match.
                return stored.Equals(Convert.ChangeType(value, stored.GetType()));
            }
            catch (Exception)
            {
                return false;
            }
        }

        protected override void FillControl()
        {
            object val = Value;
            m_Filling = true;
            foreach (KeyValuePair<RadioButton, object> b in m_Buttons)
                b.Key.Checked = Same(val, b.Value);
            m_Filling = false;
        }

        protected override void ClearControl()
        {
            m_Filling = true;
            foreach (KeyValuePair<RadioButton, object> b in m_Buttons)
                b.Key.Checked = false;
            m_Filling = false;
        }

        void Button_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecking a button also raises CheckedChanged; only the newly checked button
            // writes.
            if (m_Filling || !((RadioButton)sender).Checked)
                return;
            foreach (KeyValuePair<RadioButton, object> b in m_Buttons)
                if (b.Key == sender)
                    Value = b.Value;
        }
    }

    /// <summary>
    /// A boolean column shown by two radio buttons: the first stands for true, the second for false.
    /// </summary>
    public class DbAssignRadioButtonPair : DbAssignRadioButton
    {
        public DbAssignRadioButtonPair(IDbCommonView view, RadioButton true_button, RadioButton false_button, int par, string column)
            : base(view, null, par, column)
        {
            // Adds the two buttons with the values true and false; no caption is passed to the
            // base.
            Add(true_button, true);
            Add(false_button, false);
        }
    }

    /// <summary>
    /// A password column in a text box that hides what is typed.
    /// </summary>
    public class DbAssignPasswordControl : DbAssignControl
    {
        public DbAssignPasswordControl(IDbCommonView view, TextBox text_box, Control caption, int par, string column)
            : base(view, text_box, caption, par, column)
        {
            text_box.UseSystemPasswordChar = true;
        }
    }

    /// <summary>
    /// Grid column of an IP address stored as the device's 20-byte address (see DbAssignIpAddress).
    /// </summary>
    public class DbFastDataGridIpAddr : FastDataGridItem
    {
        public override string Get(DataRow row, bool edit)
        {
            // Empty text when there is no row, no column (-1), or the row is deleted or detached.
            // Reading the current value of a deleted row would throw.
            if (row == null || ColumnPos == -1 || row.RowState == DataRowState.Deleted || row.RowState == DataRowState.Detached)
                return "";
            return DbAssignIpAddress.Cdri2Text(row[ColumnPos] as byte[]);
        }

        public override void EndEdit(DataRow row)
        {
            if (Grid == null || ColumnPos == -1 || row == null)
                return;
            string text = Grid.GetTextBox().Text.Trim();
            // Text that matches the shown value writes nothing, so entering and leaving a cell
            // leaves the row untouched.
            if (text == Get(row, true))
                return;
            // Non-empty text that IpAddress.Parse rejects is dropped and the row is unchanged.
            // Empty text goes on to Text2Cdri.
            if (text.Length != 0 && IpAddress.Parse(text) == null)
                return;
            byte[] value = DbAssignIpAddress.Text2Cdri(text);
            row[ColumnPos] = value;
            row.EndEdit();
            EditDone(value, row);
        }
    }

    /// <summary>
    /// A number column shown as the progress of a UniversalProgressBar (clipped to 0..Max).
    /// </summary>
    public class DbAssignUniversalProgressBar : DbAssignSingle
    {
        UniversalProgressBar m_Bar;

        public DbAssignUniversalProgressBar(IDbCommonView view, UniversalProgressBar bar, Control caption, int par, string column)
            : base(view, caption, par, column, typeof(object))
        {
            m_Bar = bar;
            AddControl(bar);
            AddControl(caption);
        }

        protected override void FillControl()
        {
            object val = Value;
            // Null or DBNull shows as 0. The value is clamped to 0..Max and the fraction dropped:
            // with Max 100, 150 gives 100, 42.7 gives 42 and -5 gives 0.
            decimal value = val == null || val == DBNull.Value ? 0 : Convert.ToDecimal(val);
            m_Bar.Progress = (int)Math.Max(0, Math.Min(m_Bar.Max, value));
        }

        protected override void ClearControl()
        {
            m_Bar.Progress = 0;
        }
    }

    /// <summary>
    /// Grid column helpers for an IPv4 address kept as a number.
    /// </summary>
    public class DbFastDataGridIpV4Addr : FastDataGridItem
    {
        /// <summary>
        /// "a.b.c.d" of an address whose highest byte is the first.
        /// </summary>
        public static string GetIp(uint addr)
        {
            return string.Format("{0}.{1}.{2}.{3}", addr >> 24 & 0xff, addr >> 16 & 0xff, addr >> 8 & 0xff, addr & 0xff);
        }
    }
}
