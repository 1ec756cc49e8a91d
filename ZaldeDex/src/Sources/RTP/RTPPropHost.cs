namespace ZaldeDex.Sources.RTP
{
    /// <summary>
    /// Properties of a common (RTP stream) source: its ELLELIX_SRVT_COMMON_SRCS record.
    /// </summary>
    public class RTPPropHost : SourcePropView
    {
        public RTPPropHost()
            : base(Constants.ELLELIX_SRVT_COMMON_SRCS.TableName, "CommonSrcId", "pName", "pMulticastAddress", "Flags_MULTICAST")
        {
        }
    }
}
