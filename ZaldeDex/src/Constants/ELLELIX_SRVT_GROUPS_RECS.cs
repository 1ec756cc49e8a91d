using System;

namespace ZaldeDex.Constants
{
  /// <summary>
  /// Members of a zone: RecId is the row key, GroupId the zone, Type the kind of member and Id
  /// the member's own id in its table.
  /// </summary>
  public sealed class ELLELIX_SRVT_GROUPS_RECS : BasicTable
  {
    private ELLELIX_SRVT_GROUPS_RECS() { }

    public static readonly string TableName = typeof(ELLELIX_SRVT_GROUPS_RECS).Name;

    public class RecId
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_GROUPS_RECS.RecId).Name;
      public static readonly System.Type ColumnType = typeof(decimal);
    }

    public class GroupId
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_GROUPS_RECS.GroupId).Name;
      public static readonly System.Type ColumnType = typeof(decimal);
    }

    public class Type
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_GROUPS_RECS.Type).Name;
      public static readonly System.Type ColumnType = typeof(string);
      /// <summary>
      /// The column holds the member name; entities parse it ignoring case.
      /// </summary>
      public enum ValueType
      {
        SPEAKER = 0,
        GROUP = 1,
        COMMON_DST = 2,
        MIKE = 3,
        HTTP = 4
      }
    }

    public class Id
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_GROUPS_RECS.Id).Name;
      public static readonly System.Type ColumnType = typeof(decimal);
    }
  }
}
