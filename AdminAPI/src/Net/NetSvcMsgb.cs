/*
 * Lists channels from the NetSvcMsgbPar parameter in a grid with Port, Auth and timeout columns. A
 * context menu adds or removes channels by running named XML commands. AssignTimeout keeps each
 * row's PollTout in step with its Timed flag.
 */
using AdminAPI.Net.Msgb;
using CommonUtils;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Wrapper;

namespace AdminAPI.Net
{
	[Description("Nastavení message-brdižů.")]
	public class NetSvcMsgb : DbBasicView
	{
		private IContainer components;
		private FastDataGrid fastDataGrid;
		private ContextMenuStrip contextMenuStrip;
		private ToolStripMenuItem ctxMenuAdd;
		private ToolStripMenuItem ctxMenuRemove;

		public NetSvcMsgb()
		{
			this.InitializeComponent();
		}

		public override void Init()
		{
			// This parameter index is shared by the grid binding and AssignTimeout, so both act on
			// the same rows.
			int par = base.AddNeededPar(new NetSvcMsgbPar(this));
			DbAssignFastDataGrid item = base.Assign(this.fastDataGrid, null, par);
			FastDataGridItem fastDataGridItem = new FastDataGridItem();
			fastDataGridItem.HeaderText = "MSGB_PORT";
			fastDataGridItem.ColumnName = "Port";
			fastDataGridItem.Alignment = FastDataGridAlignment.Center;
			item.m_Grid.Items.Insert(0, fastDataGridItem);
			fastDataGridItem = new FastDataGridCheck();
			fastDataGridItem.HeaderText = "MSGB_AUTH";
			fastDataGridItem.ColumnName = "Auth";
			fastDataGridItem.Width = 120;
			fastDataGridItem.Alignment = FastDataGridAlignment.Center;
			item.m_Grid.Items.Insert(1, fastDataGridItem);
			// The Timeout helper adds its columns from position 2, after Port and Auth.
			Timeout timeout = new Timeout(item);
			timeout.AddToFastDataGrid(2);
			base.AddAssign(new AssignTimeout(this, par));
		}

		private void contextMenuStrip_Opening(object sender, CancelEventArgs e)
		{
			// Remove is offered only when a row is selected.
			this.ctxMenuRemove.Enabled = (this.fastDataGrid.SelectedRow >= 0);
		}

		private void OnInsertDone()
		{
			// Sets the last inserted row's Port one above the highest port in the grid. With no
			// rows, or all ports 0, the base is 6991, so the first channel gets 6992; ports 7000
			// and 7005 give 7006.
			int num = 0;
			for (int i = 0; i < this.fastDataGrid.DataView.Count; i++)
			{
				num = Math.Max(num, (int)((decimal)this.fastDataGrid.DataView[i]["Port"]));
			}
			if (num == 0)
			{
				num = 6991;
			}
			base.Accessor.m_LastInserted["Port"] = num + 1;
		}

		private void ctxMenuAdd_Click(object sender, EventArgs e)
		{
			DbXmlExecutor.Execute("NewMsgbtChan", null);
		}

		private void ctxMenuRemove_Click(object sender, EventArgs e)
		{
			DataRow selectedRow = this.fastDataGrid.GetSelectedRow();
			if (selectedRow != null)
			{
				// The selected row's Id tells the remove command which channel to drop.
				DbXmlExecutor.Execute("RemoveMsgbtChan", null, (decimal)selectedRow["Id"]);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			this.fastDataGrid = new FastDataGrid();
			this.contextMenuStrip = new ContextMenuStrip(this.components);
			this.ctxMenuAdd = new ToolStripMenuItem();
			this.ctxMenuRemove = new ToolStripMenuItem();
			this.contextMenuStrip.SuspendLayout();
			base.SuspendLayout();
			this.fastDataGrid.BackColor = SystemColors.Window;
			this.fastDataGrid.BorderStyle = BorderStyle.FixedSingle;
			this.fastDataGrid.ContextMenuStrip = this.contextMenuStrip;
			this.fastDataGrid.DataView = null;
			this.fastDataGrid.Dock = DockStyle.Fill;
			this.fastDataGrid.ImeMode = ImeMode.NoControl;
			this.fastDataGrid.Location = new System.Drawing.Point(0, 0);
			this.fastDataGrid.Name = "fastDataGrid";
			this.fastDataGrid.Size = new System.Drawing.Size(604, 474);
			this.fastDataGrid.TabIndex = 0;
			this.contextMenuStrip.Items.AddRange(new ToolStripItem[]
			{
				this.ctxMenuAdd,
				this.ctxMenuRemove
			});
			this.contextMenuStrip.Name = "contextMenuStrip";
			this.contextMenuStrip.Size = new System.Drawing.Size(153, 70);
			this.contextMenuStrip.Opening += new CancelEventHandler(this.contextMenuStrip_Opening);
			this.ctxMenuAdd.Name = "ctxMenuAdd";
			this.ctxMenuAdd.Size = new System.Drawing.Size(152, 22);
			this.ctxMenuAdd.Tag = "COMMON_ADD";
			this.ctxMenuAdd.Text = "Přidat";
			this.ctxMenuAdd.Click += new EventHandler(this.ctxMenuAdd_Click);
			this.ctxMenuRemove.Name = "ctxMenuRemove";
			this.ctxMenuRemove.Size = new System.Drawing.Size(152, 22);
			this.ctxMenuRemove.Tag = "COMMON_REMOVE";
			this.ctxMenuRemove.Text = "Odebrat";
			this.ctxMenuRemove.Click += new EventHandler(this.ctxMenuRemove_Click);
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(this.fastDataGrid);
			base.Name = "NetSvcMsgb";
			this.contextMenuStrip.ResumeLayout(false);
			base.ResumeLayout(false);
		}
	}
}
