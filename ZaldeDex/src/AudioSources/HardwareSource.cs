using System.Data;
using ZaldeDex.Constants;
using ZaldeDex.Entities;

namespace ZaldeDex.AudioSources
{
    /// <summary>
    /// HW source. The row becomes an ELLELIX_SEST_HW_SOURCES_Entity, and Name comes from it.
    /// </summary>
    public class HardwareSource : AAudioSource
    {
        public HardwareSource(DataRow row)
                : base(ELLELIX_SEST_SESSIONS_SOURCES.Type.ValueType.HW)
        {
            this.Source = new ELLELIX_SEST_HW_SOURCES_Entity(row);
            this.Id = Source.HwSourceId;
        }

        public ELLELIX_SEST_HW_SOURCES_Entity Source { get; private set; }

        public override string Name { get { return Source.Name; } }
    }
}
