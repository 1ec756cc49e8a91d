/*
 * Names the proxy state table and its columns through typeof(...).Name on each nested class.
 * ProxyId is decimal, like ELLELIX_SRVT_PROXIES.ProxyId, and the row also carries a name.
 */
using System;

namespace ZaldeDex.Constants
{
  /// <summary>
  /// Run-time state of each proxy. State holds an ELLELIX_SRV_PROXY_STATE member name.
  /// </summary>
  public sealed class ELLELIX_SRVT_PROXIES_INFO : BasicTable
  {
    private ELLELIX_SRVT_PROXIES_INFO() { }

    public static readonly string TableName = typeof(ELLELIX_SRVT_PROXIES_INFO).Name;

    public class ProxyId
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_PROXIES_INFO.ProxyId).Name;
      public static readonly System.Type ColumnType = typeof(decimal);
    }

    public class pName
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_PROXIES_INFO.pName).Name;
      public static readonly System.Type ColumnType = typeof(string);
    }

    public class State
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_PROXIES_INFO.State).Name;
      public static readonly System.Type ColumnType = typeof(string);
      /// <summary>
      /// State is stored as text; EnumName names the enum whose member names that text holds.
      /// </summary>
      public const string EnumName = "ELLELIX_SRV_PROXY_STATE";
    }
  }
}
