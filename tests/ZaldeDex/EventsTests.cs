using System.Data;
using System.Linq;
using System.Windows.Forms;
using CommonUtils;
using CommonUtils.Navigator;
using Tests.Wrapper;
using Wrapper;
using Xunit;
using ZaldeDex;
using ZaldeDex.Common.Messages;

namespace Tests.ZaldeDex
{
	/// <summary>The events panel of the start (AssignEvents) on an offline database.</summary>
	[Collection("Wrapper")]
	public class EventsTests
	{
		/// <summary>The events panel's assign over the tables MainEventsView gives it (controls added after
		/// base.Init(), which Mono needs).</summary>
		class EventsView : DbBasicView
		{
			public ControlListContainer m_List = new ControlListContainer();
			MainMenuManipulator m_Manipulator;

			public EventsView(MainMenuManipulator manipulator)
			{
				m_Manipulator = manipulator;
			}

			public override void Init()
			{
				base.Init();
				AssignEvents events = new AssignEvents(this, m_List, m_Manipulator, null,
					AddNeededPar("ELLELIX_SEST_GEN_DIRS", "", ""), AddNeededPar("ELLELIX_SRVT_GROUPS", "", ""),
					AddNeededPar("ELLELIX_SRVT_SPEAKERS", "", ""), AddNeededPar("ELLELIX_SEST_SESSIONS_SOURCES", "", ""),
					AddNeededPar("ELLELIX_SEST_SESSIONS_DESTS", "", ""), AddNeededPar("ELLELIX_SRVT_USERS", "", ""),
					AddNeededPar("ELLELIX_SEST_SESSIONS", "", ""), AddNeededPar("LIC_FEATURES", "", ""),
					AddNeededPar("NET_TCP_ALLOC_INTERVALS", "", ""), AddNeededPar("ELLELIX_SRVT_COMMON_SRCS", "", ""),
					AddNeededPar("ELLELIX_SRVT_COMMON_DSTS", "", ""), AddNeededPar("ELLELIX_SRVT_PROXIES", "", ""),
					AddNeededPar("ELLELIX_SRVT_PROXIES_INFO", "", ""), AddNeededPar("NET_TCP_ALLOC_INTERVALS", "", ""),
					AddNeededPar("ELLELIX_SRVT_GLOBAL", "", ""), AddNeededPar("ELLELIX_AXIS_DEVS", "", ""));
				events.Configuration = new EventsConfiguration();
				AddAssign(events);
				Controls.Add(m_List);
			}
		}

		static EventsView Open(int port)
		{
			WrapperTestLogin.Use(false, port);
			WrapperMain.Login();
			MainMenuManipulator manipulator = new MainMenuManipulator(new CommonNavigator(), null, null,
				new AppStorage("NetSpkTests", "ZaldeDex"), new MainMenuButtonsManager(new ThreeStateButton[0]), new LogicStructure());
			EventsView view = new EventsView(manipulator);
			DbBasicView.InitView(view, null);
			return view;
		}

		static EventItem Item(EventsView view, EventItemType type)
		{
			return view.m_List.Items.Cast<EventItem>().FirstOrDefault(i => i.m_EventType == type);
		}

		static void Insert(string table, params DbColFill[] cols)
		{
			new DbAccessor().Insert(table, "", cols);
		}

		static void Licence(string type, decimal qty, decimal requested)
		{
			new DbAccessor().Insert("LIC_FEATURES", type, new DbColFill("Qty", qty), new DbColFill("RequestedQty", requested));
		}

		[Fact]
		public void EmptyDatabaseWarnsOfSessionsSpeakersAndZonesThenOfTheSessionsSourcesAndDestinations()
		{
			EventsView view = Open(6996);
			try
			{
				Assert.NotNull(Item(view, EventItemType.EmptySessions));
				Assert.NotNull(Item(view, EventItemType.EmptySpeakers));
				Assert.NotNull(Item(view, EventItemType.EmptyZones));
				Assert.Null(Item(view, EventItemType.EmptyLicences));
				Assert.Null(Item(view, EventItemType.IpCollisions));

				Insert("ELLELIX_SEST_SESSIONS", new DbColFill("pName", "Lobby"), new DbColFill("FreeRideId", -1m));
				Assert.Null(Item(view, EventItemType.EmptySessions));
				Assert.NotNull(Item(view, EventItemType.EmptySources));
				Assert.NotNull(Item(view, EventItemType.EmptyDestinations));

				Insert("ELLELIX_SRVT_SPEAKERS", new DbColFill("pName", "Hall"));
				Assert.Null(Item(view, EventItemType.EmptySpeakers));
			}
			finally
			{
				WrapperMain.LogoutWithoutPrompts();
			}
		}

		[Fact]
		public void LicenceWarningsFollowTheCountsAndTheTrialRest()
		{
			EventsView view = Open(6997);
			try
			{
				// More speakers requested than licensed: the count warning; an exceeded non-trial
				// licence alone does not raise the licence event (the code sets it off again).
				Licence("NETSPK_CNT", 10m, 12m);
				Licence("RTP_CNT", -1m, 50m);
				Assert.NotNull(Item(view, EventItemType.MaximumNetSpeakersCountReached));
				Assert.Null(Item(view, EventItemType.MaximumNetSpeakerRtpCntReached));
				Assert.Null(Item(view, EventItemType.EmptyLicences));

				// A trial with 60 hours left is reported in days: 60 / 24 + 1 = 3.
				Licence("TRIAL", 100m, 40m);
				EventItem trial = Item(view, EventItemType.EmptyLicences);
				Assert.NotNull(trial);
				Assert.EndsWith(" 3", trial.Text);
			}
			finally
			{
				WrapperMain.LogoutWithoutPrompts();
			}
		}

		[Fact]
		public void SharedMulticastAddressAndDuplicateProxyNameAreReported()
		{
			EventsView view = Open(6998);
			try
			{
				Insert("ELLELIX_SRVT_COMMON_SRCS", new DbColFill("pMulticastAddress", "239.1.1.1"), new DbColFill("Flags_MULTICAST", true));
				Assert.Null(Item(view, EventItemType.IpCollisions));
				Insert("ELLELIX_SRVT_COMMON_DSTS", new DbColFill("pAddress", "239.1.1.1"));
				Assert.NotNull(Item(view, EventItemType.IpCollisions));

				Insert("ELLELIX_SRVT_PROXIES", new DbColFill("ProxyId", 4m), new DbColFill("pName", "Desk"));
				DataTable info = DbMain.GetTable("ELLELIX_SRVT_PROXIES_INFO");
				object duplicate = info.Columns["State"].DataType == typeof(string) ? (object)"DUPLICATE_NAME" : 0m;
				Insert("ELLELIX_SRVT_PROXIES_INFO", new DbColFill("ProxyId", 4m), new DbColFill("State", duplicate));
				Assert.NotNull(Item(view, EventItemType.Proxies));
			}
			finally
			{
				WrapperMain.LogoutWithoutPrompts();
			}
		}
	}
}
