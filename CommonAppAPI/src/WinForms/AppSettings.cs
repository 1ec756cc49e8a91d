/*
 * Edits the preference object AppMain.m_AppPref in a fixed-size dialog. The constructor lays out
 * the controls and sets the button results. OnLoad builds the debug-type list and copies the
 * preferences into the controls. OnFormClosing copies them back only when the dialog closes with
 * OK. Both directions use the same mapping, so they must stay in step: the debug-type list
 * position is the stored number, and the tab list holds XmlTypes names that are parsed back into
 * the stored number.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;

namespace CommonAppAPI.WinForms
{
    /// <summary>
    /// Settings dialog of the application preferences kept in App.xml (AppMain.m_AppPref): view
    /// names, visible parameters, debug texts and the XML executor debug settings. OK stores them;
    /// AppMainForm.ShowSettings then applies the XML debug settings.
    /// </summary>
    public class AppSettings : Form
    {
        public AppMainForm m_AppMainForm = null;

        private CheckBox m_ShowBasicViewName = new CheckBox();
        private CheckBox m_ShowVisiblePar = new CheckBox();
        private CheckBox m_ShowDebugTexts = new CheckBox();
        private ComboBox m_XmlDebugType = new ComboBox();
        private ComboBox m_XmlDebugTab = new ComboBox();
        private CheckBox m_XmlDebugOptimize = new CheckBox();
        private Button m_OK = new Button();
        private Button m_Cancel = new Button();

        public AppSettings()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new Size(360, 250);
            Tag = "APP_SETTINGS";

            // Rows stack from y = 12 in 28-pixel steps, so the three check boxes land at 12, 40
            // and 68, leaving y at 96 for the labelled combo boxes.
            int y = 12;
            foreach (Control c in new Control[] { m_ShowBasicViewName, m_ShowVisiblePar, m_ShowDebugTexts })
            {
                c.SetBounds(12, y, 336, 24);
                Controls.Add(c);
                y += 28;
            }
            m_ShowBasicViewName.Tag = "APP_SETTINGS_SHOW_VIEW_NAME";
            m_ShowVisiblePar.Tag = "APP_SETTINGS_SHOW_VISIBLE_PAR";
            m_ShowDebugTexts.Tag = "APP_SETTINGS_SHOW_DEBUG_TEXTS";

            // Each AddLabeled row advances y by 30: the combos sit at 96 and 126, and the optimize
            // check box sits at 156 and ends at 180, clear of the buttons fixed at 214.
            AddLabeled("APP_SETTINGS_XML_DEBUG", m_XmlDebugType, ref y);
            AddLabeled("APP_SETTINGS_XML_DEBUG_TAB", m_XmlDebugTab, ref y);
            // DropDownList allows only listed entries, so a selected tab item is always one of the
            // XmlTypes names that Enum.Parse in OnFormClosing accepts.
            m_XmlDebugType.DropDownStyle = m_XmlDebugTab.DropDownStyle = ComboBoxStyle.DropDownList;
            m_XmlDebugTab.Items.AddRange(Enum.GetNames(typeof(XmlTypes)));
            m_XmlDebugOptimize.SetBounds(12, y, 336, 24);
            m_XmlDebugOptimize.Tag = "APP_SETTINGS_XML_DEBUG_OPTIMIZE";
            Controls.Add(m_XmlDebugOptimize);

            m_OK.SetBounds(192, 214, 75, 24);
            m_OK.Tag = "COMMON_OK";
            m_OK.DialogResult = DialogResult.OK;
            m_Cancel.SetBounds(273, 214, 75, 24);
            m_Cancel.Tag = "COMMON_CANCEL";
            m_Cancel.DialogResult = DialogResult.Cancel;
            Controls.Add(m_OK);
            Controls.Add(m_Cancel);
            AcceptButton = m_OK;
            CancelButton = m_Cancel;
        }

        /// <summary>
        /// Puts a 150-wide label at x = 12, lowered 3 pixels to line up with the 180-wide control
        /// at x = 168, then moves y on by 30 for the next row.
        /// </summary>
        private void AddLabeled(string textKey, Control control, ref int y)
        {
            Label label = new Label();
            label.Tag = textKey;
            label.SetBounds(12, y + 3, 150, 20);
            control.SetBounds(168, y, 180, 24);
            Controls.Add(label);
            Controls.Add(control);
            y += 30;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            National.SetText(this);
            National.SetTexts(Controls);
            // Clear keeps the list at three entries if OnLoad runs again; their order (off, full,
            // short) is the number stored in m_XmlDebugType.
            m_XmlDebugType.Items.Clear();
            m_XmlDebugType.Items.AddRange(new object[] {
                National.GetText("APP_SETTINGS_XML_DEBUG_OFF"),
                National.GetText("APP_SETTINGS_XML_DEBUG_FULL"),
                National.GetText("APP_SETTINGS_XML_DEBUG_SHORT") });

            AppPref pref = AppMain.m_AppPref;
            m_ShowBasicViewName.Checked = pref.m_ShowBasicViewName;
            m_ShowVisiblePar.Checked = pref.m_ShowVisiblePar;
            m_ShowDebugTexts.Checked = pref.m_ShowDebugTexts;
            // The stored number is clamped to the three entries, so -1 selects off and 5 selects
            // short, instead of SelectedIndex throwing for an out-of-range index.
            m_XmlDebugType.SelectedIndex = Math.Min(Math.Max(pref.m_XmlDebugType, 0), 2);
            // A stored value that is no defined XmlTypes member gives a null name, which leaves no
            // tab selected; the null check on closing then keeps the stored value unchanged.
            m_XmlDebugTab.SelectedItem = Enum.GetName(typeof(XmlTypes), pref.m_XmlDebugTab);
            m_XmlDebugOptimize.Checked = pref.m_XmlDebugOptimize;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // Cancel, Esc or the close box leave DialogResult other than OK, so the preferences
            // keep their earlier values.
            if (DialogResult != DialogResult.OK)
            {
                return;
            }
            AppPref pref = AppMain.m_AppPref;
            pref.m_ShowBasicViewName = m_ShowBasicViewName.Checked;
            pref.m_ShowVisiblePar = m_ShowVisiblePar.Checked;
            pref.m_ShowDebugTexts = m_ShowDebugTexts.Checked;
            pref.m_XmlDebugType = m_XmlDebugType.SelectedIndex;
            if (m_XmlDebugTab.SelectedItem != null)
            {
                pref.m_XmlDebugTab = (int)Enum.Parse(typeof(XmlTypes), (string)m_XmlDebugTab.SelectedItem);
            }
            pref.m_XmlDebugOptimize = m_XmlDebugOptimize.Checked;
            // Only the two view options are pushed to DbBasicView here; the other values are just
            // stored in the preference object.
            DbBasicView.ShowBasicViewName(pref.m_ShowBasicViewName);
            DbBasicView.ShowVisiblePar(pref.m_ShowVisiblePar);
        }
    }
}
