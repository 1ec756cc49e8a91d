/*
 * Shows the trace analyzer in its own window, centered on its parent, with a
 * TraceAnalyzerManagerViewer docked to fill it.
 */
using System;
using System.Windows.Forms;

namespace Wrapper.Trace
{
    /// <summary>
    /// The trace analyzer in a window of its own, analyzing trace files.
    /// </summary>
    public class TraceAnalyzerManagerForm : Form
    {
        private TraceAnalyzerManagerViewer m_Viewer;

        public TraceAnalyzerManagerForm()
        {
            Text = "Trace analyzer";
            Width = 900;
            Height = 650;
            StartPosition = FormStartPosition.CenterParent;
            m_Viewer = new TraceAnalyzerManagerViewer();
            m_Viewer.Dock = DockStyle.Fill;
            Controls.Add(m_Viewer);
            // Without WrapperMain.TraceMain the viewer's manager is left as the viewer's
            // constructor set it up.
            if (WrapperMain.TraceMain != null)
            {
                m_Viewer.TraceAnalyzerManager.InitFromForm(WrapperMain.TraceMain);
            }
        }
    }
}
