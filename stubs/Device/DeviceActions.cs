// The rows the panels write for the device to act on (part of the PBX stand-in, see Program.cs). The device
// looks at them after each commit to their tables (and at start) and answers through its database (committed
// and notified to the panels like a panel's commit):
//   ELLELIX_SEST_CMDS  a row in state REQUEST is carried out and gets its end state (OK, NOT_SUPPORTED,
//       SESSION_NOT_FOUND, SESSION_NOT_ACTIVE, SESSION_SOURCE_NOT_FOUND; SessionCmdState of the panel). Cmd and
//       CmdPar1-4 as SessionsCmdsManager writes them (session id, session source id, file id / position / value).
//       ACTIVATE_SESSION / DEACTIVATE_SESSION set the session's ACTIVE flag (a deactivated session's sources
//       stop); ENABLE_SOURCE / DISABLE_SOURCE the source's ACTIVE flag; SET_VOL / SET_BAL its Volume / Balance;
//       PLAY (a file id, or the current / first file of the playlist), PAUSE, STOP, NEXT, PREV the source's
//       ELLELIX_SEST_SESSIONS_SOURCES_INFO row (PlayState, ActFileId, pActFile, ActDuration); SET_POS the
//       position in ELLELIX_SEST_SESSIONS_SOURCES_VOL. The device plays no sound.
//   ELLELIX_SRVT_OFFLINE_ACTIONS  the SYNC_NOW flag (synchronize the action to its speakers' cards now) is
//       taken and cleared; the device reaches no speakers, so no card changes.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace NetSpkDevice
{
    public static class DeviceActions
    {
        public static void Init()
        {
            DeviceDb.Changed += delegate(string table, DeviceDb.Op op, Dictionary<string, object> row)
            {
                if (op != DeviceDb.Op.Delete && (table == "ELLELIX_SEST_CMDS" || table == "ELLELIX_SRVT_OFFLINE_ACTIONS"))
                    DeviceServer.Post(Act);
            };
            DeviceServer.Post(Act);
        }

        private static void Act()
        {
            SessionCommands();
            OfflineSyncNow();
        }

        private static void SessionCommands()
        {
            foreach (Dictionary<string, object> cmd in DeviceDb.Rows("ELLELIX_SEST_CMDS"))
            {
                if ((string)cmd["State"] != "REQUEST")
                    continue;
                string state = Command((string)cmd["Cmd"], Par(cmd["CmdPar1"]), Par(cmd["CmdPar2"]), Par(cmd["CmdPar3"]));
                DeviceDb.Commit("ELLELIX_SEST_CMDS", DeviceDb.Op.Update, new Dictionary<string, object> { { "Id", cmd["Id"] }, { "State", state } });
            }
        }

        /// <summary>A command parameter (the panel writes numbers, kept as text).</summary>
        private static int Par(object v)
        {
            decimal d;
            if (v is int)
                return (int)v;
            return decimal.TryParse(v as string, NumberStyles.Number, CultureInfo.InvariantCulture, out d) ? (int)d : -1;
        }

        private static Dictionary<string, object> Find(string table, Predicate<Dictionary<string, object>> match)
        {
            return DeviceDb.Rows(table).Find(match);
        }

        private static void Update(string table, string key, object id, string column, object value)
        {
            DeviceDb.Commit(table, DeviceDb.Op.Update, new Dictionary<string, object> { { key, id }, { column, value } });
        }

        private static string Command(string cmd, int sessionId, int sourceId, int value)
        {
            if (cmd == "NONE")
                return "OK";
            Dictionary<string, object> session = Find("ELLELIX_SEST_SESSIONS", r => (int)r["SessionId"] == sessionId);
            if (session == null)
                return "SESSION_NOT_FOUND";
            int flags = (int)session["Flags"];
            switch (cmd)
            {
                case "ACTIVATE_SESSION":
                    Update("ELLELIX_SEST_SESSIONS", "SessionId", sessionId, "Flags", flags | 1);
                    return "OK";
                case "DEACTIVATE_SESSION":
                    Update("ELLELIX_SEST_SESSIONS", "SessionId", sessionId, "Flags", flags & ~1);
                    foreach (Dictionary<string, object> info in DeviceDb.Rows("ELLELIX_SEST_SESSIONS_SOURCES_INFO"))
                        if ((int)info["SessionId"] == sessionId && (string)info["PlayState"] != "STOPPED")
                            Update("ELLELIX_SEST_SESSIONS_SOURCES_INFO", "SourceId", info["SourceId"], "PlayState", "STOPPED");
                    return "OK";
            }
            Dictionary<string, object> source = Find("ELLELIX_SEST_SESSIONS_SOURCES", r => (int)r["SourceId"] == sourceId && (int)r["SessionId"] == sessionId);
            if (source == null)
                return "SESSION_SOURCE_NOT_FOUND";
            switch (cmd)
            {
                case "ENABLE_SOURCE":
                    Update("ELLELIX_SEST_SESSIONS_SOURCES", "SourceId", sourceId, "Flags", (int)source["Flags"] | 1);
                    return "OK";
                case "DISABLE_SOURCE":
                    Update("ELLELIX_SEST_SESSIONS_SOURCES", "SourceId", sourceId, "Flags", (int)source["Flags"] & ~1);
                    return "OK";
                case "SET_VOL":
                    Update("ELLELIX_SEST_SESSIONS_SOURCES", "SourceId", sourceId, "Volume", value);
                    return "OK";
                case "SET_BAL":
                    Update("ELLELIX_SEST_SESSIONS_SOURCES", "SourceId", sourceId, "Balance", value);
                    return "OK";
                case "PLAY":
                case "PAUSE":
                case "STOP":
                case "NEXT":
                case "PREV":
                case "SET_POS":
                    if ((flags & 1) == 0)
                        return "SESSION_NOT_ACTIVE";
                    return Play(cmd, source, value);
                default:
                    return "NOT_SUPPORTED";
            }
        }

        /// <summary>The playback commands, on the source's state rows.</summary>
        private static string Play(string cmd, Dictionary<string, object> source, int value)
        {
            int sourceId = (int)source["SourceId"];
            Dictionary<string, object> info = Find("ELLELIX_SEST_SESSIONS_SOURCES_INFO", r => (int)r["SourceId"] == sourceId);
            if (info == null)
                return "SESSION_SOURCE_NOT_FOUND";
            if (cmd == "SET_POS")
            {
                bool has = Find("ELLELIX_SEST_SESSIONS_SOURCES_VOL", r => (int)r["SourceId"] == sourceId) != null;
                DeviceDb.Commit("ELLELIX_SEST_SESSIONS_SOURCES_VOL", has ? DeviceDb.Op.Update : DeviceDb.Op.Insert,
                    new Dictionary<string, object> { { "SourceId", sourceId }, { "ActFilePos", value } });
                return "OK";
            }
            // The files of a playlist source (its Id is the playlist), in their order.
            List<Dictionary<string, object>> files = DeviceDb.Rows("ELLELIX_SEST_PLAY_LISTS_FILES").FindAll(r => (int)r["PlayListId"] == (int)source["Id"]);
            files.Sort((a, b) => (int)a["Priority"] != (int)b["Priority"] ? ((int)a["Priority"]).CompareTo((int)b["Priority"]) : ((int)a["FileId"]).CompareTo((int)b["FileId"]));
            int at = files.FindIndex(r => (int)r["FileId"] == (int)info["ActFileId"]);
            Dictionary<string, object> changes = new Dictionary<string, object> { { "SourceId", sourceId } };
            switch (cmd)
            {
                case "PLAY":
                    if (value >= 0)
                        at = files.FindIndex(r => (int)r["FileId"] == value);
                    else if (at < 0 && files.Count > 0)
                        at = 0;
                    changes["PlayState"] = "PLAYING";
                    break;
                case "PAUSE":
                    changes["PlayState"] = "PAUSED";
                    break;
                case "STOP":
                    changes["PlayState"] = "STOPPED";
                    break;
                case "NEXT":
                    at = files.Count == 0 ? -1 : (at + 1) % files.Count;
                    break;
                case "PREV":
                    at = files.Count == 0 ? -1 : (at <= 0 ? files.Count : at) - 1;
                    break;
            }
            if (cmd == "PLAY" && value >= 0 && at < 0)
                return "NOT_SUPPORTED";
            if (cmd != "PAUSE" && cmd != "STOP" && at >= 0)
            {
                changes["ActFileId"] = files[at]["FileId"];
                changes["pActFile"] = files[at]["pFileName"];
                changes["ActDuration"] = files[at]["Duration"];
            }
            DeviceDb.Commit("ELLELIX_SEST_SESSIONS_SOURCES_INFO", DeviceDb.Op.Update, changes);
            return "OK";
        }

        private static void OfflineSyncNow()
        {
            foreach (Dictionary<string, object> action in DeviceDb.Rows("ELLELIX_SRVT_OFFLINE_ACTIONS"))
                if (((int)action["Flags"] & 1) != 0)
                {
                    Console.WriteLine("Offline action {0}: synchronize now (no speakers reachable)", action["ActionId"]);
                    Update("ELLELIX_SRVT_OFFLINE_ACTIONS", "ActionId", action["ActionId"], "Flags", (int)action["Flags"] & ~1);
                }
        }
    }
}
