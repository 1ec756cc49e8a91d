/*
 * Names the key table and its columns as strings taken from the class identifiers through
 * typeof(...).Name, so each nested class's name is the exact column name, and renaming a class
 * renames the column it points at. ColumnType gives the .NET type a column's value is held in.
 * EnumName, where present, names the enum whose member names a string column stores.
 */
using System;

namespace ZaldeDex.Constants
{
  /// <summary>
  /// Keys (buttons and inputs) of a device: DeviceType and DeviceId name the device, KeyId the
  /// key. Action holds the action name without the ELLELIX_SRV_E_KEY_ACTION_ prefix; Par1 to
  /// Par3 depend on it.
  /// </summary>
  public sealed class ELLELIX_SRVT_KEYS : BasicTable
  {
    /// <summary>
    /// Private, so the class is never instantiated and serves only as a holder of static names.
    /// </summary>
    private ELLELIX_SRVT_KEYS() { }

    public static readonly string TableName = typeof(ELLELIX_SRVT_KEYS).Name;

    public class DeviceType
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_KEYS.DeviceType).Name;
      public static readonly System.Type ColumnType = typeof(string);
      /// <summary>
      /// Stored as text; EnumName names the enum whose member names the text holds.
      /// </summary>
      public const string EnumName = "ELLELIX_SRV_DEV_TYPE";
    }

    public class DeviceId
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_KEYS.DeviceId).Name;
      /// <summary>
      /// The device id is a decimal, like the other id and number columns here.
      /// </summary>
      public static readonly System.Type ColumnType = typeof(decimal);
    }

    public class KeyId
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_KEYS.KeyId).Name;
      public static readonly System.Type ColumnType = typeof(decimal);
    }

    public class pName
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_KEYS.pName).Name;
      public static readonly System.Type ColumnType = typeof(string);
    }

    public class Action
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_KEYS.Action).Name;
      public static readonly System.Type ColumnType = typeof(string);
      /// <summary>
      /// Since the stored text lacks the prefix, the full member name is EnumName, an underscore,
      /// then the stored text: a stored "X" stands for ELLELIX_SRV_E_KEY_ACTION_X.
      /// </summary>
      public const string EnumName = "ELLELIX_SRV_E_KEY_ACTION";
    }

    public class Par1
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_KEYS.Par1).Name;
      /// <summary>
      /// Par1 to Par3 are all decimal.
      /// </summary>
      public static readonly System.Type ColumnType = typeof(decimal);
    }

    public class Par2
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_KEYS.Par2).Name;
      public static readonly System.Type ColumnType = typeof(decimal);
    }

    public class Par3
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_KEYS.Par3).Name;
      public static readonly System.Type ColumnType = typeof(decimal);
    }

    public class Flags_DISABLE
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_KEYS.Flags_DISABLE).Name;
      /// <summary>
      /// Held as bool, unlike the decimal columns; DataRowExtensions.GetBool reads DBNull here as
      /// false.
      /// </summary>
      public static readonly System.Type ColumnType = typeof(bool);
    }
  }
}
