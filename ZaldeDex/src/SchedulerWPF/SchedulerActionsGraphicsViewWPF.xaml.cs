using System.Windows.Controls;

namespace ZaldeDex.SchedulerWPF
{
    /// <summary>
    /// Graphic tab of the WPF scheduler's actions view: the sessions of the scheduler, each with its
    /// session actions and its sources' actions, taken from the DataContext (SchedulerActionsData).
    /// </summary>
    public partial class SchedulerActionsGraphicsViewWPF : UserControl
    {
        public SchedulerActionsGraphicsViewWPF()
        {
            InitializeComponent();
        }
    }
}
