namespace ZaldeDex.Sources.FileList
{
    /// <summary>
    /// Column positions of a generated view (ELLELIX_SEST_GEN_VIEWS) row, static and shared; -1 until IndicesFiller fills
    /// them from the table.
    /// </summary>
    public class GVIndices
    {
        public static int GenViewId = -1;
        public static int pName = -1;
        public static int GenTag_Type = -1;
    }
}
