using System.Drawing;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;

namespace AdminAPI.Misc.Security
{
	/// <summary>Definitions of the rights screens: which tables hold the users and their groups.</summary>
	public static class UserRightsMain
	{
		/// <summary>A table as the rights views request it (AddNeededPar arguments).</summary>
		public class TableDef
		{
			public string m_TableName;
			public string m_Pars;
			public string m_NeededColumns;
			public string m_Filter;
			public string m_Sort;

			public TableDef(string table, string pars, string columns, string filter, string sort)
			{
				m_TableName = table;
				m_Pars = pars;
				m_NeededColumns = columns;
				m_Filter = filter;
				m_Sort = sort;
			}
		}

		/// <summary>The users (and optionally groups) whose logins and rights a rights view edits, with their column names.</summary>
		public class Def
		{
			public TableDef m_Users;
			public TableDef m_Groups;
			public string m_UsersColName;
			public string m_UsersColGroupName;
			public string m_UsersColId;
			public string m_GroupsColName;
			public string m_GroupsColGroupName;
			public string m_GroupColId;
		}

		/// <summary>The call-control users (CCT_USERS) in their groups (CCT_GROUPS).</summary>
		public static Def CCUsers()
		{
			Def def = new Def();
			def.m_Users = new TableDef("CCT_USERS", "", "Id,Name,GroupId", null, "Name");
			def.m_Groups = new TableDef("CCT_GROUPS", "", "Id,Name,GroupId", null, "Name");
			def.m_UsersColName = "Name";
			def.m_UsersColGroupName = "GroupId";
			def.m_UsersColId = "Id";
			def.m_GroupsColName = "Name";
			def.m_GroupsColGroupName = "GroupId";
			def.m_GroupColId = "Id";
			return def;
		}
	}

	/// <summary>
	/// Assistant rights of the users (what each user may read and write in the assistant:
	/// users, phone book, history, ...), edited in a two-row-header grid by AssignAssistRights.
	/// The view parameter is the UserRightsList the rows come from.
	/// </summary>
	public class UserRightsAssist : DbBasicView
	{
		private DoubleHeaderDataGridView m_Grid;

		public UserRightsAssist()
		{
			m_Grid = new DoubleHeaderDataGridView();
			m_Grid.Dock = DockStyle.Fill;
			m_Grid.BorderStyle = BorderStyle.FixedSingle;
			Controls.Add(m_Grid);
			Size = new Size(735, 570);
		}

		public override void Init()
		{
			AddProvidedParFromParent("LoginId", "GroupId", "UserId", "NotRefresh");
			int rights = AddNeededPar("SEC_RIGHTS", "", "", "AccessKey_Oid_Type='ASSWINGRP'", null);
			int users = AddNeededPar("CCT_USERS", "", "Name", null, "Name");
			int logins = AddNeededPar("SEC_LOGINS", "", "UserName_Login,ParentSid_Type,ParentSid_Id,Role", null, "UserName_Login");
			AddAssign(new AssignAssistRights(this, rights, users, logins, m_Grid));
			base.Init();
		}
	}
}
