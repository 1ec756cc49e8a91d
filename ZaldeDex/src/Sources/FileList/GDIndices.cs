using ZaldeDex.NSPObjects;

namespace ZaldeDex.Sources.FileList
{
    /// <summary>
    /// Column positions of a generated-playlist folder (ELLELIX_SEST_GEN_DIRS) row, static and shared; -1 until IndicesFiller fills
    /// them from the table.
    /// </summary>
    public class GDIndices
    {
        [IndicesId]
        public static int GenDirId = -1;
        public static int pName = -1;
        public static int pDirectory = -1;
        public static int pExtensions = -1;
        public static int State = -1;
        public static int Flags_SUBDIRS = -1;
        public static int Flags_GENRE = -1;
        public static int Flags_ARTIST = -1;
        public static int Flags_DIR = -1;
        public static int Flags_ALBUM = -1;
        public static int Flags_DELETE = -1;
    }
}
