/*
 * Keeps the speaker and zone database scripts as one XML text, which Register hands to
 * DbXmlExecutor once before the speaker screens run any function in it; SpeakersList's static
 * constructor makes that call. The functions insert, link and delete rows for speakers, groups and
 * their records, common and HTTP destinations, message-broker channels and SIP microphone
 * connections. The functions that delete a main row first clear the rows that refer to it, such as
 * group records before speakers, or link and info rows before a channel. InsertConnection calls
 * GetSpeakersAppId and reads its retAppId, and it inserts the link row before it can store
 * link.Head_Id in the channel's LLId.
 */
using Wrapper;

namespace ZaldeDex.Speakers
{
	/// <summary>
	/// Database scripts of the speaker and zone screens (run through DbXmlExecutor): speakers, speaker groups
	/// (zones) and the group records that put speakers into groups;
	/// the speakers' message-broker channels and the SIP microphone connections.
	/// </summary>
	public static class SpeakersScripts
	{
		/// <summary>
		/// Set on the first Register call and never cleared, so it holds for the life of the
		/// application domain.
		/// </summary>
		private static bool s_Registered;

		/// <summary>Registers the scripts once (the speaker screens call it before they run them).</summary>
		public static void Register()
		{
			// A second call returns here, so the resource is added only once.
			if (s_Registered)
			{
				return;
			}
			// The flag is set before AddResource runs, so if AddResource throws, a later Register
			// call still returns without adding the scripts.
			s_Registered = true;
			// Functions in this text call each other by Name. RemoveZone calls DeleteSpkGrp with
			// recursive given as the expression zone = zone, which compares the id with itself and
			// so takes the branch that deletes subzones. When recursive is false, DeleteSpkGrp
			// reads the group's parent before visiting the children and hands that parent to each
			// child. For example, deleting group 7 (parent 3) with child 9 leaves 9 under 3. Its
			// records and its own row go after the children.
			DbXmlExecutor.AddResource("Speakers.xml", Scripts);
		}

		/// <summary>
		/// Speaker group records carry both SpeakerId and Id: InsertSpkRecArray writes both as s
		/// with Type SPEAKER, and AddDestinationToZone adds SpeakerId only for type SPEAKER. So
		/// selects by SpeakerId (DeleteSpks, DeleteSpkRecArray) and by Id and Type
		/// (RemoveDestinationFromZone) find records made either way. The found counter steps
		/// through the matched rows, and the insert runs only at zero, so two InsertSpkRecArray
		/// calls with spks [5] and grp 2 leave one record. GetSpeakersAppId keeps the last matching
		/// app. ChangeSipMicPassword writes every global row and inserts one only when none exists.
		/// </summary>
		private const string Scripts = @"<Scripts>
  <!-- A new speaker (name, serial number, MAC address); spkId = its id. -->
  <function Name=""InsertSpk"" In=""name,serial,mac"" Out=""spkId"">
    <insert Table=""'ELLELIX_SRVT_SPEAKERS'"" Var=""row"">
      <col pName=""name"" UniKey_Serial=""serial"" UniKey_Mac=""mac""/>
    </insert>
    <set Var=""spkId"" Exp=""row.SpeakerId""/>
  </function>

  <!-- Detected speakers (structs with Name, Serial, Mac) become speakers of the database. -->
  <function Name=""InsertSpks"" In=""spks"">
    <for_each Var=""s"" In=""spks"">
      <insert Table=""'ELLELIX_SRVT_SPEAKERS'"" Var=""row"">
        <col pName=""s.Name"" UniKey_Serial=""s.Serial"" UniKey_Mac=""s.Mac""/>
      </insert>
    </for_each>
  </function>

  <!-- Removes speakers (array of ids) with their group records. -->
  <function Name=""DeleteSpks"" In=""spks"">
    <for_each Var=""s"" In=""spks"">
      <select Table=""'ELLELIX_SRVT_GROUPS_RECS'"" Where=""SpeakerId=Exp(s)"" Var=""recs""/>
      <delete Var=""recs""/>
      <select Table=""'ELLELIX_SRVT_SPEAKERS'"" Where=""SpeakerId=Exp(s)"" Var=""rows""/>
      <delete Var=""rows""/>
    </for_each>
  </function>

  <!-- A new group (zone) under parent (-1: a root group); grpId = its id. -->
  <function Name=""InsertGrp"" In=""name,parent"" Out=""grpId"">
    <insert Table=""'ELLELIX_SRVT_GROUPS'"" Var=""row"">
      <col pName=""name"" ParentGroupId=""parent""/>
    </insert>
    <set Var=""grpId"" Exp=""row.GroupId""/>
  </function>

  <!-- Puts speakers (array of ids) into a group; a speaker already in it is not added twice. -->
  <function Name=""InsertSpkRecArray"" In=""spks,grp"">
    <for_each Var=""s"" In=""spks"">
      <select Table=""'ELLELIX_SRVT_GROUPS_RECS'"" Where=""GroupId=Exp(grp) AND SpeakerId=Exp(s)"" Var=""recs""/>
      <set Var=""found"" Exp=""0""/>
      <for_each Var=""r"" In=""recs"">
        <inc Var=""found""/>
      </for_each>
      <if Exp=""found = 0"">
        <insert Table=""'ELLELIX_SRVT_GROUPS_RECS'"" Var=""rec"">
          <col GroupId=""grp"" SpeakerId=""s"" Id=""s"" Type=""'SPEAKER'""/>
        </insert>
      </if>
    </for_each>
  </function>

  <!-- Takes speakers (array of ids) out of a group. -->
  <function Name=""DeleteSpkRecArray"" In=""spks,grp"">
    <for_each Var=""s"" In=""spks"">
      <select Table=""'ELLELIX_SRVT_GROUPS_RECS'"" Where=""GroupId=Exp(grp) AND SpeakerId=Exp(s)"" Var=""recs""/>
      <delete Var=""recs""/>
    </for_each>
  </function>

  <!-- Removes one group record (a speaker from its group). -->
  <function Name=""DeleteSpkRec"" In=""rec"">
    <select Table=""'ELLELIX_SRVT_GROUPS_RECS'"" Where=""RecId=Exp(rec)"" Var=""recs""/>
    <delete Var=""recs""/>
  </function>

  <!-- Removes a group and its records; its subgroups are removed too (recursive) or move to its parent. -->
  <function Name=""DeleteSpkGrp"" In=""grp,recursive"">
    <select Table=""'ELLELIX_SRVT_GROUPS'"" Where=""GroupId=Exp(grp)"" Var=""groups""/>
    <for_each Var=""g"" In=""groups"">
      <set Var=""parent"" Exp=""g.ParentGroupId""/>
    </for_each>
    <select Table=""'ELLELIX_SRVT_GROUPS'"" Where=""ParentGroupId=Exp(grp)"" Var=""children""/>
    <for_each Var=""c"" In=""children"">
      <if Exp=""recursive"">
        <DeleteSpkGrp grp=""c.GroupId"" recursive=""recursive""/>
      </if>
      <else>
        <set Var=""c.ParentGroupId"" Exp=""parent""/>
      </else>
    </for_each>
    <select Table=""'ELLELIX_SRVT_GROUPS_RECS'"" Where=""GroupId=Exp(grp)"" Var=""recs""/>
    <delete Var=""recs""/>
    <delete Var=""groups""/>
  </function>
  <!-- Zones screen (WPF): a new zone of the given group type under parent. -->
  <function Name=""CreateZone"" In=""name,parent,type"" Out=""grpId"">
    <insert Table=""'ELLELIX_SRVT_GROUPS'"" Var=""row"">
      <col pName=""name"" ParentGroupId=""parent"" Type=""type""/>
    </insert>
    <set Var=""grpId"" Exp=""row.GroupId""/>
  </function>

  <!-- Removes a zone with its subzones and records. -->
  <function Name=""RemoveZone"" In=""zone"">
    <DeleteSpkGrp grp=""zone"" recursive=""zone = zone""/>
  </function>

  <!-- Makes a zone a subzone of target. -->
  <function Name=""MoveZone"" In=""zone,target"">
    <select Table=""'ELLELIX_SRVT_GROUPS'"" Where=""GroupId=Exp(zone)"" Var=""groups""/>
    <for_each Var=""g"" In=""groups"">
      <set Var=""g.ParentGroupId"" Exp=""target""/>
    </for_each>
  </function>

  <!-- Puts a destination (id, type SPEAKER/COMMON_DST/MIKE/HTTP) into a zone; once per zone. -->
  <function Name=""AddDestinationToZone"" In=""id,type,zone"">
    <select Table=""'ELLELIX_SRVT_GROUPS_RECS'"" Where=""GroupId=Exp(zone) AND Id=Exp(id) AND Type=Exp(type)"" Var=""recs""/>
    <set Var=""found"" Exp=""0""/>
    <for_each Var=""r"" In=""recs"">
      <inc Var=""found""/>
    </for_each>
    <if Exp=""found = 0 AND type = 'SPEAKER'"">
      <insert Table=""'ELLELIX_SRVT_GROUPS_RECS'"" Var=""rec"">
        <col GroupId=""zone"" Id=""id"" Type=""type"" SpeakerId=""id""/>
      </insert>
    </if>
    <if Exp=""found = 0 AND type &lt;&gt; 'SPEAKER'"">
      <insert Table=""'ELLELIX_SRVT_GROUPS_RECS'"" Var=""rec"">
        <col GroupId=""zone"" Id=""id"" Type=""type""/>
      </insert>
    </if>
  </function>

  <!-- Takes a destination out of a zone. -->
  <function Name=""RemoveDestinationFromZone"" In=""id,type,zone"">
    <select Table=""'ELLELIX_SRVT_GROUPS_RECS'"" Where=""GroupId=Exp(zone) AND Id=Exp(id) AND Type=Exp(type)"" Var=""recs""/>
    <delete Var=""recs""/>
  </function>
  <!-- Zones screen: a new common (RTP) destination, put into zone unless zone is -1 (no zone selected). -->
  <function Name=""CreateCommonDestination"" In=""name,zone"">
    <insert Table=""'ELLELIX_SRVT_COMMON_DSTS'"" Var=""row"">
      <col pName=""name""/>
    </insert>
    <if Exp=""zone &lt;&gt; -1"">
      <AddDestinationToZone id=""row.CommonDstId"" type=""'COMMON_DST'"" zone=""zone""/>
    </if>
  </function>

  <!-- Zones screen: a new HTTP destination, put into zone unless zone is -1. -->
  <function Name=""CreateHttpDestination"" In=""name,zone"">
    <insert Table=""'ELLELIX_SRVT_HTTP_DESTS'"" Var=""row"">
      <col pName=""name""/>
    </insert>
    <if Exp=""zone &lt;&gt; -1"">
      <AddDestinationToZone id=""row.HttpDestId"" type=""'HTTP'"" zone=""zone""/>
    </if>
  </function>

  <!-- Removes a common destination from the database: its zone records, its state row and itself. -->
  <function Name=""DeleteCommonDestination"" In=""id"">
    <select Table=""'ELLELIX_SRVT_GROUPS_RECS'"" Where=""Type='COMMON_DST' AND Id=Exp(id)"" Var=""recs""/>
    <delete Var=""recs""/>
    <select Table=""'ELLELIX_SRVT_COMMON_DSTS_INFO'"" Where=""CommonDstId=Exp(id)"" Var=""info""/>
    <delete Var=""info""/>
    <select Table=""'ELLELIX_SRVT_COMMON_DSTS'"" Where=""CommonDstId=Exp(id)"" Var=""rows""/>
    <delete Var=""rows""/>
  </function>

  <!-- Removes an HTTP destination from the database with its zone records. -->
  <function Name=""DeleteHttpDestination"" In=""id"">
    <select Table=""'ELLELIX_SRVT_GROUPS_RECS'"" Where=""Type='HTTP' AND Id=Exp(id)"" Var=""recs""/>
    <delete Var=""recs""/>
    <select Table=""'ELLELIX_SRVT_HTTP_DESTS'"" Where=""HttpDestId=Exp(id)"" Var=""rows""/>
    <delete Var=""rows""/>
  </function>

  <!-- Removes a speaker destination from the database (as DeleteSpks does for one speaker). -->
  <function Name=""DeleteSpeakerDestination"" In=""id"">
    <select Table=""'ELLELIX_SRVT_GROUPS_RECS'"" Where=""SpeakerId=Exp(id) OR (Type='SPEAKER' AND Id=Exp(id))"" Var=""recs""/>
    <delete Var=""recs""/>
    <select Table=""'ELLELIX_SRVT_SPEAKERS'"" Where=""SpeakerId=Exp(id)"" Var=""rows""/>
    <delete Var=""rows""/>
  </function>

  <!-- Zone properties: mutes or unmutes a zone (its MUTE flag, read back by the zone properties). -->
  <function Name=""MuteZone"" In=""zone,muted"">
    <select Table=""'ELLELIX_SRVT_GROUPS'"" Where=""GroupId=Exp(zone)"" Var=""groups""/>
    <for_each Var=""g"" In=""groups"">
      <set Var=""g.Flags_MUTE"" Exp=""muted""/>
    </for_each>
  </function>

  <!-- Zone properties: the zone's absolute volume. -->
  <function Name=""SetZonesVolume"" In=""zone,volume"">
    <select Table=""'ELLELIX_SRVT_GROUPS'"" Where=""GroupId=Exp(zone)"" Var=""groups""/>
    <for_each Var=""g"" In=""groups"">
      <set Var=""g.Volume"" Exp=""volume""/>
    </for_each>
  </function>
  <!-- The message-bus application that serves the speakers (MSGBT_APP of type SPEAKER); -1 when there is none. -->
  <function Name=""GetSpeakersAppId"" Out=""retAppId"">
    <set Var=""retAppId"" Exp=""-1""/>
    <select Table=""'MSGBT_APP'"" Where=""Cfg_Type='SPEAKER'"" Var=""apps""/>
    <for_each Var=""a"" In=""apps"">
      <set Var=""retAppId"" Exp=""a.Head_Id""/>
    </for_each>
  </function>
  <!-- A speaker that is no longer an audio source (bridge) leaves the sessions it was a source of. -->
  <function Name=""RemoveBridgeSpeakerFromSessions"" In=""spk"">
    <select Table=""'ELLELIX_SEST_SESSIONS_SOURCES'"" Where=""Type='BRIDGE' AND Id=Exp(spk)"" Var=""srcs""/>
    <delete Var=""srcs""/>
  </function>
  <!-- SpeakersMain: a new message-broker channel of the speakers' application (Id and unique Name from the caller);
       InsertConnection_connId = its id, which On_InsertConn_End selects in the connection list. The callers leave the
       link layer open: the channel gets a TCP client link (Cfg_LLType TCPCLN with its MSGBT_LL_TCPCLN row), because the
       connection list shows each channel's client address and port; the address stays empty for the user to fill in,
       the port is the first broker channel port that NewMsgbtChan (NetSvcMsgbUtils) hands out. -->
  <function Name=""InsertConnection"" In=""id,name"" Out=""InsertConnection_connId"">
    <GetSpeakersAppId/>
    <insert Table=""'MSGBT_CHAN'"" Var=""chan"">
      <col Id=""id"" Name=""name"" AppId=""retAppId"" Cfg_LLType=""'TCPCLN'"" MsgBMngId=""-1""/>
    </insert>
    <insert Table=""'MSGBT_LL_TCPCLN'"" Var=""link"">
      <col Head_ChanId=""id"" Cfg_RemoteAddr=""''"" Cfg_RemotePort=""6992""/>
    </insert>
    <set Var=""chan.LLId"" Exp=""link.Head_Id""/>
    <set Var=""InsertConnection_connId"" Exp=""chan.Id""/>
  </function>

  <!-- Removes a channel (MSGBT_CHAN Id) with its link-layer rows and state. The speakers that use it as their
       channel are removed too (removeSpeakers) or keep no channel (MsgbChannId -1); SpeakersMain passes false. -->
  <function Name=""DeleteConnection"" In=""id,removeSpeakers"">
    <select Table=""'ELLELIX_SRVT_SPEAKERS'"" Where=""MsgbChannId=Exp(id)"" Var=""spks""/>
    <for_each Var=""s"" In=""spks"">
      <if Exp=""removeSpeakers"">
        <select Table=""'ELLELIX_SRVT_GROUPS_RECS'"" Where=""SpeakerId=Exp(s.SpeakerId)"" Var=""recs""/>
        <delete Var=""recs""/>
      </if>
      <else>
        <set Var=""s.MsgbChannId"" Exp=""-1""/>
      </else>
    </for_each>
    <if Exp=""removeSpeakers"">
      <delete Var=""spks""/>
    </if>
    <select Table=""'MSGBT_LL_TCPCLN'"" Where=""Head_ChanId=Exp(id)"" Var=""links""/>
    <delete Var=""links""/>
    <select Table=""'MSGBT_CHAN_INFO'"" Where=""Id=Exp(id)"" Var=""infos""/>
    <delete Var=""infos""/>
    <select Table=""'MSGBT_CHAN'"" Where=""Id=Exp(id)"" Var=""chans""/>
    <delete Var=""chans""/>
  </function>

  <!-- SipMicConnectionsMain: a new SIP microphone connection (Id and unique pName from the caller) with the two
       button keys (KeyId 0 and 1, unassigned) whose mode its properties view sets; InsertConnection_connId = its id
       (the name On_InsertConn_End reads). -->
  <function Name=""SipMicInsertConnection"" In=""id,name"" Out=""InsertConnection_connId"">
    <insert Table=""'ELLELIX_SRVT_SIP_MIC_CONS'"" Var=""con"">
      <col Id=""id"" pName=""name""/>
    </insert>
    <insert Table=""'ELLELIX_SRVT_KEYS'"" Var=""key"">
      <col DeviceType=""'SIP_MIKE'"" DeviceId=""id"" KeyId=""0"" Action=""'UNASSIGNED'""/>
    </insert>
    <insert Table=""'ELLELIX_SRVT_KEYS'"" Var=""key"">
      <col DeviceType=""'SIP_MIKE'"" DeviceId=""id"" KeyId=""1"" Action=""'UNASSIGNED'""/>
    </insert>
    <set Var=""InsertConnection_connId"" Exp=""con.Id""/>
  </function>

  <!-- Removes a SIP microphone connection; its button keys too (removeKeys; SipMicConnectionsMain passes true). -->
  <function Name=""SipMicDeleteConnection"" In=""id,removeKeys"">
    <if Exp=""removeKeys"">
      <select Table=""'ELLELIX_SRVT_KEYS'"" Where=""DeviceType='SIP_MIKE' AND DeviceId=Exp(id)"" Var=""keys""/>
      <delete Var=""keys""/>
    </if>
    <select Table=""'ELLELIX_SRVT_SIP_MIC_CONS'"" Where=""Id=Exp(id)"" Var=""cons""/>
    <delete Var=""cons""/>
  </function>

  <!-- The password of the SIP microphone server (a DbSecuredColumn), kept beside its port settings in the global row. -->
  <function Name=""ChangeSipMicPassword"" In=""pwd"">
    <select Table=""'ELLELIX_SRVT_GLOBAL'"" Var=""globals""/>
    <set Var=""found"" Exp=""0""/>
    <for_each Var=""g"" In=""globals"">
      <set Var=""g.SipMicPwd"" Exp=""pwd""/>
      <inc Var=""found""/>
    </for_each>
    <if Exp=""found = 0"">
      <insert Table=""'ELLELIX_SRVT_GLOBAL'"" Var=""g"">
        <col SipMicPwd=""pwd""/>
      </insert>
    </if>
  </function>
</Scripts>";
	}
}
