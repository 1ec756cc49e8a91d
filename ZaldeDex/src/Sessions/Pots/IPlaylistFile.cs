/*
 * One playlist file: its row, playlist and file ids, priority, file name and playing flag, with
 * Clone producing another IPlaylistFile.
 */
using System.Data;

namespace ZaldeDex.Sessions.Pots
{
    public interface IPlaylistFile
    {
        IPlaylistFile Clone();

        DataRow Row { get; set; }

        decimal PlayListId { get; set; }

        decimal FileId { get; set; }

        decimal Priority { get; set; }

        string Filename { get; }

        bool Playing { get; set; }
    }
}
