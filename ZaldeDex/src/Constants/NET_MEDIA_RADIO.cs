/*
 * Takes its table name from MEDIA_NET_SOURCE.TableName when this class's static fields initialize.
 * The two column names, "Id" and "Key_Name", come from this class's own nested classes.
 */
using System;

namespace ZaldeDex.Constants
{
  public class NET_MEDIA_RADIO : BasicTable
  {
    private NET_MEDIA_RADIO() { }

    public static readonly string TableName = MEDIA_NET_SOURCE.TableName; // the radio sources table is MEDIA_NET_SOURCE

    public class Id
    {
      public static readonly string ColumnName = typeof(NET_MEDIA_RADIO.Id).Name;
      public static readonly Type ColumnType = typeof(decimal);
    }

    public class Key_Name
    {
      public static readonly string ColumnName = typeof(NET_MEDIA_RADIO.Key_Name).Name;
      public static readonly Type ColumnType = typeof(string);
    }
  }
}
