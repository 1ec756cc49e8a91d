/*
 * A list of objects indexed by decimal, giving scripts an array with bounds checks.
 */
using System;
using System.Collections.Generic;

namespace Wrapper
{
  public class DbXmlArray : IDbXmlArray
  {
    private List<object> m_List;

    public DbXmlArray()
    {
      m_List = new List<object>();
    }

    public DbXmlArray(int capacity)
    {
      m_List = new List<object>(capacity);
    }

    public void Add(object val)
    {
      m_List.Add(val);
    }

    #region IDbXmlArray Members

    public object Get(decimal index)
    {
      // The range check runs on the decimal before the cast, and the cast then truncates. For
      // example, index 1.7 with Count 2 passes and reads element 1.
      if (index < 0 || index >= m_List.Count) DbXmlExc.Throw("Index out of bounds");
      return m_List[(int)index];
    }

    public void Set(decimal index, object val)
    {
      if (index < 0 || index >= m_List.Count) DbXmlExc.Throw("Index out of bounds");
      m_List[(int)index] = val;
    }

    public decimal Length
    {
      get { return m_List.Count; }
    }

    #endregion
  }
}
