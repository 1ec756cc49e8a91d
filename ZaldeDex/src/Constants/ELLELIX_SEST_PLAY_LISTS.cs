/*
 * Gives the ELLELIX_SEST_PLAY_LISTS table name and two columns read from nested class names:
 * PlayListId as decimal and pName as string.
 */
using System;

namespace ZaldeDex.Constants
{
  public class ELLELIX_SEST_PLAY_LISTS : BasicTable
  {
    public ELLELIX_SEST_PLAY_LISTS() { }

    public static readonly string TableName = typeof(ELLELIX_SEST_PLAY_LISTS).Name;

    /// <summary>
    /// This gives the column name "PlayListId", which ELLELIX_SEST_PLAY_LISTS_FILES also uses.
    /// </summary>
    public class PlayListId
    {
      public static readonly string ColumnName = typeof(ELLELIX_SEST_PLAY_LISTS.PlayListId).Name;
      public static readonly Type ColumnType = typeof(decimal);
    }

    /// <summary>
    /// This yields "pName", the same string as pName in ELLELIX_SEST_SESSIONS,
    /// ELLELIX_SRVT_COMMON_DSTS, ELLELIX_SRVT_HTTP_DESTS and ELLELIX_SRVT_MIKES.
    /// </summary>
    public class pName
    {
      public static readonly string ColumnName = typeof(ELLELIX_SEST_PLAY_LISTS.pName).Name;
      public static readonly Type ColumnType = typeof(string);
    }
  }
}
