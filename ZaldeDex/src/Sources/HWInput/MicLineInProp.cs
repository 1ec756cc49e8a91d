namespace ZaldeDex.Sources.HWInput
{
    /// <summary>
    /// Properties of a hardware (microphone / line) input: its ELLELIX_SEST_HW_SOURCES record.
    /// </summary>
    public class MicLineInProp : SourcePropView
    {
        public MicLineInProp()
            : base(Constants.ELLELIX_SEST_HW_SOURCES.TableName, "HwSourceId", "pName", "Flags_PLAYBACK", "Flags_RECORD")
        {
        }
    }
}
