using ZaldeDex.Constants;

namespace ZaldeDex.AudioSources
{
    /// <summary>
    /// vrstva nad source_x_Entity,
    /// obsahuje Id, Name, Type vzhledem k jednotnemu rozhrani pro obdychazeni 
    /// s nutnosti rozpoznat konkretni typ 
    /// </summary>
    public interface IAudioSource
    {
        /// <summary>
        /// Id, Name and Type let callers list sources of any kind without casting to the concrete
        /// class.
        /// </summary>
        decimal Id { get; }

        string Name { get; }

        ELLELIX_SEST_SESSIONS_SOURCES.Type.ValueType Type { get; }
    }
}
