/*
 * Names the microphone state table and its two columns, each column name taken from its nested
 * class's identifier through typeof(...).Name.
 */
using System;

namespace ZaldeDex.Constants
{
  /// <summary>
  /// Run-time state of each network microphone: NOT_IN_DB, IDLE, LOGGED or TRANSMITTING.
  /// </summary>
  public sealed class ELLELIX_SRVT_MIKES_INFO : BasicTable
  {
    private ELLELIX_SRVT_MIKES_INFO() { }

    public static readonly string TableName = typeof(ELLELIX_SRVT_MIKES_INFO).Name;

    public class MikeId
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_MIKES_INFO.MikeId).Name;
      public static readonly System.Type ColumnType = typeof(decimal);
    }

    public class State
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_MIKES_INFO.State).Name;
      /// <summary>
      /// Plain text, and unlike ELLELIX_SRVT_PROXIES_INFO.State it has no EnumName constant.
      /// </summary>
      public static readonly System.Type ColumnType = typeof(string);
    }
  }
}
