/*
 * Grid column item that shows the port name from VirtName, or the localized NS_HW_UNCONNECTED text
 * when the row's Stack reads as UNMAPPED.
 */
namespace AdminAPI.CC.Common
{
    using CommonUtils;
    using System.Data;
    using System.Windows.Forms;
    using Wrapper;

    public class ParPortsName : FastDataGridItem
    {
        public ParPortsName()
        {
            base.IsTextNational = true;
            base.HeaderText = "NS_HW_PORT";
            base.ColumnName = "VirtName";
            base.Width = 120;
        }

        public override string Get(DataRow row, bool edit)
        {
            // Stack is compared by its text form rather than cast, so the test works on whatever
            // value the cell holds.
            if (row["Stack"].ToString() == "UNMAPPED")
            {
                return National.GetText("NS_HW_UNCONNECTED");
            }
            return row["VirtName"].ToString();
        }
    }
}
