/*
 * Holds layout sizes shared by session views, with defaults set once in the static constructor.
 */
using System.Windows.Threading;

using ZaldeDex.Adapters;

namespace ZaldeDex.Sessions
{
    public static class SessionsHelper
    {
        static SessionsHelper()
        {
            PotHeight = 268; //px
            ShadeSize = 74; //px
            StandardSize = 112;
            // Derived sizes are computed only here: 2 × 112 = 224, then 2 × 224 = 448. Setting
            // StandardSize later does not update them.
            ExtendedSize = 2 * StandardSize;
            MasterExtendedSize = 2 * ExtendedSize;

            SessionPropHeight = -1;
            SessionPropShadedHeight = 40;
        }

        public static int PotHeight { get; set; }
        public static int ShadeSize { get; set; }

        public static int StandardSize { get; set; }
        public static int ExtendedSize { get; set; }
        public static int MasterExtendedSize { get; set; }

        public static int SessionPropHeight { get; set; }
        public static int SessionPropShadedHeight { get; set; }
    }
}
