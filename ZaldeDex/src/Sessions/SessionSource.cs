/*
 * Wraps session-source row data as read-only typed properties, where each getter casts the Data
 * entry at the matching SSIndices position, so reads depend on those positions being set.
 */
using System;
using ZaldeDex.NSPObjects;
using ZaldeDex.Tables;
using ZaldeDex;

namespace ZaldeDex.Sessions
{
    public class SessionSource: BaseObject<SSIndices>
    {
        public decimal SessionId
        {
            get
            {
                // The cast runs on every read, and nothing is cached.
                return (decimal)Data[SSIndices.SessionId];
            }
        }

        public string Type
        {
            get
            {
                return (string)Data[SSIndices.Type];
            }
        }

        public decimal Id
        {
            get
            {
                return (decimal)Data[SSIndices.Id];
            }
        }

        /// <summary>
        /// SourceId is the property marked IndicesId, as is SSIndices.SourceId.
        /// </summary>
        [IndicesId]
        public decimal SourceId
        {
            get
            {
                return (decimal)Data[SSIndices.SourceId];
            }
        }

    }
}
