using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Wrapper.Trace
{
    /// <summary>
    /// Base of the settings and display controls of an analyzer. The manager creates them with
    /// the (TraceAnalyzerManager) constructor, sets m_TraceAnalyzer and m_Parent (the tab page)
    /// and calls the virtual steps; Tag holds the text key of the tab page.
    /// </summary>
    public class TraceAnalyzerControl : UserControl
    {
        internal TraceAnalyzer m_TraceAnalyzer;
        public TabPage m_Parent;
        /// <summary>Database columns the control shows (read before OnDbDataReaded).</summary>
        internal List<TraceAnalyzer.DbTableDef> m_DbTables;
        /// <summary>True while LoadSettings fills the control, so changes are not saved back.</summary>
        public bool m_LoadingSettings;
        protected TraceAnalyzerManager m_Manager;

        public TraceAnalyzerControl()
        {
        }

        public TraceAnalyzerControl(TraceAnalyzerManager Manager)
        {
            m_Manager = Manager;
        }

        /// <summary>After construction.</summary>
        public virtual void Init()
        {
        }

        /// <summary>After m_TraceAnalyzer is set.</summary>
        public virtual void SetAnalyzer()
        {
        }

        /// <summary>Shows the analyzer's loaded settings.</summary>
        public virtual void LoadSettings()
        {
        }

        /// <summary>Shows the analyzer's results.</summary>
        public virtual void Display()
        {
        }

        /// <summary>The columns of m_DbTables have been read into the accessor.</summary>
        public virtual void OnDbDataReaded(DbAccessor Accessor)
        {
        }

        protected void AddNeededDbColumns(string Table, string Columns)
        {
            if (m_DbTables == null)
            {
                m_DbTables = new List<TraceAnalyzer.DbTableDef>();
            }
            m_DbTables.Add(new TraceAnalyzer.DbTableDef(Table, Columns));
        }
    }
}
