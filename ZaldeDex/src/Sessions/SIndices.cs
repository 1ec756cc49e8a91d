/*
 * Holds writable static integers for named session fields, each initialised to -1 and shared by
 * all code in the process.
 */
namespace ZaldeDex.Sessions
{
    public class SIndices
    {
        public static int SessionId = -1;
        public static int pName = -1;
        public static int Priority = -1;
        public static int Channel = -1;
        public static int MasterVolume = -1;
        public static int MasterBalance = -1;
        
        /// <summary>
        /// Each flag has its own slot rather than sharing one.
        /// </summary>
        public static int Flags_ACTIVE = -1;
        public static int Flags_MUTED = -1;

        public static int FreeRideId = -1;
        public static int MasterFadeTime = -1;
    }
}
