using System;
using System.IO;
using System.Windows.Forms;
using AdminAPI;
using AdminAPI.Misc.Security;
using Tests.Wrapper;
using Wrapper;
using Xunit;
using ZaldeDex.Users;

namespace Tests.ZaldeDex
{
	/// <summary>
	/// A user of the Users view and a call-control user with the same id keep their own logins: Administrator ›
	/// Users' rights shows the call-control user's login, and deleting the Users view's user leaves it.
	/// </summary>
	[Collection("Wrapper")]
	public class UserLoginsTests
	{
		[Fact]
		public void UsersViewAndCallControlUsersKeepTheirOwnLogins()
		{
			DbExternal.m_SchemeFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Scheme", "scheme.xml");
			WrapperTestLogin.Use(false, 6994);
			WrapperMain.Login();
			AdminMain.SetAdminApiResources();
			NetSpkSharedResources.XmlFunctionsManager.Initialize();
			UsersScripts.Register();
			// The panel's start loads the admin settings (the list's login colours).
			AdminPref pref = AdminMain.m_UserPref;
			AdminMain.m_UserPref = new AdminPref();
			Form form = new Form();
			UserRightsList rights = new UserRightsList { Dock = DockStyle.Fill };
			try
			{
				// Call-control user 1 with the login the rights list gives it; user 1 of the Users view as its tree adds it.
				DbAccessor accessor = new DbAccessor();
				accessor.Insert("CCT_GROUPS", "", new DbColFill("Name", "Sales"), new DbColFill("GroupId", -1m));
				accessor.Insert("CCT_USERS", "", new DbColFill("Name", "Bob"), new DbColFill("GroupId", 1m));
				Scripts.Run("InsertLogin", "bob", "USER", 1m, "USER", false);
				Scripts.Run("SpkAddDefaultUser", "Group", "Anna", false);
				Assert.Equal(2, DbMain.GetTable("SEC_LOGINS").Select("ParentSid_Id=1").Length);

				form.Controls.Add(rights);
				form.Show();
				DbBasicView.InitView(rights, UserRightsMain.CCUsers());
				TestUI.Pump();
				ListViewItem bob = TestUI.Find<ListView>(rights).FindItemWithText("Bob");
				Assert.Equal("bob", bob.SubItems[1].Text);

				Scripts.Run("SpkDeleteUser", 1m);
				Assert.Equal("bob", DbMain.GetTable("SEC_LOGINS").Select("ParentSid_Id=1")[0]["UserName_Login"]);
			}
			finally
			{
				rights.DisposeView();
				form.Dispose();
				AdminMain.m_UserPref = pref;
				WrapperMain.LogoutWithoutPrompts();
			}
		}
	}
}
