namespace ZaldeDex.Sources.FileList
{
    public enum GenDirState
    {
        /// <summary>
        /// Values are explicit and grouped: generate states 0 to 2, include states 3 to 5, delete
        /// states 6 and 7; the states of a folder's processing (the State column of
        /// ELLELIX_SEST_GEN_DIRS, parsed by name in GenDirCtrl) 8 to 15.
        /// </summary>
        GENERATED = 0,
        GENERATING = 1,
        WAIT_GENERATE = 2,
        INCLUDED = 3,
        INCLUDING = 4,
        WAIT_INCLUDE = 5,
        DELETING = 6,
        WAIT_DELETE = 7,
        NONE = 8,
        QUEUED = 9,
        PROCESSING = 10,
        DONE = 11,
        ERROR = 12,
        ABORTED = 13,
        PURGING = 14,
        PURGED = 15,
    }

    public enum GenTag
    {
        /// <summary>
        /// NONE is -1, so the default value 0 is ALL.
        /// </summary>
        NONE = -1,
        ALL = 0,
        MANUAL = 1,
        FILE = 2,
        YEAR = 3,
        COMMENT = 4,
        TITLE = 5,
        TRACK = 6,
        DIR = 7,
        ARTIST = 8,
        ALBUM = 9,
        GENRE = 10
    }
}
