/*
 * Grid column item that shows a port row's ModuleImei value and returns an empty string when the
 * cell holds a database null.
 */
namespace AdminAPI.CC.Common
{
    using CommonUtils;
    using System;
    using System.Data;
    using System.Windows.Forms;
    using Wrapper;

    public class ParNsPortsModuleImei : FastDataGridItem
    {
        public ParNsPortsModuleImei()
        {
            base.IsTextNational = true;
            base.HeaderText = "NS_HW_MODULE_IMEI";
            base.ColumnName = "ModuleImei";
            base.Width = 120;
        }

        public override string Get(DataRow row, bool edit)
        {
            // A DBNull cell would throw on the string cast below, so it is checked first; ParPorts
            // leaves DBNull here when GSMT_INFO has no row for the port.
            if (row["ModuleImei"].GetType() == typeof(DBNull))
            {
                return "";
            }
            if ((string) row["ModuleImei"] == "")
            {
                return "";
            }
            return (string) row["ModuleImei"];
        }
    }
}
