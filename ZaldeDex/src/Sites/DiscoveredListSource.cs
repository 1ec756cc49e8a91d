/*
 * Keeps the list of devices that the add-device dialog offers for one site in step with four data
 * views: the site row, its links to discovered devices, the discovered devices and the configured
 * devices. Init names the views and hands the list to the view as Data. Each data change then
 * drops items that are no longer offered and adds or refreshes the rest, so existing item objects
 * survive a refresh. ReloadFactoryReset refreshes only the factory-reset flag of items already
 * listed, and Exit empties the list.
 */
using System.Data;
using Wrapper;

namespace ZaldeDex.Sites
{
	/// <summary>
	/// Devices discovered on the network that the add-device dialog offers for a site: the discovered devices
	/// (ELLELIX_AXIS_DIS_DEVS) linked to the site (ELLELIX_AXIS_DIS_DEV_SITES) that are not configured yet
	/// (no ELLELIX_AXIS_DEVS row with the same StringId).
	/// </summary>
	public class DiscoveredListSource : DbWpfCommonSource
	{
		private const string FactoryResetColumn = "Flags_FACTORY_RESET";
		/// <summary>
		/// One list object serves the source's whole lifetime; DbDataChanged, ReloadFactoryReset
		/// and Exit all change this same collection rather than replacing it.
		/// </summary>
		private readonly DiscoveredListData m_data = new DiscoveredListData();

		public DiscoveredListSource(DbWpfView view) : base(view)
		{
		}

		public void Init(int sitePar, int disDevSitesPar, int disDevsPar, int devsPar)
		{
			Init();
			AddDataView(sitePar, "SITE", true, new DbAssignColumn("Name", typeof(string)));
			AddDataView(disDevSitesPar, "DIS_DEV_SITES", true, new DbAssignColumn("SiteId", typeof(decimal)), new DbAssignColumn("DisDevId", typeof(decimal)));
			AddDataView(disDevsPar, "DIS_DEVS", true, new DbAssignColumn("StringId", typeof(string)), new DbAssignColumn("IpAddr", typeof(string)),
				new DbAssignColumn("MacAddr", typeof(string)), new DbAssignColumn("Type", typeof(string)), new DbAssignColumn("Name", typeof(string)));
			AddDataView(devsPar, "DEVS", true, new DbAssignColumn("StringId", typeof(string)));
			Data = m_data;
		}

		public override void DbDataChanged(SetDataEvent e)
		{
			DataRow site = GetDataRow("SITE");
			DataView links = GetDataView("DIS_DEV_SITES");
			DataView discovered = GetDataView("DIS_DEVS");
			DataView configured = GetDataView("DEVS");
			// The configured view may be missing; then no device counts as configured and every
			// linked discovered device is offered.
			if (site == null || links == null || discovered == null)
			{
				m_data.Devices.Clear();
				return;
			}
			decimal siteId = (decimal)site["Id"];
			// Walks backwards so that RemoveAt does not shift an item that has not been checked
			// yet into the current index.
			for (int i = m_data.Devices.Count - 1; i >= 0; i--)
			{
				if (!IsOffered(m_data.Devices[i].Id, siteId, links, discovered, configured))
				{
					m_data.Devices.RemoveAt(i);
				}
			}
			// Example: site Id 5, a link with SiteId 5 and DisDevId 12, and a discovered row with
			// Id 12 and StringId A; if no configured row has StringId A, device 12 is added or
			// refreshed, otherwise it is left out.
			foreach (DataRowView link in links)
			{
				if ((decimal)link["SiteId"] != siteId)
				{
					continue;
				}
				decimal id = (decimal)link["DisDevId"];
				DataRow dev = FindDiscovered(discovered, id);
				if (dev != null && !IsConfigured(configured, dev["StringId"].ToString()))
				{
					m_data.UpdateDevice(id, siteId, Wrapper.NetIpAddress.ToString(dev["IpAddr"]), Wrapper.NetMacAddress.ToString(dev["MacAddr"]),
						dev["Type"].ToString(), dev["Name"].ToString(), dev["StringId"].ToString(), IsFactoryReset(dev));
				}
			}
		}

		/// <summary>Reads the factory-reset state of the listed devices again.</summary>
		public void ReloadFactoryReset()
		{
			DataView discovered = GetDataView("DIS_DEVS");
			if (discovered == null)
			{
				return;
			}
			// Only the flags of items already listed change; a device that appears or disappears
			// waits for the next DbDataChanged.
			foreach (DiscoveredItem item in m_data.Devices)
			{
				DataRow dev = FindDiscovered(discovered, item.Id);
				if (dev != null)
				{
					item.IsFactoryReset = IsFactoryReset(dev);
				}
			}
		}

		private static bool IsFactoryReset(DataRow dev)
		{
			// False when the column is absent or holds anything but a bool, such as DBNull.
			return dev.Table.Columns.Contains(FactoryResetColumn) && dev[FactoryResetColumn] is bool && (bool)dev[FactoryResetColumn];
		}

		private static DataRow FindDiscovered(DataView discovered, decimal id)
		{
			if (!discovered.Table.Columns.Contains("Id"))
			{
				return null;
			}
			foreach (DataRowView dev in discovered)
			{
				// Rows whose Id is not a decimal, such as DBNull, are skipped; the first match
				// wins.
				if (dev["Id"] is decimal && (decimal)dev["Id"] == id)
				{
					return dev.Row;
				}
			}
			return null;
		}

		private static bool IsConfigured(DataView configured, string stringId)
		{
			if (configured == null)
			{
				return false;
			}
			foreach (DataRowView dev in configured)
			{
				if (dev["StringId"].ToString() == stringId)
				{
					return true;
				}
			}
			return false;
		}

		private static bool IsOffered(decimal id, decimal siteId, DataView links, DataView discovered, DataView configured)
		{
			bool linked = false;
			foreach (DataRowView link in links)
			{
				if ((decimal)link["SiteId"] == siteId && (decimal)link["DisDevId"] == id)
				{
					linked = true;
				}
			}
			DataRow dev = linked ? FindDiscovered(discovered, id) : null;
			return dev != null && !IsConfigured(configured, dev["StringId"].ToString());
		}

		protected override void Exit()
		{
			m_data.Devices.Clear();
		}
	}
}
