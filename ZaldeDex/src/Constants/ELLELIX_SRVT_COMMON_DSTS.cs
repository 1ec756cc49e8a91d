/*
 * Gives the ELLELIX_SRVT_COMMON_DSTS table name and six columns: CommonDstId, Port and Ttl as
 * decimal, and pName, Codec and pAddress as string.
 */
using System;

namespace ZaldeDex.Constants
{
  /// <summary>
  /// Does not derive from BasicTable and has a public constructor, unlike ELLELIX_SRVT_MIKES.
  /// </summary>
  public class ELLELIX_SRVT_COMMON_DSTS
  {
    public ELLELIX_SRVT_COMMON_DSTS() { }

    public static readonly string TableName = typeof(ELLELIX_SRVT_COMMON_DSTS).Name;


    public class CommonDstId
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_COMMON_DSTS.CommonDstId).Name;
      public static readonly Type ColumnType = typeof(decimal);
    }

    public class pName
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_COMMON_DSTS.pName).Name;
      public static readonly Type ColumnType = typeof(string);
    };

    public class Codec
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_COMMON_DSTS.Codec).Name;
      public static readonly Type ColumnType = typeof(string);
    };

    /// <summary>
    /// pAddress is typed as a plain string, and no address format is declared for it.
    /// </summary>
    public class pAddress
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_COMMON_DSTS.pAddress).Name;
      public static readonly Type ColumnType = typeof(string);
    };

    /// <summary>
    /// Port is decimal, so a caller that needs an int port must convert it, and nothing here limits
    /// it to a range.
    /// </summary>
    public class Port
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_COMMON_DSTS.Port).Name;
      public static readonly Type ColumnType = typeof(decimal);
    };

    public class Ttl
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_COMMON_DSTS.Ttl).Name;
      public static readonly Type ColumnType = typeof(decimal);
    };
  }
}
