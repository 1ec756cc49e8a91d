using System;

namespace ZaldeDex.Constants
{
  public sealed class NET_TCP_ALLOC_INTERVALS : BasicTable
  {
    private NET_TCP_ALLOC_INTERVALS() { }

    public static readonly string TableName = typeof(NET_TCP_ALLOC_INTERVALS).Name;

    public class Id
    {
      public static readonly string ColumnName = typeof(NET_TCP_ALLOC_INTERVALS.Id).Name;
      public static readonly Type ColumnType = typeof(decimal);
    }

    /// <summary>
    /// This column name is "TTL" in capitals, while ELLELIX_SRVT_COMMON_DSTS uses "Ttl". Both come
    /// from class names, so the case differs between the tables.
    /// </summary>
    public class TTL
    {
      public static readonly string ColumnName = typeof(NET_TCP_ALLOC_INTERVALS.TTL).Name;
      public static readonly Type ColumnType = typeof(decimal);
    }
  }
}
