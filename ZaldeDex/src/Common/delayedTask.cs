/*
 * Holds a delegate, its arguments and an optional control. DelayedTaskControl runs the delegate
 * through the control's Invoke when a control is given, and calls it directly otherwise.
 */
using System;
using System.Windows.Forms;

namespace ZaldeDex.Common
{
    public class DelayedTask
    {
        public Delegate m_handler;
        public object[] m_parameters;
        public Control m_control;

        public DelayedTask(Delegate handler, Control control, params object[] parameters)
        {
            m_control = control;// control to which Synchronize to avoid cross-thread call
            m_handler = handler;
            m_parameters = parameters;
        }
        public DelayedTask(Delegate handler, params object[] parameters)
        {
            m_control = null;
            m_handler = handler;
            m_parameters = parameters;
        }
    }
}
