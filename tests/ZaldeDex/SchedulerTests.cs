using System;
using System.Data;
using System.Linq;
using Tests.Wrapper;
using Wrapper;
using Xunit;
using ZaldeDex.Scheduler;
using ZaldeDex.Sessions;

namespace Tests.ZaldeDex
{
	[Collection("Wrapper")]
	public class SchedulerTests
	{
		static void Login(int port)
		{
			WrapperTestLogin.Use(false, port);
			WrapperMain.Login();
			SchedulerScripts.Register();
		}

		static DataRow CreateTask(string name, DateTime start)
		{
			DbXmlTask result = null;
			Scheduler.CreateScheduler(name, start, t => result = t);
			Assert.NotNull(result);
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
				Assert.Equal(new object[] { 2031m, 5m, 6m, 8m, 30m }, new[] { task["Year"], task["Month"], task["Day"], task["Hour"], task["Min"] });
				decimal seq = (decimal)task["Reference"];
				Assert.Equal("Morning", DbMain.GetTable("ELLELIX_SRVT_SEQUENCES").Select("SequenceId=" + seq).Single()["pName"]);

				// A source command of a session brings the session's activation along (once).
				Scheduler.CreateSchedulerAction(seq, 60000, SessionCmd.PLAY, 3, 7, -1, -1, true);
				Scheduler.CreateSchedulerAction(seq, 90000, SessionCmd.STOP, 3, 7, -1, -1, true);
				DataRow[] actions = DbMain.GetTable("ELLELIX_SRVT_SEQUENCES_ACTIONS").Select("SequenceId=" + seq, "ActionId");
				Assert.Equal(new object[] { "ACTIVATE_SESSION", "PLAY", "STOP" }, actions.Select(a => a["Cmd"]).ToArray());
				Assert.Equal(60000m, actions[0]["Delta"]);

				bool deleted = false;
				Scheduler.DeleteSchedulerAction((decimal)actions[2]["ActionId"], t => deleted = t != null);
				Assert.True(deleted);
				Assert.Equal(2, DbMain.GetTable("ELLELIX_SRVT_SEQUENCES_ACTIONS").Select("SequenceId=" + seq).Length);

				deleted = false;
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
			/// <summary>The month calendar and day view of the WinForms scheduler over the tasks (controls added after
		/// base.Init(), which Mono needs).</summary>
		class CalendarView : DbBasicView
		{
			public Pabo.Calendar.MonthCalendar m_Calendar = new Pabo.Calendar.MonthCalendar();
			public Calendar.DayView m_Day = new Calendar.DayView();

			public override void Init()
			{
				base.Init();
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
					calendar.SelectDate(DateTime.Today.AddDays(day));
					return (decimal[])view.GetProvidedPar("TaskIds");
				};
				string[] days = { "SUNDAY", "MONDAY", "TUESDAY", "WEDNESDAY", "THURSDAY", "FRIDAY", "SATURDAY" };

				DataRow once = CreateTask("Once", DateTime.Today.AddDays(4).AddHours(10));
				DataRow weekly = CreateTask("Weekly", DateTime.Today.AddHours(23).AddMinutes(59));
				weekly.BeginEdit();
				weekly["Sched"] = "WEEKLY";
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
	}
}
