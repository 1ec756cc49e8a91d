/*
 * Holds column positions for session-source rows, which SessionSource and SessionSrcsDCMDictionary
 * use to index row data; all start at -1.
 */
using System;
using ZaldeDex.NSPObjects;

namespace ZaldeDex.Sessions
{
    public class SSIndices
    {
        public static int SessionId = -1;
        public static int Type = -1;
        public static int Id = -1;
        public static int Volume = -1;
        public static int Balance = -1;
        
        /// <summary>
        /// Only this slot carries IndicesId, matching the attribute on SessionSource.SourceId.
        /// </summary>
        [IndicesId]
        public static int SourceId = -1;

        public static int Flags_MUTED = -1;
        public static int Flags_REPEAT = -1;
        public static int Flags_AUTO_PAUSE = -1;
        public static int Flags_SHUFFLE = -1;
        public static int Flags_ACTIVE = -1;
    }
}
