/*
 * Holds eight writable static integers for named session-source fields, each initialised to -1; as
 * plain statics, each value is shared process-wide.
 */
namespace ZaldeDex.Sessions
{
    public class SSIIndices
    {
        public static int SessionId = -1;
        public static int SourceId = -1;
        public static int PlayState = -1;
        public static int ActFileId = -1;
        public static int pActFile = -1;
        public static int ActDuration = -1;
        public static int State = -1;
        public static int pStateInfo = -1;
    }
}
