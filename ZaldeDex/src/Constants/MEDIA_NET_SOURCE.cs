using System;

namespace ZaldeDex.Constants
{
  /// <summary>
  /// Internet radio sources; Key_Name is the radio name (NET_MEDIA_RADIO names the same table).
  /// </summary>
  public sealed class MEDIA_NET_SOURCE : BasicTable
  {
    private MEDIA_NET_SOURCE() { }

    public static readonly string TableName = typeof(MEDIA_NET_SOURCE).Name;

    public class Id
    {
      public static readonly string ColumnName = typeof(MEDIA_NET_SOURCE.Id).Name;
      public static readonly System.Type ColumnType = typeof(decimal);
    }

    public class Key_Name
    {
      public static readonly string ColumnName = typeof(MEDIA_NET_SOURCE.Key_Name).Name;
      public static readonly System.Type ColumnType = typeof(string);
    }
  }
}
