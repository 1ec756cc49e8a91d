using System.Data;
using ZaldeDex.Constants;
using ZaldeDex.Entities;

namespace ZaldeDex.AudioSources
{
    /// <summary>
    /// PORT source. The row becomes an ELLELIX_SRVT_PORTS_Entity, and Name comes from it.
    /// </summary>
    public class PortSource : AAudioSource
    {
        public PortSource(DataRow row)
                : base(ELLELIX_SEST_SESSIONS_SOURCES.Type.ValueType.PORT)
        {
            this.Source = new ELLELIX_SRVT_PORTS_Entity(row);
            this.Id = Source.PortId;
        }

        public ELLELIX_SRVT_PORTS_Entity Source { get; private set; }

        public override string Name { get { return Source.Name; } }
    }
}
