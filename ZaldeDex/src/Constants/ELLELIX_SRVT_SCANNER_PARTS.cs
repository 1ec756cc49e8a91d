/*
 * Names the table of devices found by the network scanner and its columns through typeof(...).Name
 * on each nested class. Every column is text except IpAddr, which is a byte array. It has
 * HwVersion as well as HwRevision, and no State column, unlike ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.
 */
using System;

namespace ZaldeDex.Constants
{
  /// <summary>
  /// Devices found by the network scanner. IpAddr is the address bytes.
  /// </summary>
  public sealed class ELLELIX_SRVT_SCANNER_PARTS : BasicTable
  {
    private ELLELIX_SRVT_SCANNER_PARTS() { }

    public static readonly string TableName = typeof(ELLELIX_SRVT_SCANNER_PARTS).Name;

    public class Serial
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_SCANNER_PARTS.Serial).Name;
      public static readonly System.Type ColumnType = typeof(string);
    }

    public class IpAddr
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_SCANNER_PARTS.IpAddr).Name;
      /// <summary>
      /// Byte array of the address, the same type as ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.IpAddr.
      /// </summary>
      public static readonly System.Type ColumnType = typeof(byte[]);
    }

    public class HwRevision
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_SCANNER_PARTS.HwRevision).Name;
      public static readonly System.Type ColumnType = typeof(string);
    }

    public class HwVersion
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_SCANNER_PARTS.HwVersion).Name;
      /// <summary>
      /// A separate column from HwRevision; both are text.
      /// </summary>
      public static readonly System.Type ColumnType = typeof(string);
    }

    public class SwVersion
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_SCANNER_PARTS.SwVersion).Name;
      public static readonly System.Type ColumnType = typeof(string);
    }

    public class Domain
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_SCANNER_PARTS.Domain).Name;
      public static readonly System.Type ColumnType = typeof(string);
    }

    public class Description
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_SCANNER_PARTS.Description).Name;
      public static readonly System.Type ColumnType = typeof(string);
    }
  }
}
