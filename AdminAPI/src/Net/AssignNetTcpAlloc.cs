/*
 * Turns one allocation row into the text for a single grid cell. Depending on the row, it shows an
 * address range, a port range on one address, or one address and port.
 */
namespace AdminAPI.Net
{
    using CommonUtils;
    using System.Data;
    using Wrapper;

    public class AssignNetTcpAlloc : FastDataGridItem
    {
        public AssignNetTcpAlloc()
        {
        }

        public override string Get(DataRow row, bool edit)
        {
            // A deleted row's current values can no longer be read, so deleted and detached rows
            // show as empty text instead of throwing.
            if ((row.RowState == DataRowState.Deleted) || (row.RowState == DataRowState.Detached))
            {
                return "";
            }
            string sa = NetIpAddress.ToString(row["IpStart"]);
            string sb = NetIpAddress.ToString(row["IpEnd"]);
            decimal ivStart = (decimal)row["PortStart"];
            decimal ivEnd = (decimal)row["PortEnd"];
            // An address that formats as empty text is shown as 0.0.0.0.
            if (sa == "")
            {
                sa = "0.0.0.0";
            }
            if (sb == "")
            {
                sb = "0.0.0.0";
            }
            string result = null;
            if (sa != sb)
            {
                result = string.Format("{0} - {1} : {2}", sa, sb, ivStart);
                return result;
            }
            if (ivStart != ivEnd)
            {
                result = string.Format("{0} : {1} - {2}", sa, ivStart, ivEnd);
                return result;
            }
            return string.Format("{0} : {1}", sa, ivStart);
        }
    }
}
