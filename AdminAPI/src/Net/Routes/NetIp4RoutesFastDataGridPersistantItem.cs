/*
 * Renders a bool cell as localized yes or no text, using the COMMON_YES and COMMON_NO keys through
 * National.GetText.
 */
using CommonUtils;
using System.Data;

namespace AdminAPI.Net.Routes {
    public class NetIp4RoutesFastDataGridPersistantItem : FastDataGridItem {
        public override string Get(DataRow row, bool edit) {
            // ColumnPos of -1 or a non-bool cell, such as DBNull, yields the marker __invalid.
            if (ColumnPos != -1 && (row[ColumnPos] is bool)) {
                bool b = (bool)row[ColumnPos];
                if (b == false) {
                    return National.GetText("COMMON_NO");
                }
                return National.GetText("COMMON_YES");
            }
            return "__invalid";
        }
    }
}
