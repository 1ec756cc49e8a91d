namespace ZaldeDex.Sources.Radio
{
    /// <summary>
    /// Properties of an internet radio source: its MEDIA_NET_SOURCE record (RadioId = its Id).
    /// </summary>
    public class RadioPropWpfHost : SourcePropView
    {
        public RadioPropWpfHost()
            : base(Constants.MEDIA_NET_SOURCE.TableName, "RadioId", "Key_Name")
        {
        }
    }
}
