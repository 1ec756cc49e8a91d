/*
 * Lists the DHCP subnets held in the DHCP_SUBNETS parameter and lets the user add, re-range or
 * remove them from a context menu. Init wires up the list box and its filler. The handlers then
 * act on the selected DataRow, either editing its bounds through NetDhcpRange or creating a subnet
 * through a transaction.
 */
using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;

namespace AdminAPI.Net
{
	public class NetDhcpSubnetList : DbBasicView
	{
    private DbAssignListBox m_ListBox;
    private System.ComponentModel.IContainer components;
    private CommonUtils.ExtendedListBox list;
    private System.Windows.Forms.Label lbSubnets;
    private System.Windows.Forms.ContextMenuStrip ctxMenu;
    private System.Windows.Forms.ToolStripMenuItem miAddSubnet;
    private System.Windows.Forms.ToolStripMenuItem miEditRange;
    private System.Windows.Forms.ToolStripMenuItem miRemove;

    public NetDhcpSubnetList()
    {
      InitializeComponent();
    }
    
    public override void Init()
    {
      // Every menu handler uses m_ListBox, so Init must run before the menu can be used.
      int par = AddNeededPar("DHCP_SUBNETS", "", "");

      m_ListBox = new DbAssignListBox(this, list, lbSubnets);
      m_ListBox.AddProvidedPars("SubnetId");
      m_ListBox.AddFiller(new NetDhcpSubnetListFiller(m_ListBox, par));
      AddAssign(m_ListBox);
    }

    private void ctxMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // Edit and remove need a selected row, while add stays enabled even when the list is empty.
      miRemove.Enabled = miEditRange.Enabled =  (m_ListBox.GetSelectedRow() != null);
    }

    private void miEditRange_Click(object sender, System.EventArgs e)
    {
      DataRow r = m_ListBox.GetSelectedRow();
      if (r == null)
        return;

      // Columns 1 and 2 hold the range bounds as decimals. They are written back only after OK,
      // inside BeginEdit/EndEdit, so both change as one edit. Double-clicking the list also runs
      // this handler.
      NetDhcpRange f = new NetDhcpRange();
      f.Min = (Decimal)r[1];
      f.Max = (Decimal)r[2];
      if (f.ShowDialog() != DialogResult.OK)
        return;

      r.BeginEdit();
      r[1] = f.Min;
      r[2] = f.Max;
      r.EndEdit();
    }

    private void miRemove_Click(object sender, System.EventArgs e)
    {
      m_ListBox.Delete(null);
    }

    private void miAddSubnet_Click(object sender, System.EventArgs e)
    {
      NetDhcpSubnet f = new NetDhcpSubnet();
      if (f.ShowDialog() != DialogResult.OK)
        return;

      // The transaction gets the confirmed dialog and a callback that selects the row Accessor
      // records as last inserted.
      new NetDhcpSubnetCreateTran(Accessor, f, new WrapperVoidDel(OnSubnetCreated)).Execute();
    }

    private void OnSubnetCreated()
    {
      m_ListBox.SelectRow(Accessor.m_LastInserted);
    }

		/// <summary> 
		/// Vyčistí všechny používané zdroje.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Metoda vyžadovaná pro podporu vysouvacího okna - neupravovat
		/// obsah této metody v editoru kódu.
		/// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.list = new CommonUtils.ExtendedListBox(this.components);
      this.ctxMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.miAddSubnet = new System.Windows.Forms.ToolStripMenuItem();
      this.miEditRange = new System.Windows.Forms.ToolStripMenuItem();
      this.miRemove = new System.Windows.Forms.ToolStripMenuItem();
      this.lbSubnets = new System.Windows.Forms.Label();
      this.ctxMenu.SuspendLayout();
      this.SuspendLayout();
      // 
      // list
      // 
      this.list.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.list.ContextMenuStrip = this.ctxMenu;
      this.list.FormattingEnabled = true;
      this.list.IntegralHeight = false;
      this.list.Location = new System.Drawing.Point(0, 16);
      this.list.Name = "list";
      this.list.Size = new System.Drawing.Size(203, 454);
      this.list.TabIndex = 0;
      this.list.DoubleClick += new System.EventHandler(this.miEditRange_Click);
      // 
      // ctxMenu
      // 
      this.ctxMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miAddSubnet,
            this.miEditRange,
            this.miRemove});
      this.ctxMenu.Name = "ctxMenu";
      this.ctxMenu.Size = new System.Drawing.Size(185, 92);
      this.ctxMenu.Opening += new System.ComponentModel.CancelEventHandler(this.ctxMenu_Opening);
      // 
      // miAddSubnet
      // 
      this.miAddSubnet.Name = "miAddSubnet";
      this.miAddSubnet.ShortcutKeys = System.Windows.Forms.Keys.Insert;
      this.miAddSubnet.Size = new System.Drawing.Size(184, 22);
      this.miAddSubnet.Tag = "DHCP_ADD_SUBNET";
      this.miAddSubnet.Text = "Přidat podsíť";
      this.miAddSubnet.Click += new System.EventHandler(this.miAddSubnet_Click);
      // 
      // miEditRange
      // 
      this.miEditRange.Name = "miEditRange";
      this.miEditRange.Size = new System.Drawing.Size(184, 22);
      this.miEditRange.Tag = "DHCP_EDIT_RANGE";
      this.miEditRange.Text = "Změnit rozsah";
      this.miEditRange.Click += new System.EventHandler(this.miEditRange_Click);
      // 
      // miRemove
      // 
      this.miRemove.Name = "miRemove";
      this.miRemove.ShortcutKeys = System.Windows.Forms.Keys.Delete;
      this.miRemove.Size = new System.Drawing.Size(184, 22);
      this.miRemove.Tag = "DHCP_REMOVE_SUBNET";
      this.miRemove.Text = "Odstranit podsíť";
      this.miRemove.Click += new System.EventHandler(this.miRemove_Click);
      // 
      // lbSubnets
      // 
      this.lbSubnets.AutoSize = true;
      this.lbSubnets.Location = new System.Drawing.Point(0, 0);
      this.lbSubnets.Name = "lbSubnets";
      this.lbSubnets.Size = new System.Drawing.Size(163, 13);
      this.lbSubnets.TabIndex = 1;
      this.lbSubnets.Tag = "DHCP_RANGES";
      this.lbSubnets.Text = "Rozsahy přidělovaných IP adres:";
      // 
      // NetDhcpSubnetList
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.lbSubnets);
      this.Controls.Add(this.list);
      this.Name = "NetDhcpSubnetList";
      this.Size = new System.Drawing.Size(203, 470);
      this.ctxMenu.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();

    }
		#endregion
	}
}
