/*
 * Fills a WinForms ListView with users, each grouped by its group and paired with its login name,
 * and colors every row by the login's role. The constructor registers the groups (optional), users
 * and logins data parameters with the DbAssignCommon base and keeps the index each call returns.
 * SetData reads those parameters back through GetPar and rebuilds the list from scratch. UserItem
 * and UserSubItem carry the ids and the login DataRow, so handlers can act on the selected row,
 * and both re-derive their text through National when the language changes.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using Wrapper;
using CommonUtils;

namespace AdminAPI.Misc.Security
{
    public class AssignUserRights : DbAssignCommon
    {
        #region UserItem
        /// <summary>
        /// List row for one user or for the built-in Admin entry. Its color follows the role
        /// string, and for the Admin row m_Value and m_Value1 are both decimal -1.
        /// </summary>
        public class UserItem : ListViewItem, INational
        {
            private bool m_IsNational;
            /// <summary>
            /// User id as read from the users id column. SetData compares it with Equals to restore
            /// the selection after a rebuild.
            /// </summary>
            public object m_Value;
            /// <summary>
            /// Value of the user's group column. The hosting view publishes it as GroupId.
            /// </summary>
            public object m_Value1;
            /// <summary>
            /// Untranslated text, kept so ChangeLanguage can rebuild Text from it.
            /// </summary>
            private string m_Text;
            private string m_Role;

            /// <summary>
            /// With is_national set, Text is looked up through National.GetText using text as the
            /// key; otherwise text is shown as is. The color is applied last, so it always follows
            /// role.
            /// </summary>
            public UserItem(string text, object value, object value1,
                                    bool is_national, string role)
            {
                m_IsNational = is_national;
                m_Value = value;
                m_Value1 = value1;
                m_Text = text;
                ForeColor = Color.Black;
                Text = m_IsNational ? National.GetText(m_Text) : m_Text;
                m_Role = role;
                SetItemColor();
            }

            public void SetRole(string role)
            {
                m_Role = role;
                SetItemColor();
            }

            /// <summary>
            /// Maps the role to a color taken from the current user preferences' m_LoginLocors.
            /// NOBODY, the empty role given to users without a login, and any unknown value all
            /// fall back to black. SetItemColors calls this again when settings change.
            /// </summary>
            public void SetItemColor()
            {
                switch (m_Role)
                {
                    case "ADMIN": ForeColor = Color.FromArgb(AdminMain.m_UserPref.m_LoginLocors.m_Admin); break;
                    case "VICE_ADMIN": ForeColor = Color.FromArgb(AdminMain.m_UserPref.m_LoginLocors.m_ViceAdmin); break;
                    case "MANAGER": ForeColor = Color.FromArgb(AdminMain.m_UserPref.m_LoginLocors.m_Manager); break;
                    case "VICE_MANAGER": ForeColor = Color.FromArgb(AdminMain.m_UserPref.m_LoginLocors.m_ViceManager); break;
                    case "SUPER": ForeColor = Color.FromArgb(AdminMain.m_UserPref.m_LoginLocors.m_Super); break;
                    case "VICE_SUPER": ForeColor = Color.FromArgb(AdminMain.m_UserPref.m_LoginLocors.m_ViceSuper); break;
                    case "NOBODY": ForeColor = Color.Black; break;
                    case "USER": ForeColor = Color.FromArgb(AdminMain.m_UserPref.m_LoginLocors.m_User); break;
                    default: ForeColor = Color.Black; break;
                }
            }

            #region INational Members

            public void ChangeLanguage()
            {
                Text = m_IsNational ? National.GetText(m_Text) : m_Text;
            }

            #endregion
        }
        #endregion UserItem

        #region UserSubItem
        /// <summary>
        /// Login cell in the second column. m_Row is the logins row behind it, and callers read its
        /// Id, PasswId and Role columns.
        /// </summary>
        public class UserSubItem : ListViewItem.ListViewSubItem, INational
        {
            private bool m_IsNational;
            public DataRow m_Row;
            private string m_Text;

            public UserSubItem(string text, DataRow row, bool is_national)
            {
                m_IsNational = is_national;
                m_Row = row;
                m_Text = text;
                Text = m_IsNational ? National.GetText(m_Text) : m_Text;
            }

            #region INational Members

            public void ChangeLanguage()
            {
                Text = m_IsNational ? National.GetText(m_Text) : m_Text;
            }

            #endregion
        }
        #endregion UserSubItem

        #region Def
        public class Def
        {
            public string m_UsersColName;
            public string m_UsersColGroupName;
            public string m_UsersColId;

            public string m_GroupsColName;
            public string m_GroupsColGroupName;
            public string m_GroupsColId;

            /// <summary>
            /// Arguments come in a different order than the fields: users name, users group, groups
            /// name, groups group, then the two id columns.
            /// </summary>
            public Def(string usersColName, string usersColGroupName,
                    string groupsColName, string groupsColGroupName,
                    string usersColId, string groupsColId)
            {
                m_UsersColName = usersColName;
                m_UsersColGroupName = usersColGroupName;
                m_GroupsColGroupName = groupsColGroupName;
                m_GroupsColName = groupsColName;
                m_UsersColId = usersColId;
                m_GroupsColId = groupsColId;
            }
        }
        #endregion Def

        private ListView m_ListView;
        private Def m_Def;
        /// <summary>
        /// A value of -1 means the parameter is not registered. When m_Groups stays -1, SetData
        /// puts every user into one catch-all group.
        /// </summary>
        private int m_Users = -1;
        private int m_Groups = -1;
        private int m_Logins = -1;

        public AssignUserRights(DbBasicView view, ListView list, int users, int groups, int logins, Def def)
            : base(view)
        {
            // With a null def nothing is registered, and every index stays -1.
            if (def == null) return;

            if (groups > -1)
            {
                m_Groups = AddPar(groups, true,
                    new DbAssignColumn(def.m_GroupsColName, typeof(string)));
            }

            m_Users = AddPar(users, true,
                new DbAssignColumn(def.m_UsersColName, typeof(string)),
                new DbAssignColumn(def.m_UsersColGroupName, typeof(decimal)));

            // Login columns have fixed names, while the user and group columns come from def.
            m_Logins = AddPar(logins, true,
                new DbAssignColumn("UserName_Login", typeof(string)),
                new DbAssignColumn("PasswId", typeof(decimal)),
                new DbAssignColumn("ParentSid_Type", typeof(string)),
                new DbAssignColumn("ParentSid_Id", typeof(decimal)),
                new DbAssignColumn("Role", typeof(string)));

            m_Def = def;

            m_ListView = list;
        }

        /// <summary>
        /// Rebuilds the list in this order: remember the selected user, clear groups and items, add
        /// the Admin row if its login exists, create groups, then add one item per user sorted by
        /// name and reselect the matching user.
        /// </summary>
        public override void SetData(SetDataEvent e)
        {
            #region Vybrat item v seznamu
            UserItem selectedItem = null;
            if (m_ListView.SelectedItems != null && m_ListView.SelectedItems.Count > 0)
            {
                // Only m_Value of the old item is used later, because every item is recreated
                // below.
                selectedItem = (UserItem)m_ListView.SelectedItems[0];
            }
            #endregion

            m_ListView.Groups.Clear();
            m_ListView.Items.Clear();

            ListViewItem selectedLVI = null;

            #region Polozka admina
            ListViewGroup adminGroup = new ListViewGroup();
            adminGroup.Header = "Admin";
            // Name -1 matches the -1 ids given to the Admin item.
            adminGroup.Name = "-1";

            UserItem itemAdmin = new UserItem("Admin", Convert.ToDecimal(-1), Convert.ToDecimal(-1), false,
                                                "ADMIN");

            DataView logins = GetPar(m_Logins);
            if (logins != null)
            {
                // The Admin row appears only when the logins table holds a row named Admin with Id
                // 1. Both cells are then red, overriding the ADMIN color that the constructor just
                // applied.
                DataRow[] rows = logins.Table.Select("UserName_Login='Admin' AND Id=1");
                if (rows.Length >= 1)
                {
                    UserSubItem loginItem = new UserSubItem("Admin", rows[0], false);
                    itemAdmin.ForeColor = Color.Red;

                    loginItem.ForeColor = Color.Red;
                    itemAdmin.SubItems.Add(loginItem);

                    itemAdmin.Group = adminGroup;
                    m_ListView.Groups.Add(adminGroup);
                    m_ListView.Items.Add(itemAdmin);
                }
            }
            #endregion Polozka Admin

            ListViewGroup other = null;
            if (m_Groups > -1)
            {
                DataView gp = GetPar(m_Groups);
                // A missing groups parameter or an empty group table ends SetData here. No users
                // are added, so the list holds at most the Admin row.
                if (gp == null) return;

                DataRow[] groupRows = gp.Table.Select();
                if (groupRows.Length == 0) return;

                // Vytvorit skupiny
                foreach (DataRow row in groupRows)
                {
                    ListViewGroup group = new ListViewGroup();
                    group.Header = (string)row[m_Def.m_GroupsColName];
                    // Name holds the group id as text, and user rows are matched against it by
                    // string comparison.
                    group.Name = row[m_Def.m_GroupsColId].ToString();
                    m_ListView.Groups.Add(group);
                }
            }
            else  // bez skupin - zobrazit pouze bez skupiny
            {
                // Without a group table, every user goes into this one group, named -2, with a
                // translated header.
                other = new ListViewGroup();
                other.Header = National.GetText("COMMON_OTHER");
                other.Name = "-2";
                m_ListView.Groups.Add(other);
            }

            DataView up = GetPar(m_Users);
            if (up == null) return;

            // A null filter returns every row of the underlying table, sorted by the users name
            // column.
            DataRow[] userRows = up.Table.Select(null, m_Def.m_UsersColName);

            // Vytvorit items - uzivatele
            foreach (DataRow row in userRows)
            {
                #region Vyplnit login + heslo
                DataView lgv = GetPar(m_Logins);
                if (lgv == null) continue;

                // Finds logins whose parent is this user. For example, a user with id 7 gives the
                // filter ParentSid_Type='USER' AND ParentSid_Id=7.
                DataRow[] loginRows = lgv.Table.Select(
                    "ParentSid_Type='" + UserRightsList.UserLogin.Type.USER.ToString() + "' AND ParentSid_Id=" +
                    row[m_Def.m_UsersColId].ToString());

                // Starts from the catch-all group, which is null when groups exist. The loop keeps
                // the last group whose Name equals the user's group value as text; with no match
                // the user stays ungrouped.
                ListViewGroup lvg = other;
                if (m_Groups > -1)
                {
                    foreach (ListViewGroup group in m_ListView.Groups)
                    {
                        if (group.Name == row[m_Def.m_UsersColGroupName].ToString())
                            lvg = group;
                    }
                }
                UserItem item = new UserItem((string)row[m_Def.m_UsersColName], row[m_Def.m_UsersColId],
                        row[m_Def.m_UsersColGroupName], false, "");
                item.Group = lvg;

                // Only exactly one login gives the row a role and a login cell. With zero or
                // several logins the row shows just the name, in black.
                if (loginRows.Length == 1)
                {
                    item.SetRole((string)loginRows[0]["Role"]);
                    UserSubItem loginItem = new UserSubItem((string)loginRows[0]["UserName_Login"], loginRows[0], false);
                    item.SubItems.Add(loginItem);
                }
                #endregion
                m_ListView.Items.Add(item);

                // Equals on the boxed ids compares both value and type.
                if (selectedItem != null && item.m_Value.Equals(selectedItem.m_Value))
                {
                    item.Selected = true;
                    selectedLVI = item;
                }
            }

            // posune scrollbar na opet na vybrany item
            if (selectedLVI != null)
            {
                selectedLVI.EnsureVisible();
            }
        }

        /// <summary>
        /// Re-applies role colors to every UserItem and then repaints. The Admin row has role
        /// ADMIN, so this replaces the red set in SetData with the m_Admin color.
        /// </summary>
        public void SetItemColors()
        {
            for (int i = 0; i < m_ListView.Items.Count; ++i)
            {
                if (m_ListView.Items[i] is UserItem)
                {
                    ((UserItem)m_ListView.Items[i]).SetItemColor();
                }
            }
            m_ListView.Refresh();
        }
    }
}
