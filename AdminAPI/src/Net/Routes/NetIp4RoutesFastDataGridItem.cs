/*
 * Turns a numeric cell into an IPv4 address for display through DbFastDataGridIpV4Addr.GetIp,
 * ignoring the edit flag.
 */
using CommonUtils;
using Wrapper;
using System.Data;

namespace AdminAPI.Net.Routes {
    public class NetIp4RoutesFastDataGridItem : FastDataGridItem {
        public override string Get(DataRow row, bool edit) {
            // A ColumnPos of -1 or a cell that is not a decimal, such as DBNull, yields the marker
            // __invalid.
            if (ColumnPos != -1 && (row[ColumnPos] is decimal)) {
                decimal x = (decimal)row[ColumnPos];
                uint v = (uint)x;
                // Zero is shown as Default and never reaches GetIp.
                if (x == 0M) {
                    return "Default";
                }
                return DbFastDataGridIpV4Addr.GetIp(v);
            }
            return "__invalid";
        }
    }
}
