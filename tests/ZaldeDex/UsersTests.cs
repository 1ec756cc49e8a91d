using System;
using System.Data;
using System.IO;
using Tests.Wrapper;
using Wrapper;
using Xunit;
using ZaldeDex.Users;

namespace Tests.ZaldeDex
{
	/// <summary>
	/// The users job of SummaryTree (TREE_USERS), run with the commands the view executes (SpkAddGroup,
	/// SpkAddUser, SpkRenameUser, SpkDeleteUser; the group delete through AdminAPI's CCDeleteDb with the
	/// definition SummaryTree gives it) on an offline database.
	/// </summary>
	[Collection("Wrapper")]
	public class UsersTests
	{
		private static DbXmlTask Run(string function, params object[] pars)
		{
			DbXmlTask result = null;
			bool done = false;
			DbXmlExecutor.Execute(function, task => { done = true; result = task; }, pars);
			Assert.True(done, function);
			Assert.True(result != null, function);
			return result;
		}

		private static DataRow Row(object var)
		{
			return ((DbXmlDataRow)var).GetRow(0);
		}

		[Fact]
		public void GroupAndUserAreAddedRenamedAndDeleted()
		{
			DbExternal.m_SchemeFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Scheme", "scheme.xml");
			WrapperTestLogin.Use(false, 6994);
			WrapperMain.Login();
			UsersScripts.Register();
			try
			{
				DataRow group = Row(Run("SpkAddGroup", -1m, "Group").GetVar("group", true));
				decimal groupId = (decimal)group["UserGroupId"];
				DataRow sub = Row(Run("SpkAddGroup", groupId, "Sub").GetVar("group", true));
				DataRow user = Row(Run("SpkAddUser", (decimal)sub["UserGroupId"], "User", true, false).GetVar("newUsr", true));
				decimal userId = (decimal)user["UserId"];
				DataTable logins = DbMain.GetTable("SEC_LOGINS");
				Assert.Single(logins.Select("ParentSid_Id=" + userId + " AND UserName_Login='User'"));

				// SummaryTree writes the new name into the row, then tells the database the old one.
				user["pName"] = "Renamed";
				Run("SpkRenameUser", userId, "Renamed", "User", true);
				Assert.Single(logins.Select("ParentSid_Id=" + userId + " AND UserName_Login='Renamed'"));

				// Deleting the top group deletes its subgroup too; the user moves to the top group's parent.
				global::AdminAPI.CC.Delete.CCDeleteDb db = new global::AdminAPI.CC.Delete.CCDeleteDb(new DbAccessor());
				global::AdminAPI.CC.Delete.CCDeleteDb.DelegeGroupDef def = new global::AdminAPI.CC.Delete.CCDeleteDb.DelegeGroupDef();
				def.m_FcnDeleteGroup = "SpkDeleteGroup";
				def.m_FcnMoveUser = "SpkMoveUser";
				def.m_GroupsColIdName = "UserGroupId";
				def.m_GroupsTableName = "ELLELIX_SRVT_USERS_GROUPS";
				def.m_GroupsColNameName = "pName";
				def.m_GroupsColParentIdName = "ParentUserGroupId";
				def.m_UsersTableName = "ELLELIX_SRVT_USERS";
				def.m_UsersColIdName = "UserId";
				def.m_UsersColNameName = "pName";
				def.m_UsersColParentIdName = "ParentUserGroupId";
				bool deleted = false;
				db.DeleteGroup(group, def, task => deleted = true, true);
				Assert.True(deleted);
				Assert.Empty(DbMain.GetTable("ELLELIX_SRVT_USERS_GROUPS").Select());
				DataRow[] users = DbMain.GetTable("ELLELIX_SRVT_USERS").Select("UserId=" + userId);
				Assert.Single(users);
				Assert.Equal(-1m, users[0]["ParentUserGroupId"]);

				Run("SpkDeleteUser", userId);
				Assert.Empty(DbMain.GetTable("ELLELIX_SRVT_USERS").Select());
				Assert.Empty(logins.Select("ParentSid_Id=" + userId));
			}
			finally
			{
				WrapperMain.LogoutWithoutPrompts();
			}
		}
	}
}
