using System.Data;
using ZaldeDex.Sessions.Pots;

namespace ZaldeDex.Sources.FileList
{
    /// <summary>
    /// A file of a generated view source in a session pot: a row of the generated-view files
    /// table, read at the GVFIndices positions. The view is its playlist (PlayListId = GenViewId),
    /// GenViewFileId its file id, and the files come in the view's order, so the priority is the
    /// file id. Playing is the pot's own mark.
    /// </summary>
    public class GeneratedFile : IPlaylistFile
    {
        public GeneratedFile(DataRow row)
        {
            Row = row;
        }

        public IPlaylistFile Clone()
        {
            GeneratedFile copy = new GeneratedFile(Row);
            copy.Playing = Playing;
            return copy;
        }

        public DataRow Row { get; set; }

        public decimal PlayListId
        {
            get { return Row.GetDecimal(GVFIndices.GenViewId); }
            set { Row[GVFIndices.GenViewId] = value; }
        }

        public decimal FileId
        {
            get { return Row.GetDecimal(GVFIndices.GenViewFileId); }
            set { Row[GVFIndices.GenViewFileId] = value; }
        }

        public decimal Priority
        {
            get { return FileId; }
            set { FileId = value; }
        }

        public string Filename
        {
            get { return Row.GetString(GVFIndices.pDescription); }
        }

        public bool Playing { get; set; }
    }
}
