/*
 * Edits an IPv4 address as four borderless TextBox fields, each followed by a dot label except the
 * last, inside one bordered UserControl. Key handlers move focus between the fields, and
 * Field_TextChanged forwards every user edit as the control's own TextChanged. Field_Leave clamps
 * a field to 0-255 when focus leaves it. The Text getter joins the field texts through Format; the
 * setter splits its value through Parse and writes the fields with m_Setting raised, so the
 * per-field handlers stay quiet and one TextChanged is raised at the end. LayoutFields sizes the
 * height from the font and shares the width among fields and dots on construction, font and size
 * changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace CommonUtils
{
    /// <summary>
    /// IPv4 address edit box: four number fields (0-255) separated by dots. Text gives
    /// "a.b.c.d" (an empty field counts as 0; all fields empty give ""). Setting Text takes an
    /// address of four dot-separated numbers 0-255 (spaces around it and leading zeros are
    /// allowed); any other text empties the fields. Typing '.' or a third digit moves to the next
    /// field, Backspace in an empty field to the previous one.
    /// </summary>
    public class IpAddress : UserControl
    {
        /// <summary>
        /// Each field's Tag holds its index into this array, which the key and text handlers use to
        /// reach the neighbouring field.
        /// </summary>
        private TextBox[] m_Fields = new TextBox[4];
        private Label[] m_Dots = new Label[3];
        private bool m_ReadOnly;
        private bool m_AutoHeight = true;
        /// <summary>
        /// Raised while the Text setter writes the fields, so Field_TextChanged neither moves focus
        /// nor raises TextChanged once per field.
        /// </summary>
        private bool m_Setting;

        public IpAddress()
        {
            SuspendLayout();
            // OnBackColorChanged runs here before any field or dot exists, which is why
            // UpdateColors skips null entries.
            base.BackColor = SystemColors.Window;
            for (int i = 0; i < 4; i++)
            {
                TextBox field = new TextBox();
                field.BorderStyle = BorderStyle.None;
                field.TextAlign = HorizontalAlignment.Center;
                // Three digits is the longest octet; Field_TextChanged moves on to the next field
                // when the third digit is typed at the end.
                field.MaxLength = 3;
                field.Tag = i;
                field.KeyPress += new KeyPressEventHandler(Field_KeyPress);
                field.KeyDown += new KeyEventHandler(Field_KeyDown);
                field.TextChanged += new EventHandler(Field_TextChanged);
                field.Leave += new EventHandler(Field_Leave);
                m_Fields[i] = field;
                Controls.Add(field);
                if (i < 3)
                {
                    Label dot = new Label();
                    dot.Text = ".";
                    dot.AutoSize = false;
                    dot.TextAlign = ContentAlignment.MiddleCenter;
                    dot.BackColor = Color.Transparent;
                    m_Dots[i] = dot;
                    Controls.Add(dot);
                }
            }
            // Both assignments can raise OnSizeChanged, which already calls LayoutFields; the
            // explicit call after ResumeLayout still places the fields when the size did not
            // change.
            BorderStyle = BorderStyle.Fixed3D;
            Size = new Size(87, 20);
            ResumeLayout(false);
            LayoutFields();
        }

        /// <summary>The address as "a.b.c.d", "" when all fields are empty.</summary>
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return Format(GetFields()); }
            set
            {
                // An invalid value gives null, which empties all four fields instead of keeping
                // the old address.
                int[] octets = Parse(value);
                m_Setting = true;
                try
                {
                    for (int i = 0; i < 4; i++)
                        m_Fields[i].Text = octets == null ? "" : octets[i].ToString(CultureInfo.InvariantCulture);
                }
                finally
                {
                    m_Setting = false;
                }
                // Raised once after all four fields are written, also when the value did not parse
                // and the fields were cleared.
                OnTextChanged(EventArgs.Empty);
            }
        }

        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return m_ReadOnly; }
            set
            {
                m_ReadOnly = value;
                foreach (TextBox box in m_Fields)
                    box.ReadOnly = value;
                // Read-only fields take the Control colour rather than BackColor.
                UpdateColors();
            }
        }

        /// <summary>The height follows the font.</summary>
        [DefaultValue(true)]
        public bool AutoHeight
        {
            get { return m_AutoHeight; }
            // Lays out again at once, so the height is recalculated when the flag is turned back
            // on.
            set { m_AutoHeight = value; LayoutFields(); }
        }

        /// <summary>Four octets of an IPv4 address text, or null when it is not one.</summary>
        public static int[] Parse(string text)
        {
            if (text == null)
                return null;
            string[] parts = text.Trim().Split('.');
            if (parts.Length != 4)
                return null;
            int[] octets = new int[4];
            for (int i = 0; i < 4; i++)
            {
                string part = parts[i];
                // Empty parts such as in "1..2.3" are refused; at most three digits keeps
                // int.Parse from overflowing while allowing leading zeros like "001".
                if (part.Length == 0 || part.Length > 3)
                    return null;
                foreach (char ch in part)
                {
                    // Only ASCII digits pass, so signs, inner spaces and other Unicode digits are
                    // refused before int.Parse.
                    if (ch < '0' || ch > '9')
                        return null;
                }
                octets[i] = int.Parse(part, CultureInfo.InvariantCulture);
                if (octets[i] > 255)
                    return null;
            }
            return octets;
        }

        /// <summary>"a.b.c.d" of the field texts; empty fields are 0, all empty give "".</summary>
        private static string Format(string[] fields)
        {
            bool empty = true;
            string[] parts = new string[4];
            for (int i = 0; i < 4; i++)
            {
                int value = 0;
                // Null and whitespace-only fields count as empty.
                string field = fields[i] == null ? "" : fields[i].Trim();
                if (field.Length > 0)
                {
                    empty = false;
                    // Text that is not plain digits gives 0 but still marks the address as not
                    // empty; NumberStyles.None refuses signs and separators.
                    if (!int.TryParse(field, NumberStyles.None, CultureInfo.InvariantCulture, out value))
                        value = 0;
                    value = Math.Min(255, value);
                }
                parts[i] = value.ToString(CultureInfo.InvariantCulture);
            }
            return empty ? "" : string.Join(".", parts);
        }

        private string[] GetFields()
        {
            string[] fields = new string[4];
            for (int i = 0; i < 4; i++)
                fields[i] = m_Fields[i].Text;
            return fields;
        }

        private void Field_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBox field = (TextBox)sender;
            int index = (int)field.Tag;
            // '.', ',' and space act as separators: they are never inserted, and they advance only
            // when the field already has digits and nothing is selected, so '.' in an empty field
            // does nothing. Other printable non-digits are swallowed, while control keys such as
            // Backspace pass through.
            if (e.KeyChar == '.' || e.KeyChar == ',' || e.KeyChar == ' ')
            {
                e.Handled = true;
                if (index < 3 && field.Text.Length > 0 && field.SelectionLength == 0)
                    FocusField(index + 1);
            }
            else if (!char.IsControl(e.KeyChar) && (e.KeyChar < '0' || e.KeyChar > '9'))
                e.Handled = true;
        }

        private void Field_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox field = (TextBox)sender;
            int index = (int)field.Tag;
            // Backspace with the caret at the start and no selection jumps to the previous field
            // and selects its text instead of deleting; marking the key handled keeps it from
            // reaching the field.
            if (e.KeyCode == Keys.Back && field.SelectionStart == 0 && field.SelectionLength == 0 && index > 0)
            {
                FocusField(index - 1);
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Left && field.SelectionStart == 0 && index > 0)
            {
                // Left at the start of the text crosses to the previous field even when text is
                // selected.
                FocusField(index - 1);
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Right && field.SelectionStart == field.Text.Length && index < 3)
            {
                // Right with the caret at the end of the text moves on to the next field.
                FocusField(index + 1);
                e.Handled = true;
            }
        }

        private void FocusField(int index)
        {
            m_Fields[index].Focus();
            // Selecting all lets the next keystroke replace the neighbouring field's content.
            m_Fields[index].SelectAll();
        }

        private void Field_TextChanged(object sender, EventArgs e)
        {
            if (m_Setting)
                return;
            TextBox field = (TextBox)sender;
            int index = (int)field.Tag;
            // Advances only for the focused field with the caret after the third digit, so editing
            // inside "123" or a change made from code does not move focus. Example: typing 1, 9, 2
            // in field 0 moves to field 1.
            if (field.Focused && field.Text.Length == 3 && index < 3 && field.SelectionStart == 3)
                FocusField(index + 1);
            // Every user change in any field is reported as the control's TextChanged.
            OnTextChanged(EventArgs.Empty);
        }

        private void Field_Leave(object sender, EventArgs e)
        {
            // leading zeros and values over 255 are normalised when the field is left
            TextBox field = (TextBox)sender;
            int value;
            if (field.Text.Length == 0)
                return;
            // Examples: "007" becomes "7", "300" becomes "255", and "42" is left as it is so no
            // extra TextChanged fires; text that NumberStyles.None cannot read is cleared.
            if (!int.TryParse(field.Text, NumberStyles.None, CultureInfo.InvariantCulture, out value))
                field.Text = "";
            else if (Math.Min(255, value).ToString(CultureInfo.InvariantCulture) != field.Text)
                field.Text = Math.Min(255, value).ToString(CultureInfo.InvariantCulture);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // Focus given to the control itself goes straight to the first field.
            FocusField(0);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            UpdateColors();
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            UpdateColors();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            LayoutFields();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            LayoutFields();
        }

        private void UpdateColors()
        {
            // Disabled or read-only fields and dots take SystemColors.Control; otherwise they
            // follow the control's BackColor.
            Color back = (Enabled && !m_ReadOnly) ? BackColor : SystemColors.Control;
            foreach (TextBox field in m_Fields)
            {
                if (field != null)
                    field.BackColor = back;
            }
            foreach (Label dot in m_Dots)
            {
                if (dot != null)
                    dot.BackColor = back;
            }
        }

        /// <summary>
        /// Guards LayoutFields against re-entry, because setting Height inside it raises
        /// OnSizeChanged, which calls LayoutFields again.
        /// </summary>
        private bool m_Layouting;

        private void LayoutFields()
        {
            // Returns until the constructor has created all four fields.
            if (m_Fields[3] == null || m_Layouting)
                return;
            m_Layouting = true;
            try
            {
                int field_height = m_Fields[0].PreferredHeight;
                if (m_AutoHeight)
                {
                    // Height is the field's preferred height plus the border thickness (Height -
                    // ClientSize.Height) plus 2 pixels. Example: a preferred height of 13 with a
                    // 2-pixel border on each side gives 19.
                    int height = field_height + (Height - ClientSize.Height) + 2;
                    if (Height != height)
                        Height = Math.Max(height, MinimumSize.Height);
                }
                // Dot width is the measured '.' less 4 pixels of padding, but at least 4.
                int dot_width = Math.Max(4, TextRenderer.MeasureText(".", Font).Width - 4);
                int width = ClientSize.Width;
                // Example: a client width of 83 and a dot width of 4 give fields of (83 - 12) / 4
                // = 17 pixels; the remaining 3 pixels stay empty at the right.
                int field_width = Math.Max(8, (width - 3 * dot_width) / 4);
                // Fields are centred vertically, while the dots span the full client height and
                // centre their text through MiddleCenter.
                int top = Math.Max(0, (ClientSize.Height - field_height) / 2);
                int x = 0;
                for (int i = 0; i < 4; i++)
                {
                    m_Fields[i].SetBounds(x, top, field_width, field_height);
                    x += field_width;
                    if (i < 3)
                    {
                        m_Dots[i].SetBounds(x, 0, dot_width, ClientSize.Height);
                        x += dot_width;
                    }
                }
            }
            finally
            {
                m_Layouting = false;
            }
        }
    }
}
