/*
 * Names the scheduler table and its columns through typeof(...).Name on each nested class.
 * SequenceId has the same decimal type as ELLELIX_SRVT_SEQUENCES.SequenceId, which is how a
 * scheduler names its one sequence.
 */
using System;

namespace ZaldeDex.Constants
{
  /// <summary>
  /// A scheduler ties one sequence (SequenceId) to one time condition (TimeCond, a
  /// DB_TIME_CONDITIONS id).
  /// </summary>
  public sealed class ELLELIX_SRVT_SCHEDULERS : BasicTable
  {
    private ELLELIX_SRVT_SCHEDULERS() { }

    public static readonly string TableName = typeof(ELLELIX_SRVT_SCHEDULERS).Name;

    public class SchedulerId
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_SCHEDULERS.SchedulerId).Name;
      public static readonly System.Type ColumnType = typeof(decimal);
    }

    public class pName
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_SCHEDULERS.pName).Name;
      public static readonly System.Type ColumnType = typeof(string);
    }

    public class SequenceId
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_SCHEDULERS.SequenceId).Name;
      /// <summary>
      /// Decimal, matching ELLELIX_SRVT_SEQUENCES.SequenceId.
      /// </summary>
      public static readonly System.Type ColumnType = typeof(decimal);
    }

    public class TimeCond
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_SCHEDULERS.TimeCond).Name;
      /// <summary>
      /// Decimal id of the time condition, not a time value itself.
      /// </summary>
      public static readonly System.Type ColumnType = typeof(decimal);
    }
  }
}
