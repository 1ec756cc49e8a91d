/*
 * Registers one parameter and four controls with the DbAssignCommon base for a view, in the order
 * given.
 */
using System.Windows.Forms;
using Wrapper;
using CommonUtils;
using AdminAPI;


namespace AdminAPI.CC.ComplexRouters
{
    public class AssignComplexAdditional : DbAssignCommon
    {
        public AssignComplexAdditional(DbBasicView view, int par,
            Control cnt1, Control cnt2, Control cnt3, Control cnt4)
            : base(view)
        {
            AddPar(par, false);
            AddControl(cnt1);
            AddControl(cnt2);
            AddControl(cnt3);
            AddControl(cnt4);
        }

        /// <summary>
        /// Overrides SetData without calling the base, so events do nothing here.
        /// </summary>
        public override void SetData(SetDataEvent e)
        {
        }
    }
}
