/*
 * Gives the ELLELIX_SEST_SESSIONS table name and three columns: SessionId and FreeRideId as
 * decimal, and pName as string.
 */
using System;

namespace ZaldeDex.Constants
{
  public class ELLELIX_SEST_SESSIONS
  {
    public ELLELIX_SEST_SESSIONS() { }

    public static readonly string TableName = typeof(ELLELIX_SEST_SESSIONS).Name;


    public class SessionId
    {
      public static readonly string ColumnName = typeof(ELLELIX_SEST_SESSIONS.SessionId).Name;
      public static readonly Type ColumnType = typeof(decimal);
    }

    public class pName
    {
      public static readonly string ColumnName = typeof(ELLELIX_SEST_SESSIONS.pName).Name;
      public static readonly Type ColumnType = typeof(string);
    };

    public class FreeRideId
    {
      /// <summary>
      /// NoFreeRideId is -1 as a decimal const, which matches the column type. Because it is a
      /// const, it is compiled into each caller, and those callers must be rebuilt if the value
      /// changes.
      /// </summary>
      public const decimal NoFreeRideId = -1;
      public static readonly string ColumnName = typeof(ELLELIX_SEST_SESSIONS.FreeRideId).Name;
      public static readonly Type ColumnType = typeof(decimal);
    };
  }
}
