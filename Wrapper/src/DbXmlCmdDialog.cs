/*
 * Builds a modal Windows Forms dialog from the child elements of a dialog node, then stores what
 * the user entered into task variables. Execute reads each child and creates a NumericUpDown,
 * TextBox or CheckBox for it; PlaceControl adds a label and records the control with its variable
 * name in m_Fields. The rows are stacked using m_Y, which holds the next vertical offset. After
 * ShowDialog returns, each recorded control's value is written with SetExpression, and then Done
 * is called.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Windows.Forms;
using System.Drawing;

namespace Wrapper
{
    public class DbXmlCmdDialog : DbXmlCmd
    {
        /// <summary>
        /// Created again on every Execute, so the layout fields below only hold for the current
        /// run.
        /// </summary>
        DbXmlDialog m_Dialog;

        /// <summary>
        /// Vertical position of the next row in dialog pixels; it grows by one button height per
        /// child.
        /// </summary>
        int m_Y;

        /// <summary>
        /// Pairs each created control with its target variable, in the order the child elements
        /// appear.
        /// </summary>
        List<Field> m_Fields;

        public override int MaxDebugLevel
        {
            get { return 1; }
        }

        /// <summary>
        /// Puts the control in the right half of the dialog at the current row and a label in the
        /// left half, two pixels lower so the text lines up. Control placement and sizing are not
        /// done here, so callers set the width first.
        /// </summary>
        public void PlaceControl(DbXmlNode node, Control control)
        {
            // The default label is numbered from the current field count before the add at the
            // end. For example, the third child with no Text attribute gets "Par 3".
            string text = (string)m_Task.GetAttrAsExpDefault(node, "Text", "Par " + (m_Fields.Count + 1), typeof (string));
            string var = (string)m_Task.GetAttr(node, "Var", true);
            control.Location = new Point(m_Dialog.Size.Width/2, m_Y);
            control.Parent = m_Dialog;
            Label label = new Label();
            label.AutoSize = false;
            label.Size = new Size(m_Dialog.Size.Width/2 - 5, label.Height);
            label.Location = new Point(5, m_Y + 2);
            label.Text = text;
            label.Parent = m_Dialog;
            m_Fields.Add(new Field(control, var));
        }

        /// <summary>
        /// Error reports from the children use m_Node, so they point at the dialog element's line,
        /// not the child's.
        /// </summary>
        public override void Execute()
        {
            m_Dialog = new DbXmlDialog();
            m_Fields = new List<Field>();
            string s = (string)m_Task.GetAttrAsExp(m_Node, "Text", false, typeof(string));
            if (s != null)
            {
                m_Dialog.Text = s;
            }
            if (m_Node.m_Nodes != null)
            {
                // The first row starts half a button height down. With a 23-pixel button it starts
                // at y = 11 (integer division).
                m_Y = m_Dialog.button1.Size.Height/2;
                foreach (DbXmlNode node in m_Node.m_Nodes)
                {
                    switch (node.m_Name)
                    {
                        case "numeric":
                        {
                            // Min defaults to 0 and Max to 100, and Default falls back to Min. For
                            // example, Min 5 and Max 10 with no Default gives a starting value of
                            // 5.
                            decimal min = (decimal) m_Task.GetAttrAsExpDefault(node, "Min", 0m, typeof (decimal));
                            decimal max = (decimal) m_Task.GetAttrAsExpDefault(node, "Max", 100m, typeof (decimal));
                            decimal def = (decimal)m_Task.GetAttrAsExpDefault(node, "Default", min, typeof(decimal));
                            // The range must satisfy min < max and min ≤ default ≤ max. Equal
                            // bounds are rejected too.
                            if (min >= max || def > max || def < min)
                            {
                                DbXmlExc.Throw(m_Node, "Parameters out of range (min>=max OR default>max OR default<min)");
                            }
                            NumericUpDown nud = new NumericUpDown();
                            nud.Width = m_Dialog.Size.Width / 2 - 15;
                            nud.Minimum = min;
                            nud.Maximum = max;
                            nud.Value = def;
                            PlaceControl(node, nud);
                            break;
                        }
                        case "text":
                        {
                            string def = (string)m_Task.GetAttrAsExpDefault(node, "Default", "", typeof(string));
                            // Chars is optional. When it is missing, the box accepts any text.
                            string chars = (string)m_Task.GetAttrAsExp(node, "Chars", false, typeof(string));
                            TextBox tb = new TextBox();
                            tb.Width = m_Dialog.Size.Width / 2 - 15;
                            if (chars != null)
                            {
                                Chars ch = new Chars(chars);
                                tb.KeyPress += ch.KeyPress;
                                tb.TextChanged += ch.TextChanged;
                            }
                            // The default is assigned after the filters are attached, so
                            // TextChanged also strips disallowed characters from the default.
                            tb.Text = def;
                            PlaceControl(node, tb);
                            break;
                        }
                        case "check":
                        {
                            bool def = (bool)m_Task.GetAttrAsExpDefault(node, "Default", false, typeof(bool));
                            CheckBox cb = new CheckBox();
                            cb.Width = m_Dialog.Size.Width / 2 - 15;
                            cb.Checked = def;
                            PlaceControl(node, cb);
                            break;
                        }
                        default:
                        {
                            // Throw always raises, so the break is never reached and an unknown
                            // child stops the whole dialog.
                            DbXmlExc.Throw(m_Node, "Unknown element '{0}'", node.m_Name);
                            break;
                        }
                    }
                    m_Y += m_Dialog.button1.Size.Height;
                }
            }
            // Three button heights are added as room for the buttons and the frame. For example,
            // three rows with a 23-pixel button give 11 + 69 + 69 = 149 pixels of height.
            m_Y += m_Dialog.button1.Size.Height*3;
            m_Dialog.Size = new Size(m_Dialog.Size.Width, m_Y);
            m_Dialog.ShowDialog();
            // - nastav variables
            foreach (Field field in m_Fields)
            {
                // The exact type is compared, so only the three control types created above are
                // matched.
                if (field.m_Control.GetType() == typeof (TextBox))
                {
                    m_Task.SetExpression(field.m_Variable, field.m_Control.Text);
                }
                else if (field.m_Control.GetType() == typeof(NumericUpDown))
                {
                    m_Task.SetExpression(field.m_Variable, ((NumericUpDown) field.m_Control).Value);
                }
                else if (field.m_Control.GetType() == typeof(CheckBox))
                {
                    m_Task.SetExpression(field.m_Variable, ((CheckBox)field.m_Control).Checked);
                }
                else
                {
                    // This can only be reached if a control other than the three above gets into
                    // m_Fields.
                    DbXmlExc.Throw(m_Node, "Internal error in DbXmlCmdDialog");
                }
            }
            Done();
        }

        /// <summary>
        /// Links one dialog control to the name of the task variable that receives its value.
        /// </summary>
        class Field
        {
            public Control m_Control;
            public string m_Variable;

            public Field(Control control, string var)
            {
                m_Control = control;
                m_Variable = var;
            }
        }

        // textova policka: podpora obmedzenia na znaky 'abc'
        class Chars
        {
            private string m_Chars;

            public Chars(string chars)
            {
                m_Chars = chars;
            }

            /// <summary>
            /// Swallows any printable key that is not in the allowed set. Control characters such
            /// as Backspace still go through.
            /// </summary>
            public void KeyPress(object sender, KeyPressEventArgs e)
            {
                if (!char.IsControl(e.KeyChar) && m_Chars.IndexOf(e.KeyChar) == -1)
                {
                    e.Handled = true;
                }
            }

            /// <summary>
            /// Catches text that bypasses KeyPress, for example a paste, by rebuilding the string
            /// from allowed characters only. With allowed "abc", "a1b" becomes "ab". Setting Text
            /// raises this handler again, but the second pass finds nothing to remove and stops.
            /// </summary>
            public void TextChanged(object sender, EventArgs e)
            {
                string ss = ((Control) sender).Text;
                int len = ss.Length;
                bool changed = false;
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < len; ++i)
                {
                    if (m_Chars.IndexOf(ss[i]) == -1)
                    {
                        changed = true;
                    }
                    else
                    {
                        sb.Append(ss[i]);
                    }
                }
                if (changed)
                {
                    ((Control) sender).Text = sb.ToString();
                }
            }
        }
    }
}
