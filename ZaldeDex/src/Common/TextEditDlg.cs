/*
 * Borderless form that pops up at a screen point with one text box and returns the edited text.
 * The static GetTextFromUser overloads create it, show it modally and copy the result into the ref
 * argument. Enter confirms; Escape cancels, and so does a click outside the form, detected in
 * WndProc. The text box widens as text is typed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZaldeDex.Common
{
    public partial class TextEditDlg : Form
    {
        private string m_resultText;
        private Point m_position;
        private Size m_minimumSize;
        /// <summary>
        /// Preferred size of the text box for the initial text; UpdateSize uses it as the lower
        /// bound for the width.
        /// </summary>
        private Size m_minimumTextSize;

        public string ResultText
        {
            get { return m_resultText; }
        }

        /// <summary>
        /// Only a KeyDown of Enter inside the text box sets this, so an Enter released without a
        /// matching press in the box, such as the key that opened the dialog, does not confirm.
        /// </summary>
        bool m_enterDown;

        /// <summary>
        /// Tracks progress through a fixed two-message sequence in WndProc: 0 while waiting, 1
        /// after the first matching message, 2 once the sequence is complete.
        /// </summary>
        int m_outsideClickHackCounter;

        public TextEditDlg(string initText, Point position, Size minimumSize)
        {
            InitializeComponent();

            m_outsideClickHackCounter = 0;
            m_enterDown = false;

            if (initText != null)
            {
                textBox1.Text = initText;
            }

            m_minimumTextSize = textBox1.GetPreferredSize(new Size(0, textBox1.Height));

            m_position = position;
            m_minimumSize = minimumSize;
        }

        void DoOk()
        {
            DialogResult = DialogResult.OK;
            m_resultText = textBox1.Text;
            Close();
        }

        void DoCancel()
        {
            DialogResult = DialogResult.Cancel;
            m_resultText = null;
            Close();
        }

        // Hack to allow the dialog to be closed by clicking off the control
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            // The cancel happens on the message after the sequence completes, once the base
            // handler has processed that message.
            if (m_outsideClickHackCounter == 2)
            {
                m_outsideClickHackCounter = 0;
                DoCancel();
            }

            switch (m_outsideClickHackCounter)
            {
                case 0:
                    // Step one is message 0x46 with zero result and zero wParam; the early return
                    // keeps the counter from being reset further down.
                    if (m.Msg == 0x46 && m.Result == new IntPtr(0) && m.WParam == new IntPtr(0))
                    {
                        m_outsideClickHackCounter++;
                        return;
                    }
                    break;
                case 1:
                    // Step two must come directly after: message 0x86 with result 1 and wParam 0.
                    // Any other message resets the counter to 0.
                    if (m.Msg == 0x86 && m.Result == new IntPtr(1) && m.WParam == new IntPtr(0))
                    {
                        m_outsideClickHackCounter++;
                        return;
                    }
                    m_outsideClickHackCounter = 0;
                    break;
            }
        }

        private void textBox1_KeyUp(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return:
                    if (m_enterDown)
                        DoOk();
                    break;
                case Keys.Escape:
                    DoCancel();
                    break;
                case Keys.A: // ctrl+a
                    if (e.Modifiers == Keys.Control)
                    {
                        textBox1.SelectAll();
                    }
                    break;
            }
            // Runs after every key release, so the width follows the text even for keys that don't
            // raise TextChanged.
            UpdateSize();
        }

        void UpdateSize()
        {
            Size size = textBox1.GetPreferredSize(new Size(0, textBox1.Height));

            // The width follows the text's preferred width but never shrinks below the width
            // measured for the initial text.
            textBox1.Width = size.Width > m_minimumTextSize.Width ? size.Width : m_minimumTextSize.Width;
        }

        public static bool GetTextFromUser(ref string text, System.Windows.Forms.Control control)
        {
            System.Drawing.Point point = control.Location;
            System.Windows.Forms.Control parent = control.Parent;
            if (parent != null)
                point = parent.PointToScreen(point);
            // The control's location is relative to its parent, so it is converted to screen
            // coordinates first; without a parent it is used as is. The point is then shifted one
            // pixel up and left.
            point.X -= 1; point.Y -= 1;
            return GetTextFromUser(ref text, point);
        }

        public static bool GetTextFromUser(ref string text, Point position)
        {
            return GetTextFromUser(ref text, position, new Size(0, 0));
        }

        public static bool GetTextFromUser(ref string text, Point position, Size minimumSize)
        {
            // Empty text is passed as null so the box starts empty. After a cancel the ref text
            // becomes null, not its earlier value.
            TextEditDlg dlg = new TextEditDlg(string.IsNullOrEmpty(text) ? null : text, position, minimumSize);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                text = dlg.ResultText;
                return true;
            }
            else
            {
                text = null;
                return false;
            }
        }

        private void TextEditDlg_Load(object sender, EventArgs e)
        {
            this.Location = m_position;
            // The width is at least 16 pixels, so the default minimum size of 0x0 becomes 16x0.
            this.MinimumSize = new Size(m_minimumSize.Width < 16 ? 16 : m_minimumSize.Width, m_minimumSize.Height);

            textBox1.Focus();
            textBox1.SelectAll();
        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            UpdateSize();
        }

        private void textBox1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
                m_enterDown = true;
        }

        private void textBox1_Leave(object sender, EventArgs e)
        {
            // Pulls focus back to the text box whenever it would leave it.
            textBox1.Focus();
        }
    }
}
