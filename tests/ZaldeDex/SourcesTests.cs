using System;
using System.Data;
using System.IO;
using Tests.Wrapper;
using Wrapper;
using Xunit;
using ZaldeDex.Sources;

namespace Tests.ZaldeDex
{
	/// <summary>
	/// The sources job of SourcesList (TREE_SOURCES): a source of each kind is created and deleted with the
	/// commands the list executes (Insert*, Delete*Array with the selected ids) on an offline database.
	/// </summary>
	[Collection("Wrapper")]
	public class SourcesTests
	{
		private static DbXmlTask Run(string function, params object[] pars)
		{
			DbXmlTask result = null;
			bool done = false;
			DbXmlExecutor.Execute(function, task => { done = true; result = task; }, pars);
			Assert.True(done, function);
			Assert.True(result != null, function);
			return result;
		}

		[Theory]
		[InlineData("InsertPlayList", "InsertPlayListRet_Id", "DeletePlaylistsArray", "ELLELIX_SEST_PLAY_LISTS", "PlayListId", "PLAY_LIST")]
		[InlineData("InsertNetSpkPort", "InsertNetSpkPortRet_Id", "DeleteNetSpkPortsArray", "ELLELIX_SRVT_PORTS", "PortId", "PORT")]
		[InlineData("InsertNetSpkRadio", "InsertRadioRet_Id", "DeleteNetSpkRadiosArray", "MEDIA_NET_SOURCE", "Id", "RADIO")]
		[InlineData("InsertGenView", "InsertGenView_RetID", "DeleteGenViewArray", "ELLELIX_SEST_GEN_VIEWS", "GenViewId", "GEN_VIEW")]
		[InlineData("InsertVirtual", "InsertVirtualRet_Id", "DeleteVirtualInputArray", "ELLELIX_SRVT_VIRTUAL_INPUTS", "VirtualInputId", "VIRTUAL_INPUT")]
		[InlineData("InsertCommon", "InsertCommonRet_Id", "DeleteCommonArray", "ELLELIX_SRVT_COMMON_SRCS", "CommonSrcId", "COMMON_SRC")]
		public void SourceIsCreatedAndDeletedWithItsSessionUse(string insert, string retVar, string delete, string table, string idCol, string type)
		{
			DbExternal.m_SchemeFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Scheme", "scheme.xml");
			WrapperTestLogin.Use(false, 6995);
			WrapperMain.Login();
			SourcesScripts.Register();
			try
			{
				object[] pars = insert == "InsertPlayList" ? new object[] { "Src", false } : new object[] { "Src" };
				decimal id = (decimal)Run(insert, pars).GetVar(retVar, true);
				Assert.Single(DbMain.GetTable(table).Select(idCol + "=" + id));

				// The source plays in a session: deleting it takes it out of the session too.
				DbAccessor acc = new DbAccessor();
				acc.Insert("ELLELIX_SEST_SESSIONS_SOURCES", new DbColFill("Id", id), new DbColFill("SessionId", 1m), new DbColFill("Type", type));
				DbXmlArray ids = new DbXmlArray();
				ids.Add(id);
				Run(delete, ids);
				Assert.Empty(DbMain.GetTable(table).Select(idCol + "=" + id));
				Assert.Empty(DbMain.GetTable("ELLELIX_SEST_SESSIONS_SOURCES").Select("Id=" + id + " AND Type='" + type + "'"));
			}
			finally
			{
				WrapperMain.LogoutWithoutPrompts();
			}
		}
	}
}
