/*
 * Edits the rows of SST_STATUS_CONTROL_PARAMS in a FastDataGrid, one row per status. Init
 * registers that table and SW_PROGRESS, creates the grid assign m_Grid, then appends six columns
 * in display order: State, Name, pText, pCpn, ToneSet and Color. The State, ToneSet and Color
 * columns are combo boxes built on m_Grid. The context menu acts on the same data. Add inserts
 * through m_Grid, Remove deletes the selected row through Accessor, and Remove all asks for
 * confirmation first, then clears the table through CCDeleteDb.
 */
using System;
using System.Collections.Generic;

using Wrapper;
using CommonUtils;

namespace AdminAPI.Global.StatusCtrlParams
{
	/// <summary>
	/// Settings panel that edits the status definitions in SST_STATUS_CONTROL_PARAMS as a grid, one
	/// row per status, with a context menu to add, remove or remove all rows.
	/// </summary>
	public class StatusCtrlParams : DbBasicView
	{
		/// <summary>
		/// Handle for SST_STATUS_CONTROL_PARAMS, the table the grid edits and Remove all clears.
		/// </summary>
		private int m_SCtrlParams;
		/// <summary>
		/// Handle for SW_PROGRESS, used only as the source of the tone choices.
		/// </summary>
		private int m_Progresses;

		/// <summary>
		/// Shared by the combo columns and the add command.
		/// </summary>
		DbAssignFastDataGrid m_Grid;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox groupBox1;
		private FastDataGrid fastDataGrid1;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.ToolStripMenuItem addToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem removeToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem removeAllToolStripMenuItem;

		public StatusCtrlParams()
		{
			InitializeComponent();
		}
		
		public override void Init()
		{
			m_SCtrlParams = AddNeededPar("SST_STATUS_CONTROL_PARAMS", "", "");
			// The tone column reads this table, showing each row's Name and storing its Id.
			m_Progresses = AddNeededPar("SW_PROGRESS", "", "Name", "", "Name");

			// The grid assignment must exist before the combo columns below, because each
			// DbFastDataGridComboBox is built around m_Grid.
			m_Grid = Assign(fastDataGrid1, null, m_SCtrlParams);

			// The state column lists the SCTRL_STATE enum values, labelled with the
			// STATUS_CONTROL_STATE_ resource keys.
			DbFastDataGridComboBox stateColItem = new DbFastDataGridComboBox(m_Grid);
			stateColItem.AddConstFillersFromEnum("SCTRL_STATE", true, "STATUS_CONTROL_STATE_");
			stateColItem.HeaderText = "STATUS_CONTROL_PARAM_STATE";
			stateColItem.ColumnName = "State";
			stateColItem.Width = 100;
			fastDataGrid1.Items.Add(stateColItem);

			// Plain text columns. Each binds to the table column given in ColumnName, and
			// HeaderText holds a resource key rather than a caption.
			FastDataGridItem nameColItem = new FastDataGridItem();
			nameColItem.ColumnName = "Name";
			nameColItem.HeaderText = "STATUS_CONTROL_PARAM_NAME";
			nameColItem.Width = 100;
			fastDataGrid1.Items.Add(nameColItem);

			FastDataGridItem textColItem = new FastDataGridItem();
			textColItem.ColumnName = "pText";
			textColItem.HeaderText = "STATUS_CONTROL_PARAM_TEXT";
			textColItem.Width = 100;
			fastDataGrid1.Items.Add(textColItem);

			FastDataGridItem cpnColItem = new FastDataGridItem();
			cpnColItem.ColumnName = "pCpn";
			cpnColItem.HeaderText = "STATUS_CONTROL_PARAM_CPN";
			cpnColItem.Width = 100;
			fastDataGrid1.Items.Add(cpnColItem);

			DbFastDataGridComboBox toneColItem = new DbFastDataGridComboBox(m_Grid);
			// The -1 entry is added before the progress rows so that a status can have no tone.
			toneColItem.AddConstFiller(decimal.MinusOne, "COMMON_NONE", true);
			toneColItem.AddParFiller(m_Progresses, "Name", "Id");
			toneColItem.HeaderText = "STATUS_CONTROL_PARAM_TONE";
			toneColItem.ColumnName = "ToneSet";
			toneColItem.Width = 150;
			fastDataGrid1.Items.Add(toneColItem);

			DbFastDataGridComboBox colorColItem = new DbFastDataGridComboBox(m_Grid);
			// The empty entry comes first so that a row can have no colour. Every other entry
			// stores a lowercase colour name.
			colorColItem.AddConstFiller("", "", false);
			// The stored value is the lowercase name in the first argument, and the resource key
			// in the second labels it.
			colorColItem.AddConstFiller("green", "STATUS_CONTROL_PARAM_COLOR_GREEN", true);
			colorColItem.AddConstFiller("yellow", "STATUS_CONTROL_PARAM_COLOR_YELLOW", true);
			colorColItem.AddConstFiller("blue", "STATUS_CONTROL_PARAM_COLOR_BLUE", true);
			colorColItem.AddConstFiller("red", "STATUS_CONTROL_PARAM_COLOR_RED", true);
			colorColItem.AddConstFiller("white", "STATUS_CONTROL_PARAM_COLOR_WHITE", true);
			colorColItem.AddConstFiller("black", "STATUS_CONTROL_PARAM_COLOR_BLACK", true);
			colorColItem.AddConstFiller("aqua", "STATUS_CONTROL_PARAM_COLOR_AQUA", true);
			colorColItem.AddConstFiller("fuchsia", "STATUS_CONTROL_PARAM_COLOR_FUCHSIA", true);
			colorColItem.AddConstFiller("gray", "STATUS_CONTROL_PARAM_COLOR_GRAY", true);
			colorColItem.AddConstFiller("lime", "STATUS_CONTROL_PARAM_COLOR_LIME", true);
			colorColItem.AddConstFiller("maroon", "STATUS_CONTROL_PARAM_COLOR_MAROON", true);
			colorColItem.AddConstFiller("navy", "STATUS_CONTROL_PARAM_COLOR_NAVY", true);
			colorColItem.AddConstFiller("olive", "STATUS_CONTROL_PARAM_COLOR_OLIVE", true);
			colorColItem.AddConstFiller("purple", "STATUS_CONTROL_PARAM_COLOR_PURPLE", true);
			colorColItem.AddConstFiller("silver", "STATUS_CONTROL_PARAM_COLOR_SILVER", true);
			colorColItem.AddConstFiller("teal", "STATUS_CONTROL_PARAM_COLOR_TEAL", true);
			colorColItem.HeaderText = "STATUS_CONTROL_PARAM_COLOR";
			colorColItem.ColumnName = "Color";
			colorColItem.Width = 100;
			fastDataGrid1.Items.Add(colorColItem);
		}

		/// <summary>
		/// Adds the row through m_Grid, the same assign object that the combo columns are built on.
		/// </summary>
		private void addToolStripMenuItem_Click(object sender, EventArgs e)
		{
			m_Grid.InsertRow("");
		}

		/// <summary>
		/// Removes only the one selected row. The table is left as it is for the other rows.
		/// </summary>
		private void removeToolStripMenuItem_Click(object sender, EventArgs e)
		{
			System.Data.DataRow row = fastDataGrid1.GetSelectedRow();
			// With no row selected, the command does nothing.
			if(row == null) return;
			
			// The single-row delete goes through Accessor, bracketed by Begin and End.
			Accessor.Begin(null);
			Accessor.Delete(row);
			Accessor.End();
		}

		/// <summary>
		/// Clears every row of SST_STATUS_CONTROL_PARAMS. Unlike the single remove, this asks the
		/// user to confirm first.
		/// </summary>
		private void removeAllToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// If the user declines the confirmation, the table is left unchanged.
			if (!CC.Common.Utils.ConfirmDeleteDialog(this, m_SCtrlParams))
				return;

			// CCDeleteDb is created around this panel's Accessor, so the removal goes through the
			// same accessor that the single-row delete uses.
			CC.Delete.CCDeleteDb accessor = new AdminAPI.CC.Delete.CCDeleteDb(Accessor);
			accessor.RemoveAll(this, m_SCtrlParams, "", "");
		}

		/// <summary>
		/// components owns the context menu, so disposing the panel also disposes the menu.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates the controls and attaches the context menu to fastDataGrid1, so the three
		/// commands appear on the grid itself. The menu is created with components as its
		/// container.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			groupBox1 = new System.Windows.Forms.GroupBox();
			fastDataGrid1 = new FastDataGrid();
			contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(components);
			addToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			removeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			removeAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			groupBox1.SuspendLayout();
			contextMenuStrip1.SuspendLayout();
			SuspendLayout();
			// 
			// groupBox1
			// 
			groupBox1.Controls.Add(fastDataGrid1);
			groupBox1.Location = new System.Drawing.Point(9, 19);
			groupBox1.Name = "groupBox1";
			groupBox1.Size = new System.Drawing.Size(752, 409);
			groupBox1.TabIndex = 46;
			groupBox1.TabStop = false;
			groupBox1.Tag = "STATUS_CONTROL_PARAM_CAPTION";
			groupBox1.Text = "Definice stavů";
			// 
			// fastDataGrid1
			// 
			fastDataGrid1.AutoScroll = true;
			fastDataGrid1.BackColor = System.Drawing.SystemColors.Window;
			fastDataGrid1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			fastDataGrid1.ContextMenuStrip = contextMenuStrip1;
			fastDataGrid1.DataView = null;
			fastDataGrid1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			fastDataGrid1.Location = new System.Drawing.Point(6, 19);
			fastDataGrid1.Name = "fastDataGrid1";
			fastDataGrid1.SectionsVisible = false;
			fastDataGrid1.SelectedColumn = -1;
			fastDataGrid1.SelectedRow = -1;
			fastDataGrid1.Size = new System.Drawing.Size(740, 384);
			fastDataGrid1.TabIndex = 0;
			// 
			// contextMenuStrip1
			// 
			contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				addToolStripMenuItem,
				removeToolStripMenuItem,
				removeAllToolStripMenuItem});
			contextMenuStrip1.Name = "contextMenuStrip1";
			contextMenuStrip1.Size = new System.Drawing.Size(146, 70);
			contextMenuStrip1.Tag = "COMMON_REMOVE_ALL";
			// 
			// addToolStripMenuItem
			// 
			addToolStripMenuItem.Name = "addToolStripMenuItem";
			addToolStripMenuItem.Size = new System.Drawing.Size(145, 22);
			addToolStripMenuItem.Tag = "COMMON_ADD";
			addToolStripMenuItem.Text = "Přidat";
			addToolStripMenuItem.Click += new System.EventHandler(addToolStripMenuItem_Click);
			// 
			// removeToolStripMenuItem
			// 
			removeToolStripMenuItem.Name = "removeToolStripMenuItem";
			removeToolStripMenuItem.Size = new System.Drawing.Size(145, 22);
			removeToolStripMenuItem.Tag = "COMMON_REMOVE";
			removeToolStripMenuItem.Text = "Odebrat";
			removeToolStripMenuItem.Click += new System.EventHandler(removeToolStripMenuItem_Click);
			// 
			// removeAllToolStripMenuItem
			// 
			removeAllToolStripMenuItem.Name = "removeAllToolStripMenuItem";
			removeAllToolStripMenuItem.Size = new System.Drawing.Size(145, 22);
			removeAllToolStripMenuItem.Tag = "COMMON_DELETE_ALL";
			removeAllToolStripMenuItem.Text = "Odebrat vše";
			removeAllToolStripMenuItem.Click += new System.EventHandler(removeAllToolStripMenuItem_Click);
			// 
			// StatusCtrlParams
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(groupBox1);
			Name = "StatusCtrlParams";
			Size = new System.Drawing.Size(777, 486);
			groupBox1.ResumeLayout(false);
			contextMenuStrip1.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
