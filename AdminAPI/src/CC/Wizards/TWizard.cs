using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;

namespace AdminAPI.CC.Wizards
{
	/// <summary>
	/// Step-by-step dialog: pages shown one at a time with Back and Next; the last page finishes
	/// with Next/Cancel or, with WizardButtons.SaveFinish, saves the database as well. The title
	/// is the text of the Tag key.
	/// </summary>
	public class WizardForm : Form
	{
		protected List<Control> m_Pages = new List<Control>();
		private int m_Page;
		private Panel m_Host;
		private Button m_Back, m_Next, m_Cancel;
		private WizardButtons m_Buttons = WizardButtons.NextCancel;

		public WizardForm()
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = false;
			ClientSize = new Size(480, 320);
			m_Host = new Panel();
			m_Host.SetBounds(0, 0, 480, 276);
			m_Back = NewButton("COMMON_BACK", 170);
			m_Next = NewButton("COMMON_NEXT", 260);
			m_Next.Width = 120; // wide enough for "Save and finish"
			m_Cancel = NewButton("COMMON_CANCEL", 390);
			m_Cancel.DialogResult = DialogResult.Cancel;
			m_Back.Click += delegate { ShowPage(m_Page - 1); };
			m_Next.Click += new EventHandler(m_Next_Click);
			Controls.Add(m_Host);
			CancelButton = m_Cancel;
		}

		private Button NewButton(string key, int x)
		{
			Button button = new Button();
			button.Tag = key;
			button.Text = National.GetText(key);
			button.SetBounds(x, 286, 80, 24);
			Controls.Add(button);
			return button;
		}

		public void SetButtons(WizardButtons buttons)
		{
			m_Buttons = buttons;
		}

		protected override void OnLoad(EventArgs e)
		{
			if (Tag is string)
			{
				Text = National.GetText((string)Tag);
			}
			ShowPage(0);
			base.OnLoad(e);
		}

		private void ShowPage(int page)
		{
			if (page < 0 || page >= m_Pages.Count)
			{
				return;
			}
			m_Page = page;
			m_Host.Controls.Clear();
			m_Pages[page].Dock = DockStyle.Fill;
			m_Host.Controls.Add(m_Pages[page]);
			m_Back.Enabled = page > 0;
			bool last = page == m_Pages.Count - 1;
			string next = !last ? "COMMON_NEXT" : m_Buttons == WizardButtons.SaveFinish ? "COMMON_SAVE_FINISH" : "COMMON_FINISH";
			m_Next.Text = National.GetText(next);
		}

		/// <summary>A page that refuses its values keeps the wizard on it.</summary>
		private void m_Next_Click(object sender, EventArgs e)
		{
			if (!PageDone(m_Page))
			{
				return;
			}
			if (m_Page < m_Pages.Count - 1)
			{
				ShowPage(m_Page + 1);
				return;
			}
			if (!Finish())
			{
				return;
			}
			if (m_Buttons == WizardButtons.SaveFinish)
			{
				AdminMain.OnSaveRequest(false);
			}
			DialogResult = DialogResult.OK;
		}

		/// <summary>Checks the values of a page before the next one is shown.</summary>
		protected virtual bool PageDone(int page)
		{
			return true;
		}

		/// <summary>Writes what the wizard collected; false keeps it open.</summary>
		protected virtual bool Finish()
		{
			return true;
		}

		protected static Label AddText(Control page, string key, int y)
		{
			Label label = new Label();
			label.Tag = key;
			label.Text = National.GetText(key);
			label.SetBounds(16, y, 440, 36);
			page.Controls.Add(label);
			return label;
		}
	}

	/// <summary>
	/// Setup of the call control on an empty database: the destination (country, from the
	/// LOCATIONS table of the scripts) gives the language and the international number and
	/// prefixes of CCT_GLOBAL; then the internal number length. Finish writes the CCT_GLOBAL row
	/// and runs the CCDefault and CCSetInternalLength scripts.
	/// </summary>
	public class TWizard : WizardForm
	{
		private ComboBox m_Country;
		private NumericUpDown m_Length;
		private DataTable m_Locations;

		public TWizard()
		{
			UserControl welcome = new UserControl();
			AddText(welcome, "CC_WIZARD_WELCOME", 20);
			m_Pages.Add(welcome);

			UserControl country = new UserControl();
			AddText(country, "CC_WIZARD_COUNTRY", 20);
			m_Country = new ComboBox();
			m_Country.DropDownStyle = ComboBoxStyle.DropDownList;
			m_Country.SetBounds(16, 60, 300, 21);
			country.Controls.Add(m_Country);
			m_Locations = DbXmlExecutor.GetTable("LOCATIONS");
			if (m_Locations != null)
			{
				foreach (DataRow row in m_Locations.Rows)
				{
					m_Country.Items.Add(new CCConstComboItem(row["Name"].ToString(), row, false));
				}
			}
			if (m_Country.Items.Count != 0)
			{
				m_Country.SelectedIndex = 0;
			}
			m_Pages.Add(country);

			UserControl numbering = new UserControl();
			AddText(numbering, "CC_WIZARD_INTERNAL_LENGTH", 20);
			m_Length = new NumericUpDown();
			m_Length.Minimum = 1;
			m_Length.Maximum = 10;
			m_Length.Value = 3;
			m_Length.SetBounds(16, 60, 80, 20);
			numbering.Controls.Add(m_Length);
			m_Pages.Add(numbering);
		}

		protected override bool PageDone(int page)
		{
			return page != 1 || m_Country.SelectedItem != null;
		}

		protected override bool Finish()
		{
			DataRow location = (DataRow)((CCConstComboItem)m_Country.SelectedItem).m_Value;
			DbAccessor accessor = new DbAccessor();
			DataTable global = accessor.GetTable("CCT_GLOBAL");
			List<DbColFill> fills = new List<DbColFill>();
			fills.Add(new DbColFill("DefaultLanguageId", location["Lang"]));
			fills.Add(new DbColFill("InternationalNumber", location["IntNum"].ToString()));
			string[] prefixes = location["IntPref"].ToString().Split(',');
			for (int i = 0; i < 3; i++)
			{
				fills.Add(new DbColFill("InternationalPrefix_" + i + "_", i < prefixes.Length ? prefixes[i] : ""));
			}
			fills.Add(new DbColFill("InternalLength", m_Length.Value));
			accessor.Begin();
			if (global == null || global.Rows.Count == 0)
			{
				// The table holds one row (key 0).
				accessor.Insert("CCT_GLOBAL", "0", fills.ToArray());
			}
			else
			{
				foreach (DbColFill fill in fills)
				{
					global.Rows[0][fill.m_Column] = fill.m_Value;
				}
				global.Rows[0].EndEdit();
			}
			accessor.End();
			DbXmlExecutor.Execute("CCDefault", null);
			DbXmlExecutor.Execute("CCSetInternalLength", null, m_Length.Value);
			return true;
		}
	}

	/// <summary>
	/// Adds ONVIF cameras found by the PBX's scan (ONVIF_DEVICES rows: Name, Address, Uri) as
	/// stations: the checked devices are inserted by the InsertOnvifStation script.
	/// </summary>
	public class CCOnvifScannerWizard : WizardForm
	{
		private CheckedListBox m_Devices;
		private DataRow[] m_Rows = new DataRow[0];

		public CCOnvifScannerWizard()
		{
			UserControl page = new UserControl();
			AddText(page, "ONVIF_WIZARD_DEVICES", 10);
			m_Devices = new CheckedListBox();
			m_Devices.CheckOnClick = true;
			m_Devices.SetBounds(16, 50, 440, 210);
			page.Controls.Add(m_Devices);
			m_Pages.Add(page);
			// Online the devices (and the stations the script compares them with) are read from the PBX
			// first; the list is filled when they have arrived.
			DbAccessor accessor = new DbAccessor();
			accessor.Begin(delegate
			{
				DataTable devices = accessor.GetTable("ONVIF_DEVICES");
				if (devices != null)
				{
					m_Rows = devices.Select("", "Name");
					foreach (DataRow row in m_Rows)
					{
						m_Devices.Items.Add(row["Name"] + " (" + row["Address"] + ")");
					}
				}
			});
			accessor.ReadRows("ONVIF_DEVICES");
			accessor.ReadRows("CCT_STATIONS");
			accessor.End();
		}

		protected override bool Finish()
		{
			foreach (int index in m_Devices.CheckedIndices)
			{
				DbXmlExecutor.Execute("InsertOnvifStation", null, m_Rows[index]["Name"], m_Rows[index]["Uri"]);
			}
			return true;
		}
	}

	/// <summary>
	/// Voicemail records of the routers: for each chosen user, a record of the router that
	/// Administration › Complex routers edits (the first by Id, added as that screen adds it while
	/// there is none) that compares the calling user (CmpUser) and sends the call to the user's
	/// voice mailbox (Dest_Type VOICEMAIL, Dest_Id the user), after the router's records. The
	/// router then routes by the user as well (USER in CmpOrder).
	/// </summary>
	public class CCRoutersVoicemailWizard : WizardForm
	{
		private CheckedListBox m_Users;
		private DataRow[] m_Rows = new DataRow[0];

		public CCRoutersVoicemailWizard()
		{
			Tag = "MAIN_MENU_VOICEMAIL_ROUTERS";
			UserControl users = new UserControl();
			AddText(users, "VM_WIZARD_USERS", 10);
			m_Users = new CheckedListBox();
			m_Users.CheckOnClick = true;
			m_Users.SetBounds(16, 50, 440, 210);
			users.Controls.Add(m_Users);
			m_Pages.Add(users);
			// The router and its records are read with the users, so Finish finds them online.
			DbAccessor accessor = new DbAccessor();
			accessor.Begin(delegate
			{
				DataTable table = accessor.GetTable("CCT_USERS");
				if (table != null)
				{
					m_Rows = table.Select("", "Name");
					foreach (DataRow row in m_Rows)
					{
						m_Users.Items.Add(row["Name"].ToString(), true);
					}
				}
				// Online the users arrive after the list is shown; Mono does not repaint the last check.
				m_Users.Invalidate();
			});
			accessor.ReadRows("CCT_USERS");
			accessor.ReadRows("CCT_COMPLEX_ROUTERS");
			accessor.ReadRows("CCT_COMPLEX_ROUTERS_RECORDS");
			accessor.End();
		}

		protected override bool PageDone(int page)
		{
			return page != 0 || m_Users.CheckedIndices.Count != 0;
		}

		protected override bool Finish()
		{
			DbAccessor accessor = new DbAccessor();
			accessor.Begin();
			DataRow[] routers = accessor.GetTable("CCT_COMPLEX_ROUTERS").Select("", "Id");
			if (routers.Length == 0)
			{
				accessor.Insert("CCT_COMPLEX_ROUTERS", "");
				routers = new DataRow[] { accessor.m_LastInserted };
			}
			DataRow router = routers[0];
			decimal priority = 0;
			foreach (DataRow row in accessor.GetTable("CCT_COMPLEX_ROUTERS_RECORDS").Select("ComplexRouterId=" + router["Id"]))
			{
				priority = Math.Max(priority, (decimal)row["Priority"] + 1);
			}
			foreach (int index in m_Users.CheckedIndices)
			{
				accessor.Insert("CCT_COMPLEX_ROUTERS_RECORDS", "", new DbColFill("ComplexRouterId", router["Id"]),
					new DbColFill("Priority", priority++), new DbColFill("CmpUser", m_Rows[index]["Id"]),
					new DbColFill("Dest_Type", "VOICEMAIL"), new DbColFill("Dest_Id", m_Rows[index]["Id"]));
			}
			string order = router["CmpOrder"].ToString();
			if (Array.IndexOf(order.Split(','), "USER") < 0)
			{
				router["CmpOrder"] = order.Length == 0 ? "USER" : order + ",USER";
				router.EndEdit();
			}
			accessor.End();
			return true;
		}
	}
}
