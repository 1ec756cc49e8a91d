/*
 * Extends the name-and-role dialog with a "set password" check box and two masked password rows
 * added below it, each AddRow call growing the dialog. The password boxes are enabled only while
 * the box is checked. After OK, callers read PasswordSet and Password, and CheckValues adds the
 * password rule to the base checks.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using CommonUtils;

namespace AdminAPI.Misc.Security
{
	/// <summary>Asks for a login name, its role and optionally a password (typed twice).</summary>
	public class AddLoginPaswd : CC.Add.AddNameType
	{
		private CheckBox m_SetPassword;
		private TextBox m_Password, m_Password2;

		public AddLoginPaswd(List<CC.Add.CCAddNameTypeItem> items, string caption, string name_label, int index)
			: base(items, caption, name_label, "RIGHTS_ROLE", index)
		{
			m_SetPassword = new CheckBox();
			m_SetPassword.Text = National.GetText("RIGHTS_SET_PASSWD");
			AddRow(null, m_SetPassword);
			m_Password = new TextBox();
			m_Password.UseSystemPasswordChar = true;
			AddRow("RIGHTS_PASSWD", m_Password);
			m_Password2 = new TextBox();
			m_Password2.UseSystemPasswordChar = true;
			AddRow("RIGHTS_PASSWD_AGAIN", m_Password2);
			m_SetPassword.CheckedChanged += delegate { m_Password.Enabled = m_Password2.Enabled = m_SetPassword.Checked; };
			// Both boxes start disabled to match the unchecked box, since the handler only runs on
			// later changes.
			m_Password.Enabled = m_Password2.Enabled = false;
		}

		public bool PasswordSet
		{
			get { return m_SetPassword.Checked; }
		}

		public string Password
		{
			// Returned as typed, without trimming, even when PasswordSet is false.
			get { return m_Password.Text; }
		}

		/// <summary>A password, when set, must be given twice the same and not be empty.</summary>
		protected override bool CheckValues()
		{
			if (!base.CheckValues())
			{
				return false;
			}
			// An unchecked box passes; a checked one needs equal, non-empty entries, so "ab"/"ab"
			// passes and ""/"" fails.
			return !m_SetPassword.Checked || (m_Password.Text != "" && m_Password.Text == m_Password2.Text);
		}
	}
}
