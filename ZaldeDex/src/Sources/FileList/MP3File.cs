using System.Data;
using ZaldeDex.Sessions.Pots;

namespace ZaldeDex.Sources.FileList
{
    /// <summary>
    /// A file of a playlist source in a session pot: a row of ELLELIX_SEST_PLAY_LISTS_FILES,
    /// read by column name. Playing is the pot's own mark, not stored in the row.
    /// </summary>
    public class MP3File : IPlaylistFile
    {
        public MP3File(DataRow row)
        {
            Row = row;
        }

        public IPlaylistFile Clone()
        {
            MP3File copy = new MP3File(Row);
            copy.Playing = Playing;
            return copy;
        }

        public DataRow Row { get; set; }

        public decimal PlayListId
        {
            get { return Row.GetDecimal("PlayListId"); }
            set { Row["PlayListId"] = value; }
        }

        public decimal FileId
        {
            get { return Row.GetDecimal("FileId"); }
            set { Row["FileId"] = value; }
        }

        public decimal Priority
        {
            get { return Row.GetDecimal("Priority"); }
            set { Row["Priority"] = value; }
        }

        public string Filename
        {
            get { return Row.GetString("pFileName"); }
        }

        public bool Playing { get; set; }
    }
}
