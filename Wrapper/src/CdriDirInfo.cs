/*
 * Marks a storage entry as a directory, adding nothing to the address and name held by
 * CdriStorageInfo.
 */
using CommonUtils;

namespace Wrapper
{
    public class CdriDirInfo : CdriStorageInfo
    {
        public CdriDirInfo(CdriAddr addr, string name)
            : base(addr, name)
        {
        }
    }
}
