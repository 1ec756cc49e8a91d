/*
 * Hosts the scheduled-task date and time selector view. When the view is initialised, it registers
 * a query for a scheduled-task record and hands that query's index to an
 * EventDateTimeSelectorSource, which is then added to the view's sources. The four radio-button
 * handlers do nothing.
 */
using System.Windows;
using System.Windows.Controls;
using static ZaldeDex.Constants.SCHED_TASKS;
using CommonUtils;
using Wrapper;

namespace ZaldeDex.Common
{
    /// <summary>
    /// Interaction logic for EventDateTimeSelectorControl.xaml
    /// </summary>
    public partial class EventDateTimeSelectorControl : Wrapper.DbWpfView
    {
        /// <summary>
        /// Created in Init, so it stays null until Init has run.
        /// </summary>
        EventDateTimeSelectorSource m_eventSource;

        public EventDateTimeSelectorControl()
        {
            InitializeComponent();
        }

        public override void Init()
        {
            // The base setup runs first, so the view is ready before a needed parameter or a
            // source is added to it.
            base.Init();

            int schedTaskParamInd = base.AddNeededPar(Constants.SCHED_TASKS.TableName, "", "", "Id=Par(SyncTaskId)", "");

            m_eventSource = new EventDateTimeSelectorSource(this);
            // The source receives the index returned by AddNeededPar, so AddNeededPar must run
            // before the source is initialised.
            m_eventSource.Init(schedTaskParamInd);
            AddSource(m_eventSource);
        }
        
        private void rbEvery_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void rbEvery_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        private void rbEach_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        private void rbEach_Checked(object sender, RoutedEventArgs e)
        {
        }
    }
}
