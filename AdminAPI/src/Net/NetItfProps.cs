/*
 * Edits one network interface: its name, MAC address and DHCP flag come from the NET_INTERFACE row
 * picked by the ItfId parameter, and its addresses fill a grid from NET_INTERFACE_ADDR rows keyed
 * by the same ItfId. Init binds the controls that InitializeComponent creates, so it only works
 * once the constructor has run. The grid publishes the selected row's Key_Id as ItfAddrId, and the
 * embedded netItfAddrBind1 view is registered as a child view.
 */
using System;
using System.Data;
using System.Drawing;
using System.Data.SqlClient;
using System.Windows.Forms;

using Wrapper;

using CommonUtils;
using CommonUtils.DataInterface;

using AdminAPI.Fs;

namespace AdminAPI.Net
{
  [System.ComponentModel.Description("Parametry síťového rozhraní.")]
  public class NetItfProps : DbBasicView
  {
    protected int  m_NetInterfacePar;
    protected int  m_NetInterfaceAddrPar;
    DbAssignFastDataGrid m_DataGrid;
    DbAssignCheckBox m_DhcpCheckBoxAssign;
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Label InterfaceName;
    private System.Windows.Forms.Label labelName;
    private System.Windows.Forms.Label labelMacAddr;
    private System.Windows.Forms.Label labelDhcp;
    private System.Windows.Forms.CheckBox dhcpCheckBox;
    private System.Windows.Forms.SplitContainer splitContainer1;
    private CommonUtils.FastDataGrid fastDataGrid1;
    private Label label1;
    private Label label2;
    private NetItfAddrBind netItfAddrBind1;
    private TextBox textBoxMacAddr;
    private Label labelMacAddrBadFormat;

    public NetItfProps()
    {
      // InitializeComponent has to come first because it creates netItfAddrBind1, which would
      // otherwise still be null when passed to AddChildView.
      InitializeComponent();
      AddChildView(netItfAddrBind1);
    }

    public override void Init()
    {
      // When SwPbx.IsSw() returns true, all three grid columns below are made read-only.
      bool SW = SwPbx.IsSw();
      m_NetInterfacePar = AddNeededPar(
                                  "NET_INTERFACE", 
                                  "", 
                                  "Name,MacAddr,Flags_DHCP", 
                                  "Id=Par(ItfId)", 
                                  null );

      m_NetInterfaceAddrPar = AddNeededPar(
                                  "NET_INTERFACE_ADDR", 
                                  "", 
                                  "IpPrefixLength,IpAddr,IpGatewayAddr", 
                                  "Key_ItfId=Par(ItfId)", 
                                  null );

      // check boxes
      Assign(InterfaceName, labelName, m_NetInterfacePar, "Name");
      // The MAC address is shown in a hex box that also gets labelMacAddrBadFormat, and the text
      // box itself is set read-only in InitializeComponent.
      AddAssign(new DbAssignHexBox( this, textBoxMacAddr, labelMacAddr, labelMacAddrBadFormat, 6, 6, '-', m_NetInterfacePar, "MacAddr"));
      // The DHCP assign is kept in a field as well as registered, while the other assigns are only
      // registered.
      m_DhcpCheckBoxAssign = new DbAssignCheckBox(this, dhcpCheckBox, labelDhcp, m_NetInterfacePar, "Flags_DHCP");
      AddAssign(m_DhcpCheckBoxAssign);

      // data grid 
      m_DataGrid = Assign( fastDataGrid1, null, m_NetInterfaceAddrPar );
      // Exposes the Key_Id of the grid's current row under the parameter name ItfAddrId.
      m_DataGrid.AddProvidedPar("ItfAddrId", "Key_Id");

      // columns
      FastDataGridItem  item;

      // prefix length
      item = new FastDataGridItem();
      item.HeaderText = "NET_IP_PREFIX_LENGTH";
      item.ColumnName = "IpPrefixLength";
      item.Width = 100;
      item.ReadOnly = SW;
      m_DataGrid.m_Grid.Items.Add(item);

      m_DataGrid = Assign( fastDataGrid1, null, m_NetInterfaceAddrPar );

      // address
      item = new DbFastDataGridIpAddr();
      item.HeaderText = "NET_IP_ADDR";
      item.ColumnName = "IpAddr";
      item.Width = 200;
      item.ReadOnly = SW;
      m_DataGrid.m_Grid.Items.Add(item);

      // default gw
      item = new DbFastDataGridIpAddr();
      item.HeaderText = "NET_DEFAULT_GW";
      item.ColumnName = "IpGatewayAddr";
      item.Width = 200;
      item.ReadOnly = SW;
      m_DataGrid.m_Grid.Items.Add(item);
    }

    #region Component Designer generated code
    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if( components != null )
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    private void InitializeComponent()
    {
      this.InterfaceName = new System.Windows.Forms.Label();
      this.labelName = new System.Windows.Forms.Label();
      this.labelMacAddr = new System.Windows.Forms.Label();
      this.labelDhcp = new System.Windows.Forms.Label();
      this.dhcpCheckBox = new System.Windows.Forms.CheckBox();
      this.splitContainer1 = new System.Windows.Forms.SplitContainer();
      this.fastDataGrid1 = new CommonUtils.FastDataGrid();
      this.label1 = new System.Windows.Forms.Label();
      this.netItfAddrBind1 = new AdminAPI.Fs.NetItfAddrBind();
      this.label2 = new System.Windows.Forms.Label();
      this.textBoxMacAddr = new System.Windows.Forms.TextBox();
      this.labelMacAddrBadFormat = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
      this.splitContainer1.Panel1.SuspendLayout();
      this.splitContainer1.Panel2.SuspendLayout();
      this.splitContainer1.SuspendLayout();
      this.SuspendLayout();
      // 
      // InterfaceName
      // 
      this.InterfaceName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
      this.InterfaceName.Location = new System.Drawing.Point(202, 18);
      this.InterfaceName.Name = "InterfaceName";
      this.InterfaceName.Size = new System.Drawing.Size(505, 13);
      this.InterfaceName.TabIndex = 3;
      this.InterfaceName.Text = "Name";
      // 
      // labelName
      // 
      this.labelName.AutoSize = true;
      this.labelName.Location = new System.Drawing.Point(24, 18);
      this.labelName.Name = "labelName";
      this.labelName.Size = new System.Drawing.Size(35, 13);
      this.labelName.TabIndex = 4;
      this.labelName.Tag = "NET_NAME";
      this.labelName.Text = "Name";
      // 
      // labelMacAddr
      // 
      this.labelMacAddr.AutoSize = true;
      this.labelMacAddr.Location = new System.Drawing.Point(24, 44);
      this.labelMacAddr.Name = "labelMacAddr";
      this.labelMacAddr.Size = new System.Drawing.Size(50, 13);
      this.labelMacAddr.TabIndex = 5;
      this.labelMacAddr.Tag = "NET_MAC_ADDR";
      this.labelMacAddr.Text = "MacAddr";
      // 
      // labelDhcp
      // 
      this.labelDhcp.AutoSize = true;
      this.labelDhcp.Location = new System.Drawing.Point(24, 69);
      this.labelDhcp.Name = "labelDhcp";
      this.labelDhcp.Size = new System.Drawing.Size(33, 13);
      this.labelDhcp.TabIndex = 7;
      this.labelDhcp.Tag = "NET_IP_DHCP";
      this.labelDhcp.Text = "Dhcp";
      // 
      // dhcpCheckBox
      // 
      this.dhcpCheckBox.AutoSize = true;
      this.dhcpCheckBox.Location = new System.Drawing.Point(205, 69);
      this.dhcpCheckBox.Name = "dhcpCheckBox";
      this.dhcpCheckBox.Size = new System.Drawing.Size(15, 14);
      this.dhcpCheckBox.TabIndex = 8;
      this.dhcpCheckBox.UseVisualStyleBackColor = true;
      this.dhcpCheckBox.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
      // 
      // splitContainer1
      // 
      this.splitContainer1.Location = new System.Drawing.Point(27, 116);
      this.splitContainer1.Name = "splitContainer1";
      // 
      // splitContainer1.Panel1
      // 
      this.splitContainer1.Panel1.Controls.Add(this.fastDataGrid1);
      this.splitContainer1.Panel1.Controls.Add(this.label1);
      // 
      // splitContainer1.Panel2
      // 
      this.splitContainer1.Panel2.Controls.Add(this.netItfAddrBind1);
      this.splitContainer1.Panel2.Controls.Add(this.label2);
      this.splitContainer1.Size = new System.Drawing.Size(680, 247);
      this.splitContainer1.SplitterDistance = 440;
      this.splitContainer1.TabIndex = 9;
      // 
      // fastDataGrid1
      // 
      this.fastDataGrid1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
      this.fastDataGrid1.BackColor = System.Drawing.SystemColors.Window;
      this.fastDataGrid1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.fastDataGrid1.DataView = null;
      this.fastDataGrid1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.fastDataGrid1.Location = new System.Drawing.Point(3, 25);
      this.fastDataGrid1.Name = "fastDataGrid1";
      this.fastDataGrid1.SectionsVisible = false;
      this.fastDataGrid1.SelectedColumn = -1;
      this.fastDataGrid1.SelectedRow = -1;
      this.fastDataGrid1.SelectedRowColor = System.Drawing.Color.Gainsboro;
      this.fastDataGrid1.Size = new System.Drawing.Size(434, 219);
      this.fastDataGrid1.TabIndex = 1;
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(3, 9);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(56, 13);
      this.label1.TabIndex = 0;
      this.label1.Tag = "NET_ITF_PROPS_ADDRESSES";
      this.label1.Text = "Addresses";
      // 
      // netItfAddrBind1
      // 
      this.netItfAddrBind1.AlwaysReload = false;
      this.netItfAddrBind1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
      this.netItfAddrBind1.AutoScroll = true;
      this.netItfAddrBind1.Initializing = false;
      this.netItfAddrBind1.Location = new System.Drawing.Point(6, 25);
      this.netItfAddrBind1.m_GotoParameter = null;
      this.netItfAddrBind1.m_Parameter = null;
      this.netItfAddrBind1.Name = "netItfAddrBind1";
      this.netItfAddrBind1.Size = new System.Drawing.Size(227, 219);
      this.netItfAddrBind1.TabIndex = 1;
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(3, 9);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(33, 13);
      this.label2.TabIndex = 0;
      this.label2.Tag = "NET_ITF_PROPS_BINDS";
      this.label2.Text = "Binds";
      // 
      // textBoxMacAddr
      // 
      this.textBoxMacAddr.Location = new System.Drawing.Point(205, 41);
      this.textBoxMacAddr.Name = "textBoxMacAddr";
      this.textBoxMacAddr.ReadOnly = true;
      this.textBoxMacAddr.Size = new System.Drawing.Size(111, 20);
      this.textBoxMacAddr.TabIndex = 10;
      // 
      // labelMacAddrBadFormat
      // 
      this.labelMacAddrBadFormat.AutoSize = true;
      this.labelMacAddrBadFormat.Location = new System.Drawing.Point(333, 44);
      this.labelMacAddrBadFormat.Name = "labelMacAddrBadFormat";
      this.labelMacAddrBadFormat.Size = new System.Drawing.Size(35, 13);
      this.labelMacAddrBadFormat.TabIndex = 11;
      this.labelMacAddrBadFormat.Text = "label3";
      // 
      // NetItfProps
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.labelMacAddrBadFormat);
      this.Controls.Add(this.textBoxMacAddr);
      this.Controls.Add(this.splitContainer1);
      this.Controls.Add(this.dhcpCheckBox);
      this.Controls.Add(this.labelDhcp);
      this.Controls.Add(this.labelMacAddr);
      this.Controls.Add(this.labelName);
      this.Controls.Add(this.InterfaceName);
      this.Name = "NetItfProps";
      this.Size = new System.Drawing.Size(724, 383);
      this.splitContainer1.Panel1.ResumeLayout(false);
      this.splitContainer1.Panel1.PerformLayout();
      this.splitContainer1.Panel2.ResumeLayout(false);
      this.splitContainer1.Panel2.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
      this.splitContainer1.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    private void checkBox1_CheckedChanged(object sender, EventArgs e)
    {

    }

  }
}
