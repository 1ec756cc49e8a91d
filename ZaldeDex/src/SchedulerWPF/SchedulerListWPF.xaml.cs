/*
 * A WPF list of scheduler events that creates a SchedulerListSource on Init and routes its
 * context-menu commands to it. Selecting exactly one row publishes SchedulerId, SequenceId and
 * TimeConditionId as provided parameters. Any other selection change publishes -1 for all three.
 * Copy, rename and delete are enabled only while the source reports a selection, while create and
 * help are always enabled.
 */
using System.Windows;
using System.Windows.Controls;
using Wrapper;
using ZaldeDex.Constants;
using ZaldeDex.Entities;
using System.Windows.Input;
using CommonUtils;
using CommonAppAPI;

namespace ZaldeDex.SchedulerWPF
{  
    public partial class SchedulerListWPF : DbWpfView
    {
        #region Routed Commands

        /// <summary>
        /// Static command instances shared by every SchedulerListWPF; each has a CanExecute and an
        /// Executed handler below.
        /// </summary>
        public static RoutedCommand CreateSchedulerCommand = new RoutedCommand();
        public static RoutedCommand CopySchedulerCommand = new RoutedCommand();
        public static RoutedCommand DeleteSchedulerCommand = new RoutedCommand();
        public static RoutedCommand RenameSchedulerCommand = new RoutedCommand();
        public static RoutedCommand HelpCommand = new RoutedCommand();
        
        #endregion

        /// <summary>
        /// Created in Init; the command handlers use it without a null check, so they assume Init
        /// has run.
        /// </summary>
        private SchedulerListSource m_source;

        public SchedulerListWPF()
        {
            InitializeComponent();

            LocalizeContextMenu();

        }

        /// <summary>
        /// Treats each context-menu header as a key and replaces it with National.GetText of that
        /// header string. Runs in the constructor after InitializeComponent, which must already
        /// have created cmSequences.
        /// </summary>
        private void LocalizeContextMenu()
        {
            foreach (MenuItem miAnalyser in cmSequences.Items)
            {
                if (miAnalyser != null)
                {
                    miAnalyser.Header = National.GetText(miAnalyser.Header as string);
                }
            }
        }


        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public override void Init()
        {
            base.Init();

            InitializeSource();
        }

        #region Private methods

        //init
        private void InitializeSource()
        {
            // The parameters are registered before the source is built, and their indices go to
            // Init in order: sequences, then schedulers.
            int sequencesPar = AddNeededPar(ELLELIX_SRVT_SEQUENCES.TableName);
            int schedulerPar = AddNeededPar(ELLELIX_SRVT_SCHEDULERS.TableName);

            m_source = new SchedulerListSource(this);
            m_source.Init(sequencesPar, schedulerPar);
            AddSource(m_source);
        }

        /// <summary>
        /// Brackets the three SetProvidedPar calls between ProvidedUpdateBegin and
        /// ProvidedUpdateEnd; all three values are set on every call.
        /// </summary>
        private void SetProvidedPars(decimal schedulerId, decimal sequenceId, decimal timeCondition)
        {
            ProvidedUpdateBegin();
            SetProvidedPar("SchedulerId", schedulerId);
            SetProvidedPar("SequenceId", sequenceId);
            SetProvidedPar("TimeConditionId", timeCondition);
            ProvidedUpdateEnd();
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// AddedItems holds only newly selected items. A pure deselection or a multi-item add
        /// therefore leaves all three ids at decimal.MinusOne (-1). TimeConditionId comes from the
        /// wrapped entity's TimeCond.
        /// </summary>
        private void lvEvents_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            decimal schedulerId = decimal.MinusOne;
            decimal sequenceId = decimal.MinusOne;
            decimal timeCondition = decimal.MinusOne;

            if (e.AddedItems.Count == 1)
            {
                SchedulerListItemData selectedScheduler = e.AddedItems[0] as SchedulerListItemData;
                schedulerId = selectedScheduler.SchedulerId;
                sequenceId = selectedScheduler.SequenceId;
                timeCondition = selectedScheduler.Scheduler.TimeCond;                
            }

            SetProvidedPars(schedulerId, sequenceId, timeCondition);
        }

        private void createSchedulerCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void createSchedulerCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            m_source.CreateSequence();
        }

        private void copySchedulerCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Returns false while SelectedEvent is null; the rename and delete checks below use
            // the same rule.
            e.CanExecute = m_source.IsSequenceSelected;
            e.Handled = true;
        }

        private void copySchedulerCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            m_source.CopySelectedSequence();
        }

        private void deletechedulerCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = m_source.IsSequenceSelected;
            e.Handled = true;
        }

        private void deletechedulerCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            m_source.DeleteScheduler();
        }

        private void renameSchedulerCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = m_source.IsSequenceSelected;
            e.Handled = true;
        }

        private void renameSchedulerCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            m_source.RenameSelectedSequence();
        }

        private void helpCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void helpCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Opens help at the fixed topic key "TREE_SHEDULER".
            AppMain.m_HelpPref.ShowHelp("TREE_SHEDULER");
        }

        /// <summary>
        /// Gives the list focus on right-button down when it does not already have it.
        /// </summary>
        private void lvEvents_PreviewMouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (!this.lvEvents.IsFocused)
            {
                lvEvents.Focus();
            }
        }

        #endregion
    } //end of SchedulerListWPF

}
