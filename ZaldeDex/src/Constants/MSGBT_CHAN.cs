/*
 * Gives the MSGBT_CHAN table name and five columns, with a ValueType enum for Cfg_LLType and a -1
 * constant for MsgBMngId.
 */
using System;

namespace ZaldeDex.Constants
{
  public sealed class MSGBT_CHAN : BasicTable
  {
    private MSGBT_CHAN() { }

    public static readonly string TableName = typeof(MSGBT_CHAN).Name;

    public class Id
    {
      public static readonly string ColumnName = typeof(MSGBT_CHAN.Id).Name;
      public static readonly Type ColumnType = typeof(decimal);
    }

    public class LLId
    {
      public static readonly string ColumnName = typeof(MSGBT_CHAN.LLId).Name;
      public static readonly Type ColumnType = typeof(decimal);
    }

    public class AppId
    {
      public static readonly string ColumnName = typeof(MSGBT_CHAN.AppId).Name;
      public static readonly Type ColumnType = typeof(decimal);
    }

    public class Cfg_LLType
    {
      /// <summary>
      /// The values are NONE = 0, TCPCLN = 1 and TCPSRV = 2, and ColumnType is string, as it is for
      /// MSGBT_APP.Cfg_Type.
      /// </summary>
      public enum ValueType
      {
        NONE = 0,
        TCPCLN = (NONE + 1),
        TCPSRV = (TCPCLN + 1)
      };

      public static readonly string ColumnName = typeof(MSGBT_CHAN.Cfg_LLType).Name;
      public static readonly Type ColumnType = typeof(string);
    }

    public class MsgBMngId
    {
      /// <summary>
      /// NoId is -1 as a decimal const, the same value and type as
      /// ELLELIX_SEST_SESSIONS.FreeRideId.NoFreeRideId, but the two are separate constants.
      /// </summary>
      public const decimal NoId = -1;
      public static readonly string ColumnName = typeof(MSGBT_CHAN.MsgBMngId).Name;
      public static readonly Type ColumnType = typeof(decimal);
    }
  }
}
