/*
 * Exercises the entity wrappers over hand-built DataTables, plus IndicesFiller, the event
 * configuration and the AVL tree search. Each entity test builds only the columns it reads through
 * Table. The tests then check what the wrapper reads from and writes back into the row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TracePrintGenerated;
using Xunit;
using ZaldeDex;
using ZaldeDex.Common;
using ZaldeDex.Common.Messages;
using ZaldeDex.Constants;
using ZaldeDex.Entities;
using ZaldeDex.Sessions;

namespace Tests.ZaldeDex
{
	public class EntitiesTests
	{
		/// <summary>
		/// Columns come as alternating name and Type pairs, so ("Year", typeof(decimal)) adds one
		/// decimal column named Year.
		/// </summary>
		private static DataTable Table(string name, params object[] columns)
		{
			DataTable table = new DataTable(name);
			for (int i = 0; i < columns.Length; i += 2)
				table.Columns.Add((string)columns[i], (Type)columns[i + 1]);
			return table;
		}

		[Fact]
		public void SchedTaskStartCombinesDateAndTimeColumns()
		{
			DataTable table = Table(SCHED_TASKS.TableName, "Year", typeof(decimal), "Month", typeof(decimal), "Day", typeof(decimal),
				"Hour", typeof(decimal), "Min", typeof(decimal), "Sched", typeof(string));
			// Sched is DBNull, and the test expects the entity to report frequency NONE for it.
			DataRow row = table.Rows.Add(2026m, 12m, 13m, 10m, 30m, DBNull.Value);
			var task = new SCHED_TASKS_Entity(row);

			Assert.Equal(new DateTime(2026, 12, 13, 10, 30, 0), task.Start);
			Assert.Equal(SCHED_TASKS.Sched.SchedType.NONE, task.Frequency);
			// The asserts expect only the time parts to be written: Hour becomes 7 while Year
			// stays 2026.
			task.Start = new DateTime(2000, 1, 1, 7, 5, 0);
			Assert.Equal(7m, row["Hour"]);
			Assert.Equal(2026m, row["Year"]);
		}

		[Fact]
		public void DeletedZoneRowIsReadFromItsOriginalVersion()
		{
			DataTable table = Table(ELLELIX_SRVT_GROUPS_RECS.TableName, "RecId", typeof(decimal), "GroupId", typeof(decimal),
				"Type", typeof(string), "Id", typeof(decimal));
			DataRow row = table.Rows.Add(1m, 7m, "common_dst", 42m);
			// AcceptChanges first gives the row an Original version, since deleting a row still in
			// the Added state removes it from the table outright.
			table.AcceptChanges();
			row.Delete();

			// A deleted row's Current version cannot be read, so the entity is pointed at
			// Original.
			var record = new ELLELIX_SRVT_GROUPS_RECS_Entity(row) { RowVersion = DataRowVersion.Original };
			Assert.Equal(7m, record.GroupId);
			Assert.Equal(ELLELIX_SRVT_GROUPS_RECS.Type.ValueType.COMMON_DST, record.Type);
			// The view's Deleted state filter shows just the one deleted row.
			Assert.Single(ELLELIX_SRVT_GROUPS_RECS_Entity.GetAll(new DataView(table, "", "", DataViewRowState.Deleted)));
		}

		[Fact]
		public void KeyActionIsStoredByMeaningWithoutThePrefix()
		{
			DataTable table = Table(ELLELIX_SRVT_KEYS.TableName, "DeviceType", typeof(string), "DeviceId", typeof(decimal),
				"KeyId", typeof(decimal), "Action", typeof(string));
			DataRow row = table.Rows.Add("MIKE", 3m, 1m, "PLAYLIST");
			var key = new ELLELIX_SRVT_KEYS_Entity(row);

			Assert.Equal(ELLELIX_SRV_E_KEY_ACTION.ELLELIX_SRV_E_KEY_ACTION_PLAYLIST, key.Action);
			// The enum member ending in _0 is written to the row as "NONE".
			key.Action = ELLELIX_SRV_E_KEY_ACTION.ELLELIX_SRV_E_KEY_ACTION_0;
			Assert.Equal("NONE", row["Action"]);
			key.Action = ELLELIX_SRV_E_KEY_ACTION.CHANNEL_NEXT;
			Assert.Equal("CHANNEL_NEXT", row["Action"]);
			// The new row differs from the first only in Action, yet the two keys must compare
			// equal.
			Assert.Equal(new ELLELIX_SRVT_KEYS_Entity(table.Rows.Add("MIKE", 3m, 1m, "NONE")).Pk, key.Pk);
		}

		[Fact]
		public void IndicesFillerReturnsTheMarkedIdColumn()
		{
			DataTable table = Table("ELLELIX_SEST_SESSIONS_SOURCES", "SessionId", typeof(decimal), "Type", typeof(string),
				"Id", typeof(decimal), "SourceId", typeof(decimal));

			// Indices follow column order: Id sits at index 2, Fill returns 3, and Volume, which
			// has no column, stays -1.
			Assert.Equal(3, IndicesFiller.Fill<SSIndices>(table));
			Assert.Equal(2, SSIndices.Id);
			Assert.Equal(-1, SSIndices.Volume);
		}

		[Fact]
		public void ClosedEventStaysHiddenUntilItOccursAgain()
		{
			var item = new EventsConfiguration()[EventItemType.EmptyZones];
			item.Occured = true;
			Assert.True(item.OccuredAgain);
			// Once Show is false, a repeated Occured = true no longer counts as occurring again;
			// only a false-to-true change does.
			item.Show = false;
			item.Occured = true;
			Assert.False(item.OccuredAgain || item.Show);
			item.Occured = false;
			item.Occured = true;
			Assert.True(item.OccuredAgain);
		}

		[Fact]
		public void FindAllNodesReturnsEveryMatchingNode()
		{
			AVLTree<int, string> tree = new AVLTree<int, string>();
			foreach (int key in new[] { 5, 3, 8, 1, 9 })
				tree.Add(key, "v" + key);
			Func<int, BinarySearchTree<int, string>.CompareFnEnum, int[]> find = (x, fn) =>
			{
				List<int> keys = new List<int>();
				tree.FindAllNodes<AVLTree<int, string>>(x, fn).TraverseAll(n => keys.Add(n.Key));
				return keys.ToArray();
			};
			// The comparison reads the argument against each node key, so LessThan with 5 yields
			// the keys above 5 (8 and 9), and MoreEquals with 3 yields 1 and 3.
			Assert.Equal(new[] { 8, 9 }, find(5, BinarySearchTree<int, string>.CompareFnEnum.LessThan));
			Assert.Equal(new[] { 1, 3 }, find(3, BinarySearchTree<int, string>.CompareFnEnum.MoreEquals));
			Assert.Equal(new[] { 3 }, find(3, BinarySearchTree<int, string>.CompareFnEnum.Equals));
		}
	}
}
