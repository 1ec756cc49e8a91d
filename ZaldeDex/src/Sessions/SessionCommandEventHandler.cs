namespace ZaldeDex.Sessions
{
    // pokud se typ udalosti predava pres objekt najednou, mel by se jmenovat
    // tridne, predevsim ale std konvence .net-u 
    /// <summary>
    /// delegat signalizuje zmenu stavu
    /// </summary>
    /// <param name="arg">parametr informujici pavo o zmene ci dokonceni</param>
    /// <returns>ve siti nemusi musi nikdo reagovat, proto navratova hodnota neni nutna</returns>
    public delegate void SessionCommandEventHandler(SessionCommandEventArg arg);
}
