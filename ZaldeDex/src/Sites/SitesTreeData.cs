using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace ZaldeDex.Sites
{
	/// <summary>A node of the sites tree (a site or a device).</summary>
	public class NodeData : VMBAse
	{
		private string m_name;
		private bool m_isNodeExpanded;
		private bool m_isNodeSelected;

		public decimal Id { get; set; }

		public string Name
		{
			get { return m_name; }
			set { if (m_name != value) { m_name = value; OnPropertyChanged("Name"); } }
		}

		public bool IsNodeExpanded
		{
			get { return m_isNodeExpanded; }
			set { if (m_isNodeExpanded != value) { m_isNodeExpanded = value; OnPropertyChanged("IsNodeExpanded"); } }
		}

		public bool IsNodeSelected
		{
			get { return m_isNodeSelected; }
			set { if (m_isNodeSelected != value) { m_isNodeSelected = value; OnPropertyChanged("IsNodeSelected"); } }
		}
	}

	/// <summary>A configured device of a site (row of ELLELIX_AXIS_DEVS).</summary>
	public class DeviceData : NodeData
	{
		private string m_stringId;
		private string m_ipAddr;
		private DeviceDataState m_state;
		private bool m_isLeader;
		private decimal m_destId;

		public decimal SiteId { get; set; }

		/// <summary>Id of the device's destination (ELLELIX_AXIS_DEV_DESTS), -1 when it has none.</summary>
		public decimal DestId
		{
			get { return m_destId; }
			set { if (m_destId != value) { m_destId = value; OnPropertyChanged("DestId"); } }
		}

		public string StringId
		{
			get { return m_stringId; }
			set { if (m_stringId != value) { m_stringId = value; OnPropertyChanged("StringId"); } }
		}

		public string IpAddr
		{
			get { return m_ipAddr; }
			set { if (m_ipAddr != value) { m_ipAddr = value; OnPropertyChanged("IpAddr"); } }
		}

		public DeviceDataState State
		{
			get { return m_state; }
			set { if (m_state != value) { m_state = value; OnPropertyChanged("State"); } }
		}

		/// <summary>The site's leader device (the one the site was created with).</summary>
		public bool IsLeader
		{
			get { return m_isLeader; }
			set { if (m_isLeader != value) { m_isLeader = value; OnPropertyChanged("IsLeader"); } }
		}
	}

	/// <summary>A site (row of ELLELIX_AXIS_SITES) with its devices.</summary>
	public class SiteData : NodeData
	{
		private decimal m_leaderId;

		public SiteData()
		{
			Devices = new ObservableCollection<DeviceData>();
		}

		public ObservableCollection<DeviceData> Devices { get; private set; }

		public decimal LeaderId
		{
			get { return m_leaderId; }
			set { if (m_leaderId != value) { m_leaderId = value; OnPropertyChanged("LeaderId"); } }
		}

		/// <summary>Adds the device or refreshes the one with this id; returns it.</summary>
		public DeviceData UpdateDevice(decimal id, decimal destId, string stringId, string ipAddr, string name, DeviceDataState state, bool isLeader, decimal siteId)
		{
			DeviceData device = Devices.FirstOrDefault(d => d.Id == id);
			if (device == null)
			{
				device = new DeviceData { Id = id };
				Devices.Add(device);
			}
			device.DestId = destId;
			device.StringId = stringId;
			device.IpAddr = ipAddr;
			device.Name = name;
			device.State = state;
			device.IsLeader = isLeader;
			device.SiteId = siteId;
			return device;
		}

		protected override void OnDispose()
		{
			foreach (DeviceData device in Devices)
			{
				device.Dispose();
			}
		}
	}

	/// <summary>The sites of the sites tree.</summary>
	public class SitesTreeData : VMBAse
	{
		public SitesTreeData()
		{
			Sites = new ObservableCollection<SiteData>();
		}

		public ObservableCollection<SiteData> Sites { get; private set; }

		protected override void OnDispose()
		{
			foreach (SiteData site in Sites)
			{
				site.Dispose();
			}
		}
	}
}
