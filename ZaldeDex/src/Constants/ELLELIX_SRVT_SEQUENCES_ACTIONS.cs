/*
 * Declares the sequence-actions table's name and, as nested classes, each column's name and CLR
 * type. Every name is read from a type's own Name, so the strings always match the class names as
 * written. Callers refer to these static fields in place of literal strings.
 */
using System;

namespace ZaldeDex.Constants
{
  /// <summary>
  /// One row per action of a sequence: the command, its delay (Delta) from the sequence start and
  /// up to four command parameters whose meaning depends on Cmd.
  /// </summary>
  public sealed class ELLELIX_SRVT_SEQUENCES_ACTIONS : BasicTable
  {
    /// <summary>
    /// The private constructor prevents instances, so only the static members are used.
    /// </summary>
    private ELLELIX_SRVT_SEQUENCES_ACTIONS() { }

    /// <summary>
    /// The result here is "ELLELIX_SRVT_SEQUENCES_ACTIONS"; renaming the class changes the table
    /// name it gives.
    /// </summary>
    public static readonly string TableName = typeof(ELLELIX_SRVT_SEQUENCES_ACTIONS).Name;

    public class SequenceId
    {
      /// <summary>
      /// Name of a nested type is just its own simple name, so this yields "SequenceId", not the
      /// outer class name joined with it.
      /// </summary>
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_SEQUENCES_ACTIONS.SequenceId).Name;
      public static readonly System.Type ColumnType = typeof(decimal);
    }

    public class ActionId
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_SEQUENCES_ACTIONS.ActionId).Name;
      public static readonly System.Type ColumnType = typeof(decimal);
    }

    public class Delta
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_SEQUENCES_ACTIONS.Delta).Name;
      public static readonly System.Type ColumnType = typeof(decimal);
    }

    public class Cmd
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_SEQUENCES_ACTIONS.Cmd).Name;
      /// <summary>
      /// The column type is string even though the enum below has integer values, so the text of
      /// the command is stored, not its number.
      /// </summary>
      public static readonly System.Type ColumnType = typeof(string);
      /// <summary>
      /// The column holds the member name; entities parse it ignoring case. The numbering follows
      /// Sessions.SessionCmd.
      /// </summary>
      public enum ValueType
      {
        /// <summary>
        /// NONE is 0, so default(ValueType) is NONE.
        /// </summary>
        NONE = 0,
        PLAY = 1,
        STOP = 2,
        PAUSE = 3,
        NEXT = 4,
        PREV = 5,
        SET_VOL = 6,
        SET_BAL = 7,
        SET_POS = 8,
        ACTIVATE_SESSION = 9,
        DEACTIVATE_SESSION = 10
      }
    }

    /// <summary>
    /// CmdPar1 to CmdPar4 differ only in name; for example, CmdPar3's ColumnName is "CmdPar3".
    /// </summary>
    public class CmdPar1
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar1).Name;
      public static readonly System.Type ColumnType = typeof(decimal);
    }

    public class CmdPar2
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar2).Name;
      public static readonly System.Type ColumnType = typeof(decimal);
    }

    public class CmdPar3
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar3).Name;
      public static readonly System.Type ColumnType = typeof(decimal);
    }

    public class CmdPar4
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar4).Name;
      public static readonly System.Type ColumnType = typeof(decimal);
    }
  }
}
