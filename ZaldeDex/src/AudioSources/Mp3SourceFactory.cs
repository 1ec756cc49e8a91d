/*
 * Factory for the PLAY_LIST type, and each call wraps the row in a new Mp3Source.
 */
using System.Data;

namespace ZaldeDex.AudioSources
{
    public class Mp3SourceFactory : IAudioSourceFactory
    {
        public IAudioSource CreateSource(DataRow row)
        {
            return new Mp3Source(row);
        }
    }
}
