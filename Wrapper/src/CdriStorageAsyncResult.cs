/*
 * Async result for one storage operation, holding its operation code, a list of storage entries
 * and a success flag that starts false.
 */
using System;
using System.Collections.Generic;

namespace Wrapper
{
    public class CdriStorageAsyncResult : CdriAsyncResult
    {
        public LinkedList<CdriStorageInfo> CdriStorageInfoList;
        public TracePrintGenerated.FS_E_STORAGE_OP Operation;
        internal bool Succesful = false;

        public CdriStorageAsyncResult(TracePrintGenerated.FS_E_STORAGE_OP Op, AsyncCallback cb, object Ref)
            : base(cb, Ref)
        {
            CdriStorageInfoList = new LinkedList<CdriStorageInfo>();
            Operation = Op;
        }

        public bool IsOpSuccesful()
        {
            return Succesful;
        }

        public string GetOpFailureReason()
        {
            // The same text is returned whatever the outcome was.
            return "Unknown";
        }
    }
}
