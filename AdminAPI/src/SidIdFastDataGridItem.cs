/*
 * Provides a grid combo column whose choices depend on each row's SID type. Four hidden SidItem
 * combos are filled from the user, group, port and port type tables, and a row's type value
 * decides which one reads, shows and edits its id. Both column names are set through properties,
 * and ViewChanged turns them into column positions. While either position is unresolved, every row
 * shows null and refuses editing.
 */
using System;
using System.Data;
using System.ComponentModel;

using Wrapper;
using CommonUtils;

namespace AdminAPI
{
  /// <summary>
  /// Combo that is added to the grid's items but reports itself as never visible.
  /// </summary>
  class SidItem : DbFastDataGridComboBox
  {
    public SidItem(DbAssignFastDataGrid grid)
      : base(grid)
    {

    }

    public override bool IsVisible()
    {
      // Always false, so the grid never shows these combos as columns of their own.
      return false;
    }
  }
  
  public class SidIdFastDataGridItem : DbFastDataGridComboBox
  {
    IDbCommonView m_View;
    SidItem m_Users;
    SidItem m_Groups;
    SidItem m_Ports;
    SidItem m_PortTypes;

    string m_SidTypeName;
    string m_SidIdName;

    /// <summary>
    /// Column positions in the current view; -1 until ViewChanged finds both names.
    /// </summary>
    int m_SidTypePos = -1;
    int m_SidIdPos = -1;

    int m_CctUser;
    int m_CctGroup;
    int m_CctPort;
    int m_CctPortType;

    public SidIdFastDataGridItem(DbAssignFastDataGrid grid)
      : base(grid)
    {
      m_View = grid.GetView();
      // Each table is registered as a needed parameter of the view, and the returned index feeds a
      // filler below.
      m_CctUser = m_View.AddNeededPar("CCT_USERS", string.Empty, "Name");
      m_CctGroup = m_View.AddNeededPar("CCT_GROUPS", "", "Name");
      m_CctPort = m_View.AddNeededPar("CCT_PORTS", string.Empty, "Name");
      m_CctPortType = m_View.AddNeededPar("CCT_PORT_TYPES", string.Empty, "Name");

      m_Users = new SidItem(grid);
      // Each filler reads the Name and Id columns of its table.
      m_Users.AddParFiller(m_CctUser, "Name", "Id");
      grid.m_Grid.Items.Add(m_Users);
      
      m_Groups = new SidItem(grid);
      m_Groups.AddParFiller(m_CctGroup, "Name", "Id");
      grid.m_Grid.Items.Add(m_Groups);

      m_Ports = new SidItem(grid);
      m_Ports.AddParFiller(m_CctPort, "Name", "Id");
      grid.m_Grid.Items.Add(m_Ports);

      m_PortTypes = new SidItem(grid);
      m_PortTypes.AddParFiller(m_CctPortType, "Name", "Id");
      grid.m_Grid.Items.Add(m_PortTypes);
    }

    [Description("Sid Type column name in the DataView property")]
    [DefaultValue(null)]
    public string SidTypeName
    {
      get { return m_SidTypeName; }
      set
      {
        m_SidTypeName = value;
        ItemChange(false);
        if (Grid != null)
        {
          // The name is stored and the item marked changed before this check, so a rejected change
          // during painting still keeps the new name.
          if (Grid.Painting)
            throw new SystemException("Cannot change ColumnName while painting");
          // The type column position is recomputed at once against the grid's current view.
          ViewChanged(Grid.DataView);
        }
      }
    }

    [Description("Sid Id column name in the DataView property")]
    [DefaultValue(null)]
    public string SidIdName
    {
      get { return m_SidIdName; }
      set
      {
        m_SidIdName = value;
        // The id column is shared: this item and all four sub-items read and write the same
        // column.
        ColumnName = value;
        m_Users.ColumnName = m_SidIdName;
        m_Groups.ColumnName = m_SidIdName;
        m_Ports.ColumnName = m_SidIdName;
        m_PortTypes.ColumnName = m_SidIdName;
      }
    }

    public override void ViewChanged(DataView data_view)
    {
      m_SidTypePos = -1;
      m_SidIdPos = -1;

      if (data_view != null)
      {
        // IndexOf gives -1 for a name the table does not have, which disables every lookup until
        // the view changes.
        m_SidTypePos = data_view.Table.Columns.IndexOf(m_SidTypeName);
        m_SidIdPos = data_view.Table.Columns.IndexOf(m_SidIdName);
        
        // Sub-items are refreshed only for a non-null view; a null view still resets both
        // positions to -1.
        m_Users.ViewChanged(data_view);
        m_Groups.ViewChanged(data_view);
        m_Ports.ViewChanged(data_view);
        m_PortTypes.ViewChanged(data_view);
      }
      base.ViewChanged(data_view);
    }

    FastDataGridItem GetItem(DataRow row)
    {
      if (m_SidTypePos == -1 || m_SidIdPos == -1)
      {
        return null;
      }
      // A type column value that is not a string, such as DBNull, matches no type.
      switch (row[m_SidTypePos] as string)
      {
        // Matching is exact and case-sensitive; any other text returns null.
        case "USER":
          return m_Users;
        case "GROUP":
          return m_Groups;
        case "PORT":
          return m_Ports;
        case "PORT_TYPE":
          return m_PortTypes;
        default:
          return null;
      }
    }

    public override string Get(DataRow row, bool edit)
    {
      FastDataGridItem item = GetItem(row);
      if (item == null || m_SidTypePos == -1 || m_SidIdPos == -1)
      {
          return null;
      }

      // The chosen sub-item formats or edits the row with its own table's filler.
      return item.Get(row, edit);
    }

    public override bool BeginEdit(DataRow row)
    {
      FastDataGridItem item = GetItem(row);
      if (item == null || m_SidTypePos == -1 || m_SidIdPos == -1)
      {
        return false;
      }
      return item.BeginEdit(row);
    }

    public override void EndEdit(DataRow row)
    {
      FastDataGridItem item = GetItem(row);
      if (item == null || m_SidTypePos == -1 || m_SidIdPos == -1)
      {
        return;
      }
      item.EndEdit(row);
    }
  }

 }
