/*
 * Checks the offline-action script functions end to end on an offline database. After login,
 * SchedulerScripts.Register makes the functions callable through Scripts.Run. The test then reads
 * the resulting rows straight from the DbMain tables.
 */
using System.Data;
using System.Linq;
using Tests.Wrapper;
using Wrapper;
using Xunit;
using static Tests.Wrapper.Scripts;
using ZaldeDex.Scheduler;

namespace Tests.ZaldeDex
{
	/// <summary>The offline (MicroSD) actions' script functions on an offline database.</summary>
	[Collection("Wrapper")]
	public class OfflineTests
	{
		static DataRow[] Rows(string table, string filter)
		{
			// Uses a DataTable.Select filter such as ActionId=5 and returns an empty array when
			// nothing matches.
			return DbMain.GetTable(table).Select(filter);
		}

		[Fact]
		public void OfflineActionHasItsTwoTasksAndSpeakersOnceAndIsDeletedWithThem()
		{
			WrapperTestLogin.Use(false, 6991);
			WrapperMain.Login();
			SchedulerScripts.Register();
			try
			{
				// The new action's id comes back as a script variable of the finished task.
				decimal id = (decimal)Run("InsertOfflineAction", "Night").GetVar("InsertOfflineAction_Id", true);
				DataRow action = Rows("ELLELIX_SRVT_OFFLINE_ACTIONS", "ActionId=" + id).Single();
				Assert.Equal("Night", action["pName"]);
				DataRow task = Rows("SCHED_TASKS", "Id=" + action["TaskId"]).Single();
				DataRow sync = Rows("SCHED_TASKS", "Id=" + action["SyncTaskId"]).Single();
				// Each action owns two SCHED_TASKS rows, the action task and its sync task. Both
				// point back at the action by Reference and have the schedule NONE.
				Assert.Equal(new object[] { "NETSPK_CTRL_OFFLINE_ACTION", id, "NONE" }, new[] { task["Type"], task["Reference"], task["Sched"] });
				Assert.Equal(new object[] { "NETSPK_CTRL_SYNC_ACTION", id, "NONE" }, new[] { sync["Type"], sync["Reference"], sync["Sched"] });

				Run("InsertOfflineActionSpeaker", 4m, id);
				// Adding speaker 4 a second time leaves one row, so the list holds only 4 and 5.
				Run("InsertOfflineActionSpeaker", 4m, id);
				Run("InsertOfflineActionSpeaker", 5m, id);
				Assert.Equal(new[] { 4m, 5m }, Rows("ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS", "ActionId=" + id).Select(r => (decimal)r["SpeakerId"]).OrderBy(s => s));
				Run("RemoveOfflineActionSpeaker", 4m, id);
				Assert.Equal(5m, Rows("ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS", "ActionId=" + id).Single()["SpeakerId"]);

				// A second action checks that deleting by array removes only the listed action, so
				// this one keeps its two tasks.
				decimal other = (decimal)Run("InsertOfflineAction", "Day").GetVar("InsertOfflineAction_Id", true);
				DbXmlArray ids = new DbXmlArray();
				ids.Add(id);
				Run("DeleteOfflineActionsArray", ids);
				Assert.Empty(Rows("ELLELIX_SRVT_OFFLINE_ACTIONS", "ActionId=" + id));
				Assert.Empty(Rows("ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS", "ActionId=" + id));
				Assert.Empty(Rows("SCHED_TASKS", "Reference=" + id));
				Assert.Equal(2, Rows("SCHED_TASKS", "Reference=" + other).Length);
			}
			finally
			{
				WrapperMain.LogoutWithoutPrompts();
			}
		}
	}
}
