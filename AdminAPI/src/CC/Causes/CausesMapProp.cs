/*
 * Provides a WinForms editor view, built on DbBasicView, for one cause map record and the item
 * rows that belong to it. Init registers the map, item and cause data handles, binds the header
 * controls to the map, and rebuilds the grid columns, dropping the Q.850 and GSM columns when
 * SwPbx.IsSw() is true. The context menu adds a row with the next I_Priority, removes the selected
 * row, or removes every item after confirmation. The arrow buttons reorder rows by swapping
 * I_Priority with a neighbour. Every grid handler uses m_Grid, which is set only in Init.
 */
namespace AdminAPI.CC.Causes
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;
    using Wrapper;
    using CommonUtils;

    /// <summary>
    /// Edits one cause map and its ordered item rows. Row order comes from the I_Priority values,
    /// not from grid positions.
    /// </summary>
    public class CausesMapProp : DbBasicView
    {
        /// <summary>
        /// Handle from AddNeededPar for the CPT_CAUSE_MAP data; the name labels and the stack-mask
        /// checkbox are bound through it.
        /// </summary>
        private int m_CauseMaps;
        /// <summary>
        /// Handle for the current map's CPT_CAUSE_MAP_ITEM rows sorted by I_Priority; the add,
        /// remove-all and confirm calls all take it.
        /// </summary>
        private int m_CauseMapItems;
        /// <summary>
        /// Handle from DbFastDataGridCause.AddParams, given to the cause column built in Init.
        /// </summary>
        private int m_CausesPar;
        /// <summary>
        /// Grid binding returned by Assign in Init; its inner m_Grid supplies selected indices and
        /// rows. It is null before Init, which the arrow handlers check.
        /// </summary>
        private DbAssignFastDataGrid m_Grid;
        private IContainer components;
        private Label label1;
        private Label label2;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel1;
        private FastDataGrid fastDataGrid1;
        private Button button2;
        private Button button1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem addToolStripMenuItem;
        private ToolStripMenuItem removeToolStripMenuItem;
        private ToolStripMenuItem removeAllToolStripMenuItem;
        private CheckBox checkBox1;
        private Label label3;
        private Panel panel2;

        public CausesMapProp()
        {
            this.InitializeComponent();
        }

        private void addToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A null view means there is no item data, and nothing is inserted.
            DataView neededPar = this.m_Grid.GetNeededPar(this.m_CauseMapItems);
            if (neededPar != null)
            {
                // The new row goes after the last one, because the view is sorted by I_Priority. A
                // last value of 4 gives 5. An empty list, or a last value that is not a decimal,
                // gives 0.
                decimal priority = 0M;
                if (neededPar.Count > 0)
                {
                    object lastPriority = neededPar[neededPar.Count - 1].Row["I_Priority"];
                    if ((lastPriority != null) && (lastPriority is decimal))
                    {
                        priority = (decimal)lastPriority;
                        priority += 1M;
                    }
                }
                // InsertRowDone is passed to Begin as the callback for this insert.
                base.Accessor.Begin(new Wrapper.WrapperVoidDel(this.m_Grid.InsertRowDone));
                // The new row belongs to the current map and starts with the NORMAL_CALL_CLEARING
                // cause.
                base.Accessor.Insert(neededPar.Table.TableName, "", new DbColFill[] { 
                    new DbColFill("CauseMapId", base.Accessor.FormatParam("Par(CauseMapId)")), new DbColFill("I_Priority", priority), new DbColFill("I_CpCause", "NORMAL_CALL_CLEARING")
                 });
                // The insert is queued between Begin and End, so End must follow every Begin for
                // the insert to finish.
                base.Accessor.End();
            }
        }

        private void removeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.m_Grid.RemoveSelectedRow();
        }

        private void removeAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Nothing is deleted unless the dialog is confirmed. Only item rows with the current
            // CauseMapId are removed.
            if (AdminAPI.CC.Common.Utils.ConfirmDeleteDialog(this, this.m_CauseMapItems))
            {
                AdminAPI.CC.Delete.CCDeleteDb deleteDb = new AdminAPI.CC.Delete.CCDeleteDb(base.Accessor);
                deleteDb.RemoveAll(this, this.m_CauseMapItems, "CauseMapId", "Par(CauseMapId)");
            }
        }

        /// <summary>
        /// Moves the selected row up by swapping its I_Priority with the row above. The row at
        /// index 0 stays put. The selection then follows the moved row.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (this.m_Grid != null)
            {
                int selectedRowIndex = this.m_Grid.m_Grid.GetSelectedRowIndex();
                // Also skips the swap when nothing is above; the selected row is fetched only
                // after this index test.
                if (selectedRowIndex != 0)
                {
                    DataRow selectedRow = this.m_Grid.m_Grid.GetSelectedRow();
                    if (selectedRow != null)
                    {
                        DataRow rowAbove = this.m_Grid.m_Grid.GetRow(selectedRowIndex - 1);
                        if (rowAbove != null)
                        {
                            // Only the two values are swapped. Priorities 3 above and 4 selected
                            // become 4 and 3, so in the I_Priority-sorted view the selected row
                            // now sits one place higher.
                            decimal abovePriority = (decimal)rowAbove["I_Priority"];
                            rowAbove["I_Priority"] = selectedRow["I_Priority"];
                            selectedRow["I_Priority"] = abovePriority;
                            // Both edits are ended before the selection moves, so selectedRowIndex
                            // - 1 points at the moved row.
                            selectedRow.EndEdit();
                            rowAbove.EndEdit();
                            this.m_Grid.m_Grid.SetSelectedRow(selectedRowIndex - 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of the up button: the row at the last index is not moved.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            if (this.m_Grid != null)
            {
                int selectedRowIndex = this.m_Grid.m_Grid.GetSelectedRowIndex();
                // With five rows the last index is 4, so selecting row 4 does nothing. Any other
                // row swaps with index + 1.
                if (selectedRowIndex != (this.m_Grid.m_Grid.GetRowsCount() - 1))
                {
                    DataRow selectedRow = this.m_Grid.m_Grid.GetSelectedRow();
                    if (selectedRow != null)
                    {
                        DataRow rowBelow = this.m_Grid.m_Grid.GetRow(selectedRowIndex + 1);
                        if (rowBelow != null)
                        {
                            decimal belowPriority = (decimal)rowBelow["I_Priority"];
                            rowBelow["I_Priority"] = selectedRow["I_Priority"];
                            selectedRow["I_Priority"] = belowPriority;
                            selectedRow.EndEdit();
                            rowBelow.EndEdit();
                            this.m_Grid.m_Grid.SetSelectedRow(selectedRowIndex + 1);
                        }
                    }
                }
            }
        }

        public override void Init()
        {
            // The map is keyed by the Par(CauseMapId) parameter, which the item filter and the
            // insert also use.
            this.m_CauseMaps = base.AddNeededPar("CPT_CAUSE_MAP", "Par(CauseMapId)", "");
            // Loads the current map's items sorted by I_Priority. Adding rows and both arrow
            // buttons depend on this order.
            this.m_CauseMapItems = base.AddNeededPar("CPT_CAUSE_MAP_ITEM", "", "", "CauseMapId=Par(CauseMapId)", "I_Priority");
            // Must run before the cause column is built, since that column takes this handle.
            this.m_CausesPar = AdminAPI.CC.Common.DbFastDataGridCause.AddParams(this);
            base.AddAssign(new AssignName(this, this.m_CauseMaps, this.label2, this.label1));
            // Ties checkBox1, captioned by label3, to the map's I_Flags_MASK_STACK column.
            base.Assign(this.checkBox1, this.label3, this.m_CauseMaps, "I_Flags_MASK_STACK");
            // Columns are removed before the cause and SIP value columns are inserted, because the
            // colouring indices below count from the remaining designer columns.
            if (SwPbx.IsSw())
            {
                for (int i = 0; i < 8; i++)
                {
                    // Removing index 1 eight times drops designer columns 1 to 8, which are the
                    // Q.850 and GSM columns. Msk and the SIP Valid check remain.
                    this.fastDataGrid1.Items.RemoveAt(1);
                }
            }
            // Assign binds the designer grid to the sorted item rows and returns the wrapper used
            // by every handler.
            this.m_Grid = base.Assign(this.fastDataGrid1, null, this.m_CauseMapItems);
            AdminAPI.CC.Common.DbFastDataGridCause item = new AdminAPI.CC.Common.DbFastDataGridCause(this.m_Grid, this.m_CausesPar, false);
            item.HeaderText = "CAUSE_OBJECTS_CAUSE";
            item.ColumnName = "I_CpCause";
            item.Width = 170;
            item.AllowSort = false;
            // Inserting at 0 shifts every designer column right by one, so Msk moves to index 1.
            this.m_Grid.m_Grid.Items.Insert(0, item);
            DbFastDataGridComboBox box = new DbFastDataGridComboBox(this.m_Grid);
            box.IsTextNational = false;
            box.HeaderText = "SIP value";
            box.ColumnName = "I_SIPCause_Value";
            box.Width = 170;
            box.Sorted = false;
            box.AddConstFillersFromEnum("SIP_RESPONSE", false, "");
            // Count - 1 places the SIP value combo just before the last column, SIP Valid. With
            // all columns and the cause column, Count is 11, so the combo goes to index 10 and SIP
            // Valid shifts to 11.
            this.m_Grid.m_Grid.Items.Insert(this.m_Grid.m_Grid.Items.Count - 1, box);
            // Colouring starts after the cause and Msk columns. With all columns present, Q.850 is
            // at 2–6, GSM at 7–9, and the SIP value and SIP Valid columns at 10–11.
            int index = 2;
            // On IsSw the columns are cause, Msk, SIP value and SIP Valid. Index stays 2 and only
            // the last loop runs, colouring indices 2 and 3.
            if (!SwPbx.IsSw())
            {
                for (int j = index; j < (index + 5); j++)
                {
                    this.fastDataGrid1.Items[j].BackColor = Color.MistyRose;
                }
                index += 5;
                for (int k = index; k < (index + 3); k++)
                {
                    this.fastDataGrid1.Items[k].BackColor = Color.PowderBlue;
                }
                index += 3;
            }
            // Runs in both branches and colours the SIP value and SIP Valid pair, which always
            // sits at index and index + 1.
            for (int m = index; m < (index + 2); m++)
            {
                this.fastDataGrid1.Items[m].BackColor = Color.Cornsilk;
            }
        }

        /// <summary>
        /// The designer container owns contextMenuStrip1, so disposing it releases the menu before
        /// the base view is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a two-row table: the header panel spans the top 77 pixels, and the grid sits
        /// beside a 30-pixel column holding the arrow buttons. The ten grid columns are added in
        /// the order Msk, Q.850 Val, Valid, Q.850 Loc, Test, Set, GSM Type, GSM Value, Valid, SIP
        /// Valid. The removals and colour ranges in Init depend on that order.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            FastDataGridCheck check = new FastDataGridCheck();
            FastDataGridNumber number = new FastDataGridNumber();
            FastDataGridCheck check2 = new FastDataGridCheck();
            FastDataGridNumber number2 = new FastDataGridNumber();
            FastDataGridCheck check3 = new FastDataGridCheck();
            FastDataGridCheck check4 = new FastDataGridCheck();
            FastDataGridNumber number3 = new FastDataGridNumber();
            FastDataGridNumber number4 = new FastDataGridNumber();
            FastDataGridCheck check5 = new FastDataGridCheck();
            FastDataGridCheck check6 = new FastDataGridCheck();
            this.label1 = new Label();
            this.label2 = new Label();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.panel1 = new Panel();
            this.checkBox1 = new CheckBox();
            this.label3 = new Label();
            this.fastDataGrid1 = new FastDataGrid();
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.addToolStripMenuItem = new ToolStripMenuItem();
            this.removeToolStripMenuItem = new ToolStripMenuItem();
            this.removeAllToolStripMenuItem = new ToolStripMenuItem();
            this.button1 = new Button();
            this.button2 = new Button();
            this.panel2 = new Panel();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.panel2.SuspendLayout();
            base.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new Point(15, 14);
            this.label1.Name = "label1";
            this.label1.Size = new Size(0x26, 13);
            this.label1.TabIndex = 0x33;
            this.label1.Tag = "COMMON_TITLE";
            this.label1.Text = "Jméno";
            this.label2.AutoSize = true;
            this.label2.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0xee);
            this.label2.Location = new Point(0x93, 14);
            this.label2.Name = "label2";
            this.label2.Size = new Size(0x29, 13);
            this.label2.TabIndex = 0x34;
            this.label2.Text = "label2";
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 30f));
            this.tableLayoutPanel1.Controls.Add(this.fastDataGrid1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 77f));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            this.tableLayoutPanel1.Size = new Size(0x3d5, 0x1b3);
            this.tableLayoutPanel1.TabIndex = 0x35;
            this.tableLayoutPanel1.SetColumnSpan(this.panel1, 2);
            this.panel1.Controls.Add(this.checkBox1);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(0x3cf, 0x47);
            this.panel1.TabIndex = 0;
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new Point(0x96, 0x29);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new Size(15, 14);
            this.checkBox1.TabIndex = 0x36;
            this.checkBox1.UseVisualStyleBackColor = true;
            this.label3.AutoSize = true;
            this.label3.Location = new Point(15, 0x29);
            this.label3.Name = "label3";
            this.label3.Size = new Size(0x73, 13);
            this.label3.TabIndex = 0x35;
            this.label3.Tag = "CAUSE_MAP_DISABLE_STACK";
            this.label3.Text = "Maskovat stack kauzu";
            this.fastDataGrid1.BackColor = SystemColors.Window;
            this.fastDataGrid1.BorderStyle = BorderStyle.FixedSingle;
            this.fastDataGrid1.ContextMenuStrip = this.contextMenuStrip1;
            this.fastDataGrid1.DataView = null;
            this.fastDataGrid1.Dock = DockStyle.Fill;
            this.fastDataGrid1.ImeMode = ImeMode.NoControl;
            check.AllowSort = false;
            check.BackColor = SystemColors.Window;
            check.ColumnName = "I_Flags_MASK_STACK";
            check.HeaderText = "Msk";
            check.IsTextNational = false;
            check.Width = 0x23;
            number.AllowSort = false;
            number.BackColor = SystemColors.Window;
            number.ColumnName = "I_Q850Cause_Value";
            number.DefaultNumber = 0L;
            number.Divider = 1L;
            number.HeaderText = "Q.850 Val";
            number.IsTextNational = false;
            number.MaskInvalidValues = false;
            number.OnlyDividableBy = 0L;
            number.Width = 70;
            check2.AllowSort = false;
            check2.BackColor = SystemColors.Window;
            check2.ColumnName = "I_Flags_Q850_VALID";
            check2.HeaderText = "Valid";
            check2.IsTextNational = false;
            check2.Width = 0x23;
            number2.AllowSort = false;
            number2.BackColor = SystemColors.Window;
            number2.ColumnName = "I_Q850Cause_Location";
            number2.DefaultNumber = 0L;
            number2.Divider = 1L;
            number2.HeaderText = "Q.850 Loc";
            number2.IsTextNational = false;
            number2.MaskInvalidValues = false;
            number2.OnlyDividableBy = 0L;
            number2.Width = 70;
            check3.AllowSort = false;
            check3.BackColor = SystemColors.Window;
            check3.ColumnName = "I_Flags_Q850_LOC_TEST";
            check3.HeaderText = "Test";
            check3.IsTextNational = false;
            check3.Width = 0x23;
            check4.AllowSort = false;
            check4.BackColor = SystemColors.Window;
            check4.ColumnName = "I_Flags_Q850_LOC_SET";
            check4.HeaderText = "Set";
            check4.IsTextNational = false;
            check4.Width = 0x23;
            number3.AllowSort = false;
            number3.BackColor = SystemColors.Window;
            number3.ColumnName = "I_GSMCause_Type";
            number3.DefaultNumber = 0L;
            number3.Divider = 1L;
            number3.HeaderText = "GSM Type";
            number3.IsTextNational = false;
            number3.MaskInvalidValues = false;
            number3.OnlyDividableBy = 0L;
            number3.Width = 70;
            number4.AllowSort = false;
            number4.BackColor = SystemColors.Window;
            number4.ColumnName = "I_GSMCause_Value";
            number4.DefaultNumber = 0L;
            number4.Divider = 1L;
            number4.HeaderText = "GSM Value";
            number4.IsTextNational = false;
            number4.MaskInvalidValues = false;
            number4.OnlyDividableBy = 0L;
            number4.Width = 70;
            check5.AllowSort = false;
            check5.BackColor = SystemColors.Window;
            check5.ColumnName = "I_Flags_GSM_VALID";
            check5.HeaderText = "Valid";
            check5.IsTextNational = false;
            check5.Width = 0x23;
            check6.AllowSort = false;
            check6.BackColor = SystemColors.Window;
            check6.ColumnName = "I_Flags_SIP_VALID";
            check6.HeaderText = "Valid";
            check6.IsTextNational = false;
            check6.Width = 0x23;
            this.fastDataGrid1.Items.Add(check);
            this.fastDataGrid1.Items.Add(number);
            this.fastDataGrid1.Items.Add(check2);
            this.fastDataGrid1.Items.Add(number2);
            this.fastDataGrid1.Items.Add(check3);
            this.fastDataGrid1.Items.Add(check4);
            this.fastDataGrid1.Items.Add(number3);
            this.fastDataGrid1.Items.Add(number4);
            this.fastDataGrid1.Items.Add(check5);
            this.fastDataGrid1.Items.Add(check6);
            this.fastDataGrid1.Location = new Point(3, 80);
            this.fastDataGrid1.Name = "fastDataGrid1";
            this.fastDataGrid1.SectionsVisible = false;
            this.fastDataGrid1.SelectedColumn = -1;
            this.fastDataGrid1.SelectedRow = -1;
            this.fastDataGrid1.SelectedRowColor = Color.Gainsboro;
            this.fastDataGrid1.ShowAdvancedHeader = true;
            this.fastDataGrid1.Size = new Size(0x3b1, 0x160);
            this.fastDataGrid1.TabIndex = 1;
            this.contextMenuStrip1.Items.AddRange(new ToolStripItem[] { this.addToolStripMenuItem, this.removeToolStripMenuItem, this.removeAllToolStripMenuItem });
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new Size(0x85, 70);
            this.addToolStripMenuItem.Name = "addToolStripMenuItem";
            this.addToolStripMenuItem.Size = new Size(0x84, 0x16);
            this.addToolStripMenuItem.Tag = "COMMON_ADD";
            this.addToolStripMenuItem.Text = "Přidat";
            this.addToolStripMenuItem.Click += new EventHandler(this.addToolStripMenuItem_Click);
            this.removeToolStripMenuItem.Name = "removeToolStripMenuItem";
            this.removeToolStripMenuItem.Size = new Size(0x84, 0x16);
            this.removeToolStripMenuItem.Tag = "COMMON_REMOVE";
            this.removeToolStripMenuItem.Text = "Odebrat";
            this.removeToolStripMenuItem.Click += new EventHandler(this.removeToolStripMenuItem_Click);
            this.removeAllToolStripMenuItem.Name = "removeAllToolStripMenuItem";
            this.removeAllToolStripMenuItem.Size = new Size(0x84, 0x16);
            this.removeAllToolStripMenuItem.Tag = "COMMON_REMOVE_ALL";
            this.removeAllToolStripMenuItem.Text = "Remove all";
            this.removeAllToolStripMenuItem.Click += new EventHandler(this.removeAllToolStripMenuItem_Click);
            this.button1.Dock = DockStyle.Top;
            this.button1.Image = AdminAPI.Properties.Resources.arrow_up_enabled;
            this.button1.Location = new Point(0, 0);
            this.button1.Name = "button1";
            this.button1.Size = new Size(0x18, 0x18);
            this.button1.TabIndex = 2;
            this.button1.Text = "^";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            this.button2.Dock = DockStyle.Bottom;
            this.button2.Image = AdminAPI.Properties.Resources.arrow_down_enabled;
            this.button2.Location = new Point(0, 0x148);
            this.button2.Name = "button2";
            this.button2.Size = new Size(0x18, 0x18);
            this.button2.TabIndex = 3;
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new EventHandler(this.button2_Click);
            this.panel2.Controls.Add(this.button2);
            this.panel2.Controls.Add(this.button1);
            this.panel2.Dock = DockStyle.Fill;
            this.panel2.Location = new Point(0x3b6, 80);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(0x18, 0x160);
            this.panel2.TabIndex = 0x37;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.Controls.Add(this.tableLayoutPanel1);
            base.Name = "CausesMapProp";
            base.Size = new Size(0x3d5, 0x1b3);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            base.ResumeLayout(false);
        }
    }
}
