/*
 * Names the sequence table and its id and name columns, each name taken from its nested class's
 * identifier through typeof(...).Name.
 */
using System;

namespace ZaldeDex.Constants
{
  /// <summary>
  /// Named sequences of actions; a scheduler runs one sequence.
  /// </summary>
  public sealed class ELLELIX_SRVT_SEQUENCES : BasicTable
  {
    private ELLELIX_SRVT_SEQUENCES() { }

    public static readonly string TableName = typeof(ELLELIX_SRVT_SEQUENCES).Name;

    public class SequenceId
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_SEQUENCES.SequenceId).Name;
      /// <summary>
      /// Decimal, the type ELLELIX_SRVT_SCHEDULERS.SequenceId uses too.
      /// </summary>
      public static readonly System.Type ColumnType = typeof(decimal);
    }

    public class pName
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_SEQUENCES.pName).Name;
      public static readonly System.Type ColumnType = typeof(string);
    }
  }
}
