/*
 * Shows messages in a read-only, non-wrapping monospace RichTextBox. Each line starts with the
 * local time to milliseconds and the type name, and is coloured by GetColor. Add moves calls from
 * other threads onto the UI thread, appends at the end, cuts the oldest lines beyond MaxLines and
 * scrolls to the last line.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Wrapper
{
    /// <summary>
    /// The application's debug output pane: one line per message, coloured by its type. Add may be
    /// called from any thread.
    /// </summary>
    public class DebugOutput : UserControl
    {
        public const int MaxLines = 5000;
        RichTextBox m_Text;

        public DebugOutput()
        {
            m_Text = new RichTextBox();
            m_Text.Dock = DockStyle.Fill;
            m_Text.ReadOnly = true;
            m_Text.WordWrap = false;
            m_Text.Font = new Font(FontFamily.GenericMonospace, 8.25f);
            Controls.Add(m_Text);
        }

        /// <summary>
        /// Types not listed below use the system window text colour.
        /// </summary>
        static Color GetColor(WrapperOutputType type)
        {
            switch (type)
            {
                case WrapperOutputType.Error: return Color.Red;
                case WrapperOutputType.Warning: return Color.DarkOrange;
                case WrapperOutputType.Debug: return Color.Gray;
                case WrapperOutputType.Optimize: return Color.DarkGreen;
                default: return SystemColors.WindowText;
            }
        }

        /// <summary>
        /// Appends a message; the oldest lines are dropped beyond MaxLines.
        /// </summary>
        public void Add(WrapperOutputType type, string text)
        {
            // A message that arrives after disposal is dropped, since BeginInvoke on a disposed
            // control would fail.
            if (IsDisposed)
                return;
            if (InvokeRequired)
            {
                // BeginInvoke doesn't wait, so the calling thread never blocks on the UI; Add then
                // runs again on the UI thread.
                BeginInvoke(new Action<WrapperOutputType, string>(Add), type, text);
                return;
            }
            // Collapsing the selection to the end makes SelectionColor apply to the text appended
            // next.
            m_Text.SelectionStart = m_Text.TextLength;
            m_Text.SelectionLength = 0;
            m_Text.SelectionColor = GetColor(type);
            m_Text.AppendText(string.Format("{0:HH:mm:ss.fff} {1}: {2}{3}", DateTime.Now, type, text, Environment.NewLine));
            // Example: with 5003 lines, GetFirstCharIndexFromLine(3) is where the fourth line
            // starts, so the first three lines are selected and cut, leaving 5000.
            if (m_Text.Lines.Length > MaxLines)
            {
                m_Text.SelectionStart = 0;
                m_Text.SelectionLength = m_Text.GetFirstCharIndexFromLine(m_Text.Lines.Length - MaxLines);
                // Text can't be cut while ReadOnly is on, so it is lifted just for the cut and
                // then restored.
                m_Text.ReadOnly = false;
                m_Text.SelectedText = "";
                m_Text.ReadOnly = true;
            }
            m_Text.SelectionStart = m_Text.TextLength;
            m_Text.ScrollToCaret();
        }
    }
}
