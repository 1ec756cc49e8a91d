namespace ZaldeDex.Constants
{
    public enum ELLELIX_SRV_PROXY_STATE
    {
        /// <summary>
        /// DUPLICATE_NAME is 0, so default(ELLELIX_SRV_PROXY_STATE) reads as a duplicate name, not as
        /// IDLE.
        /// </summary>
        DUPLICATE_NAME = 0, IDLE = 1, LOGGED = 2, NOT_IN_DB = 3,
    }
}
