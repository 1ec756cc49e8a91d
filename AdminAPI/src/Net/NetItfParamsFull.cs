/*
 * Builds WinForms views for network settings on top of the DbBasicView and DbVariableView
 * framework. NetItfParamsFull binds the interface name, hardware address, DHCP flag, static
 * address, mask and gateway to one needed parameter, and its DHCP checkbox switches the static
 * group on and off. NetSvcMain places NetSvcList beside NetSvcContainer: the list publishes
 * NetSvcViewId, and the container shows the service view registered under that value.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CommonUtils;
using Wrapper;

namespace AdminAPI.Net
{
	[Description("Parametry síťového rozhraní.")]
	public class NetItfParamsFull: DbBasicView
    {
		/// <summary>
		/// Index returned by AddNeededPar; every Assign call in Init reads its fields from this one
		/// parameter.
		/// </summary>
		protected int m_NetItfAddrPar;
		private DbAssignCheckBox m_DhcpCheckBoxAssign;
		private DbAssignIpAddress m_IpAddress;
		private DbAssignIpAddress m_IpMaskAddress;
		private DbAssignIpAddress m_IpGwAddress;

		private IContainer components;
		private GroupBox gbDns;
		private Label labelNs2;
		private Label labelNs1;
		private IpAddress ipAddressNs2;
		private IpAddress ipAddressNs1;
		private TextBox textDNSDomain;
		private Label labelDNSDomain;
		private TextBox textDNSHostName;
		private Label labelDNSHostName;
		private Label InterfaceName;
		private Label labelName;
		private Label labelMacAddr;
		private Label MacAddr;
		private Label labelDhcp;
		private CheckBox dhcpCheckBox;
		private GroupBox gbIp;
		private IpAddress ipAddressGw;
		private IpAddress ipAddressMask;
		private IpAddress ipAddressItf;
		private Label labelDefaultGw;
		private Label labelSubnetMask;
		private Label labelIp;

		public NetItfParamsFull()
		{
			// Sentinel checked in Init; it must stay -1 until a parameter index is assigned.
			m_NetItfAddrPar = -1;
			InitializeComponent();
		}

		public override void Init()
		{
			// -1 means the interface parameter has not been added yet. A derived class may set
			// m_NetItfAddrPar before this runs to supply its own, and a repeated Init does not add
			// it twice.
			if (m_NetItfAddrPar == -1)
				m_NetItfAddrPar = AddNeededPar(NetItfAddrPar.Create(this, (NetItfAddrParFlags)0));

			Assign(InterfaceName, labelName, m_NetItfAddrPar, "ItfName");
			Assign(MacAddr, labelMacAddr, m_NetItfAddrPar, "MacAddr");

			// Built directly and registered with AddAssign rather than through Assign, and kept in
			// a field so the software-only branch below can disable it.
			m_DhcpCheckBoxAssign = new DbAssignCheckBox(this, dhcpCheckBox, labelDhcp, m_NetItfAddrPar, "Dhcp");
			AddAssign(m_DhcpCheckBoxAssign);

			m_IpAddress = Assign(ipAddressItf, labelIp, m_NetItfAddrPar, "IpAddr");
			m_IpMaskAddress = Assign(ipAddressMask, labelSubnetMask, m_NetItfAddrPar, "IpAddrMask");
			m_IpGwAddress = Assign(ipAddressGw, labelDefaultGw, m_NetItfAddrPar, "IpGatewayAddr", true);


			// On software-only systems the DHCP flag, static addressing and name servers stay
			// read-only. Name and hardware address are display labels either way.
			if (SwPbx.IsSw())
            {
				m_DhcpCheckBoxAssign.Enabled = false;
				gbIp.Enabled = false;
				m_IpAddress.Enabled = false;
				m_IpMaskAddress.Enabled = false;
				m_IpGwAddress.Enabled = false;
				gbDns.Enabled = false;
			}
		}

        /// <summary>
        /// Wired to dhcpCheckBox.CheckedChanged in InitializeComponent: a checked box disables the
        /// static group and an unchecked one enables it.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
			// Skipped on software-only systems so that toggling DHCP cannot re-enable the static
			// group that Init locked.
			if (!SwPbx.IsSw())
				gbIp.Enabled = !dhcpCheckBox.Checked;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates the DNS group's text and address boxes, but Init binds none of them; they are
		/// only disabled as a group on software-only systems.
		/// </summary>
		private void InitializeComponent()
		{
			this.gbDns = new GroupBox();
			this.textDNSDomain = new TextBox();
			this.labelDNSDomain = new Label();
			this.textDNSHostName = new TextBox();
			this.labelDNSHostName = new Label();
			this.labelNs2 = new Label();
			this.labelNs1 = new Label();
			this.ipAddressNs2 = new IpAddress();
			this.ipAddressNs1 = new IpAddress();
			this.InterfaceName = new Label();
			this.labelName = new Label();
			this.labelMacAddr = new Label();
			this.MacAddr = new Label();
			this.labelDhcp = new Label();
			this.dhcpCheckBox = new CheckBox();
			this.gbIp = new GroupBox();
			this.ipAddressGw = new IpAddress();
			this.ipAddressMask = new IpAddress();
			this.ipAddressItf = new IpAddress();
			this.labelDefaultGw = new Label();
			this.labelSubnetMask = new Label();
			this.labelIp = new Label();
			this.gbDns.SuspendLayout();
			this.gbIp.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbDns
			// 
			this.gbDns.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.gbDns.Controls.Add(this.textDNSDomain);
			this.gbDns.Controls.Add(this.labelDNSDomain);
			this.gbDns.Controls.Add(this.textDNSHostName);
			this.gbDns.Controls.Add(this.labelDNSHostName);
			this.gbDns.Controls.Add(this.labelNs2);
			this.gbDns.Controls.Add(this.labelNs1);
			this.gbDns.Controls.Add(this.ipAddressNs2);
			this.gbDns.Controls.Add(this.ipAddressNs1);
			this.gbDns.Location = new Point(14, 218);
			this.gbDns.Name = "gbDns";
			this.gbDns.Size = new Size(294, 136);
			this.gbDns.TabIndex = 1;
			this.gbDns.TabStop = false;
			this.gbDns.Tag = "NET_DNS";
			this.gbDns.Text = "Adresy serverů DNS";
			// 
			// textDNSDomain
			// 
			this.textDNSDomain.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.textDNSDomain.Location = new Point(191, 104);
			this.textDNSDomain.Name = "textDNSDomain";
			this.textDNSDomain.Size = new Size(86, 20);
			this.textDNSDomain.TabIndex = 7;
			// 
			// labelDNSDomain
			// 
			this.labelDNSDomain.AutoSize = true;
			this.labelDNSDomain.Location = new Point(10, 107);
			this.labelDNSDomain.Name = "labelDNSDomain";
			this.labelDNSDomain.Size = new Size(69, 13);
			this.labelDNSDomain.TabIndex = 6;
			this.labelDNSDomain.Tag = "NET_DNS_DOMAIN";
			this.labelDNSDomain.Text = "DNS Domain";
			// 
			// textDNSHostName
			// 
			this.textDNSHostName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.textDNSHostName.Location = new Point(191, 77);
			this.textDNSHostName.Name = "textDNSHostName";
			this.textDNSHostName.Size = new Size(86, 20);
			this.textDNSHostName.TabIndex = 5;
			// 
			// labelDNSHostName
			// 
			this.labelDNSHostName.AutoSize = true;
			this.labelDNSHostName.Location = new Point(10, 80);
			this.labelDNSHostName.Name = "labelDNSHostName";
			this.labelDNSHostName.Size = new Size(83, 13);
			this.labelDNSHostName.TabIndex = 4;
			this.labelDNSHostName.Tag = "NET_DNS_HOST";
			this.labelDNSHostName.Text = "DNS HostName";
			// 
			// labelNs2
			// 
			this.labelNs2.AutoSize = true;
			this.labelNs2.Location = new Point(9, 53);
			this.labelNs2.Name = "labelNs2";
			this.labelNs2.Size = new Size(87, 13);
			this.labelNs2.TabIndex = 2;
			this.labelNs2.Tag = "NET_DNS_NS2";
			this.labelNs2.Text = "&Náhradní server:";
			// 
			// labelNs1
			// 
			this.labelNs1.AutoSize = true;
			this.labelNs1.Location = new Point(9, 27);
			this.labelNs1.Name = "labelNs1";
			this.labelNs1.Size = new Size(127, 13);
			this.labelNs1.TabIndex = 0;
			this.labelNs1.Tag = "NET_DNS_NS1";
			this.labelNs1.Text = "Upř&ednostňovaný server:";
			// 
			// ipAddressNs2
			// 
			this.ipAddressNs2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.ipAddressNs2.AutoHeight = true;
			this.ipAddressNs2.BackColor = SystemColors.Window;
			this.ipAddressNs2.BorderStyle = BorderStyle.Fixed3D;
			this.ipAddressNs2.Cursor = Cursors.IBeam;
			this.ipAddressNs2.Location = new Point(191, 50);
			this.ipAddressNs2.MinimumSize = new Size(87, 20);
			this.ipAddressNs2.Name = "ipAddressNs2";
			this.ipAddressNs2.ReadOnly = false;
			this.ipAddressNs2.Size = new Size(87, 20);
			this.ipAddressNs2.TabIndex = 3;
			this.ipAddressNs2.Text = "0.0.0.0";
			// 
			// ipAddressNs1
			// 
			this.ipAddressNs1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.ipAddressNs1.AutoHeight = true;
			this.ipAddressNs1.BackColor = SystemColors.Window;
			this.ipAddressNs1.BorderStyle = BorderStyle.Fixed3D;
			this.ipAddressNs1.Cursor = Cursors.IBeam;
			this.ipAddressNs1.Location = new Point(191, 24);
			this.ipAddressNs1.MinimumSize = new Size(87, 20);
			this.ipAddressNs1.Name = "ipAddressNs1";
			this.ipAddressNs1.ReadOnly = false;
			this.ipAddressNs1.Size = new Size(87, 20);
			this.ipAddressNs1.TabIndex = 1;
			this.ipAddressNs1.Text = "0.0.0.0";
			// 
			// InterfaceName
			// 
			this.InterfaceName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.InterfaceName.Location = new Point(202, 18);
			this.InterfaceName.Name = "InterfaceName";
			this.InterfaceName.Size = new Size(111, 13);
			this.InterfaceName.TabIndex = 3;
			this.InterfaceName.Text = "Name";
			// 
			// labelName
			// 
			this.labelName.AutoSize = true;
			this.labelName.Location = new Point(24, 18);
			this.labelName.Name = "labelName";
			this.labelName.Size = new Size(35, 13);
			this.labelName.TabIndex = 4;
			this.labelName.Tag = "NET_NAME";
			this.labelName.Text = "Name";
			// 
			// labelMacAddr
			// 
			this.labelMacAddr.AutoSize = true;
			this.labelMacAddr.Location = new Point(24, 44);
			this.labelMacAddr.Name = "labelMacAddr";
			this.labelMacAddr.Size = new Size(50, 13);
			this.labelMacAddr.TabIndex = 5;
			this.labelMacAddr.Tag = "NET_MAC_ADDR";
			this.labelMacAddr.Text = "MacAddr";
			// 
			// MacAddr
			// 
			this.MacAddr.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.MacAddr.Location = new Point(202, 44);
			this.MacAddr.Name = "MacAddr";
			this.MacAddr.Size = new Size(108, 13);
			this.MacAddr.TabIndex = 6;
			this.MacAddr.Text = "MacAddr";
			// 
			// labelDhcp
			// 
			this.labelDhcp.AutoSize = true;
			this.labelDhcp.Location = new Point(24, 69);
			this.labelDhcp.Name = "labelDhcp";
			this.labelDhcp.Size = new Size(33, 13);
			this.labelDhcp.TabIndex = 7;
			this.labelDhcp.Tag = "NET_IP_DHCP";
			this.labelDhcp.Text = "Dhcp";
			// 
			// dhcpCheckBox
			// 
			this.dhcpCheckBox.AutoSize = true;
			this.dhcpCheckBox.Location = new Point(205, 69);
			this.dhcpCheckBox.Name = "dhcpCheckBox";
			this.dhcpCheckBox.Size = new Size(15, 14);
			this.dhcpCheckBox.TabIndex = 8;
			this.dhcpCheckBox.UseVisualStyleBackColor = true;
			this.dhcpCheckBox.CheckedChanged += new EventHandler(this.checkBox1_CheckedChanged);
			// 
			// gbIp
			// 
			this.gbIp.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.gbIp.Controls.Add(this.ipAddressGw);
			this.gbIp.Controls.Add(this.ipAddressMask);
			this.gbIp.Controls.Add(this.ipAddressItf);
			this.gbIp.Controls.Add(this.labelDefaultGw);
			this.gbIp.Controls.Add(this.labelSubnetMask);
			this.gbIp.Controls.Add(this.labelIp);
			this.gbIp.Location = new Point(14, 98);
			this.gbIp.Name = "gbIp";
			this.gbIp.Size = new Size(294, 114);
			this.gbIp.TabIndex = 2;
			this.gbIp.TabStop = false;
			this.gbIp.Tag = "NET_IP_STATIC";
			this.gbIp.Text = " Static";
			// 
			// ipAddressGw
			// 
			this.ipAddressGw.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.ipAddressGw.AutoHeight = true;
			this.ipAddressGw.BackColor = SystemColors.Window;
			this.ipAddressGw.BorderStyle = BorderStyle.Fixed3D;
			this.ipAddressGw.Cursor = Cursors.IBeam;
			this.ipAddressGw.Location = new Point(191, 78);
			this.ipAddressGw.MinimumSize = new Size(87, 20);
			this.ipAddressGw.Name = "ipAddressGw";
			this.ipAddressGw.ReadOnly = false;
			this.ipAddressGw.Size = new Size(87, 20);
			this.ipAddressGw.TabIndex = 5;
			this.ipAddressGw.Text = "0.0.0.0";
			// 
			// ipAddressMask
			// 
			this.ipAddressMask.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.ipAddressMask.AutoHeight = true;
			this.ipAddressMask.BackColor = SystemColors.Window;
			this.ipAddressMask.BorderStyle = BorderStyle.Fixed3D;
			this.ipAddressMask.Cursor = Cursors.IBeam;
			this.ipAddressMask.Location = new Point(191, 51);
			this.ipAddressMask.MinimumSize = new Size(87, 20);
			this.ipAddressMask.Name = "ipAddressMask";
			this.ipAddressMask.ReadOnly = false;
			this.ipAddressMask.Size = new Size(87, 20);
			this.ipAddressMask.TabIndex = 3;
			this.ipAddressMask.Text = "0.0.0.0";
			// 
			// ipAddressItf
			// 
			this.ipAddressItf.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.ipAddressItf.AutoHeight = true;
			this.ipAddressItf.BackColor = SystemColors.Window;
			this.ipAddressItf.BorderStyle = BorderStyle.Fixed3D;
			this.ipAddressItf.Cursor = Cursors.IBeam;
			this.ipAddressItf.Location = new Point(191, 24);
			this.ipAddressItf.MinimumSize = new Size(87, 20);
			this.ipAddressItf.Name = "ipAddressItf";
			this.ipAddressItf.ReadOnly = false;
			this.ipAddressItf.Size = new Size(87, 20);
			this.ipAddressItf.TabIndex = 1;
			this.ipAddressItf.Text = "0.0.0.0";
			// 
			// labelDefaultGw
			// 
			this.labelDefaultGw.AutoSize = true;
			this.labelDefaultGw.Location = new Point(10, 81);
			this.labelDefaultGw.Name = "labelDefaultGw";
			this.labelDefaultGw.Size = new Size(79, 13);
			this.labelDefaultGw.TabIndex = 4;
			this.labelDefaultGw.Tag = "NET_DEFAULT_GW";
			this.labelDefaultGw.Text = "&Výchozí brána:";
			// 
			// labelSubnetMask
			// 
			this.labelSubnetMask.AutoSize = true;
			this.labelSubnetMask.Location = new Point(10, 54);
			this.labelSubnetMask.Name = "labelSubnetMask";
			this.labelSubnetMask.Size = new Size(81, 13);
			this.labelSubnetMask.TabIndex = 2;
			this.labelSubnetMask.Tag = "NET_SUBNET_MASK";
			this.labelSubnetMask.Text = "&Maska podsítě:";
			// 
			// labelIp
			// 
			this.labelIp.AutoSize = true;
			this.labelIp.Location = new Point(10, 27);
			this.labelIp.Name = "labelIp";
			this.labelIp.Size = new Size(55, 13);
			this.labelIp.TabIndex = 0;
			this.labelIp.Tag = "NET_IP_ADDR";
			this.labelIp.Text = "&IP adresa:";
			// 
			// NetItfParamsFull
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.gbIp);
			this.Controls.Add(this.dhcpCheckBox);
			this.Controls.Add(this.labelDhcp);
			this.Controls.Add(this.MacAddr);
			this.Controls.Add(this.labelMacAddr);
			this.Controls.Add(this.labelName);
			this.Controls.Add(this.InterfaceName);
			this.Controls.Add(this.gbDns);
			this.Name = "NetItfParamsFull";
			this.Size = new Size(330, 368);
			this.gbDns.ResumeLayout(false);
			this.gbDns.PerformLayout();
			this.gbIp.ResumeLayout(false);
			this.gbIp.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}

	/// <summary>
	/// Has no controls of its own, so its components container stays empty; the child views come
	/// from AddView in Init.
	/// </summary>
	public class NetSvcContainer : DbVariableView
    {
		private IContainer components;

		public NetSvcContainer()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Indexes 1 to 4 must match the last filler argument NetSvcList gives each entry, since
		/// that value is published as NetSvcViewId.
		/// </summary>
		public override void Init()
		{
			AddView(1, typeof(NetSvcMsgb));
			AddView(2, typeof(NetSvcNtp));
			AddView(3, typeof(Snmp.NetSnmpTab));
			AddView(4, typeof(NetSvcSystem));
			SetDefaultView(null);
			// The shown view follows NetSvcViewId, matched against the indexes given to AddView.
			SetVariablePar("NetSvcViewId");
        }

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
		}
	}

	[Description("Seznam síťových služeb.")]
	public class NetSvcList : DbBasicView
    {
		private DbAssignListBox m_ListBox;

		private IContainer components;
		private ExtendedListBox listBox;

		public NetSvcList()
		{
			InitializeComponent();
		}

		public override void Init()
		{
			m_ListBox = new DbAssignListBox(this, listBox, null);
			// The list publishes the selected entry's last filler argument as NetSvcViewId.
			m_ListBox.AddProvidedPars("NetSvcViewId");
			// This entry publishes 0, which no AddView call in NetSvcContainer registers; the
			// entries for 1 to 4 each match a container view.
			m_ListBox.AddConstFiller(null, "NET_SVC_MAIL", true, 0);
            m_ListBox.AddConstFiller(null, "NET_SVC_MSGB", true, 1);
            m_ListBox.AddConstFiller(null, "NET_SVC_NTP", true, 2);
			m_ListBox.AddConstFiller(null, "NET_SVC_SNMP", true, 3);
			m_ListBox.AddConstFiller(null, "NET_SVC_SYSTEM", true, 4);
			AddAssign(m_ListBox);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			this.listBox = new ExtendedListBox(this.components);
			this.SuspendLayout();
			// 
			// listBox
			// 
			this.listBox.Dock = DockStyle.Fill;
			this.listBox.FormattingEnabled = true;
			this.listBox.Location = new Point(0, 0);
			this.listBox.Name = "listBox";
			this.listBox.Size = new Size(134, 474);
			this.listBox.TabIndex = 0;
			// 
			// NetSvcList
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.listBox);
			this.Name = "NetSvcList";
			this.Size = new Size(134, 474);
			this.ResumeLayout(false);
		}
	}

	[Description("Hlavní split-cointainer pro nastavování síťových služeb.")]
	public class NetSvcMain : DbBasicView
	{
		private IContainer components;
		private SplitContainer splitContainer;
		private NetSvcList netSvcList1;
		private NetSvcContainer netSvcContainer1;

		public NetSvcMain()
		{
			InitializeComponent();

			// Makes the container a child of the list, so the NetSvcViewId chosen in the list
			// reaches the container that switches views on it.
			netSvcList1.AddChildView(netSvcContainer1);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Panel1 is fixed, so resizing the form widens only the service container, while the list
		/// keeps its 151-pixel splitter distance.
		/// </summary>
		private void InitializeComponent()
		{
			this.splitContainer = new SplitContainer();
			this.netSvcList1 = new NetSvcList();
			this.netSvcContainer1 = new NetSvcContainer();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer
			// 
			this.splitContainer.Dock = DockStyle.Fill;
			this.splitContainer.FixedPanel = FixedPanel.Panel1;
			this.splitContainer.Location = new Point(0, 0);
			this.splitContainer.Name = "splitContainer";
			this.splitContainer.Panel1.Controls.Add(this.netSvcList1);
			this.splitContainer.Panel2.Controls.Add(this.netSvcContainer1);
			this.splitContainer.Size = new Size(604, 474);
			this.splitContainer.SplitterDistance = 151;
			this.splitContainer.TabIndex = 0;
			// 
			// netSvcList1
			// 
			this.netSvcList1.Dock = DockStyle.Fill;
			this.netSvcList1.Location = new Point(0, 0);
			this.netSvcList1.Name = "netSvcList1";
			this.netSvcList1.Size = new Size(151, 474);
			this.netSvcList1.TabIndex = 0;
			// 
			// netSvcContainer1
			// 
			this.netSvcContainer1.Dock = DockStyle.Fill;
			this.netSvcContainer1.Location = new Point(0, 0);
			this.netSvcContainer1.Name = "netSvcContainer1";
			this.netSvcContainer1.Size = new Size(449, 474);
			this.netSvcContainer1.TabIndex = 0;
			// 
			// NetSvcMain
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.splitContainer);
			this.Name = "NetSvcMain";
			this.splitContainer.Panel1.ResumeLayout(false);
			this.splitContainer.Panel2.ResumeLayout(false);
			this.splitContainer.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
