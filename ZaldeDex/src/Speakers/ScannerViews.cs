/*
 * Holds the WinForms views of the network scanner and of SIP microphone connections. ScannerList
 * shows the devices found and keeps a multiselect flag that raises MultiselectChanged only when
 * the flag actually flips. ScannerProp binds the global scan mode and the scanner part whose
 * Serial matches ListItemSerial. Its ServerModeChanged greys out the details in passive mode, and
 * its MultiselectChanged clears the serial when several devices are selected. SipMicConnectionList
 * rebuilds its items from the connection rows, and SipMicConnectionProp edits the button mode of
 * the keys whose DeviceId equals ConnId.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;
using ZaldeDex.Constants;

namespace ZaldeDex.Speakers
{
	/// <summary>
	/// The devices the network scanner found (ScannerListAssign fills listView1); provides ListItemSerial of the
	/// selected device. Selecting several devices switches the list to multiselect (MultiselectChanged).
	/// </summary>
	public class ScannerList : NetSpkBasicView
	{
		public ListView listView1;
		private ScannerListAssign m_Assign;
		private bool m_Multiselect;

		public event EventHandler MultiselectChanged;

		public ScannerList()
		{
			listView1 = new ListView { Dock = DockStyle.Fill, View = System.Windows.Forms.View.Details, FullRowSelect = true, HideSelection = false };
			listView1.Columns.Add("Serial", 120).Tag = "SPKS_SCAN_SERIAL";
			listView1.Columns.Add("IP", 100).Tag = "SPKS_SCAN_IP";
			listView1.Columns.Add("State", 100).Tag = "SPKS_SCAN_STATE";
			Controls.Add(listView1);
		}

		public override void Init()
		{
			base.Init();
			// The assign is kept in a field so GetMultiselectRows can reach it. It stays null
			// before Init, which GetMultiselectRows checks for.
			m_Assign = new ScannerListAssign(this, listView1);
			AddAssign(m_Assign);
		}

		public bool Multiselect
		{
			get { return m_Multiselect; }
		}

		public void SetMultiselect(bool multiselect)
		{
			// Setting the same value again returns early, so listeners only hear about a real
			// switch.
			if (m_Multiselect == multiselect)
			{
				return;
			}
			m_Multiselect = multiselect;
			// The handler is copied to a local so an unsubscribe between the null check and the
			// call cannot leave a null to invoke.
			EventHandler handler = MultiselectChanged;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		/// <summary>The scanner rows of the selected devices (null when the list is not in multiselect).</summary>
		public DataRow[] GetMultiselectRows()
		{
			return m_Multiselect && m_Assign != null ? m_Assign.GetMultiselectRows() : null;
		}
	}

	/// <summary>
	/// Scanner settings (server scan mode) and the data of the device selected in the scanner list.
	/// </summary>
	public class ScannerProp : NetSpkBasicView
	{
		public ScannerList m_ScannerList;
		private readonly ComboBox m_Mode = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
		private readonly Label m_ModeCaption = new Label { Tag = "SPKS_SCAN_MODE", AutoSize = true };
		private readonly Label m_ModeDesc = new Label { Text = "?", AutoSize = true };
		private int m_Row;

		public ScannerProp()
		{
			AutoScroll = true;
			BackColor = Color.White;
			m_ModeCaption.Text = National.GetText("SPKS_SCAN_MODE");
			m_ModeCaption.Location = new Point(8, 10);
			m_Mode.Location = new Point(152, 6);
			m_ModeDesc.Location = new Point(318, 10);
			Controls.AddRange(new Control[] { m_ModeCaption, m_Mode, m_ModeDesc });
			// Rows 0 and 1 belong to the mode line at the top, so the first AddText row lands at y
			// = 10 + 24 * 2 = 58, below the combo box at y 6.
			m_Row = 2;
		}

		public override void Init()
		{
			base.Init();
			AddProvidedParFromParent(new string[] { "ListItemSerial" });
			int global = AddNeededPar(ELLELIX_SRVT_GLOBAL.TableName, "", "");
			AddAssign(new AssignMode(this, m_Mode, m_ModeCaption, global, m_ModeDesc));
			int part = AddNeededPar(ELLELIX_SRVT_SCANNER_PARTS.TableName, "", "", "Serial=Par(ListItemSerial)", "");
			AddText(part, "SPKS_SCAN_SERIAL", ELLELIX_SRVT_SCANNER_PARTS.Serial.ColumnName);
			AddText(part, "SPKS_SCAN_IP", ELLELIX_SRVT_SCANNER_PARTS.IpAddr.ColumnName);
			AddText(part, "SPKS_SCAN_HW_VERSION", ELLELIX_SRVT_SCANNER_PARTS.HwVersion.ColumnName);
			AddText(part, "SPKS_SCAN_SW_VERSION", ELLELIX_SRVT_SCANNER_PARTS.SwVersion.ColumnName);
			AddText(part, "SPKS_SCAN_DESCRIPTION", ELLELIX_SRVT_SCANNER_PARTS.Description.ColumnName);
		}

		private void AddText(int par, string textKey, string column)
		{
			// Each call places its pair one row lower. For example, the third call in Init runs
			// with m_Row = 4 and puts its caption at y = 10 + 24 * 4 = 106.
			Label caption = new Label { Tag = textKey, Text = National.GetText(textKey), Location = new Point(8, 10 + 24 * m_Row), Size = new Size(140, 20) };
			Label value = new Label { Location = new Point(152, 10 + 24 * m_Row), Size = new Size(240, 20) };
			Controls.Add(caption);
			Controls.Add(value);
			m_Row++;
			AddAssign(new AssignText(this, caption, value, par, column, typeof(string)));
		}

		/// <summary>
		/// The scan mode chosen: the device details are shown while the server scans (active or search mode).
		/// </summary>
		public void ServerModeChanged(ServerMode mode)
		{
			// Every mode other than Passive counts as scanning.
			bool scanning = mode != ServerMode.Passive;
			foreach (Control control in Controls)
			{
				// The mode controls stay enabled so the user can always leave passive mode again.
				if (control != m_Mode && control != m_ModeCaption && control != m_ModeDesc)
				{
					control.Enabled = scanning;
				}
			}
		}

		/// <summary>With several devices selected, the single-device details are cleared.</summary>
		public void MultiselectChanged(object sender, EventArgs e)
		{
			// The sender is used when it is a ScannerList, and otherwise the m_ScannerList field.
			// If neither is set, nothing is cleared.
			ScannerList list = sender as ScannerList ?? m_ScannerList;
			// The serial is only cleared on the switch into multiselect. Leaving multiselect does
			// not restore it, so it stays null until a new selection provides one.
			if (list != null && list.Multiselect)
			{
				ProvidedUpdateBegin();
				SetProvidedPar("ListItemSerial", null);
				ProvidedUpdateEnd();
			}
		}
	}

	/// <summary>The SIP microphone connections (rows of ELLELIX_SRVT_SIP_MIC_CONS; item Tag = row).</summary>
	public class SipMicConnectionList : NetSpkBasicView
	{
		public ListView listView1;

		public SipMicConnectionList()
		{
			listView1 = new ListView { Dock = DockStyle.Fill, View = System.Windows.Forms.View.List, FullRowSelect = true, HideSelection = false, MultiSelect = false };
			Controls.Add(listView1);
		}

		public override void Init()
		{
			base.Init();
			AddAssign(new AssignRows(this, listView1, AddNeededPar("ELLELIX_SRVT_SIP_MIC_CONS", "", "")));
		}

		/// <summary>One list item per row, named by pName (or its id), selection kept by row.</summary>
		private class AssignRows : DbAssignCommon
		{
			private readonly ListView m_List;
			private readonly int m_Par;

			public AssignRows(DbBasicView view, ListView list, int par) : base(view)
			{
				m_List = list;
				// The rows are registered with Id as their decimal key column.
				m_Par = AddPar(par, true, new DbAssignColumn("Id", typeof(decimal)));
				AddControl(list);
			}

			public override void SetData(SetDataEvent e)
			{
				DataView rows = GetPar(m_Par);
				// The selected row is remembered before Items.Clear drops the selection. It is
				// matched again by reference at 924, so a row that is replaced by a new DataRow
				// object is not reselected.
				object selected = m_List.SelectedItems.Count > 0 ? m_List.SelectedItems[0].Tag : null;
				m_List.BeginUpdate();
				m_List.Items.Clear();
				if (rows != null)
				{
					foreach (DataRowView row in rows)
					{
						// Tables without a pName column show the row's Id instead.
						string name = row.Row.Table.Columns.Contains("pName") ? row["pName"].ToString() : row["Id"].ToString();
						ListViewItem item = new ListViewItem(name) { Tag = row.Row };
						m_List.Items.Add(item);
						item.Selected = row.Row == selected;
					}
				}
				m_List.EndUpdate();
			}

			public override void ClearData()
			{
				m_List.Items.Clear();
			}
		}
	}

	/// <summary>Properties of the selected SIP microphone connection (ConnId): the mode of its buttons.</summary>
	public class SipMicConnectionProp : NetSpkBasicView
	{
		private readonly ComboBox m_Mode = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160, Location = new Point(152, 6) };

		public SipMicConnectionProp()
		{
			AutoScroll = true;
			BackColor = Color.White;
			Label caption = new Label { Tag = "SPKS_PROP_BTNMODE", Text = National.GetText("SPKS_PROP_BTNMODE"), Location = new Point(8, 10), Size = new Size(140, 20) };
			Controls.Add(caption);
			Controls.Add(m_Mode);
		}

		public override void Init()
		{
			base.Init();
			// The connection's ConnId is matched against the DeviceId of the key rows, so the
			// button mode edits the keys of that connection only.
			int keys = AddNeededPar(ELLELIX_SRVT_KEYS.TableName, "", "", "DeviceId=Par(ConnId)", "");
			AddAssign(new DbAssignButtonMode(this, m_Mode, keys));
		}
	}
}
