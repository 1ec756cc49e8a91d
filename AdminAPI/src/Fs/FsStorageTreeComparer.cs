/*
 * Orders tree keys by node type, then logical storage id, then map id; keys are equal only when
 * all three match, which gives the node cache its lookup identity.
 */
using System.Collections.Generic;

namespace AdminAPI.Fs
{
    class FsStorageTreeComparer : IComparer<FsStorageTreeKey>
    {
        public int Compare(FsStorageTreeKey Key1, FsStorageTreeKey Key2)
        {
            if (Key1.Type > Key2.Type) return 1;
            if (Key1.Type < Key2.Type) return -1;
            if (Key1.StorageId > Key2.StorageId) return 1;
            if (Key1.StorageId < Key2.StorageId) return -1;
            if (Key1.MapId > Key2.MapId) return 1;
            if (Key1.MapId < Key2.MapId) return -1;
            return 0;
        }
    }
}
