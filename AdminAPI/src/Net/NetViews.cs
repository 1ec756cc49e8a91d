using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;
using AdminAPI.Common;

namespace AdminAPI.Net
{
	/// <summary>State of the chosen TFTP server as the PBX reports it (TFTP_SERVERS_STATE row of Par(ServerId)).</summary>
	public class NetTftpcSvrStatus : ColumnsView
	{
		public override void Init()
		{
			AddProvidedParFromParent("ServerId");
			int par = AddNeededPar("TFTP_SERVERS_STATE", "Par(ServerId)", "");
			AddRow(par, "TFTPC_SVR_STATE", "State", true);
			AddRow(par, "TFTPC_SVR_LAST_ERROR", "LastError", true);
		}
	}

	/// <summary>
	/// Picks the phone book (DATA_TELS row) a new LDAP partition publishes; phone books that
	/// already have a partition are not offered. GroupId is the chosen phone book's Id.
	/// </summary>
	public class NetLdapPartition : Form
	{
		private ComboBox m_Books;

		public NetLdapPartition(DataView phone_books, DataView partitions)
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = false;
			ClientSize = new Size(320, 80);
			Text = National.GetText("LDAP_PARTITION_PBOOK");
			m_Books = new ComboBox();
			m_Books.DropDownStyle = ComboBoxStyle.DropDownList;
			m_Books.SetBounds(12, 12, 296, 21);
			if (phone_books != null)
			{
				foreach (DataRowView book in phone_books)
				{
					bool used = false;
					if (partitions != null)
					{
						foreach (DataRowView part in partitions)
						{
							used |= part["TelId"].Equals(book["Id"]);
						}
					}
					if (!used)
					{
						m_Books.Items.Add(new CCConstComboItem(book["Name"].ToString(), book["Id"], false));
					}
				}
			}
			if (m_Books.Items.Count != 0)
			{
				m_Books.SelectedIndex = 0;
			}
			Button ok = new Button();
			ok.Text = National.GetText("COMMON_OK");
			ok.SetBounds(152, 46, 75, 24);
			ok.Click += delegate
			{
				if (m_Books.SelectedItem != null)
				{
					DialogResult = DialogResult.OK;
				}
			};
			Button cancel = new Button();
			cancel.Text = National.GetText("COMMON_CANCEL");
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(233, 46, 75, 24);
			Controls.AddRange(new Control[] { m_Books, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
		}

		public decimal GroupId
		{
			get { return Convert.ToDecimal(((CCConstComboItem)m_Books.SelectedItem).m_Value); }
		}
	}
}

namespace AdminAPI.Net.Snmp
{
	/// <summary>SNMP agent settings (NET_SNMP): on/off, communities and the trap receiver.</summary>
	public class NetSnmpTab : ColumnsView
	{
		public override void Init()
		{
			int par = AddNeededPar("NET_SNMP", "", "");
			AddFlag(par, "SNMP_ENABLED", "Flags_ENABLED");
			AddRow(par, "SNMP_COMMUNITY_READ", "CommunityRead");
			AddRow(par, "SNMP_COMMUNITY_WRITE", "CommunityWrite");
			AddRow(par, "SNMP_TRAP_ADDR", "TrapAddr");
		}
	}

	/// <summary>State of a MIB file of the SNMP agent.</summary>
	public enum MibFileState
	{
		Missing,
		NotCompiled,
		Compiled
	}

	/// <summary>A MIB file: its name, state and the compiler's message.</summary>
	public class MibFile
	{
		public string Name { get; private set; }
		public MibFileState State { get; private set; }
		public string Message { get; private set; }

		public MibFile(string name, MibFileState state, string message)
		{
			Name = name;
			State = state;
			Message = message;
		}
	}
}

namespace AdminAPI.Fs
{
	/// <summary>
	/// Where the chosen interface address is used: the NET_INTERFACE_BIND rows that bind a
	/// parameter (type and id) to it.
	/// </summary>
	public class NetItfAddrBind : DbBasicView
	{
		private FastDataGrid m_Grid;

		public NetItfAddrBind()
		{
			m_Grid = new FastDataGrid();
			m_Grid.Dock = DockStyle.Fill;
			Controls.Add(m_Grid);
		}

		public override void Init()
		{
			AddProvidedParFromParent("ItfId", "ItfAddrId");
			int par = AddNeededPar("NET_INTERFACE_BIND", "", "AddrKey_ItfId,AddrKey_Id,BindKey_ParamType,BindKey_ParamId",
				"AddrKey_ItfId=Par(ItfId) AND AddrKey_Id=Par(ItfAddrId)", "BindKey_ParamType");
			DbAssignFastDataGrid grid = Assign(m_Grid, null, par);
			FastDataGridItem type = new FastDataGridItem();
			type.HeaderText = "NET_ITF_BIND_TYPE";
			type.ColumnName = "BindKey_ParamType";
			type.Width = 200;
			type.ReadOnly = true;
			grid.m_Grid.Items.Add(type);
			FastDataGridItem id = new FastDataGridItem();
			id.HeaderText = "NET_ITF_BIND_ID";
			id.ColumnName = "BindKey_ParamId";
			id.Width = 100;
			id.ReadOnly = true;
			grid.m_Grid.Items.Add(id);
		}
	}
}
