namespace ZaldeDex.Sites
{
    public enum DeviceDataState
    {
        /// <summary>
        /// NotAuthorized is 0, so a fresh value reads as not authorized rather than as Ok.
        /// </summary>
        NotAuthorized,
        NotDiscovered,
        Ok,
        Adding
    }
}
