/*
 * Shows a bool cell as localized status text, with true giving the COMMON_OK text and false giving
 * the COMMON_ERROR text.
 */
using CommonUtils;
using System.Data;

namespace AdminAPI.Net.Routes {
    public class NetIp4RoutesFastDataGridOkItem : FastDataGridItem {
        public override string Get(DataRow row, bool edit) {
            // No column (ColumnPos -1) or a non-bool value returns __invalid.
            if (ColumnPos != -1 && (row[ColumnPos] is bool)) {
                bool b = (bool)row[ColumnPos];
                if (!b) {
                    return National.GetText("COMMON_ERROR");
                }
                return National.GetText("COMMON_OK");
            }
            return "__invalid";
        }
    }
}
