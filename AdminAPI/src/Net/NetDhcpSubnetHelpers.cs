using System;
using System.Data;
using Wrapper;

namespace AdminAPI.Net
{
	/// <summary>
	/// Lists the DHCP subnets (DHCP_SUBNETS rows: Id, RangeMin, RangeMax) as "first - last"
	/// address range and provides the chosen one's Id.
	/// </summary>
	public class NetDhcpSubnetListFiller : DbAssignEnumFillerPar
	{
		public NetDhcpSubnetListFiller(DbAssignListBox parent, int par)
			: base(parent, par, "Id", "RangeMin", true, new string[] { "Id" })
		{
		}

		protected override string[] TextColumns()
		{
			return new string[] { "RangeMin", "RangeMax" };
		}

		protected override string GetText(DataRow row)
		{
			return NetDhcp.FormatIpAddr((uint)Convert.ToDecimal(row["RangeMin"])) + " - "
				+ NetDhcp.FormatIpAddr((uint)Convert.ToDecimal(row["RangeMax"]));
		}
	}

	/// <summary>
	/// Creates a subnet from the subnet dialog: the DHCP_SUBNETS row with its range, then the
	/// options the dialog asks for (subnet mask, router, DNS servers) as DHCP_OPTIONS rows of the
	/// subnet. done runs at the end with the accessor's m_LastInserted set to the subnet row.
	/// </summary>
	public class NetDhcpSubnetCreateTran
	{
		private DbAccessor m_Accessor;
		private NetDhcpSubnet m_Dialog;
		private WrapperVoidDel m_Done;
		private DataRow m_Subnet;

		public NetDhcpSubnetCreateTran(DbAccessor accessor, NetDhcpSubnet dialog, WrapperVoidDel done)
		{
			m_Accessor = accessor;
			m_Dialog = dialog;
			m_Done = done;
		}

		public void Execute()
		{
			m_Subnet = null;
			m_Accessor.Begin(new WrapperVoidDel(SubnetInserted), new WrapperDataRowDel(delegate (DataRow row) { m_Subnet = row; }));
			m_Accessor.Insert("DHCP_SUBNETS", "",
				new DbColFill("RangeMin", m_Dialog.IpAddrMin),
				new DbColFill("RangeMax", m_Dialog.IpAddrMax));
			m_Accessor.End();
		}

		private void SubnetInserted()
		{
			if (m_Subnet == null)
			{
				m_Subnet = m_Accessor.m_LastInserted;
			}
			if (m_Subnet == null)
			{
				return;
			}
			string key = Convert.ToString(m_Subnet["Id"]);
			m_Accessor.Begin(new WrapperVoidDel(OptionsInserted));
			if (m_Dialog.HasSubnetMask)
			{
				m_Accessor.Insert("DHCP_OPTIONS", key, new DbColFill("Tag", "SUBNET_MASK"), new DbColFill("ValueInt", m_Dialog.SubnetMask));
			}
			if (m_Dialog.HasRouter)
			{
				m_Accessor.Insert("DHCP_OPTIONS", key, new DbColFill("Tag", "ROUTER"), new DbColFill("ValueInt", m_Dialog.Router));
			}
			if (m_Dialog.NumDnsServers != 0)
			{
				m_Accessor.Insert("DHCP_OPTIONS", key, new DbColFill("Tag", "DNS_SERVER"),
					new DbColFill("ValueInt", m_Dialog.DnsServer), new DbColFill("ValueBin", m_Dialog.DnsServerList));
			}
			m_Accessor.End();
		}

		private void OptionsInserted()
		{
			m_Accessor.m_LastInserted = m_Subnet;
			if (m_Done != null)
			{
				m_Done();
			}
		}
	}
}
