using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using CommonUtils;
using Tests.Wrapper;
using Wrapper;
using Xunit;
using static Tests.TestUI;
using ZaldeDex.Sources;

namespace Tests.ZaldeDex
{
	/// <summary>
	/// The name field of a source's properties view (SourcePropView) on the sources screen takes the list's rename rule.
	/// </summary>
	[Collection("Wrapper")]
	public class SourceNameTests
	{
		[Fact]
		public void PropertiesViewRefusesANameAnotherSourceHas()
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
				SourcesList sources = Find<SourcesList>(main);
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
				Answer(typeof(MessageBox).GetNestedType("MessageBoxForm", System.Reflection.BindingFlags.NonPublic), DialogResult.OK);
				field.Text = "Paging SIP";
				field.Focus();
				sources.View.Focus();
				Assert.Equal(name, second["pName"]);
				Assert.Equal(name, field.Text);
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
