using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using CommonUtils;
using Tests.Wrapper;
using Wrapper;
using Xunit;
using static Tests.TestUI;
using static Tests.Wrapper.Scripts;
using ZaldeDex.Sources;
using ZaldeDex.Sessions;

namespace Tests.ZaldeDex
{
	/// <summary>
	/// The session and playlist script calls (NetSpkSharedResources' Sessions.xml, NetSpkUtils' PlaylistDbUtils) on an offline database: the
	/// sources screen makes a session of its selected sources, the sessions screen takes a source out and deletes
	/// the session, the session pots' commands go to the device (SessionsCmdsManager), the playlist view adds files and
	/// a stream address and removes a file (the callers' arguments).
	/// </summary>
	[Collection("Wrapper")]
	public class SessionScriptsTests
	{
		[Fact]
		public void SessionOfSelectedSourcesIsCreatedAndDeleted()
		{
			DbExternal.m_SchemeFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Scheme", "scheme.xml");
			WrapperTestLogin.Use(false, 6998);
			WrapperMain.Login();
			SourcesScripts.Register();
			NetSpkSharedResources.XmlFunctionsManager.Initialize();
			AppStorage oldStorage = global::ZaldeDex.AdminMain.m_ConfigStorage;
			global::ZaldeDex.AdminMain.m_ConfigStorage = WrapperMain.m_AppStorage;
			// Genres already read: the screen does not ask the internet radio directory for them.
			var oldGenres = SourcesMain.Genres;
			SourcesMain.Genres = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>();
			Form form = new Form { Size = new System.Drawing.Size(900, 700) };
			SourcesMain main = new SourcesMain { Dock = DockStyle.Fill };
			try
			{
				form.Controls.Add(main);
				form.Show();
				DbBasicView.InitView(main, null);
				Pump();
				SourcesList sources = Find<SourcesList>(main);
				sources.CreatePort();
				sources.CreateRadio();
				Pump();
				// The screen's list selects one source at a time: the session is made of the port.
				SourcesListItem port = null, radio = null;
				foreach (SourcesListItem item in sources.View.Items)
				{
					if (item.SrcType == SourceType.Port) port = item; else radio = item;
				}
				port.Selected = true;
				sources.CreateSessionUsingSelectedSources();
				Pump();
				DataRow session = Assert.Single(DbMain.GetTable("ELLELIX_SEST_SESSIONS").Select());
				decimal sessionId = (decimal)session["SessionId"];
				Assert.Single(DbMain.GetTable("ELLELIX_SEST_SESSIONS_INFO").Select("SessionId=" + sessionId));
				DataTable srcs = DbMain.GetTable("ELLELIX_SEST_SESSIONS_SOURCES");
				DataTable srcsInfo = DbMain.GetTable("ELLELIX_SEST_SESSIONS_SOURCES_INFO");
				Assert.Single(srcs.Select("SessionId=" + sessionId + " AND Type='PORT' AND Id=" + port.Id));

				// The sessions screen drops both sources on the session: only the radio is new.
				global::ZaldeDex.Sessions.SessionOperation.InsertSources(sessionId, new System.Collections.Generic.List<object> { port, radio });
				Pump();
				Assert.Equal(2, srcs.Select("SessionId=" + sessionId).Length);
				Assert.Equal(2, srcsInfo.Select("SessionId=" + sessionId).Length);

				// A session pot is removed (SessionPotWPF.Remove): the radio.
				Run("DeleteSourceFromSession", sessionId, radio.Id, "RADIO", false);
				Assert.Empty(srcs.Select("Type='RADIO'"));
				Assert.Single(srcsInfo.Select("SessionId=" + sessionId));

				// Deleting the port on the sources screen takes it out of the session; then the session is deleted (SessionPropWPF).
				port.Selected = true;
				sources.DeleteSelectedSources();
				Pump();
				Assert.Empty(srcs.Select());
				Assert.Empty(srcsInfo.Select());
				Run("DeleteSession", sessionId, false);
				Assert.Empty(DbMain.GetTable("ELLELIX_SEST_SESSIONS").Select());
				Assert.Empty(DbMain.GetTable("ELLELIX_SEST_SESSIONS_INFO").Select());
			}
			finally
			{
				main.DisposeView();
				form.Dispose();
				global::ZaldeDex.AdminMain.m_ConfigStorage = oldStorage;
				SourcesMain.Genres = oldGenres;
				WrapperMain.LogoutWithoutPrompts();
			}
		}

		[Fact]
		public void SessionCommandRowsAreWrittenForTheDeviceAndAnswered()
		{
			DbExternal.m_SchemeFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Scheme", "scheme.xml");
			WrapperTestLogin.Use(false, 6997);
			WrapperMain.Login();
			NetSpkSharedResources.XmlFunctionsManager.Initialize();
			try
			{
				// A row the device answered before this login: the login's Init (MainForm) takes it as free.
				DataRow reused = ((DbXmlDataRow)Run("SessionCmd", "NONE", -1m, -1m, -1m, -1m, false).GetVar("SessionCmdRet", true)).GetRow(0);
				reused["State"] = "OK";
				DbMain.CheckSaved(false, false, null);
				SessionsCmdsManager.Init(new DbAccessor(), false);
				var got = new System.Collections.Generic.List<SessionCommandEventArg>();
				// The master pot activates session 1 (in the free row); its playlist pot plays and stops source 2 (new rows).
				SessionsCmdsManager.DoCommand(new SessionCommandRequest(SessionCmd.ACTIVATE_SESSION, 1, -1, -1, -1), got.Add);
				SessionsCmdsManager.DoCommand(new SessionCommandRequest(SessionCmd.PLAY, 1, 2, -1, -1), got.Add);
				SessionsCmdsManager.DoCommand(new SessionCommandRequest(SessionCmd.STOP, 1, 2, -1, -1), got.Add);
				// The device answers the activation in its row.
				reused["State"] = "OK";
				Assert.Equal(new[] { SessionCmd.PLAY, SessionCmd.STOP, SessionCmd.ACTIVATE_SESSION }, got.ConvertAll(a => a.sessCmd).ToArray());
				Assert.Equal(SessionCmdState.OK, got[2].sessCmdState);

				// Each request was saved for the device: the next login reads them.
				WrapperMain.LogoutWithoutPrompts();
				WrapperMain.Login();
				SessionsCmdsManager.Init(new DbAccessor(), false);
				DataRow[] rows = DbMain.GetTable("ELLELIX_SEST_CMDS").Select("State='REQUEST' AND CmdPar1=1", "Id");
				Assert.Equal(new[] { "ACTIVATE_SESSION", "PLAY", "STOP" }, Array.ConvertAll(rows, r => (string)r["Cmd"]));
				Assert.Equal(new[] { -1m, 2m, 2m }, Array.ConvertAll(rows, r => (decimal)r["CmdPar2"]));
			}
			finally
			{
				WrapperMain.LogoutWithoutPrompts();
			}
		}

		[Fact]
		public void PlaylistFilesAreAddedInOrderAndRemoved()
		{
			DbExternal.m_SchemeFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Scheme", "scheme.xml");
			WrapperTestLogin.Use(false, 6999);
			WrapperMain.Login();
			SourcesScripts.Register();
			global::NetSpkUtils.Main.Init();
			try
			{
				decimal playlist = (decimal)Run("InsertPlayList", "List", false).GetVar("InsertPlayListRet_Id", true);
				DbXmlArray files = new DbXmlArray();
				files.Add("a.mp3");
				files.Add("Don''t.mp3");
				Run("InsertMP3Array", playlist, files, false);
				Run("InsertURL", playlist, "http://127.0.0.1/stream", false);
				DataRow[] rows = DbMain.GetTable("ELLELIX_SEST_PLAY_LISTS_FILES").Select("PlayListId=" + playlist, "Priority");
				Assert.Equal(new[] { "a.mp3", "Don't.mp3", "http://127.0.0.1/stream" }, Array.ConvertAll(rows, r => (string)r["pFileName"]));
				Assert.Equal(new[] { 1m, 2m, 3m }, Array.ConvertAll(rows, r => (decimal)r["Priority"]));

				DbXmlArray ids = new DbXmlArray();
				ids.Add(rows[1]["FileId"]);
				Run("DeleteMP3Array", playlist, ids, false);
				Assert.Equal(2, DbMain.GetTable("ELLELIX_SEST_PLAY_LISTS_FILES").Select("PlayListId=" + playlist).Length);
			}
			finally
			{
				WrapperMain.LogoutWithoutPrompts();
			}
		}

		[Fact]
		public void SessionIsCreatedAfterACallWithoutAnAccessor()
		{
			DbExternal.m_SchemeFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Scheme", "scheme.xml");
			WrapperTestLogin.Use(false, 6996);
			WrapperMain.Login();
			NetSpkSharedResources.XmlFunctionsManager.Initialize();
			try
			{
				// A screen not yet initialised calls with no accessor; the next call still makes the session.
				SessionManager.Instance.CreateSession(null);
				SessionManager.Instance.CreateSession(new DbAccessor());
				Pump();
				Assert.Single(DbMain.GetTable("ELLELIX_SEST_SESSIONS").Select());
			}
			finally
			{
				WrapperMain.LogoutWithoutPrompts();
			}
		}
	}
}
