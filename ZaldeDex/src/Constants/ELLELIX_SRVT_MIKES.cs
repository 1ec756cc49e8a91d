/*
 * Gives the ELLELIX_SRVT_MIKES table name and its 15 columns, each named from a nested class,
 * along with extra constants that some columns carry. Delay and CapturePriority add decimal
 * Minimum and Maximum bounds, five string columns add an EnumName, and ConParams_BitRate also
 * lists integer EnumRestrictions. The consts are compiled into callers at build time, while
 * ColumnName, ColumnType and EnumRestrictions are read at run time.
 */
using System;

namespace ZaldeDex.Constants
{
  public sealed class ELLELIX_SRVT_MIKES : BasicTable
  {
    private ELLELIX_SRVT_MIKES() { }

    public static readonly string TableName = typeof(ELLELIX_SRVT_MIKES).Name;

    public class MikeId
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_MIKES.MikeId).Name;
      public static readonly Type ColumnType = typeof(decimal);
    }

    /// <summary>
    /// DevType values are typed as strings, and EnumName is a const naming the enum. Of the five
    /// EnumName strings in this class, only ELLELIX_SRV_BIT_RATE also appears in Enums.
    /// </summary>
    public class DevType
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_MIKES.DevType).Name;
      public static readonly Type ColumnType = typeof(string);
      public const string EnumName = "ELLELIX_SRV_DEV_TYPE";
    };

    public class pName
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_MIKES.pName).Name;
      public static readonly Type ColumnType = typeof(string);
    };

    public class UniKey_Serial
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_MIKES.UniKey_Serial).Name;
      public static readonly Type ColumnType = typeof(string);
    };

    public class UniKey_Mac
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_MIKES.UniKey_Mac).Name;
      public static readonly Type ColumnType = typeof(string);
    };

    /// <summary>
    /// The Delay bounds are decimal, matching ColumnType, so a value read from the column compares
    /// with them directly. No unit is declared, and this class does not say whether the ends are
    /// inclusive. With Minimum 40 and Maximum 10000, a value of 39 lies below the range and 10001
    /// lies above it.
    /// </summary>
    public class Delay
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_MIKES.Delay).Name;
      public static readonly Type ColumnType = typeof(decimal);
      public const decimal Minimum = 40;
      public const decimal Maximum = 10000;
    };

    /// <summary>
    /// CapturePriority runs from 1 to 10 by its constants, while Volume, also decimal, declares no
    /// bounds.
    /// </summary>
    public class CapturePriority
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_MIKES.CapturePriority).Name;
      public static readonly Type ColumnType = typeof(decimal);
      public const decimal Minimum = 1;
      public const decimal Maximum = 10;
    };

    public class Flags_NO_ZONE_INFO
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_MIKES.Flags_NO_ZONE_INFO).Name;
      public static readonly Type ColumnType = typeof(bool);
    };

    public class Flags_MUTE
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_MIKES.Flags_MUTE).Name;
      public static readonly Type ColumnType = typeof(bool);
    };

    public class Volume
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_MIKES.Volume).Name;
      public static readonly Type ColumnType = typeof(decimal);
    };

    public class ConParams_Format_SamplesPerSec
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_MIKES.ConParams_Format_SamplesPerSec).Name;
      public static readonly Type ColumnType = typeof(string);
      public const string EnumName = "ELLELIX_SRV_SAMPLES_PER_SEC";
    };

    public class ConParams_Format_BitsPerSample
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_MIKES.ConParams_Format_BitsPerSample).Name;
      public static readonly Type ColumnType = typeof(string);
      public const string EnumName = "ELLELIX_SRV_BITS_PER_SAMPLE";
    };

    public class ConParams_Format_Channels
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_MIKES.ConParams_Format_Channels).Name;
      public static readonly Type ColumnType = typeof(string);
      public const string EnumName = "ELLELIX_SRV_CHANNELS";
    };

    public class ConParams_BitRate
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_MIKES.ConParams_BitRate).Name;
      public static readonly Type ColumnType = typeof(string);
      /// <summary>
      /// This is the same text as Enums.ELLELIX_SRV_BIT_RATE, so keep the two in step.
      /// </summary>
      public const string EnumName = "ELLELIX_SRV_BIT_RATE";
      /// <summary>
      /// EnumRestrictions is an int array while ColumnType is string, so comparing a stored value
      /// with these five entries needs a conversion on one side.
      /// </summary>
      public static readonly int[] EnumRestrictions = {8, 16, 24, 40, 144};
    };

    public class Flags_ENABLE_TELNET
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_MIKES.Flags_ENABLE_TELNET).Name;
      public static readonly Type ColumnType = typeof(bool);
    };
  }
}
