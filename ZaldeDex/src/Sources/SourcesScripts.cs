using Wrapper;

namespace ZaldeDex.Sources
{
    /// <summary>
    /// Database scripts of the sources screen (SourcesList, run through DbXmlExecutor): a new
    /// source of each kind (the Out variable is the id the list selects afterwards) and the
    /// deletion of selected sources (an array of ids per kind). Deleting a source also takes it
    /// out of the sessions that play it (ELLELIX_SEST_SESSIONS_SOURCES rows of its type and id, with
    /// their state rows: DeleteSessionSourceRows of 006 Sessions.xml). The playlist's scripts
    /// (InsertPlayList, DeletePlaylistsArray) and DeleteSourceRows, which the deletes here call, are
    /// in 006 Sources.xml (XmlFunctionsManager.Initialize), where a caller of 006 alone finds them.
    /// A bridge is a speaker used as a source: it is not deleted, only its AUDIO_SOURCE flag is
    /// cleared.
    /// </summary>
    public static class SourcesScripts
    {
        private static bool s_Registered;

        /// <summary>Registers the scripts once (at the control panel's start).</summary>
        public static void Register()
        {
            if (s_Registered)
            {
                return;
            }
            s_Registered = true;
            DbXmlExecutor.AddResource("ZaldeDexSources.xml", Scripts);
        }

        private const string Scripts = @"<Scripts>
  <function Name=""InsertGenView"" In=""name"" Out=""InsertGenView_RetID"">
    <insert Table=""'ELLELIX_SEST_GEN_VIEWS'"" Var=""row""><col pName=""name"" GenTag_Type=""'MANUAL'""/></insert>
    <set Var=""InsertGenView_RetID"" Exp=""row.GenViewId""/>
  </function>
  <function Name=""InsertNetSpkPort"" In=""name"" Out=""InsertNetSpkPortRet_Id"">
    <insert Table=""'ELLELIX_SRVT_PORTS'"" Var=""row""><col pName=""name""/></insert>
    <set Var=""InsertNetSpkPortRet_Id"" Exp=""row.PortId""/>
  </function>
  <function Name=""InsertNetSpkRadio"" In=""name"" Out=""InsertRadioRet_Id"">
    <insert Table=""'MEDIA_NET_SOURCE'"" Var=""row""><col Key_Name=""name""/></insert>
    <set Var=""InsertRadioRet_Id"" Exp=""row.Id""/>
  </function>
  <function Name=""InsertVirtual"" In=""name"" Out=""InsertVirtualRet_Id"">
    <insert Table=""'ELLELIX_SRVT_VIRTUAL_INPUTS'"" Var=""row""><col pName=""name""/></insert>
    <set Var=""InsertVirtualRet_Id"" Exp=""row.VirtualInputId""/>
  </function>
  <function Name=""InsertCommon"" In=""name"" Out=""InsertCommonRet_Id"">
    <insert Table=""'ELLELIX_SRVT_COMMON_SRCS'"" Var=""row""><col pName=""name""/></insert>
    <set Var=""InsertCommonRet_Id"" Exp=""row.CommonSrcId""/>
  </function>

  <function Name=""DeleteGenViewArray"" In=""ids"">
    <for_each Var=""i"" In=""ids"">
      <DeleteSourceRows table=""'ELLELIX_SEST_GEN_VIEWS'"" idCol=""'GenViewId'"" id=""i"" type=""'GEN_VIEW'""/>
    </for_each>
  </function>
  <function Name=""DeleteNetSpkPortsArray"" In=""ids"">
    <for_each Var=""i"" In=""ids"">
      <DeleteSourceRows table=""'ELLELIX_SRVT_PORTS'"" idCol=""'PortId'"" id=""i"" type=""'PORT'""/>
    </for_each>
  </function>
  <function Name=""DeleteNetSpkRadiosArray"" In=""ids"">
    <for_each Var=""i"" In=""ids"">
      <DeleteSourceRows table=""'MEDIA_NET_SOURCE'"" idCol=""'Id'"" id=""i"" type=""'RADIO'""/>
    </for_each>
  </function>
  <function Name=""DeleteVirtualInputArray"" In=""ids"">
    <for_each Var=""i"" In=""ids"">
      <DeleteSourceRows table=""'ELLELIX_SRVT_VIRTUAL_INPUTS'"" idCol=""'VirtualInputId'"" id=""i"" type=""'VIRTUAL_INPUT'""/>
    </for_each>
  </function>
  <function Name=""DeleteCommonArray"" In=""ids"">
    <for_each Var=""i"" In=""ids"">
      <DeleteSourceRows table=""'ELLELIX_SRVT_COMMON_SRCS'"" idCol=""'CommonSrcId'"" id=""i"" type=""'COMMON_SRC'""/>
    </for_each>
  </function>
  <function Name=""DeleteNetMikeArray"" In=""ids"">
    <for_each Var=""i"" In=""ids"">
      <select Table=""'ELLELIX_SRVT_MIKES_INFO'"" Where=""MikeId=Exp(i)"" Var=""info""/>
      <delete Var=""info""/>
      <DeleteSourceRows table=""'ELLELIX_SRVT_MIKES'"" idCol=""'MikeId'"" id=""i"" type=""'MIKE'""/>
    </for_each>
  </function>
  <function Name=""DeleteNetStreamerArray"" In=""ids"">
    <for_each Var=""i"" In=""ids"">
      <DeleteSourceRows table=""'ELLELIX_SRVT_MIKES'"" idCol=""'MikeId'"" id=""i"" type=""'MIKE'""/>
    </for_each>
  </function>
  <function Name=""UnsetBridgeArray"" In=""ids"">
    <for_each Var=""i"" In=""ids"">
      <select Table=""'ELLELIX_SEST_SESSIONS_SOURCES'"" Where=""Type='BRIDGE' AND Id=Exp(i)"" Var=""srcs""/>
      <DeleteSessionSourceRows srcs=""srcs""/>
      <select Table=""'ELLELIX_SRVT_SPEAKERS'"" Where=""SpeakerId=Exp(i)"" Var=""spks""/>
      <for_each Var=""s"" In=""spks"">
        <set Var=""s.Flags_AUDIO_SOURCE"" Exp=""false""/>
      </for_each>
    </for_each>
  </function>
</Scripts>";
    }
}
