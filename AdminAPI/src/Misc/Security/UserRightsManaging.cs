/*
 * Shows and edits the rights and login flags of the logins that belong to one selected group, in a
 * grid with a two-level header. Init registers the needed data sets (LOGIN rights rows, users,
 * optional groups, logins) and passes their indices to a RightsManagamentAssign, which owns the
 * grid. On each SetData the assign rebuilds a flat DataTable with one row per login. The
 * CORE_ACCESS allowed mask is decoded into checkbox columns, and the keys of the matching rights
 * row are kept in hidden columns. Checkbox edits go back through the dirty-state handler: login
 * flags are written to the logins table, and rights bits to the matching rights row. Init also
 * reads the current user's role through a callback that sets m_AdminLogged.
 */
using System;
using CommonUtils;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Wrapper;

namespace AdminAPI.Misc.Security
{
    /// <summary>
    /// A view with a label pair for the group, shown only when groups are defined, above the rights
    /// grid; most of its data work is done by the nested assign class.
    /// </summary>
    public class UserRightsManaging : DbBasicView
    {
        /// <summary>
        /// Must be set before Init runs; while it is null, Init registers only the rights data set,
        /// and it adds no assign, so the grid stays empty.
        /// </summary>
        public UserRightsMain.Def m_UserRightsDef = null;

        /// <summary>
        /// Reset to false in every Init that has a definition; only CacheDone sets it to true, when
        /// the current user's single login row has the role ADMIN.
        /// </summary>
        public bool m_AdminLogged = false;

        private System.ComponentModel.IContainer components = null;
        private DoubleHeaderDataGridView doubleHeaderDataGridView1;
        private Label label1;
        private Label label2;

        public UserRightsManaging()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Indices returned by AddNeededPar, -1 until Init registers the matching data set; the
        /// assign receives these indices, not the data itself.
        /// </summary>
        int m_Rights = -1;
        int m_Users = -1;
        int m_Groups = -1;
        int m_Logins = -1;

        public override void Init()
        {
            base.Init();
            // Rights rows are limited to those whose security id type is LOGIN.
            m_Rights = AddNeededPar("SEC_RIGHTS", "", "", "AccessKey_Sid_Type='LOGIN'", null);
            if (m_UserRightsDef != null)
            {
                UserRightsMain.Def cur = m_UserRightsDef;
                // SEC_LOGINS is registered twice; m_Logins keeps the index of the later
                // registration, which is the one handed to the assign.
                m_Logins = AddNeededPar("SEC_LOGINS", "", "UserName_Login,PasswId,ParentSid_Type,ParentSid_Id,Flags,Role", null, "UserName_Login");
                m_Users = AddNeededPar(cur.m_Users.m_TableName,
                    cur.m_Users.m_Pars, cur.m_Users.m_NeededColumns,
                    cur.m_Users.m_Filter, cur.m_Users.m_Sort);
                // Without a groups definition only label1 is hidden; label2 has no text, set in
                // the designer code, so it shows nothing.
                if (cur.m_Groups != null)
                {
                    // The groups data set is filtered by the GroupId parameter, the same parameter
                    // SetData reads to pick the users to list.
                    m_Groups = AddNeededPar(cur.m_Groups.m_TableName,
                        "Par(GroupId)", cur.m_Groups.m_NeededColumns,
                        cur.m_Groups.m_Filter, cur.m_Groups.m_Sort);
                    Assign(label2, label1, m_Groups, cur.m_GroupsColName);
                }
                else
                {
                    label1.Visible = false;
                }
                // This registration limits logins to those owned by a USER or DEFAULT parent and
                // includes the two flag columns that the grid edits.
                m_Logins = AddNeededPar("SEC_LOGINS", "", 
                    "UserName_Login,Role,ParentSid_Type,ParentSid_Id,Flags_DISABLED,Flags_MUST_CHANGE_PASSWORD",
                    "ParentSid_Type='USER' OR ParentSid_Type='DEFAULT'"
                    , "UserName_Login");

                // Declares LoginIdLogin as a parameter this view provides; the assign publishes
                // the selected login's id through it.
                AddProvidedParFromParent(new string[] { "LoginIdLogin" });
                AddAssign(new RightsManagamentAssign(this,m_Rights, m_Users, m_Logins,doubleHeaderDataGridView1, 
                    cur.m_UsersColName, cur.m_UsersColId, cur.m_UsersColGroupName));
                m_AdminLogged = false;
                // The role check runs only when a user is logged in; otherwise m_AdminLogged stays
                // false.
                if (WrapperMain.ActualUser != null)
                {
                    // CacheDone is passed to Begin as the callback for the batch that ReadColumns
                    // and End make up, so these three calls must stay in this order.
                    Accessor.Begin(new WrapperVoidDel(CacheDone));
                    Accessor.ReadColumns("SEC_LOGINS", "UserName_Login,Role");
                    Accessor.End();
                }
            }
        }

        /// <summary>
        /// Reads the cached SEC_LOGINS table and sets the admin flag only if exactly one row
        /// matches the current user name and its Role is ADMIN; a missing table, no match or
        /// several matches leave the flag unchanged.
        /// </summary>
        public void CacheDone()
        {
            DbDataTable t = Accessor.GetTable("SEC_LOGINS");
            if (t == null) return;
            DataRow[] rows = t.Select("UserName_Login='"+WrapperMain.ActualUser+"'");
            if (rows == null || rows.Length != 1) return;
            if ((string)rows[0]["Role"] != "ADMIN") return;
            m_AdminLogged = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the seven upper header columns of the double-header grid and places the group
        /// labels above it; the lower data columns come from the table that SetData binds to the
        /// inner grid.
        /// </summary>
        private void InitializeComponent()
        {
            DoubleHeaderDataGridView.DoubleHeaderDataGridViewColumn loginColumn = new DoubleHeaderDataGridView.DoubleHeaderDataGridViewColumn();
            DoubleHeaderDataGridView.DoubleHeaderDataGridViewColumn roleColumn = new DoubleHeaderDataGridView.DoubleHeaderDataGridViewColumn();
            DoubleHeaderDataGridView.DoubleHeaderDataGridViewColumn basicColumn = new DoubleHeaderDataGridView.DoubleHeaderDataGridViewColumn();
            DoubleHeaderDataGridView.DoubleHeaderDataGridViewColumn tableColumn = new DoubleHeaderDataGridView.DoubleHeaderDataGridViewColumn();
            DoubleHeaderDataGridView.DoubleHeaderDataGridViewColumn dbColumn = new DoubleHeaderDataGridView.DoubleHeaderDataGridViewColumn();
            DoubleHeaderDataGridView.DoubleHeaderDataGridViewColumn traceColumn = new DoubleHeaderDataGridView.DoubleHeaderDataGridViewColumn();
            DoubleHeaderDataGridView.DoubleHeaderDataGridViewColumn statColumn = new DoubleHeaderDataGridView.DoubleHeaderDataGridViewColumn();
            this.label1 = new Label();
            this.doubleHeaderDataGridView1 = new DoubleHeaderDataGridView();
            this.label2 = new Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
            this.label1.Location = new Point(-3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(57, 13);
            this.label1.TabIndex = 0;
            this.label1.Tag = "GROUPS_0";
            this.label1.Text = "Skupina ";
            // 
            // doubleHeaderDataGridView1
            // 
            this.doubleHeaderDataGridView1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.doubleHeaderDataGridView1.BorderStyle = BorderStyle.FixedSingle;
            loginColumn.DoubleCheckbox = true;
            loginColumn.Tag = "RIGHTS_LOGIN";
            loginColumn.Text = "Login";
            loginColumn.Type = DoubleHeaderDataGridView.DoubleHeaderDataGridViewColumnType.Single;
            loginColumn.Width = 0;
            roleColumn.DoubleCheckbox = true;
            roleColumn.Tag = "RIGHTS_ROLE";
            roleColumn.Text = "Role";
            roleColumn.Type = DoubleHeaderDataGridView.DoubleHeaderDataGridViewColumnType.Single;
            roleColumn.Width = 150;
            basicColumn.DoubleCheckbox = true;
            basicColumn.Tag = "RIGHTS_BASIC";
            basicColumn.Text = "Základní";
            basicColumn.Type = DoubleHeaderDataGridView.DoubleHeaderDataGridViewColumnType.Double;
            basicColumn.Width = 260;
            tableColumn.DoubleCheckbox = true;
            tableColumn.Tag = "RIGHTS_MAN_TABLE";
            tableColumn.Text = "DB tabulku přímo";
            tableColumn.Type = DoubleHeaderDataGridView.DoubleHeaderDataGridViewColumnType.Double;
            tableColumn.Width = 150;
            dbColumn.DoubleCheckbox = false;
            dbColumn.Tag = "RIGHTS_MAN_DB";
            dbColumn.Text = "Databáze";
            dbColumn.Type = DoubleHeaderDataGridView.DoubleHeaderDataGridViewColumnType.Double;
            dbColumn.Width = 75;
            traceColumn.DoubleCheckbox = true;
            traceColumn.Tag = "RIGHTS_MAN_TRACE";
            traceColumn.Text = "Trace";
            traceColumn.Type = DoubleHeaderDataGridView.DoubleHeaderDataGridViewColumnType.Double;
            traceColumn.Width = 150;
            statColumn.DoubleCheckbox = false;
            statColumn.Tag = "RIGHTS_MAN_STAT";
            statColumn.Text = "Statistiky";
            statColumn.Type = DoubleHeaderDataGridView.DoubleHeaderDataGridViewColumnType.Double;
            statColumn.Width = 75;
            this.doubleHeaderDataGridView1.Columns.Add(loginColumn);
            this.doubleHeaderDataGridView1.Columns.Add(roleColumn);
            this.doubleHeaderDataGridView1.Columns.Add(basicColumn);
            this.doubleHeaderDataGridView1.Columns.Add(tableColumn);
            this.doubleHeaderDataGridView1.Columns.Add(dbColumn);
            this.doubleHeaderDataGridView1.Columns.Add(traceColumn);
            this.doubleHeaderDataGridView1.Columns.Add(statColumn);
            this.doubleHeaderDataGridView1.Location = new Point(0, 33);
            this.doubleHeaderDataGridView1.Name = "doubleHeaderDataGridView1";
            this.doubleHeaderDataGridView1.Size = new Size(735, 537);
            this.doubleHeaderDataGridView1.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.label2.Location = new Point(154, 0);
            this.label2.Name = "label2";
            this.label2.Size = new Size(0, 13);
            this.label2.TabIndex = 2;
            this.label2.Tag = "";
            // 
            // UserRightsManaging
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.doubleHeaderDataGridView1);
            this.Controls.Add(this.label1);
            this.Name = "UserRightsManaging";
            this.Size = new Size(735, 570);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Fills the inner grid from the rights, users and logins data sets and writes checkbox
        /// edits back to them. m_Editing and the Accessible flag, both shared with SetData, are set
        /// around each write.
        /// </summary>
        public class RightsManagamentAssign : DbAssignCommon
        {
            /// <summary>
            /// m_Par, m_UserPar and m_Logins are this assign's own indices returned by AddPar;
            /// m_GetPar holds the view-level rights index that GetNeededPar expects.
            /// </summary>
            int m_Par;
            int m_GetPar;
            int m_UserPar;
            DoubleHeaderDataGridView m_Grid;
            /// <summary>
            /// Rebuilt on every SetData; its column order matches the grid's column indices, which
            /// the edit handlers use.
            /// </summary>
            DataTable m_Table;
            DbDataSet m_DataSet;
            bool m_Editing;
            int m_Logins;
            string m_LoginId;
            /// <summary>
            /// Bit layout of the core access mask; only the least significant bit of each item is
            /// used, through GetBitFieldItem.
            /// </summary>
            DbBitField bit_ker_core;

            string m_UserColName;
            string m_UserColGroupName;
            string m_UserColId;

            public RightsManagamentAssign(DbBasicView view, int rights, int users, int logins, DoubleHeaderDataGridView grid,
                string userColName, string userColId, string userColGroupName)
                : base(view)
            {
                // Each AddPar lists the columns with their types that this assign reads from the
                // data set; the names must match the columns registered in Init.
                m_Par = this.AddPar(rights, true, new DbAssignColumn[] {
                    new DbAssignColumn("AccessKey_Sid_Type",typeof(string)),
                    new DbAssignColumn("AccessKey_Sid_Id",typeof(decimal)),
                    new DbAssignColumn("AccessKey_Oid_Type",typeof(string)),
                    new DbAssignColumn("AccessKey_Oid_Id",typeof(decimal)),
                    new DbAssignColumn("AccessMask_Allowed",typeof(decimal)),
                    new DbAssignColumn("AccessMask_Denied",typeof(decimal))});

                m_UserPar = this.AddPar(users, true, new DbAssignColumn[] {
                    new DbAssignColumn(userColName,typeof(string)),
                    new DbAssignColumn(userColId,typeof(decimal))});

                m_Logins = this.AddPar(logins, true, new DbAssignColumn[] {
                    new DbAssignColumn("ParentSid_Type",typeof(string)),
                    new DbAssignColumn("UserName_Login",typeof(string)),
                    new DbAssignColumn("ParentSid_Id",typeof(decimal)),
                    new DbAssignColumn("Role",typeof(string)),
                    new DbAssignColumn("Flags_DISABLED",typeof(bool)),
                    new DbAssignColumn("Flags_MUST_CHANGE_PASSWORD",typeof(bool))});

                m_GetPar = rights;
                m_Grid = grid;
                // CellBeginEdit stays attached for the lifetime of the assign; SetData only
                // detaches and reattaches the other two handlers.
                m_Grid.dataGridView2.CurrentCellDirtyStateChanged += new EventHandler(dataGridView2_CurrentCellDirtyStateChanged);
                m_Grid.dataGridView2.CurrentCellChanged += new EventHandler(dataGridView2_CurrentCellChanged);
                m_Grid.dataGridView2.CellBeginEdit +=new DataGridViewCellCancelEventHandler(dataGridView2_CellBeginEdit);
                m_Editing = false;
                m_LoginId = null;

                m_UserColName=userColName;
                m_UserColGroupName=userColGroupName;
                m_UserColId=userColId;
                // If the accessor has no bitfield of this name, a fallback is built with six
                // one-bit items at bits 1 to 6, so DB_WRITE gives mask 2, DB_RAW_READ 4,
                // DB_RAW_WRITE 8, TRACE_VIEW 16, TRACE_MNG 32 and the last item 64.
                bit_ker_core=m_View.Accessor.GetBitFieldByName("KER_CORE_ACCESS_MASK");
                if(bit_ker_core==null)
                {
                    bit_ker_core = new DbBitField();
                    bit_ker_core.Name = "KER_CORE_ACCESS_MASK";
                    DbBitFieldItem item = new DbBitFieldItem();
                    item.Name = "DB_WRITE";
                    item.Lsb = 1;
                    item.NumBits = 1;
                    bit_ker_core.Items.Add(item);
                    item = new DbBitFieldItem();
                    item.Name = "DB_RAW_READ";
                    item.Lsb = 2;
                    item.NumBits = 1;
                    bit_ker_core.Items.Add(item);
                    item = new DbBitFieldItem();
                    item.Name = "DB_RAW_WRITE";
                    item.Lsb = 3;
                    item.NumBits = 1;
                    bit_ker_core.Items.Add(item);
                    item = new DbBitFieldItem();
                    item.Name = "TRACE_VIEW";
                    item.Lsb = 4;
                    item.NumBits = 1;
                    bit_ker_core.Items.Add(item);
                    item = new DbBitFieldItem();
                    item.Name = "TRACE_MNG";
                    item.Lsb = 5;
                    item.NumBits = 1;
                    bit_ker_core.Items.Add(item);
                    item = new DbBitFieldItem();
                    item.Name = "STATISTICS_VIEW";
                    item.Lsb = 6;
                    item.NumBits = 1;
                    bit_ker_core.Items.Add(item);
                }
            }

            void dataGridView2_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
            {
                // Login and role columns can never be edited; outside ENDUSER mode only columns 2
                // and 3 (disable and must-change-password) can be, so editing column 5 is
                // cancelled there and column 3 is not.
                e.Cancel = e.ColumnIndex < 2 || (Wrapper.WrapperMain.Mode != DbMode.ENDUSER && e.ColumnIndex > 3);
            }

            void dataGridView2_CurrentCellChanged(object sender, EventArgs e)
            {
                // Only when the view's parameter is a UserRightsList is the current row mirrored
                // into it and its login id published; otherwise moving the selection has no effect
                // outside the grid.
                if (m_View.m_Parameter != null && m_View.m_Parameter is UserRightsList)
                {
                    string groupId = (string)m_View.Accessor.FormatParam("Par(GroupId)");
                    if (m_Grid.dataGridView2.CurrentRow != null)
                    {

                        // The grid row index is used directly as an m_Table row index, which holds
                        // because the grid is bound to m_Table without sorting in this code.
                        int rowInd = m_Grid.dataGridView2.CurrentRow.Index;
                        ((UserRightsList)m_View.m_Parameter).SelectRow(groupId, (decimal)m_Table.Rows[rowInd]["LOGIN_ID"]);
                        // The provided-parameter update is wrapped in Begin/End, the same way
                        // SetData publishes a restored selection.
                        m_View.ProvidedUpdateBegin();
                        m_View.SetProvidedPar("LoginIdLogin", (decimal)m_Table.Rows[rowInd]["LOGIN_ID"]);
                        m_View.ProvidedUpdateEnd();
                    }
                }
            }

            /// <summary>
            /// Clears the editing flag and makes the assign accessible again, the same reset the
            /// dirty handler does on each of its own exits.
            /// </summary>
            void Done(DbXmlTask task)
            {
                m_Editing = false;
                Accessible = true;
            }

            /// <summary>
            /// Returns a one-bit mask, 1 shifted left by the named item's Lsb, for example 8 for an
            /// Lsb of 3. A null bitfield or an unknown name gives 0, so mask tests then read false
            /// and SetValue receives a zero mask.
            /// </summary>
            int GetBitFieldItem(DbBitField bitfield, string name) 
            {
                if (bitfield == null) return 0;
                else
                {
                    foreach (DbBitFieldItem item in bitfield.Items) 
                    {
                        if (item.Name == name)
                            return 1 << item.Lsb;
                    }
                    return 0;
                }
            } 

            /// <summary>
            /// Fires when a checkbox is toggled, before the value is committed, and writes the new
            /// state to the data sets. Columns 2 and 3 change login flags; the other checkbox
            /// columns change bits of the rights row named by the hidden key columns.
            /// </summary>
            void dataGridView2_CurrentCellDirtyStateChanged(object sender, EventArgs e)
            {
                // Accessible is cleared for the write and set back to true on every exit below;
                // any new early return must restore it as well.
                Accessible = false;
                DataGridViewRow row = m_Grid.dataGridView2.CurrentRow;
                if (row == null)
                {
                    Accessible = true;
                    return;
                }
                // Reads the rights table at view level, because the row to change is found by key
                // in that table, not in m_Table.
                DataView par = m_View.GetNeededPar(null, m_GetPar);
                if (par == null)
                {
                    Accessible = true;
                    return;
                }
                DbEnum dbEnumS = m_View.Accessor.GetEnumByName("SEC_LOGIN_ROLE");
                if (dbEnumS == null)
                {
                    Accessible = true;
                    return;
                }
                decimal dval = 0;
                dbEnumS.GetValue(row.Cells["ENUM_ROLE"].Value.ToString(), out dval);
                m_Grid.dataGridView2.Columns[0].ReadOnly = true;
                m_Grid.dataGridView2.Columns[1].ReadOnly = true;
                bool bval = false;
                if (m_Grid.dataGridView2.Columns[1].ReadOnly) bval = false;
                // EditedFormattedValue holds the pending checkbox state; the cell's Value still
                // has the old state at this point. A non-bool value ends the handler with no
                // write.
                if(m_Grid.dataGridView2.CurrentCell.EditedFormattedValue is bool)
                {
                    bval = (bool)m_Grid.dataGridView2.CurrentCell.EditedFormattedValue;
                }
                else
                {
                    Accessible = true;
                    return;
                }
                // While this is set, SetData returns at once, so any SetData call during the write
                // leaves m_Table and the grid unchanged.
                m_Editing = true;
                // Columns 2 and 3 are the disable and must-change-password flags, which live in
                // the logins table, not in the rights mask.
                if (m_Grid.dataGridView2.CurrentCell.ColumnIndex > 1 && m_Grid.dataGridView2.CurrentCell.ColumnIndex < 4)
                {
                    DataView parl = GetPar(m_Logins);
                    if (parl == null)
                    {
                        Accessible = true;
                        return;
                    }
                    // The hidden LOGIN_ID column holds the logins table Id; the flag is written
                    // only when exactly one login row matches it.
                    string select = "Id=" + row.Cells["LOGIN_ID"].Value.ToString();
                    DataRow[] resl = parl.Table.Select(select);
                    if (resl.Length == 1)
                    {
                        // Column 3 maps to Flags_MUST_CHANGE_PASSWORD and column 2 to
                        // Flags_DISABLED, following the column order SetData builds.
                        if (m_Grid.dataGridView2.CurrentCell.ColumnIndex == 3)
                        {
                            resl[0]["Flags_MUST_CHANGE_PASSWORD"] = bval;
                        }
                        else
                        {
                            resl[0]["Flags_DISABLED"] = bval;
                        }
                        resl[0].EndEdit();
                    }
                    m_Editing = false;
                    Accessible = true;
                    return;
                }
                // SetData leaves the hidden mask column DBNull for a login with neither a matching
                // DEFAULT privilege row nor a CORE_ACCESS row; such rows are never written.
                if (!(row.Cells["CAccessMask_Allowed"].Value is decimal))
                {
                    m_Editing = false;
                    Accessible = true;
                    return;
                }
                // Rebuilds the key of the rights row from the hidden columns; the security id is
                // compared as quoted text and the object id as a number.
                string s1 = "AccessKey_Sid_Type='"+row.Cells["CAccessKey_Sid_Type"].Value.ToString()+
                            "' AND AccessKey_Sid_Id='"+row.Cells["CAccessKey_Sid_Id"].Value.ToString()+
                            "' AND AccessKey_Oid_Type='"+row.Cells["CAccessKey_Oid_Type"].Value.ToString()+
                            "' AND AccessKey_Oid_Id="+row.Cells["CAccessKey_Oid_Id"].Value.ToString();

                decimal ba = (decimal)row.Cells["CAccessMask_Allowed"].Value;
                decimal bd = (decimal)row.Cells["CAccessMask_Denied"].Value;

                // A rights bit is written only when exactly one rights row matches these keys;
                // otherwise the toggle changes only the grid cell.
                DataRow[] result1 = par.Table.Select(s1);
                if (result1.Length == 1)
                {
                    // SetData sets no captions, so Caption equals the column name; toggling column
                    // 5 gives TABLE_WRITE, which maps to DB_RAW_WRITE, mask 8 with the fallback
                    // bitfield.
                    switch (m_Table.Columns[m_Grid.dataGridView2.CurrentCell.ColumnIndex].Caption)
                    {
                        case "TABLE_READ":
                            AssignAssistRights.SetValue(result1[0], bval, GetBitFieldItem(bit_ker_core, "DB_RAW_READ"));
                            break;
                        case "TABLE_WRITE":
                            AssignAssistRights.SetValue(result1[0], bval, GetBitFieldItem(bit_ker_core, "DB_RAW_WRITE"));
                            break;
                        case "DB":
                            AssignAssistRights.SetValue(result1[0], bval, GetBitFieldItem(bit_ker_core, "DB_WRITE"));
                            break;
                        case "TRACE_VIEW":
                            AssignAssistRights.SetValue(result1[0], bval, GetBitFieldItem(bit_ker_core, "TRACE_VIEW"));
                            break;
                        case "TRACE_MNG":
                            AssignAssistRights.SetValue(result1[0], bval, GetBitFieldItem(bit_ker_core, "TRACE_MNG"));
                            break;
                        case "STATISTIC_VIEW":
                            AssignAssistRights.SetValue(result1[0], bval, GetBitFieldItem(bit_ker_core, "STATISTIC_VIEW"));
                            break;
                    }
                }
                m_Editing = false;
                Accessible = true;
            }


            /// <summary>
            /// Rebuilds m_Table for the current group, or for the single login case, and rebinds
            /// the grid. The previously selected login is selected again when it is found, and its
            /// id is published.
            /// </summary>
            public override void SetData(SetDataEvent e)
            {
                // Skipped during a write from the dirty handler, and whenever the NotRefresh
                // parameter is the text true.
                if (m_Editing) return;
                string notrefresh = m_View.Accessor.FormatParam("Par(NotRefresh)");
                if (notrefresh == "true") return;
                m_LoginId = m_View.Accessor.FormatParam("Par(LoginId)");
                int index = -1;
                DataView parUser = GetPar(m_UserPar);
                if (parUser == null) return;
                string groupId = m_View.Accessor.FormatParam("Par(GroupId)");
                // No group id means no rebuild; the grid keeps its previous contents.
                if (groupId == null || groupId=="") return;

                // Columns 0 to 9 are the visible login, role, flag and rights columns; from column
                // 10 on they are hidden keys, the raw role and the login id. CellBeginEdit and the
                // dirty handler rely on these indices.
                m_Table = new System.Data.DataTable();
                m_DataSet = new DbDataSet();

                m_Table.Columns.Add("LOGIN", typeof(string));
                m_Table.Columns.Add("ROLE", typeof(string));
                m_Table.Columns.Add("LOGINS_DISABLE", typeof(bool));
                m_Table.Columns.Add("LOGINS_MUST_CHANGE", typeof(bool));
                m_Table.Columns.Add("TABLE_READ", typeof(bool));
                m_Table.Columns.Add("TABLE_WRITE", typeof(bool));
                m_Table.Columns.Add("DB", typeof(bool));
                m_Table.Columns.Add("TRACE_VIEW", typeof(bool));
                m_Table.Columns.Add("TRACE_MNG", typeof(bool));
                m_Table.Columns.Add("STATISTIC_VIEW", typeof(bool));


                m_Table.Columns.Add("CAccessKey_Sid_Type", typeof(string));
                m_Table.Columns.Add("CAccessKey_Sid_Id", typeof(decimal));
                m_Table.Columns.Add("CAccessKey_Oid_Type", typeof(string));
                m_Table.Columns.Add("CAccessKey_Oid_Id", typeof(decimal));
                m_Table.Columns.Add("CAccessMask_Allowed", typeof(decimal));
                m_Table.Columns.Add("CAccessMask_Denied", typeof(decimal));
                m_Table.Columns.Add("ENUM_ROLE", typeof(string));
                m_Table.Columns.Add("LOGIN_ID", typeof(decimal));

                DataRow[] resultrowsPar = null;

                // With group -1 and login id 1, the grid shows one row for login Id 1, taken
                // straight from the logins table without going through the users table.
                if (groupId == "-1" && m_LoginId == "1")
                {
                    DataView parl = GetPar(m_Logins);
                    string select = "Id=" + m_LoginId;
                    DataRow[] resl = parl.Table.Select(select);
                    if (resl.Length != 1) return;
                    DataRow nrow = m_Table.Rows.Add();
                    nrow["LOGIN"] = resl[0]["UserName_Login"].ToString();
                    nrow["ENUM_ROLE"] = resl[0]["Role"].ToString();
                    nrow["LOGIN_ID"] = resl[0]["Id"];
                    nrow["LOGINS_DISABLE"] = resl[0]["Flags_DISABLED"];
                    nrow["LOGINS_MUST_CHANGE"] = resl[0]["Flags_MUST_CHANGE_PASSWORD"];
                    // The role code is shown as localized text; a code not listed leaves the cell
                    // empty, while ENUM_ROLE keeps the raw code.
                    switch (resl[0]["Role"].ToString())
                    {
                        case "VICE_ADMIN":
                            nrow["ROLE"] = CommonUtils.National.GetText("USERS_VICE_ADMIN");
                            break;
                        case "MANAGER":
                            nrow["ROLE"] = CommonUtils.National.GetText("USERS_MANAGER");
                            break;
                        case "SUPER":
                            nrow["ROLE"] = CommonUtils.National.GetText("USERS_SUPER");
                            break;
                        case "VICE_SUPER":
                            nrow["ROLE"] = CommonUtils.National.GetText("USERS_VICE_SUPER");
                            break;
                        case "VICE_MANAGER":
                            nrow["ROLE"] = CommonUtils.National.GetText("USERS_VICE_MANAGER");
                            break;
                        case "USER":
                            nrow["ROLE"] = CommonUtils.National.GetText("USERS_USER");
                            break;
                        case "ADMIN":
                            nrow["ROLE"] = CommonUtils.National.GetText("USERS_ADMIN");
                            break;
                        default:
                            nrow["ROLE"] = "";
                            break;
                    }

                    DataView parRights = GetPar(m_Par);
                    if (parRights == null) return;
                    DbEnum dbEnumS = m_View.Accessor.GetEnumByName("SEC_LOGIN_ROLE");
                    if (dbEnumS == null) return;
                    decimal dval = 0;
                    dbEnumS.GetValue(resl[0]["Role"].ToString(), out dval);
                    // The role's numeric enum value selects the DEFAULT privilege row; when
                    // exactly one exists, the row starts with all rights off and placeholder keys
                    // before any CORE_ACCESS row is applied.
                    DataRow[] result1 = parRights.Table.Select("AccessKey_Sid_Type='DEFAULT' AND AccessKey_Sid_Id=0 AND AccessKey_Oid_Type='PRIVILEGE' AND AccessKey_Oid_Id=" + dval.ToString());
                    if (result1.Length == 1)
                    {
                        long ref_mask = Convert.ToInt64(result1[0]["AccessMask_Allowed"]);
                        nrow["TABLE_READ"] = false;
                        nrow["TABLE_WRITE"] = false;
                        nrow["DB"] = false;
                        nrow["TRACE_VIEW"] = false;
                        nrow["TRACE_MNG"] = false;
                        nrow["STATISTIC_VIEW"] = false;
                        
                        nrow["CAccessKey_Sid_Type"] = "LOGIN";
                        nrow["CAccessKey_Sid_Id"] = resl[0]["Id"];
                        nrow["CAccessKey_Oid_Type"] = "CORE_ACCESS";
                        nrow["CAccessKey_Oid_Id"] = 0;
                        nrow["CAccessMask_Allowed"] = 0;
                        // The placeholder denied mask sets all 32 bits, 4294967295, while the
                        // allowed mask is 0.
                        nrow["CAccessMask_Denied"] = UInt32.MaxValue;
                    }
                    // All LOGIN rights rows of this login are read, but only CORE_ACCESS rows are
                    // used; if there are several, the last one read sets the row.
                    string sel = "AccessKey_Sid_Type='" + "LOGIN" + "' AND AccessKey_Sid_Id=" + resl[0]["Id"];
                    DataRow[] result = parRights.Table.Select(sel);
                    foreach (DataRow row in result)
                    {
                        if ((string)row["AccessKey_Oid_Type"] == "CORE_ACCESS")
                        {

                            long allowedMask = Convert.ToInt64(row["AccessMask_Allowed"]);
                            // Each checkbox tests one bit of the allowed mask; with the fallback
                            // bitfield an allowed mask of 20 (16 + 4) sets TABLE_READ and
                            // TRACE_VIEW and clears TABLE_WRITE and DB.
                            nrow["TABLE_READ"] = (allowedMask & GetBitFieldItem(bit_ker_core, "DB_RAW_READ")) > 0;
                            nrow["TABLE_WRITE"] = (allowedMask & GetBitFieldItem(bit_ker_core, "DB_RAW_WRITE")) > 0;
                            nrow["DB"] = (allowedMask & GetBitFieldItem(bit_ker_core, "DB_WRITE")) > 0;
                            nrow["TRACE_VIEW"] = (allowedMask & GetBitFieldItem(bit_ker_core, "TRACE_VIEW")) > 0;
                            nrow["TRACE_MNG"] = (allowedMask & GetBitFieldItem(bit_ker_core, "TRACE_MNG")) > 0;
                            nrow["STATISTIC_VIEW"] = (allowedMask & GetBitFieldItem(bit_ker_core, "STATISTIC_VIEW")) > 0;
                            nrow["CAccessKey_Sid_Type"] = row["AccessKey_Sid_Type"];
                            nrow["CAccessKey_Sid_Id"] = row["AccessKey_Sid_Id"];
                            nrow["CAccessKey_Oid_Type"] = row["AccessKey_Oid_Type"];
                            nrow["CAccessKey_Oid_Id"] = row["AccessKey_Oid_Id"];
                            nrow["CAccessMask_Allowed"] = row["AccessMask_Allowed"];
                            nrow["CAccessMask_Denied"] = row["AccessMask_Denied"];
                        }
                    }
                }
                else
                {
                    // Users of the group, sorted by the user name column; the group id is inserted
                    // into the filter without quotes.
                    resultrowsPar = parUser.Table.Select(m_UserColGroupName + "=" + groupId, m_UserColName);
                    if (resultrowsPar == null) return;
                    foreach (DataRow rowPar in resultrowsPar)
                    {
                        DataView parl = GetPar(m_Logins);
                        if (parl == null) continue;
                        string select = "ParentSid_Type='USER' AND ParentSid_Id="+rowPar[m_UserColId].ToString();
                        DataRow[] resl = parl.Table.Select(select);
                        // A user with no login of parent type USER, or with several, gets no grid
                        // row.
                        if (resl.Length != 1) continue;

                        DataRow nrow = m_Table.Rows.Add();
                        // Stores the position of the login given by the LoginId parameter so the
                        // selection can be restored after rebinding.
                        if (m_LoginId != null && m_LoginId == resl[0]["Id"].ToString())
                        {
                            index = m_Table.Rows.Count - 1;
                        }
                        nrow["LOGIN"] = resl[0]["UserName_Login"].ToString();
                        nrow["ENUM_ROLE"] = resl[0]["Role"].ToString();
                        nrow["LOGIN_ID"] = resl[0]["Id"];
                        nrow["LOGINS_DISABLE"] = resl[0]["Flags_DISABLED"];
                        nrow["LOGINS_MUST_CHANGE"] = resl[0]["Flags_MUST_CHANGE_PASSWORD"];
                        switch (resl[0]["Role"].ToString())
                        {
                            case "VICE_ADMIN":
                                nrow["ROLE"] = CommonUtils.National.GetText("USERS_VICE_ADMIN");
                                break;
                            case "MANAGER":
                                nrow["ROLE"] = CommonUtils.National.GetText("USERS_MANAGER");
                                break;
                            case "SUPER":
                                nrow["ROLE"] = CommonUtils.National.GetText("USERS_SUPER");
                                break;
                            case "VICE_SUPER":
                                nrow["ROLE"] = CommonUtils.National.GetText("USERS_VICE_SUPER");
                                break;
                            case "VICE_MANAGER":
                                nrow["ROLE"] = CommonUtils.National.GetText("USERS_VICE_MANAGER");
                                break;
                            case "USER":
                                nrow["ROLE"] = CommonUtils.National.GetText("USERS_USER");
                                break;
                            case "ADMIN":
                                nrow["ROLE"] = CommonUtils.National.GetText("USERS_ADMIN");
                                break;
                            default:
                                nrow["ROLE"] = "";
                                break;
                        }

                        // The row has already been added, so a missing rights table or role enum
                        // still leaves a row with the login data and empty rights cells.
                        DataView parRights = GetPar(m_Par);
                        if (parRights == null) continue;
                        DbEnum dbEnumS = m_View.Accessor.GetEnumByName("SEC_LOGIN_ROLE");
                        if (dbEnumS == null) continue;
                        decimal dval = 0;
                        dbEnumS.GetValue(resl[0]["Role"].ToString(), out dval);
                        DataRow[] result = parRights.Table.Select("AccessKey_Sid_Type='DEFAULT' AND AccessKey_Sid_Id=0 AND AccessKey_Oid_Type='PRIVILEGE' AND AccessKey_Oid_Id=" + dval.ToString());
                        if (result.Length == 1)
                        {
                            long ref_mask = Convert.ToInt64(result[0]["AccessMask_Allowed"]);
                            nrow["TABLE_READ"] = false;
                            nrow["TABLE_WRITE"] = false;
                            nrow["DB"] = false;
                            nrow["TRACE_VIEW"] = false;
                            nrow["TRACE_MNG"] = false;
                            nrow["STATISTIC_VIEW"] = false;
                            nrow["CAccessKey_Sid_Type"] = "LOGIN";
                            nrow["CAccessKey_Sid_Id"] = resl[0]["Id"];
                            nrow["CAccessKey_Oid_Type"] = "CORE_ACCESS";
                            nrow["CAccessKey_Oid_Id"] = dval;
                            nrow["CAccessMask_Allowed"] = 0;
                            nrow["CAccessMask_Denied"] = UInt32.MaxValue;
                        }
                        string sel = "AccessKey_Sid_Type='" + "LOGIN" + "' AND AccessKey_Sid_Id=" + resl[0]["Id"];
                        DataRow[] result1 = parRights.Table.Select(sel);
                        foreach (DataRow row in result1)
                        {
                            if ((string)row["AccessKey_Oid_Type"] == "CORE_ACCESS") 
                            {
                                long allowedMask = Convert.ToInt64(row["AccessMask_Allowed"]);
                                nrow["TABLE_READ"] = (allowedMask & GetBitFieldItem(bit_ker_core, "DB_RAW_READ")) > 0;
                                nrow["TABLE_WRITE"] = (allowedMask & GetBitFieldItem(bit_ker_core, "DB_RAW_WRITE")) > 0;
                                nrow["DB"] = (allowedMask & GetBitFieldItem(bit_ker_core, "DB_WRITE")) > 0;
                                nrow["TRACE_VIEW"] = (allowedMask & GetBitFieldItem(bit_ker_core, "TRACE_VIEW")) > 0;
                                nrow["TRACE_MNG"] = (allowedMask & GetBitFieldItem(bit_ker_core, "TRACE_MNG")) > 0;
                                nrow["STATISTIC_VIEW"] = (allowedMask & GetBitFieldItem(bit_ker_core, "STATISTIC_VIEW")) > 0;
                                nrow["CAccessKey_Sid_Type"] = row["AccessKey_Sid_Type"];
                                nrow["CAccessKey_Sid_Id"] = row["AccessKey_Sid_Id"];
                                nrow["CAccessKey_Oid_Type"] = row["AccessKey_Oid_Type"];
                                nrow["CAccessKey_Oid_Id"] = row["AccessKey_Oid_Id"];
                                nrow["CAccessMask_Allowed"] = row["AccessMask_Allowed"];
                                nrow["CAccessMask_Denied"] = row["AccessMask_Denied"];
                            }
                        }
                    }
                }
                // The handlers are detached while the table is rebound, so rebinding
                // and clearing the selection do not trigger edits or selection publishing. They
                // are attached again at the end of this method.
                m_Grid.dataGridView2.CurrentCellDirtyStateChanged -= new EventHandler(dataGridView2_CurrentCellDirtyStateChanged);
                m_Grid.dataGridView2.CurrentCellChanged -= new EventHandler(dataGridView2_CurrentCellChanged);
                if (m_DataSet.Tables.Count == 0)
                {
                    m_DataSet.Tables.Add(m_Table);
                }
                // The grid is bound to the data set by table name, which regenerates the inner
                // grid's columns from m_Table.
                m_Grid.dataGridView2.DataSource = m_DataSet;
                m_Grid.dataGridView2.DataMember = m_DataSet.Tables[0].TableName;
                // The login and role columns get no lower header text.
                m_Grid.dataGridView2.Columns[0].HeaderText = "";
                m_Grid.dataGridView2.Columns[1].HeaderText = "";

                // Set again after each rebind, because the regenerated columns lose the earlier
                // settings; the dirty handler sets the same flags.
                m_Grid.dataGridView2.Columns[0].ReadOnly = true;
                m_Grid.dataGridView2.Columns[1].ReadOnly = true;

                // Header texts come from localization keys, and each key is also stored in the
                // column's Tag.
                m_Grid.dataGridView2.Columns[4].HeaderText = CommonUtils.National.GetText("RIGHTS_MAN_TABLE_READ");
                m_Grid.dataGridView2.Columns[5].HeaderText = CommonUtils.National.GetText("RIGHTS_MAN_TABLE_WRITE");
                m_Grid.dataGridView2.Columns[4].Tag = "RIGHTS_MAN_TABLE_READ";
                m_Grid.dataGridView2.Columns[5].Tag = "RIGHTS_MAN_TABLE_WRITE";

                m_Grid.dataGridView2.Columns[6].HeaderText = CommonUtils.National.GetText("RIGHTS_MAN_TABLE_WRITE");
                m_Grid.dataGridView2.Columns[7].HeaderText = CommonUtils.National.GetText("RIGHTS_MAN_SEE");
                m_Grid.dataGridView2.Columns[6].Tag = "RIGHTS_MAN_TABLE_WRITE";
                m_Grid.dataGridView2.Columns[7].Tag = "RIGHTS_MAN_SEE";

                m_Grid.dataGridView2.Columns[8].HeaderText = CommonUtils.National.GetText("RIGHTS_MAN_ENABLE");
                m_Grid.dataGridView2.Columns[9].HeaderText = CommonUtils.National.GetText("RIGHTS_MAN_SEE");
                m_Grid.dataGridView2.Columns[8].Tag = "RIGHTS_MAN_ENABLE";
                m_Grid.dataGridView2.Columns[9].Tag = "RIGHTS_MAN_SEE";

                m_Grid.dataGridView2.Columns[2].HeaderText = CommonUtils.National.GetText("RIGHTS_DISABLE");
                m_Grid.dataGridView2.Columns[3].HeaderText = CommonUtils.National.GetText("RIGHTS_MUST_CHANGE_PASS");
                m_Grid.dataGridView2.Columns[2].Tag = "RIGHTS_DISABLE";
                m_Grid.dataGridView2.Columns[3].Tag = "RIGHTS_MUST_CHANGE_PASS";



                // The hidden columns stay in the table, so the dirty handler can still read keys,
                // the raw role and the login id by name.
                for (int i = 10; i < m_Grid.dataGridView2.Columns.Count; ++i)
                    m_Grid.dataGridView2.Columns[i].Visible = false;
                // Selection is cleared so that only the restored login, if any, ends up selected.
                foreach (DataGridViewRow row in m_Grid.dataGridView2.Rows) 
                {
                    row.Selected = false;
                }
                // The index is checked against the grid's row count before use, and the login id
                // is published here because CurrentCellChanged is still detached.
                if (index != -1 && index<m_Grid.dataGridView2.Rows.Count)
                {
                    m_View.ProvidedUpdateBegin();
                    m_View.SetProvidedPar("LoginIdLogin", (decimal)m_Table.Rows[index]["LOGIN_ID"]);
                    m_View.ProvidedUpdateEnd();
                    m_Grid.dataGridView2.Rows[index].Selected = true;
                    m_Grid.dataGridView2.FirstDisplayedScrollingRowIndex=index;
                }
                // Runs after the lower columns are configured and before the two handlers are
                // reattached.
                m_Grid.ColumnsChanged();
                m_Grid.dataGridView2.CurrentCellDirtyStateChanged += new EventHandler(dataGridView2_CurrentCellDirtyStateChanged);
                m_Grid.dataGridView2.CurrentCellChanged += new EventHandler(dataGridView2_CurrentCellChanged);
            }
            /// <summary>
            /// Disabling makes the whole inner grid read-only; CellBeginEdit still limits which
            /// cells can be edited while it is enabled.
            /// </summary>
            public override void SetEnabled(bool value)
            {
                m_Grid.dataGridView2.ReadOnly = !value;
            }
        }
    }
}
