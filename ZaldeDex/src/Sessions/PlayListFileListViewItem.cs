/*
 * List item wrapping one playlist-file DataRow and reading and writing its columns by position. It
 * displays the file name without its extension, while ToString and Content return the stored name
 * in full.
 */
using System.Data;
using System.Windows.Controls;
using System.IO;

using Wrapper;

namespace ZaldeDex.Sessions {
    public class PlayListFileListViewItem : ListViewItem {
        /// <summary>
        /// Column positions in the row. The getters cast directly, so a DBNull value throws.
        /// </summary>
        enum Indices {
            PlayListId = 0
            , FileId = 1
            , Priority = 2
            , pFileName = 3
        }

        private DataRow m_row;

        public DataRow Row {
            get { return m_row; }
            set { m_row = value; }
        }

        
        public decimal PlayListId {
            get { return (decimal) m_row[(int)Indices.PlayListId]; }
            set { m_row[(int)Indices.PlayListId] = value; }
        }

        public decimal FileId {
            get { return (decimal)m_row[(int)Indices.FileId]; }
            set { m_row[(int)Indices.FileId] = value; }
        }

        public decimal Priority {
            get { return (decimal)m_row[(int)Indices.Priority]; }
            set { m_row[(int)Indices.Priority] = value; }
        }

        public string GetRawName() {            
            return Path.GetFileNameWithoutExtension(pFileName);
        }

        public string pFileName {
            get { return (string)m_row[(int)Indices.pFileName]; }
            set { m_row[(int)Indices.pFileName] = value; }
        }

        public PlayListFileListViewItem(DataRow row) {
            Row = row;
            // For "intro.mp3" the item shows "intro".
            base.Content = Path.GetFileNameWithoutExtension(pFileName);
        }

        /// <summary>
        /// Hides ContentControl.Content: reads return pFileName and writes are discarded, while the
        /// displayed base content stays as set in the constructor.
        /// </summary>
        public new string Content {
            get { return ToString(); }
            set { }
        }

        public PlayListFileListViewItem ClonePlaylistFile() {
            // The copy wraps the same DataRow, so edits through either item change both.
            return new PlayListFileListViewItem(Row);
        }

        public override string ToString() {
            return pFileName;
        }
    }
}
