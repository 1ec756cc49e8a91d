/*
 * A user control that lists users with their logins and lets the operator create, rename and
 * delete logins and change passwords from a context menu. Init reads a UserRightsMain.Def
 * parameter, registers the users, SEC_LOGINS and optional groups parameters, and hands their
 * indices to an AssignUserRights that fills listView1. It also reads SEC_PASSWORDS and enables the
 * password item only once that read is done. Selecting a row publishes UserId, GroupId, LoginId
 * and NotRefresh inside one provided-update block. Edits either change cached SEC_LOGINS or
 * SEC_PASSWORDS rows or run named DbXmlExecutor commands, and UserLogin is the array handed to
 * GetMissingLogins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using CommonUtils;
using CC = AdminAPI.CC;
using Wrapper;

namespace AdminAPI.Misc.Security
{
	public class UserRightsList : Wrapper.DbBasicView
	{
        /// <summary>
        /// Write-only. Shows or hides the generate-logins item together with its separator.
        /// </summary>
        public bool ShowLoginGenerator
        {
            set
            {
                toolStripSeparator1.Visible = value;
                miGenerateLogins.Visible = value;
            }
        }

		public UserRightsList()
		{
			InitializeComponent();
		}

		public override void Init()
		{
            // Indices are reset first, so any parameter other than a UserRightsMain.Def leaves
            // nothing registered and m_AssignUserRights unset.
            m_Users = -1;
			m_Logins = -1;
			m_Groups = -1;
            m_LoginChanged = false;

            if (m_Parameter != null && m_Parameter is UserRightsMain.Def)
            {
                UserRightsMain.Def d = (UserRightsMain.Def)m_Parameter;

                m_Users = AddNeededPar(d.m_Users.m_TableName, d.m_Users.m_Pars,
                    d.m_Users.m_NeededColumns, d.m_Users.m_Filter, d.m_Users.m_Sort);

                // Logins always come from SEC_LOGINS, sorted by UserName_Login. They carry the
                // columns AssignUserRights registers plus Flags.
                m_Logins = AddNeededPar("SEC_LOGINS", "", "UserName_Login,PasswId," +
                    "ParentSid_Type,ParentSid_Id,Flags,Role", null, "UserName_Login");

                // Groups are optional. Without them m_Groups stays -1, and AssignUserRights puts
                // all users into one group.
                if (d.m_Groups != null)
                {
                    m_Groups = AddNeededPar(d.m_Groups.m_TableName, d.m_Groups.m_Pars,
                        d.m_Groups.m_NeededColumns, d.m_Groups.m_Filter, d.m_Groups.m_Sort);
                }


                // The Def fields are passed in the order AssignUserRights.Def's constructor
                // expects: names, group names, then ids.
                m_AssignUserRights = new AssignUserRights(this, listView1,
                    m_Users, m_Groups, m_Logins,
                    new AssignUserRights.Def(d.m_UsersColName, d.m_UsersColGroupName,
                            d.m_GroupsColName, d.m_GroupsColGroupName,
                            d.m_UsersColId, d.m_GroupColId));


                AddAssign(m_AssignUserRights);

                // Splits the control width between the user and login columns, 2 pixels less each.
                // For example, a width of 201 gives 201 / 2 = 100, minus 2, so 98 each.
                listView1.Columns[0].Width = (Width / 2) - 2;
                listView1.Columns[1].Width = (Width / 2) - 2;

                Accessor.Begin(new WrapperVoidDel(ReadDone));
                Accessor.ReadRows("SEC_PASSWORDS", "");
                Accessor.End();

                // The item stays disabled here, and ReadDone, the callback of the SEC_PASSWORDS
                // read, enables it. The password handler reads that table and returns if it is
                // missing.
                změnitHesloToolStripMenuItem.Enabled = false;

                // The handler recolors rows only while this view is visible.
                MainSettings.SettingsChanged += new WrapperVoidDel(GlobalSettings_SettingsChanged);
            }

        }

        private void GlobalSettings_SettingsChanged()
        {
            if (Visible)
            {
                m_AssignUserRights.SetItemColors();
            }
        }

		private void ReadDone()
		{
            změnitHesloToolStripMenuItem.Enabled = true;
		}

        //-----------------------------------------------------------------------------

		private void listView1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Every branch below sets the same four parameters inside this one Begin/End pair.
			ProvidedUpdateBegin();

            if (this.listView1.SelectedItems != null)
			{
				if (listView1.SelectedItems.Count == 1)
				{
                    AssignUserRights.UserItem item =
                        (AssignUserRights.UserItem)listView1.SelectedItems[0];

                    // SubItems[0] is the name cell and SubItems[1] is the login cell added by
                    // AssignUserRights, so Count > 1 means the user has a login.
                    if (item.SubItems.Count > 1)
                    {
                        AssignUserRights.UserSubItem subItem =
                                            (AssignUserRights.UserSubItem)item.SubItems[1];

                        // musi se predat prvni cislo sid z tabulky SEC_LOGINS
                        // aby se zobrazil enable login
                        SetProvidedPar("LoginId", subItem.m_Row["Id"]);
                    }
                    else
                    {
                        // -1 means no login, the same value used when nothing is selected.
                        SetProvidedPar("LoginId", Convert.ToDecimal(-1));
                    }

                    // For the Admin row, both GroupId and UserId are -1.
                    SetProvidedPar("GroupId", item.m_Value1);
					SetProvidedPar("UserId", item.m_Value);

                    //pokud se recidla zmena prihlasovaciho jmena udela refresh
                    SetProvidedPar("NotRefresh", (m_LoginChanged ? "true" : "false"));
                    // The flag is consumed by the first selection change after a login edit, so
                    // only that change sends NotRefresh true.
                    m_LoginChanged = false;
				}
				else
				{
					// MultiSelect is off, so this branch is reached when nothing is selected.
					SetProvidedPar("GroupId", Convert.ToDecimal(-1));
                    SetProvidedPar("UserId", Convert.ToDecimal(-1));
                    SetProvidedPar("LoginId", Convert.ToDecimal(-1));
					SetProvidedPar("NotRefresh", "false");
				}
			}
			else
			{
                SetProvidedPar("GroupId", Convert.ToDecimal(-1));
                SetProvidedPar("UserId", Convert.ToDecimal(-1));
                SetProvidedPar("LoginId", Convert.ToDecimal(-1));
                SetProvidedPar("NotRefresh", "false");
			}

			ProvidedUpdateEnd();
		}

        //------------------------------------------------

        private void změnitHesloToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // The login's Id becomes the owner of a new password, while its PasswId locates an
            // existing SEC_PASSWORDS row.
            if (this.listView1.SelectedItems != null)
            {
                AssignUserRights.UserItem item =
                    (AssignUserRights.UserItem)listView1.SelectedItems[0];
                if (item.SubItems.Count > 1)
                {
                    AssignUserRights.UserSubItem subItem =
                                    (AssignUserRights.UserSubItem)item.SubItems[1];
                    decimal subItemName = (decimal)subItem.m_Row["Id"];

                    DataTable table = (DataTable)Accessor.GetTable("SEC_PASSWORDS");
                    if (table == null) return;

                    DbStdName dialog = new DbStdName();

                    if (dialog.ShowDialog(false, "", "RIGHTS_CHANGE_PASS", "RIGHTS_PASSWD") == DialogResult.OK)
                    {
                        string to = dialog.textBox1.Text;

                        DataRow[] rows = table.Select("Id=" +
                                       ((AssignUserRights.UserSubItem)item.SubItems[1]).m_Row["PasswId"].ToString());
                        // With no password row yet, InsertPassword receives the new text and the
                        // login Id, and the cached table is left as is. With exactly one row, its
                        // Text is replaced in place and EndEdit ends the edit. With more rows,
                        // nothing happens.
                        if (rows.Length == 0)
                        {
                            DbXmlExecutor.Execute("InsertPassword", null, to, subItemName);
                            return;
                        }
                        else if (rows.Length == 1)
                        {
                            rows[0]["Text"] = (DbSecuredColumn)to;
                            rows[0].EndEdit();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets item states from the selection. Changing the password needs a login cell. Changing
        /// or creating a login needs a row whose m_Value is not -1, which excludes Admin. Deleting
        /// needs both.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            AssignUserRights.UserItem item = null;
            if (this.listView1.SelectedItems.Count > 0)
                item = (AssignUserRights.UserItem)listView1.SelectedItems[0];

            změnitHesloToolStripMenuItem.Enabled = item != null && listView1.SelectedItems[0].SubItems.Count > 1;
            změnitLoginToolStripMenuItem.Enabled = item != null && !item.m_Value.Equals(Convert.ToDecimal(-1));

            if (item != null && !item.m_Value.Equals(Convert.ToDecimal(-1))
                             && listView1.SelectedItems[0].SubItems.Count > 1)
            {
                // The caption switches between change and create, depending on whether the row
                // already has a login cell.
                změnitLoginToolStripMenuItem.Text =
                    National.GetText("RIGHTS_CHANGE_LOGIN");
            }
            else
            {
                změnitLoginToolStripMenuItem.Text =
                    National.GetText("RIGHTS_CREATE_LOGIN");
            }

            odstranitLoginToolStripMenuItem.Enabled = item != null && !item.m_Value.Equals(Convert.ToDecimal(-1))
                                     && listView1.SelectedItems[0].SubItems.Count > 1;
        }

        private void změnitLoginToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // With a login cell, the existing login row is edited in place. Without one, a new
            // login is created through a DbXmlExecutor command.
            if (this.listView1.SelectedItems != null)
            {
                AssignUserRights.UserItem item =
                    (AssignUserRights.UserItem)listView1.SelectedItems[0];

                AssignUserRights.UserSubItem subItem = null;
                if (item.SubItems.Count > 1) subItem = (AssignUserRights.UserSubItem)item.SubItems[1];

                // Roles offered for a login, ADMIN and NOBODY excluded. The list order fixes the
                // dialog indices: VICE_ADMIN 0 through USER 5.
                List<CC.Add.CCAddNameTypeItem> items = new List<CC.Add.CCAddNameTypeItem>();
                items.Add(new CC.Add.CCAddNameEnumItem("USERS_VICE_ADMIN", "VICE_ADMIN"));
                items.Add(new CC.Add.CCAddNameEnumItem("USERS_MANAGER", "MANAGER"));
                items.Add(new CC.Add.CCAddNameEnumItem("USERS_SUPER", "SUPER"));
                items.Add(new CC.Add.CCAddNameEnumItem("USERS_VICE_SUPER", "VICE_SUPER"));
                items.Add(new CC.Add.CCAddNameEnumItem("USERS_VICE_MANAGER", "VICE_MANAGER"));
                items.Add(new CC.Add.CCAddNameEnumItem("USERS_USER", "USER"));

                if (item.SubItems.Count > 1)
                {
                    // Preselects the login's current role. A role missing from the list, such as
                    // ADMIN, leaves index 0, which is VICE_ADMIN.
                    int index = 0;
                    int i = 0;
                    foreach (CC.Add.CCAddNameEnumItem it in items)
                    {
                        if (subItem.m_Row["Role"].Equals(it.m_Value))
                        {
                            index = i;
                            break;
                        }
                        ++i;
                    }

                    CC.Add.AddNameType f = new CC.Add.AddNameType(items, "RIGHTS_CHANGE_LOGIN", "RIGHTS_LOGIN", index);
                    // The pattern allows only ASCII letters, digits and spaces, and an empty
                    // string also matches it.
                    f.textBox1.Regexp = @"^[a-zA-Z0-9 ]*$";
                    f.textBox1.Text = subItem.Text;
                    bool reedit = false;
                    string reeditValue = subItem.Text;
                    // Reopens the dialog, showing the rejected name, while that name belongs to
                    // another SEC_LOGINS row. Cancelling returns with no change. Rows with this
                    // login's own Id are skipped, so keeping the current name is accepted.
                    do
                    {
                        if (f.ShowDialog(reedit, reeditValue) != DialogResult.OK)
                            return;

                        //overi jestli jemno neexistuje u jineho uzivatele
                        reedit = false;

                        DataTable table = (DataTable)Accessor.GetTable("SEC_LOGINS");
                        if (table == null) return;

                        DataRow[] users = table.Select("UserName_Login='" + f.textBox1.Text + "'");
                        if (users == null) return;

                        foreach (DataRow user in users)
                        {
                            if ((decimal)user["Id"] != (decimal)subItem.m_Row["Id"])
                            {
                                reedit = true;
                                reeditValue = f.textBox1.Text;
                                break;
                            }
                        }
                    }
                    while (reedit);

                    // The new role and name go straight into the login's DataRow. m_LoginChanged
                    // makes the next selection change publish NotRefresh true.
                    m_LoginChanged = true;
                    subItem.m_Row["Role"] = ((CC.Add.CCAddNameEnumItem)f.comboBox1.SelectedItem).m_Value;
                    subItem.m_Row["UserName_Login"] = f.textBox1.Text;
                }
                else
                {
                    // Index 5 preselects USER. When creating, any existing row with the same name
                    // reopens the dialog, since no own row exists yet.
                    AddLoginPaswd addLoginPasswd =
                            new AddLoginPaswd(items, "RIGHTS_CREATE_LOGIN", "RIGHTS_LOGIN", 5);
                    addLoginPasswd.textBox1.Regexp = @"^[a-zA-Z0-9 ]*$";
                    bool reedit = false;
                    string reeditValue = addLoginPasswd.textBox1.Text;
                    do
                    {
                        if (addLoginPasswd.ShowDialog(reedit, reeditValue) != DialogResult.OK)
                            return;

                        reedit = false;

                        DataTable table = (DataTable)Accessor.GetTable("SEC_LOGINS");
                        if (table == null) return;

                        DataRow[] rows = table.Select("UserName_Login='" + addLoginPasswd.textBox1.Text + "'");
                        if (rows == null) return;

                        if (rows.Length > 0)
                        {
                            reedit = true;
                            reeditValue = addLoginPasswd.textBox1.Text;
                        }
                    }
                    while (reedit);

                    // PasswordSet chooses InsertLoginAndPasswd, which also takes the password, or
                    // InsertLogin without it. Both pass the name, the chosen role, the user id as
                    // parent, type USER and false.
                    if (addLoginPasswd.PasswordSet)
                    {
                        DbXmlExecutor.Execute("InsertLoginAndPasswd", null, addLoginPasswd.textBox1.Text,
                            ((CC.Add.CCAddNameEnumItem)addLoginPasswd.comboBox1.SelectedItem).m_Value,
                            (decimal)item.m_Value,
                            addLoginPasswd.Password,
                            "USER", false);
                    }
                    else
                    {
                        DbXmlExecutor.Execute("InsertLogin", null, addLoginPasswd.textBox1.Text,
                            ((CC.Add.CCAddNameEnumItem)addLoginPasswd.comboBox1.SelectedItem).m_Value,
                            (decimal)item.m_Value, "USER", false);
                    }
                }
                return;
            }
        }

        /// <summary>
        /// Runs DeleteLogin with the login row's Id. A row without a login cell does nothing.
        /// </summary>
        private void odstranitLoginToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            if (this.listView1.SelectedItems != null && listView1.SelectedItems.Count > 0)
            {
                AssignUserRights.UserItem item =
                    (AssignUserRights.UserItem)listView1.SelectedItems[0];

                AssignUserRights.UserSubItem subItem = null;
                if (item.SubItems.Count > 1) subItem = (AssignUserRights.UserSubItem)item.SubItems[1];
                else return;

                DbXmlExecutor.Execute("DeleteLogin", null, (decimal)subItem.m_Row["Id"]);
            }
        }

        /// <summary>
        /// Selects the item in group group_id whose login Id equals login_id and deselects the
        /// other items with logins in that group. For example, "-1" with id 1 selects the Admin
        /// row. Only the first group with that Name is searched, and items without a login cell are
        /// left unchanged.
        /// </summary>
        public void SelectRow(string group_id, decimal login_id)
        {
            // Detached so this programmatic selection does not republish UserId, GroupId and
            // LoginId. Only NotRefresh true is published, once per match.
            this.listView1.SelectedIndexChanged -= new EventHandler(this.listView1_SelectedIndexChanged);
            foreach (ListViewGroup group in listView1.Groups)
            {
                if (group.Name == group_id)
                {
                    foreach (ListViewItem item in group.Items)
                    {
                        if (item.SubItems.Count >= 2)
                        {
                            if ((decimal)((AssignUserRights.UserSubItem)item.SubItems[1]).m_Row["Id"] == login_id)
                            {
                                item.Selected = true;
                                item.EnsureVisible();

                                ProvidedUpdateBegin();
                                SetProvidedPar("NotRefresh", "true");
                                ProvidedUpdateEnd();
                            }
                            else
                            {
                                item.Selected = false;
                            }
                        }
                    }
                    break;
                }
            }
            // Reattached even when nothing matched.
            this.listView1.SelectedIndexChanged += new EventHandler(this.listView1_SelectedIndexChanged);
        }



        /// <summary>
        /// BeginUpdate pairs with EndUpdate in UpdateDone, which GetMissingLogins calls back. A
        /// fresh UserLogin array is passed to receive the data.
        /// </summary>
        private void miGenerateLogins_Click(object sender, EventArgs e)
        {
            BeginUpdate();
            DbXmlExecutor.Execute("GetMissingLogins", UpdateDone, new UserLogin());
        }

        private void UpdateDone(DbXmlTask t)
        {
            EndUpdate();
        }

        #region UserLogin
        /// <summary>
        /// Growable array exchanged with DbXmlExecutor. Get appends a new UserLoginItem only when
        /// index equals the current count; for example, with 2 items Get(2) creates the third.
        /// </summary>
        public class UserLogin : IDbXmlArray
        {
            /// <summary>Parent types of a login (SEC_LOGINS.ParentSid_Type): USER a CCT_USERS row, GROUP a
            /// CCT_GROUPS row, SPK_USER a user of the Users view (ELLELIX_SRVT_USERS).</summary>
            public enum Type
            {
                USER,
                GROUP,
                SPK_USER,
            };

            #region UserLoginItem
            /// <summary>
            /// Record whose Id, Name and Login are addressed by member name. Insert starts true and
            /// becomes false once a Login is set explicitly.
            /// </summary>
            class UserLoginItem : IDbXmlStruct
            {
                public bool Insert = true;
                public decimal Id;
                public string Name;
                public string Login;

                /// <summary>
                /// Any member other than the three returns null.
                /// </summary>
                public object Get(string member)
                {
                    switch (member)
                    {
                        #region pouzite
                        case "Id": return Id;
                        case "Name": return Name;
                        case "Login": return Login;
                        #endregion pouzite
                    }
                    return null;
                }

                public void Set(string member, object value)
                {
                    switch (member)
                    {
                        #region pouzite
                        case "Id": Id = Convert.ToDecimal(value);
                            break;
                        case "Name": Name = Convert.ToString(value);
                            // Derives Login from Name: lower-case it, remove runs of whitespace
                            // and dots, then strip diacritics. For example, "A. B Cd" gives
                            // "abcd".
                            GenerateLogin();
                            break;
                        case "Login": Login = Convert.ToString(value);
                            // An explicit Login replaces the generated one. If Name is set
                            // afterwards, Login is regenerated, but Insert stays false.
                            Insert = false;
                            break;
                        #endregion pouzite
                    }
                }

                private void GenerateLogin()
                {
                    Login = Utils.RemoveDiacritics(System.Text.RegularExpressions.Regex.Replace(Name.ToLower(), @"[\s.]+", ""));
                }

                /// <summary>
                /// Reports the same three members that Get and Set handle.
                /// </summary>
                public bool Has(string member)
                {
                    switch (member)
                    {
                        #region pouzite
                        case "Id":
                            return true;
                        case "Name":
                            return true;
                        case "Login":
                            return true;
                        #endregion pouzite
                    }
                    return false;
                }

                public UserLoginItem()
                {
                }

            }
            #endregion UserLoginItem

            private ArrayList m_Data;

            public UserLogin()
            {
                m_Data = new ArrayList();
            }

            public object Get(decimal index)
            {
                if (m_Data.Count == (int)index)
                {
                    m_Data.Add(new UserLoginItem());
                }
                return m_Data[(int)index];
            }

            /// <summary>
            /// Replaces an existing slot, so index must be below Length.
            /// </summary>
            public void Set(decimal index, object value)
            {
                m_Data[(int)index] = value;
            }


            public decimal Length
            {
                get
                {
                    return m_Data.Count;
                }
            }

        }
        #endregion UserLogin

        #region Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ListViewGroup listViewGroup1 = new System.Windows.Forms.ListViewGroup("ListViewGroup", System.Windows.Forms.HorizontalAlignment.Left);
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.změnitLoginToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.změnitHesloToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.odstranitLoginToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.miGenerateLogins = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.listView1.ContextMenuStrip = this.contextMenuStrip1;
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.FullRowSelect = true;
            listViewGroup1.Header = "ListViewGroup";
            listViewGroup1.Name = "listViewGroup1";
            this.listView1.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
            listViewGroup1});
            this.listView1.HideSelection = false;
            this.listView1.Location = new System.Drawing.Point(0, 0);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(201, 435);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Tag = "RIGHTS_USER";
            this.columnHeader1.Text = "Uživatel";
            this.columnHeader1.Width = 90;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Tag = "RIGHTS_LOGIN";
            this.columnHeader2.Text = "Login";
            this.columnHeader2.Width = 90;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.změnitLoginToolStripMenuItem,
            this.změnitHesloToolStripMenuItem,
            this.odstranitLoginToolStripMenuItem,
            this.toolStripSeparator1,
            this.miGenerateLogins});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(179, 120);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // změnitLoginToolStripMenuItem
            // 
            this.změnitLoginToolStripMenuItem.Name = "změnitLoginToolStripMenuItem";
            this.změnitLoginToolStripMenuItem.Size = new System.Drawing.Size(178, 22);
            this.změnitLoginToolStripMenuItem.Tag = "RIGHTS_CHANGE_LOGIN";
            this.změnitLoginToolStripMenuItem.Text = "Změnit login";
            this.změnitLoginToolStripMenuItem.Click += new System.EventHandler(this.změnitLoginToolStripMenuItem_Click);
            // 
            // změnitHesloToolStripMenuItem
            // 
            this.změnitHesloToolStripMenuItem.Name = "změnitHesloToolStripMenuItem";
            this.změnitHesloToolStripMenuItem.Size = new System.Drawing.Size(178, 22);
            this.změnitHesloToolStripMenuItem.Tag = "RIGHTS_CHANGE_PASS";
            this.změnitHesloToolStripMenuItem.Text = "Změnit heslo";
            this.změnitHesloToolStripMenuItem.Click += new System.EventHandler(this.změnitHesloToolStripMenuItem_Click);
            // 
            // odstranitLoginToolStripMenuItem
            // 
            this.odstranitLoginToolStripMenuItem.Name = "odstranitLoginToolStripMenuItem";
            this.odstranitLoginToolStripMenuItem.Size = new System.Drawing.Size(178, 22);
            this.odstranitLoginToolStripMenuItem.Tag = "RIGHTS_REMOVE_LOGIN";
            this.odstranitLoginToolStripMenuItem.Text = "Odstranit login";
            this.odstranitLoginToolStripMenuItem.Click += new System.EventHandler(this.odstranitLoginToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(175, 6);
            // 
            // miGenerateLogins
            // 
            this.miGenerateLogins.Name = "miGenerateLogins";
            this.miGenerateLogins.Size = new System.Drawing.Size(178, 22);
            this.miGenerateLogins.Tag = "RIGHTS_GENERATE_LOGINS";
            this.miGenerateLogins.Text = "Vygenerovat loginy";
            this.miGenerateLogins.Click += new System.EventHandler(this.miGenerateLogins_Click);
            // 
            // UserRightsList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listView1);
            this.Name = "UserRightsList";
            this.Size = new System.Drawing.Size(201, 435);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
        #endregion Designer generated code

        /// <summary>
        /// Parameter indices returned by AddNeededPar, or -1 when not registered.
        /// </summary>
        private int m_Users;
		private int m_Logins;
		private int m_Groups;
        /// <summary>
        /// Set by a login edit and cleared by the next selection change.
        /// </summary>
        private bool m_LoginChanged;

        private AssignUserRights m_AssignUserRights;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem změnitLoginToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem změnitHesloToolStripMenuItem;
        private ToolStripMenuItem odstranitLoginToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem miGenerateLogins;
    }
}
