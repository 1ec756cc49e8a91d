/*
 * Edits which stations belong to the current port and terminal, and which of them is active.
 * PortsStationsProp lists the stations whose owner ids match the current parameters. Its context
 * menu attaches an unowned station or detaches the selected one, and a combo box selects the
 * active station. ParActiveStation supplies a one-row table holding the active StationId, with -1
 * meaning none. It reads that id from the station whose Owner_Order is 0, and when the user picks
 * another station it renumbers Owner_Order so the chosen one gets 0. The shared m_Change flag
 * keeps its two change handlers from reacting to each other's writes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using Wrapper;

using CommonUtils;

namespace AdminAPI.CC.Ports
{
    public class PortsStationsProp : DbBasicView
    {
        IContainer components;
        DbAssignListBox m_ListBox = null;
        int m_Stations;
        int m_ActiveStation;

        int m_Ports;

        private Label label3;
        public ExtendedListBox listBox1;
        private Label label2;
        public ComboBox comboBox1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem addToolStripMenuItem;
        private ToolStripMenuItem removeToolStripMenuItem;

        public PortsStationsProp()
        {
            InitializeComponent();
        }

        public override void Init()
        {
            m_Ports = AddNeededPar("CCT_PORTS", "Par(PortId)", "StackId");
            // Stations are narrowed to the current port and terminal, so the list and combo only
            // offer stations attached here.
            m_Stations = AddNeededPar("CCT_STATIONS", "", "Name,Contact_pInfo,Owner_PortId,Owner_TerminalId,Owner_Order,Flags_RESEND_MSG,Flags_SIP", "Owner_PortId=Par(PortId) AND Owner_TerminalId=Par(TerminalId)", null);
            SetVisiblePar("PortId");
            m_ActiveStation = AddNeededPar(new ParActiveStation(this));
            
            m_ListBox = new DbAssignListBox(this, listBox1, label3);
            // Each entry is keyed by station Id and shown as "Name (Contact_pInfo)".
            m_ListBox.AddParCombinedFiller(m_Stations, "Id", "Name,Contact_pInfo", "{0} ({1})", true);
            m_ListBox.AddPar(m_Stations, false, new DbAssignColumn[] { new DbAssignColumn("Owner_PortId", typeof(Decimal)), new DbAssignColumn("Owner_TerminalId", typeof(Decimal)) });
            m_ListBox.CheckRows = false;
            AddAssign(m_ListBox);

            DbAssignComboBox dbacb = new DbAssignComboBox(this, comboBox1, label2, m_ActiveStation, "StationId");
            // The constant -1 entry matches the -1 that ParActiveStation stores when no attached
            // station has order 0.
            dbacb.AddConstFiller((Decimal)(-1), "COMMON_NONE", true);
            dbacb.AddParCombinedFiller(m_Stations, "Id", "Name,Contact_pInfo", "{0} ({1})", true);
            dbacb.AddPar(m_Stations, false, new DbAssignColumn[] { new DbAssignColumn("Owner_PortId", typeof(Decimal)), new DbAssignColumn("Owner_TerminalId", typeof(Decimal)) });
            dbacb.CheckRows = false;
            AddAssign(dbacb);
        }

        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            // Remove is offered only while a list entry is selected.
            removeToolStripMenuItem.Enabled = (listBox1.SelectedIndex >= 0);
        }

        private void removeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DataRow row = m_ListBox.GetSelectedRow();
            if (row != null)
            {
                row.BeginEdit();
                // Detaching sets owner ids and order to -1, which puts the station back under the
                // add dialog's "Owner_PortId=-1" filter.
                row["Owner_PortId"] = (Decimal)(-1);
                row["Owner_TerminalId"] = (Decimal)(-1);
                Decimal order = (Decimal)row["Owner_Order"];
                row["Owner_Order"] = (Decimal)(-1);
                row.EndEdit();

                // If the detached station held order 0, the row now at list index 0 gets order 0
                // instead.
                if (order == 0)
                {
                    row = m_ListBox.GetRow(0);
                    if (row != null)
                    {
                        row.BeginEdit();
                        row["Owner_Order"] = (Decimal)0;
                        row.EndEdit();
                    }
                }
            }

        }

        private void addToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The work runs in the delegate passed to Begin; the station columns and the current
            // port row are requested before End.
            Accessor.Begin(new WrapperVoidDel(delegate()
            {
                DataTable tab = Accessor.GetTable("CCT_STATIONS");
                if (tab != null)
                {
                    PortAddStation dlg = new PortAddStation();
                    // The dialog offers only unowned stations (Owner_PortId -1), sorted by Name.
                    dlg.m_DataView = new DataView(tab, "Owner_PortId=-1", "Name", DataViewRowState.CurrentRows);
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        if (dlg.m_SelectedRow != null)
                        {
                            //seradime pripojene stanice a vybereme tu s nejvyssim indexem
                            DataView sv = GetNeededPar(null, m_Stations);

                            if (sv == null)
                                return;
                            // maxorder ends one above the highest order: orders 0, 1, 3 give 1, 2,
                            // then 4. With no attached stations it stays 0, so the new station
                            // becomes the active one.
                            decimal maxorder = 0;
                            foreach (DataRowView drw in sv)
                            {
                                if ((decimal)drw["Owner_Order"] >= maxorder)
                                {
                                    maxorder = (decimal)drw["Owner_Order"];
                                    maxorder++;
                                }
                            }

                            object port = GetProvidedParFromParent("PortId");
                            object terminal = GetProvidedParFromParent("TerminalId");

                            // Without both parent parameters the chosen row is left untouched.
                            if (port == null || terminal == null)
                                return;

                            DataTable ports = (DataTable)Accessor.GetTable("CCT_PORTS");
                            DataRow[] pr = ports.Select("Id=" + Accessor.FormatParam("Par(PortId)"));
                            dlg.m_SelectedRow.BeginEdit();

                            // A station attached to a port whose StackId is "SIP" also gets
                            // Flags_RESEND_MSG and StationClass "SIP".
                            if (pr != null && pr.Length != 0 && pr[0]["StackId"].ToString() == "SIP")
                            {
                                dlg.m_SelectedRow["Flags_RESEND_MSG"] = true;
                                dlg.m_SelectedRow["StationClass"] = "SIP";
                            }

                            dlg.m_SelectedRow["Owner_PortId"] = port;
                            dlg.m_SelectedRow["Owner_TerminalId"] = terminal;
                            dlg.m_SelectedRow["Owner_Order"] = maxorder;
                            dlg.m_SelectedRow.EndEdit();
                        }
                    }
                }
            }));
            Accessor.ReadColumns("CCT_STATIONS", "Name,Contact_pInfo");
            Accessor.ReadRows("CCT_PORTS", "Par(PortId)");
            Accessor.End();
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
            this.label3 = new System.Windows.Forms.Label();
            this.listBox1 = new CommonUtils.ExtendedListBox();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.label2 = new System.Windows.Forms.Label();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(15, 74);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(135, 13);
            this.label3.TabIndex = 9;
            this.label3.Tag = "PORTS_STATION_LIST";
            this.label3.Text = "Seznam přiřazených stanic";
            // 
            // listBox1
            // 
            this.listBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.listBox1.ContextMenuStrip = this.contextMenuStrip1;
            this.listBox1.FormattingEnabled = true;
            this.listBox1.IntegralHeight = false;
            this.listBox1.Location = new System.Drawing.Point(35, 90);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(301, 366);
            this.listBox1.TabIndex = 8;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addToolStripMenuItem,
            this.removeToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(126, 48);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // addToolStripMenuItem
            // 
            this.addToolStripMenuItem.Name = "addToolStripMenuItem";
            this.addToolStripMenuItem.Size = new System.Drawing.Size(125, 22);
            this.addToolStripMenuItem.Tag = "COMMON_ADD";
            this.addToolStripMenuItem.Text = "Přidat";
            this.addToolStripMenuItem.Click += new System.EventHandler(this.addToolStripMenuItem_Click);
            // 
            // removeToolStripMenuItem
            // 
            this.removeToolStripMenuItem.Name = "removeToolStripMenuItem";
            this.removeToolStripMenuItem.Size = new System.Drawing.Size(125, 22);
            this.removeToolStripMenuItem.Tag = "COMMON_REMOVE";
            this.removeToolStripMenuItem.Text = "Odebrat";
            this.removeToolStripMenuItem.Click += new System.EventHandler(this.removeToolStripMenuItem_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(15, 18);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(78, 13);
            this.label2.TabIndex = 7;
            this.label2.Tag = "PORTS_ACTIVE_STATION";
            this.label2.Text = "Aktivní stanice";
            // 
            // comboBox1
            // 
            this.comboBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new System.Drawing.Point(35, 34);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(301, 21);
            this.comboBox1.TabIndex = 6;
            // 
            // PortsStationsProp
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.listBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.comboBox1);
            this.Name = "PortsStationsProp";
            this.Size = new System.Drawing.Size(369, 474);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    /// <summary>
    /// Parameter exposing the active station id as a one-row, one-column table.
    /// </summary>
    public class ParActiveStation : DbNeededPar
    {
        DataTable m_Table;
        DataView m_StatView;
        /// <summary>
        /// True while either handler is writing, so the other one ignores the resulting change
        /// events.
        /// </summary>
        Boolean m_Change = false;

        protected override void SetDataView()
        {
            // m_DataView stays null while the filter can't be formatted, e.g. when the port or
            // terminal parameter is missing.
            m_DataView = null;

            if (m_StatView != null)
            {
                // Unhooks the previous view so a rebuild leaves only one view feeding the handler.
                m_StatView.ListChanged -= StatView_ListChanged;
                m_StatView = null;
            }
            DataTable stations = GetTable("CCT_STATIONS");

            String filter = FormatParam("Owner_PortId=Par(PortId) AND Owner_TerminalId=Par(TerminalId)");
            if (filter == null)
                return;

            // Sorted by Owner_Order, so index 0 holds the lowest order.
            m_StatView = new DataView(stations, filter, "Owner_Order", DataViewRowState.CurrentRows);

            // Guard on, so writing m_Table here does not trigger the renumbering in
            // DataViewListChanged.
            m_Change = true;
            // Orders 0, 1 give the first station's Id; orders 1, 2 or no stations give -1.
            if (m_StatView.Count == 0)
                m_Table.Rows[0][0] = (Decimal)(-1);
            else
            {
                if ((Decimal)m_StatView[0].Row["Owner_Order"] == (Decimal)0)
                    m_Table.Rows[0][0] = m_StatView[0].Row["Id"];
                else
                    m_Table.Rows[0][0] = (Decimal)(-1);
            }
            m_Change = false;
            m_StatView.ListChanged += StatView_ListChanged;
            m_DataView = m_Table.DefaultView;
        }

        /// <summary>
        /// Recomputes the active id with the same rule whenever the attached stations change.
        /// </summary>
        void StatView_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (m_Change)
                return;

            m_Change = true;
            if (m_StatView != null)
            {
                if (m_StatView.Count == 0)
                    m_Table.Rows[0][0] = (Decimal)(-1);
                else
                {
                    if ((Decimal)m_StatView[0].Row["Owner_Order"] == (Decimal)0)
                        m_Table.Rows[0][0] = m_StatView[0].Row["Id"];
                    else
                        m_Table.Rows[0][0] = (Decimal)(-1);
                }
            }
            m_Change = false;
        }

        /// <summary>
        /// Runs when the active id in m_Table changes. The chosen station gets order 0 and the rest
        /// get 1, 2, ... in their current order. For A(0), B(1), C(2) with C chosen, the result is
        /// A 1, B 2, C 0; with -1 chosen, all stations get 1, 2, 3.
        /// </summary>
        void DataViewListChanged(object sender, ListChangedEventArgs e)
        {
            if (m_Change)
                return;
            Int32 idIndex = m_StatView.Table.Columns.IndexOf("Id");
            Int32 ownOrderIndex = m_StatView.Table.Columns.IndexOf("Owner_Order");
            if (idIndex < 0 || ownOrderIndex < 0)
                return;
            Decimal activeStation = (Decimal)m_Table.Rows[0][0];
            m_Change = true;

            Int32 order = 1;
            if (m_StatView != null)
            {
                // Rows are copied first because changing Owner_Order re-sorts m_StatView during
                // the loop.
                List<DataRow> rows = new List<DataRow>();
                foreach (DataRowView drow in m_StatView)
                    rows.Add(drow.Row);

                foreach (DataRow drow in rows)
                {
                    if (activeStation != (Decimal)drow[idIndex])
                    {
                        if ((Decimal)drow[ownOrderIndex] != (Decimal)order)
                        {
                            drow[ownOrderIndex] = order;
                            drow.EndEdit();
                        }
                        order += 1;
                    }
                    else
                    {
                        if ((Decimal)drow[ownOrderIndex] != 0)
                        {
                            drow[ownOrderIndex] = (Decimal)0;
                            drow.EndEdit();
                        }
                    }
                }
            }
            m_Change = false;
        }

        protected override void CacheData()
        {
            // Queues a read of the station columns, passing CacheDataDone to Begin.
            Begin(new WrapperVoidDel(CacheDataDone));
            ReadColumns("CCT_STATIONS", "Name,Owner_PortId,Owner_TerminalId,Owner_Order");
            End();
        }

        public ParActiveStation(DbBasicView view)
            : base(view)
        {
            // Without the stations table the parameter is marked inaccessible and m_Table is never
            // built.
            if (GetTable("CCT_STATIONS") == null)
            {
                Inaccessible();
                return;
            }

            m_Table = new DataTable();
            m_Table.Columns.Add(new DataColumn("StationId", typeof(Decimal)));
            DataRow nr = m_Table.NewRow();
            // The single row starts at -1, meaning no active station.
            nr[0] = (Decimal)(-1);
            m_Table.Rows.Add(nr);
            // Edits to this row, e.g. a combo selection, reach DataViewListChanged and trigger the
            // renumbering.
            m_Table.DefaultView.ListChanged += DataViewListChanged;
        }
    }
}
