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
        Adding,
        /// <summary>Configured and also among the discovered devices.</summary>
        Added,
        /// <summary>Configured, not (yet) discovered.</summary>
        Configured
    }
}
