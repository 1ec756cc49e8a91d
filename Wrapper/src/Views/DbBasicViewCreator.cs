using System;
using System.Windows.Forms;
using CommonUtils.Navigator;

namespace Wrapper
{
    /// <summary>
    /// Navigator creator of DbBasicViews: builds the view, attaches it to its parent view and
    /// initializes it with the entry's parameters; disposing runs the view's own teardown.
    /// </summary>
    public class DbBasicViewCreator : CommonCreator
    {
        public DbBasicViewCreator(bool save_immediate)
        {
            DbBasicView.SaveImmediate = save_immediate;
        }

        public override UserControl CreateControl(Control container, CommonControlDef def)
        {
            DbBasicView view = (DbBasicView)Activator.CreateInstance(def.m_Type);
            DbBasicViewDef viewDef = def as DbBasicViewDef;
            if (viewDef != null && viewDef.m_ParentView != null)
                view.SetParentView(viewDef.m_ParentView);
            view.Parent = container;
            if (viewDef != null)
                DbBasicView.InitView(view, viewDef.m_Parameter, viewDef.m_JumpParameter);
            else
                DbBasicView.InitView(view, null);
            return view;
        }

        public override void DisposeControl(UserControl control)
        {
            DbBasicView view = control as DbBasicView;
            control.Parent = null;
            if (view != null)
                view.Dispose();
            else
                control.Dispose();
        }
    }
}
