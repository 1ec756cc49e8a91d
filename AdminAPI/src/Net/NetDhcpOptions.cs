/*
 * User control that lists the DHCP options of a subnet, with a context menu to add, edit and
 * remove them. The constructor maps each menu item tagged "DHCP_OPTION_ADD_..." by the rest of its
 * tag. Init registers the DHCP_OPTIONS parameter tied to the parent's SubnetId and gives the list
 * to an AssignDhcpOptions, which fills it. Opening the menu disables add entries for option types
 * already listed. Adds go through NetDhcpOption.Create with a callback that selects the new row,
 * and removals go through Accessor.
 */
using System.Collections.Generic;
using Wrapper;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace AdminAPI.Net {
  public class NetDhcpOptions : DbBasicView {
    const string MI_ADD_PREFIX = "DHCP_OPTION_ADD_";
    const string PAR_SUBNET_ID = "SubnetId";

    public NetDhcpOptions() {
      m_CtxMenuAddItems = new Dictionary<string, ToolStripMenuItem>();

      InitializeComponent();

      // The separator is not a ToolStripMenuItem and the edit and remove tags lack the prefix, so
      // only the three add items are mapped, keyed "SUBNET_MASK", "ROUTER" and "DNS_SERVER".
      foreach (object i in ctxMenu.Items) {
        ToolStripMenuItem item = i as ToolStripMenuItem;
        if (item == null)
          continue;

        string item_tag = item.Tag as string;
        if (item_tag != null && item_tag.StartsWith(MI_ADD_PREFIX))
          m_CtxMenuAddItems.Add(item_tag.Substring(MI_ADD_PREFIX.Length), item);
      }
    }

    public override void Init() {
      // m_ListView is null until Init runs, and the menu handlers dereference it.
      int par_id = AddNeededPar("DHCP_OPTIONS", "", "", "Subnet=Par(SubnetId)", "");
      m_ListView = new AssignDhcpOptions(this, options, lbOptions, par_id);
      AddAssign(m_ListView);
    }

    private void ctxMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e) {
      // Everything is re-enabled first, then entries whose key matches a listed item's Tag are
      // disabled, so each option type can be added from the menu only once.
      foreach (ToolStripMenuItem item in m_CtxMenuAddItems.Values)
        item.Enabled = true;

      foreach (NetDhcpOptionListViewItem item in m_ListView.ListView.Items) {
        ToolStripMenuItem item2;
        if (m_CtxMenuAddItems.TryGetValue(item.Tag as string, out item2))
          item2.Enabled = false;
      }

      // Edit and remove act on the selected option, so both need a selection.
      miEditValue.Enabled = miRemoveOption.Enabled = m_ListView.GetSelectedOption() != null;
    }

    private void miAddOption_Click(object sender, System.EventArgs e) {
      // All add items share this handler; the tag suffix is the option type, e.g.
      // "DHCP_OPTION_ADD_ROUTER" gives "ROUTER".
      string opt_tag = (sender as ToolStripMenuItem).Tag as string;
      if (opt_tag == null || !opt_tag.StartsWith(MI_ADD_PREFIX))
        return;

      NetDhcpOption.Create(Accessor,
        GetProvidedParFromParent(PAR_SUBNET_ID),
        opt_tag.Substring(MI_ADD_PREFIX.Length),
        OnOptionCreated
      );
    }

    private void OnOptionCreated() {
      // With no last-inserted row, nothing is selected.
      if (Accessor.m_LastInserted == null)
        return;

      m_ListView.SelectRow(Accessor.m_LastInserted);
    }

    private void miEditValue_Click(object sender, System.EventArgs e) {
      NetDhcpOption opt = m_ListView.GetSelectedOption();
      if (opt != null)
        opt.EditValue();
    }

    private void miRemoveOption_Click(object sender, System.EventArgs e) {
      DataRow opt_row = m_ListView.GetSelectedRow();
      if (opt_row == null)
        return;

      // The delete is bracketed by Begin and End on the Accessor.
      Accessor.Begin(null);
      Accessor.Delete(opt_row);
      Accessor.End();
    }

    protected override void Dispose(bool disposing) {
      if (disposing && components != null)
        components.Dispose();

      base.Dispose(disposing);
    }

    /// <summary>
    /// Double-clicking the list runs the same handler as the edit menu item.
    /// </summary>
    private void InitializeComponent() {
      components = new System.ComponentModel.Container();
      options = new ListView();
      tag = new ColumnHeader();
      value = new ColumnHeader();
      ctxMenu = new ContextMenuStrip(components);
      miAddSubnetMask = new ToolStripMenuItem();
      miAddRouter = new ToolStripMenuItem();
      miAddDnsServer = new ToolStripMenuItem();
      toolStripMenuItem1 = new ToolStripSeparator();
      miEditValue = new ToolStripMenuItem();
      miRemoveOption = new ToolStripMenuItem();
      lbOptions = new Label();
      ctxMenu.SuspendLayout();
      SuspendLayout();
      //
      // options
      //
      options.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      options.Columns.AddRange(new ColumnHeader[] { tag, value });
      options.ContextMenuStrip = ctxMenu;
      options.FullRowSelect = true;
      options.HeaderStyle = ColumnHeaderStyle.Nonclickable;
      options.Location = new Point(3, 16);
      options.MultiSelect = false;
      options.Name = "options";
      options.Size = new Size(403, 290);
      options.TabIndex = 0;
      options.UseCompatibleStateImageBehavior = false;
      options.View = View.Details;
      options.DoubleClick += new System.EventHandler(miEditValue_Click);
      //
      // tag
      //
      tag.Tag = "DHCP_OPTION_TAG";
      tag.Text = "Název parametru";
      tag.Width = 130;
      //
      // value
      //
      value.Tag = "DHCP_OPTION_VALUE";
      value.Text = "Hodnota";
      value.Width = 250;
      //
      // ctxMenu
      //
      ctxMenu.Items.AddRange(new ToolStripItem[] { miAddSubnetMask, miAddRouter, miAddDnsServer, toolStripMenuItem1, miEditValue, miRemoveOption });
      ctxMenu.Name = "ctxMenu";
      ctxMenu.Size = new Size(185, 142);
      ctxMenu.Opening += new System.ComponentModel.CancelEventHandler(ctxMenu_Opening);
      //
      // miAddSubnetMask
      //
      miAddSubnetMask.Name = "miAddSubnetMask";
      miAddSubnetMask.Size = new Size(184, 22);
      miAddSubnetMask.Tag = "DHCP_OPTION_ADD_SUBNET_MASK";
      miAddSubnetMask.Text = "Přidat masku podsítě";
      miAddSubnetMask.Click += new System.EventHandler(miAddOption_Click);
      //
      // miAddRouter
      //
      miAddRouter.Name = "miAddRouter";
      miAddRouter.Size = new Size(184, 22);
      miAddRouter.Tag = "DHCP_OPTION_ADD_ROUTER";
      miAddRouter.Text = "Přidat výchozí bránu";
      miAddRouter.Click += new System.EventHandler(miAddOption_Click);
      //
      // miAddDnsServer
      //
      miAddDnsServer.Name = "miAddDnsServer";
      miAddDnsServer.Size = new Size(184, 22);
      miAddDnsServer.Tag = "DHCP_OPTION_ADD_DNS_SERVER";
      miAddDnsServer.Text = "Přidat server(y) DNS";
      miAddDnsServer.Click += new System.EventHandler(miAddOption_Click);
      //
      // toolStripMenuItem1
      //
      toolStripMenuItem1.Name = "toolStripMenuItem1";
      toolStripMenuItem1.Size = new Size(181, 6);
      //
      // miEditValue
      //
      miEditValue.Name = "miEditValue";
      miEditValue.Size = new Size(184, 22);
      miEditValue.Tag = "DHCP_OPTION_EDIT_VALUE";
      miEditValue.Text = "Změnit hodnotu";
      miEditValue.Click += new System.EventHandler(miEditValue_Click);
      //
      // miRemoveOption
      //
      miRemoveOption.Name = "miRemoveOption";
      miRemoveOption.Size = new Size(184, 22);
      miRemoveOption.Tag = "DHCP_OPTION_REMOVE";
      miRemoveOption.Text = "Odstranit parametr";
      miRemoveOption.Click += new System.EventHandler(miRemoveOption_Click);
      //
      // lbOptions
      //
      lbOptions.AutoSize = true;
      lbOptions.Location = new Point(3, 0);
      lbOptions.Name = "lbOptions";
      lbOptions.Size = new Size(94, 13);
      lbOptions.TabIndex = 1;
      lbOptions.Tag = "DHCP_OPTIONS";
      lbOptions.Text = "Vlastnosti podsítě:";
      //
      // NetDhcpOptions
      //
      AutoScaleDimensions = new SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      Controls.Add(lbOptions);
      Controls.Add(options);
      Name = "NetDhcpOptions";
      Size = new Size(409, 306);
      ctxMenu.ResumeLayout(false);
      ResumeLayout(false);
      PerformLayout();
    }
    
    /// <summary>
    /// Maps an option-type key to its add menu item; it is filled once in the constructor.
    /// </summary>
    Dictionary<string, ToolStripMenuItem> m_CtxMenuAddItems;
    AssignDhcpOptions m_ListView;

    private System.ComponentModel.IContainer components;
    private ListView options;
    private Label lbOptions;
    private ColumnHeader tag;
    private ColumnHeader value;
    private ContextMenuStrip ctxMenu;
    private ToolStripMenuItem miAddSubnetMask;
    private ToolStripMenuItem miAddRouter;
    private ToolStripMenuItem miAddDnsServer;
    private ToolStripSeparator toolStripMenuItem1;
    private ToolStripMenuItem miEditValue;
    private ToolStripMenuItem miRemoveOption;
  }
}
