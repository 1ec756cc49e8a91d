/*
 * Stops a SplitContainer from keeping focus after a mouse press on it. On mouse-down it remembers
 * the nearest non-container control that was active, either inside the split container or, when
 * that has none, on the form. On mouse-up it makes that control active again. The SplitContainer
 * property moves the mouse handlers from the old container to the new one. m_setFromForm and
 * m_parentControl decide, and cache, which object receives the restored ActiveControl.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace ZaldeDex.Common
{
    public partial class SplitterActivatePreventer : Component
    {
        private SplitContainer m_control;
        private Control m_oldActive = null;
        /// <summary>
        /// Once a mouse-down sets it, nothing here clears it, so later mouse-ups keep taking the
        /// form path.
        /// </summary>
        private bool m_setFromForm = false;
        private ContainerControl m_parentControl = null;
        [Category("Controls")]
        [Browsable(true)]
        public SplitContainer SplitContainer
        {
            get { return m_control; }
            set
            {
                if (m_control != null)
                {
                    this.m_control.MouseDown -= new System.Windows.Forms.MouseEventHandler(this.m_control_MouseDown);
                    this.m_control.MouseUp -= new System.Windows.Forms.MouseEventHandler(this.m_control_MouseUp);
                }
                m_control = value;
                if (m_control != null)
                {
                    this.m_control.MouseDown += new System.Windows.Forms.MouseEventHandler(this.m_control_MouseDown);
                    this.m_control.MouseUp += new System.Windows.Forms.MouseEventHandler(this.m_control_MouseUp);
                }
            }
        }

        public SplitterActivatePreventer()
        {
            InitializeComponent();
        }

        public SplitterActivatePreventer(IContainer container)
        {
            container.Add(this);

            InitializeComponent();
        }

        /// <summary>
        /// Walks up from control through its parents and returns the first ContainerControl whose
        /// ActiveControl is the watched split container, or null past the top.
        /// </summary>
        private ContainerControl GetParentContainer(Control control)
        {
            if (control == null) return null;
            ContainerControl res = control as ContainerControl;
            if (res != null && res.ActiveControl == m_control) return res;
            return GetParentContainer(control.Parent);
        }

        /// <summary>
        /// Returns control itself when it is not a ContainerControl, otherwise the nearest parent
        /// that is not one, so focus goes back to a non-container; returns null if there is none.
        /// </summary>
        private Control GetParentNonContainer(Control control)
        {
            if (control == null) return null;
            if (!(control is ContainerControl)) return control;
            return GetParentNonContainer(control.Parent);
        }

        private void m_control_MouseUp(object sender, MouseEventArgs e)
        {
            if (m_setFromForm)
            {
                Form form = null;
                if((form = m_control.FindForm()) != null)
                {
                    // If the remembered control is the split container itself, null is set
                    // instead.
                    form.ActiveControl = m_control != m_oldActive ? m_oldActive : null;
                    return;
                }
            }
            else
            {
                if (m_parentControl == null)
                    m_parentControl = GetParentContainer(m_control);
                if (m_parentControl != null)
                {
                    // A remembered SplitContainer is dropped so focus is not handed back to a
                    // split container.
                    if (m_oldActive is SplitContainer)
                        m_oldActive = null;
                    m_parentControl.ActiveControl = m_control != m_oldActive ? m_oldActive : null;
                }
            }
        }

        private void m_control_MouseDown(object sender, MouseEventArgs e)
        {
            if (m_control.ActiveControl != null)
                m_oldActive = GetParentNonContainer(m_control.ActiveControl);
            else
            {
                m_oldActive = null;
                Form form = null;
                if ((form = m_control.FindForm()) != null)
                {
                    m_oldActive = GetParentNonContainer(form.ActiveControl);
                    m_setFromForm = true;
                }
            }
        }

    }
}
