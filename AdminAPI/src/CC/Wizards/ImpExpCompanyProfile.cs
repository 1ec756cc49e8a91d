/*
 * Runs an import or export of the company structure through one shared CompanyProfileImport. The
 * Import radio enables the new-only and assign-to-port checks and disables the format combo, and
 * Export does the reverse. OK asks for a file with the matching file dialog and passes it to
 * Import or Export. An import reports back through a SaveDone delegate, which writes its messages
 * into the read-only result box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CommonUtils;
using AdminAPI.CC.Add;

namespace AdminAPI.CC.Wizards
{
	/// <summary>
	/// Import or export of the company structure (groups, users, their numbers) by
	/// CompanyProfileImport: import from an XML or CSV file (optionally only new entries, and
	/// assigning the stations to a port), export to XML or CSV.
	/// </summary>
	public class ImpExpCompanyProfile : Form
	{
		/// <summary>
		/// Both radios are placed directly in the form's Controls, so WinForms keeps only one of
		/// them checked.
		/// </summary>
		private RadioButton m_Import, m_Export;
		private CheckBox m_NewOnly, m_ToPort;
		private ComboBox m_Format;
		private TextBox m_Result;
		/// <summary>
		/// One instance serves every import and export started from this dialog.
		/// </summary>
		private CompanyProfileImport m_Profile = new CompanyProfileImport();

		public ImpExpCompanyProfile()
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = false;
			ClientSize = new Size(420, 260);
			Text = National.GetText("MAIN_MENU_COMPANY_PROFILE");
			m_Import = Radio("COMPANY_PROFILE_IMPORT", 12);
			m_Import.Checked = true;
			m_NewOnly = Check("COMPANY_PROFILE_NEW_ONLY", 36);
			m_ToPort = Check("COMPANY_PROFILE_ASSIGN_TO_PORT", 60);
			m_Export = Radio("COMPANY_PROFILE_EXPORT", 90);
			m_Format = new ComboBox();
			m_Format.DropDownStyle = ComboBoxStyle.DropDownList;
			m_Format.Items.Add(CompanyProfileImport.Format.XML);
			m_Format.Items.Add(CompanyProfileImport.Format.CSV);
			m_Format.SelectedIndex = 0;
			m_Format.SetBounds(32, 114, 120, 21);
			Controls.Add(m_Format);
			m_Result = new TextBox();
			m_Result.Multiline = true;
			m_Result.ReadOnly = true;
			m_Result.ScrollBars = ScrollBars.Vertical;
			m_Result.SetBounds(12, 144, 396, 72);
			Controls.Add(m_Result);
			Button start = new Button();
			start.Text = National.GetText("COMMON_OK");
			start.SetBounds(252, 226, 75, 24);
			start.Click += new EventHandler(start_Click);
			Button close = new Button();
			close.Text = National.GetText("COMMON_CLOSE");
			close.DialogResult = DialogResult.Cancel;
			close.SetBounds(333, 226, 75, 24);
			Controls.Add(start);
			Controls.Add(close);
			CancelButton = close;
			// Import is checked before this handler is attached, so it does not run at start; the
			// next line sets the format combo's starting state, and the checks start enabled.
			m_Import.CheckedChanged += delegate { m_NewOnly.Enabled = m_ToPort.Enabled = m_Import.Checked; m_Format.Enabled = !m_Import.Checked; };
			m_Format.Enabled = false;
		}

		private RadioButton Radio(string key, int y)
		{
			RadioButton radio = new RadioButton();
			radio.Text = National.GetText(key);
			radio.SetBounds(12, y, 390, 20);
			Controls.Add(radio);
			return radio;
		}

		/// <summary>
		/// Checks are indented to x=32, under the Import radio they belong to.
		/// </summary>
		private CheckBox Check(string key, int y)
		{
			CheckBox check = new CheckBox();
			check.Text = National.GetText(key);
			check.SetBounds(32, y, 370, 20);
			Controls.Add(check);
			return check;
		}

		private void start_Click(object sender, EventArgs e)
		{
			if (m_Import.Checked)
			{
				OpenFileDialog open = new OpenFileDialog();
				open.Filter = "XML files (*.xml)|*.xml|CSV files (*.csv)|*.csv|All files (*.*)|*.*";
				if (open.ShowDialog() == DialogResult.OK)
				{
					// The box is cleared first; Imported fills it again when the import calls back
					// through SaveDone.
					m_Result.Text = "";
					m_Profile.Import(m_NewOnly.Checked, m_ToPort.Checked, open.FileName, new SaveDone(Imported));
				}
				return;
			}
			// The constructor selects the first format, and a DropDownList cannot be emptied by
			// the user, so the cast always gets a Format.
			CompanyProfileImport.Format format = (CompanyProfileImport.Format)m_Format.SelectedItem;
			SaveFileDialog save = new SaveFileDialog();
			save.Filter = format == CompanyProfileImport.Format.XML ? "XML files (*.xml)|*.xml" : "CSV files (*.csv)|*.csv";
			if (save.ShowDialog() == DialogResult.OK)
			{
				m_Profile.Export(save.FileName, format);
			}
		}

		private void Imported(string[] messages)
		{
			// Messages appear one per line, and each "\n" is replaced by Environment.NewLine so
			// the multiline box breaks the line.
			m_Result.Text = string.Join(Environment.NewLine, messages).Replace("\n", Environment.NewLine);
		}
	}
}
