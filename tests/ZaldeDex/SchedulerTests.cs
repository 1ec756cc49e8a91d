/*
 * Tests of the scheduler in both its forms. The first form is the script-backed Scheduler and
 * SchedulerManager calls that create, copy and delete tasks, sequences, actions and time
 * conditions. The second is the WinForms controls (timeline, task properties, month calendar),
 * driven through host views that provide TaskId. Login and CreateTask are shared with
 * SchedulerActionChoiceTests. Each test logs in offline on its own port, except that both calendar
 * tests use 6999, and logs out in finally. Mouse input reaches the controls through their
 * protected handlers via reflection.
 */
using System;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Linq;
using Tests.Wrapper;
using Wrapper;
using Xunit;
using static Tests.TestUI;
using ZaldeDex.Common;
using ZaldeDex.Scheduler;
using ZaldeDex.SchedulerWPF;
using ZaldeDex.Sessions;

namespace Tests.ZaldeDex
{
	[Collection("Wrapper")]
	public class SchedulerTests
	{
		internal static void Login(int port)
		{
			WrapperTestLogin.Use(false, port);
			WrapperMain.Login();
			SchedulerScripts.Register();
		}

		internal static DataRow CreateTask(string name, DateTime start)
		{
			DbXmlTask result = null;
			// The callback receives the finished task, and a null result fails the test.
			Scheduler.CreateScheduler(name, start, t => result = t);
			Assert.NotNull(result);
			// The row is found by name, so a name may appear only once within a test; Single
			// throws otherwise.
			return DbMain.GetTable("SCHED_TASKS").Select("Name='" + name + "'").Single();
		}

		[Fact]
		public void SchedulerIsCreatedOnceWithActionsAndDeletedWithThem()
		{
			Login(6994);
			try
			{
				DataRow task = CreateTask("Morning", new DateTime(2031, 5, 6, 8, 30, 41));
				Assert.Equal("NETSPK_CTRL_SCHEDULER_CMD", task["Type"]);
				Assert.Equal("ONCE", task["Sched"]);
				// Seconds are dropped: 8:30:41 is stored as hour 8, minute 30.
				Assert.Equal(new object[] { 2031m, 5m, 6m, 8m, 30m }, new[] { task["Year"], task["Month"], task["Day"], task["Hour"], task["Min"] });
				// Reference holds the id of the task's sequence, which takes the task's name.
				decimal seq = (decimal)task["Reference"];
				Assert.Equal("Morning", DbMain.GetTable("ELLELIX_SRVT_SEQUENCES").Select("SequenceId=" + seq).Single()["pName"]);

				// A source command of a session brings the session's activation along (once).
				Scheduler.CreateSchedulerAction(seq, 60000, SessionCmd.PLAY, 3, 7, -1, -1, true);
				Scheduler.CreateSchedulerAction(seq, 90000, SessionCmd.STOP, 3, 7, -1, -1, true);
				DataRow[] actions = DbMain.GetTable("ELLELIX_SRVT_SEQUENCES_ACTIONS").Select("SequenceId=" + seq, "ActionId");
				// Ordered by ActionId, the added activation comes before PLAY and STOP.
				Assert.Equal(new object[] { "ACTIVATE_SESSION", "PLAY", "STOP" }, actions.Select(a => a["Cmd"]).ToArray());
				// The added activation takes the delta of the command that brought it: 60000.
				Assert.Equal(60000m, actions[0]["Delta"]);

				bool deleted = false;
				// Deleting the third action, STOP, leaves two; the callback signals success by
				// passing a non-null task.
				Scheduler.DeleteSchedulerAction((decimal)actions[2]["ActionId"], t => deleted = t != null);
				Assert.True(deleted);
				Assert.Equal(2, DbMain.GetTable("ELLELIX_SRVT_SEQUENCES_ACTIONS").Select("SequenceId=" + seq).Length);

				deleted = false;
				// Deleting the scheduler by its sequence id removes the task row, the sequence's
				// actions and the sequence itself.
				Scheduler.DeleteScheduler(seq, t => deleted = t != null);
				Assert.True(deleted);
				Assert.Empty(DbMain.GetTable("SCHED_TASKS").Select("Reference=" + seq));
				Assert.Empty(DbMain.GetTable("ELLELIX_SRVT_SEQUENCES_ACTIONS").Select("SequenceId=" + seq));
				Assert.Empty(DbMain.GetTable("ELLELIX_SRVT_SEQUENCES").Select("SequenceId=" + seq));
			}
			finally
			{
				WrapperMain.LogoutWithoutPrompts();
			}
		}

		[Fact]
		public void CopiedSchedulerHasTheTaskTimeAndActions()
		{
			Login(6995);
			try
			{
				DataRow task = CreateTask("Noon", new DateTime(2031, 5, 6, 12, 0, 0));
				decimal seq = (decimal)task["Reference"];
				Scheduler.CreateSchedulerAction(seq, 1000, SessionCmd.ACTIVATE_SESSION, 3, 0, 0, 0, false);
				DbXmlTask result = null;
				// Copied by sequence id: the copy gets its own sequence, keeps hour 12 and holds
				// the one activation action.
				Scheduler.CopyScheduler("Noon copy", t => result = t, seq);
				Assert.NotNull(result);
				DataRow copy = DbMain.GetTable("SCHED_TASKS").Select("Name='Noon copy'").Single();
				decimal copySeq = (decimal)copy["Reference"];
				Assert.NotEqual(seq, copySeq);
				Assert.Equal(12m, copy["Hour"]);
				Assert.Single(DbMain.GetTable("ELLELIX_SRVT_SEQUENCES_ACTIONS").Select("SequenceId=" + copySeq + " AND Cmd='ACTIVATE_SESSION'"));
			}
			finally
			{
				WrapperMain.LogoutWithoutPrompts();
			}
		}

		[Fact]
		public void WpfSchedulerHasItsSequenceAndTimeConditionFromStartToEndAndCopiesAndDeletesThem()
		{
			Login(6993);
			try
			{
				DbXmlTask created = null;
				// The start and end times become a DB_TIME_INTERVALS row under a time condition
				// owned by the new scheduler.
				SchedulerManager.CreateScheduler("Evening", new DateTime(2031, 5, 6, 18, 15, 0), new DateTime(2031, 7, 1, 20, 0, 0), t => created = t);
				// newSchedulerId is read from the returned task's variables.
				decimal id = (decimal)created.GetVar("newSchedulerId");
				DataRow sched = DbMain.GetTable("ELLELIX_SRVT_SCHEDULERS").Select("SchedulerId=" + id).Single();
				decimal seq = (decimal)sched["SequenceId"], cond = (decimal)sched["TimeCond"];
				Assert.Equal("Evening", DbMain.GetTable("ELLELIX_SRVT_SEQUENCES").Select("SequenceId=" + seq).Single()["pName"]);
				DataRow interval = DbMain.GetTable("DB_TIME_INTERVALS").Select("CondId=" + cond).Single();
				// Lists the begin parts and end parts in order, then the three validity flags, all
				// true.
				Assert.Equal(new object[] { 2031m, 5m, 6m, 18m, 15m, 2031m, 7m, 1m, 20m, 0m, true, true, true },
					new[] { "Begin_Year", "Begin_Month", "Begin_Day", "Begin_Hour", "Begin_Minute", "End_Year", "End_Month", "End_Day",
						"End_Hour", "End_Minute", "Validity_BEGIN", "Validity_END", "Validity_ON_SUNDAY" }.Select(c => interval["Time_" + c]).ToArray());
				Assert.Equal(id, DbMain.GetTable("DB_TIME_CONDITIONS").Select("Id=" + cond).Single()["Owner_Id"]);

				Scheduler.CreateSchedulerAction(seq, 5000, SessionCmd.ACTIVATE_SESSION, 3, 0, 0, 0, false);
				DbXmlTask copied = null;
				// The copy gets a new sequence holding the 5000 delta action and a new time
				// condition with begin hour 18.
				SchedulerManager.CopyScheduler("Evening copy", t => copied = t, id);
				DataRow copy = DbMain.GetTable("ELLELIX_SRVT_SCHEDULERS").Select("SchedulerId=" + copied.GetVar("newSchedulerId")).Single();
				Assert.NotEqual(seq, copy["SequenceId"]);
				Assert.Equal(5000m, DbMain.GetTable("ELLELIX_SRVT_SEQUENCES_ACTIONS").Select("SequenceId=" + copy["SequenceId"]).Single()["Delta"]);
				Assert.Equal(18m, DbMain.GetTable("DB_TIME_INTERVALS").Select("CondId=" + copy["TimeCond"]).Single()["Time_Begin_Hour"]);

				bool deleted = false;
				// Deleting the original removes its scheduler row, actions, interval and
				// condition, but the copy's action stays.
				SchedulerManager.DeleteScheduler(id, t => deleted = t != null);
				Assert.True(deleted);
				Assert.Empty(DbMain.GetTable("ELLELIX_SRVT_SCHEDULERS").Select("SchedulerId=" + id));
				Assert.Empty(DbMain.GetTable("ELLELIX_SRVT_SEQUENCES_ACTIONS").Select("SequenceId=" + seq));
				Assert.Empty(DbMain.GetTable("DB_TIME_INTERVALS").Select("CondId=" + cond));
				Assert.Empty(DbMain.GetTable("DB_TIME_CONDITIONS").Select("Id=" + cond));
				Assert.Single(DbMain.GetTable("ELLELIX_SRVT_SEQUENCES_ACTIONS").Select("SequenceId=" + copy["SequenceId"]));
			}
			finally
			{
				WrapperMain.LogoutWithoutPrompts();
			}
		}

		/// <summary>The action timeline of the WinForms scheduler (SchedulerActions) under a view that provides the
		/// chosen task, as SchedulerList does in SchedulerMain.</summary>
		internal class TimelineView : DbBasicView
		{
			public SchedulerActions m_Actions = new SchedulerActions();

			/// <summary>
			/// Sets the timeline's Actions, SessionList and ContextMenuStrip, then adds it as both
			/// a control and a child view, so it receives the TaskId this view provides.
			/// </summary>
			public TimelineView()
			{
				m_Actions.Actions = new Actions();
				m_Actions.SessionList = new SessionList();
				m_Actions.ContextMenuStrip = new ContextMenuStrip();
				Controls.Add(m_Actions);
				AddChildView(m_Actions);
			}
		}

		[Fact]
		public void ActionDraggedBeforeTheTaskStartIsRefusedAndAfterItMoves()
		{
			Login(6989);
			TimelineView view = new TimelineView();
			try
			{
				DataRow task = CreateTask("Drag", new DateTime(2031, 5, 6, 12, 0, 0));
				new DbAccessor().Insert("ELLELIX_SEST_SESSIONS", "", new DbColFill("pName", "Lobby"), new DbColFill("FreeRideId", -1m));
				decimal session = (decimal)DbMain.GetTable("ELLELIX_SEST_SESSIONS").Select("pName='Lobby'").Single()["SessionId"];
				Scheduler.CreateSchedulerAction((decimal)task["Reference"], 60000, SessionCmd.ACTIVATE_SESSION, session, 0, 0, 0, false);
				DataRow action = DbMain.GetTable("ELLELIX_SRVT_SEQUENCES_ACTIONS").Select("SequenceId=" + task["Reference"]).Single();

				view.Size = new Size(1200, 600);
				// The provided TaskId is what the timeline loads, so it is set before InitView.
				view.SetProvidedPar("TaskId", task["Id"]);
				DbBasicView.InitView(view, null);
				Control block = Find<SchedulerContainer>(view).Controls.Cast<Control>().Single(c => c is ISchedulerControl);
				// Presses at x 5, then moves and releases at 5 + dx on the block, through the
				// protected handlers.
				Action<int> drag = delegate (int dx)
				{
					foreach (object[] step in new[] { new object[] { "OnMouseDown", 0 }, new object[] { "OnMouseMove", dx }, new object[] { "OnMouseUp", dx } })
						typeof(Control).GetMethod((string)step[0], BindingFlags.NonPublic | BindingFlags.Instance)
							.Invoke(block, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5 + (int)step[1], 5, 0) });
				};

				// Dragging 50 pixels right moves the action later, so its Delta grows past 60000.
				drag(50);
				// action is the live DataRow, so Delta shows the stored change.
				decimal moved = (decimal)action["Delta"];
				Assert.True(moved > 60000m);
				// Dragging 3000 pixels left would put the action before the task's start; the move
				// is refused and Delta keeps its value.
				drag(-3000);
				Assert.Equal(moved, action["Delta"]);
			}
			finally
			{
				view.Dispose();
				WrapperMain.LogoutWithoutPrompts();
			}
		}

		[Fact]
		public void ActionPropertiesInitialiseUnderTheTimelineAndShowTheChosenAction()
		{
			Login(6987);
			TimelineView view = new TimelineView();
			SchedulerActionProp prop = new SchedulerActionProp();
			// Joined as SchedulerMain joins them: the properties under the timeline, which provides the chosen action.
			view.m_Actions.AddChildView(prop);
			view.Controls.Add(prop);
			try
			{
				DataRow task = CreateTask("Props", new DateTime(2031, 5, 6, 12, 0, 0));
				new DbAccessor().Insert("ELLELIX_SEST_SESSIONS", "", new DbColFill("pName", "Hall"), new DbColFill("FreeRideId", -1m));
				decimal session = (decimal)DbMain.GetTable("ELLELIX_SEST_SESSIONS").Select("pName='Hall'").Single()["SessionId"];
				Scheduler.CreateSchedulerAction((decimal)task["Reference"], 60000, SessionCmd.ACTIVATE_SESSION, session, 0, 0, 0, false);
				view.Size = new Size(1200, 600);
				view.SetProvidedPar("TaskId", task["Id"]);
				// No action is chosen yet (no ActionId): the properties get no data rather than a throw.
				DbBasicView.InitView(view, null);
				Control block = Find<SchedulerContainer>(view).Controls.Cast<Control>().Single(c => c is ISchedulerControl);
				foreach (string step in new[] { "OnMouseDown", "OnMouseUp" })
					typeof(Control).GetMethod(step, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(block, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
				// A delta of 60000 after a 12:00 start shows as 12:01.
				Assert.Equal(new DateTime(2031, 5, 6, 12, 1, 0), Find<DateTimePicker>(prop).Value);
			}
			finally
			{
				view.Dispose();
				WrapperMain.LogoutWithoutPrompts();
			}
		}

		/// <summary>The properties of the chosen task (SchedulerProp with its repeat settings) under a view that
		/// provides the task, as SchedulerList does in SchedulerMain.</summary>
		class PropView : DbBasicView
		{
			public SchedulerProp m_Prop = new SchedulerProp();

			public PropView()
			{
				Controls.Add(m_Prop);
				AddChildView(m_Prop);
			}
		}

		[Fact]
		public void TaskBecomesWeeklyOnAChosenDayThroughItsProperties()
		{
			Login(6988);
			PropView view = new PropView();
			try
			{
				DataRow task = CreateTask("Weekdays", new DateTime(2031, 5, 6, 7, 0, 0));
				view.SetProvidedPar("TaskId", task["Id"]);
				DbBasicView.InitView(view, null);

				ComboBox how = Find<ComboBox>(view.m_Prop);
				// Choosing the WEEKLY item writes it to the task's Sched column at once.
				how.SelectedItem = how.Items.Cast<DbAssignEnumItem>().Single(i => (string)i.m_Value == "WEEKLY");
				Assert.Equal("WEEKLY", task["Sched"]);
				// Counts the day-mask columns that are true, one column per DayOfWeek name in
				// upper case.
				Func<int> days = () => Enum.GetNames(typeof(DayOfWeek)).Count(d => (bool)task["MaskOfDays_" + d.ToUpper() + "_MASK"]);
				// A task that has just become weekly has no day set.
				Assert.Equal(0, days());
				// Checking the check box that Find returns sets exactly one day.
				Find<CheckBox>(view.m_Prop).Checked = true;
				Assert.Equal(1, days());
			}
			finally
			{
				view.Dispose();
				WrapperMain.LogoutWithoutPrompts();
			}
		}

		/// <summary>The month calendar and day view of the WinForms scheduler over the tasks.</summary>
		class CalendarView : DbBasicView
		{
			public Pabo.Calendar.MonthCalendar m_Calendar = new Pabo.Calendar.MonthCalendar();
			public Calendar.DayView m_Day = new Calendar.DayView();

			/// <summary>
			/// The calendar assign takes the scheduler-command tasks and the sequences as needed
			/// parameters. Their indices are passed to DbAssignSchedulerMonthCalendar along with
			/// the day view.
			/// </summary>
			public override void Init()
			{
				base.Init();
				// Takes only SCHED_TASKS rows of type NETSPK_CTRL_SCHEDULER_CMD, the type
				// CreateTask produces.
				int tasks = AddNeededPar("SCHED_TASKS", "", "", "Type='NETSPK_CTRL_SCHEDULER_CMD'", "");
				int sequences = AddNeededPar("ELLELIX_SRVT_SEQUENCES", "", "");
				AddAssign(new DbAssignSchedulerMonthCalendar(this, m_Calendar, m_Day, null, tasks, sequences));
				Controls.Add(m_Calendar);
				Controls.Add(m_Day);
			}
		}

		[Fact]
		public void CalendarMarksOnceWeeklyAndDailyRunsAndFollowsAnEditedTask()
		{
			Login(6999);
			try
			{
				CalendarView view = new CalendarView();
				DbBasicView.InitView(view, null);
				Pabo.Calendar.MonthCalendar calendar = view.m_Calendar;
				Func<int, decimal[]> tasksOn = delegate (int day)
				{
					// Selecting a date makes the view provide TaskIds, the ids of the tasks that
					// run on that date.
					calendar.SelectDate(DateTime.Today.AddDays(day));
					return (decimal[])view.GetProvidedPar("TaskIds");
				};
				string[] days = { "SUNDAY", "MONDAY", "TUESDAY", "WEDNESDAY", "THURSDAY", "FRIDAY", "SATURDAY" };

				// The once task runs only on day 4, at 10:00.
				DataRow once = CreateTask("Once", DateTime.Today.AddDays(4).AddHours(10));
				DataRow weekly = CreateTask("Weekly", DateTime.Today.AddHours(23).AddMinutes(59));
				// BeginEdit and EndEdit apply the changed columns as one edit before the calendar
				// is queried.
				weekly.BeginEdit();
				weekly["Sched"] = "WEEKLY";
				// The weekly task gets one mask day, the weekday two days from today, so it runs
				// on days 2 and 9.
				weekly["MaskOfDays_" + days[(int)DateTime.Today.AddDays(2).DayOfWeek] + "_MASK"] = true;
				weekly.EndEdit();
				// Last run ten days ago, every third day: the runs restart today (23:59 is still ahead).
				DataRow daily = CreateTask("Daily", DateTime.Today.AddHours(23).AddMinutes(59));
				daily.BeginEdit();
				daily["Sched"] = "DAILY";
				daily["Days"] = 3m;
				daily["LastRun"] = DateTime.UtcNow.AddDays(-10);
				daily.EndEdit();

				decimal onceId = (decimal)once["Id"], weeklyId = (decimal)weekly["Id"], dailyId = (decimal)daily["Id"];
				// Traced by day: days 0, 3 and 9 have the daily task, days 2 and 9 the weekly one,
				// day 4 the once task, and day 1 nothing. Day 9's two ids are sorted before
				// comparing.
				Assert.Empty(tasksOn(1));
				Assert.Equal(new[] { dailyId }, tasksOn(0));
				Assert.Equal(new[] { weeklyId }, tasksOn(2));
				Assert.Equal(new[] { dailyId }, tasksOn(3));
				Assert.Equal(new[] { onceId }, tasksOn(4));
				Assert.Equal(new[] { weeklyId, dailyId }, tasksOn(9).OrderBy(id => id));

				// The once task becomes daily: it now runs on day 5 as well.
				once.BeginEdit();
				once["Sched"] = "DAILY";
				once.EndEdit();
				Assert.Contains(onceId, tasksOn(5));
			}
			finally
			{
				WrapperMain.LogoutWithoutPrompts();
			}
		}

		[Fact]
		public void CalendarStartsANeverRunDailyTaskToday()
		{
			Login(6999);
			try
			{
				CalendarView view = new CalendarView();
				DbBasicView.InitView(view, null);
				// Never run, every seventh day at 23:59: today and a week on are marked, no day before today.
				DataRow daily = CreateTask("Daily", DateTime.Today.AddHours(23).AddMinutes(59));
				daily.BeginEdit();
				daily["Sched"] = "DAILY";
				daily["Days"] = 7m;
				daily.EndEdit();
				for (int day = -7; day <= 7; day++)
				{
					view.m_Calendar.SelectDate(DateTime.Today.AddDays(day));
					Assert.Equal(day == 0 || day == 7, ((decimal[])view.GetProvidedPar("TaskIds")).Contains((decimal)daily["Id"]));
				}
			}
			finally
			{
				WrapperMain.LogoutWithoutPrompts();
			}
		}
	}
}
