/*
 * Gives the LIC_FEATURES table name and three columns: Id_Type as string with an EnumName, and Qty
 * and RequestedQty as decimal.
 */
using System;

namespace ZaldeDex.Constants
{
  public sealed class LIC_FEATURES : BasicTable
  {
    private LIC_FEATURES() { }

    public static readonly string TableName = typeof(LIC_FEATURES).Name;

    public class Id_Type
    {
      /// <summary>
      /// EnumName is a static field here, not a const as in ELLELIX_SRVT_MIKES, so it is read at
      /// run time instead of being compiled into callers.
      /// </summary>
      public static string EnumName = "LIC_FEATURE_TYPE";
      public static readonly string ColumnName = typeof(LIC_FEATURES.Id_Type).Name;
      public static readonly Type ColumnType = typeof(string);
    }

    public class Qty
    {
      public static readonly string ColumnName = typeof(LIC_FEATURES.Qty).Name;
      public static readonly Type ColumnType = typeof(decimal);
    };

    public class RequestedQty
    {
      public static readonly string ColumnName = typeof(LIC_FEATURES.RequestedQty).Name;
      public static readonly Type ColumnType = typeof(decimal);
    };
  }
}
