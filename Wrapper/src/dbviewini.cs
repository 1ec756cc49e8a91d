/*
 * Holds the serializable viewer preferences: layout numbers for the filter window, row and column
 * history, and which tables are shown. The shown-table list has two distinct states. A null list
 * means every table is visible, and an empty list means none is.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;

using System.Collections.Generic;

namespace Wrapper
{
  [Serializable]
  public class DbTableFilterSettings
  {
    public string m_Name;
    /// <summary>
    /// Names of the tables that this filter profile shows.
    /// </summary>
    public List<string> m_ActTables;

    public DbTableFilterSettings()
    {
      m_ActTables = new List<string>();
    }
  }

  [Serializable]
  public class DbViewerPref
  {
    public bool m_AutoLoad;
    public bool m_ToolVisible;
    public List<string> m_RowsHistory;
    public List<string> m_ColumnsHistory;
    /// <summary>
    /// Null means every table is shown. An empty list means none is. Any other list shows exactly
    /// the tables it names.
    /// </summary>
    public List<string> m_ActTables;

    public int m_FilterX;
    public int m_FilterY;
    public int m_FilterSizeX;
    public int m_FilterSizeY;

    public List<DbTableFilterSettings> m_TableFilterSettings;
    public string m_ActFilterSettings;

    // 0 - off, 1 - on by Timer, 2 - on by wrapper refresh
    public int m_VolatileRefresh;

    public DbViewerPref()
    {
      m_RowsHistory = new List<string>();
      m_ColumnsHistory = new List<string>();

      m_AutoLoad = true;

      m_FilterX = 50;
      m_FilterY = 50;
      m_FilterSizeX = 300;
      m_FilterSizeY = 300;

      m_TableFilterSettings = new List<DbTableFilterSettings>();

      m_VolatileRefresh = 0;
    }

    public bool GetTableVisibility(string name)
    {
      if (m_ActTables == null)
        return true;
      return m_ActTables.Contains(name);
    }

    /// <summary>
    /// The first call on a null list starts an empty list, so every other table becomes hidden.
    /// Remove-then-Add keeps a name from appearing twice in the list.
    /// </summary>
    public void SetTableVisibility(string name, bool visible)
    {
      if (m_ActTables == null)
        m_ActTables = new List<string>();
      m_ActTables.Remove(name);
      if (visible)
        m_ActTables.Add(name);
    }

    public void SetTableVisibilityAll()
    {
      // Null, not a full list, so tables added later are also visible.
      m_ActTables = null;
    }

    public void SetTableVisibilityAllNone()
    {
      m_ActTables = new List<string>();
    }
  }
}
