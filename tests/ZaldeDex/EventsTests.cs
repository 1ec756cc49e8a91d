/*
 * Xunit tests of the events panel shown at start. Each test logs in to an offline test database on
 * its own port, builds a MainEventsView over a menu manipulator, inserts rows through DbAccessor
 * and checks which EventItem kinds the panel lists. The tests change shared static state
 * (WrapperMain, AdminMain settings, AppMain preferences), so each saves and restores what it
 * changes and logs out in finally. The Wrapper collection keeps them from running in parallel with
 * the other wrapper tests.
 */
using System;
using System.Data;
using System.Reflection;
using System.Linq;
using System.Windows.Forms;
using CommonAppAPI;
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
		/// <summary>The events panel of the main window (MainEventsView) over the offline database.</summary>
		static MainEventsView Open(int port)
		{
			WrapperTestLogin.Use(false, port);
			WrapperMain.Login();
			// The manipulator gets a bare navigator and no buttons; the licence-click test builds
			// a full one instead.
			return Open(new MainMenuManipulator(new CommonNavigator(), null, null, new AppStorage("NetSpkTests", "ZaldeDex"),
				new MainMenuButtonsManager(new ThreeStateButton[0]), new LogicStructure()));
		}

		static MainEventsView Open(MainMenuManipulator manipulator)
		{
			MainEventsView view = new MainEventsView(manipulator, null);
			// InitView runs the view's initialisation, which fills the list that Item inspects.
			DbBasicView.InitView(view, null);
			return view;
		}

		static EventItem Item(MainEventsView view, EventItemType type)
		{
			// Reads the single ControlListContainer of the view and returns the first item of the
			// given type. It returns null when no such item is listed, which lets the tests assert
			// that an event is absent.
			return view.Controls.OfType<ControlListContainer>().Single().Items.Cast<EventItem>().FirstOrDefault(i => i.m_EventType == type);
		}

		static void Insert(string table, params DbColFill[] cols)
		{
			// Passes an empty second argument; Licence passes the feature type in that place.
			new DbAccessor().Insert(table, "", cols);
		}

		static void Licence(string type, decimal qty, decimal requested)
		{
			// Adds a LIC_FEATURES row for a feature type with its licensed and requested
			// quantities.
			new DbAccessor().Insert("LIC_FEATURES", type, new DbColFill("Qty", qty), new DbColFill("RequestedQty", requested));
		}

		[Fact]
		public void EmptyDatabaseWarnsOfSessionsSpeakersAndZonesThenOfTheSessionsSourcesAndDestinations()
		{
			// The generated-playlists switch is a static setting, so its value is saved here and
			// put back in finally.
			bool generated = global::ZaldeDex.AdminMain.m_localSettings.m_generatedPlaylistsEnabled;
			global::ZaldeDex.AdminMain.m_localSettings.m_generatedPlaylistsEnabled = false;
			// Generated playlists are off at first, so the root-folder warning stays absent until
			// the switch is turned on.
			MainEventsView view = Open(6996);
			try
			{
				Assert.NotNull(Item(view, EventItemType.EmptySessions));
				Assert.NotNull(Item(view, EventItemType.EmptySpeakers));
				Assert.NotNull(Item(view, EventItemType.EmptyZones));
				Assert.Null(Item(view, EventItemType.EmptyLicences));
				Assert.Null(Item(view, EventItemType.IpCollisions));

				// Adding one session replaces the empty-sessions warning with warnings about that
				// session's missing sources and destinations.
				Insert("ELLELIX_SEST_SESSIONS", new DbColFill("pName", "Lobby"), new DbColFill("FreeRideId", -1m));
				Assert.Null(Item(view, EventItemType.EmptySessions));
				Assert.NotNull(Item(view, EventItemType.EmptySources));
				Assert.NotNull(Item(view, EventItemType.EmptyDestinations));

				Insert("ELLELIX_SRVT_SPEAKERS", new DbColFill("pName", "Hall"));
				Assert.Null(Item(view, EventItemType.EmptySpeakers));

				// The generated views' root folder is asked for only while generated playlists are on.
				Assert.Null(Item(view, EventItemType.EmptyGenViewRootDir));
				global::ZaldeDex.AdminMain.m_localSettings.m_generatedPlaylistsEnabled = true;
				// The warning is checked only after a data change that follows the switch.
				Insert("ELLELIX_SRVT_SPEAKERS", new DbColFill("pName", "Desk"));
				Assert.NotNull(Item(view, EventItemType.EmptyGenViewRootDir));
			}
			finally
			{
				global::ZaldeDex.AdminMain.m_localSettings.m_generatedPlaylistsEnabled = generated;
				WrapperMain.LogoutWithoutPrompts();
			}
		}

		[Fact]
		public void LicenceWarningsFollowTheCountsAndTheTrialRest()
		{
			MainEventsView view = Open(6997);
			try
			{
				// More speakers requested than licensed: the count warning; an exceeded non-trial
				// licence alone does not raise the licence event (the code sets it off again).
				Licence("NETSPK_CNT", 10m, 12m);
				// A licensed quantity of -1 with 50 requested raises no RTP warning.
				Licence("RTP_CNT", -1m, 50m);
				Assert.NotNull(Item(view, EventItemType.MaximumNetSpeakersCountReached));
				Assert.Null(Item(view, EventItemType.MaximumNetSpeakerRtpCntReached));
				Assert.Null(Item(view, EventItemType.EmptyLicences));

				// A trial with 60 hours left is reported in days: 60 / 24 + 1 = 3.
				Licence("TRIAL", 100m, 40m);
				EventItem trial = Item(view, EventItemType.EmptyLicences);
				Assert.NotNull(trial);
				// The day count is the last word of the item's text.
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
			MainEventsView view = Open(6998);
			try
			{
				// A multicast source on its own collides with nothing.
				Insert("ELLELIX_SRVT_COMMON_SRCS", new DbColFill("pMulticastAddress", "239.1.1.1"), new DbColFill("Flags_MULTICAST", true));
				Assert.Null(Item(view, EventItemType.IpCollisions));
				// A destination at the same address as the multicast source makes the IP collision
				// event appear.
				Insert("ELLELIX_SRVT_COMMON_DSTS", new DbColFill("pAddress", "239.1.1.1"));
				Assert.NotNull(Item(view, EventItemType.IpCollisions));

				Insert("ELLELIX_SRVT_PROXIES", new DbColFill("ProxyId", 4m), new DbColFill("pName", "Desk"));
				DataTable info = DbMain.GetTable("ELLELIX_SRVT_PROXIES_INFO");
				// The State column's type is read from the scheme, and the duplicate-name value is
				// picked to match it: a string or a decimal.
				object duplicate = info.Columns["State"].DataType == typeof(string) ? (object)"DUPLICATE_NAME" : 0m;
				// An info row for proxy 4 in the duplicate state raises the Proxies event.
				Insert("ELLELIX_SRVT_PROXIES_INFO", new DbColFill("ProxyId", 4m), new DbColFill("State", duplicate));
				Assert.NotNull(Item(view, EventItemType.Proxies));
			}
			finally
			{
				WrapperMain.LogoutWithoutPrompts();
			}
		}

		[Fact]
		public void ClickOnALicenceWarningOpensTheAdministratorViewOnItsLicences()
		{
			WrapperTestLogin.Use(false, 6990);
			WrapperMain.Login();
			// Saves the static preferences and port colours replaced below; finally restores them.
			AppPref pref = AppMain.m_AppPref;
			global::AdminAPI.AdminPref adminPref = global::AdminAPI.AdminMain.m_UserPref;
			global::AdminAPI.CC.Common.CCPortColors portColors = global::AdminAPI.CC.Common.StackTypeDef.m_PortColors;
			CommonNavigator navigator = new CommonNavigator();
			try
			{
				AppMain.m_AppPref = new AppPref();
				// The administrator view's settings as the start reads them (AdminAPI.AdminMain.Init).
				global::AdminAPI.AdminMain.m_UserPref = new global::AdminAPI.AdminPref();
				global::AdminAPI.CC.Common.StackTypeDef.m_PortColors = global::AdminAPI.AdminMain.m_UserPref.m_PortColors;
				// The navigator needs a creator for UserControl types and a container to host the
				// view it opens.
				navigator.AddCreator(typeof(UserControl), new CommonCreator());
				navigator.SetContainer(new Panel());
				// One logic-structure entry, NetSpkAppSettings under the TREE_ADMIN text, matches
				// the single menu button.
				DbBasicViewDef admin = new DbBasicViewDef(typeof(NetSpkAppSettings), null, null);
				admin.m_Text = "TREE_ADMIN";
				navigator.SetLogicStructure(new CommonControlDef[] { admin });
				MainMenuManipulator manipulator = new MainMenuManipulator(navigator, null, null, new AppStorage("NetSpkTests", "ZaldeDex"),
					new MainMenuButtonsManager(new ThreeStateButton[] { new MainMenuButton("TREE_ADMIN") }), new LogicStructure());
				manipulator.Fill(null, null);
				MainEventsView view = Open(manipulator);
				Licence("NETSPK_CNT", 10m, 12m);

				Label text = Item(view, EventItemType.MaximumNetSpeakersCountReached).label1;
				// OnClick is protected, so reflection calls it on the item's label to stand in for
				// a user click.
				typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(text, new object[] { EventArgs.Empty });
				// Pumps Windows messages with DoEvents until the navigator's active control is
				// NetSpkAppSettings or 20 seconds pass; after a timeout the lines below fail.
				for (DateTime end = DateTime.Now.AddSeconds(20); !(navigator.ActUserControl is NetSpkAppSettings) && DateTime.Now < end; )
				{
					Application.DoEvents();
				}
				TabControl tabs = navigator.ActUserControl.Controls.OfType<TabControl>().Single();
				// The selected tab, identified by its Tag, must be the licence tab.
				Assert.Equal(NetSpkAppSettings.SettingsLicence, tabs.SelectedTab.Tag);
			}
			finally
			{
				// Closes the opened view before the statics are restored.
				navigator.CloseActControl();
				AppMain.m_AppPref = pref;
				global::AdminAPI.AdminMain.m_UserPref = adminPref;
				global::AdminAPI.CC.Common.StackTypeDef.m_PortColors = portColors;
				WrapperMain.LogoutWithoutPrompts();
			}
		}
	}
}
