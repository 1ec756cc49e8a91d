/*
 * Factory registered for GEN_VIEW, and each call wraps the given row in a new GeneratedViewSource.
 */
using System.Data;

namespace ZaldeDex.AudioSources
{
    public class GeneratedViewSourceFactory : IAudioSourceFactory
    {
        public IAudioSource CreateSource(DataRow row)
        {
            return new GeneratedViewSource(row);
        }
    }
}
