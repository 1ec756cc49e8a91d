/*
 * Two dialogs for user setup. AddUser extends NameDialog with rows for charge form, own host, a
 * special prefix (filled from CCT_PREFIXES) and six station slots, and GetStations turns those
 * slots into CCStation objects. ShowDialog passes the default-station choice in and back out
 * through use_def. UsersProfilesAdd lists the profiles of every other user, keeping a row list in
 * step with the list items. After OK, CreateOne and EtalonProfiles report what was chosen.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;
using AdminAPI.Helpers;
using AdminAPI.CC.Add;

namespace AdminAPI.CC.Users
{
	/// <summary>
	/// Asks for a new user: name (textBox1), charge form (textBox2), own host (checkBox17 +
	/// textBox18), special prefix (comboBox1, from CCT_PREFIXES) and up to six stations created
	/// with it. "Default station" fills the first station with the user's name.
	/// </summary>
	public class AddUser : NameDialog
	{
		public const int StationSlots = 6;

		public TextBox textBox2;
		public CheckBox checkBox17;
		public TextBox textBox18;
		public ComboBox comboBox1;
		private CheckBox m_DefaultStation;
		private TextBox[] m_Stations = new TextBox[StationSlots];

		public AddUser(DbAccessor accessor)
			: base("USERS_0", "COMMON_NAME")
		{
			// One or more characters and none of them an apostrophe, so an empty name also fails.
			textBox1.Regexp = "^[^']+$";
			textBox2 = new TextBox();
			AddRow("USERS_CHARGE_FORM", textBox2);
			checkBox17 = new CheckBox();
			checkBox17.Text = National.GetText("USERS_HOST");
			textBox18 = new TextBox();
			textBox18.Enabled = false;
			// The host name field follows the check box and starts disabled, matching the
			// unchecked box.
			checkBox17.CheckedChanged += delegate { textBox18.Enabled = checkBox17.Checked; };
			AddRow(null, checkBox17);
			AddRow("USERS_HOST_NAME", textBox18);
			comboBox1 = new ComboBox();
			comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
			DbDataTable prefixes = accessor.GetTable("CCT_PREFIXES");
			if (prefixes != null)
			{
				// Rows are sorted by Name, and the name serves as both the shown text and the
				// value.
				foreach (DataRow row in prefixes.Select("", "Name"))
				{
					comboBox1.Items.Add(new CCConstComboItem(row["Name"].ToString(), row["Name"].ToString(), false));
				}
			}
			AddRow("USERS_SPECIAL_PREFIX", comboBox1);
			m_DefaultStation = new CheckBox();
			m_DefaultStation.Text = National.GetText("USERS_DEFAULT_STATION");
			AddRow(null, m_DefaultStation);
			for (int i = 0; i < StationSlots; i++)
			{
				m_Stations[i] = new TextBox();
				// Only the first slot carries the caption; the other five rows are unlabeled.
				AddRow(i == 0 ? "USERS_STATIONS" : null, m_Stations[i]);
			}
			// Slot 0 is disabled while the default station is checked, because GetStations then
			// takes the user name instead of that slot's text.
			m_DefaultStation.CheckedChanged += delegate { m_Stations[0].Enabled = !m_DefaultStation.Checked; };
		}

		public DialogResult ShowDialog(bool reedit, ref bool use_def, string text)
		{
			// Setting this before the dialog opens fires the handler above, so slot 0 starts in
			// the right state; reading it back lets the caller keep the choice for a re-edit.
			m_DefaultStation.Checked = use_def;
			DialogResult result = ShowDialog(reedit, text);
			use_def = m_DefaultStation.Checked;
			return result;
		}

		/// <summary>Station names may not contain an apostrophe either.</summary>
		protected override bool CheckValues()
		{
			foreach (TextBox station in m_Stations)
			{
				if (station.Text.IndexOf('\'') >= 0)
				{
					return false;
				}
			}
			return base.CheckValues();
		}

		/// <summary>All six slots; empty ones have an empty name. amount counts the named ones.</summary>
		public CCStation[] GetStations(out int amount)
		{
			CCStation[] stations = new CCStation[StationSlots];
			amount = 0;
			for (int i = 0; i < StationSlots; i++)
			{
				// A default station copies the user name untrimmed, while typed slots are trimmed.
				// For example, name "Alice" with the default checked, slot 1 " A2 " and the rest
				// blank gives "Alice", "A2" and four empty names, with amount 2.
				string name = (i == 0 && m_DefaultStation.Checked) ? textBox1.Text : m_Stations[i].Text.Trim();
				stations[i] = new CCStation(name);
				if (name != "")
				{
					amount++;
				}
			}
			return stations;
		}
	}

	/// <summary>
	/// Adds profiles to a user: either one new profile named txtName (CreateOne), or copies of the
	/// profiles of other users checked in the list (EtalonProfiles).
	/// </summary>
	public class UsersProfilesAdd : Form
	{
		public RegexpTextBox txtName;
		private RadioButton m_One, m_Copy;
		private CheckedListBox m_Profiles;
		/// <summary>
		/// Entry i of this list is the row behind item i of m_Profiles; EtalonProfiles maps checked
		/// indices through it, so both must be added together.
		/// </summary>
		private List<DataRow> m_Rows = new List<DataRow>();

		public UsersProfilesAdd(DbAccessor accessor, decimal user_id)
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = false;
			ClientSize = new System.Drawing.Size(380, 300);
			m_One = new RadioButton();
			m_One.Text = National.GetText("USER_PROFILES_CREATE_ONE");
			m_One.Checked = true;
			m_One.SetBounds(12, 10, 350, 20);
			txtName = new RegexpTextBox();
			txtName.SetBounds(30, 34, 330, 20);
			m_Copy = new RadioButton();
			m_Copy.Text = National.GetText("USER_PROFILES_COPY");
			m_Copy.SetBounds(12, 62, 350, 20);
			m_Profiles = new CheckedListBox();
			m_Profiles.SetBounds(30, 86, 330, 170);
			m_Profiles.CheckOnClick = true;
			DbDataTable profiles = accessor.GetTable("CCT_USER_PROFILES");
			DbDataTable users = accessor.GetTable("CCT_USERS");
			if (profiles != null)
			{
				// This skips the edited user's own profiles and sorts by owner, then name.
				foreach (DataRow row in profiles.Select("UserId<>" + user_id, "UserId, Name"))
				{
					DataRow[] owner = users == null ? new DataRow[0] : users.Select("Id=" + row["UserId"]);
					// The owner's name prefixes the item, as in "Bob: Office". With no matching
					// user, or no CCT_USERS table, only the profile name is shown.
					string text = (owner.Length == 0 ? "" : owner[0]["Name"] + ": ") + row["Name"];
					m_Profiles.Items.Add(text);
					m_Rows.Add(row);
				}
			}
			Button ok = new Button();
			ok.Text = National.GetText("COMMON_OK");
			ok.SetBounds(200, 266, 75, 24);
			ok.Click += new EventHandler(ok_Click);
			Button cancel = new Button();
			cancel.Text = National.GetText("COMMON_CANCEL");
			// Cancel closes through its DialogResult; OK has none, so ok_Click alone decides
			// whether the form closes.
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(285, 266, 75, 24);
			Controls.AddRange(new Control[] { m_One, txtName, m_Copy, m_Profiles, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
		}

		public bool CreateOne
		{
			get { return m_One.Checked; }
		}

		public DataRow[] EtalonProfiles
		{
			get
			{
				List<DataRow> rows = new List<DataRow>();
				foreach (int index in m_Profiles.CheckedIndices)
				{
					rows.Add(m_Rows[index]);
				}
				return rows.ToArray();
			}
		}

		/// <summary>One profile needs a valid name; a copy needs at least one checked profile.</summary>
		private void ok_Click(object sender, EventArgs e)
		{
			// In create mode a blank or invalid name keeps the form open; in copy mode at least
			// one profile must be checked.
			if (CreateOne ? (txtName.Text.Trim() == "" || !txtName.IsValid) : m_Profiles.CheckedIndices.Count == 0)
			{
				return;
			}
			DialogResult = DialogResult.OK;
		}
	}
}
