using System;

namespace ZaldeDex.Constants
{
  /// <summary>
  /// Zones (groups). Type holds an ELLELIX_SRV_E_GROUP_TYPE member name; ParentGroupId builds
  /// the zone tree.
  /// </summary>
  public sealed class ELLELIX_SRVT_GROUPS : BasicTable
  {
    private ELLELIX_SRVT_GROUPS() { }

    public static readonly string TableName = typeof(ELLELIX_SRVT_GROUPS).Name;

    public class GroupId
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_GROUPS.GroupId).Name;
      public static readonly System.Type ColumnType = typeof(decimal);
    }

    /// <summary>
    /// Points to the GroupId of the parent zone in this same table.
    /// </summary>
    public class ParentGroupId
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_GROUPS.ParentGroupId).Name;
      public static readonly System.Type ColumnType = typeof(decimal);
    }

    public class pName
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_GROUPS.pName).Name;
      public static readonly System.Type ColumnType = typeof(string);
    }

    /// <summary>
    /// This nested class hides System.Type inside ELLELIX_SRVT_GROUPS, so every ColumnType here
    /// must be declared as System.Type.
    /// </summary>
    public class Type
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_GROUPS.Type).Name;
      public static readonly System.Type ColumnType = typeof(string);
      /// <summary>
      /// The column stores the member name as text, not its numeric value.
      /// </summary>
      public const string EnumName = "ELLELIX_SRV_E_GROUP_TYPE";
    }

    public class Flags_MUTE
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_GROUPS.Flags_MUTE).Name;
      public static readonly System.Type ColumnType = typeof(bool);
    }

    public class Volume
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_GROUPS.Volume).Name;
      public static readonly System.Type ColumnType = typeof(decimal);
    }
  }
}
