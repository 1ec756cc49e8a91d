using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CommonUtils;
using CommonUtils.Navigator;
using Wrapper;

namespace AdminAPI
{
	/// <summary>
	/// Host of the administration screens. The control panel either puts LogicStructure(level)
	/// under its TREE_ADMIN entry (its navigator then creates the views), or opens this form, which
	/// shows the same structure as a tree and the chosen screen beside it. m_MainForm is the owner
	/// of the admin dialogs: the host form that shows the admin screens.
	/// </summary>
	public class AdminMainForm : Form
	{
		public static Form m_MainForm;

		/// <summary>
		/// Text key, depth below TREE_ADMIN, view type name (null for a folder) and, where the view
		/// needs one, the name of the UserRightsMain definition it takes as parameter, of each admin
		/// screen. Types are looked up by name, so a screen this build lacks is left out. The licence
		/// view (LicMain) is not here: its host names its table and CTI requests and shows it itself.
		/// </summary>
		private static readonly object[][] m_Screens = new object[][]
		{
			new object[] { "ADMIN_CC", 0, null },
			new object[] { "ADMIN_PORTS", 1, "AdminAPI.CC.Ports.PortsMain" },
			new object[] { "ADMIN_STATION_PROFILES", 1, "AdminAPI.CC.Stations.StationProfilesList" },
			new object[] { "ADMIN_PROPERTIES_CUSTOMER", 1, "AdminAPI.CC.Properties.PropertiesCustomer" },
			new object[] { "ADMIN_COMPLEX_ROUTERS", 1, "AdminAPI.CC.ComplexRouters.ComplexRouterProp" },
			new object[] { "ADMIN_CAUSES_MAP", 1, "AdminAPI.CC.Causes.CausesMapProp" },
			new object[] { "ADMIN_CREDIT_NAMES", 1, "AdminAPI.Bill.CreditNamesList" },
			new object[] { "ADMIN_LOCALISATION", 1, "AdminAPI.Global.Localisation.Localisation" },
			new object[] { "ADMIN_STATUS_CTRL", 1, "AdminAPI.Global.StatusCtrlParams.StatusCtrlParams" },
			new object[] { "ADMIN_NET", 0, null },
			new object[] { "ADMIN_NET_ITF", 1, "AdminAPI.Net.NetItfMain" },
			new object[] { "ADMIN_NET_ITF_PARAMS", 1, "AdminAPI.Net.NetItfParams" },
			new object[] { "ADMIN_NET_SVC", 1, "AdminAPI.Net.NetSvcMain" },
			new object[] { "ADMIN_NET_DHCP", 1, "AdminAPI.Net.NetDhcp" },
			new object[] { "ADMIN_NET_LDAP_SVR", 1, "AdminAPI.Net.NetLdapSvrList" },
			new object[] { "ADMIN_NET_LDAP_SVR_PROP", 1, "AdminAPI.Net.NetLdapSvr" },
			new object[] { "ADMIN_NET_LDAP_PARTITIONS", 1, "AdminAPI.Net.NetLdapPartitions" },
			new object[] { "ADMIN_NET_LDAP_STATUS", 1, "AdminAPI.Net.NetLdapStatus" },
			new object[] { "ADMIN_NET_SIP_PB", 1, "AdminAPI.Net.NetSipPbMain" },
			new object[] { "ADMIN_NET_TFTP", 1, "AdminAPI.Net.NetTftpMain" },
			new object[] { "ADMIN_NET_TFTPC", 1, "AdminAPI.Net.NetTftpc" },
			new object[] { "ADMIN_NET_TCP_ALLOC", 1, "AdminAPI.Net.NetTcpAllocMain" },
			new object[] { "ADMIN_SYSTEM", 0, null },
			new object[] { "ADMIN_BACKUP", 1, "AdminAPI.Misc.DbBackup" },
			new object[] { "ADMIN_SCHED", 1, "AdminAPI.Misc.Scheduler.SchedSpec" },
			new object[] { "ADMIN_DATETIME", 1, "AdminAPI.Misc.PbxDateTime.GetDateTime" },
			new object[] { "ADMIN_USER_RIGHTS", 1, "AdminAPI.Misc.Security.UserRightsList", "CCUsers" },
			new object[] { "ADMIN_TIME_CONDITIONS", 1, "AdminAPI.Misc.TimeConditions.TcList" },
			new object[] { "ADMIN_TIME_CONDITION", 1, "AdminAPI.Misc.TimeConditions.TcProp" },
			new object[] { "ADMIN_HOLIDAYS", 1, "AdminAPI.Misc.TimeConditions.HolidayMain" },
			new object[] { "ADMIN_PROGRESS", 1, "AdminAPI.Sw.SwProgressMain" },
			new object[] { "ADMIN_PROGRESS_FILE", 1, "AdminAPI.Sw.SwProgressFileProp" },
			new object[] { "ADMIN_PROGRESS_INFO", 1, "AdminAPI.Sw.SwProgressInfo" },
			new object[] { "ADMIN_SETTINGS", 0, "AdminAPI.MainSettings" },
		};

		/// <summary>
		/// The admin screens as navigator entries (DbBasicViewDef without parameter; folders are
		/// plain entries without type), the top ones at level baseLevel (one below the host's
		/// TREE_ADMIN entry).
		/// </summary>
		public static CommonControlDef[] LogicStructure(int baseLevel)
		{
			List<CommonControlDef> defs = new List<CommonControlDef>();
			for (int i = 0; i < m_Screens.Length; i++)
			{
				string name = (string)m_Screens[i][2];
				Type type = name == null ? null : typeof(AdminMainForm).Assembly.GetType(name);
				if (name != null && type == null)
				{
					continue;
				}
				object par = m_Screens[i].Length > 3 ? Parameter((string)m_Screens[i][3]) : null;
				CommonControlDef def = type != null && typeof(DbBasicView).IsAssignableFrom(type) ? new DbBasicViewDef(type, par, null) : new CommonControlDef(null, 0, type);
				def.m_Text = (string)m_Screens[i][0];
				def.m_Level = baseLevel + (int)m_Screens[i][1];
				defs.Add(def);
			}
			return defs.ToArray();
		}

		/// <summary>The UserRightsMain definition of that name (its static method), or null.</summary>
		private static object Parameter(string name)
		{
			Type rights = typeof(AdminMainForm).Assembly.GetType("AdminAPI.Misc.Security.UserRightsMain");
			System.Reflection.MethodInfo method = rights == null ? null : rights.GetMethod(name);
			return method == null ? null : method.Invoke(null, null);
		}

		private TreeView m_Tree;
		private Panel m_Panel;
		private UserControl m_Actual;

		public AdminMainForm()
		{
			m_Tree = new TreeView();
			m_Tree.Dock = DockStyle.Left;
			m_Tree.Width = 220;
			m_Tree.HideSelection = false;
			m_Panel = new Panel();
			m_Panel.Dock = DockStyle.Fill;
			Controls.Add(m_Panel);
			Controls.Add(m_Tree);
			Size = new System.Drawing.Size(1000, 700);
			Tag = "TREE_ADMIN";
			Text = National.GetText("TREE_ADMIN");

			TreeNode[] parents = new TreeNode[8];
			foreach (CommonControlDef def in LogicStructure(0))
			{
				TreeNode node = new TreeNode(National.GetText(def.m_Text));
				node.Tag = def;
				if (def.m_Level == 0)
				{
					m_Tree.Nodes.Add(node);
				}
				else
				{
					parents[def.m_Level - 1].Nodes.Add(node);
				}
				parents[def.m_Level] = node;
			}
			m_Tree.ExpandAll();
			m_Tree.AfterSelect += new TreeViewEventHandler(m_Tree_AfterSelect);
			m_MainForm = this;
		}

		/// <summary>Opens the chosen screen in place of the one shown; folders open nothing.</summary>
		private void m_Tree_AfterSelect(object sender, TreeViewEventArgs e)
		{
			CommonControlDef def = (CommonControlDef)e.Node.Tag;
			if (def.m_Type == null)
			{
				return;
			}
			DbBasicViewDef view_def = def as DbBasicViewDef;
			Open(def.m_Type, view_def == null ? null : view_def.m_Parameter);
		}

		/// <summary>Shows the screen of the type (with its view parameter) in place of the one shown.</summary>
		public UserControl Open(Type type, object par)
		{
			if (m_Actual != null)
			{
				if (m_Actual is DbBasicView)
				{
					((DbBasicView)m_Actual).DisposeView();
				}
				m_Panel.Controls.Remove(m_Actual);
				m_Actual.Dispose();
				m_Actual = null;
			}
			UserControl control = (UserControl)Activator.CreateInstance(type);
			control.Dock = DockStyle.Fill;
			m_Panel.Controls.Add(control);
			if (control is DbBasicView)
			{
				DbBasicView.InitView((DbBasicView)control, par);
			}
			else
			{
				// A settings page (MainSettings) shows the preferences through its own Init.
				System.Reflection.MethodInfo init = type.GetMethod("Init", Type.EmptyTypes);
				if (init != null)
				{
					init.Invoke(control, null);
				}
			}
			m_Actual = control;
			return control;
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			if (m_Actual is DbBasicView)
			{
				((DbBasicView)m_Actual).DisposeView();
			}
			if (m_MainForm == this)
			{
				m_MainForm = null;
			}
			base.OnFormClosed(e);
		}
	}
}
