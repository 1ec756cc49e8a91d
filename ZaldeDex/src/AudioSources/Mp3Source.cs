/*
 * Wraps a row as a PLAY_LIST source through ELLELIX_SEST_PLAY_LISTS_Entity. The entity is built
 * before Id is set because Id comes from its PlaylistId, and Name reads the entity's Name.
 */
using System.Data;
using ZaldeDex.Constants;
using ZaldeDex.Entities;

namespace ZaldeDex.AudioSources
{
    public class Mp3Source : AAudioSource
    {
        public Mp3Source(DataRow row)
                : base(ELLELIX_SEST_SESSIONS_SOURCES.Type.ValueType.PLAY_LIST)
        {
            this.Source = new ELLELIX_SEST_PLAY_LISTS_Entity(row);
            this.Id = Source.PlaylistId;
        }

        public ELLELIX_SEST_PLAY_LISTS_Entity Source { get; private set; }

        public override string Name { get { return Source.Name; } }
    }
}
