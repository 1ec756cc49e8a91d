/*
 * Holds two writable static integers for named fields, each initialised to -1.
 */
namespace ZaldeDex.Sessions
{
    public class SVIndices
    {
        public static int SessionId = -1;
        public static int MasterLevel = -1;
    }
}
