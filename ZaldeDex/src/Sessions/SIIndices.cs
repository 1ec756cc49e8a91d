/*
 * Holds four writable static integers for named fields, each initialised to -1.
 */
namespace ZaldeDex.Sessions
{
    public class SIIndices
    {
        public static int SessionId = -1;
        public static int PanelState = -1;
        public static int State = -1;
        public static int pStateInfo = -1;
    }
}
