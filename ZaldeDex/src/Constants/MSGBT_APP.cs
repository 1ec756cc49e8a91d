/*
 * Gives the MSGBT_APP table name and three columns, with a ValueType enum for Cfg_Type.
 */
using System;

namespace ZaldeDex.Constants
{
  public sealed class MSGBT_APP : BasicTable
  {
    private MSGBT_APP() { }

    public static readonly string TableName = typeof(MSGBT_APP).Name;

    public class Head_Id
    {
      public static readonly string ColumnName = typeof(MSGBT_APP.Head_Id).Name;
      public static readonly Type ColumnType = typeof(decimal);
    }

    public class Head_ChanId
    {
      public static readonly string ColumnName = typeof(MSGBT_APP.Head_ChanId).Name;
      public static readonly Type ColumnType = typeof(decimal);
    }

    public class Cfg_Type
    {
      /// <summary>
      /// The +1 chain gives ADMIN = 0, SPEAKER = 1, TRACE = 2 and PROXY = 3. Unlike the
      /// FS_PHYSICAL_STORAGE enums, there is no MAX member, and ColumnType is string.
      /// </summary>
      public enum ValueType
      {
        ADMIN = 0,
        SPEAKER = (ADMIN + 1),
        TRACE = (SPEAKER + 1),
        PROXY = (TRACE + 1)
      };

      public static readonly string ColumnName = typeof(MSGBT_APP.Cfg_Type).Name;
      public static readonly Type ColumnType = typeof(string);
    }
  }
}
