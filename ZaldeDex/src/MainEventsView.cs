/*
 * Wraps an AssignEvents in a view. A fill-docked list container shows the entries. The constructor
 * gives AssignEvents this view, the list, the menu manipulator, the tool tip and the tables it
 * needs, sets its configuration, and registers it with AddAssign.
 */
using System.Windows.Forms;
using Wrapper;
using ZaldeDex.Common.Messages;

namespace ZaldeDex
{
    /// <summary>
    /// The events and warnings list of the main window (AssignEvents) over the tables it checks.
    /// It is created when a database is opened and disposed when it is closed.
    /// </summary>
    public class MainEventsView : DbBasicView
    {
        /// <summary>
        /// Filled by AssignEvents, which receives it in the constructor.
        /// </summary>
        private ControlListContainer m_List = new ControlListContainer();
        private AssignEvents m_Events;

        public MainEventsView(MainMenuManipulator manipulator, ToolTip toolTip)
        {
            m_List.Dock = DockStyle.Fill;
            Controls.Add(m_List);

            // Each table is named through AddNeededPar with two empty further arguments, and each
            // result is passed on to AssignEvents.
            m_Events = new AssignEvents(this, m_List, manipulator, toolTip,
                AddNeededPar("ELLELIX_SEST_GEN_DIRS", "", ""),
                AddNeededPar("ELLELIX_SRVT_GROUPS", "", ""),
                AddNeededPar("ELLELIX_SRVT_SPEAKERS", "", ""),
                AddNeededPar("ELLELIX_SEST_SESSIONS_SOURCES", "", ""),
                AddNeededPar("ELLELIX_SEST_SESSIONS_DESTS", "", ""),
                AddNeededPar("ELLELIX_SRVT_USERS", "", ""),
                AddNeededPar("ELLELIX_SEST_SESSIONS", "", ""),
                AddNeededPar("LIC_FEATURES", "", ""),
                AddNeededPar("NET_TCP_ALLOC_INTERVALS", "", ""),
                AddNeededPar("ELLELIX_SRVT_COMMON_SRCS", "", ""),
                AddNeededPar("ELLELIX_SRVT_COMMON_DSTS", "", ""),
                AddNeededPar("ELLELIX_SRVT_PROXIES", "", ""),
                AddNeededPar("ELLELIX_SRVT_PROXIES_INFO", "", ""),
                AddNeededPar("NET_TCP_ALLOC_INTERVALS", "", ""),
                AddNeededPar("ELLELIX_SRVT_GLOBAL", "", ""),
                AddNeededPar("ELLELIX_AXIS_DEVS", "", ""));
            // The configuration is set after AssignEvents is constructed and before AddAssign
            // registers it with this view.
            m_Events.Configuration = new EventsConfiguration();
            AddAssign(m_Events);
        }

        public AssignEvents Events
        {
            get { return m_Events; }
        }
    }
}
