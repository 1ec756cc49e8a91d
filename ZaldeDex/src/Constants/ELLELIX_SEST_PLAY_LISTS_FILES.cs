/*
 * Gives the ELLELIX_SEST_PLAY_LISTS_FILES table name and five columns taken from nested class
 * names; pFileName is string and the other four are decimal.
 */
using System;

namespace ZaldeDex.Constants
{
  public class ELLELIX_SEST_PLAY_LISTS_FILES : BasicTable
  {
    public ELLELIX_SEST_PLAY_LISTS_FILES() { }

    public static readonly string TableName = typeof(ELLELIX_SEST_PLAY_LISTS_FILES).Name;


    /// <summary>
    /// PlayListId and FileId are both decimal, the same type as ELLELIX_SEST_PLAY_LISTS.PlayListId,
    /// so values read from the two tables compare without conversion.
    /// </summary>
    public class PlayListId
    {
      public static readonly string ColumnName = typeof(ELLELIX_SEST_PLAY_LISTS_FILES.PlayListId).Name;
      public static readonly Type ColumnType = typeof(decimal);
    }

    public class FileId
    {
      public static readonly string ColumnName = typeof(ELLELIX_SEST_PLAY_LISTS_FILES.FileId).Name;
      public static readonly Type ColumnType = typeof(decimal);
    }

    /// <summary>
    /// Priority is decimal with no bounds declared, unlike ELLELIX_SRVT_MIKES.CapturePriority, which
    /// is limited to 1 to 10.
    /// </summary>
    public class Priority
    {
      public static readonly string ColumnName = typeof(ELLELIX_SEST_PLAY_LISTS_FILES.Priority).Name;
      public static readonly Type ColumnType = typeof(decimal);
    }

    public class pFileName
    {
      public static readonly string ColumnName = typeof(ELLELIX_SEST_PLAY_LISTS_FILES.pFileName).Name;
      public static readonly Type ColumnType = typeof(string);
    }

    /// <summary>
    /// This class is separate from the Duration class in ELLELIX_SEST_GEN_VIEW_FILES, so changing
    /// the name or type here does not change that one.
    /// </summary>
    public class Duration
    {
      public static readonly string ColumnName = typeof(ELLELIX_SEST_PLAY_LISTS_FILES.Duration).Name;
      public static readonly Type ColumnType = typeof(decimal);
    }
  }
}
