/*
 * A view lists allocation rows from the NET_TCP_ALLOC_INTERVALS table in a read-only grid. Its
 * context menu adds, edits and deletes rows through NetTcpAllocDlg. An insert goes through
 * Accessor.Begin and End with callbacks: OnNewInsert captures the new row and OnNewDone reselects
 * it by Id. An edit writes the dialog's values straight into the selected row, then restarts a
 * one-millisecond timer whose tick reselects that row by the Id saved in m_WasId.
 */
namespace AdminAPI.Net
{
    using CommonUtils;
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;
    using Wrapper;

    public class NetTcpAllocMain : DbBasicView
    {
        private IContainer components;
        /// <summary>
        /// This holds the row handed to OnNewInsert during the current insert. It is null when no
        /// insert has reported a row.
        /// </summary>
        private DataRow m_IsertedRow;
        /// <summary>
        /// The Id of the row last opened for editing, which timer1_Tick reselects.
        /// </summary>
        private int m_WasId;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem přidatAdresuToolStripMenuItem;
        private ToolStripMenuItem upravitToolStripMenuItem;
        private ToolStripMenuItem odebratToolStripMenuItem;
        private FastDataGrid fastDataGrid1;
        private Timer timer1;

        public NetTcpAllocMain()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Registers the interval table with "UserId" as an extra argument, and the proxy table
        /// that the dialogs receive as m_Rows. The grid is bound to the interval table's returned
        /// index. It shows one column, keyed on IpStart, that formats the whole row through
        /// AssignNetTcpAlloc.
        /// </summary>
        public override void Init()
        {
            int ivInterval = base.AddNeededPar("NET_TCP_ALLOC_INTERVALS", "", "", "", "UserId");
            base.AddNeededPar("ELLELIX_SRVT_PROXIES", "", "");
            DbAssignFastDataGrid assignFastDataGrid1 = base.Assign(this.fastDataGrid1, (Label)null, ivInterval);
            AssignNetTcpAlloc assignNetTcpAlloc = new AssignNetTcpAlloc();
            assignNetTcpAlloc.HeaderText = "NET_TCP_ALLOC_DLG_LAB";
            assignNetTcpAlloc.ColumnName = "IpStart";
            assignNetTcpAlloc.Width = 200;
            assignFastDataGrid1.m_Grid.Items.Add(assignNetTcpAlloc);
        }

        private void OnNewInsert(DataRow row)
        {
            this.m_IsertedRow = row;
        }

        /// <summary>
        /// Runs when the insert batch ends. It scans the grid rows in display order for the
        /// inserted row's Id and selects the first match, so a list position is found even after
        /// sorting. Ids are stored as decimal and compared as int.
        /// </summary>
        private void OnNewDone()
        {
            if (this.m_IsertedRow != null)
            {
                DataRow[] rows = this.fastDataGrid1.GetRows();
                int index = 0;
                int num2 = (int)((decimal)this.m_IsertedRow["Id"]);

                foreach (DataRow row in rows)
                {
                    if ((int)((decimal)row["Id"]) == num2)
                    {
                        this.fastDataGrid1.SetSelectedRow(index);
                        break;
                    }

                    index++;
                }
            }
        }

        private void přidatAdresuToolStripMenuItem_Click(object sender, EventArgs e)
        {
            NetTcpAllocDlg dlg = new NetTcpAllocDlg();
            dlg.m_IsNew = true;
            Wrapper.DbDataTable table = this.Accessor.GetTable("ELLELIX_SRVT_PROXIES");
            dlg.m_Rows = table.Select("", "pName");
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // Clearing the captured row first means OnNewDone cannot reselect a row from an
                // earlier insert if this one reports none.
                this.m_IsertedRow = null;
                base.Accessor.Begin(new WrapperVoidDel(this.OnNewDone), new WrapperDataRowDel(this.OnNewInsert));
                base.Accessor.Insert("NET_TCP_ALLOC_INTERVALS", "0", new DbColFill[] { new DbColFill("IpStart", dlg.m_StartIp), new DbColFill("IpEnd", dlg.m_EndIp), new DbColFill("PortStart", dlg.m_StartPort), new DbColFill("PortEnd", dlg.m_EndPort), new DbColFill("Ttl", dlg.m_Ttl), new DbColFill("UserId", dlg.m_UserId) });
                base.Accessor.End();
            }
        }

        private void upravitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.fastDataGrid1.SelectedRow >= 0)
            {
                DataRow selectedRow = this.fastDataGrid1.GetSelectedRow();
                if (selectedRow != null)
                {
                    Wrapper.DbDataTable table = this.Accessor.GetTable("ELLELIX_SRVT_PROXIES");
                    NetTcpAllocDlg dlg = new NetTcpAllocDlg();
                    dlg.m_IsNew = false;
                    // The Id is saved before the dialog opens so the row can be found again after
                    // the edit.
                    this.m_WasId = (int)((decimal)selectedRow["Id"]);
                    dlg.m_StartIp = selectedRow["IpStart"] as byte[];
                    dlg.m_EndIp = selectedRow["IpEnd"] as byte[];
                    dlg.m_StartPort = (decimal)selectedRow["PortStart"];
                    dlg.m_EndPort = (decimal)selectedRow["PortEnd"];
                    dlg.m_Ttl = (decimal)selectedRow["ttl"];
                    dlg.m_UserId = (decimal)selectedRow["UserId"];
                    dlg.m_Rows = table.Select("", "pName");
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        selectedRow["IpStart"] = dlg.m_StartIp;
                        selectedRow["IpEnd"] = dlg.m_EndIp;
                        selectedRow["PortStart"] = dlg.m_StartPort;
                        selectedRow["PortEnd"] = dlg.m_EndPort;
                        selectedRow["ttl"] = dlg.m_Ttl;
                        selectedRow["UserId"] = dlg.m_UserId;
                        // Turning the timer off and on restarts its interval. Reselection then
                        // happens in a later Tick, after this handler has returned.
                        this.timer1.Enabled = false;
                        this.timer1.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the selected row inside a Begin/End batch that has no completion callback.
        /// </summary>
        private void odebratToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.fastDataGrid1.SelectedRow >= 0)
            {
                DataRow row = this.fastDataGrid1.GetRow(this.fastDataGrid1.SelectedRow);
                if (row != null)
                {
                    base.Accessor.Begin(null);
                    base.Accessor.Delete(row);
                    base.Accessor.End();
                }
            }
        }

        /// <summary>
        /// Edit and Delete are enabled only while a grid row is selected. Add is always enabled.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            this.upravitToolStripMenuItem.Enabled = this.odebratToolStripMenuItem.Enabled = this.fastDataGrid1.SelectedRow >= 0;
        }

        /// <summary>
        /// A double click opens the edit dialog, which does nothing when no row is selected.
        /// </summary>
        private void fastDataGrid1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.upravitToolStripMenuItem_Click(sender, e);
        }

        /// <summary>
        /// A one-shot tick: the timer disables itself first, then selects the first row whose Id
        /// matches m_WasId and repaints the grid. If no row matches, the selection is left
        /// unchanged.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            this.timer1.Enabled = false;
            DataRow[] rows = this.fastDataGrid1.GetRows();
            int index = 0;

            foreach (DataRow row in rows)
            {
                if ((int)((decimal)row["Id"]) == this.m_WasId)
                {
                    this.fastDataGrid1.SetSelectedRow(index);
                    this.fastDataGrid1.Invalidate();
                    break;
                }

                index++;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The timer's interval is one millisecond and it stays disabled until an edit enables it.
        /// The menu texts are replaced through their Tag keys where the base view uses them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.přidatAdresuToolStripMenuItem = new ToolStripMenuItem();
            this.upravitToolStripMenuItem = new ToolStripMenuItem();
            this.odebratToolStripMenuItem = new ToolStripMenuItem();
            this.fastDataGrid1 = new FastDataGrid();
            this.timer1 = new Timer(this.components);
            this.contextMenuStrip1.SuspendLayout();
            base.SuspendLayout();
            this.contextMenuStrip1.Items.AddRange(new ToolStripItem[] { this.přidatAdresuToolStripMenuItem, this.upravitToolStripMenuItem, this.odebratToolStripMenuItem });
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new Size(139, 70);
            this.contextMenuStrip1.Opening += new CancelEventHandler(this.contextMenuStrip1_Opening);
            this.přidatAdresuToolStripMenuItem.Name = "přidatAdresuToolStripMenuItem";
            this.přidatAdresuToolStripMenuItem.Size = new Size(138, 22);
            this.přidatAdresuToolStripMenuItem.Tag = "NET_TCP_ALLOC_ADD";
            this.přidatAdresuToolStripMenuItem.Text = "Přidat adresu";
            this.přidatAdresuToolStripMenuItem.Click += new EventHandler(this.přidatAdresuToolStripMenuItem_Click);
            this.upravitToolStripMenuItem.Name = "upravitToolStripMenuItem";
            this.upravitToolStripMenuItem.Size = new Size(138, 22);
            this.upravitToolStripMenuItem.Tag = "NET_TCP_ALLOC_EDIT";
            this.upravitToolStripMenuItem.Text = "Upravit";
            this.upravitToolStripMenuItem.Click += new EventHandler(this.upravitToolStripMenuItem_Click);
            this.odebratToolStripMenuItem.Name = "odebratToolStripMenuItem";
            this.odebratToolStripMenuItem.Size = new Size(138, 22);
            this.odebratToolStripMenuItem.Tag = "NET_TCP_ALLOC_DELETE";
            this.odebratToolStripMenuItem.Text = "Odebrat";
            this.odebratToolStripMenuItem.Click += new EventHandler(this.odebratToolStripMenuItem_Click);
            this.fastDataGrid1.BackColor = SystemColors.Window;
            this.fastDataGrid1.BorderStyle = BorderStyle.FixedSingle;
            this.fastDataGrid1.ContextMenuStrip = this.contextMenuStrip1;
            this.fastDataGrid1.DataView = null;
            this.fastDataGrid1.Dock = DockStyle.Fill;
            this.fastDataGrid1.ImeMode = ImeMode.NoControl;
            this.fastDataGrid1.Location = new Point(0, 0);
            this.fastDataGrid1.Name = "fastDataGrid1";
            this.fastDataGrid1.ReadOnly = true;
            this.fastDataGrid1.RowSelectType = RowSelectType.Row;
            this.fastDataGrid1.SectionsVisible = false;
            this.fastDataGrid1.SelectedColumn = -1;
            this.fastDataGrid1.SelectedRow = -1;
            this.fastDataGrid1.SelectedRowColor = Color.Gainsboro;
            this.fastDataGrid1.Size = new Size(544, 344);
            this.fastDataGrid1.TabIndex = 52;
            this.fastDataGrid1.Tag = "BUNDLES_16";
            this.fastDataGrid1.MouseDoubleClick += new MouseEventHandler(this.fastDataGrid1_MouseDoubleClick);
            this.timer1.Interval = 1;
            this.timer1.Tick += new EventHandler(this.timer1_Tick);
            base.AutoScaleDimensions = new SizeF(6F, 13F);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.fastDataGrid1);
            base.Name = "NetTcpAllocMain";
            base.Size = new Size(544, 344);
            this.contextMenuStrip1.ResumeLayout(false);
            base.ResumeLayout(false);
        }
    }
}
