/*
 * Marks a storage entry as a file, adding nothing to the address and name held by CdriStorageInfo.
 */
using CommonUtils;

namespace Wrapper
{
    public class CdriFileInfo : CdriStorageInfo
    {
        public CdriFileInfo(CdriAddr addr, string name)
            : base(addr, name)
        {
        }
    }
}
