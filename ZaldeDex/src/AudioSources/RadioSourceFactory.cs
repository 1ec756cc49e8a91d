/*
 * Factory for the RADIO type, and each call wraps the row in a new RadioSource.
 */
using System.Data;

namespace ZaldeDex.AudioSources
{
    public class RadioSourceFactory : IAudioSourceFactory
    {
        public IAudioSource CreateSource(DataRow row)
        {
            return new RadioSource(row);
        }
    }
}
