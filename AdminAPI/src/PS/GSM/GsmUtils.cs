/*
 * Turns a GSM network code into display text by looking it up in two tables fetched by name from
 * DbXmlExecutor: one matched on the whole code and one matched on the code divided by 100. The
 * private row lookups filter a DataView, take the first match, and return null when nothing
 * matches or any step throws. The public methods turn a null row into localized unknown text, an
 * empty string or a formatted number. The DbBasicView overloads fetch both tables on each call and
 * forward to the table overloads.
 */
using System;
using System.Data;
using CommonUtils;
using Wrapper;

namespace AdminAPI.PS.GSM
{
    public class GsmUtils
    {
        public static DbXmlTable GetLocationsTable(DbBasicView Owner)
        {
            return (DbXmlTable) DbXmlExecutor.GetTable("LOCATIONS");
        }

        public static DbXmlTable GetGsmNetCodeTable(DbBasicView Owner)
        {
            return (DbXmlTable) DbXmlExecutor.GetTable("GSM_NET_CODE");
        }

        private static DataRow GetLocationsRow(object NetCode, DbXmlTable Table)
        {
            try
            {
                decimal num = Convert.ToDecimal(NetCode);
                // Math.Truncate drops the fraction: 12345/100 = 123.45 gives
                // prefix 123, and 12350 gives 123 and 12250 gives 122.
                string rowFilter = "GsmNetPref = " + Math.Truncate((decimal) (num / 100M)).ToString();
                // OriginalRows searches the original versions of unchanged, modified and deleted
                // rows, so rows added after loading are never matched.
                DataView view = new DataView(Table, rowFilter, null, DataViewRowState.OriginalRows);
                if (view.Count == 0)
                {
                    return null;
                }
                return view[0].Row;
            }
            catch
            {
                return null;
            }
        }

        private static DataRow GetGsmNetCodeRow(object NetCode, DbXmlTable Table)
        {
            try
            {
                decimal num = Convert.ToDecimal(NetCode);
                string rowFilter = "Code = " + num.ToString();
                // The whole code must equal Code exactly, unlike the prefix match used for
                // locations.
                DataView view = new DataView(Table, rowFilter, null, DataViewRowState.OriginalRows);
                if (view.Count == 0)
                {
                    return null;
                }
                return view[0].Row;
            }
            catch
            {
                return null;
            }
        }

        public static string GetNetName(object NetCode, DbXmlTable GsmNetCode)
        {
            DataRow row = GetGsmNetCodeRow(NetCode, GsmNetCode);
            if (row != null)
            {
                return (string) row["Name"];
            }
            return National.GetText("COMMON_UNKNOWN");
        }

        public static string GetNetAreaShortName(object NetCode, DbXmlTable Locations)
        {
            DataRow row = GetLocationsRow(NetCode, Locations);
            if (row != null)
            {
                return (string) row["Short"];
            }
            return "";
        }

        public static string GetNetAreaLongName(object NetCode, DbXmlTable Locations, DbXmlTable GsmNetCode)
        {
            DataRow row = GetLocationsRow(NetCode, Locations);
            if (row != null)
            {
                return (string) row["Name"];
            }
            return National.GetText("COMMON_UNKNOWN");
        }

        public static string GetNetNameWithArea(object NetCode, DbXmlTable Locations, DbXmlTable GsmNetCode)
        {
            // Both lookups run up front because the area row is needed whether or not the network
            // name is found.
            DataRow row = GetGsmNetCodeRow(NetCode, GsmNetCode);
            DataRow row2 = GetLocationsRow(NetCode, Locations);
            if (row != null)
            {
                // With an area row the result is the network name followed by " [" + Short + "]";
                // without one it is the name alone.
                string str = (row2 != null) ? (" [" + ((string) row2["Short"]) + "]") : "";
                return ((((string) row["Name"]) + str));
            }
            // Reached only when the code has no network row, so the text is built from the number
            // itself.
            int code;
            try
            {
                code = Convert.ToInt32(NetCode);
            }
            catch
            {
                return National.GetText("COMMON_UNKNOWN");
            }
            if (row2 != null)
            {
                // For example, 12345 with an area row gives Short + "-45", and 12305 gives Short +
                // "-05"; with no area row, D5 turns 1234 into "01234".
                code %= 100;
                return ((((string) row2["Short"]) + "-" + code.ToString("D2")));
            }
            return code.ToString("D5");
        }

        public static string GetNetName(object NetCode, DbBasicView Owner)
        {
            return GetNetName(NetCode, GetGsmNetCodeTable(Owner));
        }

        public static string GetNetNameWithArea(object NetCode, DbBasicView Owner)
        {
            return GetNetNameWithArea(NetCode, GetLocationsTable(Owner), GetGsmNetCodeTable(Owner));
        }
    }
}
