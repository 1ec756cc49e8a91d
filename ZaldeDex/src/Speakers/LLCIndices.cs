/*
 * Shared static column positions for LLC head and config fields; with no initializers they start
 * at zero, unlike the -1 defaults in SIndices.
 */
using System.Windows.Forms;
using Wrapper;
using ZaldeDex.Common;
using ZaldeDex.HardSim.Simulators;

namespace ZaldeDex.Speakers
{
    public class LLCIndices
    {
        public static int Head_Id;
        public static int Head_ChanId;
        public static int Cfg_BindAddr;
        public static int Cfg_RemoteAddr;
        public static int Cfg_RemotePort;
        public static int Cfg_ReconnectTout;
    }
}
