/*
 * A user control listing the intervals of the time condition chosen in a parent view. Init takes
 * CondId from the parent, requests the DB_TIME_INTERVALS rows filtered by it, and hands binding
 * and selection to AssignTimeConditionListBox. The context menu adds an interval with default
 * ranges or removes the selected one, and hovering shows an item's text as a tooltip. The insert
 * runs with InsertDone as its callback, which selects the inserted row.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CommonUtils;
using CommonUtils.DataGridViewTools;
using Wrapper;

namespace AdminAPI.Misc.TimeConditions
{
	[Description("Seznam časových intervalů vybrané časové podmínky.")]
	public class TcIntervals : Wrapper.DbBasicView
	{
		/// <summary>
		/// Created in Init; the menu handlers and InsertDone dereference it, so they need Init to
		/// have run.
		/// </summary>
		AssignTimeConditionListBox m_ListBox;

		private System.ComponentModel.IContainer components; // Required designer variable.
		private CommonUtils.ExtendedListBox listBox;
		private ContextMenuStrip contextMenuStrip;
		private ToolStripMenuItem ctxMenuAdd;
		private ToolStripMenuItem ctxMenuRemove;
		private ToolTip toolTip1;

		public TcIntervals()
		{
			InitializeComponent();
		}

		#region Initialize control ---------------------------------------------------
		override public void Init()
		{
			base.Init();

			// The condition comes from the parent; this view provides CondId too (for TcCond), so it
			// keeps the parent's value rather than reading its own.
			AddProvidedParFromParent("CondId");
			// The returned handle identifies the intervals parameter for the assign object.
			int par = AddNeededPar("DB_TIME_INTERVALS", "Par(CondId)", "");

			m_ListBox = new AssignTimeConditionListBox(this, this.listBox, par);
			AddAssign(m_ListBox);
		}
		#endregion

		#region Event handling routines ----------------------------------------------
		private void contextMenuStrip_Opening(object sender, CancelEventArgs e)
		{
			ctxMenuRemove.Enabled = this.listBox.SelectedIndex >= 0;
			// Add is enabled only when the condition parameter is present and above -1.
			ctxMenuAdd.Enabled = Accessor.FormatParam("Par(CondId)") != null && decimal.Parse(Accessor.FormatParam("Par(CondId)")) > -1;
		}

		private void ctxMenuAdd_Click(object sender, EventArgs e)
		{
            Accessor.Begin(new WrapperVoidDel(InsertDone));
            // New intervals are seeded with days 1-31 and months 1-12.
            Accessor.Insert("DB_TIME_INTERVALS", "Par(CondId)",
				new DbColFill("Time_Range_DayFrom", 1m),
				new DbColFill("Time_Range_DayTo", 31m),
				new DbColFill("Time_Range_MonthFrom", 1m),
				new DbColFill("Time_Range_MonthTo", 12m)
            );
            Accessor.End();
		}

		private void ctxMenuRemove_Click(object sender, EventArgs e)
		{
			m_ListBox.Delete();
		}

		void InsertDone()
		{
			// Selects the inserted row by its Id; if no list item has that Id, the selection is
			// cleared.
			m_ListBox.SelectRow(Accessor.m_LastInserted);
		}

		private void listBox_MouseMove(object sender, MouseEventArgs e)
		{
            int index = this.listBox.IndexFromPoint(e.Location);
			// IndexFromPoint can return a value that matches no item, so the index is
			// range-checked before the item is read.
			if (index > -1 && index < this.listBox.Items.Count)
            {
                this.toolTip1.SetToolTip(this.listBox, this.listBox.Items[index].ToString());
            }
		}
		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.listBox = new CommonUtils.ExtendedListBox(this.components);
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ctxMenuAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxMenuRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // listBox
            // 
            this.listBox.BackColor = System.Drawing.SystemColors.Window;
            this.listBox.ContextMenuStrip = this.contextMenuStrip;
            this.listBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox.FormattingEnabled = true;
            this.listBox.IntegralHeight = false;
            this.listBox.Location = new System.Drawing.Point(0, 0);
            this.listBox.Name = "listBox";
            this.listBox.Size = new System.Drawing.Size(346, 330);
            this.listBox.TabIndex = 0;
            this.listBox.Tag = "COMMON_EXPORT";
            this.listBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listBox_MouseMove);
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ctxMenuAdd,
            this.ctxMenuRemove});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(153, 70);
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
            // ctxMenuRemove
            // 
            this.ctxMenuRemove.Name = "ctxMenuRemove";
            this.ctxMenuRemove.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.ctxMenuRemove.Size = new System.Drawing.Size(152, 22);
            this.ctxMenuRemove.Tag = "COMMON_REMOVE";
            this.ctxMenuRemove.Text = "Odebrat";
            this.ctxMenuRemove.Click += new System.EventHandler(this.ctxMenuRemove_Click);
            // 
            // TcIntervals
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listBox);
            this.Name = "TcIntervals";
            this.Size = new System.Drawing.Size(346, 330);
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		#endregion
    }
}
