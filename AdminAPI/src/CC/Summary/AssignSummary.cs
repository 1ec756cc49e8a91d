/*
 * Rebuilds a TreeView of groups, users and stations from three parameter views each time data is
 * set. It then re-selects the previously chosen node by kind and id. Choosing a node walks up its
 * parents and publishes GroupId, UserId and StationId to the view, with -1 for each level not on
 * that path. SelectRow lets other code move the selection the same way.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Wrapper;

namespace AdminAPI.CC.Summary
{
	/// <summary>
	/// Tree of the call-control organisation: groups (CCT_GROUPS by GroupId, -1 is the top),
	/// their users (CCT_USERS.GroupId) and the users' stations (CCT_STATIONS.UserId). The chosen
	/// node provides GroupId, UserId and StationId (-1 for the levels it is not on).
	/// </summary>
	public class AssignSummary : DbAssignCommon
	{
		/// <summary>
		/// Image indices passed to each SumNode with its kind.
		/// </summary>
		public const int GroupImage = 0;
		public const int UserImage = 1;
		public const int StationImage = 2;

		private TreeView m_Tree;
		private int m_Groups, m_Users, m_Stations;

		public AssignSummary(DbBasicView view, TreeView tree, int groups, int users, int stations)
			: base(view)
		{
			m_Tree = tree;
			m_Groups = AddPar(groups, true, new DbAssignColumn("Id", typeof(decimal)), new DbAssignColumn("Name", typeof(string)), new DbAssignColumn("GroupId", typeof(decimal)));
			m_Users = AddPar(users, true, new DbAssignColumn("Id", typeof(decimal)), new DbAssignColumn("Name", typeof(string)), new DbAssignColumn("GroupId", typeof(decimal)));
			m_Stations = AddPar(stations, true, new DbAssignColumn("Id", typeof(decimal)), new DbAssignColumn("Name", typeof(string)), new DbAssignColumn("UserId", typeof(decimal)));
			m_Tree.AfterSelect += new TreeViewEventHandler(m_Tree_AfterSelect);
			AddControl(tree);
		}

		public override void SetData(SetDataEvent e)
		{
			DataView groups = GetPar(m_Groups), users = GetPar(m_Users), stations = GetPar(m_Stations);
			// The old node objects are discarded by Clear, so the selection is looked up again by
			// kind and id.
			SumNode selected = m_Tree.SelectedNode as SumNode;
			m_Tree.BeginUpdate();
			m_Tree.Nodes.Clear();
			if (groups != null)
			{
				// Top-level groups are those whose GroupId is -1.
				AddGroups(m_Tree.Nodes, -1, groups, users, stations);
			}
			m_Tree.EndUpdate();
			if (selected != null)
			{
				SumNode again = Find(m_Tree.Nodes, selected.m_Type, selected.m_Id);
				if (again != null)
				{
					m_Tree.SelectedNode = again;
				}
			}
		}

		/// <summary>
		/// Recursive: each group whose GroupId equals parent gets a node, then its subgroups, then
		/// its users, each with their stations. For example, group 7 with GroupId 3 lands under
		/// group 3. A group whose parent Id matches no group is never shown.
		/// </summary>
		private void AddGroups(TreeNodeCollection nodes, decimal parent, DataView groups, DataView users, DataView stations)
		{
			foreach (DataRowView group in groups)
			{
				if (Convert.ToDecimal(group["GroupId"]) != parent)
				{
					continue;
				}
				decimal id = Convert.ToDecimal(group["Id"]);
				SumNode node = new SumNode(group["Name"].ToString(), SummaryType.Group, id, GroupImage);
				nodes.Add(node);
				AddGroups(node.Nodes, id, groups, users, stations);
				// Without users the group hierarchy is still built.
				if (users == null)
				{
					continue;
				}
				foreach (DataRowView user in users)
				{
					if (Convert.ToDecimal(user["GroupId"]) != id)
					{
						continue;
					}
					decimal user_id = Convert.ToDecimal(user["Id"]);
					SumNode user_node = new SumNode(user["Name"].ToString(), SummaryType.User, user_id, UserImage);
					node.Nodes.Add(user_node);
					if (stations == null)
					{
						continue;
					}
					foreach (DataRowView station in stations)
					{
						if (Convert.ToDecimal(station["UserId"]) == user_id)
						{
							user_node.Nodes.Add(new SumNode(station["Name"].ToString(), SummaryType.Station, Convert.ToDecimal(station["Id"]), StationImage));
						}
					}
				}
			}
		}

		/// <summary>
		/// A depth-first search that returns the first match in pre-order.
		/// </summary>
		private static SumNode Find(TreeNodeCollection nodes, SummaryType type, decimal id)
		{
			foreach (SumNode node in nodes)
			{
				if (node.m_Type == type && node.m_Id == id)
				{
					return node;
				}
				SumNode found = Find(node.Nodes, type, id);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		/// <summary>Selects the node of the row (a group, user or station row by its Id); expand opens it.</summary>
		public void SelectRow(DataRow row, SelectType type, bool expand)
		{
			// Any SelectType other than Group or User maps to a station node.
			SummaryType kind = type == SelectType.Group ? SummaryType.Group : type == SelectType.User ? SummaryType.User : SummaryType.Station;
			SumNode node = Find(m_Tree.Nodes, kind, Convert.ToDecimal(row["Id"]));
			if (node == null)
			{
				return;
			}
			// Setting the node raises AfterSelect, which publishes the parameters.
			m_Tree.SelectedNode = node;
			if (expand)
			{
				node.Expand();
			}
		}

		private void m_Tree_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// Only the nearest node of each kind counts. For example, station 40 under user 9
			// under group 7 under group 3 gives StationId 40, UserId 9 and GroupId 7, while
			// choosing user 9 gives StationId -1.
			decimal group = -1, user = -1, station = -1;
			for (SumNode node = e.Node as SumNode; node != null; node = node.Parent as SumNode)
			{
				if (node.m_Type == SummaryType.Station && station == -1)
				{
					station = node.m_Id;
				}
				else if (node.m_Type == SummaryType.User && user == -1)
				{
					user = node.m_Id;
				}
				else if (node.m_Type == SummaryType.Group && group == -1)
				{
					group = node.m_Id;
				}
			}
			m_View.ProvidedUpdateBegin();
			m_View.SetProvidedPar("GroupId", group);
			m_View.SetProvidedPar("UserId", user);
			m_View.SetProvidedPar("StationId", station);
			m_View.ProvidedUpdateEnd();
		}
	}
}
