namespace ZaldeDex.Sources.SIPMike
{
    /// <summary>
    /// Properties of a SIP microphone source: its ELLELIX_SRVT_MIKES record.
    /// </summary>
    public class SIPMikePropertiesWPFHostControl : SourcePropView
    {
        public SIPMikePropertiesWPFHostControl()
            : base(Constants.ELLELIX_SRVT_MIKES.TableName, Constants.ELLELIX_SRVT_MIKES.MikeId.ColumnName, "pName")
        {
        }
    }
}
