using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using CommonUtils;

namespace AdminAPI.Helpers
{
	/// <summary>A text box whose text must match Regexp (when set) to be accepted.</summary>
	public class RegexpTextBox : TextBox
	{
		private string m_Regexp;

		public string Regexp
		{
			get { return m_Regexp; }
			set { m_Regexp = value; }
		}

		public bool IsValid
		{
			get { return string.IsNullOrEmpty(m_Regexp) || Regex.IsMatch(Text, m_Regexp); }
		}

		protected override void OnTextChanged(EventArgs e)
		{
			BackColor = IsValid ? SystemColors.Window : Color.MistyRose;
			base.OnTextChanged(e);
		}
	}

	/// <summary>
	/// Modal dialog asking for a name (textBox1) and, in derived dialogs, more rows added with
	/// AddRow. OK is refused while the name is empty or does not match its Regexp. ShowDialog with
	/// reedit true reopens with the rejected name and says that it is already used.
	/// </summary>
	public class NameDialog : Form
	{
		public RegexpTextBox textBox1;
		protected Label m_NameLabel;
		protected Label m_Error;
		private Button m_Ok;
		private int m_Y = 12;

		public NameDialog(string caption, string name_label)
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = false;
			ShowInTaskbar = false;
			Text = National.GetText(caption);
			textBox1 = new RegexpTextBox();
			m_NameLabel = AddRow(name_label, textBox1);
			m_Error = new Label();
			m_Error.ForeColor = Color.Red;
			m_Error.AutoSize = true;
			m_Ok = new Button();
			m_Ok.Text = National.GetText("COMMON_OK");
			m_Ok.Click += new EventHandler(m_Ok_Click);
			Button cancel = new Button();
			cancel.Text = National.GetText("COMMON_CANCEL");
			cancel.DialogResult = DialogResult.Cancel;
			Controls.Add(m_Error);
			Controls.Add(m_Ok);
			Controls.Add(cancel);
			AcceptButton = m_Ok;
			CancelButton = cancel;
			Layout += delegate
			{
				m_Error.Location = new Point(12, m_Y);
				m_Ok.Location = new Point(ClientSize.Width - 170, m_Y + 22);
				cancel.Location = new Point(ClientSize.Width - 88, m_Y + 22);
			};
			ClientSize = new Size(380, 100);
		}

		/// <summary>Adds a labelled row and grows the dialog.</summary>
		protected Label AddRow(string label_key, Control control)
		{
			Label label = new Label();
			label.Text = label_key == null ? "" : National.GetText(label_key);
			label.Location = new Point(12, m_Y + 3);
			label.Size = new Size(130, 18);
			control.Location = new Point(145, m_Y);
			control.Width = 220;
			Controls.Add(label);
			Controls.Add(control);
			m_Y += Math.Max(26, control.Height + 6);
			ClientSize = new Size(380, m_Y + 60);
			return label;
		}

		public DialogResult ShowDialog(bool reedit, string text)
		{
			m_Error.Text = reedit ? National.GetText("COMMON_ADD_TITLE_FAILED") : "";
			if (reedit || text != null && text != "")
			{
				textBox1.Text = text;
			}
			textBox1.SelectAll();
			return ShowDialog();
		}

		/// <summary>True when the dialog's values may be accepted; derived dialogs add their checks.</summary>
		protected virtual bool CheckValues()
		{
			return textBox1.Text.Trim() != "" && textBox1.IsValid;
		}

		private void m_Ok_Click(object sender, EventArgs e)
		{
			if (!CheckValues())
			{
				m_Error.Text = National.GetText("COMMON_BAD_VALUE");
				return;
			}
			DialogResult = DialogResult.OK;
		}
	}
}
