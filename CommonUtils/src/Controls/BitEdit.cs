using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CommonUtils
{
    /// <summary>
    /// Editor of a bit field: one check box per bit (BitsCount of them, bit 0 first, captioned
    /// with its number); Value is the number the checked bits make.
    /// </summary>
    public class BitEdit : UserControl
    {
        public event EventHandler ValueChanged;

        private FlowLayoutPanel m_Panel;
        /// <summary>
        /// Empty until the constructor sets BitsCount, so Value cannot index a missing box.
        /// </summary>
        private CheckBox[] m_Boxes = new CheckBox[0];
        private long m_Value;
        private bool m_Setting;

        public BitEdit()
        {
            m_Panel = new FlowLayoutPanel();
            m_Panel.Dock = DockStyle.Fill;
            m_Panel.AutoScroll = true;
            Controls.Add(m_Panel);
            BitsCount = 8;
        }

        [DefaultValue(8)]
        public int BitsCount
        {
            get { return m_Boxes.Length; }
            set
            {
                // The count is kept in 1..63. 1L << 63 would reach the sign bit, and a shift by 64
                // is taken mod 64 (1L << 64 == 1), which would make the mask below 0. For example,
                // 70 becomes 63 and 0 becomes 1.
                value = Math.Max(1, Math.Min(63, value));
                m_Panel.SuspendLayout();
                m_Panel.Controls.Clear();
                m_Boxes = new CheckBox[value];
                for (int i = 0; i < value; i++)
                {
                    CheckBox box = new CheckBox();
                    box.Text = i.ToString();
                    box.AutoSize = true;
                    box.Tag = i;
                    box.CheckedChanged += new EventHandler(Box_CheckedChanged);
                    m_Boxes[i] = box;
                    m_Panel.Controls.Add(box);
                }
                m_Panel.ResumeLayout();
                // The new boxes start unchecked; this checks them again and drops bits above the
                // new count. For example, with 8 bits 0x1FF becomes 0xFF.
                Value = m_Value & ((1L << value) - 1);
            }
        }

        [DefaultValue(0L)]
        public long Value
        {
            get { return m_Value; }
            set
            {
                // While m_Setting is true, Box_CheckedChanged does not update m_Value bit by bit,
                // so ValueChanged is raised at most once, by SetValue.
                m_Setting = true;
                try
                {
                    for (int i = 0; i < m_Boxes.Length; i++)
                        m_Boxes[i].Checked = (value & (1L << i)) != 0;
                }
                finally
                {
                    m_Setting = false;
                }
                // The setter does not mask. Bits above BitsCount stay in m_Value without a box:
                // with 8 bits, Value 256 checks no box and stays 256.
                SetValue(value);
            }
        }

        private void SetValue(long value)
        {
            // Setting the same value raises no ValueChanged.
            if (value == m_Value)
                return;
            m_Value = value;
            if (ValueChanged != null)
                ValueChanged(this, EventArgs.Empty);
        }

        private void Box_CheckedChanged(object sender, EventArgs e)
        {
            if (m_Setting)
                return;
            CheckBox box = (CheckBox)sender;
            // Tag holds the bit number given to the box in BitsCount.
            long bit = 1L << (int)box.Tag;
            SetValue(box.Checked ? m_Value | bit : m_Value & ~bit);
        }
    }
}
