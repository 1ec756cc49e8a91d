using System;
using System.Data;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using CommonUtils.ContextLinks;
using Tests.Wrapper;
using Wrapper;
using Xunit;
using ZaldeDex.Speakers;

namespace Tests.ZaldeDex
{
	/// <summary>
	/// The speaker and zone job of the legacy speaker screens, run with the commands the screens execute
	/// (SpeakersMain: InsertSpk; Speakers.ZonesMain: InsertGrp, InsertSpkRecArray, DeleteSpkGrp) on an offline database.
	/// </summary>
	[Collection("Wrapper")]
	public class SpeakersZonesTests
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

		[Fact]
		public void SpeakerIsAddedGroupedAndTheGroupDeleted()
		{
			DbExternal.m_SchemeFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Scheme", "scheme.xml");
			WrapperTestLogin.Use(false, 6993);
			WrapperMain.Login();
			SpeakersScripts.Register();
			try
			{
				decimal spk = (decimal)Run("InsertSpk", "NetSpeaker", "", "").GetVar("spkId", true);
				decimal grp = (decimal)Run("InsertGrp", "Zone 1", -1m).GetVar("grpId", true);

				DbXmlArray spks = new DbXmlArray(1);
				spks.Add(spk);
				Run("InsertSpkRecArray", spks, grp);
				// Putting the same speaker in again adds no second record.
				Run("InsertSpkRecArray", spks, grp);
				DataTable recs = DbMain.GetTable("ELLELIX_SRVT_GROUPS_RECS");
				Assert.Single(recs.Select("GroupId=" + grp + " AND SpeakerId=" + spk));

				decimal sub = (decimal)Run("InsertGrp", "Zone 2", grp).GetVar("grpId", true);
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
				decimal parent = (decimal)Run("CreateZone", "Zone A", -1m, default(TracePrintGenerated.ELLELIX_SRV_E_GROUP_TYPE)).GetVar("grpId", true);
				decimal zone = (decimal)Run("CreateZone", "Zone B", -1m, default(TracePrintGenerated.ELLELIX_SRV_E_GROUP_TYPE)).GetVar("grpId", true);
				Run("AddDestinationToZone", spk, "SPEAKER", zone);
				Run("AddDestinationToZone", spk, "SPEAKER", zone);
				DataTable recs = DbMain.GetTable("ELLELIX_SRVT_GROUPS_RECS");
				Assert.Single(recs.Select("GroupId=" + zone + " AND Id=" + spk + " AND Type='SPEAKER'"));
				Run("MoveZone", zone, parent);
				DataTable groups = DbMain.GetTable("ELLELIX_SRVT_GROUPS");
				Assert.Single(groups.Select("GroupId=" + zone + " AND ParentGroupId=" + parent));
				Run("RemoveZone", parent);
				Assert.Empty(groups.Select("GroupId=" + zone + " OR GroupId=" + parent));
				Assert.Empty(recs.Select("GroupId=" + zone));
			}
			finally
			{
				WrapperMain.LogoutWithoutPrompts();
			}
		}

		static T Find<T>(Control parent) where T : Control
		{
			foreach (Control c in parent.Controls)
			{
				if (c is T) return (T)c;
				T inner = Find<T>(c);
				if (inner != null) return inner;
			}
			return null;
		}

		static LinkDef Link(Control view, string text)
		{
			foreach (Control c in AllControls(view))
				if (c.ContextMenuStrip != null)
					foreach (ToolStripItem item in c.ContextMenuStrip.Items)
						if (item.Tag is LinkDef && ((LinkDef)item.Tag).m_Text == text) return (LinkDef)item.Tag;
			return null;
		}

		static IEnumerable<Control> AllControls(Control parent)
		{
			foreach (Control c in parent.Controls)
			{
				yield return c;
				foreach (Control d in AllControls(c)) yield return d;
			}
		}

		static void Pump()
		{
			for (int i = 0; i < 20; i++) { Application.DoEvents(); WrapperMain.ProcessEvents(); System.Threading.Thread.Sleep(10); }
		}
	}
}
