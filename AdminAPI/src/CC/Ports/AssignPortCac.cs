/*
 * Binds one decimal column to Windows Forms controls through DbAssignSingle. AssignPortCacInfo
 * only shows the value in a label. AssignPortCac edits it with a combo box plus a spinner, where
 * negative numbers encode a mode and non-negative numbers are a limit. Combo items are
 * DbCacEnumItem objects, which keep a text key and show its translation. Server data enters
 * through FillControl and user edits flow back to Value through the two event handlers. The
 * m_Changing flag stops those handlers from reacting while FillControl itself sets the controls.
 */
using System;
using Wrapper;
using CommonUtils;
using System.Windows.Forms;
using System.Data.Common;

namespace AdminAPI.CC.Ports
{
    /// <summary>
    /// Combo item that stores a text key and shows its translated form.
    /// </summary>
    public sealed class DbCacEnumItem
    {
        // pole, do ktereho se na jedne strane zapisuje z textboxu
        // na strane druhe se z nej cte do dbedit    
        public String m_Text;

        // konstruktor
        public DbCacEnumItem(String text)
        {
            m_Text = text;
        }

        // metoda vracejici obsah, ktery se zobrazi v textboxu
        public override String ToString()
        {
            // The combo renders items through ToString, so the user sees the National.GetText
            // translation while m_Text keeps the key.
            return National.GetText(m_Text);
        }

    }

    /// <summary>
    /// Read-only variant: shows the bound decimal in a label next to its caption.
    /// </summary>
    public class AssignPortCacInfo : DbAssignSingle
    {
        private Label m_Text;

        public AssignPortCacInfo(DbBasicView view, Label Caption, Label text,
                                      int par, String column)
          : base(view, Caption, par, column, typeof(Decimal))
        {
            AddControl(Caption);
            AddControl(text);
            m_Text = text;
        }

        // server data to controls
        protected override void FillControl()
        {
            m_Text.Text = Value.ToString();
        }


        // prazdny stav
        protected override void ClearControl()
        {
            // The empty state shows "0" rather than a blank label.
            m_Text.Text = "0";
        }
    }

    /// <summary>
    /// Editor where the stored decimal encodes the mode: -1 default, -2 unlimited, any value of 0
    /// or more a concrete limit.
    /// </summary>
    public class AssignPortCac : DbAssignSingle
    {
        private ComboBox m_Combo;
        private NumericUpDown m_UpDown;

        /// <summary>
        /// Set while FillControl writes server data into the controls, so the change handlers
        /// return early and don't write back into Value.
        /// </summary>
        private bool m_Changing = false;

        public AssignPortCac(DbBasicView view, Label Caption, ComboBox combo, NumericUpDown updown,
                                      int par, String column)
          : base(view, Caption, par, column, typeof(Decimal))
        {
            m_Combo = combo;
            m_UpDown = updown;
            AddControl(combo);
            AddControl(updown);
            // The item order matters: indexes 0, 1 and 2 are what the handlers and FillControl map
            // to -1, -2 and a limit.
            m_Combo.Items.Clear();
            m_Combo.Items.Add(new DbCacEnumItem("PORTS_BAS_CAC_DEFAULT"));
            m_Combo.Items.Add(new DbCacEnumItem("PORTS_BAS_CAC_UNLIMITED"));
            m_Combo.Items.Add(new DbCacEnumItem("PORTS_BAS_CAC_LIMITED"));
            m_UpDown.ValueChanged += new EventHandler(m_UpDown_ValueChanged);
            m_Combo.SelectedIndexChanged += new EventHandler(m_Combo_SelectedIndexChanged);
            m_Changing = false;
        }

        private void m_Combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignored while National.m_ChangingList is set.
            if (National.m_ChangingList)
                return;
            if (m_Changing)
                return;
            if (m_Combo.SelectedIndex == 0)
            {
                //Default
                Value = (Decimal)(-1);
                // Resetting the spinner fires ValueChanged, but Value is already -1 (below 0), so
                // the handler leaves it alone.
                m_UpDown.Enabled = false;
                m_UpDown.Value = 0;
            }
            else if (m_Combo.SelectedIndex == 1)
            {
                //Unlimited
                Value = (Decimal)(-2);
                m_UpDown.Enabled = false;
                m_UpDown.Value = 0;
            }
            else
            {
                //Limited
                Value = (Decimal)100;
                // Choosing Limited always restarts at 100 and drops any earlier limit. Setting the
                // spinner to 100 fires ValueChanged, which stores the same 100 again.
                m_UpDown.Enabled = true;
                m_UpDown.Value = 100;
            }
        }

        private void m_UpDown_ValueChanged(object sender, EventArgs e)
        {
            if (m_Changing)
                return;
            // The spinner is copied only in limited mode, so the zeros written to it in the other
            // modes never replace -1 or -2.
            if ((Decimal)Value >= 0)
                Value = m_UpDown.Value;
        }

        // server data to controls
        protected override void FillControl()
        {
            // Setting SelectedIndex and the spinner raises both events. Without the flag, loading
            // 250 would pick index 2 and the combo handler would overwrite the value with 100.
            m_Changing = true;
            Decimal value = (Decimal)Value;
            if (value < 0)
            {
                // -1 selects Default; any other negative value, e.g. -2, selects Unlimited.
                m_Combo.SelectedIndex = (value == -1 ? 0 : 1);
                m_UpDown.Enabled = false;
                m_UpDown.Value = 0;
            }
            else
            {
                m_Combo.SelectedIndex = 2;
                m_UpDown.Enabled = true;
                m_UpDown.Value = value;
            }
            m_Changing = false;
        }


        // prazdny stav
        protected override void ClearControl()
        {
            // m_Changing is not set here, so if the index actually changes the combo handler runs
            // and stores -1 in Value.
            m_Combo.SelectedIndex = 0;
            m_UpDown.Enabled = false;
            m_UpDown.Value = 0;
        }
    }

}
