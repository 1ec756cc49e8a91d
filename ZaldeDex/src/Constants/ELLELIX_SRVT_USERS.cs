/*
 * Names the user table and its two columns; each column name is its nested class's identifier,
 * read through typeof(...).Name.
 */
using System;

namespace ZaldeDex.Constants
{
  /// <summary>
  /// Users that can act as a session source.
  /// </summary>
  public sealed class ELLELIX_SRVT_USERS : BasicTable
  {
    private ELLELIX_SRVT_USERS() { }

    public static readonly string TableName = typeof(ELLELIX_SRVT_USERS).Name;

    public class UserId
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_USERS.UserId).Name;
      /// <summary>
      /// Decimal, like the other id columns.
      /// </summary>
      public static readonly System.Type ColumnType = typeof(decimal);
    }

    public class pName
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_USERS.pName).Name;
      public static readonly System.Type ColumnType = typeof(string);
    }
  }
}
