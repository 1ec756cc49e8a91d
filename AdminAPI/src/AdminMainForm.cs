using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CommonUtils;
using CommonUtils.Navigator;
using Wrapper;
using AdminAPI.Common;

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
		/// Text key, depth below TREE_ADMIN, view type (null for a folder) and, where the view
		/// needs one, the name of the UserRightsMain definition it takes as parameter, of each admin
		/// screen. A view that takes its key from a parent is not here on its own: it is shown
		/// beside (or inside) the view that provides its key, or the host provides the key
		/// (ChildViewsHost). The licence view (LicMain) is not here: its host names its table and
		/// CTI requests and shows it itself.
		/// </summary>
		private static readonly object[][] m_Screens = new object[][]
		{
			new object[] { "ADMIN_CC", 0, null },
			new object[] { "ADMIN_PORTS", 1, typeof(CC.Ports.PortsMain) },
			new object[] { "ADMIN_COMPLEX_ROUTERS", 1, new ChildViewsHost.Def(typeof(CC.ComplexRouters.ComplexRouterProp)) { m_Key = "RouterId", m_Table = "CCT_COMPLEX_ROUTERS" } },
			new object[] { "ADMIN_CAUSES_MAP", 1, new ChildViewsHost.Def(typeof(CC.Causes.CausesMapProp)) { m_Key = "CauseMapId", m_Table = "CPT_CAUSE_MAP" } },
			new object[] { "ADMIN_LOCALISATION", 1, typeof(Global.Localisation.Localisation) },
			new object[] { "ADMIN_STATUS_CTRL", 1, typeof(Global.StatusCtrlParams.StatusCtrlParams) },
			new object[] { "ADMIN_NET", 0, null },
			new object[] { "ADMIN_NET_ITF", 1, typeof(Net.NetItfMain) },
			new object[] { "ADMIN_NET_SVC", 1, typeof(Net.NetSvcMain) },
			new object[] { "ADMIN_NET_DHCP", 1, typeof(Net.NetDhcp) },
			new object[] { "ADMIN_NET_LDAP_SVR", 1, new ChildViewsHost.Def(typeof(Net.NetLdapSvrList), typeof(Net.NetLdapSvr), typeof(Net.NetLdapPartitions), typeof(Net.NetLdapStatus)) },
			new object[] { "ADMIN_NET_SIP_PB", 1, typeof(Net.NetSipPbMain) },
			new object[] { "ADMIN_NET_TFTP", 1, typeof(Net.NetTftpMain) },
			new object[] { "ADMIN_NET_TFTPC", 1, typeof(Net.NetTftpc) },
			new object[] { "ADMIN_NET_TCP_ALLOC", 1, typeof(Net.NetTcpAllocMain) },
			new object[] { "ADMIN_SYSTEM", 0, null },
			new object[] { "ADMIN_BACKUP", 1, new ChildViewsHost.Def(typeof(Misc.DbBackup)) { m_Key = "SchedTaskId", m_Table = "SCHED_TASKS", m_Filter = "Type='BACKUP_DB'", m_Row = new DbColFill[] { new DbColFill("Type", "BACKUP_DB"), new DbColFill("Sched", "NONE"), new DbColFill("Weeks", 1m) } } },
			new object[] { "ADMIN_DATETIME", 1, typeof(Misc.PbxDateTime.GetDateTime) },
			new object[] { "ADMIN_USER_RIGHTS", 1, typeof(Misc.Security.UserRightsList), "CCUsers" },
			new object[] { "ADMIN_TIME_CONDITIONS", 1, new ChildViewsHost.Def(typeof(Misc.TimeConditions.TcList), typeof(Misc.TimeConditions.TcProp)) },
			new object[] { "ADMIN_HOLIDAYS", 1, typeof(Misc.TimeConditions.HolidayMain) },
			new object[] { "ADMIN_PROGRESS", 1, typeof(Sw.SwProgressMain) },
			new object[] { "ADMIN_SETTINGS", 0, typeof(MainSettings) },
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
				ChildViewsHost.Def host = m_Screens[i][2] as ChildViewsHost.Def;
				Type type = host != null ? typeof(ChildViewsHost) : (Type)m_Screens[i][2];
				object par = host ?? (m_Screens[i].Length > 3 ? Parameter((string)m_Screens[i][3]) : null);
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
			System.Reflection.MethodInfo method = typeof(Misc.Security.UserRightsMain).GetMethod(name);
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
				National.SetTexts(control);
			}
			m_Actual = control;
			return control;
		}

		/// <summary>
		/// In a host that shows the general settings (MainSettings) itself, e.g. the panel's
		/// TREE_ADMIN page, their entry is left out, as the host's own tree leaves it out.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			Control host = this;
			while (host.Parent != null)
			{
				host = host.Parent;
			}
			if (host != this && Shows(host, typeof(MainSettings)))
			{
				foreach (TreeNode node in m_Tree.Nodes)
				{
					if (((CommonControlDef)node.Tag).m_Type == typeof(MainSettings))
					{
						m_Tree.Nodes.Remove(node);
						break;
					}
				}
			}
		}

		private static bool Shows(Control parent, Type type)
		{
			foreach (Control control in parent.Controls)
			{
				if (type.IsInstanceOfType(control) || Shows(control, type))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>Unsaved changes are asked about, as the panel asks; Cancel keeps the window.</summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			e.Cancel = e.Cancel || !DbMain.CheckSaved(true);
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
