using System;
using System.Drawing;
using System.Windows.Forms;
using CommonUtils;

namespace Wrapper
{
    /// <summary>
    /// Progress of a long wrapper operation (loading, saving, connecting): text, bar, an optional
    /// button (Cancel/OK) whose press sets Result. It is shown in a small window over the main form
    /// while a main form exists; without one only the values are kept. Shown as a dialog, Show
    /// returns when the progress ends (Result set to OK, or Hide).
    /// </summary>
    public class WrapperProgress
    {
        private int m_Maximum;
        private int m_Value;
        private string m_Text = "";
        private string m_Button;
        private bool m_Busy;
        private Form m_Form;
        private Label m_Label;
        private ProgressBar m_Bar;
        private Button m_ButtonCtrl;

        /// <summary>Button the user pressed (Cancel for a cancel button, OK for an OK button), None while none; OK set by the code ends the progress as the OK button does.</summary>
        public DialogResult Result
        {
            get { return m_Result; }
            set
            {
                m_Result = value;
                if (value == DialogResult.OK)
                    Hide();
            }
        }

        private DialogResult m_Result;

        public bool Visible
        {
            get { return m_Form != null && m_Form.Visible; }
        }

        /// <summary>Starts a new progress: text, button text (null = no button) and number of steps.</summary>
        public void Start(string text, string button, int maximum, bool busy)
        {
            Result = DialogResult.None;
            m_Maximum = Math.Max(maximum, 0);
            m_Value = 0;
            m_Busy = busy;
            SetText(text, button, busy);
        }

        public void SetText(string text, string button, bool busy)
        {
            m_Text = text ?? "";
            m_Button = button;
            m_Busy = busy;
            UpdateForm();
        }

        public void SetBusyIndicatorVisible(bool visible)
        {
            m_Busy = visible;
            UpdateForm();
        }

        public void SetProgressBarMaximum(int value)
        {
            m_Maximum = Math.Max(value, 0);
            if (m_Value > m_Maximum)
                m_Value = m_Maximum;
            UpdateForm();
        }

        public int GetProgressBarMaximum()
        {
            return m_Maximum;
        }

        public void SetProgressBarValue(int value)
        {
            m_Value = Math.Max(0, Math.Min(value, m_Maximum));
            UpdateForm();
        }

        public int GetProgressBarValue()
        {
            return m_Value;
        }

        public void IncProgressBarValue()
        {
            SetProgressBarValue(m_Value + 1);
        }

        public void Show(CommonForm owner)
        {
            Show(owner, false);
        }

        public void Show(CommonForm owner, bool dialog)
        {
            if (owner == null || owner.m_Form == null)
                return;
            // A dialog gets a fresh form: under Mono a form shown modeless before comes up disabled as a dialog.
            if (m_Form == null || m_Form.IsDisposed || dialog && !m_Form.Visible)
                CreateForm();
            UpdateForm();
            if (m_Form.Visible)
                return;
            if (dialog)
                m_Form.ShowDialog(owner.m_Form);
            else
                m_Form.Show(owner.m_Form);
        }

        public void Hide()
        {
            if (m_Form == null || m_Form.IsDisposed)
                return;
            if (m_Form.Modal)
                m_Form.DialogResult = DialogResult.OK;
            else
                m_Form.Hide();
        }

        private void CreateForm()
        {
            if (m_Form != null)
                m_Form.Dispose();
            m_Form = new Form();
            m_Form.FormBorderStyle = FormBorderStyle.FixedDialog;
            m_Form.ControlBox = false;
            m_Form.ShowInTaskbar = false;
            m_Form.StartPosition = FormStartPosition.CenterParent;
            // The title first: set after the size, it takes its caption from the client area under Mono.
            m_Form.Text = National.GetText("COMMON_APP_NAME");
            m_Form.ClientSize = new Size(360, 134);
            m_Label = new Label { Location = new Point(12, 10), Size = new Size(336, 60) };
            m_Bar = new ProgressBar { Location = new Point(12, 72), Size = new Size(336, 18) };
            m_ButtonCtrl = new Button { Location = new Point(273, 98), Size = new Size(75, 26) };
            m_ButtonCtrl.Click += delegate
            {
                Result = m_Button == National.GetText("COMMON_OK") ? DialogResult.OK : DialogResult.Cancel;
            };
            m_Form.Controls.AddRange(new Control[] { m_Label, m_Bar, m_ButtonCtrl });
        }

        private void UpdateForm()
        {
            if (m_Form == null || m_Form.IsDisposed)
                return;
            m_Label.Text = m_Text;
            m_Bar.Style = m_Busy && m_Maximum == 0 ? ProgressBarStyle.Marquee : ProgressBarStyle.Continuous;
            m_Bar.Maximum = Math.Max(m_Maximum, 1);
            m_Bar.Value = Math.Min(m_Value, m_Bar.Maximum);
            m_ButtonCtrl.Visible = m_Button != null;
            m_ButtonCtrl.Text = m_Button ?? "";
            m_Form.Update();
        }
    }
}
