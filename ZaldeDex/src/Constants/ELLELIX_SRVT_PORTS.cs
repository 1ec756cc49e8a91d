/*
 * Names the port table and its two columns; every name comes from the class's own identifier
 * through typeof(...).Name, so renaming a class changes the column it refers to.
 */
using System;

namespace ZaldeDex.Constants
{
  /// <summary>
  /// Ports usable as session sources.
  /// </summary>
  public sealed class ELLELIX_SRVT_PORTS : BasicTable
  {
    private ELLELIX_SRVT_PORTS() { }

    public static readonly string TableName = typeof(ELLELIX_SRVT_PORTS).Name;

    public class PortId
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_PORTS.PortId).Name;
      /// <summary>
      /// Decimal, like the other id columns of these tables.
      /// </summary>
      public static readonly System.Type ColumnType = typeof(decimal);
    }

    public class pName
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_PORTS.pName).Name;
      public static readonly System.Type ColumnType = typeof(string);
    }
  }
}
