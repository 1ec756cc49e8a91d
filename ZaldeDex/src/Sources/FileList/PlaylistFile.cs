/*
 * Adapts a playlist-file data row to IListFile. PlaylistFile reads and writes row fields at fixed
 * column positions. PlaylistFileLVI is a WinForms list item that forwards to a PlaylistFile and
 * shows the file name without its extension. Both clone by wrapping the same DataRow again, so
 * clones share and edit one row.
 */
using System.Data;
using ZaldeDex.Constants;

namespace ZaldeDex.Sources.FileList
{
    public class PlaylistFile : IListFile
    {
        /// <summary>
        /// These are positions, not names: the row must hold PlayListId, FileId, Priority and
        /// pFileName as columns 0 to 3, in this order.
        /// </summary>
        private enum Indices
        {
            PlayListId,
            FileId,
            Priority,
            pFileName
        }

        public DataRow Row { get; set; }
        public decimal ListId
        {
            get { return (decimal)Row[(int)Indices.PlayListId]; }
            set { Row[(int)Indices.PlayListId] = value; }
        }
        public decimal FileId
        {
            get { return (decimal)Row[(int)Indices.FileId]; }
            set { Row[(int)Indices.FileId] = value; }
        }
        public decimal Priority
        {
            get { return (decimal)Row[(int)Indices.Priority]; }
            set { Row[(int)Indices.Priority] = value; }
        }

        public string GetRawName()
        {
            return ZaldeDex.Common.Utils.GetFileNameWithoutExtension(Description);
        }

        public string Description
        {
            get { return (string)Row[(int)Indices.pFileName]; }
            set { Row[(int)Indices.pFileName] = value; }
        }

        public PlaylistFile(System.Data.DataRow row)
        {
            Row = row;
        }

        public string Text
        {
            get { return this.ToString(); }
            set { }
        }

        public IListFile CloneListFile()
        {
            return new PlaylistFile(Row);
        }
    }

    public class PlaylistFileLVI : System.Windows.Forms.ListViewItem, IListFile
    {
        IListFile ilf;

        public System.Data.DataRow Row
        {
            get { return ilf.Row; }
            set { ilf.Row = value; }
        }
        public decimal ListId
        {
            get { return ilf.ListId; }
            set { ilf.ListId = value; }
        }
        /// <summary>
        /// Writes to FileId and Priority through the list item are ignored, although PlaylistFile
        /// itself stores them; set them on the row or on a PlaylistFile instead.
        /// </summary>
        public decimal FileId
        {
            get { return ilf.FileId; }
            set { }
        }

        public decimal Priority
        {
            get { return ilf.Priority; }
            set { }
        }

        public string GetRawName()
        {
            return ilf.GetRawName();
        }

        public string Description
        {
            get { return ilf.Description; }
            set { ilf.Description = value; }
        }

        private PlaylistFileLVI(PlaylistFile plf)
        {
            ilf = plf;
            string displayName = ZaldeDex.Common.Utils.GetFileNameWithoutExtension(Description);
            // The list shows the name without its extension, while ToString and the IListFile Text
            // give the full Description.
            base.Text = displayName;
        }

        public PlaylistFileLVI(System.Data.DataRow row)
            : this(new PlaylistFile(row))
        { }


        /// <summary>
        /// Hides ListViewItem.Text. Code using the base type reads the shortened display name, code
        /// using this type or IListFile reads Description, and writes here are ignored.
        /// </summary>
        public string Text
        {
            get { return this.ToString(); }
            set { }
        }


        public IListFile CloneListFile()
        {
            return new PlaylistFileLVI(ilf as PlaylistFile);
        }

        public override string ToString()
        {
            return Description;
        }
    }

}
