/*
 * Gives the MSGBT_LL_TCPSRV table name and four columns: Head_Id, Cfg_Port and Cfg_MaxClients as
 * decimal, and Cfg_BindAddr as string.
 */
using System;

namespace ZaldeDex.Constants
{
  public sealed class MSGBT_LL_TCPSRV : BasicTable
  {
    private MSGBT_LL_TCPSRV() { }

    public static readonly string TableName = typeof(MSGBT_LL_TCPSRV).Name;

    public class Head_Id
    {
      public static readonly string ColumnName = typeof(MSGBT_LL_TCPSRV.Head_Id).Name;
      public static readonly Type ColumnType = typeof(decimal);
    }

    public class Cfg_BindAddr
    {
      public static readonly string ColumnName = typeof(MSGBT_LL_TCPSRV.Cfg_BindAddr).Name;
      public static readonly Type ColumnType = typeof(string);
    };

    /// <summary>
    /// Cfg_Port and Cfg_MaxClients are decimal with no bounds declared, so conversion to an int and
    /// any range check fall to the caller.
    /// </summary>
    public class Cfg_Port
    {
      public static readonly string ColumnName = typeof(MSGBT_LL_TCPSRV.Cfg_Port).Name;
      public static readonly Type ColumnType = typeof(decimal);
    };

    public class Cfg_MaxClients
    {
      public static readonly string ColumnName = typeof(MSGBT_LL_TCPSRV.Cfg_MaxClients).Name;
      public static readonly Type ColumnType = typeof(decimal);
    };
  }
}
