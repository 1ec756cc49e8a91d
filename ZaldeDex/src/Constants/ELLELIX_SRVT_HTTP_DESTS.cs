/*
 * Gives the ELLELIX_SRVT_HTTP_DESTS table name and four columns: HttpDestId as decimal, and pName,
 * Start_pUrl and Stop_pUrl as string.
 */
using System;

namespace ZaldeDex.Constants
{
  public class ELLELIX_SRVT_HTTP_DESTS
  {
    public ELLELIX_SRVT_HTTP_DESTS() { }

    public static readonly string TableName = typeof(ELLELIX_SRVT_HTTP_DESTS).Name;


    public class HttpDestId
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_HTTP_DESTS.HttpDestId).Name;
      public static readonly Type ColumnType = typeof(decimal);
    }

    public class pName
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_HTTP_DESTS.pName).Name;
      public static readonly Type ColumnType = typeof(string);
    };

    /// <summary>
    /// Start_pUrl and Stop_pUrl are plain strings, so no URL type or format is enforced here. The
    /// column names keep the underscore and the p exactly as written.
    /// </summary>
    public class Start_pUrl
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_HTTP_DESTS.Start_pUrl).Name;
      public static readonly Type ColumnType = typeof(string);
    };

    public class Stop_pUrl
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_HTTP_DESTS.Stop_pUrl).Name;
      public static readonly Type ColumnType = typeof(string);
    };
  }
}
