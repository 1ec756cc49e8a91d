/*
 * Turns a left-button drag on one control into a drag-and-drop operation that carries any object,
 * and hands that object to the Drop event of the helper that owns the target control. Setting
 * Control attaches the mouse and drag handlers. MouseDown records the press, and MouseMove waits
 * until the pointer leaves a square of DragTreshold pixels around it. It then asks Drag for data
 * and wraps the data with its source in a Package. DragOver accepts only such packages, and only
 * while a Drop handler exists. DragDrop unwraps the package and turns the screen point into a
 * client point.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CommonUtils
{
    /// <summary>
    /// Mouse drag and drop between controls. When the mouse moves more than DragTreshold pixels
    /// with the left button held on Control, Drag asks for the data (arg.mouseArgs holds the
    /// point where the button was pressed); when a handler gives data, it is dragged. Dropping it
    /// on the Control of a DragDropHelper raises that helper's Drop with the data, the control it
    /// came from and the drop point in the target's client coordinates.
    /// </summary>
    public class DragDropHelper : Component
    {
        /// <summary>
        /// Passed by reference to Drag handlers. mouseArgs carries the press position, and a
        /// handler sets data to start the drag; leaving data null cancels it.
        /// </summary>
        public class DragArg
        {
            public MouseEventArgs mouseArgs;
            public object data;
        }

        /// <summary>
        /// mouseArgs holds the drop point in the target's client coordinates, with the Left button
        /// and zero clicks; source is the control the drag began on.
        /// </summary>
        public class DragDropArg
        {
            public MouseEventArgs mouseArgs;
            public Control source;
            public object data;
        }

        public delegate void DragHandler(Control sender, ref DragArg arg);
        public delegate void DragDropHandler(Control sender, ref DragDropArg arg);

        public event DragHandler Drag;
        public event DragDropHandler Drop;

        /// <summary>
        /// Wraps source and data so that DragOver and DragDrop can recognise a drag started by a
        /// helper by its type, whatever the data object is.
        /// </summary>
        private class Package
        {
            public Control m_Source;
            public object m_Data;
        }

        private Control m_Control;
        private int m_DragTreshold = 4;
        /// <summary>
        /// Left-button press waiting to become a drag; null when no press is pending, after
        /// release, or once a drag has started.
        /// </summary>
        private MouseEventArgs m_Down;

        public DragDropHelper()
        {
        }

        public DragDropHelper(IContainer container)
        {
            if (container != null)
                container.Add(this);
        }

        [DefaultValue(null)]
        public Control Control
        {
            get { return m_Control; }
            set
            {
                // Handlers are detached from the old control before attaching to the new one, so
                // switching controls leaves no duplicate subscriptions; -= matches because
                // delegates with the same target and method compare equal.
                if (m_Control != null)
                {
                    m_Control.MouseDown -= new MouseEventHandler(Control_MouseDown);
                    m_Control.MouseMove -= new MouseEventHandler(Control_MouseMove);
                    m_Control.MouseUp -= new MouseEventHandler(Control_MouseUp);
                    m_Control.DragOver -= new DragEventHandler(Control_DragOver);
                    m_Control.DragDrop -= new DragEventHandler(Control_DragDrop);
                }
                m_Control = value;
                if (m_Control != null)
                {
                    // AllowDrop is required for the control to raise DragOver and DragDrop.
                    m_Control.AllowDrop = true;
                    m_Control.MouseDown += new MouseEventHandler(Control_MouseDown);
                    m_Control.MouseMove += new MouseEventHandler(Control_MouseMove);
                    m_Control.MouseUp += new MouseEventHandler(Control_MouseUp);
                    m_Control.DragOver += new DragEventHandler(Control_DragOver);
                    m_Control.DragDrop += new DragEventHandler(Control_DragDrop);
                }
            }
        }

        [DefaultValue(4)]
        public int DragTreshold
        {
            get { return m_DragTreshold; }
            set { m_DragTreshold = value; }
        }

        private void Control_MouseDown(object sender, MouseEventArgs e)
        {
            // A press with any other button clears a pending press, so only a left press can start
            // a drag.
            m_Down = e.Button == MouseButtons.Left ? e : null;
        }

        private void Control_MouseUp(object sender, MouseEventArgs e)
        {
            m_Down = null;
        }

        private void Control_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_Down == null || (e.Button & MouseButtons.Left) == 0)
                return;
            // Both axes must stay within the threshold for the move to be ignored. Example:
            // threshold 4, press at (10,10): (14,13) is ignored, (15,10) starts the drag.
            if (Math.Abs(e.X - m_Down.X) <= m_DragTreshold && Math.Abs(e.Y - m_Down.Y) <= m_DragTreshold)
                return;
            DragArg arg = new DragArg();
            arg.mouseArgs = m_Down;
            // Cleared before Drag is raised, so moves during or after the blocking DoDragDrop
            // can't start a second drag from the same press.
            m_Down = null;
            if (Drag != null)
                Drag(m_Control, ref arg);
            if (arg.data == null)
                return;
            Package package = new Package();
            package.m_Source = m_Control;
            package.m_Data = arg.data;
            // DoDragDrop blocks until the drop completes or is cancelled; Move and Copy are both
            // offered and the target picks one.
            m_Control.DoDragDrop(package, DragDropEffects.Move | DragDropEffects.Copy);
        }

        private void Control_DragOver(object sender, DragEventArgs e)
        {
            // Move is preferred whenever the source allows it; without a Drop handler the control
            // refuses the drop.
            if (Drop != null && e.Data.GetDataPresent(typeof(Package)))
                e.Effect = (e.AllowedEffect & DragDropEffects.Move) != 0 ? DragDropEffects.Move : DragDropEffects.Copy;
            else
                e.Effect = DragDropEffects.None;
        }

        private void Control_DragDrop(object sender, DragEventArgs e)
        {
            // as gives null for drags not started by a helper, and those are ignored.
            Package package = e.Data.GetData(typeof(Package)) as Package;
            if (package == null || Drop == null)
                return;
            // DragEventArgs X and Y are screen coordinates.
            Point point = m_Control.PointToClient(new Point(e.X, e.Y));
            DragDropArg arg = new DragDropArg();
            arg.mouseArgs = new MouseEventArgs(MouseButtons.Left, 0, point.X, point.Y, 0);
            arg.source = package.m_Source;
            arg.data = package.m_Data;
            Drop(m_Control, ref arg);
        }
    }
}
