/*
 * Gives the ELLELIX_SEST_GEN_VIEW_FILES table name and its four column names, each taken from a
 * class name with typeof(...).Name, along with a .NET type for each column: three decimal and one
 * string.
 */
using System;

namespace ZaldeDex.Constants
{
  public class ELLELIX_SEST_GEN_VIEW_FILES : BasicTable
  {
    /// <summary>
    /// Unlike DB_TIME_INTERVALS, the constructor is public, so the class can be instantiated,
    /// although it carries only static fields.
    /// </summary>
    public ELLELIX_SEST_GEN_VIEW_FILES() { }

    public static readonly string TableName = typeof(ELLELIX_SEST_GEN_VIEW_FILES).Name;


    public class GenViewFileId
    {
      public static readonly string ColumnName = typeof(ELLELIX_SEST_GEN_VIEW_FILES.GenViewFileId).Name;
      public static readonly Type ColumnType = typeof(decimal);
    }

    public class GenViewId
    {
      public static readonly string ColumnName = typeof(ELLELIX_SEST_GEN_VIEW_FILES.GenViewId).Name;
      public static readonly Type ColumnType = typeof(decimal);
    }

    /// <summary>
    /// The column name keeps the leading p exactly: "pDescription".
    /// </summary>
    public class pDescription
    {
      public static readonly string ColumnName = typeof(ELLELIX_SEST_GEN_VIEW_FILES.pDescription).Name;
      public static readonly Type ColumnType = typeof(string);
    }

    /// <summary>
    /// Duration is decimal, with no unit or bounds declared. ELLELIX_SEST_PLAY_LISTS_FILES has a
    /// column of the same name.
    /// </summary>
    public class Duration
    {
      public static readonly string ColumnName = typeof(ELLELIX_SEST_GEN_VIEW_FILES.Duration).Name;
      public static readonly Type ColumnType = typeof(decimal);
    }
  }
}
