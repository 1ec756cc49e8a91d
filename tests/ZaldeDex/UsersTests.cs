using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CommonUtils;
using Tests.Wrapper;
using Wrapper;
using Xunit;
using static Tests.TestUI;
using ZaldeDex.Users;

namespace Tests.ZaldeDex
{
	/// <summary>
	/// The users job of the users screen (TREE_USERS, SummaryTree) through its own commands on an offline database:
	/// a group and a user in it are added, the user renamed (an empty name is refused) and deleted, the group deleted
	/// (through AdminAPI's CCDeleteDb); a user takes a free name beside another user's login, but not that login's name.
	/// </summary>
	[Collection("Wrapper")]
	public class UsersTests
	{
		[Fact]
		public void UsersScreenAddsRenamesAndDeletesAGroupAndAUser()
		{
			WithUsersScreen(tree =>
			{
				Link(tree, "USERS_ADD_GROUP_ROOT").Click();
				Pump();
				Pump();
				DataRow group = Assert.Single(DbMain.GetTable("ELLELIX_SRVT_USERS_GROUPS").Select());
				Link(tree, "USERS_ADD_USER").Click();
				Pump();
				Pump();
				DataRow user = Assert.Single(DbMain.GetTable("ELLELIX_SRVT_USERS").Select());
				Assert.Equal(group["UserGroupId"], user["ParentUserGroupId"]);
				DataTable logins = DbMain.GetTable("SEC_LOGINS");
				Assert.Single(logins.Select("ParentSid_Id=" + user["UserId"] + " AND UserName_Login='" + user["pName"] + "'"));

				// An empty name keeps the old one; a new name is taken by the user and its login.
				string oldName = (string)user["pName"];
				Answer("");
				Link(tree, "USERS_RENAME_USER").Click();
				Assert.Equal(oldName, user["pName"]);
				Answer("Alice");
				Link(tree, "USERS_RENAME_USER").Click();
				Pump();
				Assert.Equal("Alice", user["pName"]);
				Assert.Single(logins.Select("UserName_Login='Alice'"));

				Link(tree, "USERS_DELETE_USER").Click();
				Pump();
				Assert.Empty(DbMain.GetTable("ELLELIX_SRVT_USERS").Select());
				Assert.Empty(logins.Select());
				TreeView view = Find<TreeView>(tree);
				view.SelectedNode = view.Nodes[0];
				Pump();
				Link(tree, "USERS_DELETE_GROUP").Click();
				Pump();
				Assert.Empty(DbMain.GetTable("ELLELIX_SRVT_USERS_GROUPS").Select());
			});
		}

		[Fact]
		public void UserIsRenamedBesideAnotherUsersLoginButNotToItsName()
		{
			WithUsersScreen(tree =>
			{
				Link(tree, "USERS_ADD_GROUP_ROOT").Click();
				Pump();
				Pump();
				Link(tree, "USERS_ADD_USER").Click();
				Pump();
				Pump();
				Link(tree, "USERS_ADD_USER").Click();
				Pump();
				Pump();
				// The second user, selected, takes a free name although the first user has a login.
				DataTable users = DbMain.GetTable("ELLELIX_SRVT_USERS");
				Answer("Alice");
				Link(tree, "USERS_RENAME_USER").Click();
				Pump();
				Assert.Single(users.Select("pName='Alice'"));
				// A third user can't take the name the second user's login has.
				Link(tree, "USERS_ADD_USER").Click();
				Pump();
				Pump();
				Answer("Alice");
				Link(tree, "USERS_RENAME_USER").Click();
				Pump();
				Assert.Single(users.Select("pName='Alice'"));
				Assert.Single(DbMain.GetTable("SEC_LOGINS").Select("UserName_Login='Alice'"));
			});
		}

		[Fact]
		public void OnlineFirstRenameIsRefusedAnotherUsersLogin()
		{
			// Two users in a group, saved on the device.
			string first = null, second = null;
			WithUsersScreen(tree =>
			{
				DataTable users = DbMain.GetTable("ELLELIX_SRVT_USERS");
				int count = users.Select().Length;
				Link(tree, "USERS_ADD_GROUP_ROOT").Click();
				TestDevice.Until(() => Find<TreeView>(tree).SelectedNode != null);
				Pump();
				Link(tree, "USERS_ADD_USER").Click();
				TestDevice.Until(() => users.Select().Length == count + 1);
				Pump();
				Link(tree, "USERS_ADD_USER").Click();
				TestDevice.Until(() => users.Select().Length == count + 2);
				Pump();
				first = (string)users.Select()[count]["pName"];
				second = (string)users.Select()[count + 1]["pName"];
				bool? saved = null;
				DbMain.SaveWithoutDialogProgress(false, ok => saved = ok);
				TestDevice.Until(() => saved != null);
				Assert.True(saved);
			}, true);

			// After a new login the first rename of the second user to the first user's login is refused.
			WithUsersScreen(tree =>
			{
				TreeView view = Find<TreeView>(tree);
				TreeNode node = null;
				TestDevice.Until(() => (node = view.Nodes.Cast<TreeNode>().SelectMany(g => g.Nodes.Cast<TreeNode>()).FirstOrDefault(n => n.Text == second)) != null);
				view.SelectedNode = node;
				Pump();
				Answer(first);
				Link(tree, "USERS_RENAME_USER").Click();
				Pump();
				Assert.Single(DbMain.GetTable("ELLELIX_SRVT_USERS").Select("pName='" + second + "'"));
				Assert.Single(DbMain.GetTable("SEC_LOGINS").Select("UserName_Login='" + first + "'"));
			}, true);
		}

		[Fact]
		public void UserTheUsersViewAddsLogsInWithAnEmptyPassword()
		{
			string name = "U" + Guid.NewGuid().ToString("N").Substring(0, 8);
			WithUsersScreen(tree =>
			{
				Scripts.Run("SpkAddDefaultUser", "Group", name, false);
				bool? saved = null;
				DbMain.SaveWithoutDialogProgress(false, ok => saved = ok);
				TestDevice.Until(() => saved != null);
				Assert.True(saved);
			}, true);

			LoginState? state = TestDevice.TryLogIn(name, "");
			WrapperMain.LogoutWithoutPrompts();
			Assert.Equal(LoginState.Logged, state);
		}

		/// <summary>Opens the users screen on an empty offline database (or online on the device stand-in) and runs the job on it.</summary>
		static void WithUsersScreen(Action<SummaryTree> job, bool online = false)
		{
			DbExternal.m_SchemeFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Scheme", "scheme.xml");
			if (online)
			{
				TestDevice.LogIn();
				// The panel's main form reads the logins' names and roles at login.
				bool roles = false;
				DbAccessor acc = new DbAccessor();
				acc.Begin(delegate { roles = true; });
				acc.ReadColumns("SEC_LOGINS", "UserName_Login,Role");
				acc.End();
				TestDevice.Until(() => roles);
			}
			else
			{
				WrapperTestLogin.Use(false, 6994);
				WrapperMain.Login();
			}
			NetSpkSharedResources.XmlFunctionsManager.Initialize();
			UsersScripts.Register();
			// The tree keeps its expanded groups in the view's custom configuration, which needs the view configurations.
			var oldConfigs = DbBasicViewConfigs.m_AllConfigs;
			DbBasicViewConfigs.m_AllConfigs = new System.Collections.Generic.List<DbSerializableConfig>();
			Form form = new Form { Size = new System.Drawing.Size(900, 700) };
			SummaryTree tree = new SummaryTree { Dock = DockStyle.Fill };
			try
			{
				form.Controls.Add(tree);
				form.Show();
				DbBasicView.InitView(tree, null);
				Pump();
				job(tree);
			}
			finally
			{
				tree.DisposeView();
				form.Dispose();
				DbBasicViewConfigs.m_AllConfigs = oldConfigs;
				WrapperMain.LogoutWithoutPrompts();
			}
		}
	}
}
