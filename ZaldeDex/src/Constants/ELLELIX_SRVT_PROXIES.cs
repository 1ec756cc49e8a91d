/*
 * Names the proxy table and its id and name columns, each name taken from the identifier of its
 * class through typeof(...).Name.
 */
using System;

namespace ZaldeDex.Constants
{
  /// <summary>
  /// Proxies (expanders) through which speakers connect.
  /// </summary>
  public sealed class ELLELIX_SRVT_PROXIES : BasicTable
  {
    private ELLELIX_SRVT_PROXIES() { }

    public static readonly string TableName = typeof(ELLELIX_SRVT_PROXIES).Name;

    public class ProxyId
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_PROXIES.ProxyId).Name;
      /// <summary>
      /// Decimal, the same type as ELLELIX_SRVT_PROXIES_INFO.ProxyId.
      /// </summary>
      public static readonly System.Type ColumnType = typeof(decimal);
    }

    public class pName
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_PROXIES.pName).Name;
      public static readonly System.Type ColumnType = typeof(string);
    }
  }
}
