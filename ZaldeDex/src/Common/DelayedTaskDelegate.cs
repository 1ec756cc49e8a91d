namespace ZaldeDex.Common
{
    /// <summary>
    /// metoda ktera bude zpozdene provolata v Apicall vlaknu
    /// </summary>
    public delegate void DelayedTaskDelegate(params object[] parameters);

    /// <summary>
    /// metoda ktera bude zpozdene provolata v Apicall vlaknu
    /// </summary>
    public delegate void DelayedTaskDelegateNoPars();
}
