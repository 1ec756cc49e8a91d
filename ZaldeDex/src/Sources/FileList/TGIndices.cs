namespace ZaldeDex.Sources.FileList
{
    /// <summary>
    /// Column positions of a tag table (ELLELIX_SEST_GEN_TAGS_ALBUMS/_ARTISTS/_DIRS/_GENRES: one layout) row, static and shared; -1 until IndicesFiller fills
    /// them from the table.
    /// </summary>
    public class TGIndices
    {
        public static int pName = -1;
        public static int Count = -1;
        public static int Flags_GENERATE_VIEW = -1;
    }
}
