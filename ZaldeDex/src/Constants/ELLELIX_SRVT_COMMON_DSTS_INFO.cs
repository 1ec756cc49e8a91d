using System;

namespace ZaldeDex.Constants
{
  /// <summary>
  /// Run-time state of each common (RTP) destination.
  /// </summary>
  public sealed class ELLELIX_SRVT_COMMON_DSTS_INFO : BasicTable
  {
    private ELLELIX_SRVT_COMMON_DSTS_INFO() { }

    public static readonly string TableName = typeof(ELLELIX_SRVT_COMMON_DSTS_INFO).Name;

    public class CommonDstId
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_COMMON_DSTS_INFO.CommonDstId).Name;
      public static readonly System.Type ColumnType = typeof(decimal);
    }

    public class State
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_COMMON_DSTS_INFO.State).Name;
      public static readonly System.Type ColumnType = typeof(string);
      /// <summary>
      /// The column holds the upper-case text; entities parse it ignoring case.
      /// </summary>
      public enum Type
      {
        Idle = 0,
        Transmitting = 1
      }
      public const string IDLE = "IDLE";
      public const string TRANSMITTING = "TRANSMITTING";
    }
  }
}
