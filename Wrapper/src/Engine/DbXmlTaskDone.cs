namespace Wrapper
{
    /// <summary>Called when a script started by DbXmlExecutor.Execute has finished.</summary>
    public delegate void DbXmlTaskDone(DbXmlTask task);
}
