/*
 * Adds sources to a session. A single source goes through InsertSourceToSession, several are
 * packed into a DbXmlArray for InsertSourcesToSession, and an empty list sends nothing. Each
 * completed insert runs the save check.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Wrapper;

using CommonUtils;

namespace ZaldeDex.Sessions {
    public class SessionOperation {

        public static void InsertSources(decimal sessionId, List<object> sources) {
            if (sources.Count == 1) {
                DbXmlExecutor.Execute("InsertSourceToSession", OnDbInsert, sessionId, sources[0], false);
            } else if (sources.Count > 1) {
                DbXmlArray array = new DbXmlArray(sources.Count);
                foreach (object obj in sources) {
                    array.Add(obj);
                }
                DbXmlExecutor.Execute("InsertSourcesToSession", OnDbInsert, sessionId, array, false);
            }
        }

        static void OnDbInsert(DbXmlTask task) {
            DbMain.CheckSaved(false, false, null);
        }

    }
}
