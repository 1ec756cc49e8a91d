/*
 * Drives the sites scripts on an offline database after a test login. A discovered-device row is
 * seeded first, then a site is created with its leader, and the discovered device is added and
 * given a new root password. A source and a prop source are attached to that device, and removing
 * it is checked to take both with it. Removing the site is checked to leave no site and no device
 * rows.
 */
using System;
using System.Data;
using System.IO;
using Tests.Wrapper;
using Wrapper;
using Xunit;
using static Tests.Wrapper.Scripts;
using ZaldeDex.Sites;

namespace Tests.ZaldeDex
{
	/// <summary>
	/// The sites job, run with the commands the sites screen executes (SitesTreeSource: InsertSite,
	/// AddDeviceToConfigured, SitesSendCmd, RemoveConfiguredDevicesFromSite, RemoveSite; SourcesListSource:
	/// AddPropSource) on an offline database.
	/// </summary>
	[Collection("Wrapper")]
	public class SitesTests
	{
		[Fact]
		public void SiteGetsItsLeaderAndADiscoveredDeviceAndIsRemovedWithThem()
		{
			DbExternal.m_SchemeFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Scheme", "scheme.xml");
			WrapperTestLogin.Use(false, 6991);
			WrapperMain.Login();
			SitesScripts.Register();
			try
			{
				// This discovery row's StringId is what AddDeviceToConfigured looks up later to
				// fill the name and type.
				new DbAccessor().Insert("ELLELIX_AXIS_DIS_DEVS", "", new DbColFill("StringId", "ACCC8E01"), new DbColFill("Name", "Horn"), new DbColFill("Type", "C3003_E"));

				DbXmlTask site = Run("InsertSite", "Yard", "127.0.0.1", "root", "secret", "unknown - 1");
				// The script returns the new ids through named task variables.
				decimal siteId = (decimal)site.GetVar("siteRetId"), leaderId = (decimal)site.GetVar("leaderDevId");
				DataTable devs = DbMain.GetTable("ELLELIX_AXIS_DEVS");
				Assert.Equal(leaderId, DbMain.GetTable("ELLELIX_AXIS_SITES").Select("Id=" + siteId)[0]["LeaderId"]);
				// A new device is in adding state until the server has added it.
				Assert.Equal(false, devs.Select("Id=" + leaderId)[0]["Flags_ADD"]);

				// A discovered device takes its name and type from the discovery.
				decimal devId = (decimal)Run("AddDeviceToConfigured", siteId, "ACCC8E01", "127.0.0.2", "root", "secret").GetVar("devId");
				DataRow dev = devs.Select("Id=" + devId)[0];
				Assert.Equal(new object[] { siteId, "Horn", "C3003_E" }, new[] { dev["SiteId"], dev["Name"], dev["Type"] });
				Run("SitesSendCmd", "DEV_ROOT_PWD", devId, 0m, 0m, "new");
				// LoginPwd is held as a DbSecuredColumn and compared with the plain text through
				// that type.
				Assert.True((DbSecuredColumn)dev["LoginPwd"] == "new");

				new DbAccessor().Insert("ELLELIX_AXIS_DEV_SOURCES", "", new DbColFill("DevId", devId), new DbColFill("Name", "Mic"));
				// The insert assigns the source's Id, so it is read back from the table.
				decimal source = (decimal)DbMain.GetTable("ELLELIX_AXIS_DEV_SOURCES").Select("DevId=" + devId)[0]["Id"];
				// A prop source on the device's source, so that its removal with the device can be
				// checked below.
				Run("AddPropSource", 1m, source, "Mic", 50m, 1m);
				DbXmlArray ids = new DbXmlArray(1);
				ids.Add(devId);
				// Removing the device must also clear its dev sources and prop sources.
				Run("RemoveConfiguredDevicesFromSite", ids);
				Assert.Empty(devs.Select("Id=" + devId));
				Assert.Empty(DbMain.GetTable("ELLELIX_AXIS_DEV_SOURCES").Select());
				Assert.Empty(DbMain.GetTable("ELLELIX_AXIS_PROP_SOURCES").Select());

				// Removing the site must also remove the leader device.
				Run("RemoveSite", siteId);
				Assert.Empty(DbMain.GetTable("ELLELIX_AXIS_SITES").Select());
				Assert.Empty(devs.Select());
			}
			finally
			{
				// Logging out in finally lets the next test in the Wrapper collection log in
				// afresh even after a failed assert.
				WrapperMain.LogoutWithoutPrompts();
			}
		}
	}
}
