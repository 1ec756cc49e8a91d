/*
 * Plain data holders for a sync notification: a log number plus its list of per-table event
 * records.
 */
using System.Collections.Generic;

namespace Wrapper
{
  public class DbSyncNotifyRecord
  { 
    public EDbEvent m_Event;
    public int m_Table;
    public int m_PageNr;
    public List<byte[]> m_Bytes;
    public bool m_HasTc;
  }

  public class DbSyncNotify
  {
    public int m_LogNr;
    public List<DbSyncNotifyRecord> m_Records; 
  }
}
