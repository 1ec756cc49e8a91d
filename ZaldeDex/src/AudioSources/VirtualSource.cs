/*
 * Wraps a row as a VIRTUAL_INPUT source through ELLELIX_SRVT_VIRTUAL_INPUTS_Entity. The entity is
 * built first because Id is read from its VirtualInputId, and Name passes through to the entity's
 * Name.
 */
using System.Data;
using ZaldeDex.Constants;
using ZaldeDex.Entities;

namespace ZaldeDex.AudioSources
{
    public class VirtualSource : AAudioSource
    {
        public VirtualSource(DataRow row)
                : base(ELLELIX_SEST_SESSIONS_SOURCES.Type.ValueType.VIRTUAL_INPUT)
        {
            this.Source = new ELLELIX_SRVT_VIRTUAL_INPUTS_Entity(row);
            this.Id = Source.VirtualInputId;
        }

        public ELLELIX_SRVT_VIRTUAL_INPUTS_Entity Source { get; private set; }

        public override string Name { get { return Source.Name; } }
    }
}
