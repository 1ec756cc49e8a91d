namespace ZaldeDex
{
    /// <summary>
    /// Constants of the control panel's playlists: the extensions (without the dot) of the files
    /// a playlist or generated playlist folder takes. The player decodes MP3 (MP3 playlists).
    /// </summary>
    public static class AdminConsts
    {
        public static readonly string[] supportedExtensions = new string[] { "mp3" };
    }
}
