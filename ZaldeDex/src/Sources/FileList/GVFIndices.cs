using ZaldeDex.NSPObjects;

namespace ZaldeDex.Sources.FileList
{
    /// <summary>
    /// Column positions of a generated-view file row, static and shared; -1 until IndicesFiller fills
    /// them from the table.
    /// </summary>
    public class GVFIndices
    {
        [IndicesId]
        public static int GenViewFileId = -1;
        public static int GenViewId = -1;
        public static int pDescription = -1;
        public static int Duration = -1;
    }
}
