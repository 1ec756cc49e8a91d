/*
 * Wraps either a ProgressBar or a ToolStripProgressBar behind one set of properties. Each
 * constructor sets exactly one of the two fields. Every property checks m_Bar first and otherwise
 * uses m_StripBar.
 */
using System;
using System.Windows.Forms;

namespace CommonUtils.Misc
{
    /// <summary>
    /// Lets library code drive a progress bar of the application, either a ProgressBar or a
    /// ToolStripProgressBar. Value is kept within 0..Maximum.
    /// </summary>
    public class ProgressBarProxy
    {
        /// <summary>
        /// Only one of these two fields is set; the other stays null for the life of the proxy.
        /// </summary>
        private ProgressBar m_Bar;
        private ToolStripProgressBar m_StripBar;

        public ProgressBarProxy(ProgressBar bar)
        {
            m_Bar = bar;
        }

        public ProgressBarProxy(ToolStripProgressBar bar)
        {
            m_StripBar = bar;
        }

        public int Maximum
        {
            get { return m_Bar != null ? m_Bar.Maximum : m_StripBar.Maximum; }
            set
            {
                if (m_Bar != null)
                {
                    m_Bar.Maximum = value;
                }
                else
                {
                    m_StripBar.Maximum = value;
                }
            }
        }

        public int Value
        {
            get { return m_Bar != null ? m_Bar.Value : m_StripBar.Value; }
            set
            {
                // The value is clamped before it reaches the bar, which throws
                // ArgumentOutOfRangeException for a value outside its range. Example: with Maximum
                // 100, 150 becomes 100 and -5 becomes 0.
                int v = Math.Max(0, Math.Min(value, Maximum));
                if (m_Bar != null)
                {
                    m_Bar.Value = v;
                }
                else
                {
                    m_StripBar.Value = v;
                }
            }
        }

        public bool Visible
        {
            get { return m_Bar != null ? m_Bar.Visible : m_StripBar.Visible; }
            set
            {
                if (m_Bar != null)
                {
                    m_Bar.Visible = value;
                }
                else
                {
                    m_StripBar.Visible = value;
                }
            }
        }
    }
}
