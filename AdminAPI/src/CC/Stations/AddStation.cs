/*
 * Adds each input to the NameDialog form through AddRow, in the order the rows appear. After the
 * dialog closes, the caller reads the chosen values through the properties, and CheckValues also
 * requires a selected user. AssignStationListBox fills a list box from a parameter's Id and Name
 * columns with StationListItem entries. It keeps the selected station by Id across refreshes.
 */
using System;
using System.Data;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;
using AdminAPI.Helpers;
using AdminAPI.CC.Add;

namespace AdminAPI.CC.Stations
{
	/// <summary>
	/// Asks for a new station: name, user (fixed when given), class (fixed when station_class is
	/// an index of Classes), contact number with its scheme and prefix, and whether messages are
	/// resent. Users and prefixes come from the loaded CCT_USERS / CCT_PREFIXES.
	/// </summary>
	public class AddStation : NameDialog
	{
		/// <summary>
		/// Order matters: station_class and the Class property index into this array, and m_Class
		/// gets its items in the same order.
		/// </summary>
		public static readonly string[] Classes = new string[] { "NORMAL", "SIP", "EMAIL", "EXTERNAL" };

		public ComboBox comboBox1;
		private ComboBox m_Class, m_Scheme, m_Prefix;
		private TextBox m_Contact;
		private CheckBox m_Resend;

		public AddStation(DbAccessor accessor, CCAddComboItem user, int station_class)
			: base("STATIONS_0", "COMMON_NAME")
		{
			comboBox1 = new ComboBox();
			comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
			// A given user is the only item and is disabled, so it cannot be changed.
			if (user != null)
			{
				comboBox1.Items.Add(user);
				comboBox1.Enabled = false;
			}
			else
			{
				DbDataTable users = accessor.GetTable("CCT_USERS");
				if (users != null)
				{
					foreach (DataRow row in users.Select("", "Name"))
					{
						comboBox1.Items.Add(new CCAddComboItem(row["Name"].ToString(), (decimal)row["Id"]));
					}
				}
			}
			// With no users loaded there is no selection, and CheckValues then fails.
			if (comboBox1.Items.Count != 0)
			{
				comboBox1.SelectedIndex = 0;
			}
			AddRow("COMMON_USER", comboBox1);

			m_Class = new ComboBox();
			m_Class.DropDownStyle = ComboBoxStyle.DropDownList;
			foreach (string cls in Classes)
			{
				m_Class.Items.Add(new CCConstComboItem("STATION_CLASS_" + cls, cls));
			}
			// For example, 1 fixes "SIP" and disables the box, while -1 or 4 select "NORMAL" and
			// leave the box editable.
			bool fixed_class = station_class >= 0 && station_class < Classes.Length;
			m_Class.SelectedIndex = fixed_class ? station_class : 0;
			m_Class.Enabled = !fixed_class;
			AddRow("STATION_CLASS", m_Class);

			m_Contact = new TextBox();
			AddRow("STATION_CONTACT", m_Contact);
			m_Scheme = new ComboBox();
			m_Scheme.DropDownStyle = ComboBoxStyle.DropDownList;
			// Each item pairs a text key with the value that ContactScheme returns, "PHONE_NUMBER"
			// or "URL".
			m_Scheme.Items.Add(new CCConstComboItem("ADDRESS_PHONE_NUMBER", "PHONE_NUMBER"));
			m_Scheme.Items.Add(new CCConstComboItem("ADDRESS_URL", "URL"));
			m_Scheme.SelectedIndex = 0;
			AddRow("ADDRESS_SCHEME", m_Scheme);
			m_Prefix = new ComboBox();
			m_Prefix.DropDownStyle = ComboBoxStyle.DropDownList;
			// The "none" entry carries -1, which ContactPrefix returns when no prefix is chosen.
			m_Prefix.Items.Add(new CCAddComboItem(National.GetText("COMMON_NONE"), decimal.MinusOne));
			DbDataTable prefixes = accessor.GetTable("CCT_PREFIXES");
			if (prefixes != null)
			{
				foreach (DataRow row in prefixes.Select("", "Name"))
				{
					m_Prefix.Items.Add(new CCAddComboItem(row["Name"].ToString(), (decimal)row["Id"]));
				}
			}
			m_Prefix.SelectedIndex = 0;
			AddRow("COMMON_PREFIX", m_Prefix);
			m_Resend = new CheckBox();
			m_Resend.Text = National.GetText("STATION_RESEND_MSG");
			AddRow(null, m_Resend);
			// The name must have at least one character and no apostrophe.
			textBox1.Regexp = "^[^']+$";
		}

		protected override bool CheckValues()
		{
			return base.CheckValues() && comboBox1.SelectedItem != null;
		}

		public string StationName { get { return textBox1.Text; } }
		/// <summary>
		/// Read only after CheckValues has passed, because the cast needs a selected user.
		/// </summary>
		public decimal User { get { return ((CCAddComboItem)comboBox1.SelectedItem).m_Value; } }
		/// <summary>
		/// Maps the selected index back through Classes, e.g. index 2 gives "EMAIL".
		/// </summary>
		public string Class { get { return Classes[m_Class.SelectedIndex]; } }
		public string ContactpInfo { get { return m_Contact.Text; } }
		public string ContactScheme { get { return (string)((CCConstComboItem)m_Scheme.SelectedItem).m_Value; } }
		public decimal ContactPrefix { get { return ((CCAddComboItem)m_Prefix.SelectedItem).m_Value; } }
		/// <summary>SIP stations resend messages whatever the box says.</summary>
		public bool ResendSms { get { return m_Resend.Checked || Class == "SIP"; } }
	}

	/// <summary>List item of a station list box: the text and the station row.</summary>
	public class StationListItem
	{
		public string m_Text;
		public DataRow m_Row;

		public StationListItem(string text, DataRow row)
		{
			m_Text = text;
			m_Row = row;
		}

		/// <summary>
		/// The list box shows this text for the item.
		/// </summary>
		public override string ToString()
		{
			return m_Text;
		}
	}

	/// <summary>List box of the stations of a parameter (Id, Name); SelectRow selects a station by Id.</summary>
	public class AssignStationListBox : DbAssignCommon
	{
		private ListBox m_List;
		private int m_Par;

		public AssignStationListBox(DbBasicView view, ListBox list, int par)
			: base(view)
		{
			m_List = list;
			// The parameter's rows must supply Id and Name.
			m_Par = AddPar(par, true, new DbAssignColumn("Id", typeof(decimal)), new DbAssignColumn("Name", typeof(string)));
			AddControl(list);
		}

		public override void SetData(SetDataEvent e)
		{
			// The Id is kept before the rebuild, because the rows are replaced and the selection
			// is restored only by Id equality.
			object selected = m_List.SelectedItem == null ? null : ((StationListItem)m_List.SelectedItem).m_Row["Id"];
			m_List.BeginUpdate();
			m_List.Items.Clear();
			DataView rows = GetPar(m_Par);
			if (rows != null)
			{
				foreach (DataRowView row in rows)
				{
					int index = m_List.Items.Add(new StationListItem(row["Name"].ToString(), row.Row));
					// If the previously selected station is gone, nothing is left selected.
					if (selected != null && selected.Equals(row["Id"]))
					{
						m_List.SelectedIndex = index;
					}
				}
			}
			m_List.EndUpdate();
		}

		public void SelectRow(DataRow row)
		{
			// A linear search by Id; when no item matches, the current selection stays.
			for (int i = 0; i < m_List.Items.Count; i++)
			{
				if (((StationListItem)m_List.Items[i]).m_Row["Id"].Equals(row["Id"]))
				{
					m_List.SelectedIndex = i;
					return;
				}
			}
		}
	}
}
