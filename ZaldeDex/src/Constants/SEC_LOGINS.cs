/*
 * Names the login table and its columns through typeof(...).Name on each nested class. PasswId
 * holds a decimal id of the same type as SEC_PASSWORDS.Id, which ties each login to its stored
 * password.
 */
using System;

namespace ZaldeDex.Constants
{
  /// <summary>
  /// Logins: UserName_Login is the login name, ParentSid_Id the owning user and PasswId the row
  /// in SEC_PASSWORDS.
  /// </summary>
  public sealed class SEC_LOGINS : BasicTable
  {
    private SEC_LOGINS() { }

    public static readonly string TableName = typeof(SEC_LOGINS).Name;

    public class Id
    {
      public static readonly string ColumnName = typeof(SEC_LOGINS.Id).Name;
      public static readonly System.Type ColumnType = typeof(decimal);
    }

    public class ParentSid_Id
    {
      public static readonly string ColumnName = typeof(SEC_LOGINS.ParentSid_Id).Name;
      /// <summary>
      /// Decimal id of the owning user.
      /// </summary>
      public static readonly System.Type ColumnType = typeof(decimal);
    }

    public class UserName_Login
    {
      public static readonly string ColumnName = typeof(SEC_LOGINS.UserName_Login).Name;
      /// <summary>
      /// The login name, held as text.
      /// </summary>
      public static readonly System.Type ColumnType = typeof(string);
    }

    public class PasswId
    {
      public static readonly string ColumnName = typeof(SEC_LOGINS.PasswId).Name;
      /// <summary>
      /// Decimal, matching SEC_PASSWORDS.Id.
      /// </summary>
      public static readonly System.Type ColumnType = typeof(decimal);
    }
  }
}
