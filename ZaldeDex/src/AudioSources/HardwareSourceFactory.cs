/*
 * Factory for the HW type, and each call wraps the row in a new HardwareSource.
 */
using System.Data;

namespace ZaldeDex.AudioSources
{
    public class HardwareSourceFactory : IAudioSourceFactory
    {
        public IAudioSource CreateSource(DataRow row)
        {
            return new HardwareSource(row);
        }
    }
}
