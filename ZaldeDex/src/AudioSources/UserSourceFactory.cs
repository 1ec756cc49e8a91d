/*
 * Factory for the USER type, and each call wraps the row in a new UserSource.
 */
using System.Data;

namespace ZaldeDex.AudioSources
{
    public class UserSourceFactory : IAudioSourceFactory
    {
        public IAudioSource CreateSource(DataRow row)
        {
            return new UserSource(row);
        }
    }
}
