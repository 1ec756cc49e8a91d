/*
 * Grid column item for the name of the virtual port a physical port is attached to; it shows the
 * localized NS_HW_NONE text when there is none.
 */
namespace AdminAPI.CC.Common
{
    using CommonUtils;
    using System.Data;
    using System.Windows.Forms;
    using Wrapper;

    public class ParPortsActName : FastDataGridItem
    {
        public ParPortsActName()
        {
            base.IsTextNational = true;
            base.HeaderText = "NS_HW_DET_PORT";
            base.ColumnName = "ActVirtName";
            base.Width = 120;
        }

        public override string Get(DataRow row, bool edit)
        {
            // uint.MaxValue in ActVirtId is the no-attachment marker written by ParPorts.FillInfo,
            // and an empty name is treated the same way.
            if ((((decimal)row["ActVirtId"]) == uint.MaxValue) || (row["ActVirtName"].ToString() == ""))
            {
                return National.GetText("NS_HW_NONE");
            }
            return row["ActVirtName"].ToString();
        }
    }
}
