/*
 * Holds writable static integers for named fields, shared process-wide, each initialised to -1.
 */
using System;

namespace ZaldeDex.Sessions
{
    public class SDIndices
    {
        public static int SessionId = -1;
        public static int DestId = -1;
        public static int Type = -1;
        public static int Id = -1;
        public static int Flags_ACTIVE = -1;
    }
}
