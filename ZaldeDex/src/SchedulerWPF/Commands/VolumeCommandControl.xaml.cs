/*
 * Editor for the SET_VOL command. Init requests the sequences-actions row for the ActionId
 * parameter and gives it to a VolumeCommandSource. The volume and duration slider events are
 * forwarded to that source, which converts the values and writes them to the action entity.
 */
using System.Windows;
using System.Windows.Controls;
using Wrapper;
using ZaldeDex.Constants;
using ZaldeDex.Entities;
using Telerik.Windows.Controls;

namespace ZaldeDex.SchedulerWPF.Commands
{
    public partial class VolumeCommandControl : DbWpfView
    {
        private VolumeCommandSource m_source;

        public VolumeCommandControl()
        {
            InitializeComponent();
        }

        public override void Init()
        {
            base.Init();

            // The filter is "ActionId=" followed by the CreatePar placeholder, which limits the
            // view to the current action.
            int par = AddNeededPar(ELLELIX_SRVT_SEQUENCES_ACTIONS.TableName, "", "",
                string.Format("{0}={1}",
                ELLELIX_SRVT_SEQUENCES_ACTIONS.ActionId.ColumnName,
                BasicTable.CreatePar("ActionId")),
                "");

            m_source = new VolumeCommandSource(this);
            m_source.Init(par);
            AddSource(m_source);
        }

        private void sVolume_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Converts the slider position back to the stored volume scale.
            m_source.SetVolume();
        }

        private void sDuration_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Stores the duration slider value, given in seconds, as milliseconds.
            m_source.SetDuration();
        }

        private void radNumericUpDown1_ValueChanged(object sender, RadRangeBaseValueChangedEventArgs e)
        {
            
        }
    }
}
