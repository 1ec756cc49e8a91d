// Stand-in for the native PBX link library (device scanner): the library looks for devices on the
// network while at least one window asks for it. The discovery answers come from devices speaking the
// PBX protocol, which the stand-in does not have, so it keeps who asks and finds nothing.
using System.Collections.Generic;

namespace Wrapper.Scanner
{
    public static class ScannerExternal
    {
        private static readonly HashSet<object> s_Enumerator = new HashSet<object>();
        private static readonly HashSet<object> s_Bonjour = new HashSet<object>();

        public static void EnableEnumerator(object owner)
        {
            s_Enumerator.Add(owner);
        }

        public static void DisableEnumerator(object owner)
        {
            s_Enumerator.Remove(owner);
        }

        public static void EnableBonjourEnumerator(object owner)
        {
            s_Bonjour.Add(owner);
        }

        public static void DisableBonjourEnumerator(object owner)
        {
            s_Bonjour.Remove(owner);
        }
    }
}
