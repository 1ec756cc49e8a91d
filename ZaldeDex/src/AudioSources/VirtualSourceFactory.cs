/*
 * Factory for VIRTUAL_INPUT, and each call wraps the row in a new VirtualSource.
 */
using System.Data;

namespace ZaldeDex.AudioSources
{
    public class VirtualSourceFactory : IAudioSourceFactory
    {
        public IAudioSource CreateSource(DataRow row)
        {
            return new VirtualSource(row);
        }
    }
}
