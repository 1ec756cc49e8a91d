/*
 * Names the user group table and its two columns; each column name is the identifier of its nested
 * class, read through typeof(...).Name.
 */
using System;

namespace ZaldeDex.Constants
{
  /// <summary>
  /// Groups of users.
  /// </summary>
  public sealed class ELLELIX_SRVT_USERS_GROUPS : BasicTable
  {
    private ELLELIX_SRVT_USERS_GROUPS() { }

    public static readonly string TableName = typeof(ELLELIX_SRVT_USERS_GROUPS).Name;

    public class UserGroupId
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_USERS_GROUPS.UserGroupId).Name;
      /// <summary>
      /// Decimal, like the other id columns.
      /// </summary>
      public static readonly System.Type ColumnType = typeof(decimal);
    }

    public class pName
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_USERS_GROUPS.pName).Name;
      public static readonly System.Type ColumnType = typeof(string);
    }
  }
}
