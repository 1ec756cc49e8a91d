using System;

namespace ZaldeDex.Constants
{
  public sealed class ELLELIX_SEST_SESSIONS_SOURCES_INFO : BasicTable
  {
    private ELLELIX_SEST_SESSIONS_SOURCES_INFO() { }

    public static readonly string TableName = typeof(ELLELIX_SEST_SESSIONS_SOURCES_INFO).Name;

    /// <summary>
    /// This gives the column name "SessionId", the same as ELLELIX_SEST_SESSIONS.SessionId, because
    /// both take the nested class name.
    /// </summary>
    public class SessionId
    {
      public static readonly string ColumnName = typeof(ELLELIX_SEST_SESSIONS_SOURCES_INFO.SessionId).Name;
      public static readonly Type ColumnType = typeof(decimal);
    }

    public class pActFile
    {
      public static readonly string ColumnName = typeof(ELLELIX_SEST_SESSIONS_SOURCES_INFO.pActFile).Name;
      public static readonly Type ColumnType = typeof(string);
    }
  }
}
