/*
 * Hosts the scheduler screen and wires its child controls together. One SchedulerSessionData
 * instance is shared by the actions and session-list controls. The scheduler list is made the
 * parent view of the actions and time-interval controls, and the actions control is made the
 * parent of the command properties control. Session-list events are forwarded to the actions
 * control.
 */
namespace ZaldeDex.SchedulerWPF {
    using System.Windows;
    using CMnC = CommonUtils.National;
    using ZaldeDex;
    using Wrapper;
    using Wrapper.Print;
    using ZaldeDex.SchedulerWPF.Commands;

    /// <summary>
    /// Interaction logic for SchedulerMainWPF.xaml
    /// </summary>
    public partial class SchedulerMainWPF : DbWpfView {
        SchedulerSessionData m_selectedSessions = new SchedulerSessionData();
        public SchedulerMainWPF() {
            InitializeComponent();
            // Both controls get the same instance, so selection state written by one is seen by
            // the other.
            this.schedulerActionsControl.SessionsData = m_selectedSessions;
            this.schedulerSessionListControl.SessionsData = m_selectedSessions; 

            this.schedulerListControl.AddChildView(this.schedulerActionsControl);
            this.schedulerListControl.AddChildView(this.schedulerTimeIntervalControl);

            this.schedulerActionsControl.AddChildView(this.commandPropertiesControl);
        }

        private void schedulerSessionListControl_SelectedSessionChanged(object sender, SelectedSessionChangedEventArgs args) {
            this.schedulerActionsControl.UpdateSelectedSessions(args);
        }

        private void schedulerSessionListControl_InitializeSelectedSession(object sender, SelectedSessionChangedEventArgs args) {
            this.schedulerActionsControl.InitializeSelectedSessions(args);
        }


    }
}
