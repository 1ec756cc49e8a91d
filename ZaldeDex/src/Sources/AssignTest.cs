/*
 * Registers one parameter with the columns GenViewId, pName and GenTag_Type on the given view.
 * Each SetData call then writes that parameter's current row count into the supplied control's
 * Text. When the parameter has no data view, the text is left unchanged.
 */
using Wrapper;
using System.Windows.Forms;
using System.Data;

namespace ZaldeDex.Sources
{
    public class AssignTest : DbAssignCommon
    {
        private int m_par;
        private Control m_ctrl;

        public AssignTest(DbBasicView view, Control control, int par)
            : base(view)
        {
            m_ctrl = control;
            m_par = AddPar(par, true, new DbAssignColumn("GenViewId", typeof(decimal)),
                                      new DbAssignColumn("pName", typeof(string)),
                                      new DbAssignColumn("GenTag_Type", typeof(string)));
        }

        public override void SetData(SetDataEvent e)
        {
            DataView dv = GetPar(m_par);
            if (dv != null)
            {
                m_ctrl.Text = dv.Count.ToString();
            }
        }
    }
}
