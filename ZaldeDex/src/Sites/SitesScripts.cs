/*
 * Holds the XML scripts for sites, configured devices, their applications, property sources and
 * device logins as one string constant, and registers it with DbXmlExecutor under the name
 * Sites.xml. Register must run before any of these functions is executed; SitesHost calls it in
 * its constructor. Functions call one another by element name: RemoveSite and
 * RemoveConfiguredDevicesFromSite both go through SitesRemoveDevice, which uses SitesRemoveProps
 * for destinations, and the login functions all end in SitesChangeLogin.
 */
using Wrapper;

namespace ZaldeDex.Sites
{
	/// <summary>
	/// Database scripts of the sites screen (run through DbXmlExecutor): sites, the devices configured in them
	/// (with the login the server uses to reach them), their applications and the sources of the properties.
	/// Commands that go to a device are written where the server reads them: the device's row.
	/// </summary>
	public static class SitesScripts
	{
		/// <summary>
		/// Static, so the resource is added once per process rather than once per sites screen.
		/// </summary>
		private static bool s_Registered;

		/// <summary>Registers the scripts once (the sites screen calls it before it runs them).</summary>
		public static void Register()
		{
			// Each SitesHost constructor calls this; after the first call it returns here without
			// touching DbXmlExecutor.
			if (s_Registered)
			{
				return;
			}
			s_Registered = true;
			// Registers the whole script text under Sites.xml; its function elements, such as
			// InsertSite or RemoveSite, are what callers then run through DbXmlExecutor.
			DbXmlExecutor.AddResource("Sites.xml", Scripts);
		}

		/// <summary>
		/// Deletions run children first. SitesRemoveDevice removes the property-source rows that
		/// use each of the device's sources, then the sources, the destinations with their DEST
		/// properties, the applications and finally the device row. RemoveSite does that for each
		/// of its devices, then removes its SITE properties, its discovered-device links and the
		/// site row. InsertSite creates the site with LeaderId -1, inserts the leader device with
		/// the new site's Id, then points LeaderId at it. AddDeviceToConfigured copies Name and
		/// Type from any discovered row with the same StringId, the last one if there are several.
		/// SitesSendCmd acts only on DEV_ROOT_PWD, storing value as the login password.
		/// </summary>
		private const string Scripts = @"<Scripts>
  <!-- A new site with its leader device (address, login; stringId until the device reports its own);
       siteRetId and leaderDevId are their ids. The device stays in adding state until the server adds it. -->
  <function Name=""InsertSite"" In=""name,leaderIp,user,pwd,stringId"" Out=""siteRetId,leaderDevId"">
    <insert Table=""'ELLELIX_AXIS_SITES'"" Var=""site"">
      <col Name=""name"" LeaderId=""-1""/>
    </insert>
    <insert Table=""'ELLELIX_AXIS_DEVS'"" Var=""dev"">
      <col SiteId=""site.Id"" StringId=""stringId"" IpAddr=""leaderIp"" Name=""leaderIp"" Flags_ADD=""false"" LoginUser=""user"" LoginPwd=""SECURED pwd""/>
    </insert>
    <set Var=""site.LeaderId"" Exp=""dev.Id""/>
    <set Var=""siteRetId"" Exp=""site.Id""/>
    <set Var=""leaderDevId"" Exp=""dev.Id""/>
  </function>

  <!-- A discovered device (by its string id) configured in a site with the login; devId is its id. -->
  <function Name=""AddDeviceToConfigured"" In=""siteId,stringId,ipAddr,user,pwd"" Out=""devId"">
    <insert Table=""'ELLELIX_AXIS_DEVS'"" Var=""dev"">
      <col SiteId=""siteId"" StringId=""stringId"" IpAddr=""ipAddr"" Name=""ipAddr"" Flags_ADD=""false"" LoginUser=""user"" LoginPwd=""SECURED pwd""/>
    </insert>
    <select Table=""'ELLELIX_AXIS_DIS_DEVS'"" Where=""StringId=Exp(stringId)"" Var=""found""/>
    <for_each Var=""d"" In=""found"">
      <set Var=""dev.Name"" Exp=""d.Name""/>
      <set Var=""dev.Type"" Exp=""d.Type""/>
    </for_each>
    <set Var=""devId"" Exp=""dev.Id""/>
  </function>

  <!-- The properties (of ObjectType type, of the object id) with the sources assigned to them. -->
  <function Name=""SitesRemoveProps"" In=""type,id"">
    <select Table=""'ELLELIX_AXIS_PROPS'"" Where=""ObjectType=Exp(type) AND ObjectId=Exp(id)"" Var=""props""/>
    <for_each Var=""p"" In=""props"">
      <select Table=""'ELLELIX_AXIS_PROP_SOURCES'"" Where=""PropId=Exp(p.Id)"" Var=""srcs""/>
      <delete Var=""srcs""/>
    </for_each>
    <delete Var=""props""/>
  </function>

  <!-- Removes a configured device with its sources (and their use in properties), destinations (with their
       properties) and applications. -->
  <function Name=""SitesRemoveDevice"" In=""i"">
    <select Table=""'ELLELIX_AXIS_DEV_SOURCES'"" Where=""DevId=Exp(i)"" Var=""srcs""/>
    <for_each Var=""s"" In=""srcs"">
      <select Table=""'ELLELIX_AXIS_PROP_SOURCES'"" Where=""SourceId=Exp(s.Id)"" Var=""used""/>
      <delete Var=""used""/>
    </for_each>
    <delete Var=""srcs""/>
    <select Table=""'ELLELIX_AXIS_DEV_DESTS'"" Where=""DevId=Exp(i)"" Var=""dests""/>
    <for_each Var=""d"" In=""dests"">
      <SitesRemoveProps type=""'DEST'"" id=""d.Id""/>
    </for_each>
    <delete Var=""dests""/>
    <select Table=""'ELLELIX_AXIS_DEV_APPS'"" Where=""DevId=Exp(i)"" Var=""apps""/>
    <delete Var=""apps""/>
    <select Table=""'ELLELIX_AXIS_DEVS'"" Where=""Id=Exp(i)"" Var=""devs""/>
    <delete Var=""devs""/>
  </function>

  <!-- Removes configured devices (array of ids). -->
  <function Name=""RemoveConfiguredDevicesFromSite"" In=""ids"">
    <for_each Var=""i"" In=""ids"">
      <SitesRemoveDevice i=""i""/>
    </for_each>
  </function>

  <!-- Removes a site with its devices, its properties and its links to discovered devices. -->
  <function Name=""RemoveSite"" In=""siteId"">
    <select Table=""'ELLELIX_AXIS_DEVS'"" Where=""SiteId=Exp(siteId)"" Var=""devs""/>
    <for_each Var=""d"" In=""devs"">
      <SitesRemoveDevice i=""d.Id""/>
    </for_each>
    <SitesRemoveProps type=""'SITE'"" id=""siteId""/>
    <select Table=""'ELLELIX_AXIS_DIS_DEV_SITES'"" Where=""SiteId=Exp(siteId)"" Var=""links""/>
    <delete Var=""links""/>
    <select Table=""'ELLELIX_AXIS_SITES'"" Where=""Id=Exp(siteId)"" Var=""sites""/>
    <delete Var=""sites""/>
  </function>

  <!-- A source of a device assigned to a property, with its volume and priority. -->
  <function Name=""AddPropSource"" In=""propId,sourceId,name,volume,priority"">
    <insert Table=""'ELLELIX_AXIS_PROP_SOURCES'"" Var=""row"">
      <col PropId=""propId"" SourceId=""sourceId"" Name=""name"" Volume=""volume"" Priority=""priority""/>
    </insert>
  </function>

  <!-- Takes one source (prop source id) from its property. -->
  <function Name=""RemovePropSource"" In=""id"">
    <select Table=""'ELLELIX_AXIS_PROP_SOURCES'"" Where=""Id=Exp(id)"" Var=""rows""/>
    <delete Var=""rows""/>
  </function>

  <!-- Takes sources (array of prop source ids) from their properties. -->
  <function Name=""RemovePropSources"" In=""ids"">
    <for_each Var=""i"" In=""ids"">
      <RemovePropSource id=""i""/>
    </for_each>
  </function>

  <!-- An application of a device (its type) that has no row yet, enabled or not. -->
  <function Name=""AddDeviceApp"" In=""devId,type,enable"">
    <insert Table=""'ELLELIX_AXIS_DEV_APPS'"" Var=""row"">
      <col DevId=""devId"" Type=""type"" Flags_ENABLE=""enable""/>
    </insert>
  </function>

  <!-- The password the server logs in to a device with. -->
  <function Name=""SitesChangeLogin"" In=""devId,pwd"">
    <select Table=""'ELLELIX_AXIS_DEVS'"" Where=""Id=Exp(devId)"" Var=""devs""/>
    <for_each Var=""d"" In=""devs"">
      <set Var=""d.LoginPwd"" Exp=""SECURED pwd""/>
    </for_each>
  </function>

  <!-- The root password of devices (array of ids), which the server then logs in with. -->
  <function Name=""SitesSetRootLoginToDevices"" In=""ids,pwd"">
    <for_each Var=""i"" In=""ids"">
      <SitesChangeLogin devId=""i"" pwd=""pwd""/>
    </for_each>
  </function>

  <!-- A command to a device (DEV_ROOT_PWD: its new root password, in value); the device's row keeps what the
       server needs for the next login. -->
  <function Name=""SitesSendCmd"" In=""command,devId,par1,par2,value"">
    <if Exp=""command = 'DEV_ROOT_PWD'"">
      <SitesChangeLogin devId=""devId"" pwd=""value""/>
    </if>
  </function>
</Scripts>";
	}
}
