using System;

namespace CommonAppAPI.WinForms
{
    /// <summary>
    /// Components the main form shows besides the application page (tabs Database, Trace, Statistic).
    /// </summary>
    [Flags]
    public enum AppComponent
    {
        Database = 1,
        Trace = 2,
        Statistics = 4,
        All = Database | Trace | Statistics
    }

    /// <summary>
    /// The component whose page is selected in the main tab control.
    /// </summary>
    public enum AppVisibleComponent
    {
        None,
        App,
        Database,
        Statistics,
        TraceViewer,
        TraceAnalyzer
    }

    /// <summary>
    /// Advance: AppMainForm creates its own Login page; Custom: the host assigns AppMainForm.Login.
    /// </summary>
    public enum AppLoginType
    {
        Advance,
        Custom
    }

    /// <summary>
    /// Database level for save and undo: Local is DbMain's local copy, Network the server's data.
    /// </summary>
    [Flags]
    public enum AppSaveDataType
    {
        Local = 1,
        Network = 2
    }

    /// <summary>
    /// Indices of the main tab pages in the order InitializeComponent adds them.
    /// </summary>
    public enum eTabPages
    {
        TabApp = 0,
        TabDb = 1,
        TabTrace = 2,
        TabStat = 3
    }
}
