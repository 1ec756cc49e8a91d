/*
 * Keeps the users screen's scripts as one XML text that Register hands once to DbXmlExecutor under
 * Users.xml. SpkAddUser and SpkAddDefaultUser insert the user row first, so its UserId can be
 * written as the login's ParentSid_Id. SpkAddDefaultUser also makes the root group whose
 * UserGroupId the user takes. SpkDeleteGroup calls SpkDeleteUser for each user still in the group,
 * so those users lose their logins and session-source rows before the group row goes.
 */
using Wrapper;

namespace ZaldeDex.Users
{
	/// <summary>
	/// Database scripts of the users screen (SummaryTree, run through DbXmlExecutor): users, user
	/// groups (ParentUserGroupId -1 = a root group) and the login of a user (SEC_LOGINS row of type
	/// SPK_USER; type USER is a call-control user's, CCT_USERS). Group deletion comes through
	/// AdminAPI's CCDeleteDb.DeleteGroup, which calls SpkMoveUser for each user it keeps and
	/// SpkDeleteGroup for each group, deepest first.
	/// </summary>
	public static class UsersScripts
	{
		/// <summary>
		/// Set on the first Register call and never cleared; later calls return at once.
		/// </summary>
		private static bool s_Registered;

		/// <summary>Registers the scripts once (at the control panel's start).</summary>
		public static void Register()
		{
			if (s_Registered)
			{
				return;
			}
			// Set before AddResource runs, so a throwing AddResource is not retried by a later
			// Register call.
			s_Registered = true;
			DbXmlExecutor.AddResource("Users.xml", Scripts);
		}

		/// <summary>
		/// New logins get Role USER and PasswId -1, and SpkAddUser writes one only when login is
		/// true. SpkDeleteUser hands the user's session-source rows to DeleteSessionSourceRows
		/// instead of deleting them itself. SpkRenameUser changes only a login whose name still
		/// equals oldName; any other login of the user is left as it is. SpkDeleteGroup selects
		/// users by ParentUserGroupId and the group by UserGroupId only, so subgroups are not
		/// visited here.
		/// </summary>
		private const string Scripts = @"<Scripts>
  <!-- A new user in group; with login also its login (the user's name). newUsr = the user row. tst (test version)
       is passed by the caller and not used by the database. -->
  <function Name=""SpkAddUser"" In=""group,name,login,tst"" Out=""newUsr"">
    <insert Table=""'ELLELIX_SRVT_USERS'"" Var=""newUsr"">
      <col pName=""name"" ParentUserGroupId=""group""/>
    </insert>
    <if Exp=""login"">
      <insert Table=""'SEC_LOGINS'"" Var=""lgn"">
        <col UserName_Login=""name"" ParentSid_Type=""'SPK_USER'"" ParentSid_Id=""newUsr.UserId"" Role=""'USER'"" PasswId=""-1""/>
      </insert>
    </if>
  </function>

  <!-- The first user of an empty tree: a root group and a user with login in it. -->
  <function Name=""SpkAddDefaultUser"" In=""groupName,userName,tst"" Out=""newUsr"">
    <insert Table=""'ELLELIX_SRVT_USERS_GROUPS'"" Var=""group"">
      <col pName=""groupName"" ParentUserGroupId=""-1""/>
    </insert>
    <insert Table=""'ELLELIX_SRVT_USERS'"" Var=""newUsr"">
      <col pName=""userName"" ParentUserGroupId=""group.UserGroupId""/>
    </insert>
    <insert Table=""'SEC_LOGINS'"" Var=""lgn"">
      <col UserName_Login=""userName"" ParentSid_Type=""'SPK_USER'"" ParentSid_Id=""newUsr.UserId"" Role=""'USER'"" PasswId=""-1""/>
    </insert>
  </function>

  <!-- A new group under parent (-1: a root group); group = the group row. -->
  <function Name=""SpkAddGroup"" In=""parent,name"" Out=""group"">
    <insert Table=""'ELLELIX_SRVT_USERS_GROUPS'"" Var=""group"">
      <col pName=""name"" ParentUserGroupId=""parent""/>
    </insert>
  </function>

  <!-- Removes a user with its login and its use as a source of sessions. -->
  <function Name=""SpkDeleteUser"" In=""user"">
    <select Table=""'SEC_LOGINS'"" Where=""ParentSid_Type='SPK_USER' AND ParentSid_Id=Exp(user)"" Var=""lgns""/>
    <delete Var=""lgns""/>
    <select Table=""'ELLELIX_SEST_SESSIONS_SOURCES'"" Where=""Type='USER' AND Id=Exp(user)"" Var=""srcs""/>
    <DeleteSessionSourceRows srcs=""srcs""/>
    <select Table=""'ELLELIX_SRVT_USERS'"" Where=""UserId=Exp(user)"" Var=""rows""/>
    <delete Var=""rows""/>
  </function>

  <!-- The user was renamed from oldName to name: with login, its login follows the name. -->
  <function Name=""SpkRenameUser"" In=""user,name,oldName,login"">
    <select Table=""'SEC_LOGINS'"" Where=""ParentSid_Type='SPK_USER' AND ParentSid_Id=Exp(user) AND UserName_Login=Exp(oldName)"" Var=""lgns""/>
    <for_each Var=""l"" In=""lgns"">
      <set Var=""l.UserName_Login"" Exp=""name""/>
    </for_each>
  </function>

  <!-- Moves a user into another group. -->
  <function Name=""SpkMoveUser"" In=""user,group"">
    <select Table=""'ELLELIX_SRVT_USERS'"" Where=""UserId=Exp(user)"" Var=""rows""/>
    <for_each Var=""u"" In=""rows"">
      <set Var=""u.ParentUserGroupId"" Exp=""group""/>
    </for_each>
  </function>

  <!-- Removes a group; users still in it go with it (their logins and session uses too). -->
  <function Name=""SpkDeleteGroup"" In=""group"">
    <select Table=""'ELLELIX_SRVT_USERS'"" Where=""ParentUserGroupId=Exp(group)"" Var=""users""/>
    <for_each Var=""u"" In=""users"">
      <SpkDeleteUser user=""u.UserId""/>
    </for_each>
    <select Table=""'ELLELIX_SRVT_USERS_GROUPS'"" Where=""UserGroupId=Exp(group)"" Var=""rows""/>
    <delete Var=""rows""/>
  </function>
</Scripts>";
	}
}
