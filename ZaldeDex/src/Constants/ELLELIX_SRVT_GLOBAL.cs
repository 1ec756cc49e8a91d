using System;

namespace ZaldeDex.Constants
{
  /// <summary>
  /// The single row of global settings: the default zone and the log target.
  /// </summary>
  public sealed class ELLELIX_SRVT_GLOBAL : BasicTable
  {
    private ELLELIX_SRVT_GLOBAL() { }

    /// <summary>
    /// The name comes from the class name, so renaming the class changes the table it refers to.
    /// </summary>
    public static readonly string TableName = typeof(ELLELIX_SRVT_GLOBAL).Name;

    /// <summary>
    /// The default zone, kept as a decimal like GroupId in ELLELIX_SRVT_GROUPS.
    /// </summary>
    public class DefaultGroup
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_GLOBAL.DefaultGroup).Name;
      public static readonly System.Type ColumnType = typeof(decimal);
    }

    public class pLogAddr
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_GLOBAL.pLogAddr).Name;
      public static readonly System.Type ColumnType = typeof(string);
    }

    public class LogPort
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_GLOBAL.LogPort).Name;
      public static readonly System.Type ColumnType = typeof(decimal);
    }

    /// <summary>
    /// Flags_ columns are bool, one column per flag.
    /// </summary>
    public class Flags_LOG_ENABLED
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_GLOBAL.Flags_LOG_ENABLED).Name;
      public static readonly System.Type ColumnType = typeof(bool);
    }
  }
}
