/*
 * Modal dialog that collects a subnet's address range plus an optional mask, router and up to two
 * DNS servers. The checkbox handlers keep each address field's Enabled state in step with its box,
 * and the backup DNS box is usable only while the preferred one is checked. btOK_Click validates
 * through the NetDhcp helpers and closes the dialog only when every check passes. The caller then
 * reads the properties, which parse the field text on each read and cache nothing.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;

namespace AdminAPI.Net
{
	/// <summary>
	/// Dialog collecting a new subnet. The mask, router and each DNS server are optional, each
	/// switched on by its checkbox.
	/// </summary>
	public class NetDhcpSubnet : DbModalForm
	{
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button btCancel;
    private System.Windows.Forms.Button btOK;
    private System.Windows.Forms.Label label1;
    private CommonUtils.IpAddress ipAddrMax;
    private CommonUtils.IpAddress ipAddrMin;
    private CommonUtils.IpAddress ipSubnetMask;
    private CommonUtils.IpAddress ipAddrDns1;
    private CommonUtils.IpAddress ipAddrDns2;
    private CommonUtils.IpAddress ipAddrRouter;
    private System.Windows.Forms.CheckBox cbSubnetMask;
    private System.Windows.Forms.CheckBox cbRouter;
    private System.Windows.Forms.CheckBox cbDns1;
    private System.Windows.Forms.CheckBox cbDns2;
    private System.Windows.Forms.Label label2;

    public NetDhcpSubnet()
    {
      InitializeComponent();
    }

    public bool HasSubnetMask { get { return cbSubnetMask.Checked; } }
    public bool HasRouter { get { return cbRouter.Checked; } }
    /// <summary>
    /// A checked second box counts as two servers whatever the first box says.
    /// </summary>
    public int NumDnsServers
    {
      get
      {
        // The cbDns1 handler disables and unchecks cbDns2 whenever cbDns1 is cleared, so through
        // the dialog the second box is checked only while the first one is too.
        if (cbDns2.Checked)
          return 2;
        return cbDns1.Checked ? 1 : 0;
      }
    }

    /// <summary>
    /// The parse result is ignored, so these getters should be read only after btOK_Click has
    /// validated the fields.
    /// </summary>
    public decimal IpAddrMin
    {
      get
      {
        uint ip;
        // The out parameter guarantees ip is assigned, and the uint widens to decimal on return.
        NetDhcp.TryParseIpAddr(ipAddrMin.Text, out ip);
        return ip;
      }
    }

    public decimal IpAddrMax
    {
      get
      {
        uint ip;
        NetDhcp.TryParseIpAddr(ipAddrMax.Text, out ip);
        return ip;
      }
    }

    public decimal SubnetMask
    {
      get
      {
        uint ip;
        NetDhcp.TryParseIpAddr(ipSubnetMask.Text, out ip);
        return ip;
      }
    }
    public decimal Router
    {
      get
      {
        uint ip;
        NetDhcp.TryParseIpAddr(ipAddrRouter.Text, out ip);
        return ip;
      }
    }
    /// <summary>
    /// Returns the first server only and does not look at cbDns1.
    /// </summary>
    public decimal DnsServer
    {
      get
      {
        uint ip;
        NetDhcp.TryParseIpAddr(ipAddrDns1.Text, out ip);
        return ip;
      }
    }

    /// <summary>
    /// 4 bytes per counted server, in checkbox order. With both boxes checked the array is 8 bytes,
    /// with the second server at offset 4.
    /// </summary>
    public byte[] DnsServerList
    {
      get
      {
        // With both boxes checked NumDnsServers is 2, so the array is 8 bytes; with only the first
        // it is 4; with neither the array is empty and no parsing happens.
        byte[] data = new byte[4 * NumDnsServers];
        int offset = 0;
        if (cbDns1.Checked)
        {
          NetDhcp.TryParseIpAddr(ipAddrDns1.Text, data, offset);
          // The offset advances only when the first server is written, so the second server's
          // position follows the number of servers actually written.
          offset += 4;
        }
        if (cbDns2.Checked)
          NetDhcp.TryParseIpAddr(ipAddrDns2.Text, data, offset);
        return data;
      }
    }

    private void cbSubnetMask_CheckedChanged(object sender, System.EventArgs e)
    {
      // The designer starts this box checked with its field enabled, so the two agree until the
      // first toggle.
      ipSubnetMask.Enabled = cbSubnetMask.Checked;
    }

    private void cbRouter_CheckedChanged(object sender, System.EventArgs e)
    {
      ipAddrRouter.Enabled = cbRouter.Checked;
    }

    private void cbDns1_CheckedChanged(object sender, System.EventArgs e)
    {
      // While no preferred server is chosen, the backup box cannot be switched on.
      cbDns2.Enabled = cbDns1.Checked;
      if (cbDns1.Checked)
        ipAddrDns1.Enabled = true;
      else
      {
        ipAddrDns1.Enabled = false;
        // Dropping the preferred server also drops the backup. This raises cbDns2_CheckedChanged,
        // which disables its field.
        cbDns2.Checked = false;
      }
    }

    private void cbDns2_CheckedChanged(object sender, System.EventArgs e)
    {
      // The designer starts cbDns2 unchecked and this field disabled, matching this rule.
      ipAddrDns2.Enabled = cbDns2.Checked;
    }

    /// <summary>
    /// The range is checked first, then each checked optional field. The first failure returns and
    /// keeps the dialog open. Fields whose box is unchecked are not validated.
    /// </summary>
    private void btOK_Click(object sender, System.EventArgs e)
    {
      // The NetDhcp validators receive the controls themselves rather than parsed values.
      if (!NetDhcp.ValidateRange(ipAddrMin, ipAddrMax))
        return;

      if (cbSubnetMask.Checked && !NetDhcp.ValidateNetMask(ipSubnetMask))
        return;

      if (cbRouter.Checked && !NetDhcp.ValidateIpAddr(ipAddrRouter))
        return;

      if (cbDns1.Checked && !NetDhcp.ValidateIpAddr(ipAddrDns1))
        return;

      if (cbDns2.Checked && !NetDhcp.ValidateIpAddr(ipAddrDns2))
        return;

      // btOK has no DialogResult of its own, so only this assignment closes the modal form. An
      // early return leaves the form open for correction, while btCancel closes it through its
      // designer-set Cancel result.
      DialogResult = DialogResult.OK;
    }

		/// <summary> 
		/// Vyčistí všechny používané zdroje.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			// The base form is disposed after the designer container in every case, including when
			// disposing is false.
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Metoda vyžadovaná pro podporu vysouvacího okna - neupravovat
		/// obsah této metody v editoru kódu.
		/// </summary>
    private void InitializeComponent()
    {
      this.btCancel = new System.Windows.Forms.Button();
      this.btOK = new System.Windows.Forms.Button();
      this.label1 = new System.Windows.Forms.Label();
      this.ipAddrMax = new CommonUtils.IpAddress();
      this.ipAddrMin = new CommonUtils.IpAddress();
      this.ipSubnetMask = new CommonUtils.IpAddress();
      this.ipAddrDns1 = new CommonUtils.IpAddress();
      this.ipAddrDns2 = new CommonUtils.IpAddress();
      this.ipAddrRouter = new CommonUtils.IpAddress();
      this.cbSubnetMask = new System.Windows.Forms.CheckBox();
      this.cbRouter = new System.Windows.Forms.CheckBox();
      this.cbDns1 = new System.Windows.Forms.CheckBox();
      this.cbDns2 = new System.Windows.Forms.CheckBox();
      this.label2 = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // btCancel
      // 
      this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btCancel.Location = new System.Drawing.Point(216, 168);
      this.btCancel.Name = "btCancel";
      this.btCancel.Size = new System.Drawing.Size(75, 23);
      this.btCancel.TabIndex = 13;
      this.btCancel.Tag = "COMMON_CANCEL";
      this.btCancel.Text = "Zrušit";
      this.btCancel.UseVisualStyleBackColor = true;
      // 
      // btOK
      // 
      this.btOK.Location = new System.Drawing.Point(109, 168);
      this.btOK.Name = "btOK";
      this.btOK.Size = new System.Drawing.Size(75, 23);
      this.btOK.TabIndex = 12;
      this.btOK.Tag = "COMMON_OK";
      this.btOK.Text = "OK";
      this.btOK.UseVisualStyleBackColor = true;
      this.btOK.Click += new System.EventHandler(this.btOK_Click);
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(283, 20);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(13, 13);
      this.label1.TabIndex = 2;
      this.label1.Text = "—";
      // 
      // ipAddrMax
      // 
      this.ipAddrMax.AutoHeight = true;
      this.ipAddrMax.BackColor = System.Drawing.SystemColors.Window;
      this.ipAddrMax.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.ipAddrMax.Cursor = System.Windows.Forms.Cursors.IBeam;
      this.ipAddrMax.Location = new System.Drawing.Point(302, 17);
      this.ipAddrMax.MinimumSize = new System.Drawing.Size(87, 20);
      this.ipAddrMax.Name = "ipAddrMax";
      this.ipAddrMax.ReadOnly = false;
      this.ipAddrMax.Size = new System.Drawing.Size(87, 20);
      this.ipAddrMax.TabIndex = 3;
      this.ipAddrMax.Text = "0.0.0.0";
      // 
      // ipAddrMin
      // 
      this.ipAddrMin.AutoHeight = true;
      this.ipAddrMin.BackColor = System.Drawing.SystemColors.Window;
      this.ipAddrMin.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.ipAddrMin.Cursor = System.Windows.Forms.Cursors.IBeam;
      this.ipAddrMin.Location = new System.Drawing.Point(190, 17);
      this.ipAddrMin.MinimumSize = new System.Drawing.Size(87, 20);
      this.ipAddrMin.Name = "ipAddrMin";
      this.ipAddrMin.ReadOnly = false;
      this.ipAddrMin.Size = new System.Drawing.Size(87, 20);
      this.ipAddrMin.TabIndex = 1;
      this.ipAddrMin.Text = "0.0.0.0";
      // 
      // ipSubnetMask
      // 
      this.ipSubnetMask.AutoHeight = true;
      this.ipSubnetMask.BackColor = System.Drawing.SystemColors.Window;
      this.ipSubnetMask.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.ipSubnetMask.Cursor = System.Windows.Forms.Cursors.IBeam;
      this.ipSubnetMask.Location = new System.Drawing.Point(190, 43);
      this.ipSubnetMask.MinimumSize = new System.Drawing.Size(87, 20);
      this.ipSubnetMask.Name = "ipSubnetMask";
      this.ipSubnetMask.ReadOnly = false;
      this.ipSubnetMask.Size = new System.Drawing.Size(87, 20);
      this.ipSubnetMask.TabIndex = 5;
      this.ipSubnetMask.Text = "0.0.0.0";
      // 
      // ipAddrDns1
      // 
      this.ipAddrDns1.AutoHeight = true;
      this.ipAddrDns1.BackColor = System.Drawing.SystemColors.Window;
      this.ipAddrDns1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.ipAddrDns1.Cursor = System.Windows.Forms.Cursors.IBeam;
      this.ipAddrDns1.Location = new System.Drawing.Point(190, 95);
      this.ipAddrDns1.MinimumSize = new System.Drawing.Size(87, 20);
      this.ipAddrDns1.Name = "ipAddrDns1";
      this.ipAddrDns1.ReadOnly = false;
      this.ipAddrDns1.Size = new System.Drawing.Size(87, 20);
      this.ipAddrDns1.TabIndex = 9;
      this.ipAddrDns1.Text = "0.0.0.0";
      // 
      // ipAddrDns2
      // 
      this.ipAddrDns2.AutoHeight = true;
      this.ipAddrDns2.BackColor = System.Drawing.SystemColors.Window;
      this.ipAddrDns2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.ipAddrDns2.Cursor = System.Windows.Forms.Cursors.IBeam;
      this.ipAddrDns2.Enabled = false;
      this.ipAddrDns2.Location = new System.Drawing.Point(190, 121);
      this.ipAddrDns2.MinimumSize = new System.Drawing.Size(87, 20);
      this.ipAddrDns2.Name = "ipAddrDns2";
      this.ipAddrDns2.ReadOnly = false;
      this.ipAddrDns2.Size = new System.Drawing.Size(87, 20);
      this.ipAddrDns2.TabIndex = 11;
      this.ipAddrDns2.Text = "0.0.0.0";
      // 
      // ipAddrRouter
      // 
      this.ipAddrRouter.AutoHeight = true;
      this.ipAddrRouter.BackColor = System.Drawing.SystemColors.Window;
      this.ipAddrRouter.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.ipAddrRouter.Cursor = System.Windows.Forms.Cursors.IBeam;
      this.ipAddrRouter.Location = new System.Drawing.Point(190, 69);
      this.ipAddrRouter.MinimumSize = new System.Drawing.Size(87, 20);
      this.ipAddrRouter.Name = "ipAddrRouter";
      this.ipAddrRouter.ReadOnly = false;
      this.ipAddrRouter.Size = new System.Drawing.Size(87, 20);
      this.ipAddrRouter.TabIndex = 7;
      this.ipAddrRouter.Text = "0.0.0.0";
      // 
      // cbSubnetMask
      // 
      this.cbSubnetMask.AutoSize = true;
      this.cbSubnetMask.Checked = true;
      this.cbSubnetMask.CheckState = System.Windows.Forms.CheckState.Checked;
      this.cbSubnetMask.Location = new System.Drawing.Point(12, 45);
      this.cbSubnetMask.Name = "cbSubnetMask";
      this.cbSubnetMask.Size = new System.Drawing.Size(100, 17);
      this.cbSubnetMask.TabIndex = 4;
      this.cbSubnetMask.Tag = "DHCP_NEW_SUBNET_MASK";
      this.cbSubnetMask.Text = "Maska podsítě:";
      this.cbSubnetMask.UseVisualStyleBackColor = true;
      this.cbSubnetMask.CheckedChanged += new System.EventHandler(this.cbSubnetMask_CheckedChanged);
      // 
      // cbRouter
      // 
      this.cbRouter.AutoSize = true;
      this.cbRouter.Checked = true;
      this.cbRouter.CheckState = System.Windows.Forms.CheckState.Checked;
      this.cbRouter.Location = new System.Drawing.Point(12, 71);
      this.cbRouter.Name = "cbRouter";
      this.cbRouter.Size = new System.Drawing.Size(98, 17);
      this.cbRouter.TabIndex = 6;
      this.cbRouter.Tag = "DHCP_NEW_SUBNET_ROUTER";
      this.cbRouter.Text = "Výchozí brána:";
      this.cbRouter.UseVisualStyleBackColor = true;
      this.cbRouter.CheckedChanged += new System.EventHandler(this.cbRouter_CheckedChanged);
      // 
      // cbDns1
      // 
      this.cbDns1.AutoSize = true;
      this.cbDns1.Checked = true;
      this.cbDns1.CheckState = System.Windows.Forms.CheckState.Checked;
      this.cbDns1.Location = new System.Drawing.Point(12, 97);
      this.cbDns1.Name = "cbDns1";
      this.cbDns1.Size = new System.Drawing.Size(172, 17);
      this.cbDns1.TabIndex = 8;
      this.cbDns1.Tag = "DHCP_NEW_SUBNET_DNS1";
      this.cbDns1.Text = "Upřednostňovaný DNS server:";
      this.cbDns1.UseVisualStyleBackColor = true;
      this.cbDns1.CheckedChanged += new System.EventHandler(this.cbDns1_CheckedChanged);
      // 
      // cbDns2
      // 
      this.cbDns2.AutoSize = true;
      this.cbDns2.Location = new System.Drawing.Point(12, 123);
      this.cbDns2.Name = "cbDns2";
      this.cbDns2.Size = new System.Drawing.Size(123, 17);
      this.cbDns2.TabIndex = 10;
      this.cbDns2.Tag = "DHCP_NEW_SUBNET_DNS2";
      this.cbDns2.Text = "Záložní DNS server:";
      this.cbDns2.UseVisualStyleBackColor = true;
      this.cbDns2.CheckedChanged += new System.EventHandler(this.cbDns2_CheckedChanged);
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(29, 21);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(88, 13);
      this.label2.TabIndex = 0;
      this.label2.Tag = "DHCP_NEW_SUBNET_RANGE";
      this.label2.Text = "Rozsah IP adres:";
      // 
      // NetDhcpSubnet
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(400, 205);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.cbDns2);
      this.Controls.Add(this.cbDns1);
      this.Controls.Add(this.cbRouter);
      this.Controls.Add(this.cbSubnetMask);
      this.Controls.Add(this.ipAddrRouter);
      this.Controls.Add(this.ipAddrDns2);
      this.Controls.Add(this.ipAddrDns1);
      this.Controls.Add(this.ipSubnetMask);
      this.Controls.Add(this.btCancel);
      this.Controls.Add(this.btOK);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.ipAddrMax);
      this.Controls.Add(this.ipAddrMin);
      this.Name = "NetDhcpSubnet";
      this.Tag = "DHCP_NEW_SUBNET";
      this.Text = "Přidat novou podsíť";
      this.ResumeLayout(false);
      this.PerformLayout();

    }
		#endregion
  }
}
