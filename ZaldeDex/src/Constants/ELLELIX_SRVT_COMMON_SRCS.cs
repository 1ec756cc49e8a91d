using System;

namespace ZaldeDex.Constants
{
  /// <summary>
  /// Common (RTP) sources.
  /// </summary>
  public sealed class ELLELIX_SRVT_COMMON_SRCS : BasicTable
  {
    private ELLELIX_SRVT_COMMON_SRCS() { }

    /// <summary>
    /// Table and column names are taken from the class names, so renaming a nested class renames
    /// the column it maps to.
    /// </summary>
    public static readonly string TableName = typeof(ELLELIX_SRVT_COMMON_SRCS).Name;

    public class CommonSrcId
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_COMMON_SRCS.CommonSrcId).Name;
      public static readonly System.Type ColumnType = typeof(decimal);
    }

    public class pName
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_COMMON_SRCS.pName).Name;
      public static readonly System.Type ColumnType = typeof(string);
    }
  }
}
