/*
 * Hands the navigator a single DbViewer given at construction: CreateControl reparents that same
 * instance into the container for any requested type, and DisposeControl leaves it alive for
 * reuse.
 */
using System;
using Wrapper;
using CommonUtils.Navigator;

namespace ZaldeDex
{
    public class DbViewerCreator: CommonCreator
    {
        DbViewer m_DbViewer;

        public DbViewerCreator(DbViewer viewer)
        {
            m_DbViewer = viewer;
        }

        public override System.Windows.Forms.UserControl CreateControl(System.Windows.Forms.Control container, Type type)
        {
            m_DbViewer.Parent = container;
            return m_DbViewer;
        }

        public override void DisposeControl(System.Windows.Forms.UserControl control)
        {
        }
    }
}
