/*
 * Shows users and user groups as a sorted tree built from two tables, and lets the user create,
 * rename and delete them through context links and the tree's context menu. Init describes how
 * groups nest under groups and users under groups, and each data set sorts the tree and re-expands
 * the groups listed in the loaded configuration. Create and delete calls run named server
 * functions whose callbacks select the new node after a short delay or reset the selection.
 * Selecting a node publishes a NodeType parameter and switches the link set between the user and
 * group cases. Expanded group ids are tracked while the view is open and copied into the
 * configuration on save.
 */
using System;
using Wrapper;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ZaldeDex.ContextLinks;
using CommonUtils;

namespace ZaldeDex.Users
{
	public partial class SummaryTree : NetSpkBasicView
	{
		/// <summary>
		/// Ids of the groups the user has expanded during this session, kept free of duplicates by
		/// the expand and collapse handlers and written into the configuration on save.
		/// </summary>
		private List<decimal> m_expandedGroups = new List<decimal>();
		public SummaryTree()
		{
			InitializeComponent();
			// With no docking, the designer's anchors and position apply, so the tree stays below
			// the caption label and resizes with the panel.
			extendedTreeView1.Dock = DockStyle.None;
			
			// Registers the configuration type that the load and save handlers receive as their
			// custom item.
			AddCustomConfig(typeof(SummaryConfiguration), false);
		}

		/// <summary>
		/// Binder between the tables and the tree, created in Init; the expand logic walks its tree
		/// and the save handler reads its selection.
		/// </summary>
		private Wrapper.DbAssignTreeView<ExtendedTreeView> m_AssignUsersTree = null;
		/// <summary>
		/// Set by the load handler; ExpandGroups reads its ExpandedGroups list.
		/// </summary>
		private SummaryConfiguration m_Cfg = null;

		/// <summary>
		/// Signature used to queue EnsureSelected as a delayed task, with id, node type and a flag.
		/// </summary>
		private delegate void RenameDelegate(decimal id, string type, bool login);

		public override void Init()
		{
			// Two relations follow: groups nest under groups through ParentUserGroupId, and users
			// hang under groups through the same column name in the users table.
			Wrapper.DbAssignTreeView<ExtendedTreeView>.RelationBuilder groupBuilder =
				new Wrapper.DbAssignTreeView<ExtendedTreeView>.RelationBuilder(2);

			// Group nodes use image index 0 and user nodes image index 2, matching the group and
			// user icons in the image list.
			groupBuilder.AddRelation(
				"UserGroup",
				"ELLELIX_SRVT_USERS_GROUPS",
				new Wrapper.DbAssignColumn("UserGroupId", typeof(decimal)),
				new Wrapper.DbAssignColumn("ParentUserGroupId", typeof(decimal)),
				"ELLELIX_SRVT_USERS_GROUPS",
				new Wrapper.DbAssignColumn("UserGroupId", typeof(decimal)),
				"",
				null,
				new Wrapper.DbAssignTreeView<ExtendedTreeView>.NodeNameFormat("{0}", new string[] { "Node.pName" }),
				0,
				"",
				new Wrapper.DbAssignTreeView<ExtendedTreeView>.ProvidedParTemplate[] {
				new Wrapper.DbAssignTreeView<ExtendedTreeView>.ProvidedParTemplate(
				"UserGroupId",
				"UserGroupId",
				-1m) });

			// The user table's ParentUserGroupId is matched against UserGroupId in the groups
			// table, so each user appears under its group.
			groupBuilder.AddRelation(
				"User",
				"ELLELIX_SRVT_USERS",
				new Wrapper.DbAssignColumn("UserId", typeof(decimal)),
				new Wrapper.DbAssignColumn("ParentUserGroupId", typeof(decimal)),
				"ELLELIX_SRVT_USERS_GROUPS",
				new Wrapper.DbAssignColumn("UserGroupId", typeof(decimal)),
				"",
				null,
				new Wrapper.DbAssignTreeView<ExtendedTreeView>.NodeNameFormat("{0}", new string[] { "Node.pName" }),
				2,
				"",
				new Wrapper.DbAssignTreeView<ExtendedTreeView>.ProvidedParTemplate[] {
				new Wrapper.DbAssignTreeView<ExtendedTreeView>.ProvidedParTemplate(
					"UserId",
					"UserId",
					-1m) });

			m_AssignUsersTree = new Wrapper.DbAssignTreeView<ExtendedTreeView>(
				this,
				extendedTreeView1,
				groupBuilder,
				m_Cfg,
				true,
				Wrapper.DbAssignTreeView<ExtendedTreeView>.SelectionMode.FirstNode);
			// Runs after every data set so the tree is resorted and the remembered groups are
			// expanded again.
			m_AssignUsersTree.AfterSetData += new Wrapper.DbAssignTreeView<ExtendedTreeView>.SetDataEventHandler(m_AssignUsersTree_AfterSetData);
			AddAssign(m_AssignUsersTree);
			// Rename checks a user's new name against the logins.
			AddNeededPar("SEC_LOGINS", "", "");
		}

		/// <summary>
		/// Sorts the tree by node text while keeping the same node selected afterwards.
		/// </summary>
		void SortASCAplhanum()
		{
			var selNode = extendedTreeView1.SelectedNode;
			extendedTreeView1.Sort();
			extendedTreeView1.SelectedNode = selNode;
		}

		void m_AssignUsersTree_AfterSetData(object sender, ref Wrapper.DbAssignTreeView<ExtendedTreeView>.SetDataEventArgs e)
		{
			SortASCAplhanum();

			// Links and their texts are rebuilt only when the whole data set is replaced, not on
			// partial updates.
			if (e != null && e.setDataEvent != null && e.setDataEvent.m_Type == Wrapper.SetDataEventType.SET_ALL)
			{
				ContextLinksViewExtension.UpdateLinks(this);
				ContextLinksViewExtension.UpdateLinkTexts(this);
			}
			ExpandGroups();
		}

		/// <summary>
		/// Walks the tree breadth-first and expands each group whose id is in the loaded
		/// configuration; Expand raises AfterExpand, so the restored ids also end up in the session
		/// list that is saved later.
		/// </summary>
		private void ExpandGroups()
		{
			Queue<Wrapper.DbAssignTreeView<ExtendedTreeView>.DbAssignTreeNode> nextNode = new Queue<Wrapper.DbAssignTreeView<ExtendedTreeView>.DbAssignTreeNode>();
			foreach (Wrapper.DbAssignTreeView<ExtendedTreeView>.DbAssignTreeNode n in m_AssignUsersTree.TreeView.Nodes)
				nextNode.Enqueue(n);

			while (nextNode.Count > 0)
			{
				var node = nextNode.Dequeue();
				foreach (Wrapper.DbAssignTreeView<ExtendedTreeView>.DbAssignTreeNode subNode in node.Nodes)
					nextNode.Enqueue(subNode);
				if (node.NodeType == "UserGroup")
				{
					var grId = (decimal)node.Rows[0]["UserGroupId"];
					if (m_Cfg.ExpandedGroups.Contains(grId))
						node.Expand();
				}
			}
		}
		
		/// <summary>
		/// Adds a user to the group of the selected node: a selected user gives its parent group, a
		/// selected group gives itself; nothing happens with no selection.
		/// </summary>
		private void CreateUser()
		{
			var node = extendedTreeView1.SelectedNode as Wrapper.DbAssignTreeView<ExtendedTreeView>.DbAssignTreeNode;
			if (node == null)
				return;
			var sqlVersion = Wrapper.WrapperExternal.GetVersion();
			var newName = GetFirstPossibleName("ELLELIX_SRVT_USERS", CommonUtils.National.GetText("USERS_CREATE_DEFAULT_USER_NAME"));
			decimal groupId = (decimal)node.Rows[0][node.NodeType == "User" ? "ParentUserGroupId" : "UserGroupId"];
			
			Wrapper.DbXmlExecutor.Execute(
				"SpkAddUser",
				new Wrapper.DbXmlTaskDone(CreateUserDone),
				new object[] { groupId, newName, true, Wrapper.WrapperExternal.IsTstVer() });
		}

		/// <summary>
		/// Used when the tree is empty: creates a group and a user in one server call, each with
		/// the first free default name.
		/// </summary>
		private void CreateDefaultUser()
		{
			var userName = GetFirstPossibleName("ELLELIX_SRVT_USERS", CommonUtils.National.GetText("USERS_CREATE_DEFAULT_USER_NAME"));
			var groupName = GetFirstPossibleName("ELLELIX_SRVT_USERS_GROUPS", CommonUtils.National.GetText("USERS_CREATE_DEFAULT_GROUP_NAME"));

			Wrapper.DbXmlExecutor.Execute(
				"SpkAddDefaultUser",
				new Wrapper.DbXmlTaskDone(CreateUserDone),
				new object[] { groupName, userName, Wrapper.WrapperExternal.IsTstVer() });
		}

		/// <summary>
		/// Builds the default name from the prefix and the index chosen by GetNewNameIndex; index 0
		/// means the bare prefix is free.
		/// </summary>
		private string GetFirstPossibleName(string tableName, string prefix)
		{
			// Every row of the table is read, so the chosen name avoids all existing pName values.
			var rows = Accessor.GetTable(tableName).Select();
			List<string> names = new List<string>();
			foreach (DataRow row in rows)
				names.Add(row["pName"].ToString());
			int index = GetNewNameIndex(names, prefix);

			if (index != 0)
                return prefix + " " + index.ToString();

			return prefix;
		}

		/// <summary>
		/// Returns the lowest free number for names of the form prefix plus number, comparing
		/// without case. For example, with "User", "User 1" and "User 3" the numbers are [1, 3], 1
		/// is not above 1, and the gap after 1 gives 2, so the name becomes "User 2". With only
		/// "User" the result is 1; with no matching name it is 0.
		/// </summary>
		private int GetNewNameIndex(List<string> names, string prefix)
		{
			int index = 0;
			prefix = prefix.ToLower();
			// Each name passes through Where and then Select before the next one, so the Select
			// reads the index that TryParse just wrote for that same name. Names like "Username"
			// fail to parse and are dropped; leading spaces are accepted by TryParse.
			var numbers = names.
				Where(n => n.ToLower().StartsWith(prefix)).
				Select(n => n.Substring(prefix.Length)).
				Where(i => int.TryParse(i, out index) && index >= 0).
				Select(i => index).
				OrderBy(i => i).
				ToList();
			if (numbers.Count == 0)
				return names.Any(n => n.ToLower() == prefix) ? 1 : 0;
			// The lowest taken number is above 1, so 1 is free.
			if (numbers[0] > 1)
				return 1;
			// Finds the first gap in the sorted numbers; duplicates leave no gap and are passed
			// over.
			for (int i = 1; i < numbers.Count; i++)
				if (numbers[i] > numbers[i - 1] + 1)
					return numbers[i - 1] + 1;
			
			return numbers[numbers.Count-1] + 1;
		}

		/// <summary>
		/// Completion callback for both user creation calls; it reads the new user's row from the
		/// task's "newUsr" variable.
		/// </summary>
		void CreateUserDone(Wrapper.DbXmlTask task)
		{
			if (task == null)
				return;

			object newUnit = task.GetVar("newUsr", true);
			if ((newUnit != null) && (newUnit is Wrapper.DbXmlDataRow))
			{
				DataRow newRow = ((Wrapper.DbXmlDataRow)newUnit).GetRow(0);
				if (newRow != null)
				{
					// Selection is queued to run 100 ms later through the delayed-task control,
					// looking the node up by UserId in the tree at that time.
					Common.DelayedTaskControl.RunDelayedTask(new Common.DelayedTask(
						new RenameDelegate(EnsureSelected),
						this,
						new object[] { (decimal)newRow["UserId"], "User", true}), 100);
				}
			}
		}

		/// <summary>
		/// Finds the node by id and type with a depth-first search, selects it and scrolls it into
		/// view; the flag is not used here.
		/// </summary>
		private void EnsureSelected(decimal id, string type, bool login)
		{
			var newNode = FindNode(extendedTreeView1.Nodes, id, type, type == "User" ? "UserId" : "UserGroupId");
			extendedTreeView1.SelectedNode = newNode;
			newNode.EnsureVisible();
		}

		/// <summary>
		/// Lets the user edit the name of a node in place: a dialog opens at the node's screen
		/// position, and a cancelled or empty entry keeps the old name. A name that is already
		/// taken is also reverted to the old one.
		/// </summary>
		private void Rename(decimal id, string type, bool login)
		{
			var newNode = FindNode(extendedTreeView1.Nodes, id, type, type == "User" ? "UserId" : "UserGroupId");
			extendedTreeView1.SelectedNode = newNode;
			newNode.EnsureVisible();
			if (newNode != null)
			{
				string newName = (string)newNode.Rows[0]["pName"];
				var prevName = newName;
				var location = extendedTreeView1.PointToScreen(newNode.Bounds.Location);
				if (!Common.TextEditDlg.GetTextFromUser(ref newName, location) || string.IsNullOrEmpty(newName))
					newName = prevName;

				if (type == "User")
				{
					// Excludes only this user's own login row, so the user's current name is not
					// counted as a clash with itself.
					var filter = string.Format("ParentSid_Type <> '{2}' OR {0} <> {1}", Constants.SEC_LOGINS.ParentSid_Id.ColumnName, newNode.Rows[0][Constants.ELLELIX_SRVT_USERS.UserId.ColumnName], AdminAPI.Misc.Security.UserRightsList.UserLogin.Type.SPK_USER);
					var secLogins = Accessor.GetTable("SEC_LOGINS");
					if (Common.Utils.NameExists(newName, secLogins, "UserName_Login", filter))
						newName = prevName;
				}
				else
				{
					// Excludes the group's own row so its current name does not clash with itself.
					var filter = string.Format("{0} <> {1}", Constants.ELLELIX_SRVT_USERS_GROUPS.UserGroupId.ColumnName, newNode.Rows[0][Constants.ELLELIX_SRVT_USERS_GROUPS.UserGroupId.ColumnName]);
					var secLogins = Accessor.GetTable("ELLELIX_SRVT_USERS_GROUPS");
					if (Common.Utils.NameExists(newName, secLogins, "pName", filter))
						newName = prevName;
				}

				if (newNode != null)
					newNode.Text = newName;

				// An unchanged name ends here, before the resort at the end of the method.
				if (newName == prevName)
					return;

				var oldName = newNode.Rows[0]["pName"].ToString();
				// The in-memory row takes the new name; for a group this and the node text are the
				// only changes made here, while a user's rename is also sent to the server with
				// the old name and the flag.
				newNode.Rows[0]["pName"] = newName;

				if (type == "User")
				{
					Wrapper.DbXmlExecutor.Execute(
						"SpkRenameUser",
						null,
						new object[] { (decimal)newNode.Rows[0]["UserId"], newNode.Rows[0]["pName"].ToString(), prevName, login });
				}
			}
			SortASCAplhanum();
		}

		/// <summary>
		/// Depth-first, parent before children, returning the first node whose type matches and
		/// whose id column equals the id, or null when none does.
		/// </summary>
		private Wrapper.DbAssignTreeView<ExtendedTreeView>.DbAssignTreeNode FindNode(TreeNodeCollection nodes, decimal id, string type, string idCol)
		{
			foreach (Wrapper.DbAssignTreeView<ExtendedTreeView>.DbAssignTreeNode node in nodes)
			{
				Wrapper.DbAssignTreeView<ExtendedTreeView>.DbAssignTreeNode newNode = null;
				if ((node.NodeType == type) && (((decimal)node.Rows[0][idCol]) == id))
					return node;
				if (node.Nodes.Count > 0)
					newNode = FindNode(node.Nodes, id, type, idCol);
				if (newNode != null)
					return newNode;
			}
			return null;
		}

		/// <summary>
		/// A sub-group needs a selected group as parent; with a user selected nothing is created. A
		/// root group is created even with no selection and gets -1 as parent id.
		/// </summary>
		private void CreateGrp(bool subGroup)
		{
			var node = extendedTreeView1.SelectedNode as Wrapper.DbAssignTreeView<ExtendedTreeView>.DbAssignTreeNode;
			if ((node == null) && subGroup)
				return;

			string newName = GetFirstPossibleName("ELLELIX_SRVT_USERS_GROUPS", CommonUtils.National.GetText("USERS_CREATE_DEFAULT_GROUP_NAME"));

			if (subGroup)
			{
				if (node.NodeType == "UserGroup")
					Wrapper.DbXmlExecutor.Execute("SpkAddGroup", new Wrapper.DbXmlTaskDone(CreateGroupDone), new object[] { node.Rows[0]["UserGroupId"], newName });
			}
			else
				Wrapper.DbXmlExecutor.Execute("SpkAddGroup", new Wrapper.DbXmlTaskDone(CreateGroupDone), new object[] { -1m, newName });
		}

		/// <summary>
		/// Like CreateUserDone, but reads the "group" variable and selects the new group by
		/// UserGroupId.
		/// </summary>
		private void CreateGroupDone(Wrapper.DbXmlTask task)
		{
			if (task == null)
				return;

			object newGroup = task.GetVar("group", true);
			if ((newGroup != null) && (newGroup is Wrapper.DbXmlDataRow))
			{
				DataRow newRow = ((Wrapper.DbXmlDataRow)newGroup).GetRow(0);
				if (newRow != null)
				{
					Common.DelayedTaskControl.RunDelayedTask(new Common.DelayedTask(
						new RenameDelegate(EnsureSelected),
						this,
						new object[] { (decimal)newRow["UserGroupId"], "UserGroup", true }), 100);
				}
			}
		}

		/// <summary>
		/// Renames the selected node with the flag false; used by the double-click handler and the
		/// rename links.
		/// </summary>
		private void Rename()
		{
            var node = extendedTreeView1.SelectedNode as Wrapper.DbAssignTreeView<ExtendedTreeView>.DbAssignTreeNode;
            if (node == null)
                return;
			Rename((decimal)node.Rows[0][node.NodeType == "User" ? "UserId" : "UserGroupId"], node.NodeType, false);
		}

		private void CreateGroup()
		{
			CreateGrp(false);
		}

		private void CreateSubGroup()
		{
			CreateGrp(true);
		}

		/// <summary>
		/// Delete callback: selects the first root node or none and refreshes the links. With an
		/// empty tree no AfterSelect follows, so the provided NodeType and links are reset here
		/// instead.
		/// </summary>
		private void TaskDone(Wrapper.DbXmlTask task)
		{
			extendedTreeView1.SelectedNode = extendedTreeView1.Nodes.Count > 0 ? extendedTreeView1.Nodes[0] : null;

			ContextLinksViewExtension.UpdateLinks(this);
			ContextLinksViewExtension.UpdateLinkTexts(this);
			
			if (extendedTreeView1.Nodes.Count == 0)
				UpdateProvidedPars();
		}
		
		private void Delete()
		{
			var node = extendedTreeView1.SelectedNode as Wrapper.DbAssignTreeView<ExtendedTreeView>.DbAssignTreeNode;
			if (node == null)
				return;

			// Users are removed by a single server call; groups go through the shared delete
			// helper, which is given the table and column names and the server functions for
			// deleting groups and moving users.
			if (node.NodeType == "User") // user selected
			{
				Wrapper.DbXmlExecutor.Execute("SpkDeleteUser", new Wrapper.DbXmlTaskDone(TaskDone), new object[] { node.Rows[0]["UserId"] });
			}
			else //group selected
			{
				AdminAPI.CC.Delete.CCDeleteDb db = new AdminAPI.CC.Delete.CCDeleteDb(Accessor);

				AdminAPI.CC.Delete.CCDeleteDb.DelegeGroupDef def = new AdminAPI.CC.Delete.CCDeleteDb.DelegeGroupDef();
				def.m_FcnDeleteGroup    = "SpkDeleteGroup";
				def.m_FcnMoveUser       = "SpkMoveUser";
				def.m_GroupsColIdName   = "UserGroupId";
				def.m_GroupsTableName   = "ELLELIX_SRVT_USERS_GROUPS";
				def.m_GroupsColNameName = "pName";
				def.m_GroupsColParentIdName = "ParentUserGroupId";
				def.m_UsersTableName    = "ELLELIX_SRVT_USERS";
				def.m_UsersColIdName    = "UserId";
				def.m_UsersColNameName  = "pName";
				def.m_UsersColParentIdName = "ParentUserGroupId";
				
				db.DeleteGroup(node.Rows[0], def, new Wrapper.DbXmlTaskDone(TaskDone), true);
			}
		}

		/// <summary>
		/// This and the next two methods are the enable conditions attached to the context links.
		/// </summary>
		private bool IsItemSelected()
		{
			return (extendedTreeView1.SelectedNode != null);
		}
		
		private bool NothingIsFilled()
		{
			return extendedTreeView1.Nodes.Count == 0;
		}
		
		private bool IsGroupItemSelected()
		{
            var node = extendedTreeView1.SelectedNode as Wrapper.DbAssignTreeView<ExtendedTreeView>.DbAssignTreeNode;
            if (node != null && node.NodeType == "UserGroup")
				return true;
			return false;
		}
		
		private void extendedTreeView1_AfterSelect(object sender, TreeViewEventArgs e)
		{
			UpdateProvidedPars();
			ContextLinksViewExtension.UpdateLinkTexts(this);
		}

		/// <summary>
		/// The begin and end calls must stay paired, including on the early return for no
		/// selection. Every node type other than "User" is published as "Group", and these strings
		/// must match the case names set in SummaryTree_SetContextLinks.
		/// </summary>
		private void UpdateProvidedPars()
		{
            var node = extendedTreeView1.SelectedNode as Wrapper.DbAssignTreeView<ExtendedTreeView>.DbAssignTreeNode;
            ProvidedUpdateBegin();
            if (node == null)
            {
                ContextLinksViewExtension.SwitchLinks(this, null);
                SetProvidedPar("NodeType", null);
                ProvidedUpdateEnd();
                return;
            }

			if (node.NodeType == "User")
			{
				ContextLinksViewExtension.SwitchLinks(this, "User");
				SetProvidedPar("NodeType", "User");
			}
			else
			{
				ContextLinksViewExtension.SwitchLinks(this, "Group");
				SetProvidedPar("NodeType", "Group");
			}

			ProvidedUpdateEnd();
		}

		/// <summary>
		/// Fills {0} of the format with the selected node's text; a node must be selected.
		/// </summary>
		string PrintSelecteItem(string format)
		{
			return string.Format(format, extendedTreeView1.SelectedNode.Text);
		}

		/// <summary>
		/// Builds three link sets: the default set for the empty tree, a "User" case and a "Group"
		/// case. SwitchLinks picks the case by the same strings that UpdateProvidedPars publishes.
		/// Add with index 0 puts the root-group link first.
		/// </summary>
		private void SummaryTree_SetContextLinks()
		{
			CommonUtils.ContextLinks.ContextLinksCollection defContext = new CommonUtils.ContextLinks.ContextLinksCollection();
			defContext.Add(new CommonUtils.ContextLinks.LinkDef("USERS_ADD_USER", ZaldeDex.Properties.Resources.context_add, CreateUser, IsItemSelected));
			defContext.Add(new CommonUtils.ContextLinks.LinkDef("USERS_ADD_DEFAULT_USER", ZaldeDex.Properties.Resources.context_add, CreateDefaultUser, NothingIsFilled));
			defContext.Add(0, new CommonUtils.ContextLinks.LinkDef("USERS_ADD_GROUP_ROOT", ZaldeDex.Properties.Resources.context_add_group, CreateGroup));
			defContext.Add(new CommonUtils.ContextLinks.LinkDef("USERS_ADD_GROUP", ZaldeDex.Properties.Resources.context_add_group, CreateSubGroup, IsGroupItemSelected));
			defContext.Add(new CommonUtils.ContextLinks.LinkDef("USERS_DELETE_GROUP", ZaldeDex.Properties.Resources.context_delete_group, Delete, IsItemSelected));
			defContext.Add(new CommonUtils.ContextLinks.LinkDef("USERS_RENAME_GROUP", ZaldeDex.Properties.Resources.context_rename, Rename, IsItemSelected));

			CommonUtils.ContextLinks.ContextLinksCollection userLinkCollection = new CommonUtils.ContextLinks.ContextLinksCollection();
			userLinkCollection.Add(new CommonUtils.ContextLinks.LinkDef("USERS_ADD_USER", ZaldeDex.Properties.Resources.context_add, CreateUser, IsItemSelected));
			userLinkCollection.Add(new CommonUtils.ContextLinks.LinkDef("USERS_ADD_DEFAULT_USER", ZaldeDex.Properties.Resources.context_add, CreateDefaultUser, NothingIsFilled));
			userLinkCollection.Add(new CommonUtils.ContextLinks.LinkDef("USERS_DELETE_USER", ZaldeDex.Properties.Resources.context_delete, Delete, IsItemSelected));
			userLinkCollection.Add(new CommonUtils.ContextLinks.LinkDef("USERS_RENAME_USER", ZaldeDex.Properties.Resources.context_rename, Rename, IsItemSelected));
			// In the user case the root-group link needs a selection; in the group and empty cases
			// it has no condition.
			userLinkCollection.Add(new CommonUtils.ContextLinks.LinkDef("USERS_ADD_GROUP_ROOT", ZaldeDex.Properties.Resources.context_add_group, CreateGroup, IsItemSelected));

			CommonUtils.ContextLinks.ContextLinksCollection emptyLinkCollection = new CommonUtils.ContextLinks.ContextLinksCollection();
			emptyLinkCollection.Add(new CommonUtils.ContextLinks.LinkDef("USERS_ADD_DEFAULT_USER", ZaldeDex.Properties.Resources.context_add, CreateDefaultUser));
			emptyLinkCollection.Add(0, new CommonUtils.ContextLinks.LinkDef("USERS_ADD_GROUP_ROOT", ZaldeDex.Properties.Resources.context_add_group, CreateGroup));

			this.AddLinksDefault(contextMenuStrip1.Items, emptyLinkCollection);

			CommonUtils.ContextLinks.CaseDef[] cases = new CommonUtils.ContextLinks.CaseDef[2];
			cases[0] = new CommonUtils.ContextLinks.CaseDef("User", userLinkCollection);
			cases[1] = new CommonUtils.ContextLinks.CaseDef("Group", defContext);
			
			this.AddLinksSwitch(cases[0]);
			this.AddLinksSwitch(cases[1]);
			this.AddLinksSwitch(contextMenuStrip1.Items, cases);
		}

		/// <summary>
		/// Stores the loaded configuration; it must be in place before the first data set, because
		/// ExpandGroups reads it then.
		/// </summary>
		private void SummaryTree_LoadCustomConfig(Wrapper.DbCustomItem CustomItem)
		{
			extendedTreeView1.Focus();
			m_Cfg = CustomItem as SummaryConfiguration;
		}

		/// <summary>
		/// Saves the binder's selection and replaces the stored expanded groups with this session's
		/// list.
		/// </summary>
		private void SummaryTree_SaveCustomConfig(Wrapper.DbCustomItem CustomItem)
		{
			(CustomItem as SummaryConfiguration).selectedNode = m_AssignUsersTree.Selected;
			var cfg = CustomItem as SummaryConfiguration;
			cfg.ExpandedGroups.Clear();
			cfg.ExpandedGroups.AddRange(m_expandedGroups);
		}

		private void extendedTreeView1_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			Rename();
		}

		/// <summary>
		/// Cancels expanding or collapsing when the left button is down over the node's label
		/// rather than left of it, so clicks and double-clicks on the label, which open the rename,
		/// do not also toggle the node. Clicks on the expander glyph still toggle it.
		/// </summary>
		private void extendedTreeView1_BeforeExpandOrCollapse(object sender, TreeViewCancelEventArgs e)
		{
			var tvPt = extendedTreeView1.PointToClient(Control.MousePosition);

			if (Control.MouseButtons == MouseButtons.Left && e.Node != null)
			{
				if (tvPt.X >= e.Node.Bounds.Left)
					e.Cancel = true;
			}
		}

		/// <summary>
		/// Only group nodes are tracked; collapsing removes the id so the group stays collapsed
		/// after the next data set.
		/// </summary>
		private void extendedTreeView1_AfterCollapse(object sender, TreeViewEventArgs e)
		{
			var node = e.Node as Wrapper.DbAssignTreeView<ExtendedTreeView>.DbAssignTreeNode;
			if (node != null && node.NodeType == "UserGroup")
			{
				var grId = (decimal)node.Rows[0]["UserGroupId"];
				m_expandedGroups.Remove(grId);
			}
		}

		/// <summary>
		/// The Contains check keeps the list free of duplicates when a group is expanded more than
		/// once.
		/// </summary>
		private void extendedTreeView1_AfterExpand(object sender, TreeViewEventArgs e)
		{
			var node = e.Node as Wrapper.DbAssignTreeView<ExtendedTreeView>.DbAssignTreeNode;
			if (node != null && node.NodeType == "UserGroup")
			{
				var grId = (decimal)node.Rows[0]["UserGroupId"];
				if (!m_expandedGroups.Contains(grId))
					m_expandedGroups.Add(grId);
			}
		}
	}
}
