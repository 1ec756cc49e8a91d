/*
 * This is the settings page for the sample texts used by the complex-router editors and for the
 * hide-sections flag. Row i has a label keyed by m_Keys[i] and a text box m_Texts[i]. Init copies
 * six preference fields into the boxes by index and SaveSettings writes them back in the same
 * order, so the key order and both index mappings must agree.
 */
using System.Drawing;
using System.Windows.Forms;

namespace AdminAPI
{
	/// <summary>
	/// Settings page of the complex-router tabs: the sample numbers and texts on which the
	/// format and prefix editors show their result, and whether empty sections are hidden.
	/// </summary>
	public class TabsSettings : AdminSettings
	{
		private static readonly string[] m_Keys = new string[]
		{
			"SETTINGS_TABS_CALLING", "SETTINGS_TABS_CALLED", "SETTINGS_TABS_TEXT",
			"SETTINGS_TABS_FACILITY", "SETTINGS_TABS_REDIRECTING", "SETTINGS_TABS_NAME"
		};
		/// <summary>
		/// Its length must equal that of m_Keys; the constructor indexes both with the same i.
		/// </summary>
		private TextBox[] m_Texts = new TextBox[6];
		private CheckBox m_HideSections;

		public TabsSettings()
		{
			SuspendLayout();
			for (int i = 0; i < m_Keys.Length; i++)
			{
				Label label = new Label();
				label.Tag = m_Keys[i];
				label.Text = m_Keys[i];
				// Rows are 28 pixels apart, with each box 3 pixels above its label. For i = 2 the
				// label sits at y 80 and the box at y 77.
				label.Location = new Point(17, 24 + i * 28);
				label.Size = new Size(170, 20);
				m_Texts[i] = new TextBox();
				m_Texts[i].Location = new Point(190, 21 + i * 28);
				m_Texts[i].Size = new Size(220, 20);
				m_Texts[i].TabIndex = i;
				Controls.Add(label);
				Controls.Add(m_Texts[i]);
			}
			m_HideSections = new CheckBox();
			m_HideSections.Tag = "SETTINGS_TABS_HIDE_SECTIONS";
			m_HideSections.Text = "SETTINGS_TABS_HIDE_SECTIONS";
			m_HideSections.AutoSize = true;
			// Placed one row below the last text box: 24 + 6 * 28 = 192.
			m_HideSections.Location = new Point(17, 24 + m_Keys.Length * 28);
			Controls.Add(m_HideSections);
			Name = "TabsSettings";
			Size = new Size(435, 250);
			ResumeLayout(false);
		}

		public override void Init()
		{
			AdminPref pref = AdminMain.m_UserPref;
			// Indices follow m_Keys: 0 calling, 1 called, 2 text, 3 facility, 4 redirecting, 5
			// name.
			m_Texts[0].Text = pref.m_CallingTestFromatString;
			m_Texts[1].Text = pref.m_CalledTestFromatString;
			m_Texts[2].Text = pref.m_TextTestFromatString;
			m_Texts[3].Text = pref.m_FacilityTestFromatString;
			m_Texts[4].Text = pref.m_RedirectingTestFromatString;
			m_Texts[5].Text = pref.m_NameTestFromatString;
			m_HideSections.Checked = pref.m_ComplexRoutersHideSections;
		}

		public override void SaveSettings()
		{
			AdminPref pref = AdminMain.m_UserPref;
			pref.m_CallingTestFromatString = m_Texts[0].Text;
			pref.m_CalledTestFromatString = m_Texts[1].Text;
			pref.m_TextTestFromatString = m_Texts[2].Text;
			pref.m_FacilityTestFromatString = m_Texts[3].Text;
			pref.m_RedirectingTestFromatString = m_Texts[4].Text;
			pref.m_NameTestFromatString = m_Texts[5].Text;
			pref.m_ComplexRoutersHideSections = m_HideSections.Checked;
		}
	}
}
