/*
 * Checks that SchedulerActionProp follows the block clicked in the scheduler timeline. The test
 * creates two session actions, one and three minutes after a task's start, and builds the timeline
 * over the task. A left click on each block, in order of position, must show that action's time
 * and command in the properties.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;
using Xunit;
using static Tests.TestUI;
using ZaldeDex.Common;
using ZaldeDex.Scheduler;
using ZaldeDex.Sessions;

namespace Tests.ZaldeDex
{
	/// <summary>
	/// Shares the Wrapper collection, so it does not run in parallel with the other tests of the
	/// static login.
	/// </summary>
	[Collection("Wrapper")]
	public class SchedulerActionChoiceTests
	{
		[Fact]
		public void ActionPropertiesFollowTheActionChosenInTheTimeline()
		{
			SchedulerTests.Login(6986);
			SchedulerTests.TimelineView view = new SchedulerTests.TimelineView();
			SchedulerActionProp prop = new SchedulerActionProp();
			// Joined as SchedulerMain joins them: the properties under the timeline, which provides the chosen action.
			view.m_Actions.AddChildView(prop);
			view.Controls.Add(prop);
			try
			{
				DataRow task = SchedulerTests.CreateTask("Two actions", new DateTime(2031, 5, 6, 12, 0, 0));
				new DbAccessor().Insert("ELLELIX_SEST_SESSIONS", "", new DbColFill("pName", "Hall"), new DbColFill("FreeRideId", -1m));
				decimal session = (decimal)DbMain.GetTable("ELLELIX_SEST_SESSIONS").Select("pName='Hall'").Single()["SessionId"];
				// Deltas are milliseconds from the task start: with a 12:00 start, 60000 is 12:01
				// and 180000 is 12:03.
				Scheduler.CreateSchedulerAction((decimal)task["Reference"], 60000, SessionCmd.ACTIVATE_SESSION, session, 0, 0, 0, false);
				Scheduler.CreateSchedulerAction((decimal)task["Reference"], 180000, SessionCmd.DEACTIVATE_SESSION, session, 0, 0, 0, false);
				view.Size = new Size(1200, 600);
				view.SetProvidedPar("TaskId", task["Id"]);
				DbBasicView.InitView(view, null);

				// The blocks are sorted by Left, so the first one is the earlier action.
				Control[] blocks = Find<SchedulerContainer>(view).Controls.Cast<Control>().Where(c => c is ISchedulerControl).OrderBy(c => c.Left).ToArray();
				foreach (var expected in new[] { new { Block = blocks[0], Time = 1, Cmd = "SESS_CMD_ACTIVATE_SESSION" }, new { Block = blocks[1], Time = 3, Cmd = "SESS_CMD_DEACTIVATE_SESSION" } })
				{
					// Mouse down then up at point 5,5 of the block acts as a click; reflection is
					// needed because the handlers are protected.
					foreach (string step in new[] { "OnMouseDown", "OnMouseUp" })
						typeof(Control).GetMethod(step, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(expected.Block, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
					Assert.Equal(new DateTime(2031, 5, 6, 12, expected.Time, 0), Find<DateTimePicker>(prop).Value);
					// The command text starts with the translated command name followed by a
					// parenthesis.
					Assert.StartsWith(National.GetText(expected.Cmd) + " (", prop.Controls.Find("cCommand", true)[0].Text);
				}
			}
			finally
			{
				view.Dispose();
				WrapperMain.LogoutWithoutPrompts();
			}
		}
	}
}
