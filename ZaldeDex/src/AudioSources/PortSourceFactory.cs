/*
 * Factory for the PORT type, and each call wraps the row in a new PortSource.
 */
using System.Data;

namespace ZaldeDex.AudioSources
{
    public class PortSourceFactory : IAudioSourceFactory
    {
        public IAudioSource CreateSource(DataRow row)
        {
            return new PortSource(row);
        }
    }
}
