/*
 * Binds a pair of radio buttons to the decimal TimeoutRing column of the first row of a registered
 * parameter view. SetData reads that row and picks a radio, and user clicks write a value back
 * into the same row. A zero value selects the SMS radio and raises changed(true). Any other value
 * selects the ring radio and raises changed(false).
 */
using CommonUtils.panel;
using System.Data;
using System.Windows.Forms;
using Wrapper;

namespace AdminAPI.SS.ObjCallBack
{
    public class AssignCallBackType : DbAssignCommon
    {
        DataRow r = null;
        /// <summary>
        /// Set only while SetData updates the radios, so the CheckedChanged events this raises do
        /// not write back into the row.
        /// </summary>
        bool flag = false;
        public delegate void ChangeLayout(bool type);
        public event ChangeLayout changed = null;
        DbBasicView basicView;
        int par;
        RadioButton radioSMS;
        RadioButton radioRing;
        Label label;
        NumericUpDown numericUpDown;
        public AssignCallBackType(DbBasicView basicView, int par,
            NumericUpDown numericUpDown, Label label, ChangeLayout changed, RadioButton radioSms, RadioButton radioRing)
            : base(basicView)
        {
            this.basicView = basicView;
            this.numericUpDown = numericUpDown;
            this.label = label;
            // The returned index is the one SetData later passes to GetPar.
            this.par = AddPar(par, true, new DbAssignColumn[] {
                new DbAssignColumn("TimeoutRing",typeof(decimal))
            });
            this.changed = changed;
            this.radioSMS = radioSms;
            this.radioRing = radioRing;
            this.SetEnabled(false);
            this.radioSMS.CheckedChanged += new System.EventHandler(this.radioSMS_CheckedChanged);
            // Both radios share one handler, which reads only radioRing.Checked.
            this.radioRing.CheckedChanged += new System.EventHandler(this.radioSMS_CheckedChanged);
        }
        private void radioSMS_CheckedChanged(object sender, System.EventArgs e)
        {
            if (!flag)
            {
                if (radioRing.Checked)
                {
                    // Checking the ring radio stores 10000; any other change stores 0.
                    r["TimeoutRing"] = 10000m;
                }
                else
                {
                    r["TimeoutRing"] = 0m;
                }
            }
        }
        public override void SetData(SetDataEvent e)
        {
            DataView q = GetPar(par);
            flag = true;
            if (q != null)
            {
                if (q.Count > 0)
                {
                    r = q[0].Row;
                    // Zero is the only value that selects SMS, so 5 and 10000 both select ring.
                    if ((decimal)r["TimeoutRing"] == 0)
                    {
                        changed(true);
                        radioRing.Checked = false;
                        radioSMS.Checked = true;
                    }
                    else
                    {
                        changed(false);
                        radioRing.Checked = true;
                        radioSMS.Checked = false;
                    }
                }
            }
            flag = false;
        }
        public override void SetEnabled(bool value)
        {
            radioSMS.Enabled = value;
            radioRing.Enabled = value;
        }
    }
}
