using System;
using System.Drawing;
using System.Windows.Forms;

namespace CommonUtils
{
    /// <summary>
    /// Find dialog: the text to find (textBox1) and the options case sensitive, whole word
    /// (the whole text must be equal) and local chars (accented letters differ from plain ones),
    /// copied to the m_ fields when the dialog is closed with OK.
    /// </summary>
    public class FindDialog : Form
    {
        public TextBox textBox1;
        public bool m_CaseSensitive;
        public bool m_WholeWord;
        public bool m_LocalChars;

        private CheckBox m_CaseBox;
        private CheckBox m_WholeBox;
        private CheckBox m_LocalBox;

        public FindDialog()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(330, 130);

            textBox1 = new TextBox();
            textBox1.SetBounds(10, 10, 310, 20);
            // OK is enabled only while the text is non-empty. This is checked on every change and
            // once at the end of the constructor.
            textBox1.TextChanged += delegate { UpdateButtons(); };
            m_CaseBox = NewCheck("COMMON_FIND_CASE_SENSITIVE", "Case sensitive", 38);
            m_WholeBox = NewCheck("COMMON_FIND_WHOLE_WORD", "Whole word", 58);
            m_LocalBox = NewCheck("COMMON_FIND_LOCAL_CHARS", "Distinguish accented letters", 78);

            Button ok = new Button();
            ok.Tag = "COMMON_OK";
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            ok.SetBounds(164, 100, 75, 23);
            // The options are copied only in OK's Click, so a Cancel keeps the previous m_ values.
            ok.Click += delegate
            {
                m_CaseSensitive = m_CaseBox.Checked;
                m_WholeWord = m_WholeBox.Checked;
                m_LocalChars = m_LocalBox.Checked;
            };
            Button cancel = new Button();
            cancel.Tag = "COMMON_CANCEL";
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            cancel.SetBounds(245, 100, 75, 23);
            Controls.AddRange(new Control[] { textBox1, m_CaseBox, m_WholeBox, m_LocalBox, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
            // Called after AddRange, so every control with a Tag key is in Controls.
            National.SetTexts(Controls);
            UpdateButtons();
        }

        private CheckBox NewCheck(string key, string text, int y)
        {
            CheckBox box = new CheckBox();
            box.Tag = key;
            box.Text = text;
            box.AutoSize = true;
            box.Location = new Point(10, y);
            return box;
        }

        private void UpdateButtons()
        {
            // This null check covers a text change made before AcceptButton is assigned.
            if (AcceptButton != null)
                ((Button)AcceptButton).Enabled = textBox1.Text.Length > 0;
        }
    }
}

namespace CommonUtils.Tasks
{
    /// <summary>
    /// Task-dialog style input box: an optional icon, a main instruction, a content text and a
    /// text box whose text is ReturnText. The keys are text keys of National. With a flag key a
    /// check box (Flag) is shown; for a password box it shows the typed characters when checked.
    /// With requireText, OK is enabled only when some text is entered.
    /// </summary>
    public class BasicTaskDialog : Form
    {
        private TextBox m_TextBox;
        private CheckBox m_FlagBox;
        private Button m_Ok;
        private bool m_RequireText;
        private bool m_UseSystemPasswordChar;

        public BasicTaskDialog(Image image, bool showTextBox, bool requireText, string instructionKey, string titleKey,
            string contentKey, string text, string okKey, string cancelKey)
            : this(image, showTextBox, requireText, instructionKey, titleKey, contentKey, text, okKey, cancelKey, null)
        {
        }

        public BasicTaskDialog(Image image, bool showTextBox, bool requireText, string instructionKey, string titleKey,
            string contentKey, string text, string okKey, string cancelKey, string flagKey)
        {
            // With a hidden text box the user cannot type, so requireText counts only when
            // showTextBox is set.
            m_RequireText = requireText && showTextBox;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            Text = Translate(titleKey);
            // The width is fixed at 380. Content starts at 12, or 10 pixels right of the image: a
            // 32-pixel image gives left 54 and a text width of 380 - 54 - 12 = 314.
            int width = 380;
            int left = 12;
            int y = 12;
            if (image != null)
            {
                PictureBox picture = new PictureBox();
                picture.Image = image;
                picture.SizeMode = PictureBoxSizeMode.AutoSize;
                picture.Location = new Point(12, 12);
                Controls.Add(picture);
                left = 12 + image.Width + 10;
            }
            Label instruction = new Label();
            instruction.Text = Translate(instructionKey);
            instruction.Font = new Font(Font.FontFamily, Font.Size * 1.3f, FontStyle.Bold);
            instruction.ForeColor = Color.DarkBlue;
            // A height of 0 means no height limit, so AutoSize wraps at the given width.
            instruction.MaximumSize = new Size(width - left - 12, 0);
            instruction.AutoSize = true;
            instruction.Location = new Point(left, y);
            Controls.Add(instruction);
            y += instruction.PreferredHeight + 8;
            if (!string.IsNullOrEmpty(contentKey))
            {
                Label content = new Label();
                content.Text = Translate(contentKey);
                content.MaximumSize = new Size(width - left - 12, 0);
                content.AutoSize = true;
                content.Location = new Point(left, y);
                Controls.Add(content);
                y += content.PreferredHeight + 8;
            }
            m_TextBox = new TextBox();
            m_TextBox.Text = text ?? "";
            m_TextBox.SetBounds(left, y, width - left - 12, 20);
            // The text box is always created, so ReturnText and UpdateOk never see null. When
            // hidden it takes no height.
            m_TextBox.Visible = showTextBox;
            m_TextBox.TextChanged += delegate { UpdateOk(); };
            Controls.Add(m_TextBox);
            if (showTextBox)
                y += m_TextBox.Height + 8;
            // Any non-null key adds the check box. An empty key gives an empty caption, because
            // Translate returns "".
            if (flagKey != null)
            {
                m_FlagBox = new CheckBox();
                m_FlagBox.Text = Translate(flagKey);
                m_FlagBox.AutoSize = true;
                m_FlagBox.Location = new Point(left, y);
                m_FlagBox.CheckedChanged += delegate { ApplyPasswordChar(); };
                Controls.Add(m_FlagBox);
                y += m_FlagBox.PreferredSize.Height + 8;
            }
            m_Ok = new Button();
            m_Ok.Text = Translate(okKey);
            m_Ok.DialogResult = DialogResult.OK;
            // The buttons are right-aligned: Cancel ends at 380 - 87 + 75 = 368, leaving a
            // 12-pixel margin, and OK ends 12 pixels before Cancel. The client height y + 38
            // leaves 11 pixels under them.
            m_Ok.SetBounds(width - 174, y + 4, 75, 23);
            Button cancel = new Button();
            cancel.Text = Translate(cancelKey);
            cancel.DialogResult = DialogResult.Cancel;
            cancel.SetBounds(width - 87, y + 4, 75, 23);
            Controls.Add(m_Ok);
            Controls.Add(cancel);
            AcceptButton = m_Ok;
            CancelButton = cancel;
            ClientSize = new Size(width, y + 38);
            // With requireText and an empty or blank initial text, OK starts disabled.
            UpdateOk();
        }

        private static string Translate(string key)
        {
            if (string.IsNullOrEmpty(key))
                return "";
            // A key unknown to National is shown as it is; a null or empty key gives "".
            return National.TextExists(key) ? National.GetText(key) : key;
        }

        private void UpdateOk()
        {
            // Trim makes blank-only text count as empty, though ReturnText returns the text
            // untrimmed.
            m_Ok.Enabled = !m_RequireText || m_TextBox.Text.Trim().Length > 0;
        }

        private void ApplyPasswordChar()
        {
            // The text is masked only when UseSystemPasswordChar is set and the flag is unchecked.
            // Both setters end here, so their order does not matter.
            m_TextBox.UseSystemPasswordChar = m_UseSystemPasswordChar && !Flag;
        }

        /// <summary>The entered text.</summary>
        public string ReturnText
        {
            get { return m_TextBox.Text; }
        }

        /// <summary>State of the flag check box (false when there is none).</summary>
        public bool Flag
        {
            get { return m_FlagBox != null && m_FlagBox.Checked; }
            set
            {
                if (m_FlagBox != null)
                    m_FlagBox.Checked = value;
            }
        }

        /// <summary>The text is masked (unless the flag is checked).</summary>
        public bool UseSystemPasswordChar
        {
            get { return m_UseSystemPasswordChar; }
            set
            {
                m_UseSystemPasswordChar = value;
                ApplyPasswordChar();
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // The box is focused once the form is shown; a Focus call before then has no effect.
            if (m_TextBox.Visible)
                m_TextBox.Focus();
        }
    }
}

namespace CommonUtils.Misc
{
    /// <summary>
    /// Borderless window showing the splash image with a text (application name and version) in
    /// textColor, at (x, y) of the image or centred near its bottom.
    /// </summary>
    public class SplashScreen : Form
    {
        private Image m_Image;
        private string m_Text;
        private Color m_TextColor;
        private Point m_TextPos;
        private bool m_HasPos;

        public SplashScreen(string text, Image image, Color textColor)
        {
            m_Text = text ?? "";
            m_Image = image;
            m_TextColor = textColor;
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            TopMost = true;
            // With UserPaint and AllPaintingInWmPaint everything is drawn in OnPaint, without a
            // separate background erase, into a double buffer.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
            // Without an image the window is 400 × 200 and is filled with the control colour.
            ClientSize = image != null ? image.Size : new Size(400, 200);
        }

        public SplashScreen(string text, Image image, Color textColor, int x, int y)
            : this(text, image, textColor)
        {
            m_TextPos = new Point(x, y);
            m_HasPos = true;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (m_Image != null)
                e.Graphics.DrawImage(m_Image, 0, 0, m_Image.Width, m_Image.Height);
            else
                e.Graphics.Clear(SystemColors.Control);
            if (m_HasPos)
                TextRenderer.DrawText(e.Graphics, m_Text, Font, m_TextPos, m_TextColor, TextFormatFlags.NoPrefix);
            else
                TextRenderer.DrawText(e.Graphics, m_Text, Font, new Rectangle(0, ClientSize.Height - 30, ClientSize.Width, 24), m_TextColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
        }
    }
}
