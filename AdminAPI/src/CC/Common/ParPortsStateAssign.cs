/*
 * Binds a form control to a port's live state. A needed parameter reads VirtAddr, State and
 * StateAttr from PS_PORT_INFO for the given virtual address; an enum assign shows State through
 * PS_PORT_STATE_ texts; and a companion assign turns the control's text red when StateAttr is
 * ERROR. AddStateAssignConnected does this only while WrapperMain reports a connection; otherwise
 * it hides the control and caption and returns null.
 */
namespace AdminAPI.CC.Common
{
    using CommonUtils;
    using System.Drawing;
    using System.Windows.Forms;
    using Wrapper;

    public class ParPortsStateAssign : DbAssignEnumControl
    {
        public ParPortsStateAssign(DbBasicView view, Control control, Control caption, int par) : 
                base(view, control, caption, par, "State")
        {
            // The color assign is given the same par index, so it reads StateAttr from the same
            // PS_PORT_INFO row as the State shown.
            view.AddAssign(new ParPortsStateAssignColor(view, control, par));
        }

        public static int AddStatePar(DbBasicView view, string par)
        {
            // Returns the parameter index the assigns take; the filter matches VirtAddr against
            // Par of the given name.
            return view.AddNeededPar("PS_PORT_INFO", "", "VirtAddr,State,StateAttr", "VirtAddr=Par(" + par + ")", "");
        }

        public static ParPortsStateAssign AddStateAssign(DbBasicView view, Control control, Control caption, int par)
        {
            ParPortsStateAssign assign = new ParPortsStateAssign(view, control, caption, par);
            // The enum choices come from texts with the PS_PORT_STATE_ prefix, the same keys
            // ParPortsState uses.
            assign.AddEnumFiller(null, "PS_PORT_STATE_", new DbAssignEnumFillerEnum.ProvType[0]);
            view.AddAssign(assign);
            return assign;
        }

        public static ParPortsStateAssign AddStateAssign(DbBasicView view, Control control, Control caption, string par)
        {
            return AddStateAssign(view, control, caption, AddStatePar(view, par));
        }

        public static ParPortsStateAssign AddStateAssignConnected(DbBasicView view, Control control, Control caption, string par)
        {
            // Callers of this overload must handle a null return when there is no connection.
            if (WrapperMain.IsConnected)
            {
                return AddStateAssign(view, control, caption, AddStatePar(view, par));
            }
            if (control != null)
            {
                control.Visible = false;
            }
            if (caption != null)
            {
                caption.Visible = false;
            }
            return null;
        }

        /// <summary>
        /// Has no bound control of its own (null is passed to the base) and only sets m_Control's
        /// ForeColor from StateAttr.
        /// </summary>
        public class ParPortsStateAssignColor : DbAssignSingle
        {
            private Control m_Control;

            public ParPortsStateAssignColor(DbBasicView view, Control control, int par) : 
                    base(view, null, par, "StateAttr", typeof(object))
            {
                this.m_Control = control;
            }

            protected override void ClearControl()
            {
                // Clearing restores the default text color, so red does not stay on after the
                // value goes away.
                this.m_Control.ForeColor = SystemColors.WindowText;
            }

            protected override void FillControl()
            {
                if (base.Value.ToString() == "ERROR")
                {
                    this.m_Control.ForeColor = Color.Red;
                }
                else
                {
                    this.m_Control.ForeColor = SystemColors.WindowText;
                }
            }
        }
    }
}
