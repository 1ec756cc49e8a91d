/*
 * Drives speaker, zone, destination and connection commands through DbXmlExecutor on an offline
 * database, then checks the rows in the tables DbMain returns. Most tests set the scheme file, log
 * in with a port of their own, register SpeakersScripts and call commands through Run. Each test
 * logs out in finally, so every test in the shared Wrapper collection starts from its own login.
 * The UI test hosts the real views in a Form, selects items, answers prompts and invokes context
 * links through Click, then restores the static view configurations it replaced. The tree-item
 * test needs no login at all.
 */
using System;
using System.Data;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CommonUtils.ContextLinks;
using Tests.Wrapper;
using Wrapper;
using Xunit;
using static Tests.TestUI;
using ZaldeDex.Speakers;
using ZaldeDex.Speakers.Source;

namespace Tests.ZaldeDex
{
	/// <summary>
	/// The speaker and zone job of the legacy speaker screens, run with the commands the screens execute
	/// (SpeakersMain: InsertSpk; Speakers.ZonesMain: InsertGrp, InsertSpkRecArray, DeleteSpkGrp) on an offline database.
	/// </summary>
	[Collection("Wrapper")]
	public class SpeakersZonesTests
	{
		/// <summary>
		/// Runs a named command and returns the task its callback received. The asserts carry the
		/// command name and need the callback to have run before Execute returned. A command that
		/// has not called back by then fails here, so no null task reaches GetVar.
		/// </summary>
		private static DbXmlTask Run(string function, params object[] pars)
		{
			DbXmlTask result = null;
			bool done = false;
			DbXmlExecutor.Execute(function, task => { done = true; result = task; }, pars);
			Assert.True(done, function);
			Assert.True(result != null, function);
			return result;
		}

		[Fact]
		public void SpeakerIsAddedGroupedAndTheGroupDeleted()
		{
			// The scheme path is set before each login in this file, pointing at the Scheme folder
			// under the test output directory.
			DbExternal.m_SchemeFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Scheme", "scheme.xml");
			// Each test in this file passes a different number here (6993, 6995, 6996, 6987, 6997,
			// 6985).
			WrapperTestLogin.Use(false, 6993);
			WrapperMain.Login();
			SpeakersScripts.Register();
			try
			{
				// The new id comes back in the task variable spkId and is unboxed as decimal; the
				// cast throws if the command stored another type.
				decimal spk = (decimal)Run("InsertSpk", "NetSpeaker", "", "").GetVar("spkId", true);
				// A parent of -1m makes Zone 1 a root group; Zone 2 further down passes grp
				// instead and becomes its child.
				decimal grp = (decimal)Run("InsertGrp", "Zone 1", -1m).GetVar("grpId", true);

				// The array carries the speaker ids that InsertSpkRecArray puts into the group
				// given as its second argument.
				DbXmlArray spks = new DbXmlArray(1);
				spks.Add(spk);
				Run("InsertSpkRecArray", spks, grp);
				// Putting the same speaker in again adds no second record.
				Run("InsertSpkRecArray", spks, grp);
				DataTable recs = DbMain.GetTable("ELLELIX_SRVT_GROUPS_RECS");
				// The filter is built by concatenation; with grp 4 and spk 9 it reads GroupId=4
				// AND SpeakerId=9. Single proves the repeated call left exactly one record.
				Assert.Single(recs.Select("GroupId=" + grp + " AND SpeakerId=" + spk));

				decimal sub = (decimal)Run("InsertGrp", "Zone 2", grp).GetVar("grpId", true);
				// Deleting the parent with true must also remove the child Zone 2 and every record
				// of the parent, as the next asserts check.
				Run("DeleteSpkGrp", grp, true);
				DataTable groups = DbMain.GetTable("ELLELIX_SRVT_GROUPS");
				Assert.Empty(groups.Select("GroupId=" + grp + " OR GroupId=" + sub));
				Assert.Empty(recs.Select("GroupId=" + grp));
				// The speaker itself stays in the database.
				Assert.Single(DbMain.GetTable("ELLELIX_SRVT_SPEAKERS").Select("SpeakerId=" + spk));
			}
			finally
			{
				WrapperMain.LogoutWithoutPrompts();
			}
		}

		[Fact]
		public void ZonesScreenCommandsCreateFillMoveAndRemoveAZone()
		{
			DbExternal.m_SchemeFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Scheme", "scheme.xml");
			WrapperTestLogin.Use(false, 6995);
			WrapperMain.Login();
			SpeakersScripts.Register();
			try
			{
				// The commands Zones.ZonesManagerSource / ZonesManagerControl execute, with their arguments.
				decimal spk = (decimal)Run("InsertSpk", "NetSpeaker", "", "").GetVar("spkId", true);
				// The third argument is the zone type; default passes the enum's zero value.
				decimal parent = (decimal)Run("CreateZone", "Zone A", -1m, default(TracePrintGenerated.ELLELIX_SRV_E_GROUP_TYPE)).GetVar("grpId", true);
				decimal zone = (decimal)Run("CreateZone", "Zone B", -1m, default(TracePrintGenerated.ELLELIX_SRV_E_GROUP_TYPE)).GetVar("grpId", true);
				Run("AddDestinationToZone", spk, "SPEAKER", zone);
				Run("AddDestinationToZone", spk, "SPEAKER", zone);
				DataTable recs = DbMain.GetTable("ELLELIX_SRVT_GROUPS_RECS");
				// Zone records here are matched by Id and Type='SPEAKER' rather than by SpeakerId
				// as in the first test, and the second add still leaves one record.
				Assert.Single(recs.Select("GroupId=" + zone + " AND Id=" + spk + " AND Type='SPEAKER'"));
				// MoveZone(zone, parent) must set Zone B's ParentGroupId to Zone A, checked next.
				Run("MoveZone", zone, parent);
				DataTable groups = DbMain.GetTable("ELLELIX_SRVT_GROUPS");
				Assert.Single(groups.Select("GroupId=" + zone + " AND ParentGroupId=" + parent));
				// Removing the parent must take the moved child and the child's speaker record
				// with it.
				Run("RemoveZone", parent);
				Assert.Empty(groups.Select("GroupId=" + zone + " OR GroupId=" + parent));
				Assert.Empty(recs.Select("GroupId=" + zone));
			}
			finally
			{
				WrapperMain.LogoutWithoutPrompts();
			}
		}

		[Fact]
		public void ZonesScreenCreatesAndDeletesDestinationsAndSetsZoneMuteAndVolume()
		{
			DbExternal.m_SchemeFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Scheme", "scheme.xml");
			WrapperTestLogin.Use(false, 6996);
			WrapperMain.Login();
			SpeakersScripts.Register();
			try
			{
				// The commands DestinationsSource / ZonePropertiesControl execute, with their arguments.
				decimal zone = (decimal)Run("CreateZone", "Zone A", -1m, default(TracePrintGenerated.ELLELIX_SRV_E_GROUP_TYPE)).GetVar("grpId", true);
				Run("CreateCommonDestination", "Destination 1", zone);
				// With -1m, Destination 2 exists in COMMON_DSTS but belongs to no zone.
				Run("CreateCommonDestination", "Destination 2", -1m);
				Run("CreateHttpDestination", "HTTP 1", zone);
				DataTable recs = DbMain.GetTable("ELLELIX_SRVT_GROUPS_RECS");
				// Sorting by pName puts Destination 1, the one made in the zone, at commons[0].
				DataRow[] commons = DbMain.GetTable("ELLELIX_SRVT_COMMON_DSTS").Select("", "pName");
				Assert.Equal(2, commons.Length);
				decimal common = (decimal)commons[0]["CommonDstId"];
				// Indexing [0] needs exactly one HTTP destination named HTTP 1.
				decimal http = (decimal)DbMain.GetTable("ELLELIX_SRVT_HTTP_DESTS").Select("pName='HTTP 1'")[0]["HttpDestId"];
				// Only the destinations made in a zone are put into it; -1 is no zone.
				Assert.Single(recs.Select("GroupId=" + zone + " AND Type='COMMON_DST' AND Id=" + common));
				// Only one COMMON_DST record in the whole table proves Destination 2 got none.
				Assert.Single(recs.Select("Type='COMMON_DST'"));
				Assert.Single(recs.Select("GroupId=" + zone + " AND Type='HTTP' AND Id=" + http));

				decimal spk = (decimal)Run("InsertSpk", "NetSpeaker", "", "").GetVar("spkId", true);
				Run("AddDestinationToZone", spk, "SPEAKER", zone);
				// Each delete must also clear that destination's zone record, so the zone ends up
				// empty, as the last assert of this block checks.
				Run("DeleteCommonDestination", common);
				Run("DeleteHttpDestination", http);
				Run("DeleteSpeakerDestination", spk);
				Assert.Empty(DbMain.GetTable("ELLELIX_SRVT_SPEAKERS").Select("SpeakerId=" + spk));
				Assert.Empty(DbMain.GetTable("ELLELIX_SRVT_COMMON_DSTS").Select("CommonDstId=" + common));
				// HTTP 1 was the only HTTP destination, so its table must be empty with no filter.
				Assert.Empty(DbMain.GetTable("ELLELIX_SRVT_HTTP_DESTS").Select());
				Assert.Empty(recs.Select("GroupId=" + zone));

				Run("MuteZone", zone, true);
				Run("SetZonesVolume", zone, 80m);
				// The row is read once, and the later Flags_MUTE check reads this same DataRow.
				// MuteZone must therefore update the row in place.
				DataRow group = DbMain.GetTable("ELLELIX_SRVT_GROUPS").Select("GroupId=" + zone)[0];
				Assert.Equal(true, group["Flags_MUTE"]);
				Assert.Equal(80m, group["Volume"]);
				Run("MuteZone", zone, false);
				Assert.Equal(false, group["Flags_MUTE"]);
			}
			finally
			{
				WrapperMain.LogoutWithoutPrompts();
			}
		}

		[Fact]
		public void ConnectionScreensCreateAndDeleteChannelsAndSipMicConnections()
		{
			DbExternal.m_SchemeFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Scheme", "scheme.xml");
			WrapperTestLogin.Use(false, 6987);
			WrapperMain.Login();
			SpeakersScripts.Register();
			try
			{
				// The commands SpeakersMain / SipMicConnectionsMain execute, with their arguments.
				DataTable apps = DbMain.GetTable("MSGBT_APP");
				// Adds an application row of type SPEAKER with Head_Id 7. The new channel must
				// carry it as AppId, which the select below checks.
				DataRow speakersApp = apps.NewRow();
				decimal app = 7m;
				speakersApp["Head_Id"] = app;
				speakersApp["Cfg_Type"] = "SPEAKER";
				apps.Rows.Add(speakersApp);
				// The requested id 3 comes back unchanged in InsertConnection_connId.
				Assert.Equal(3m, Run("InsertConnection", 3m, "Connection 1").GetVar("InsertConnection_connId", true));
				decimal spk = (decimal)Run("InsertSpk", "NetSpeaker", "", "").GetVar("spkId", true);
				DataRow speaker = DbMain.GetTable("ELLELIX_SRVT_SPEAKERS").Select("SpeakerId=" + spk)[0];
				// Binding the speaker to channel 3 lets the test check that deleting the
				// connection resets MsgbChannId to -1.
				speaker["MsgbChannId"] = 3m;
				// The connection list shows the channel (AppId of the speakers' application) with its client link.
				DataRow chan = DbMain.GetTable("MSGBT_CHAN").Select("Id=3 AND Name='Connection 1' AND AppId=" + app + " AND Cfg_LLType='TCPCLN'")[0];
				DataRow[] links = DbMain.GetTable("MSGBT_LL_TCPCLN").Select("Head_ChanId=3");
				// Exactly one client link belongs to channel 3, and its Head_Id must equal the
				// channel's LLId.
				Assert.Equal(chan["LLId"], Assert.Single(links)["Head_Id"]);
				Assert.Equal("", links[0]["Cfg_RemoteAddr"]);
				Run("DeleteConnection", 3m, false);
				Assert.Empty(DbMain.GetTable("MSGBT_CHAN").Select("Id=3"));
				Assert.Empty(DbMain.GetTable("MSGBT_LL_TCPCLN").Select("Head_ChanId=3"));
				Assert.Equal(-1m, speaker["MsgbChannId"]);

				// The SIP mic insert reports its id in the same variable name as InsertConnection.
				Assert.Equal(2m, Run("SipMicInsertConnection", 2m, "SIP 1").GetVar("InsertConnection_connId", true));
				Assert.Single(DbMain.GetTable("ELLELIX_SRVT_SIP_MIC_CONS").Select("Id=2 AND pName='SIP 1'"));
				// The new SIP mic connection also gets two UNASSIGNED key rows with DeviceId 2,
				// and the delete removes them again.
				Assert.Equal(2, DbMain.GetTable("ELLELIX_SRVT_KEYS").Select("DeviceId=2 AND Action='UNASSIGNED'").Length);
				Run("SipMicDeleteConnection", 2m, true);
				Assert.Empty(DbMain.GetTable("ELLELIX_SRVT_SIP_MIC_CONS").Select());
				Assert.Empty(DbMain.GetTable("ELLELIX_SRVT_KEYS").Select("DeviceId=2"));

				// The password is passed wrapped in DbSecuredColumn, and the global row's
				// SipMicPwd must read back as the same text through ToString.
				Run("ChangeSipMicPassword", new DbSecuredColumn("secret"));
				Assert.Equal("secret", DbMain.GetTable("ELLELIX_SRVT_GLOBAL").Rows[0]["SipMicPwd"].ToString());
			}
			finally
			{
				WrapperMain.LogoutWithoutPrompts();
			}
		}

		[Fact]
		public void SpeakerScreensAddGroupRenameAndDeleteThroughTheirCommands()
		{
			DbExternal.m_SchemeFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Scheme", "scheme.xml");
			WrapperTestLogin.Use(false, 6997);
			WrapperMain.Login();
			// The control panel keeps the views' settings (a restored selection among them).
			List<DbSerializableConfig> configs = DbBasicViewConfigs.m_AllConfigs;
			// This is a copy, because finally clears and refills the same list object rather than
			// replacing it.
			List<DbCustomConfig> customConfigs = new List<DbCustomConfig>(DbBasicView.m_AllCustomConfigs);
			// The views start with an empty settings list; finally restores the saved one for
			// later tests.
			DbBasicViewConfigs.m_AllConfigs = new List<DbSerializableConfig>();
			Form form = new Form { Size = new System.Drawing.Size(900, 700) };
			SpeakersMain speakers = new SpeakersMain { Dock = DockStyle.Fill };
			ZonesMain zones = new ZonesMain { Dock = DockStyle.Fill };
			try
			{
				// A speaker the network found is added to the database (SPKS_ADD_TO_SPEAKERS).
				form.Controls.Add(speakers);
				form.Show();
				DbBasicView.InitView(speakers, null);
				// A detected speaker keyed by its MAC with serial S1; Pump lets the list show it
				// before the first item is selected.
				new DbAccessor().Insert("ELLELIX_SRVT_DETECTED_SPEAKERS", "00:11:22:33:44:55", new DbColFill("UniKey_Serial", "S1"));
				Pump();
				ListView list = Find<SpeakersList>(speakers).View;
				list.Items[0].Selected = true;
				// Click asserts the link is enabled, so the list is selected and made active
				// first.
				form.ActiveControl = list;
				Pump();
				Click(speakers, "SPKS_ADD_TO_SPEAKERS");
				Pump();
				DataTable spks = DbMain.GetTable("ELLELIX_SRVT_SPEAKERS");
				DataRow spk = Assert.Single(spks.Select("UniKey_Mac='00:11:22:33:44:55'"));
				decimal spkId = (decimal)spk["SpeakerId"];

				// Renaming the speaker to an empty name keeps its name; a new name is taken.
				string spkName = (string)spk["pName"];
				foreach (ListViewItem item in list.Items)
					item.Selected = ((Speaker)item).Id == spkId;
				form.ActiveControl = list;
				Pump();
				Answer("");
				Click(speakers, "SPKS_RENAME_DB_SPK");
				Assert.Equal(spkName, spk["pName"]);
				Answer("Lobby");
				Click(speakers, "SPKS_RENAME_DB_SPK");
				Assert.Equal("Lobby", spk["pName"]);

				// The zones screen makes a root zone and, with all speakers shown beside it, puts the speaker in.
				speakers.DisposeView();
				form.Controls.Remove(speakers);
				form.Controls.Add(zones);
				DbBasicView.InitView(zones, null);
				Pump();
				TreeView tree = Find<TreeView>(zones);
				form.ActiveControl = tree;
				tree.SelectedNode = null;
				Click(zones, "SPKS_CREATE_GROUP_ROOT");
				Pump();
				DataTable groups = DbMain.GetTable("ELLELIX_SRVT_GROUPS");
				// Single holds because this database started with no groups.
				DataRow group = Assert.Single(groups.Select());
				decimal groupId = (decimal)group["GroupId"];
				Find<SpeakersList>(zones).checkBox1.Checked = true;
				// The zone is found by its name among the tree's top-level nodes.
				tree.SelectedNode = Node(tree, (string)group["pName"]);
				Pump();
				foreach (ListViewItem item in Find<SpeakersList>(zones).View.Items)
					item.Selected = ((Speaker)item).Id == spkId;
				form.ActiveControl = tree;
				Click(zones, "SPKS_ADD_TO_GROUP_EXT");
				Pump();
				Assert.Single(DbMain.GetTable("ELLELIX_SRVT_GROUPS_RECS").Select("GroupId=" + groupId + " AND SpeakerId=" + spkId));

				// Renaming to an empty name keeps the old one; a new name is taken. The user clicks the zone
				// in the tree before each command.
				string oldName = (string)group["pName"];
				// Moves focus from the list to the tree and reselects the zone by its current
				// name. After a rename it finds the node under the new name.
				Action clickZone = delegate
				{
					form.ActiveControl = Find<SpeakersList>(zones).View;
					form.ActiveControl = tree;
					tree.SelectedNode = Node(tree, (string)group["pName"]);
				};
				clickZone();
				Answer("");
				Click(zones, "SPKS_RENAME_ZONE");
				Assert.Equal(oldName, group["pName"]);
				clickZone();
				Answer("Hall");
				Click(zones, "SPKS_RENAME_ZONE");
				Assert.Equal("Hall", group["pName"]);

				// Deleting the zone takes its records; the speaker stays.
				clickZone();
				// The test clicks the zone before this delete, as it does before each rename.
				Click(zones, "SPKS_DELETE_NODE_TREE");
				Pump();
				Assert.Empty(groups.Select());
				Assert.Empty(DbMain.GetTable("ELLELIX_SRVT_GROUPS_RECS").Select());
				Assert.Single(spks.Select("SpeakerId=" + spkId));
			}
			finally
			{
				// The views leave idle handlers that wait for the tree's focus.
				foreach (Control view in new Control[] { speakers, zones })
					foreach (string name in new[] { "Application_Idle", "WTF_Solver", "DelayedView_SelectedIndexChanged" })
						if (view.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(object), typeof(EventArgs) }, null) != null)
							Application.Idle -= (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), view, name);
				// zones has a parent only once the test reached the swap, and only then is
				// DisposeView called on it.
				if (zones.Parent != null)
					zones.DisposeView();
				form.Dispose();
				DbBasicViewConfigs.m_AllConfigs = configs;
				// The original list object is cleared and refilled rather than reassigned.
				DbBasicView.m_AllCustomConfigs.Clear();
				DbBasicView.m_AllCustomConfigs.AddRange(customConfigs);
				WrapperMain.LogoutWithoutPrompts();
			}
		}

		[Fact]
		public void TreeItemsOfARemovedRowShowTheErrorText()
		{
			// Both static indices are saved and set to 0, so both items read pName from column 0
			// of the local table; finally restores them.
			int group = SGIndices.pName, speaker = SIndices.pName;
			SGIndices.pName = SIndices.pName = 0;
			try
			{
				DataTable table = new DataTable();
				table.Columns.Add("pName", typeof(string));
				DataRow zone = table.Rows.Add("Zone 1"), horn = table.Rows.Add("Horn");
				GroupTreeViewItem zoneItem = new GroupTreeViewItem(zone, null, null);
				// The speaker item takes its row as the third argument, the group item as the
				// first.
				SpeakerTreeViewItem hornItem = new SpeakerTreeViewItem(null, null, horn);
				Assert.Equal(new[] { "Zone 1", "Horn" }, new[] { zoneItem.Text, hornItem.Text });
				table.Rows.Remove(zone);
				table.Rows.Remove(horn);
				// Setting null refreshes the text of the rows held.
				zoneItem.Rows = null;
				hornItem.Rows = null;
				// Once their rows are removed, both items show <ERROR> instead of a stale name.
				Assert.Equal(new[] { "<ERROR>", "<ERROR>" }, new[] { zoneItem.Text, hornItem.Text });
			}
			finally
			{
				SGIndices.pName = group;
				SIndices.pName = speaker;
			}
		}

		[Fact]
		public void SpeakerWithoutInfoRowShowsNoImpedanceOfTheLastSpeaker()
		{
			DbExternal.m_SchemeFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Scheme", "scheme.xml");
			WrapperTestLogin.Use(false, 6985);
			WrapperMain.Login();
			Form form = new Form();
			SpeakerAudio audio = new SpeakerAudio();
			try
			{
				// An info row with ImpedLeft 80 and ImpedRight 90; its SpeakerId is read back from
				// the row the insert made.
				new DbAccessor().Insert("ELLELIX_SRVT_SPEAKERS_INFO", "", new DbColFill("ImpedLeft", 80m), new DbColFill("ImpedRight", 90m));
				object spk = DbMain.GetTable("ELLELIX_SRVT_SPEAKERS_INFO").Rows[0]["SpeakerId"];
				form.Controls.Add(audio);
				form.Show();
				DbBasicView.InitView(audio, null);
				// Collects the text of every visible child control ending in Ohm.
				Func<string[]> shown = () => audio.Controls.Cast<Control>().Where(c => c.Visible && c.Text.EndsWith("Ohm")).Select(c => c.Text).ToArray();
				audio.SetProvidedPar("SpeakerId", spk);
				// Stored values 80 and 90 show as 8.0 and 9.0 Ohm, a tenth of each.
				Assert.Equal(new[] { "8.0 Ohm", "9.0 Ohm" }, shown());
				// An id one past the existing row has no info row; no Ohm label may stay visible
				// from the previous speaker.
				audio.SetProvidedPar("SpeakerId", (decimal)spk + 1);
				Assert.Empty(shown());
			}
			finally
			{
				form.Dispose();
				WrapperMain.LogoutWithoutPrompts();
			}
		}

		/// <summary>
		/// Searches only the top-level nodes and returns null when no text matches.
		/// </summary>
		static TreeNode Node(TreeView tree, string text)
		{
			foreach (TreeNode node in tree.Nodes)
				if (node.Text == text) return node;
			return null;
		}

		/// <summary>Runs a view's context command as its menu does, once the view enables it.</summary>
		static void Click(Control view, string text)
		{
			// The assert fails with the command text if the view has not enabled the link.
			LinkDef link = Link(view, text);
			Assert.True(link.IsEnabled(), text);
			link.Click();
		}
	}
}
