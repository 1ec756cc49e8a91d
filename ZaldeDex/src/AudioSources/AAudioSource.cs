using ZaldeDex.Constants;
using ZaldeDex.Entities;
using System;

namespace ZaldeDex.AudioSources
{
    /// <summary>
    /// vrstva nad source_x_Entity,
    /// obsahuje Id, Name, Type vzhledem k jednotnemu rozhrani pro obdychazeni 
    /// s nutnosti rozpoznat konkretni typ 
    /// </summary>
    public abstract class AAudioSource : IAudioSource
    {
        protected string m_name = string.Empty;

        /// <summary>
        /// Each subclass passes its own source type here, and Type cannot change after
        /// construction.
        /// </summary>
        protected AAudioSource(ELLELIX_SEST_SESSIONS_SOURCES.Type.ValueType type)
        {
            Type = type;
        }

        public decimal Id { get; protected set; }

        /// <summary>
        /// The base returns an empty string. Every concrete source overrides this to read the name
        /// from its entity.
        /// </summary>
        public virtual string Name { get { return string.Empty; } }

        public ELLELIX_SEST_SESSIONS_SOURCES.Type.ValueType Type { get; private set; }
    }
}
