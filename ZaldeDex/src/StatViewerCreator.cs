/*
 * Hands the navigator a single StatViewer given at construction: CreateControl reparents that same
 * instance into the container for any requested type, and DisposeControl leaves it alive for
 * reuse.
 */
using System;
using Wrapper;
using CommonUtils.Navigator;

namespace ZaldeDex
{
    public class StatViewerCreator : CommonCreator
    {
        StatViewer m_StatViewer;

        public StatViewerCreator(StatViewer statViewer)
        {
            m_StatViewer = statViewer;
        }

        public override System.Windows.Forms.UserControl CreateControl(System.Windows.Forms.Control container, Type type)
        {
            m_StatViewer.Parent = container;
            return m_StatViewer;
        }

        public override void DisposeControl(System.Windows.Forms.UserControl control)
        {
        }
    }
}
