namespace ZaldeDex.Sources.NetMike
{
    /// <summary>
    /// Properties of a network microphone source: its ELLELIX_SRVT_MIKES record.
    /// </summary>
    public class NetMikePropertiesWPFHostControl : SourcePropView
    {
        public NetMikePropertiesWPFHostControl()
            : base(Constants.ELLELIX_SRVT_MIKES.TableName, Constants.ELLELIX_SRVT_MIKES.MikeId.ColumnName, "pName")
        {
        }
    }
}
