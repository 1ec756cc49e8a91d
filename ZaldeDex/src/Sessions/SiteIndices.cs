namespace ZaldeDex.Sessions
{
    /// <summary>
    /// Site table column positions; -1 until assigned, shared by all callers.
    /// </summary>
    public class SiteIndices
    {
        public static int Id = -1;
        public static int Name = -1;
    }
}
