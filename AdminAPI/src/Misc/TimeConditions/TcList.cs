/*
 * Lists time conditions in a list box and offers Add, Rename, Remove, Default and Update from its
 * context menu. Init registers the DB_TIME_CONDITIONS and CCT_USERS parameters and hands both to
 * an AssignConditionsListBox. Add, Rename, Remove, Default's item count and the menu's Opening
 * check all work through that list box. Default and Update both run the TCInsertDefault task
 * through DbXmlExecutor, and DefaultDone reports its result on the main form. Init must run before
 * the menu opens, since Opening reads m_ListBox.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CommonUtils;
using CommonUtils.DataGridViewTools;
using Wrapper;
using AdminAPI.CC.Common;
using Utils = AdminAPI.CC.Common.Utils;

namespace AdminAPI.Misc.TimeConditions
{
	[Description("Seznam časových podmínek.")]
	public class TcList : Wrapper.DbBasicView
	{
		/// <summary>
		/// Null until Init runs; every handler here except Update's click dereferences it.
		/// </summary>
		AssignConditionsListBox m_ListBox;

		private System.ComponentModel.IContainer components; // Required designer variable.
		private ExtendedListBox listBox;
		private ContextMenuStrip contextMenuStrip;
		private ToolStripMenuItem ctxMenuAdd;
		private ToolStripMenuItem ctxMenuRemove;
		private ToolStripMenuItem prejmenovatToolStripMenuItem;
        private ToolStripMenuItem defaultToolStripMenuItem;
        private ToolStripMenuItem aktualizovatToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;

		public TcList()
		{
			InitializeComponent();
		}

		#region Initialize control ---------------------------------------------------
		public override void Init()
		{
			base.Init();

			// Conditions load Id, Name, Owner_Type and Owner_Id. CCT_USERS rows with Id and Name
			// are passed to the list box as well.
			int par = AddNeededPar("DB_TIME_CONDITIONS", "", "Id,Name,Owner_Type,Owner_Id", "", "");
            int cctUsersPar = AddNeededPar("CCT_USERS", "", "Id,Name", "", "");
            m_ListBox = new AssignConditionsListBox(this, this.listBox, par, cctUsersPar, null);
			AddAssign(m_ListBox);
		}
		#endregion

		#region Event handling routines ----------------------------------------------
        private void renameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Uses the same Name column and TC_0 value that ctxMenuAdd_Click passes to Insert.
            m_ListBox.Rename("Name", "TC_0");
        }

		private void contextMenuStrip_Opening(object sender, CancelEventArgs e)
		{
            // Update is enabled only when conditions already exist.
            aktualizovatToolStripMenuItem.Enabled = m_ListBox.GetItemsCount() > 0;
		}

		private void ctxMenuAdd_Click(object sender, EventArgs e)
		{
            m_ListBox.Insert("Name", "", "TC_0");
		}

		private void ctxMenuRemove_Click(object sender, EventArgs e)
		{
			m_ListBox.Delete();
		}

        private void defaultToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int delCurrent = 0;
            // The question is asked only when conditions exist. An answer of -1 or 0 cancels, 1
            // passes true to TCInsertDefault, and any other answer passes false. An empty list
            // loads defaults without asking and passes false.
            if (m_ListBox.GetItemsCount() > 0)
            {
                delCurrent = Utils.DeleteCurrentDialog();
                if (delCurrent == -1 || delCurrent == 0)
                    return;
            }
            DbXmlExecutor.Execute("TCInsertDefault", new DbXmlTaskDone(DefaultDone), new object[] { delCurrent == 1 });
        }

        /// <summary>
        /// Shared completion callback for Default and Update; the task argument is not read.
        /// </summary>
        private void DefaultDone(DbXmlTask task)
        {
            Utils.ShowDefaultResult(AdminMainForm.m_MainForm);
        }

        private void aktualizovatToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Runs the same task as Default, always passing false and without asking.
            DbXmlExecutor.Execute("TCInsertDefault", new DbXmlTaskDone(DefaultDone), new object[] { false });
        }
		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// On a disposing call, the designer container frees the list box and context menu
			// strip that were created with it; base.Dispose runs either way.
			if (disposing)
			{
				if(components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the controls and wires Opening and each Click handler; only Add and Remove get
		/// shortcut keys, Insert and Delete.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.listBox = new CommonUtils.ExtendedListBox(this.components);
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ctxMenuAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.prejmenovatToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxMenuRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.defaultToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aktualizovatToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // listBox
            // 
            this.listBox.ContextMenuStrip = this.contextMenuStrip;
            this.listBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox.FormattingEnabled = true;
            this.listBox.IntegralHeight = false;
            this.listBox.Location = new System.Drawing.Point(0, 0);
            this.listBox.Name = "listBox";
            this.listBox.Size = new System.Drawing.Size(158, 330);
            this.listBox.TabIndex = 0;
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ctxMenuAdd,
            this.prejmenovatToolStripMenuItem,
            this.ctxMenuRemove,
            this.toolStripSeparator2,
            this.defaultToolStripMenuItem,
            this.aktualizovatToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(153, 142);
            this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_Opening);
            // 
            // ctxMenuAdd
            // 
            this.ctxMenuAdd.Name = "ctxMenuAdd";
            this.ctxMenuAdd.ShortcutKeys = System.Windows.Forms.Keys.Insert;
            this.ctxMenuAdd.Size = new System.Drawing.Size(152, 22);
            this.ctxMenuAdd.Tag = "COMMON_ADD";
            this.ctxMenuAdd.Text = "Přidat";
            this.ctxMenuAdd.Click += new System.EventHandler(this.ctxMenuAdd_Click);
            // 
            // prejmenovatToolStripMenuItem
            // 
            this.prejmenovatToolStripMenuItem.Name = "prejmenovatToolStripMenuItem";
            this.prejmenovatToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.prejmenovatToolStripMenuItem.Tag = "COMMON_RENAME";
            this.prejmenovatToolStripMenuItem.Text = "Prejmenovat";
            this.prejmenovatToolStripMenuItem.Click += new System.EventHandler(this.renameToolStripMenuItem_Click);
            // 
            // ctxMenuRemove
            // 
            this.ctxMenuRemove.Name = "ctxMenuRemove";
            this.ctxMenuRemove.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.ctxMenuRemove.Size = new System.Drawing.Size(152, 22);
            this.ctxMenuRemove.Tag = "COMMON_REMOVE";
            this.ctxMenuRemove.Text = "Odebrat";
            this.ctxMenuRemove.Click += new System.EventHandler(this.ctxMenuRemove_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(149, 6);
            // 
            // defaultToolStripMenuItem
            // 
            this.defaultToolStripMenuItem.Name = "defaultToolStripMenuItem";
            this.defaultToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.defaultToolStripMenuItem.Tag = "COMMON_CAPTION_DEFAULT";
            this.defaultToolStripMenuItem.Text = "Default";
            this.defaultToolStripMenuItem.Click += new System.EventHandler(this.defaultToolStripMenuItem_Click);
            // 
            // aktualizovatToolStripMenuItem
            // 
            this.aktualizovatToolStripMenuItem.Name = "aktualizovatToolStripMenuItem";
            this.aktualizovatToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.aktualizovatToolStripMenuItem.Tag = "COMMON_UPDATE";
            this.aktualizovatToolStripMenuItem.Text = "Aktualizovat";
            this.aktualizovatToolStripMenuItem.Click += new System.EventHandler(this.aktualizovatToolStripMenuItem_Click);
            // 
            // TcList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listBox);
            this.Name = "TcList";
            this.Size = new System.Drawing.Size(158, 330);
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		#endregion
	}
}
