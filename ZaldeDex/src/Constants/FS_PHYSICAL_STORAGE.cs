/*
 * Gives the FS_PHYSICAL_STORAGE table name and four columns, and gives Key_Type and Key_Location
 * each a nested ValueType enum that lists their values.
 */
using System;

namespace ZaldeDex.Constants
{
  public class FS_PHYSICAL_STORAGE : BasicTable
  {
    public FS_PHYSICAL_STORAGE() { }

    public static readonly string TableName = typeof(FS_PHYSICAL_STORAGE).Name;


    public class Key_Type
    {
      /// <summary>
      /// Each member is the previous one plus one, so ONBOARD = 0, REMOVABLE = 1, NETWORK = 2 and
      /// MAX = 3, which equals the number of members before it. ColumnType is string while this
      /// enum is numeric.
      /// </summary>
      public enum ValueType
      {
        ONBOARD = 0,
        REMOVABLE = (ONBOARD + 1),
        NETWORK = (REMOVABLE + 1),
        MAX = (NETWORK + 1)
      };

      public static readonly string ColumnName = typeof(FS_PHYSICAL_STORAGE.Key_Type).Name;
      public static readonly Type ColumnType = typeof(string);
    }

    public class Key_Location
    {
      /// <summary>
      /// Here ColumnType is decimal, and the same chain runs from PROGRAM_FILES = 0 up to ANYWHERE
      /// = 4, with MAX = 5.
      /// </summary>
      public enum ValueType
      {
        PROGRAM_FILES = 0,
        COMMON_DATA = (PROGRAM_FILES + 1),
        USER_DATA = (COMMON_DATA + 1),
        NNFFS = (USER_DATA + 1),
        ANYWHERE = (NNFFS + 1),
        MAX = (ANYWHERE + 1)
      };

      public static readonly string ColumnName = typeof(FS_PHYSICAL_STORAGE.Key_Location).Name;
      public static readonly Type ColumnType = typeof(decimal);
    }

    public class Name
    {
      public static readonly string ColumnName = typeof(FS_PHYSICAL_STORAGE.Name).Name;
      public static readonly Type ColumnType = typeof(string);
    }

    public class DeprecatedUuid
    {
      public static readonly string ColumnName = typeof(FS_PHYSICAL_STORAGE.DeprecatedUuid).Name;
      public static readonly Type ColumnType = typeof(Guid);
    }
  }
}
