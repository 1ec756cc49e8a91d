/*
 * Hands the navigator a single TraceTab given at construction: CreateControl reparents that same
 * instance into the container for any requested type, and DisposeControl leaves it alive for
 * reuse.
 */
using System;
using Wrapper.Trace;
using CommonUtils.Navigator;

namespace ZaldeDex
{
    public class TraceTabCreator : CommonCreator
    {
        TraceTab m_TraceTab;

        public TraceTabCreator(TraceTab traceTab)
        {
            m_TraceTab = traceTab;
        }

        public override System.Windows.Forms.UserControl CreateControl(System.Windows.Forms.Control container, Type type)
        {
            m_TraceTab.Parent = container;
            return m_TraceTab;
        }

        public override void DisposeControl(System.Windows.Forms.UserControl control)
        {
        }
    }
}
