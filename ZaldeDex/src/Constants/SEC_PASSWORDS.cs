using System;

namespace ZaldeDex.Constants
{
  /// <summary>
  /// Stored passwords of the logins; Text is a secured column (its value type is set by the
  /// data layer).
  /// </summary>
  public sealed class SEC_PASSWORDS : BasicTable
  {
    private SEC_PASSWORDS() { }

    public static readonly string TableName = typeof(SEC_PASSWORDS).Name;

    public class Id
    {
      public static readonly string ColumnName = typeof(SEC_PASSWORDS.Id).Name;
      public static readonly System.Type ColumnType = typeof(decimal);
    }

    public class Text
    {
      public static readonly string ColumnName = typeof(SEC_PASSWORDS.Text).Name;
      public static readonly System.Type ColumnType = typeof(object);
    }
  }
}
