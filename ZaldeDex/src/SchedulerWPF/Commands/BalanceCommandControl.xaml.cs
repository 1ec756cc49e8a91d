/*
 * Editor for a balance command. Init registers a sequences-actions query filtered by the ActionId
 * parameter and passes its index to a BalanceCommandSource. The balance and duration slider
 * handlers then push the edited values into the current row through that source. Both handlers
 * depend on m_source, which is created only in Init.
 */
using System;
using Wrapper;
using ZaldeDex.Constants;

namespace ZaldeDex.SchedulerWPF.Commands
{
    /// <summary>
    /// Interaction logic for BalanceCommandControl.xaml
    /// </summary>
    public partial class BalanceCommandControl : DbWpfView
    {
        private BalanceCommandSource m_source;

        public BalanceCommandControl()
        {
            InitializeComponent();
        }

        public override void Init()
        {
            base.Init();            
            int sequencesActionsPar = AddNeededPar(ELLELIX_SRVT_SEQUENCES_ACTIONS.TableName, string.Empty, string.Empty, String.Format("{0}={1}", ELLELIX_SRVT_SEQUENCES_ACTIONS.ActionId.ColumnName, BasicTable.CreatePar("ActionId")), string.Empty);

            m_source = new BalanceCommandSource(this);                       
            m_source.Init(sequencesActionsPar);
            AddSource(m_source);
        }

        private void sBalance_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            m_source.SetBalance();
        }

        private void sDuration_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            // The source converts the duration from seconds back to the row's milliseconds.
            m_source.SetDuration();
        }

        private void radNumericUpDown1_ValueChanged(object sender, Telerik.Windows.Controls.RadRangeBaseValueChangedEventArgs e)
        {
            
        }		
    }
}
