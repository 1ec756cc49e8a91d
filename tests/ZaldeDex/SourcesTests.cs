using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CommonUtils;
using Tests.Wrapper;
using Wrapper;
using Xunit;
using static Tests.TestUI;
using ZaldeDex.Sources;
using ZaldeDex.Sessions;

namespace Tests.ZaldeDex
{
	/// <summary>
	/// The sources job of the sources screen (TREE_SOURCES, SourcesMain): a source of each kind the screen
	/// offers is created, renamed and deleted through SourcesList's own commands on an offline database.
	/// </summary>
	[Collection("Wrapper")]
	public class SourcesTests
	{
		[Fact]
		public void SourcesScreenCreatesRenamesAndDeletesASourceOfEachKind()
		{
			global::ZaldeDex.AdminMain.m_localSettings.m_generatedPlaylistsEnabled = true;
			try
			{
				WithSourcesScreen((main, sources) =>
				{
					ListView list = sources.View;
					// Not a playlist: its properties view (selected with it) is WPF, which Mono does not have.
					var kinds = new[]
					{
						Tuple.Create<Action, string, SourceType>(sources.CreatePort, "ELLELIX_SRVT_PORTS", SourceType.Port),
						Tuple.Create<Action, string, SourceType>(sources.CreateRadio, "MEDIA_NET_SOURCE", SourceType.Radio),
						Tuple.Create<Action, string, SourceType>(sources.CreateCommon, "ELLELIX_SRVT_COMMON_SRCS", SourceType.Common),
						Tuple.Create<Action, string, SourceType>(sources.CreateGenView, "ELLELIX_SEST_GEN_VIEWS", SourceType.GenView),
					};
					foreach (var kind in kinds)
					{
						kind.Item1();
						// The list selects the new source 100 ms after the insert (a timer).
						Pump();
						Pump();
						DataTable table = DbMain.GetTable(kind.Item2);
						DataRow row = Assert.Single(table.Select());
						// The new source shows in the list, selected.
						SourcesListItem item = Assert.Single(list.SelectedItems.Cast<SourcesListItem>());
						Assert.Equal(kind.Item3, item.SrcType);

						string nameCol = kind.Item3 == SourceType.Radio ? "Key_Name" : "pName";
						Answer("Renamed " + kind.Item3);
						sources.RenameSelected();
						Pump();
						Assert.Equal("Renamed " + kind.Item3, row[nameCol]);
						// The properties view of its type shows the record and edits it (a name typed and left, a flag ticked).
						SourcePropView props = Find<SourcePropView>(main);
						TextBox name = Find<TextBox>(props);
						Assert.Equal("Renamed " + kind.Item3, name.Text);
						name.Text = "Edited " + kind.Item3;
						name.Focus();
						list.Focus();
						Assert.Equal("Edited " + kind.Item3, row[nameCol]);
						if (kind.Item3 == SourceType.Common) { Find<CheckBox>(props).Checked = true; Assert.True((bool)row["Flags_MULTICAST"]); }

						sources.DeleteSelectedSources();
						Pump();
						Assert.Empty(table.Select());
						Assert.Empty(list.Items);
					}
				});
			}
			finally
			{
				global::ZaldeDex.AdminMain.m_localSettings.m_generatedPlaylistsEnabled = false;
			}
		}

		[Fact]
		public void PropertiesViewRefusesANameAnotherSourceHas()
		{
			WithSourcesScreen((main, sources) =>
			{
				sources.CreatePort();
				Pump();
				Pump();
				Answer("Paging SIP");
				sources.RenameSelected();
				sources.CreatePort();
				Pump();
				Pump();
				// The second port, selected: its name typed into its properties view and left.
				DataRow second = DbMain.GetTable("ELLELIX_SRVT_PORTS").Select("pName <> 'Paging SIP'")[0];
				string name = (string)second["pName"];
				TextBox field = Find<TextBox>(Find<SourcePropView>(main));
				Assert.Equal(name, field.Text);
				Answer(MessageBoxForm, DialogResult.OK);
				field.Text = "Paging SIP";
				field.Focus();
				sources.View.Focus();
				Assert.Equal(name, second["pName"]);
				Assert.Equal(name, field.Text);
			});
		}

		[Fact]
		public void SourcesGoToTheSessionPickedInTheContextMenu()
		{
			WithSourcesScreen((main, sources) =>
			{
				SessionManager.Instance.CreateSession(new DbAccessor());
				sources.CreatePort();
				Pump();
				Pump();
				DataRow session = Assert.Single(DbMain.GetTable("ELLELIX_SEST_SESSIONS").Select());
				// The screen itself gives no session (-1): the combo of "add to session..." picks it.
				ToolStripComboBox sessions = sources.contextMenuStrip1.Items.OfType<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.OfType<ToolStripComboBox>()).Single();
				sessions.Items.Add(new ContextMenuSessionItem(session));
				sessions.SelectedIndex = 0;
				Pump();
				Assert.Single(DbMain.GetTable("ELLELIX_SEST_SESSIONS_SOURCES").Select("Type='PORT' AND SessionId=" + session["SessionId"]));
			});
		}

		[Fact]
		public void ConnectionPropertiesOfferOnlyTheUsableFormats()
		{
			WithSourcesScreen((main, sources) =>
			{
				// A net speaker (whose channels the view leaves unlisted) and a virtual input, each at 44.1 kHz, 64 kbit/s.
				foreach (var kind in new[] { Tuple.Create(ConnectionProp.ConnectionPreset.NetSpeaker, "ELLELIX_SRVT_SPEAKERS", "SpeakerId"),
					Tuple.Create(ConnectionProp.ConnectionPreset.VirtualInput, "ELLELIX_SRVT_VIRTUAL_INPUTS", "VirtualInputId") })
				{
					DataTable table = DbMain.GetTable(kind.Item2);
					DataRow row = table.NewRow();
					row[kind.Item3] = 5m;
					row["ConParams_Format_SamplesPerSec"] = "FREQ_44100";
					row["ConParams_Format_BitsPerSample"] = "BITS_16";
					row["ConParams_Format_Channels"] = "MONO";
					row["ConParams_BitRate"] = "RATE_64k";
					table.Rows.Add(row);
					DbBasicView host = new DbBasicView();
					ConnectionProp props = new ConnectionProp { m_Parameter = kind.Item1 };
					host.Controls.Add(props);
					host.AddChildView(props);
					host.SetProvidedPar(kind.Item3, 5m);
					main.FindForm().Controls.Add(host);
					DbBasicView.InitView(host, null);
					Pump();
					var values = AllControls(props).OfType<ComboBox>().SelectMany(c => c.Items.OfType<DbAssignEnumItem>()).Select(i => (string)i.m_Value).ToList();
					Assert.Equal(new[] { "FREQ_44100" }, values.Where(v => v.StartsWith("FREQ_")));
					Assert.Contains("RATE_64k", values);
					Assert.DoesNotContain("RATE_24k", values);
					host.DisposeView();
				}
			});
		}

		/// <summary>Opens the sources screen on an empty offline database and runs the job on it.</summary>
		internal static void WithSourcesScreen(Action<SourcesMain, SourcesList> job)
		{
			DbExternal.m_SchemeFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Scheme", "scheme.xml");
			WrapperTestLogin.Use(false, 6995);
			WrapperMain.Login();
			NetSpkSharedResources.XmlFunctionsManager.Initialize();
			SourcesScripts.Register();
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
				job(main, Find<SourcesList>(main));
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
	}
}
