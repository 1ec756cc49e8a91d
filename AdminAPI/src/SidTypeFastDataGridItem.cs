/*
 * Provides a grid combo column whose fixed choices come from the named enum, using SID_TYPE_ as
 * the item prefix. Setting SidTypeName binds the combo to that column of the grid's data.
 */
using System;
using System.Data;
using System.ComponentModel; 

using Wrapper;
using CommonUtils;

namespace AdminAPI
{
  public class SidTypeFastDataGridItem : DbFastDataGridComboBox
  {
    string m_SidTypeName;

    public SidTypeFastDataGridItem(DbAssignFastDataGrid grid, string EnumName)
      : base(grid)
    {
      AddConstFillersFromEnum(EnumName, true, "SID_TYPE_");
    }

    [Description("Sid Type column name in the DataView property")]
    [DefaultValue(null)]
    public string SidTypeName
    {
      get { return m_SidTypeName; }
      set
      {
        m_SidTypeName = value;
        ColumnName = value;
      }
    }
  }
}
