/*
 * Names the table of devices announced through Bonjour and its columns, each name taken from its
 * nested class's identifier through typeof(...).Name. Most columns are text, but IpAddr is a byte
 * array. It shares Serial, IpAddr, HwRevision, SwVersion, Domain and Description with
 * ELLELIX_SRVT_SCANNER_PARTS; it adds State and lacks HwVersion.
 */
using System;

namespace ZaldeDex.Constants
{
  /// <summary>
  /// Devices announced through Bonjour. State holds an ELLELIX_SRV_E_SCANNER_AXIS_STATE member
  /// name.
  /// </summary>
  public sealed class ELLELIX_SRVT_SCANNER_BONJOUR_PARTS : BasicTable
  {
    private ELLELIX_SRVT_SCANNER_BONJOUR_PARTS() { }

    public static readonly string TableName = typeof(ELLELIX_SRVT_SCANNER_BONJOUR_PARTS).Name;

    public class Serial
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.Serial).Name;
      /// <summary>
      /// The serial is text, not a number.
      /// </summary>
      public static readonly System.Type ColumnType = typeof(string);
    }

    public class IpAddr
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.IpAddr).Name;
      /// <summary>
      /// Held as the raw address bytes, not as text.
      /// </summary>
      public static readonly System.Type ColumnType = typeof(byte[]);
    }

    public class HwRevision
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.HwRevision).Name;
      public static readonly System.Type ColumnType = typeof(string);
    }

    public class SwVersion
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.SwVersion).Name;
      public static readonly System.Type ColumnType = typeof(string);
    }

    public class Domain
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.Domain).Name;
      public static readonly System.Type ColumnType = typeof(string);
    }

    public class Description
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.Description).Name;
      public static readonly System.Type ColumnType = typeof(string);
    }

    public class State
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.State).Name;
      /// <summary>
      /// Text with no EnumName constant, although the summary names the enum it holds.
      /// </summary>
      public static readonly System.Type ColumnType = typeof(string);
    }
  }
}
