/*
 * Gives a session-source row's id, which is its SourceId column cast to int.
 */
using System.Data;

using ZaldeDex.NSPObjects;
using ZaldeDex.Tables;
using WrapperCS;

namespace ZaldeDex.Sessions
{
    class SessionSrcsDCMDictionary: SessionDbControlMapperDictionary
    {
        public override int GetId(DataRow dr)
        {
            // A deleted row has no readable current values, so its Original version supplies the
            // id.
            if (dr.RowState == DataRowState.Deleted)
            {
                return (int)(decimal)dr[SSIndices.SourceId, DataRowVersion.Original];
            }
            else
            {
                // Narrowing from decimal to int truncates, so 7.9 gives 7.
                return (int)(decimal)dr[SSIndices.SourceId];
            }
        }
    }
}
