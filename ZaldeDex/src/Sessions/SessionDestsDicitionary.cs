/*
 * Defines the abstract base for mapper dictionaries, an int-keyed map of IDbControlMapper whose
 * GetId derives a row's key. Also defines the session-destinations variant, which keys rows by
 * their session id.
 */
using System.Collections.Generic;
using System.Data;
using DatabaseModel;

namespace ZaldeDex.Sessions
{
    abstract class SessionDbControlMapperDictionary : Dictionary<int, IDbControlMapper>
    {
        /// <summary>
        /// Each subclass decides which column of the row supplies the dictionary key.
        /// </summary>
        public abstract int GetId(DataRow dr);
    }

    class SessionDestsDCMDictionary : SessionDbControlMapperDictionary
    {
        public override int GetId(DataRow dr)
        {
            // Deleted rows are read through their Original version. Several destination rows of
            // one session give the same key.
            if (dr.RowState == DataRowState.Deleted)
            {
                return (int)(decimal)dr[SDIndices.SessionId, DataRowVersion.Original];
            }
            else
            {
                return (int)(decimal)dr[SDIndices.SessionId];
            }
        }
    }
}
