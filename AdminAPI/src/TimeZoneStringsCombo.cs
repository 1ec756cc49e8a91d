/*
 * Fills a caller's list with TIME_ZONE enum items, using TZ_ as the item prefix, and looks items
 * up in it by numeric value, by display text or by localized standard-time text. The list is
 * cleared before filling, so earlier entries are discarded.
 */
using System;
using System.Collections.Generic;
using Wrapper;
using System.Collections; 

namespace AdminAPI
{
  public class TimeZoneStringsCombo
  {
    public delegate void TimeZoneStringsOnSetData();
    public TimeZoneStringsOnSetData OnSetData;
    
    private IList m_List;

    public TimeZoneStringsCombo(IList list)
    {
      m_List = list;
      m_List.Clear();
      DbMain.FillControlByEnum("TIME_ZONE", true, "TZ_", list);
      if (OnSetData != null)
      {
        OnSetData();
      }
    }

    public DbListEnumItem GetTimeZone(decimal TimeZone)
    {
      if (m_List == null)
      {
        return null;
      }
      foreach (DbListEnumItem item in m_List)
      {
        // Each item's enum value is cast to decimal before being compared.
        if ( (decimal) item.m_DbEnumItem.Value == TimeZone )
        {
          return item;
        }
      }
      return null;
    }

    public DbListEnumItem GetTimeZone(string TimeZone)
    {
      if (m_List == null)
      {
        return null;
      }
      foreach (DbListEnumItem item in m_List)
      {
        // Matches the item's display text exactly, including case.
        if (item.ToString() == TimeZone)
        {
          return item;
        }
      }
      return null;
    }

    public DbListEnumItem GetTimeZoneGmtByStdTime(string TimeZone)
    {
      if (m_List == null)
      {
        return null;
      }
      foreach (DbListEnumItem item in m_List)
      {
        // Looks up the localized text key "TZ_" + enum name + "_STD" and strips surrounding double
        // quotes before comparing.
        string s = CommonUtils.National.GetText("TZ_" + item.m_DbEnumItem.Name +"_STD");
        if (s == null)
        {
          // A single item with no text ends the search with null, even if a later item would
          // match.
          return null;
        }
        s = s.TrimEnd(new char[] { '"' });
        s = s.TrimStart(new char[] { '"' });

        if (s == TimeZone)
        {
          return item;
        }
      }
      return null;
    }


    

  }
}
