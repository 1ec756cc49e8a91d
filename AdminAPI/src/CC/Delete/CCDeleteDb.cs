using System;
using System.Collections.Generic;
using System.Data;
using Wrapper;
using CommonUtils;

namespace AdminAPI.CC.Delete
{
	/// <summary>
	/// Deletes call-control records together with what hangs on them: all rows of a parameter,
	/// a port, a port type with its ports, a group with its subgroups (its users are moved to the
	/// parent group or deleted).
	/// </summary>
	public class CCDeleteDb
	{
		public delegate void DeleteDoneDel(bool deleted);

		/// <summary>Tables, columns and script names of a group tree.</summary>
		public class DelegeGroupDef
		{
			public string m_FcnDeleteGroup;
			public string m_FcnMoveUser;
			public string m_GroupsTableName;
			public string m_GroupsColIdName;
			public string m_GroupsColNameName;
			public string m_GroupsColParentIdName;
			public string m_UsersTableName;
			public string m_UsersColIdName;
			public string m_UsersColNameName;
			public string m_UsersColParentIdName;
		}

		private DbAccessor m_Accessor;

		public CCDeleteDb(DbAccessor accessor)
		{
			m_Accessor = accessor;
		}

		/// <summary>
		/// Deletes every row of the view's parameter par; with a column given, only the rows whose
		/// column equals the formatted value (e.g. "Par(RouterId)").
		/// </summary>
		public void RemoveAll(DbBasicView view, int par, string column, string value)
		{
			DataView rows = view.GetNeededPar(null, par);
			if (rows == null)
			{
				return;
			}
			string match = (column == null || column == "") ? null : Convert.ToString(m_Accessor.FormatParam(value));
			List<DataRow> delete = new List<DataRow>();
			foreach (DataRowView row in rows)
			{
				if (match == null || Convert.ToString(row.Row[column]) == match)
				{
					delete.Add(row.Row);
				}
			}
			if (delete.Count == 0)
			{
				return;
			}
			m_Accessor.Begin();
			foreach (DataRow row in delete)
			{
				m_Accessor.Delete(row);
			}
			m_Accessor.End();
		}

		/// <summary>Deletes the port with the given Id (with its protocol rows) and reports when done.</summary>
		public static void DeletePort(DbAccessor accessor, decimal virt_id, DeleteDoneDel done)
		{
			new RowsDelete(accessor, done).Run("Id=" + virt_id, null, null);
		}

		/// <summary>Deletes the ports of the port type (with their protocol rows) first, then the type itself.</summary>
		public static void DeletePortType(DbAccessor accessor, DataRow port_type, DeleteDoneDel done)
		{
			new RowsDelete(accessor, done).Run("PortTypeId=" + port_type["Id"], "CCT_PORT_TYPES", "Id=" + port_type["Id"]);
		}

		/// <summary>
		/// Deletes the group of group_row with all its subgroups, deepest first. With move_users
		/// the users of each deleted group go to the parent group of group_row; otherwise the
		/// delete script removes them with their group.
		/// </summary>
		public void DeleteGroup(DataRow group_row, DelegeGroupDef def, DbXmlTaskDone done, bool move_users)
		{
			DbDataTable groups = m_Accessor.GetTable(def.m_GroupsTableName);
			DbDataTable users = m_Accessor.GetTable(def.m_UsersTableName);
			object parent = group_row[def.m_GroupsColParentIdName];

			List<object> order = new List<object>();
			CollectGroups(groups, def, group_row[def.m_GroupsColIdName], order);

			List<object[]> calls = new List<object[]>();
			foreach (object group_id in order)
			{
				if (move_users && users != null)
				{
					foreach (DataRow user in users.Select(def.m_UsersColParentIdName + "=" + group_id))
					{
						calls.Add(new object[] { def.m_FcnMoveUser, user[def.m_UsersColIdName], parent });
					}
				}
				calls.Add(new object[] { def.m_FcnDeleteGroup, group_id });
			}
			new ScriptChain(calls, done).Next(null);
		}

		/// <summary>Subgroups before their parent, so no group is deleted while it still has children.</summary>
		private static void CollectGroups(DbDataTable groups, DelegeGroupDef def, object group_id, List<object> order)
		{
			if (groups != null)
			{
				foreach (DataRow child in groups.Select(def.m_GroupsColParentIdName + "=" + group_id))
				{
					CollectGroups(groups, def, child[def.m_GroupsColIdName], order);
				}
			}
			order.Add(group_id);
		}

		/// <summary>Runs the scripts one after another; done gets the last task.</summary>
		private class ScriptChain
		{
			private List<object[]> m_Calls;
			private DbXmlTaskDone m_Done;
			private int m_Index;

			public ScriptChain(List<object[]> calls, DbXmlTaskDone done)
			{
				m_Calls = calls;
				m_Done = done;
			}

			public void Next(DbXmlTask task)
			{
				if (m_Index >= m_Calls.Count)
				{
					if (m_Done != null)
					{
						m_Done(task);
					}
					return;
				}
				object[] call = m_Calls[m_Index++];
				object[] args = new object[call.Length - 1];
				Array.Copy(call, 1, args, 0, args.Length);
				DbXmlExecutor.Execute((string)call[0], new DbXmlTaskDone(Next), args);
			}
		}

		/// <summary>
		/// Reads the ports of a filter, the protocol rows CcAddPort made for them (table and key
		/// column, the key being the port's Id) and the rows of a second filter, then deletes them
		/// in one batch.
		/// </summary>
		private class RowsDelete
		{
			private static readonly string[,] m_PortRows = { { "DSS1T_CFG", "Id" }, { "SIP_USER_AGENTS", "VirtAddr" } };
			private DbAccessor m_Accessor;
			private DeleteDoneDel m_Done;
			private string m_PortsFilter, m_OtherTable, m_OtherFilter;
			private bool m_Deleted;

			public RowsDelete(DbAccessor accessor, DeleteDoneDel done)
			{
				m_Accessor = accessor;
				m_Done = done;
			}

			public void Run(string ports_filter, string otherTable, string otherFilter)
			{
				m_PortsFilter = ports_filter;
				m_OtherTable = otherTable;
				m_OtherFilter = otherFilter;
				m_Accessor.Begin(new WrapperVoidDel(ReadDone));
				m_Accessor.ReadRows("CCT_PORTS", ports_filter);
				for (int i = 0; i < m_PortRows.GetLength(0); i++)
				{
					m_Accessor.ReadRows(m_PortRows[i, 0], "");
				}
				if (otherTable != null)
				{
					m_Accessor.ReadRows(otherTable, otherFilter);
				}
				m_Accessor.End();
			}

			private void ReadDone()
			{
				List<DataRow> rows = new List<DataRow>();
				DbDataTable ports = m_Accessor.GetTable("CCT_PORTS");
				foreach (DataRow port in ports == null ? new DataRow[0] : ports.Select(m_PortsFilter))
				{
					for (int i = 0; i < m_PortRows.GetLength(0); i++)
					{
						Collect(m_PortRows[i, 0], m_PortRows[i, 1] + "=" + port["Id"], rows);
					}
					rows.Add(port);
				}
				if (m_OtherTable != null)
				{
					Collect(m_OtherTable, m_OtherFilter, rows);
				}
				m_Deleted = rows.Count != 0;
				m_Accessor.Begin(new WrapperVoidDel(DeleteDone));
				foreach (DataRow row in rows)
				{
					m_Accessor.Delete(row);
				}
				m_Accessor.End();
			}

			private void Collect(string table, string filter, List<DataRow> rows)
			{
				DbDataTable tbl = m_Accessor.GetTable(table);
				if (tbl != null)
				{
					rows.AddRange(tbl.Select(filter));
				}
			}

			private void DeleteDone()
			{
				if (m_Done != null)
				{
					m_Done(m_Deleted);
				}
			}
		}
	}
}
