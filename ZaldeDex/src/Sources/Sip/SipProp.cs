namespace ZaldeDex.Sources.Sip
{
    /// <summary>
    /// Properties of a SIP port source: its ELLELIX_SRVT_PORTS record.
    /// </summary>
    public class SipProp : SourcePropView
    {
        public SipProp()
            : base(Constants.ELLELIX_SRVT_PORTS.TableName, "PortId", "pName")
        {
        }
    }
}
