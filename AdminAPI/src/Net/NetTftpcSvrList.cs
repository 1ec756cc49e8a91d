/*
 * Lists TFTP servers from the TFTP_SERVERS table in a list box and lets the user add, remove and
 * rename them from a context menu. Init registers the table parameter and the list assignment. The
 * menu handlers then act through that assignment, so they depend on Init having run.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Wrapper;
using CommonUtils;
using AdminAPI.CC.Common;
using AdminAPI.Common;

namespace AdminAPI.Net
{
  /////////////////////////////////////////////////////////////////////////////
  [Description("Seznam TFT serverů.")]
  public class NetTftpcSvrList : DbBasicView
  {
    #region m_ListBox

    private DbAssignListBox m_ListBox;			    // Seznam TFTP serverů

    #endregion

    /// <summary>
    /// Kept as a field because the remove handler passes it to the delete confirmation dialog.
    /// </summary>
    private int par;
    private IContainer components;
    private ExtendedListBox lbDs;
    private ContextMenuStrip ctxMenu;
    private ToolStripMenuItem miSvrAdd;
    private ToolStripMenuItem miSvrRemove;
    private ToolStripMenuItem miSvrRename;

    /////////////////////////////////////////////////////////////////////////////
    public NetTftpcSvrList()
    {
      InitializeComponent();
    }

    /////////////////////////////////////////////////////////////////////////////
    public override void Init()
    {
      par = AddNeededPar("TFTP_SERVERS", "", "Id,Name", "", "Name");

      m_ListBox = new DbAssignListBox(this, this.lbDs, null);
      this.m_ListBox.AddProvidedPars("ServerId");
      this.m_ListBox.AddParFiller(par, null, "Name", "Id");

      AddAssign(m_ListBox);
    }

    private void ctxMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // Remove and rename are enabled only while an item is selected; add stays available at all
      // times.
      this.miSvrRemove.Enabled = this.miSvrRename.Enabled = (this.lbDs.SelectedItem != null);
    }
    private void miSvrAdd_Click(object sender, EventArgs e)
    {
      this.m_ListBox.Insert("Name", "", "TFTP_SERVER");
    }
    private void miSvrRemove_Click(object sender, EventArgs e)
    {
      // If the user declines the confirmation, the handler returns without deleting anything.
      if (!AdminAPI.CC.Common.Utils.ConfirmDeleteDialog(this, par))
        return;
      this.m_ListBox.Delete(null);
    }
    private void miSvrRename_Click(object sender, EventArgs e)
    {
      this.m_ListBox.Rename("Name", "TFTP_SERVER");
    }
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.lbDs = new CommonUtils.ExtendedListBox(this.components);
      this.ctxMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.miSvrAdd = new System.Windows.Forms.ToolStripMenuItem();
      this.miSvrRemove = new System.Windows.Forms.ToolStripMenuItem();
      this.miSvrRename = new System.Windows.Forms.ToolStripMenuItem();
      this.ctxMenu.SuspendLayout();
      this.SuspendLayout();
      // 
      // lbDs
      // 
      this.lbDs.ContextMenuStrip = this.ctxMenu;
      this.lbDs.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lbDs.FormattingEnabled = true;
      this.lbDs.Location = new System.Drawing.Point(0, 0);
      this.lbDs.Name = "lbDs";
      this.lbDs.Size = new System.Drawing.Size(206, 454);
      this.lbDs.TabIndex = 0;
      // 
      // ctxMenu
      // 
      this.ctxMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miSvrAdd,
            this.miSvrRemove,
            this.miSvrRename});
      this.ctxMenu.Name = "ctxMenu";
      this.ctxMenu.Size = new System.Drawing.Size(166, 92);
      this.ctxMenu.Opening += new System.ComponentModel.CancelEventHandler(this.ctxMenu_Opening);
      // 
      // miSvrAdd
      // 
      this.miSvrAdd.Name = "miSvrAdd";
      this.miSvrAdd.ShortcutKeys = System.Windows.Forms.Keys.Insert;
      this.miSvrAdd.Size = new System.Drawing.Size(165, 22);
      this.miSvrAdd.Tag = "LDAP_SVR_ADD";
      this.miSvrAdd.Text = "Založit server";
      this.miSvrAdd.Click += new System.EventHandler(this.miSvrAdd_Click);
      // 
      // miSvrRemove
      // 
      this.miSvrRemove.Name = "miSvrRemove";
      this.miSvrRemove.ShortcutKeys = System.Windows.Forms.Keys.Delete;
      this.miSvrRemove.Size = new System.Drawing.Size(165, 22);
      this.miSvrRemove.Tag = "LDAP_SVR_REMOVE";
      this.miSvrRemove.Text = "Zrušit server";
      this.miSvrRemove.Click += new System.EventHandler(this.miSvrRemove_Click);
      // 
      // miSvrRename
      // 
      this.miSvrRename.Name = "miSvrRename";
      this.miSvrRename.Size = new System.Drawing.Size(165, 22);
      this.miSvrRename.Tag = "LDAP_SVR_RENAME";
      this.miSvrRename.Text = "Přejmenovat";
      this.miSvrRename.Click += new System.EventHandler(this.miSvrRename_Click);
      // 
      // NetTftpcSvrList
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.lbDs);
      this.Name = "NetTftpcSvrList";
      this.Size = new System.Drawing.Size(206, 454);
      this.ctxMenu.ResumeLayout(false);
      this.ResumeLayout(false);

    }
  }
}
