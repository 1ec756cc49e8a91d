/*
 * Holds three writable static integers for named fields, each initialised to -1.
 */
namespace ZaldeDex.Sessions
{
    public class SSVIndices
    {
        public static int SourceId = -1;
        public static int Level = -1;
        public static int ActFilePos = -1;
    }
}
