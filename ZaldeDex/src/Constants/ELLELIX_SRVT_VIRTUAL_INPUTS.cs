/*
 * Names the virtual input table and its two columns; each column name is its nested class's
 * identifier, read through typeof(...).Name.
 */
using System;

namespace ZaldeDex.Constants
{
  /// <summary>
  /// Virtual inputs usable as session sources.
  /// </summary>
  public sealed class ELLELIX_SRVT_VIRTUAL_INPUTS : BasicTable
  {
    private ELLELIX_SRVT_VIRTUAL_INPUTS() { }

    public static readonly string TableName = typeof(ELLELIX_SRVT_VIRTUAL_INPUTS).Name;

    public class VirtualInputId
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_VIRTUAL_INPUTS.VirtualInputId).Name;
      /// <summary>
      /// Decimal, like the other id columns of the session source tables.
      /// </summary>
      public static readonly System.Type ColumnType = typeof(decimal);
    }

    public class pName
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_VIRTUAL_INPUTS.pName).Name;
      public static readonly System.Type ColumnType = typeof(string);
    }
  }
}
