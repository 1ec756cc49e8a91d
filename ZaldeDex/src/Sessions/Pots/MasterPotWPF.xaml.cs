using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommonUtils;

namespace ZaldeDex.Sessions.Pots
{
    /// <summary>
    /// Master pot of a session: master volume, balance, mute, activation and listening in of the
    /// session row, and its destinations. The controls write back to the session row; while a
    /// template is being changed or the row is being shown they write nothing.
    /// </summary>
    public partial class MasterPotWPF : BasicMasterPotWPF
    {
        public MasterPotWPF()
        {
            InitializeComponent();
        }

        private void sVolume_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // While a template is applied the controls are being set from the row, and writing
            // then would store those same values back.
            if (TemplateChanging)
                return;
            // The value comes from the context, not the event. The slider is logarithmic and the
            // row takes the linear value, scaled against the context's VolumeMaximum.
            int volume = AudioUtils.LogaritmicToLinear((int)m_context.Volume, AudioUtils.N64, m_context.VolumeMaximum);
            SessionRowHandler.SafeRowSet(SIndices.MasterVolume, volume);
        }

        private void sBalance_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (TemplateChanging)
                return;
            // The cast drops any fraction toward zero.
            SessionRowHandler.SafeRowSet(SIndices.MasterBalance, (int)m_context.Balance);
        }

        private void slider_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            SetAutomaticSliderValue(sender as Slider);
        }

        private void btnActivated_Checked(object sender, RoutedEventArgs e)
        {
            if (TemplateChanging)
                return;
            SessionRowHandler.SafeRowSet(SIndices.Flags_ACTIVE, true);
        }

        private void btnActivated_Unchecked(object sender, RoutedEventArgs e)
        {
            if (TemplateChanging)
                return;
            SessionRowHandler.SafeRowSet(SIndices.Flags_ACTIVE, false);
        }

        private void btnMute_Checked(object sender, RoutedEventArgs e)
        {
            if (TemplateChanging)
                return;
            SessionRowHandler.SafeRowSet(SIndices.Flags_MUTED, true);
        }

        private void btnMute_Unchecked(object sender, RoutedEventArgs e)
        {
            if (TemplateChanging)
                return;
            SessionRowHandler.SafeRowSet(SIndices.Flags_MUTED, false);
        }

        private void btnListeningIn_Checked(object sender, RoutedEventArgs e)
        {
            if (TemplateChanging)
                return;
            // Listening in goes through EnableListeningIn rather than a direct row write.
            EnableListeningIn(true);
        }

        private void btnListeningIn_Unchecked(object sender, RoutedEventArgs e)
        {
            if (TemplateChanging)
                return;
            EnableListeningIn(false);
        }
    }
}
