/*
 * Edits the LDAP partitions of the current server in a three-column grid: phone book, suffix and
 * telephone attribute. Init loads the server, partition and phone book data and binds the grid to
 * the partitions. The context menu adds rows through a dialog and removes the selected row. Every
 * row change reruns a check that marks rows with the same phone book and suffix in red and shows
 * the warning label.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;

namespace AdminAPI.Net
{
	public partial class NetLdapPartitions : DbBasicView
	{
		DbAssignFastDataGrid m_Grid;
		/// <summary>
		/// Handles returned by AddNeededPar in Init. GetNeededPar takes them later to fetch the
		/// phone book list, the server row and the partition rows.
		/// </summary>
		private int m_PhoneBook;
		private int svr;
		private int parts;

		public NetLdapPartitions()
		{
			InitializeComponent();
		}

		public override void Init()
		{
			svr = AddNeededPar("LDAP_SERVERS", "Par(ServerId)", "");
			parts = AddNeededPar("LDAP_PARTITIONS", "Par(ServerId)", "");
			m_PhoneBook = AddNeededPar("DATA_TELS", "", "Id,Name", "", "Name");

			m_Grid = Assign(dgPartitions, null, parts);
			DbFastDataGridComboBox item1 = new DbFastDataGridComboBox(m_Grid);
			item1.HeaderText = "LDAP_PARTITION_PBOOK";
			item1.ColumnName = "TelId";
			item1.Width = 25;
			item1.AddParFiller(m_PhoneBook, "Name", "Id");
			// Insert positions matter: dgPartitions_RowsChanged reads column 0 as the phone book
			// and column 1 as the suffix.
			m_Grid.m_Grid.Items.Insert(0, item1);

			FastDataGridItem item2 = new FastDataGridItem();
			item2.HeaderText = "LDAP_PARTITION_SUFFIX";
			item2.ColumnName = "Suffix";
			item2.Width = 25;
			m_Grid.m_Grid.Items.Insert(1, item2);

			DbFastDataGridComboBox item3 = new DbFastDataGridComboBox(m_Grid);
			item3.HeaderText = "LDAP_PARTITION_NAME";
			item3.ColumnName = "AttrNameTelNr";
			item3.Width = 25;
			item3.UserValueChanged += new FastDataGridItem.ValueChangedEventHandler(comboItemTelTyp_UserValueChanged);
			item3.AddConstFillersFromEnum("LDAP_ATTR_NAME_TELNR", true, "LDAP_PARTITION_");
			m_Grid.m_Grid.Items.Insert(2, item3);
		}

		private enum AttrNameTelNr
		{
			facsimileTelephoneNumber,
			homePhone,
			ipPhone,
			mobile,
			telephoneNumber
		}

		/// <summary>
		/// Keeps the row's Filter in step with the chosen attribute. The first enum name found in
		/// Filter, checked in enum order, has every occurrence replaced by the new value, e.g.
		/// "(telephoneNumber=*)" with value mobile becomes "(mobile=*)". If no name is found,
		/// Filter stays unchanged.
		/// </summary>
		private void comboItemTelTyp_UserValueChanged(object Value, System.Data.DataRow row)
		{
			string filter = row["Filter"].ToString();

			if (filter.IndexOf(AttrNameTelNr.facsimileTelephoneNumber.ToString()) != -1)
				row["Filter"] = filter.Replace(AttrNameTelNr.facsimileTelephoneNumber.ToString(), Value.ToString());
			else if (filter.IndexOf(AttrNameTelNr.homePhone.ToString()) != -1)
				row["Filter"] = filter.Replace(AttrNameTelNr.homePhone.ToString(), Value.ToString());
			else if (filter.IndexOf(AttrNameTelNr.ipPhone.ToString()) != -1)
				row["Filter"] = filter.Replace(AttrNameTelNr.ipPhone.ToString(), Value.ToString());
			else if (filter.IndexOf(AttrNameTelNr.mobile.ToString()) != -1)
				row["Filter"] = filter.Replace(AttrNameTelNr.mobile.ToString(), Value.ToString());
			else if (filter.IndexOf(AttrNameTelNr.telephoneNumber.ToString()) != -1)
				row["Filter"] = filter.Replace(AttrNameTelNr.telephoneNumber.ToString(), Value.ToString());
		}

		private void ctxMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Adding needs at least one phone book to choose from; removing needs existing rows
			// and a selected row.
			System.Data.DataView pbooks = GetNeededPar(null, m_PhoneBook);
			miAdd.Enabled = pbooks != null && pbooks.Count > 0;
			miRemove.Enabled = dgPartitions.DataView.Count > 0 && dgPartitions.SelectedRow >= 0;
		}

		private void miAdd_Click(object sender, EventArgs e)
		{
			NetLdapPartition dlg = new NetLdapPartition(GetNeededPar(null, m_PhoneBook), GetNeededPar(null, parts));
			if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				// The suffix is built from the first server row's domain, one dc component per
				// label. For example, "corp.example" gives "dc=corp,dc=example," and the trailing
				// comma is then removed. An empty domain gives an empty suffix.
				string domain = GetNeededPar(null, svr)[0]["DomainName"].ToString();
				StringBuilder suffix = new StringBuilder();

				if (!String.IsNullOrEmpty(domain))
				{
					foreach (string part in domain.Split('.'))
					{
						suffix.Append("dc=" + part + ",");

					}
					suffix.Remove(suffix.Length - 1, 1);
				}
				m_Grid.InsertRow("Par(ServerId)",
						new DbColFill("TelId", dlg.GroupId),
						new DbColFill("Suffix", suffix.ToString())
					);
			}
		}

		private void miRemove_Click(object sender, EventArgs e)
		{
			m_Grid.RemoveSelectedRow();
		}

		private void dgPartitions_RowsChanged(object sender, EventArgs e)
		{
			if (m_Grid == null)
				return;

			List<string> prtSection = m_Grid.m_Grid.GetRowsInColumn(0);
			List<string> prtSuffix = m_Grid.m_Grid.GetRowsInColumn(1);

			if (prtSection == null)
				return;

			if (prtSection.Count < 2)
				return;

			bool repeted = false;
			// Each row is compared with every other row. A match on both phone book and suffix
			// paints its column-0 cell red; otherwise the cell is reset to the window color, so
			// marks clear once a clash is gone.
			for (int i = 0; i < prtSection.Count; i++)
			{
				bool finded = false;
				for (int j = 0; j < prtSection.Count; j++)
				{
					if (prtSection[i] == prtSection[j] && prtSuffix[i] == prtSuffix[j] && i != j)
					{
						label4.Visible = true;
						m_Grid.m_Grid.SetCellColor(System.Drawing.Color.Red, m_Grid.m_Grid.ForeColor, 0, i);
						repeted = true;
						if (!finded)
							finded = true;
					}
				}
				if (!finded)
					m_Grid.m_Grid.SetCellColor(System.Drawing.SystemColors.Window, m_Grid.m_Grid.ForeColor, 0, i);
			}
			// The warning label stays visible only if this pass found a clash.
			label4.Visible = repeted;
		}
	}
}
