/*
 * Keys session mappers by SessionId. For deleted rows the id comes from the Original version,
 * because their Current version can no longer be read.
 */
using System.Data;
using DatabaseModel;

namespace ZaldeDex.Sessions
{
    class SessionDCMDictionary : SessionDbControlMapperDictionary
    {
        public override int GetId(DataRow dr)
        {
            if (dr.RowState == DataRowState.Deleted)
            {
                // The value is unboxed as decimal first because the column holds a decimal. The
                // int cast then drops any fraction.
                return (int)(decimal)dr[SIndices.SessionId, DataRowVersion.Original];
            }
            else
            {
                return (int)(decimal)dr[SIndices.SessionId];
            }
        }
    }
}
