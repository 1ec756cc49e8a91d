/*
 * Wraps a row as a GEN_VIEW audio source through ELLELIX_SEST_GEN_VIEWS_Entity. Source is set
 * first because Id is then read from its GenViewId, and Name passes through to the entity.
 */
using ZaldeDex.Constants;
using ZaldeDex.Entities;
using System.Data;

namespace ZaldeDex.AudioSources
{
    public class GeneratedViewSource : AAudioSource
    {
        public GeneratedViewSource(DataRow row)
                : base(ELLELIX_SEST_SESSIONS_SOURCES.Type.ValueType.GEN_VIEW)
        {
            this.Source = new ELLELIX_SEST_GEN_VIEWS_Entity(row);
            this.Id = Source.GenViewId;
        }

        public ELLELIX_SEST_GEN_VIEWS_Entity Source { get; private set; }

        public override string Name { get { return Source.Name; } }
    }
}
