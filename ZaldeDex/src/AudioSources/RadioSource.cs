/*
 * Wraps a NET_MEDIA_RADIO_Entity built from the row as a RADIO source. Unlike the other sources,
 * Id comes from the entity's plain Id and Name comes from its Key_Name.
 */
using System.Data;
using ZaldeDex.Constants;
using ZaldeDex.Entities;

namespace ZaldeDex.AudioSources
{
    public class RadioSource : AAudioSource
    {
        public RadioSource(DataRow row)
                : base(ELLELIX_SEST_SESSIONS_SOURCES.Type.ValueType.RADIO)
        {
            this.Source = new NET_MEDIA_RADIO_Entity(row);
            this.Id = Source.Id;
        }

        public NET_MEDIA_RADIO_Entity Source { get; private set; }

        public override string Name { get { return Source.Key_Name; } }
    }
}
